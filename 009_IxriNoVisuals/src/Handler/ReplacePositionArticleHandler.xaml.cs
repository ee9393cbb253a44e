/*
 * A dialog that swaps the article on a group of positions for one chosen article. The constructor
 * builds the grid columns, the Save/Cancel command bindings and the translated captions, and
 * AugmentForm must then be called with the caller's data before the window is shown. AugmentForm
 * keeps only selected positions with nothing ordered, finds other unselected positions that carry
 * one of the same article summaries, and picks which panel is shown first. The Yes/No/Forward
 * buttons add to positionsToChange and move on to article selection. Save writes the chosen
 * summary into every collected position and records the change in history.
 */
namespace IxriNo.Visuals.Handler
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;

    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models;

    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Models;
    using IxriNo.Visuals.Resources;

    public partial class ReplacePositionArticleHandler : Window, IComponentConnector
    {

        #region Properties
        /// <summary>
        /// Gives access to configuration, translation and the article chooser. It is used from
        /// Initialize onwards, so it is assigned before Initialize runs.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Save and Cancel commands, bound to their buttons in HandleCommandBindings so that
        /// CanSave can enable or disable the Save button.
        /// </summary>
        RoutedCommand CommandSave = new RoutedCommand();
        RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Set to true only by ChangePositions, so the caller can tell a saved close from a
        /// cancelled one.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Filled by ChangePositions with every position that received the new article, for the
        /// caller to read after the dialog closes.
        /// </summary>
        public List<Position> ChangedPositions { get; set; } = new List<Position>();

        private IArticleChooseManager ArticleChooseManager;

        #endregion

        #region Attribute
        /// <summary>
        /// Selected positions with OrderedQuantity 0; set in AugmentForm.
        /// </summary>
        private List<Position> selectedReplaceablePositions;
        /// <summary>
        /// Positions that were not selected but share an article summary with a selected position
        /// and have OrderedQuantity 0; these are offered as extra candidates.
        /// </summary>
        private List<Position> unselectedReplaceablePositions;

        /// <summary>
        /// Article picked in the chooser dialog; Save stays disabled while it is null.
        /// </summary>
        private ArticleSummary selectedArticleSummary;

        /// <summary>
        /// Accumulates the positions to rewrite; the button handlers append to it and
        /// ChangePositions consumes it.
        /// </summary>
        private List<Position> positionsToChange = new List<Position>();
        private List<ArticleType> _allowedArticleTypes;
        private List<ArticleInstance> _sourceArticles;

        /// <summary>
        /// Wraps unselectedReplaceablePositions with an IsSelected flag for the check-box grid;
        /// built in ShowPositionSelection and read by ButtonForward_Click.
        /// </summary>
        private List<SelectionHelper<Position>> positionSelectionHelper;

        #endregion

        #region Constructor
        /// <summary>
        /// InitializeComponent must run first, because Initialize uses the named controls and the
        /// grid it creates.
        /// </summary>
        public ReplacePositionArticleHandler(DataCollection dataCollection, IArticleChooseManager manager)
        {
            this.InitializeComponent();

            this.ArticleChooseManager = manager;
            this._dataCollection = dataCollection;
            this.Initialize();
        }

        #endregion

        #region Methods
        #region Window-Events

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen before activating so this window ends up in the foreground.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Hands focus back to the owning window after the dialog closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        /// <summary>
        /// Puts a check-box column first, bound to each SelectionHelper's IsSelected and hidden
        /// where IsSelectable is false, then appends the configured rental position columns.
        /// </summary>
        public void Initialize()
        {
            DataGridPositions.Columns.Add(DataGridFactory.CreateCheckBoxColumn(
                header: "",
                isCheckedBinding: "IsSelected",
                visibilityBinding: "IsSelectable",
                null,
                null,
                null,
                false,
                name: "CheckBox"));

            DataGridControls.RenderDataGridColumns(
                        DataGridPositions,
                        this._dataCollection.Configuration.SelectableRentalPositionColumns, true, 0);
            this.HandleCommandBindings();
            TranslateControls();
        }

        #region Event-Handling

        /// <summary>
        /// Opens the article chooser restricted to _allowedArticleTypes as a modal child of this
        /// window.
        /// </summary>
        private void ImageChooseSourceArticle_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                var articleChooseHandler = ArticleChooseManager.CreateNewArticleChooseHandler(
                    _dataCollection,
                    _allowedArticleTypes,
                    true);

                articleChooseHandler.Owner = this;
                // Pre-fills the chooser with the source articles from AugmentForm; when they are
                // null, the chooser is shown without them and without a Refresh.
                if (_sourceArticles != null)
                {
                    articleChooseHandler.SourceArticles = _sourceArticles;
                    articleChooseHandler.Refresh();
                }
                articleChooseHandler.ShowDialog();

                // A cancelled chooser leaves any earlier article choice and text unchanged.
                if (articleChooseHandler.Saved)
                {
                    TextBoxSourceArticle.Text = articleChooseHandler.CurrentSummary.Name;
                    selectedArticleSummary = articleChooseHandler.CurrentSummary;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion

        #region TranslateControls
        private void TranslateControls()
        {
            var ct = ControlTranslator.Instance(_dataCollection);
            ct.TranslateButton(ButtonNo, "ButtonNo");
            ct.TranslateButton(ButtonYesAll, "ButtonYesAll");
            ct.TranslateButton(ButtonYesSelected, "ButtonYesSelected");
            ct.TranslateButton(ButtonForward, "ButtonForward");
            ct.TranslateLabel(LabelSourceArticle, "FormArticle");
            ct.TranslateWindow(this, "ReplacePositionArticleHandler");
            ct.TranslateButton(ButtonSave, "ButtonSave");
            ct.TranslateButton(ButtonCancel, "ButtonCancel");

        }
        #endregion
        #region CommandHandling
        /// <summary>
        /// Save uses CanSave as its CanExecute check; Cancel has none, so it is always enabled.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cb = new CommandBinding(CommandSave, CommandSave_Executed, CanSave);
            CommandBindings.Add(cb);
            ButtonSave.Command = CommandSave;

            cb = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(cb);
            ButtonCancel.Command = CommandCancel;

        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.Close();

            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// ChangePositions runs before Close; if it throws, the exception is logged and the window
        /// stays open.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                this.ChangePositions();
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        /// <summary>
        /// Example: with an article chosen but positionsToChange empty, CanExecute is false and the
        /// Save button stays disabled.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.selectedArticleSummary != null && positionsToChange.Count > 0;
        }
        #endregion
        #region Public

        /// <summary>
        /// For each collected position, sets the new summary, marks it changed and not requestable,
        /// copies the summary data into the position and adds it to ChangedPositions.
        /// </summary>
        private void ChangePositions()
        {
            foreach (Position position in positionsToChange)
            {
                position.ArticleSummary = selectedArticleSummary;
                position.HasChanged = true;

                position.IsRequestable = false;

                PositionController.CopySummaryDataToPosition(position: position);
                this.ChangedPositions.Add(position);

            }
            // Saved is set even when positionsToChange is empty, but the history write below runs
            // only when at least one position changed.
            this.Saved = true;

            if (ChangedPositions != null && ChangedPositions.Count > 0)
            {
                // The Process is taken from the first changed position only, while the whole
                // ChangedPositions list is passed to the history write.
                PositionController.WriteSyncPositionFromSourceArticleHistroy(this._dataCollection, "ReplacePosition", ChangedPositions.FirstOrDefault()?.Process, ChangedPositions);
            }
        }

        /// <summary>
        /// Entry point the caller must use after construction; it sets every field that the buttons
        /// and the chooser rely on.
        /// </summary>
        public void AugmentForm(List<ArticleInstance> sourceArticles, List<ArticleType> types, List<Position> allPositions, List<Position> selectedPositions)
        {
            this._sourceArticles = sourceArticles;
            this._allowedArticleTypes = types;
            this.selectedReplaceablePositions = selectedPositions.Where(p => p.OrderedQuantity == 0).ToList();

            // Summaries come from all selected positions, including those with orders, so their
            // articles still pull in unselected candidates.
            List<ArticleSummary> articleHashcodesToReplace = selectedPositions.Select(p => p.ArticleSummary).Distinct().ToList();

            // Example: selected A(qty 0, S1) and B(qty 2, S1); all positions A, B, C(qty 0, S1),
            // D(qty 0, S2). The selected replaceable list is A, the summaries are S1, and the
            // unselected list is C. B is dropped because it has orders, and D because it has a
            // different summary.
            this.unselectedReplaceablePositions = allPositions
                .Where(p => !this.selectedReplaceablePositions.Contains(p) && articleHashcodesToReplace.Contains(p.ArticleSummary) && p.OrderedQuantity == 0)
                .ToList();

            if (this.selectedReplaceablePositions.Count == 0)
            {
                ShowErrors();
            }
            // In the example, 1 of 2 positions is replaceable, so the message about B is shown.
            if (this.selectedReplaceablePositions.Count != selectedPositions.Count)
            {
                ShowNotReplaceableMessage(selectedPositions);
            }

            // When there are no extra candidates, nothing needs to be asked, so the dialog goes
            // straight to article selection.
            if (this.selectedReplaceablePositions.Count > 0 && this.unselectedReplaceablePositions.Count == 0)
            {
                this.positionsToChange.AddRange(this.selectedReplaceablePositions);
                ShowArticleSelection();
            }
            // When there are extra candidates, the user first decides whether to include them; in
            // the example this path is taken because of C.
            if (this.selectedReplaceablePositions.Count > 0 && unselectedReplaceablePositions.Count() > 0)
            {
                ShowButtons();
            }
        }

        private void ShowNotReplaceableMessage(List<Position> selectedPositions)
        {
            // Lists each selected position with OrderedQuantity above 0 as its name and Pos in
            // parentheses, one per line.
            this.NotReplaceablePositionLabel.Content = $"Folgende Positionen können nicht ersetzt werden, da Bestellungen bestehen: {string.Join(",\r\n", selectedPositions.Where(p => p.OrderedQuantity > 0).Select(p => p.Name + " (" + p.Pos.ToString() + ")"))}";
            this.ButtonForward.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Leaves only the message label visible and hides every panel and navigation button.
        /// </summary>
        private void ShowErrors()
        {
            this.NotReplaceablePositionLabel.Visibility = Visibility.Visible;
            this.ButtonGrid.Visibility = Visibility.Collapsed;
            this.PositionSelectionGrid.Visibility = Visibility.Collapsed;
            this.ArticleSelectionGrid.Visibility = Visibility.Collapsed;

            this.ButtonForward.Visibility = Visibility.Collapsed;
            this.ButtonYesAll.Visibility = Visibility.Collapsed;
            this.ButtonNo.Visibility = Visibility.Collapsed;
            this.ButtonYesSelected.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// First step when extra candidates exist: shows the yes-all, yes-selected and no buttons
        /// and hides Save.
        /// </summary>
        private void ShowButtons()
        {
            this.ButtonGrid.Visibility = Visibility.Visible;
            this.PositionSelectionGrid.Visibility = Visibility.Collapsed;
            this.ArticleSelectionGrid.Visibility = Visibility.Collapsed;

            this.ButtonForward.Visibility = Visibility.Collapsed;
            this.ButtonSave.Visibility = Visibility.Collapsed;
            this.ButtonYesAll.Visibility = Visibility.Visible;
            this.ButtonNo.Visibility = Visibility.Visible;
            this.ButtonYesSelected.Visibility = Visibility.Visible;
        }
        /// <summary>
        /// Shows the check-box grid of extra candidates with Forward as the only navigation button.
        /// </summary>
        private void ShowPositionSelection()
        {
            this.ButtonGrid.Visibility = Visibility.Collapsed;
            this.PositionSelectionGrid.Visibility = Visibility.Visible;
            this.ArticleSelectionGrid.Visibility = Visibility.Collapsed;

            this.ButtonForward.Visibility = Visibility.Visible;
            this.ButtonYesAll.Visibility = Visibility.Collapsed;
            this.ButtonNo.Visibility = Visibility.Collapsed;
            this.ButtonYesSelected.Visibility = Visibility.Collapsed;


            this.positionSelectionHelper = this.unselectedReplaceablePositions.CreateSelectableObjectList();

            foreach (SelectionHelper<Position> item in this.positionSelectionHelper)
            {
                // Every candidate gets a visible check box, since the column hides boxes where
                // IsSelectable is false.
                item.IsSelectable = true;
            }

            this.DataGridPositions.ItemsSource = this.positionSelectionHelper;
            this.DataGridPositions.Items.Refresh();
        }
        /// <summary>
        /// Final step: shows the article picker and the Save button and hides all navigation
        /// buttons.
        /// </summary>
        private void ShowArticleSelection()
        {
            this.ButtonGrid.Visibility = Visibility.Collapsed;
            this.PositionSelectionGrid.Visibility = Visibility.Collapsed;
            this.ArticleSelectionGrid.Visibility = Visibility.Visible;
            this.ButtonForward.Visibility = Visibility.Collapsed;
            this.ButtonSave.Visibility = Visibility.Visible;
            this.ButtonYesAll.Visibility = Visibility.Collapsed;
            this.ButtonNo.Visibility = Visibility.Collapsed;
            this.ButtonYesSelected.Visibility = Visibility.Collapsed;
        }
        #endregion

        #endregion

        private void ButtonForward_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                // Adds only the ticked candidates. The selected positions were already added by
                // ButtonYesSelected_Click, which is the only path that leads here.
                this.positionsToChange.AddRange(positionSelectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content));
                this.ShowArticleSelection();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Declines the extra candidates, so only the originally selected replaceable positions are
        /// changed.
        /// </summary>
        private void ButtonNo_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                this.positionsToChange.AddRange(this.selectedReplaceablePositions);
                this.ShowArticleSelection();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Adds the selected positions now, then lets the user tick which extra candidates to
        /// include.
        /// </summary>
        private void ButtonYesSelected_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                this.positionsToChange.AddRange(this.selectedReplaceablePositions);
                this.ShowPositionSelection();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Includes every extra candidate without asking, for example both A and C in the
        /// AugmentForm example.
        /// </summary>
        private void ButtonYesAll_Click(object sender, RoutedEventArgs eventArgs)
        {
            try
            {
                this.positionsToChange.AddRange(this.selectedReplaceablePositions);
                this.positionsToChange.AddRange(this.unselectedReplaceablePositions);
                this.ShowArticleSelection();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }


    }
}
