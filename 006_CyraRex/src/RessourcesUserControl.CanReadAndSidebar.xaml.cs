/*
 * Decides whether the control's resource commands may run, from the current user's READ rights,
 * and drives an animated sidebar in which each expander button owns one content panel. A click on
 * an expander button locks every button and then does one of three things: it swaps the open panel
 * (fast swipe-out, then regular swipe-in), closes the open panel (regular swipe-out), or opens a
 * panel when none is open. The fields _currentContent and _currentExpanderButton record what is
 * open, and _expanderIsBusy drops clicks while a transition runs. After each transition, the open
 * button's Name, or "none", is written to the configuration's ActiveSidebarProcess.
 * InitializeExpanderButtons has to run before any click, because the swipe methods find a
 * storyboard by comparing a button's Content with the panels, and without that pairing no
 * storyboard matches.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using ExpanderButton=IxriNo.Visuals.Buttons.ExpanderButton;
using CyraRex.Controller;

namespace CyraRex
{
    /// <summary>
    /// Interaction logic for RessourcesUserControl.xaml
    /// </summary>
    public partial class RessourcesUserControl : UserControl, ITabUserControl, IInactiveCommandHolder
    {
        /// <summary>
        /// Sets CanExecute from ProoveUserRight, given the configuration, the current user's
        /// CombinedRightsBitMask, a right container and the action "READ". Each CanRead handler
        /// below follows this pattern with its own container, so the command stays disabled
        /// whenever that call returns false.
        /// </summary>
        private void CanReadDunning(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.Dunning, "READ");
        }
        private void CanReadSmtp(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.Smtp, "READ");
        }
        private void CanReadLegalForm(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.LegalForm, "READ");
        }
        private void CanReadProcessProjectType(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.ProcessProjectType, "READ");
        }
        private void CanReadTimeTableCategories(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.TimeTableCategory, "READ");
        }
        private void CanReadInsurances(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.Insurance, "READ");
        }
        private void CanReadTimeTableTemplates(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.TimeTableTemplate, "READ");
        }
        private void CanReadTimeTrackingPresetTemplates(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.TimeTrackingPresetTemplate, "READ");
        }
        /// <summary>
        /// The default supplier articles command is gated by the Supplierarticle container, not by
        /// a container named after the command.
        /// </summary>
        private void CanReadDefaultSupplierArticles(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.Supplierarticle, "READ");
        }
        private void CanReadGenericTextVariables(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.GenericTextVariable, "READ");
        }
        private void CanReadCancellationReasons(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.CancellationReasons, "READ");
        }
        private void CanReadCompetitors(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.Competitors, "READ");
        }
        private void CanReadTurnoverGroups(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.TurnoverGroup, "READ");
        }
        /// <summary>
        /// No rights check is made here, so this command can always execute, whatever the user's
        /// rights.
        /// </summary>
        private void CanReadNoticeCategories(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Like notice categories, this command is enabled unconditionally.
        /// </summary>
        private void CanReadReminderCategories(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        private void CanReadPrintServer(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
               UserRightContainer.PrintServer, "READ");
        }

        /// <summary>
        /// Working time model templates need two things: the BelvidorOwnConfigured flag must be set,
        /// and the user must have READ on CrewContract. The flag is checked first, so the rights
        /// check runs only when it is true.
        /// </summary>
        private void CanReadWorkingTimeModelTemplates(object sender, CanExecuteRoutedEventArgs e)
        {
            // The flag is read from the static DataCollection.CurrentInstance, while the rights
            // come from this control's _dataCollection field.
            e.CanExecute = DataCollection.CurrentInstance.BelvidorOwnConfigured &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.CrewContract, "READ");
        }

        /// <summary>
        /// Pairs each of the twelve expander buttons (five crew, two agent, five transport) with
        /// its panel by setting Content. The click handler and the swipe methods compare against
        /// these exact object identities, so a button left unpaired here never matches a
        /// storyboard.
        /// </summary>
        private void InitializeExpanderButtons()
        {
            CrewExpanderButtonDetails.Content = CrewExpanderContentDetails;
            CrewExpanderButtonDocuments.Content = CrewExpanderContentDocuments;
            CrewExpanderButtonImages.Content = CrewExpanderContentImages;
            CrewExpanderButtonNotices.Content = CrewExpanderContentNotices;
            CrewExpanderButtonProcesses.Content = CrewExpanderContentProcesses;

            AgentExpanderButtonDetails.Content = AgentExpanderContentDetails;
            AgentExpanderButtonProcesses.Content = AgentExpanderContentProcesses;

            TransportExpanderButtonDetails.Content = TransportExpanderContentDetails;
            TransportExpanderButtonDocuments.Content = TransportExpanderContentDocuments;
            TransportExpanderButtonImages.Content = TransportExpanderContentImages;
            TransportExpanderButtonNotices.Content = TransportExpanderContentNotices;
            TransportExpanderButtonProcesses.Content = TransportExpanderContentProcesses;
        }

        /// <summary>
        /// Handles a click on any expander button. The sender must be an ExpanderButton; otherwise
        /// the cast throws and the catch block logs it. Because the method is async void, the
        /// try/catch is the only place its exceptions are handled.
        /// </summary>
        private async void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click that arrives while an earlier transition is still awaiting its
                // storyboard is ignored, not queued.
                if (!_expanderIsBusy)
                {
                    //Input of the user is locked to avaoid misbehaivor
                    LockButtonsEventHandler(true);
                    _expanderIsBusy = true;

                    // Switch case: a panel is open and a different button was clicked. The old
                    // panel leaves with the fast animation, and only after that does the new one
                    // swipe in.
                    if (_currentContent != null && ((ExpanderButton) sender).Content != _currentContent)
                    {
                        await SwipeOutSidebarFast();

                        // The old button is deactivated only after its panel has swiped out.
                        // SwipeInSidebarRegular then replaces both current fields with the clicked
                        // button and its panel.
                        if (_currentExpanderButton != null && _currentExpanderButton != ((ExpanderButton) sender))
                        {
                            _currentExpanderButton.IsActive = false;
                        }

                        await SwipeInSidebarRegular((ExpanderButton)sender);
                    }
                    else if (_currentContent != null && ((ExpanderButton) sender).Content == _currentContent)
                    {
                        // Toggle case: the open panel's own button was clicked again, so the panel
                        // swipes out at regular speed.
                        await SwipeOutSidebarRegular();
                        
                        // Clearing both fields here is what makes the step below write "none".
                        _currentExpanderButton = null;
                        _currentContent = null;
                    }
                    else
                    {
                        // Nothing was open, so the clicked button's panel swipes in and both
                        // current fields are set inside that call.
                        await SwipeInSidebarRegular((ExpanderButton)sender);
                    }

                    // Every branch above leaves the two fields either both null or both set, which
                    // is why the else branch can read _currentExpanderButton.Name. For example,
                    // with the crew details panel open and the crew notices button clicked,
                    // ActiveSidebarProcess becomes CrewExpanderButtonNotices' Name.
                    if (_currentContent == null && _currentExpanderButton == null)
                    {
                        _dataCollection.Configuration.ActiveSidebarProcess = "none";
                    }
                    else
                    {
                        _dataCollection.Configuration.ActiveSidebarProcess = _currentExpanderButton.Name;
                    }

                    // Unlocking and clearing the busy flag only after the awaits keeps every
                    // button locked for the whole animation.
                    LockButtonsEventHandler(false);
                    _expanderIsBusy = false;
                }
            }
            catch (Exception exception)
            {
                // If a transition throws, the exception is logged and the buttons and busy flag
                // are released so later clicks still work. The current fields keep whatever values
                // they held when the exception occurred.
                exception.Log();
                LockButtonsEventHandler(false);
                _expanderIsBusy = false;
            }
        }

        /// <summary>
        /// Picks the regular swipe-out storyboard for the panel in _currentContent and awaits it.
        /// Crew panels use resource keys without a group word, while agent and transport keys
        /// include theirs, so the keys must match the XAML resources exactly. FindResource throws
        /// when a key is missing. The method does not clear the current fields; the caller does.
        /// </summary>
        private async Task SwipeOutSidebarRegular()
        {
            Storyboard storyboard = null;
            
            if (_currentContent == AgentExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentAgentDetails");
            }
            else if (_currentContent == AgentExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentAgentProcesses");
            }
            else if (_currentContent == TransportExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentTransportDetails");
            }
            else if (_currentContent == TransportExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentTransportDocuments");
            }
            else if (_currentContent == TransportExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentTransportImages");
            }
            else if (_currentContent == TransportExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentTransportNotices");
            }
            else if (_currentContent == TransportExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentTransportProcesses");
            }
            else if (_currentContent == CrewExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDetails");
            }
            else if (_currentContent == CrewExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDocuments");
            }
            else if (_currentContent == CrewExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentImages");
            }
            else if (_currentContent == CrewExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentNotices");
            }
            else if (_currentContent == CrewExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentProcesses");
            }

            // When _currentContent matches no panel, including when it is null, no animation runs
            // and the task completes at once.
            if (storyboard != null)
            {
                // Awaiting the task from BeginAsync lets the caller continue only after the
                // animation task finishes, which keeps swipe-out and swipe-in from overlapping.
                await storyboard.BeginAsync();
            }
        }

        /// <summary>
        /// Same panel-to-storyboard lookup as SwipeOutSidebarRegular, but it resolves the
        /// "SwipeOutFast" keys. The click handler uses it only when switching from one open panel
        /// to another.
        /// </summary>
        private async Task SwipeOutSidebarFast()
        {
            Storyboard storyboard = null;

            if (_currentContent == AgentExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentAgentDetails");
            }
            else if (_currentContent == AgentExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentAgentProcesses");
            }
            else if (_currentContent == TransportExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentTransportDetails");
            }
            else if (_currentContent == TransportExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentTransportDocuments");
            }
            else if (_currentContent == TransportExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentTransportImages");
            }
            else if (_currentContent == TransportExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentTransportNotices");
            }
            else if (_currentContent == TransportExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentTransportProcesses");
            }
            else if (_currentContent == CrewExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDetails");
            }
            else if (_currentContent == CrewExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDocuments");
            }
            else if (_currentContent == CrewExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentImages");
            }
            else if (_currentContent == CrewExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentNotices");
            }
            else if (_currentContent == CrewExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentProcesses");
            }

            if (storyboard != null)
            {
                await storyboard.BeginAsync();
            }
        }

        /// <summary>
        /// Chooses the swipe-in storyboard by the button's Content rather than by the button
        /// itself, so the pairing from InitializeExpanderButtons decides which animation plays.
        /// </summary>
        private async Task SwipeInSidebarRegular(ExpanderButton expanderButton)
        {
            Storyboard storyboard = null;

            if (expanderButton.Content == AgentExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentAgentDetails");
            }
            else if (expanderButton.Content == AgentExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentAgentProcesses");
            }
            else if (expanderButton.Content == TransportExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentTransportDetails");
            }
            else if (expanderButton.Content == TransportExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentTransportDocuments");
            }
            else if (expanderButton.Content == TransportExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentTransportImages");
            }
            else if (expanderButton.Content == TransportExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentTransportNotices");
            }
            else if (expanderButton.Content == TransportExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentTransportProcesses");
            }
            else if (expanderButton.Content == CrewExpanderContentDetails)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDetails");
            }
            else if (expanderButton.Content == CrewExpanderContentDocuments)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDocuments");
            }
            else if (expanderButton.Content == CrewExpanderContentImages)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentImages");
            }
            else if (expanderButton.Content == CrewExpanderContentNotices)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentNotices");
            }
            else if (expanderButton.Content == CrewExpanderContentProcesses)
            {
                storyboard = (Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentProcesses");
            }

            // A button whose Content matches no panel plays nothing but still reaches the
            // assignments below.
            if (storyboard != null)
            {
                await storyboard.BeginAsync();
            }

            // The current fields are set only after the animation task has completed, so during
            // the swipe-in they still describe the previous state.
            _currentExpanderButton = expanderButton;
            _currentContent = expanderButton.Content;
        }

        /// <summary>
        /// Sets IsLocked on all twelve expander buttons at once. The click handler calls it with
        /// true before a transition and with false afterwards or on failure. Any new expander
        /// button has to be added here as well, or it stays clickable during animations.
        /// </summary>
        private void LockButtonsEventHandler(bool isLocked)
        {
            AgentExpanderButtonDetails.IsLocked = isLocked;
            AgentExpanderButtonProcesses.IsLocked = isLocked;

            TransportExpanderButtonDetails.IsLocked = isLocked;
            TransportExpanderButtonDocuments.IsLocked = isLocked;
            TransportExpanderButtonImages.IsLocked = isLocked;
            TransportExpanderButtonNotices.IsLocked = isLocked;
            TransportExpanderButtonProcesses.IsLocked = isLocked;

            CrewExpanderButtonDetails.IsLocked = isLocked;
            CrewExpanderButtonDocuments.IsLocked = isLocked;
            CrewExpanderButtonImages.IsLocked = isLocked;
            CrewExpanderButtonNotices.IsLocked = isLocked;
            CrewExpanderButtonProcesses.IsLocked = isLocked;
        }

        /// <summary>
        /// Opens a sidebar panel without animation by setting the matching scroll viewer's Width to
        /// 360 and recording the button as current. It changes only that one viewer and the two
        /// current fields; no other button or viewer is touched.
        /// </summary>
        private void ActivateSidebar(ExpanderButton expanderButton)
        {
            if (expanderButton == AgentExpanderButtonDetails)
            {
                ScrollViewerAgentDetails.Width = 360;
            }
            else if (expanderButton == AgentExpanderButtonProcesses)
            {
                ScrollViewerAgentProcesses.Width = 360;
            }
            else if (expanderButton == TransportExpanderButtonDetails)
            {
                ScrollViewerTransportDetails.Width = 360;
            }
            else if (expanderButton == TransportExpanderButtonDocuments)
            {
                ScrollViewerTransportDocuments.Width = 360;
            }
            else if (expanderButton == TransportExpanderButtonImages)
            {
                ScrollViewerTransportImages.Width = 360;
            }
            else if (expanderButton == TransportExpanderButtonNotices)
            {
                ScrollViewerTransportNotices.Width = 360;
            }
            else if (expanderButton == TransportExpanderButtonProcesses)
            {
                ScrollViewerTransportProcesses.Width = 360;
            }
            else if (expanderButton == CrewExpanderButtonDetails)
            {
                ScrollViewerDetails.Width = 360;
            }
            else if (expanderButton == CrewExpanderButtonDocuments)
            {
                ScrollViewerDocuments.Width = 360;
            }
            else if (expanderButton == CrewExpanderButtonImages)
            {
                ScrollViewerImages.Width = 360;
            }
            else if (expanderButton == CrewExpanderButtonNotices)
            {
                ScrollViewerNotices.Width = 360;
            }
            else if (expanderButton == CrewExpanderButtonProcesses)
            {
                ScrollViewerProcesses.Width = 360;
            }

            // The fields are set even when no branch matched. A null argument matches no branch
            // and throws here when Content is read.
            _currentExpanderButton = expanderButton;
            _currentContent = expanderButton.Content;
        }

        // Change certain Content Controls
        private void CommandChangeContentExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs only when the command's OriginalSource is a Button. That button's Name is
            // passed to SetContent, and after that the owner refreshes its menu items for this
            // control.
            try
            {
                // The "as" cast yields null for any source that is not a Button, so such command
                // invocations do nothing.
                var button = e.OriginalSource as Button;
                if (button != null)
                {
                    SetContent(button.Name);
                    ((Main)_owner).HandleMenuItems(this);
                }
            }
            catch (Exception exception)
            {
                // Failures from SetContent, from the cast of _owner to Main, or from
                // HandleMenuItems are logged and swallowed, so the command never propagates an
                // exception.
                exception.Log();
            }            
        }
    }
}
