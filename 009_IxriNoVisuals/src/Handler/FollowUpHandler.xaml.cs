/*
 * Lets the user link rental positions of a source process to positions of a target process, with
 * an amount and a set of article pieces for each link, and then store those links. AugmentForm
 * must run first: it loads both processes, builds the shared link network from all their positions
 * and fills the source grid. Picking a source row fills the target grid, and picking a target row
 * fills the piece grid. The amount box and the piece check boxes then create or edit links for the
 * current source and target pair. Save marks zero-amount links as deleted, copies the pieces of
 * edited links onto their target positions and stores the network and the target process. The
 * window locks the source process on load and releases that lock on close.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class FollowUpHandler : Window
    {
        /// <summary>
        /// Set only at the end of Initialize; both selection handlers do nothing until then, so
        /// selection events raised while the grids are being built are ignored.
        /// </summary>
        private bool _isInitialized = false;
        private DataCollection _dataCollection = null;
        /// <summary>
        /// Together with the target field below, this is the pair that check box and amount edits
        /// apply to; a link is found by Node1 being the source and Node2 being the target.
        /// </summary>
        private Position _lastSelectedSourcePosition;
        private Position _lastSelectedTargetPosition;
        /// <summary>
        /// Created in AugmentForm; the selection, check box, amount and save code all read its
        /// NodeNetwork, so AugmentForm must run before any of them.
        /// </summary>
        private PositionFollowUpNodeNetworkStorer _networkStorer;
        /// <summary>
        /// True only after this window placed the lock itself, so ReleaseWindow never frees a lock
        /// that another session holds.
        /// </summary>
        private bool _lockedByMe = false;
        private SynchronizingLogDataAccessObject _syncLogDao;

        public RoutedCommand CommandCancel = new RoutedCommand();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandApply = new RoutedCommand();

        #region Constructors

        public FollowUpHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes a <see cref="FollowUpHandler"/>-instance with the main data store.
        /// </summary>
        /// <param name="dataCollection">The DataCollection instance referencing all core application functionalities.</param>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();

            // Must be assigned before the calls below, because translation and column setup read
            // their texts and column lists from its configuration.
            _dataCollection = dataCollection;
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            TranslateControls();
            InitializeDataGridColumns();
            HandleCommandBindings();

            _isInitialized = true;
        }

        /// <summary>
        /// Only the source grid is cleared first; the target and piece grids get their added
        /// columns after whatever columns they already have.
        /// </summary>
        private void InitializeDataGridColumns()
        {
            #region Source Positions

            DataGridSourcePositions.Columns.Clear();

            // Fixed columns come first, followed by the columns listed in the configuration.
            DataGridSourcePositions.Columns.Add(DataGridFactory.CreateTextColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridPosition"), "PositionColumn", null, null));

            DataGridSourcePositions.Columns.Add(DataGridFactory.CreateCustomizedCellStyleColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridDescription"), (Style)FindResource("DataGridStyleColumnPositionName"), true, "Name"));

            DataGridControls.RenderDataGridColumns(this.DataGridSourcePositions, _dataCollection.Configuration.RentalPositionColumns, true);

            #endregion

            #region Target Positions

            // Bound to SelectedQuantity of each target row; TextBoxLoaded limits input to positive
            // numbers, and TextBoxTextChanged writes the value into the link.
            DataGridTargetPositions.Columns.Add(DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("TableColumnAmount"), "SelectedQuantity", null, null, new RoutedEventHandler(TextBoxLoaded), null, TextBoxTextChanged));

            DataGridControls.RenderDataGridColumns(this.DataGridTargetPositions, _dataCollection.Configuration.SelectableRentalPositionColumns, true);

            #endregion

            #region Articles Of Target Position

            // Checking depends on IsSelected and enabling depends on IsSelectable; both the
            // checked and unchecked events go to CheckBoxChanged.
            DataGridArticleChildren.Columns.Add(DataGridFactory.CreateCheckBoxColumn(string.Empty, "IsSelected", "IsSelectable", new RoutedEventHandler(CheckBoxChanged), new RoutedEventHandler(CheckBoxChanged), null, false, "CheckBox", null));

            DataGridControls.RenderDataGridColumns(this.DataGridArticleChildren, _dataCollection.Configuration.SelectorArticleColumns, true);

            #endregion
        }

        /// <summary>
        /// Adds or removes the row's piece on the link between the last selected source and target.
        /// Checking a piece when no link exists creates the link. Unchecking changes only an
        /// existing link; if there is none, nothing happens.
        /// </summary>
        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
            var isChecked = (bool)(sender as CheckBox).IsChecked;
            var selectionHelper = (sender as CheckBox).DataContext as SelectionHelper<ArticleInstance>;
            var connection = _networkStorer.NodeNetwork.NodeConnections.FirstOrDefault(nc => nc.Node1 == _lastSelectedSourcePosition && nc.Node2 == _lastSelectedTargetPosition);
            if (isChecked)
            {
                if (connection == null)
                {
                    // A new link starts with amount 1, because Save marks links with amount 0 as
                    // deleted and would drop a link that has only pieces.
                    connection = new BasicNodeNetworkController<Position, PositionFollowUpNodeConnection>().ConnectNodes(_networkStorer.NodeNetwork, _lastSelectedSourcePosition, _lastSelectedTargetPosition);
                    connection.Quantity = 1;
                }

                // Pieces and their hashcodes are kept in two parallel lists; both are changed
                // together so the selection shown (which reads the hashcodes) matches the pieces
                // stored. The link is marked changed, so Save copies the piece to the target line.
                if (!connection.Articles.Contains(selectionHelper.Content))
                {
                    connection.Articles.Add(selectionHelper.Content);
                    connection.ArticleHashcodes.Add(selectionHelper.Content.Hashcode);
                }
                connection.HasChanged = true;
            }
            else
            {
                if (connection != null)
                {
                    connection.Articles.Remove(selectionHelper.Content);
                    connection.ArticleHashcodes.Remove(selectionHelper.Content.Hashcode);
                }
            }
        }

        private void TextBoxLoaded(object sender, RoutedEventArgs e)
        {
            ValidationController.EnableTextBoxValidationPositiveNumeric(sender as TextBox);
        }
        /// <summary>
        /// Parses the amount, caps it at the smaller ChargedAmount of the two positions and stores
        /// it on the link, creating the link if needed. Example: target charged 5 and source
        /// charged 3, so typing 7 is cut to 3 and the box shows "3".
        /// </summary>
        private void TextBoxTextChanged(object sender, TextChangedEventArgs e)
        {

            var selectionHelper = (sender as TextBox).DataContext as SelectionHelper<Position>;

            var sourceQuantity = (sender as TextBox).Text.ToInt();
            var targetPosition = selectionHelper.Content;

            // The int cast drops any fractional part of the smaller charged amount.
            var oldChargedAmount = (int)Math.Min(targetPosition.ChargedAmount, _lastSelectedSourcePosition.ChargedAmount);

            if (sourceQuantity > oldChargedAmount)
            {
                // Writing the capped text back raises TextChanged again; that second pass is
                // already within the limit, so it goes no further.
                sourceQuantity = oldChargedAmount;
                (sender as TextBox).Text = sourceQuantity.ToString();
            }

            var connection = _networkStorer.NodeNetwork.NodeConnections.FirstOrDefault(c => c.Node1 == _lastSelectedSourcePosition && c.Node2 == targetPosition);

            if (connection != null)
            {
                connection.Quantity = sourceQuantity;
                connection.HasChanged = true;
            }
            else
            {

                // A link created here may hold amount 0, for example when the box is cleared; Save
                // marks such links as deleted.
                var nc = new BasicNodeNetworkController<Position, PositionFollowUpNodeConnection>().ConnectNodes(_networkStorer.NodeNetwork, _lastSelectedSourcePosition, targetPosition);
                nc.Quantity = sourceQuantity;
                nc.HasChanged = true;
            }
        }

        #region (Command-)Handling

        /// <summary>
        /// Escape cancels, Ctrl+Return saves and closes, and Ctrl+S applies, which saves and keeps
        /// the window open. Save and Apply share CanSave, so both are disabled while the form is
        /// read-only.
        /// </summary>
        private void HandleCommandBindings()
        {
            var cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cancelCommandBinding);

            CancelButton.Command = CommandCancel;
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

            //Save Command
            var windowSaveCommandBinding = new CommandBinding(CommandSave, SaveButton_Click, this.CanSave);
            this.CommandBindings.Add(windowSaveCommandBinding);

            SaveButton.Command = CommandSave;
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            //Apply Command
            var windowApplyCommandBinding = new CommandBinding(CommandApply, this.CommandApply_Executed, this.CanSave);
            this.CommandBindings.Add(windowApplyCommandBinding);

            this.ApplyButton.Command = this.CommandApply;
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
        }

        #region Article Commands
        private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs a writable form and the ARTICLE/EDIT right in the current user's combined
            // rights mask.
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
        }

        #endregion
        #region Save Commands

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }
        #endregion

        #endregion

        /// <summary>
        /// Set after a successful save; Window_Closing checks it so the save question is not asked
        /// again.
        /// </summary>
        public bool Saved { get; private set; } = false;

        /// <summary>
        /// Changed only through EnableReadOnlyForm; CanSave reads it to enable or disable both save
        /// commands.
        /// </summary>
        public bool IsReadOnly { get; private set; } = false;

        public Process SourceProcess { get; set; }

        public Process TargetProcess { get; set; }

        /// <summary>
        /// Translates all controls that use translatable text.
        /// </summary>
        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);

            translator.TranslateWindow(this, "TitleFollowUpHandler");
            translator.TranslateLabel(LabelSourcePositions, "FormSourcePositions");
            translator.TranslateLabel(LabelTargetPositions, "FormTargetPositions");

            translator.TranslateLabel(LabelArticleChildren, "FormPieces");

            // The three no-data labels use the same translated text directly rather than the
            // translator.
            NoDataLabelConnections.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelTargetPositions.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
            NoDataLabelArticleChildren.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Clears the piece grid, then lists the target positions that share the selected source's
        /// ArticleSummary. Each target row starts with the amount of its existing link, or 0 if
        /// there is none.
        /// </summary>
        private void DataGridSourcePositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitialized && _dataCollection != null)
            {
                if (DataGridSourcePositions.SelectedItem != null)
                {
                    this.DataGridArticleChildren.ItemsSource = null;
                    _lastSelectedSourcePosition = DataGridSourcePositions.SelectedItem as Position;

                    // Targets are matched by ArticleSummary with ==, so only rows for the same
                    // article appear.
                    var selectTargets = TargetProcess.Positions.Where(p => p.ArticleSummary == _lastSelectedSourcePosition.ArticleSummary);

                    var sts = SelectionHelper<Position>.CreateSelectableObjectList(selectTargets);

                    foreach (var helper in sts)
                    {
                        var connection = _networkStorer.NodeNetwork.NodeConnections.FirstOrDefault(p => p.Node1 == _lastSelectedSourcePosition && p.Node2 == helper.Content);

                        if (connection != null)
                        {
                            helper.SelectedQuantity = connection.Quantity;
                        }
                        else
                        {
                            helper.SelectedQuantity = 0;
                        }
                    }

                    DataGridTargetPositions.ItemsSource = sts;
                    // Selecting the first row runs the target handler, which fills the piece grid.
                    // With no matching targets nothing is selected, and the piece grid stays empty
                    // from the reset above.
                    DataGridTargetPositions.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Lists the pieces of the selected source position. A piece is checked if its hashcode is
        /// on the current link. A piece is disabled and unchecked if another live link from the
        /// same source to a different target already holds it.
        /// </summary>
        private void DataGridTargetPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitialized && _dataCollection != null)
            {
                if (DataGridTargetPositions.SelectedItem != null)
                {
                    _lastSelectedTargetPosition = (DataGridTargetPositions.SelectedItem as SelectionHelper<Position>).Content;

                    var currentConnection = _networkStorer.NodeNetwork.NodeConnections.FirstOrDefault(nc => nc.Node1 == _lastSelectedSourcePosition && nc.Node2 == _lastSelectedTargetPosition);

                    // Position articles with no Article are left out, so every row has a piece
                    // with a Hashcode.
                    var articles = _lastSelectedSourcePosition.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article);

                    var sas = SelectionHelper<ArticleInstance>.CreateSelectableObjectList(articles);

                    if (currentConnection != null)
                    {
                        // Articles of the current link are loaded and augmented only once;
                        // ArticlesLoaded skips this on later visits.
                        if (!currentConnection.ArticlesLoaded)
                        {
                            currentConnection.LoadArticles(_dataCollection.Client);
                            currentConnection.AugmentArticles(_dataCollection.ArticleInstances);
                        }

                    }

                    foreach (var helper in sas)
                    {
                        if (currentConnection != null)
                        {
                            if (currentConnection.ArticleHashcodes.Contains(helper.Content.Hashcode))
                            {
                                helper.IsSelected = true;
                            }
                        }
                        helper.IsSelectable = true;
                        // These are links from the same source to another target that are not
                        // deleted and have a target hashcode; the query is deferred and is
                        // evaluated again at each use below.
                        var occupiedConnections =
                        _networkStorer.NodeNetwork.NodeConnections
                            .Where(nc => nc.Node1 == _lastSelectedSourcePosition
                                && !string.IsNullOrEmpty(nc.Node2Hashcode) && nc.Node2Hashcode != _lastSelectedTargetPosition.Hashcode
                                && !nc.IsDeleted);

                        foreach (var occupiedConnection in occupiedConnections)
                        {
                            // The articles of each such link are loaded before their hashcodes are
                            // collected in the check below.
                            occupiedConnection.LoadArticles(_dataCollection.Client);
                        }

                        // Example: a piece already linked to target B is shown greyed out and
                        // unchecked while target A is viewed, so one piece cannot go to two
                        // targets from the same source.
                        if (occupiedConnections.SelectMany(nc => nc.ArticleHashcodes).Contains(helper.Content.Hashcode))
                        {
                            helper.IsSelectable = false;
                            helper.IsSelected = false;
                        }
                    }
                    DataGridArticleChildren.ItemsSource = sas;
                }
            }
        }

        /// <summary>
        /// Both processes are loaded and augmented before the network is built, so the positions it
        /// links already hold their data.
        /// </summary>
        public void AugmentForm(Process sourceProcess, Process targetProcess)
        {
            this.SourceProcess = sourceProcess;

            this.TargetProcess = targetProcess;

            //Perform all data load actions here.
            sourceProcess.Load();
            sourceProcess.AugmentAll(_dataCollection, null);
            targetProcess.Load();
            targetProcess.AugmentAll(_dataCollection, null);

            this._networkStorer = new PositionFollowUpNodeNetworkStorer(_dataCollection.Client);
            // The network is loaded from the positions of both processes, so links on either side
            // can be resolved.
            List<Position> positions = new List<Position>(SourceProcess.Positions);
            positions.AddRange(TargetProcess.Positions);

            _networkStorer.Load(positions);

            // Only positions whose article is a rental type managed by instance are offered as
            // sources.
            this.DataGridSourcePositions.ItemsSource = sourceProcess.Positions.Where(p => p.ArticleSummary != null && p.ArticleSummary.ArticleType == ArticleType.Rental && p.ArticleSummary.ManagementType == ArticleManagementType.Instance);

            DataGridSourcePositions.Items.Refresh();
            // Selecting the first source row starts the chain that fills the target grid and the
            // piece grid.
            DataGridSourcePositions.SelectedIndex = 0;

        }
        /// <summary>
        /// Returns false and does nothing when no source process is set; on failed validation it
        /// shows the message and also returns false.
        /// </summary>
        public bool Save()
        {
            var retVal = false;
            if (SourceProcess != null)
            {
                var errorMessage = string.Empty;
                if (Validate(ref errorMessage))
                {
                    // Zero-amount links are marked deleted first, so the copy loop and the bulk
                    // save below both skip them.
                    foreach (var pc in _networkStorer.NodeNetwork.NodeConnections.Where(nc => nc.Quantity == 0))
                    {
                        pc.IsDeleted = true;
                    }

                    // Only links edited in this session get their pieces copied onto the target
                    // line; links that were just loaded and left untouched are skipped. The amount
                    // box and the piece check box mark the links they create or change.
                    foreach (var c in _networkStorer.NodeNetwork.NodeConnections.Where(nc => !nc.IsDeleted && nc.HasChanged && nc.Node1 != null && nc.Node2 != null))
                    {
                        FollowUpController.CheckFollowUpWorkingDays(_dataCollection, c.Node1, c.Node2);
                        foreach (var article in c.Articles)
                        {
                            // Articles are compared by reference, so a piece already on the target
                            // position is not added a second time.
                            if (!c.Node2.Articles.Any(pa => pa.Article == article))
                            {
                                c.Node2.Articles.Add(new PositionArticle(article));
                            }
                        }
                        // The target position is marked changed so it is written when the target
                        // process is stored below.
                        c.Node2.HasChanged = true;
                    }

                    // The network storer saves first; then every link that is not deleted and has
                    // both nodes goes through BulkSave.
                    _networkStorer.Save();

                    PositionFollowUpNodeConnection.BulkSave(_dataCollection.Client, _networkStorer.NodeNetwork.NodeConnections.Where(nc => !nc.IsDeleted && nc.Node1 != null && nc.Node2 != null));

                    // The process is marked changed before StoringProcessor handles it, and
                    // disposition is filled afterwards from the stored state.
                    TargetProcess.HasChanged = true;

                    StoringProcessor.HandleStorable(TargetProcess);

                    FollowUpController.FillArticleDisposition(_dataCollection, TargetProcess);

                    retVal = true;
                    Saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            return retVal;
        }
        /// <summary>
        /// Save goes ahead only when this returns true; otherwise the text in errorMessage is shown
        /// in a popup.
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            var errorMessageBuilder = new StringBuilder(errorMessage);
            var retVal = true;

            errorMessage = errorMessageBuilder.ToString();
            return retVal;
        }
        /// <summary>
        /// The notice appears only when the form is read-only and a message is given. Disabling the
        /// source grid stops new selections, and CanSave blocks both save commands.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string message)
        {
            IsReadOnly = isReadOnly;

            if (IsReadOnly && !string.IsNullOrEmpty(message))
            {
                LabelInfoNotice.Content = message;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            //Datagridsource
            DataGridSourcePositions.IsEnabled = !isReadOnly;
        }

        #region Controller

        /// <summary>
        /// The window closes only when Save reports success; on an exception the error is logged
        /// and the window stays open.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var isSuccessful = Save();
                if (isSuccessful)
                {
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves without closing; the return value is ignored here.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Save();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The lock is taken after the window is shown and activated; if another session holds it,
        /// the form becomes read-only before the user can edit.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                Activate();

                LockWindow();

                // The first source row is selected again so the target and piece grids are filled
                // once the window is loaded.
                DataGridSourcePositions.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // The owner is activated before the lock is released so focus goes back to the
                // calling window.
                Owner?.Activate();

                ReleaseWindow();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void LockWindow()
        {
            if (SourceProcess != null)
            {
                string errorMessageLocked = null;
                // ObjectIsLocked fills errorMessageLocked, and that text is added in parentheses
                // after the translated notice.
                if (_syncLogDao.ObjectIsLocked(SourceProcess, ref errorMessageLocked))
                {
                    //The object is locked --> set control to read-only and display info notice
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({errorMessageLocked})");
                }
                else
                {
                    //Lock the object in the system
                    _syncLogDao.LockObject(SourceProcess);
                    _lockedByMe = true;
                }
            }
        }
        /// <summary>
        /// Releases only a lock that LockWindow placed, as recorded by _lockedByMe.
        /// </summary>
        private void ReleaseWindow()
        {
            if (SourceProcess != null)
            {
                if (_lockedByMe)
                {
                    _syncLogDao.ReleaseObject(SourceProcess);
                }
            }
        }

        private void EditArticleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EditSourceArticle();

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        /// <summary>
        /// Opens the article handler for the selected source position's ArticleSummary as a modal
        /// dialog owned by this window; nothing opens when the position has no summary.
        /// </summary>
        private void EditSourceArticle()
        {
            var article = (DataGridSourcePositions.SelectedItem as Position).ArticleSummary;

            if (article != null)
            {
                // The handler manager is taken from the Di container, and its result is used as a
                // Window so it can get an owner and be shown modally.
                var targetArticleHandler = Di.Get<IArticleHandlerManager>().GetArticleSummaryHandler(_dataCollection, article) as Window;
                targetArticleHandler.Owner = this;
                targetArticleHandler.ShowDialog();
            }
        }

        #endregion
        /// <summary>
        /// Asks about saving only when both save commands can run, the user setting asks for it and
        /// nothing was saved yet. Yes saves and cancels the close if saving fails. Cancel keeps the
        /// window open. No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                //Show popup only if the save action is allowed
                if (CommandSave.CanExecute(null, null) && CommandApply.CanExecute(null, null) && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    //Closes without asking if the target process is archived or the form is read-only.
                    if (TargetProcess == null || (!TargetProcess.IsArchived && !IsReadOnly))
                    {
                        // The question and headline texts both come from the translation
                        // collection of the current configuration.
                        var result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (result == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion
    }
}
