/*
 * Runs the process tab's search and its sliding side panel of detail views. It restores the saved
 * splitter widths, opens the panel that was last open, and animates switching between nine panels
 * when their buttons are clicked. Each button's Content refers to its panel element, and the swipe
 * methods choose a storyboard by comparing that reference with the known panels.
 * _currentExpanderButton and _currentContent record which panel is open. The click handler and
 * ActivateSidebar set them, and the click handler saves the open button's name, or "none", into
 * the configuration that InitializeSidebar reads.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Resources;
using CyraRex.Controller;
using CyraRex.Handler;
using CyraRex.Resources;
using CyraRex.Sidebar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CyraRex.Models;
using System.Windows.Documents;
using IxriNo.DataWarehouse.Controller;
using CyraRex.Ribbon;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Sidebar;
using Application = System.Windows.Application;
using Control = System.Windows.Controls.Control;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;
using Orientation = System.Windows.Controls.Orientation;
using ToolTip = System.Windows.Controls.ToolTip;
using ValidationError = IxriNo.DataWarehouse.Models.ValidationError;
using System.Diagnostics;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;
using IxriNo.Visuals.Controls;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for ProcessUserControl.xaml
    /// </summary>
    public partial class ProcessUserControl : UserControl, INotifyPropertyChanged, ITabUserControl, ICommandPostProcessor
    {
        #region Public Methods

        /// <summary>
        /// Wires the ribbon controls and the chart to the shared data collection, then restores the
        /// connected-process splitter. It must run after _dataCollection is set, because every step
        /// reads from it.
        /// </summary>
        private void Initialize()
        {
            InitializeGroupStyle();
            Ribbon.NewButton.Initialize(_owner, _threadUtilities, _dataCollection);
            Ribbon.AdditionalFilter.Initialize(_dataCollection);
            HighlightingChartUserControl.Initialize(_dataCollection);

            // The saved widths are applied only when both are positive, so a zero value, such as
            // one never written, keeps the column widths from the XAML.
            if (_dataCollection.Configuration.ProcessUserControlGridSplitterConnectedProcessesLeftWidth > 0.0 && _dataCollection.Configuration.ProcessUserControlGridSplitterConnectedProcessesRightWidth > 0.0)
            {
                // Star units make the two values a ratio, not pixels: a left width of 2.0 and a
                // right width of 1.0 give the left column two thirds of the shared space.
                ColumnConnectedProcessChilds.Width = new GridLength(_dataCollection.Configuration.ProcessUserControlGridSplitterConnectedProcessesLeftWidth, GridUnitType.Star);
                ColumnConnectedOrders.Width = new GridLength(_dataCollection.Configuration.ProcessUserControlGridSplitterConnectedProcessesRightWidth, GridUnitType.Star);
            }
        }

        /// <summary>
        /// Das Suchfenster.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Key presses that arrive before a data collection is assigned are ignored,
                // because the grid has nothing to render from.
                if (_dataCollection != null)
                {
                    /* Nur bei Return-Taste auslösen */
                    if (e.Key == Key.Return)
                    {
                        // Return is the only key that triggers a re-render, so typing updates the
                        // text box without re-rendering the grid for each character.
                        this.ReRenderDataGrid(true);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so a failed search leaves the tab usable
                // and is not passed on to WPF's input handling.
                ex.Log();
            }
        }

        /// <summary>
        /// Command route for search. It re-renders the grid in the same way as pressing Return in
        /// the search box.
        /// </summary>
        private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    this.ReRenderDataGrid(true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Reopens the panel saved in the configuration at startup, without animation. The case
        /// strings match the button Name values that the click handler writes back, so the saved
        /// choice survives a restart.
        /// </summary>
        private void InitializeSidebar()
        {
            ExpanderButton expanderButton = null;
            switch (_dataCollection.Configuration.ActiveSidebarProcess)
            {
                case "ExpanderButtonProcess":
                    expanderButton = ExpanderButtonProcess;
                    break;

                case "ExpanderButtonEvent":
                    expanderButton = ExpanderButtonEvent;
                    break;

                case "ExpanderButtonArticles":
                    expanderButton = ExpanderButtonArticles;
                    break;

                case "ExpanderButtonDirectoryDocuments":
                    expanderButton = ExpanderButtonDirectoryDocuments;
                    break;

                case "ExpanderButtonReview":
                    expanderButton = ExpanderButtonReview;
                    break;

                case "ExpanderButtonDocuments":
                    expanderButton = ExpanderButtonDocuments;
                    break;

                case "ExpanderButtonImages":
                    expanderButton = ExpanderButtonImages;
                    break;

                case "ExpanderButtonNotices":
                    expanderButton = ExpanderButtonNotices;
                    break;

                // "none" is written when the user closed every panel, so the button stays null and
                // the sidebar starts closed.
                case "none":
                    break;

                // Any other value, including an empty or unrecognised one, falls back to the
                // process details panel.
                default:
                    expanderButton = ExpanderButtonProcess;
                    break;
            }

            try
            {
                if (expanderButton != null)
                {
                    // The button is marked active before ActivateSidebar records it as current.
                    // That keeps its visual state consistent with the open panel.
                    expanderButton.IsActive = true;
                    this.ActivateSidebar(expanderButton);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Pairs each button with its panel element. The swipe methods and ActivateSidebar find the
        /// storyboard or viewer by this reference, so this must run before any panel is opened.
        /// </summary>
        private void InitializeExpanderButtons()
        {
            ExpanderButtonProcess.Content = ExpanderContentProcess;
            ExpanderButtonEvent.Content = ExpanderContentEvent;
            ExpanderButtonArticles.Content = ExpanderContentArticles;
            ExpanderButtonEmployment.Content = ExpanderContentEmployment;
            ExpanderButtonDirectoryDocuments.Content = ExpanderContentDirectoryDocuments;
            ExpanderButtonReview.Content = ExpanderContentReview;
            ExpanderButtonDocuments.Content = ExpanderContentDocuments;
            ExpanderButtonImages.Content = ExpanderContentImages;
            ExpanderButtonNotices.Content = ExpanderContentNotices;

            // The sidebar details take the handler manager through the IxriNo.Visuals interface,
            // with this application's singleton supplied as the implementation.
            IxriNo.Visuals.Models.ICallingHandlerManager callingHandlerManager = CyraRex.Handler.CallingHandlerManager.Instance;

            ProcessSidebarDetails.Initialize(_dataCollection, _owner, callingHandlerManager);
            // The employment details take the owner and data collection in the reverse order from
            // ProcessSidebarDetails and take no handler manager.
            ProcessEmploymentSidebarDetails.Initialize(_owner, _dataCollection);
        }

        /// <summary>
        /// Handles a click on any sidebar button. There are three cases: switch to a different
        /// panel (fast swipe out, then swipe in), close the open panel (regular swipe out), or open
        /// a panel when none is shown. The _expanderIsBusy flag and the button lock make a click
        /// that arrives during an animation get dropped, not queued. If an exception is thrown, the
        /// catch logs it and releases the flag and the locks.
        /// </summary>
        private async void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (!_expanderIsBusy)
                {
                    LockButtonsEventHandler(true);
                    _expanderIsBusy = true;

                    // Switching case: a panel is open and a different button was clicked. The old
                    // panel slides out fast before the new one slides in.
                    if (_currentContent != null && ((ExpanderButton)sender).Content != _currentContent)
                    {
                        // Resuming on the captured context keeps the following steps on the UI
                        // thread, where they touch WPF controls and the button state.
                        await this.SwipeOutSidebarFast().ConfigureAwait(continueOnCapturedContext: true);

                        // Only the previous button is deactivated. The check against sender keeps
                        // the clicked button's own state untouched.
                        if (_currentExpanderButton != null && _currentExpanderButton != (ExpanderButton)sender)
                        {
                            _currentExpanderButton.IsActive = false;
                        }

                        /* Inhalt des Expander-Inhalts rendern bzw. laden. */
                        this.RenderExpanderContent(_selectedItem as Process, (ExpanderButton)sender);
                        // SwipeInSidebarRegular records the new button and content only after its
                        // animation finishes. Until then _currentContent still refers to the old
                        // panel.
                        await this.SwipeInSidebarRegular((ExpanderButton)sender).ConfigureAwait(continueOnCapturedContext: true);
                    }
                    else if (_currentContent != null && ((ExpanderButton)sender).Content == _currentContent)
                    {
                        // Expander soll komplett geschlossen werden, das Slidebox-Panel soll ausgeblendet werden.
                        await this.SwipeOutSidebarRegular().ConfigureAwait(continueOnCapturedContext: true);
                        // Closing case: the panel of the clicked button was open. Clearing both
                        // fields after the swipe out is what marks the sidebar as closed below.
                        _currentExpanderButton = null;
                        _currentContent = null;
                    }
                    else
                    {
                        // Inhalt des Expander-Inhalts rendern bzw. laden.
                        RenderExpanderContent(_selectedItem as Process, (ExpanderButton)sender);
                        // Opening case: no panel was open, so the content is rendered and slid in
                        // without a swipe out first.
                        await this.SwipeInSidebarRegular((ExpanderButton)sender).ConfigureAwait(continueOnCapturedContext: true);
                    }

                    // Both fields are null only after the closing case. In the other two cases
                    // SwipeInSidebarRegular has set them, so Name can be read here.
                    if (_currentContent == null && _currentExpanderButton == null)
                    {
                        _dataCollection.Configuration.ActiveSidebarProcess = "none";
                    }
                    else
                    {
                        _dataCollection.Configuration.ActiveSidebarProcess = _currentExpanderButton.Name;
                    }

                    // The buttons are unlocked only after the configuration is updated, so a new
                    // click always sees the final state of this one.
                    LockButtonsEventHandler(false);
                    _expanderIsBusy = false;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                LockButtonsEventHandler(false);
                _expanderIsBusy = false;
            }
        }

        /// <summary>
        /// Plays the regular slide-out storyboard of whichever panel is currently open. If nothing
        /// is open, or the content matches no known panel, the method returns at once. It leaves
        /// _currentContent and _currentExpanderButton unchanged, so the caller must clear them when
        /// closing.
        /// </summary>
        private async Task SwipeOutSidebarRegular()
        {
            System.Windows.Media.Animation.Storyboard storyboard = null;

            if (_currentContent == ExpanderContentProcess)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentProcess");
            }
            else if (_currentContent == ExpanderContentEvent)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentEvent");
            }
            else if (_currentContent == ExpanderContentArticles)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentArticles");
            }
            else if (_currentContent == ExpanderContentEmployment)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentEmployment");
            }
            else if (_currentContent == ExpanderContentDirectoryDocuments)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDirectoryDocuments");
            }
            else if (_currentContent == ExpanderContentReview)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentReview");
            }
            else if (_currentContent == ExpanderContentDocuments)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDocuments");
            }
            else if (_currentContent == ExpanderContentImages)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentImages");
            }
            else if (_currentContent == ExpanderContentNotices)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentNotices");
            }

            if (storyboard != null)
            {
                // Awaiting the storyboard lets the caller continue only when BeginAsync's task
                // completes, so the next panel does not start moving before this one has left.
                await storyboard.BeginAsync().ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        /// <summary>
        /// Same lookup as SwipeOutSidebarRegular but with the fast storyboards. It is used when a
        /// panel is replaced, not closed.
        /// </summary>
        private async Task SwipeOutSidebarFast()
        {
            System.Windows.Media.Animation.Storyboard storyboard = null;

            if (_currentContent == ExpanderContentProcess)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentProcess");
            }
            else if (_currentContent == ExpanderContentEvent)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentEvent");
            }
            else if (_currentContent == ExpanderContentArticles)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentArticles");
            }
            else if (_currentContent == ExpanderContentEmployment)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentEmployment");
            }
            else if (_currentContent == ExpanderContentDirectoryDocuments)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDirectoryDocuments");
            }
            else if (_currentContent == ExpanderContentReview)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentReview");
            }
            else if (_currentContent == ExpanderContentDocuments)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDocuments");
            }
            else if (_currentContent == ExpanderContentImages)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentImages");
            }
            else if (_currentContent == ExpanderContentNotices)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentNotices");
            }

            if (storyboard != null)
            {
                await storyboard.BeginAsync().ConfigureAwait(continueOnCapturedContext: true);
            }
        }

        /// <summary>
        /// Unlike the swipe-out methods, this looks up the storyboard from the button being opened,
        /// not from the open panel. It then records that button and its content as current once the
        /// animation has run.
        /// </summary>
        private async Task SwipeInSidebarRegular(ExpanderButton expanderButton)
        {
            System.Windows.Media.Animation.Storyboard storyboard = null;

            if (expanderButton.Content == ExpanderContentProcess)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentProcess");
            }
            else if (expanderButton.Content == ExpanderContentEvent)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentEvent");
            }
            else if (expanderButton.Content == ExpanderContentArticles)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentArticles");
            }
            else if (expanderButton.Content == ExpanderContentEmployment)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentEmployment");
            }
            else if (expanderButton.Content == ExpanderContentDirectoryDocuments)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDirectoryDocuments");
            }
            else if (expanderButton.Content == ExpanderContentReview)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentReview");
            }
            else if (expanderButton.Content == ExpanderContentDocuments)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDocuments");
            }
            else if (expanderButton.Content == ExpanderContentImages)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentImages");
            }
            else if (expanderButton.Content == ExpanderContentNotices)
            {
                storyboard = (System.Windows.Media.Animation.Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentNotices");
            }

            if (storyboard != null)
            {
                await storyboard.BeginAsync().ConfigureAwait(continueOnCapturedContext: true);
            }

            // These assignments come after the await, so during the animation the state still
            // describes the previous panel. The click handler relies on this state once the await
            // returns.
            _currentExpanderButton = expanderButton;
            _currentContent = expanderButton.Content;
        }

        /// <summary>
        /// Sets IsLocked to the same value on all nine buttons, so the click handler can block and
        /// release the whole sidebar in one call.
        /// </summary>
        private void LockButtonsEventHandler(bool isLocked)
        {
            ExpanderButtonProcess.IsLocked = isLocked;
            ExpanderButtonEvent.IsLocked = isLocked;
            ExpanderButtonArticles.IsLocked = isLocked;
            ExpanderButtonEmployment.IsLocked = isLocked;
            ExpanderButtonDirectoryDocuments.IsLocked = isLocked;
            ExpanderButtonReview.IsLocked = isLocked;
            ExpanderButtonDocuments.IsLocked = isLocked;
            ExpanderButtonImages.IsLocked = isLocked;
            ExpanderButtonNotices.IsLocked = isLocked;
        }

        /// <summary>
        /// Opens a panel instantly by giving its scroll viewer a width of 360, with no storyboard.
        /// It is used at startup by InitializeSidebar.
        /// </summary>
        private void ActivateSidebar(ExpanderButton expanderButton)
        {
            if (expanderButton == ExpanderButtonProcess)
            {
                ScrollViewerDetails.Width = 360;
            }
            else if (expanderButton == ExpanderButtonEvent)
            {
                ScrollViewerEvent.Width = 360;
            }
            else if (expanderButton == ExpanderButtonArticles)
            {
                ScrollViewerArticles.Width = 360;
            }
            else if (expanderButton == ExpanderButtonEmployment)
            {
                ScrollViewerEmployment.Width = 360;
            }
            else if (expanderButton == ExpanderButtonDirectoryDocuments)
            {
                ScrollViewerDirectoryDocuments.Width = 360;
            }
            else if (expanderButton == ExpanderButtonReview)
            {
                ScrollViewerReview.Width = 360;
            }
            else if (expanderButton == ExpanderButtonDocuments)
            {
                ScrollViewerDocuments.Width = 360;
            }
            else if (expanderButton == ExpanderButtonImages)
            {
                ScrollViewerImages.Width = 360;
            }
            else if (expanderButton == ExpanderButtonNotices)
            {
                ScrollViewerNotices.Width = 360;
            }

            // The button's Content is a Border, so every expander content element assigned
            // in InitializeExpanderButtons must be a Border.
            _currentExpanderButton = expanderButton;
            // Recording the current panel here means the first click after startup takes the
            // switching or closing case, not the opening case.
            _currentContent = expanderButton.Content;
        }

        /// <summary>
        /// Render SideBar Review / Text-Grenzwerte anzeigen
        /// </summary>
        /// <param name="expanderButton"></param>
        private void RenderSidebarReview(ExpanderButton expanderButton)
        {
            // Acts only when the review button is passed and active, so calls for other buttons,
            // or for an inactive review panel, do nothing.
            if (expanderButton == ExpanderButtonReview && expanderButton.IsActive)
            {
                // The selected item is read from the field. A null selection goes to the reset
                // branch, not to validation.
                Process process = (Process)this._selectedItem;

                if (process != null)
                {
                    try
                    {
                        // The splash screen covers the person lookup and the validation run. The
                        // finally block stops it whether validation succeeds or throws.
                        IxriNo.Visuals.Resources.SplashScreenFactory.ShowSplashScreen(IxriNo.Visuals.Resources.SplashScreenFactory.SplashScreenType.Short);
                        IxriNo.Visuals.Resources.SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));

                        // The person is looked up again from the data collection by the process
                        // person's SourceHashcode and passed to the validation.
                        Person person = _dataCollection.GetPerson(process.Person.SourceHashcode, true);
                        // All rules are checked against the current process, its type, variation,
                        // positions, discount and country. The collected errors are then shown in
                        // the review panel.
                        List<ValidationError> validationResults = ValidationController.Validate(_dataCollection.Configuration, _dataCollection.Client, process,
                            process.ProcessType, process.ProcessVariation, process.Positions, person,
                            _dataCollection.ArticleInstances, _dataCollection.TransportCollection, process.ProcessDiscount, process.EventCountry);

                        ProcessReviewSidebarDetails.RenderExpanderContentDetails(_dataCollection, process, validationResults);
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                    }
                }
                else
                {
                    // With no process selected, the review panel is reset so that it does not keep
                    // showing an earlier process's errors.
                    ProcessReviewSidebarDetails.ResetExpanderContentDetails();
                }
            }
        }

        #endregion Private Methods

        #region Properties
        /// <summary>
        /// Both getters return the field references, so callers can add or remove entries in the
        /// dictionaries held by this control.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection { get => _commandCollection; }
        public Dictionary<string, System.Windows.Data.Binding> BindingCollection { get => _bindingCollection; }
        #endregion Properties
    }
}
