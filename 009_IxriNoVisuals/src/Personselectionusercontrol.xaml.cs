/*
 * Shows the newsletter campaigns held in a shared DataCollection in a searchable DataGrid and lets
 * the user create, edit, duplicate and delete them from the ribbon, keyboard shortcuts, a context
 * menu or a double-click. The constructor wires everything once: translation, grid columns, the
 * first render, and then the command bindings that the context menu is built from. Each command
 * checks the current user's rights, changes the in-memory campaign list, queues the changed
 * campaign in Storables, writes a history entry and then calls ReRenderDataGrid. The grid always
 * shows a filtered copy of the list, so every change must be followed by a re-render to become
 * visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using ControlTranslator = IxriNo.Visuals.Controller.ControlTranslator;

namespace IxriNo.Visuals
{
    /// <summary>
    /// Interaktionslogik für PersonSelectionUserControl.xaml
    /// </summary>
    public partial class PersonSelectionUserControl : UserControl, ITabUserControl
    {
        #region Attributes

        /// <summary>
        /// Window set as Owner of every modal dialog this control opens.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;

        private ResourcesContextMenu _contextMenu;
        /// <summary>
        /// Filled by HandleCommandBindings with seven name/command pairs and handed to the context
        /// menu; Dictionary.Add throws on a repeated key, so the bindings may only be set up once.
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        #endregion

        #region Handler & Managers

        /// <summary>
        /// Taken from Di.Get when the control is created; the setter lets it be replaced before a
        /// campaign dialog opens, and both the new and the edit dialog receive it.
        /// </summary>
        public IArticleChooseManager ArticleChooseManager { get; set; } = Di.Get<IArticleChooseManager>();

        #endregion

        #region ICommands

        public RoutedCommand CommandNewCampaign = new RoutedCommand();
        public RoutedCommand CommandEditCampaign = new RoutedCommand();
        public RoutedCommand CommandRemoveCampaign = new RoutedCommand();
        public RoutedCommand CommandDuplicateCampaign = new RoutedCommand();
        public RoutedCommand CommandFilter = new RoutedCommand();
        public RoutedCommand CommandBlacklist = new RoutedCommand();
        public RoutedCommand CommandResetFilter = new RoutedCommand();

        #endregion

        #region Properties

        /// <summary>
        /// Set from the constructor argument and not read anywhere else in this control.
        /// </summary>
        public string Identification { get; set; }

        /// <summary>
        /// Read-only view of the command dictionary, keyed "CommandNew", "CommandEdit",
        /// "CommandDuplicate", "CommandRemove", "CommandFilter", "CommandResetFilter" and
        /// "CommandBlacklist".
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get => _commandCollection;
        }

        #endregion

        #region Constructors

        public PersonSelectionUserControl(
            Window owner,
            DataCollection dataCollection,
            ThreadUtilities threadUtilities,
            string identification)
        {
            // Must run first so that DataGrid, Ribbon and NoDataLabel exist before the steps below
            // use them.
            InitializeComponent();

            // Initialize Attributes
            _owner = owner;
            // Stored before translation and rendering, because both read the configuration and the
            // campaign list from it.
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            Identification = identification;

            // Translate controls
            TranslateControls();

            // Assemble DataGrid
            DataGridControls.RenderDataGridColumns(
                DataGrid,
                _dataCollection.Configuration.NewsletterCampaignColumns,
                true,
                0
            );

            // Render DataGrid
            ReRenderDataGrid();

            // Handle Ribbon binding
            HandleCommandBindings();
        }

        #endregion

        #region Command Bindings

        private void HandleCommandBindings()
        {
            // NEW
            CommandBinding commandBindingNew = new CommandBinding(CommandNewCampaign,
                NewCampaignExecuted, CanCreateCampaign);
            // Binding on this control, so the command is handled wherever it is raised inside it:
            // ribbon button, key gesture or context menu.
            CommandBindings.Add(commandBindingNew);
            _commandCollection.Add("CommandNew", CommandNewCampaign);
            Ribbon.NewButton.Command = CommandNewCampaign;

            // EDIT
            CommandBinding commandBindingEdit = new CommandBinding(CommandEditCampaign,
                EditCampaignExecuted, CanEditCampaign);
            CommandBindings.Add(commandBindingEdit);
            _commandCollection.Add("CommandEdit", CommandEditCampaign);
            Ribbon.EditButton.Command = CommandEditCampaign;

            // Duplicate
            CommandBinding commandBindingDuplicate = new CommandBinding(CommandDuplicateCampaign,
                DuplicateCampaignExecuted, CanCreateCampaign);
            // Duplicating uses CanCreateCampaign, so copying needs the CREATE right rather than a
            // right of its own.
            CommandBindings.Add(commandBindingDuplicate);
            _commandCollection.Add("CommandDuplicate", CommandDuplicateCampaign);
            Ribbon.CopyButton.Command = CommandDuplicateCampaign;

            // REMOVE
            CommandBinding commandBindingRemove = new CommandBinding(CommandRemoveCampaign,
                RemoveCampaignExecuted, CanDeleteCampaign);
            CommandBindings.Add(commandBindingRemove);
            _commandCollection.Add("CommandRemove", CommandRemoveCampaign);
            Ribbon.DeleteButton.Command = CommandRemoveCampaign;

            // Filter
            CommandBinding commandBindingFilter = new CommandBinding(CommandFilter, CommandFilter_Executed);
            // No CanExecute handler is given, so WPF reports the command as always executable; the
            // same holds for reset filter and blacklist.
            CommandBindings.Add(commandBindingFilter);
            _commandCollection.Add("CommandFilter", CommandFilter);
            Ribbon.SearchButton.Command = CommandFilter;

            // Reset Filter
            CommandBinding commandBindingResetFilter = new CommandBinding(CommandResetFilter,
                CommandResetFilter_Executed);
            CommandBindings.Add(commandBindingResetFilter);
            _commandCollection.Add("CommandResetFilter", CommandResetFilter);
            Ribbon.ResetButton.Command = CommandResetFilter;

            // Blacklist
            CommandBinding commandBindingBlacklist = new CommandBinding(CommandBlacklist, CommandBlacklistExecuted);
            CommandBindings.Add(commandBindingBlacklist);
            _commandCollection.Add("CommandBlacklist", CommandBlacklist);
            Ribbon.BlacklistButton.Command = CommandBlacklist;

            // ---------------------

            // Add KeyGestures
            Auxiliaries.AddKeyGesture(this, Key.N, CommandNewCampaign);
            // The New, Edit and Duplicate gestures are attached to the whole control, so they work
            // wherever focus lies inside it.
            Auxiliaries.AddKeyGesture(this, Key.E, CommandEditCampaign);
            Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicateCampaign);
            // Delete is attached to the grid alone and without modifiers, so pressing Delete while
            // typing in the search box edits the text and removes no campaign.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemoveCampaign);

            // ---------------------

            _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);
            // Built only after all seven commands are in the dictionary, because the menu is made
            // from that collection.
            System.Windows.Controls.ContextMenu contextMenu = _contextMenu.GetContextMenu(this);
            DataGrid.ContextMenu = contextMenu;
            // Lets Enter in the search box apply the filter without pressing the search button.
            Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
        }

        #endregion

        #region Execution

        #region CAN EXECUTE

        /// <summary>
        /// Checks the right "CREATE" in the PersonSelection container against the current user's
        /// combined right mask; the ribbon buttons bound to New and Duplicate are enabled or
        /// disabled from this result.
        /// </summary>
        private void CanCreateCampaign(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.PersonSelection,
                "CREATE"
            );
        }

        /// <summary>
        /// Same check as CanCreateCampaign but for the right "EDIT", which gates the edit button,
        /// Ctrl-style gesture and double-click path.
        /// </summary>
        private void CanEditCampaign(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.PersonSelection,
                "EDIT"
            );
        }

        /// <summary>
        /// Same check for the right "DELETE", which gates both the ribbon delete button and the
        /// Delete key on the grid.
        /// </summary>
        private void CanDeleteCampaign(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(
                _dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask,
                UserRightContainer.PersonSelection,
                "DELETE"
            );
        }

        #endregion

        #region Command implementation

        private void NewCampaignExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The gesture also reaches this handler, so the button's enabled state, which
                // follows CanCreateCampaign, is checked again here.
                if (Ribbon.NewButton.IsEnabled)
                {
                    // Open edit dialog with null as base
                    PersonSelectionCampaignHandler personSelectionCampaignHandler =
                        new PersonSelectionCampaignHandler(
                            _dataCollection,
                            ArticleChooseManager
                        );
                    personSelectionCampaignHandler.Owner = _owner;
                    // Modal call: execution waits here until the dialog closes.
                    personSelectionCampaignHandler.ShowDialog();
                    // The grid is rebuilt only when the dialog reports a save; cancelling leaves
                    // the displayed list untouched.
                    if (personSelectionCampaignHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void EditCampaignExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Needs one selected row; with several selected only SelectedItem, the first
                // selected, is edited.
                if (Ribbon.EditButton.IsEnabled && DataGrid.SelectedItem != null)
                {
                    // Open edit dialog with selected campaign
                    NewsletterCampaign tempNewsletterCampaign = (NewsletterCampaign)DataGrid.SelectedItem;
                    // The campaign is loaded in full before it is handed to the dialog.
                    tempNewsletterCampaign.Load(true);
                    PersonSelectionCampaignHandler personSelectionCampaignHandler =
                        new PersonSelectionCampaignHandler(
                            _dataCollection,
                            ArticleChooseManager,
                            tempNewsletterCampaign
                        );
                    personSelectionCampaignHandler.Owner = _owner;
                    personSelectionCampaignHandler.ShowDialog();
                    if (personSelectionCampaignHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DuplicateCampaignExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The splash screen is closed in the finally block, so it disappears even when
                // copying one campaign throws part way through the loop.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                SplashScreenFactory.SetCurrentStateInfo(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageDuplicate")
                );
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    NewsletterCampaign oldCampaign = (NewsletterCampaign)DataGrid.SelectedItems[i];
                    NewsletterCampaign newCampaign = null;
                    newCampaign = new NewsletterCampaign(
                        _dataCollection.Configuration,
                        _dataCollection.Client
                    );
                    // Marks the fresh instance as loaded and not yet stored before the old
                    // campaign's data is cloned into it.
                    newCampaign.IsLoaded = true;
                    newCampaign.IsStored = false;
                    newCampaign.HasChanged = false;
                    oldCampaign.Clone(ref newCampaign);
                    // Both creator and last-modifier hashcodes are reset to Constants.GuidEmpty on
                    // the copy.
                    newCampaign.CreatedByHashcode = Constants.GuidEmpty;
                    newCampaign.LastModifiedByHashcode = Constants.GuidEmpty;
                    // Each newsletter of the copy is passed to StoringProcessor.HandleStorable
                    // before the campaign itself is queued.
                    foreach (Newsletter newsletter in newCampaign.Newsletters)
                    {
                        StoringProcessor.HandleStorable(newsletter);
                    }

                    // Added to the shared list so the next render shows it, and queued in
                    // Storables so it gets persisted; two selected campaigns produce two copies,
                    // two queue entries and two history records.
                    _dataCollection.NewsletterCampaigns.Add(newCampaign);
                    _dataCollection.Storables.Enqueue(newCampaign);

                    HistoryHandlerController.CreateHistoryDuplicated(
                        _dataCollection,
                        HistoryParticipatorType.NewsletterCampaign,
                        oldCampaign,
                        newCampaign
                    );
                }

                // Runs once after the loop, so the grid is rebuilt a single time however many rows
                // were copied.
                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        private void RemoveCampaignExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The loop reads the grid's selection, not the shared list, so removing campaigns
                // from the shared list does not shift the items being iterated.
                for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                {
                    // Set removed
                    NewsletterCampaign deletedCampaign = (NewsletterCampaign)DataGrid.SelectedItems[i];
                    // The campaign is flagged and queued rather than discarded, so the storage
                    // queue still receives it after it leaves the visible list.
                    deletedCampaign.IsDeleted = true;

                    // Remove from the available values
                    _dataCollection.NewsletterCampaigns.Remove(deletedCampaign);

                    // Add to storables list
                    _dataCollection.Storables.Enqueue(deletedCampaign);

                    // One history entry is written per deleted campaign.
                    HistoryHandlerController.CreateHistoryDeleted(
                        _dataCollection,
                        HistoryParticipatorType.NewsletterCampaign,
                        deletedCampaign
                    );
                }

                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The filter itself lives in ReRenderDataGrid, which reads the search text on each
                // call.
                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandBlacklistExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                NewsletterBlacklistOverviewHandler newsletterBlacklistOverviewHandler
                    = new NewsletterBlacklistOverviewHandler(
                        _dataCollection
                    );
                newsletterBlacklistOverviewHandler.Owner = _owner;
                // No re-render follows, because the blacklist dialog does not change the campaign
                // list shown here.
                newsletterBlacklistOverviewHandler.ShowDialog();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandResetFilter_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Clearing the text first makes the following render skip the name filter and show
                // all campaigns.
                Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
                ReRenderDataGrid();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter triggers a render; other keys just edit the search text.
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Enter)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        #endregion

        #region User Interface updating

        /// <summary>
        /// Culture is set before the translator runs; the label text comes from the translation key
        /// "NoDataFound".
        /// </summary>
        private void TranslateControls()
        {
            // Assign culture
            CultureControls.InitializeCulture(_dataCollection);

            // Translate
            ControlTranslator.Instance(_dataCollection);

            // Set content
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation(
                "NoDataFound"
            );

            // Translate ribbon
            Ribbon.TranslateControls(_dataCollection);
        }

        /// <summary>
        /// Rebuilds the grid from a snapshot of the shared campaign list, so later changes to that
        /// list stay invisible until this runs again.
        /// </summary>
        public void ReRenderDataGrid()
        {
            // Set DataGrid as empty
            DataGrid.ItemsSource = null;

            // Filter the items
            IEnumerable<NewsletterCampaign> campaigns = _dataCollection.NewsletterCampaigns.ToList();
            // An empty search shows every campaign; otherwise the match is a case-sensitive
            // substring test on Name, so "Spring" finds "Spring Sale" but not "spring sale".
            if (!string.IsNullOrEmpty(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text))
            {
                campaigns = campaigns.Where(nc => 
                        nc.Name.Contains(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text)
                    )
                    .ToList();
            }

            // The grid always receives a new List instance, which makes it rebuild its rows
            // instead of reusing the previous source.
            DataGrid.ItemsSource = campaigns;
        }

        /// <summary>
        /// Opens the edit dialog for a row on double-click, but ignores double-clicks on headers or
        /// empty grid space.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement element = e.MouseDevice.DirectlyOver;
                if (element != null && element is FrameworkElement)
                {
                    // Walks up the visual tree from the element under the mouse; only a click
                    // inside a DataGridRow counts.
                    if ((element as FrameworkElement).FindAncestor<DataGridRow>() != null)
                    {
                        // A null target makes WPF route the command from the focused element,
                        // which after the click lies inside this control, so EditCampaignExecuted
                        // handles it with its usual rights and selection checks.
                        CommandEditCampaign.Execute(null, null);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Has an empty body, so calling it releases nothing and leaves the search box KeyDown
        /// subscription in place.
        /// </summary>
        public void CleanUpGarbage()
        {
        }

        #endregion
    }
}
