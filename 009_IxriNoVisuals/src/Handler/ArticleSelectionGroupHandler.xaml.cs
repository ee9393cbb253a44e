/*
 * A WPF dialog that edits one ArticleSelectionGroup: its name and order, a set of filter values
 * (search text, article type, variation, trade, article group, availability group), and a list of
 * article summaries. Both constructors go through Initialize, which fills the combo boxes, creates
 * the summaries collection, binds the grid and then copies the group into the controls through
 * AugmentForm. Changing the article type re-renders the variation and group boxes and keeps a
 * prior selection only if it is still offered. Save validates the name, writes the control values
 * back into CurrentStorable, reconciles its summaries by Hashcode and hands it to storage. The
 * Saved flag is shared by Apply, Save, Cancel and Window_Closing to decide whether closing asks
 * the save question.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;
using IxriNo.DataWarehouse;
using System.Collections.ObjectModel;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ArticleSelectionGroupHandler.xaml
    /// </summary>
    public partial class ArticleSelectionGroupHandler : IxrinoWindow
    {
        //Constructors
        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        public ArticleSelectionGroupHandler(DataCollection dataCollection)
        {
           // A fresh group is created for a new entry and marked IsLoaded before it reaches
           // AugmentForm, which then shows its empty or default values.
           InitializeComponent();
            ArticleSelectionGroup articleSelectionGroup = new ArticleSelectionGroup();
            articleSelectionGroup.IsLoaded = true;
            Initialize(dataCollection, articleSelectionGroup);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="articleSelectionGroup">The article selection group.</param>
        public ArticleSelectionGroupHandler(DataCollection dataCollection, ArticleSelectionGroup articleSelectionGroup)
        {
            this.InitializeComponent();
            this.Initialize(dataCollection, articleSelectionGroup);
        }

        /// <summary>
        /// Initializes the specified data collection.
        /// </summary>
        /// <param name="dataCollection">The data collection.</param>
        /// <param name="articleSelectionGroup">The article selection group.</param>
        private void Initialize(DataCollection dataCollection, ArticleSelectionGroup articleSelectionGroup)
        {
            // The data collection must be stored first, because the trade list, the grid columns
            // and every translation below read from it.
            this._dataCollection = dataCollection;
            _articleChooseManager = Di.Get<IArticleChooseManager>();
            _tabManager = Di.Get<ITabManager>();

            // Article types are sorted by DisplayName and trades by Name. The two SetItems calls
            // pass different second arguments (false for types, true for trades).
            ComboBoxArticleType.SetItems(ArticleType.GetTypes(true).OrderBy(a => a.DisplayName).ToList(), false);
            ComboBoxTrade.SetItems(_dataCollection.Trades.OrderBy(t => t.Name).ToList(), true);
            // The dependent boxes are filled for Undefined before AugmentForm runs, because
            // AugmentForm only selects values that are already among the box items.
            this.RerenderArticleVariations(ArticleType.Undefined);
            this.RerenderArticleGroups(ArticleType.Undefined);
            this.RerenderAvailabilityGroups(ArticleType.Undefined);

            // The collection must exist before the grid is bound to it and before AugmentForm adds
            // the group's summaries, so these steps must stay in this order.
            this.ArticleSummaries = new ObservableCollection<ArticleSummary>();

            this.Initialize();
            this.InitializeArticleSummariesDataGrid();
            this.AugmentForm(articleSelectionGroup);
        }

        #endregion Constructor

        //Properties
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether [saved].
        /// </summary>
        /// <value><c>true</c> if [saved]; otherwise, <c>false</c>.</value>
        public bool Saved { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is read-only.
        /// </summary>
        /// <value><c>true</c> if this instance is read-only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// The current storable.
        /// </summary>
        public ArticleSelectionGroup CurrentStorable;

        /// <summary>
        /// The article summaries.
        /// </summary>
        public ObservableCollection<ArticleSummary> ArticleSummaries;

        #endregion Properties

        //Attributes
        #region Attributes

        /// <summary>
        /// The command save.
        /// </summary>
        private RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// The command apply.
        /// </summary>
        private RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// The command cancel.
        /// </summary>
        private RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// The command add article summary.
        /// </summary>
        private RoutedCommand CommandAddArticleSummary = new RoutedCommand();

        /// <summary>
        /// The command edit article summary.
        /// </summary>
        private RoutedCommand CommandEditArticleSummary = new RoutedCommand();

        /// <summary>
        /// The command remove article summary.
        /// </summary>
        private RoutedCommand CommandRemoveArticleSummary = new RoutedCommand();

        /// <summary>
        /// The article choose manager.
        /// </summary>
        private IArticleChooseManager _articleChooseManager;

        /// <summary>
        /// The tab manager.
        /// </summary>
        private ITabManager _tabManager;
        /// <summary>
        /// Set once in Initialize and used by translation, validation, saving, the chooser dialog
        /// and the delete dialog.
        /// </summary>
        private DataCollection _dataCollection;

        #endregion Attributes

        //Methods
        #region Methods

        /// <summary>
        /// Translates the controls.
        /// </summary>
        protected override void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitleArticleSelectionGroupHandler");

            translator.TranslateLabel(this.LabelName, "FormName");
            translator.TranslateLabel(this.LabelOrder, "FormOrder");

            translator.TranslateLabel(this.LabelFilterSettings, "GridFilterSettings");
            translator.TranslateLabel(this.LabelFilterText, "FormSearchText");
            translator.TranslateLabel(this.LabelArticleType, "FormArticleType");
            translator.TranslateLabel(this.LabelArticleVariation, "FormArticleVariation");
            translator.TranslateLabel(this.LabelTrade, "FormTrade");
            translator.TranslateLabel(this.LabelArticleGroup, "FormArticleGroup");
            translator.TranslateLabel(this.LabelAvailabilityGroup, "FormAvailabilityGrouping");

            translator.TranslateLabel(this.LabelArticleSummaries, "FormAdditionalArticleSummaries");
            translator.TranslateLabel(this.NoDataLabelArticleSummaries, "NoDataFound");

            translator.TranslateButton(this.ButtonAddArticleSummary, "ButtonAdd");
            translator.TranslateButton(this.ButtonEditArticleSummary, "ButtonEdit", "ToolTipButtonEditArticle");
            translator.TranslateButton(this.ButtonRemoveArticleSummary, "ButtonRemove");

            translator.TranslateButton(this.ButtonSave, "ButtonSave");
            translator.TranslateButton(this.ButtonApply, "ButtonApply");
            translator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Handles the command bindings.
        /// </summary>
        protected override void HandleCommandBindings()
        {
            // Each command is registered on the window and assigned to its button, so the button's
            // enabled state follows the binding. Save, Apply and Cancel have no CanExecute
            // handler, so WPF treats them as always executable, even when IsReadOnly is set.
            CommandBinding saveCB = new CommandBinding(this.CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(saveCB);
            this.ButtonSave.Command = this.CommandSave;

            CommandBinding applyCB = new CommandBinding(CommandApply, CommandApply_Executed);
            this.CommandBindings.Add(applyCB);
            this.ButtonApply.Command = this.CommandApply;

            CommandBinding cancelCB = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(cancelCB);
            this.ButtonCancel.Command = this.CommandCancel;


            // The summary commands get CanExecute handlers, so their buttons are enabled or
            // disabled by IsReadOnly and by the grid selection.
            CommandBinding addArticleSummaryCB = new CommandBinding(CommandAddArticleSummary, CommandAddArticleSummary_Executed,
            CommandAddArticleSummary_CanEdit);
            this.CommandBindings.Add(addArticleSummaryCB);
            this.ButtonAddArticleSummary.Command = this.CommandAddArticleSummary;

            CommandBinding editArticleSummaryCB = new CommandBinding(CommandEditArticleSummary, CommandEditArticleSummary_Executed,
            CommandEditArticleSummary_CanEdit);
            this.CommandBindings.Add(editArticleSummaryCB);
            this.ButtonEditArticleSummary.Command = this.CommandEditArticleSummary;

            CommandBinding removeArticleSummaryCB = new CommandBinding(CommandRemoveArticleSummary, CommandRemoveArticleSummary_Executed,
            CommandRemoveArticleSummary_CanEdit);
            this.CommandBindings.Add(removeArticleSummaryCB);
            this.ButtonRemoveArticleSummary.Command = this.CommandRemoveArticleSummary;

            // Keyboard shortcuts: Ctrl+S applies and keeps the window open, Ctrl+Enter saves and
            // closes, Escape cancels. Delete removes summaries only while the summaries grid has
            // focus.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
            Auxiliaries.AddKeyGesture(this.DataGridArticleSummaries, Key.Delete, ModifierKeys.None, CommandRemoveArticleSummary);
        }

        /// <summary>
        /// Adding is blocked only by read-only mode; it does not depend on the selection.
        /// </summary>
        private void CommandAddArticleSummary_CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly;
        }

        /// <summary>
        /// Editing needs exactly one selected row and ignores IsReadOnly, so a read-only form can
        /// still open a summary. CommandEditArticleSummary_Executed relies on this when it reads
        /// SelectedItems[0].
        /// </summary>
        private void CommandEditArticleSummary_CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.DataGridArticleSummaries.SelectedItems != null && this.DataGridArticleSummaries.SelectedItems.Count == 1;
        }

        /// <summary>
        /// Removing needs write access and at least one selected row; several rows can be removed
        /// at once.
        /// </summary>
        private void CommandRemoveArticleSummary_CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly && this.DataGridArticleSummaries.SelectedItems != null && this.DataGridArticleSummaries.SelectedItems.Count >= 1;
        }

        /// <summary>
        /// Enables the read only form.
        /// </summary>
        /// <param name="isReadOnly">if set to <c>true</c> [is read only].</param>
        /// <param name="readOnlyMessage">The read only message.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage)
        {
            // Only the name box and the order control are disabled here. IsReadOnly itself is read
            // by the add and remove CanExecute handlers and by the double-click handler.
            this.IsReadOnly = isReadOnly;
            this.TextBoxName.IsEnabled = !isReadOnly;
            this.NumericUpDownOrder.IsEnabled = !isReadOnly;
            this.LabelInfoNotice.Content = readOnlyMessage;
        }

        /// <summary>
        /// Initializes the article summaries data grid.
        /// </summary>
        private void InitializeArticleSummariesDataGrid()
        {
            // Column definitions come from the configuration's
            // ArticleSelectionGroupArticleSummaryColumns rather than from fixed XAML columns.
            DataGridControls.RenderDataGridColumns(DataGridArticleSummaries, _dataCollection.Configuration.ArticleSelectionGroupArticleSummaryColumns, true);
            this.DataGridArticleSummaries.ItemsSource = this.ArticleSummaries;
        }

        /// <summary>
        /// Augments the form.
        /// </summary>
        /// <param name="articleSelectionGroup">The article selection group.</param>
        private void AugmentForm(ArticleSelectionGroup articleSelectionGroup)
        {
            // The group is kept so that Save writes into this same object instead of creating a
            // new one.
            this.CurrentStorable = articleSelectionGroup;

            this.TextBoxName.Text = articleSelectionGroup.Name;
            this.NumericUpDownOrder.Value = articleSelectionGroup.Order;

            this.TextBoxFilterText.Text = articleSelectionGroup.FilterText;
            // A stored value is selected only if the box offers that exact item; otherwise the box
            // keeps its current selection.
            if (articleSelectionGroup.ArticleType != null && this.ComboBoxArticleType.Items.Contains(articleSelectionGroup.ArticleType))
            {
                this.ComboBoxArticleType.SelectedItem = articleSelectionGroup.ArticleType;
            }

            // The check runs against whatever variations the box holds at this point, so a
            // variation that is not offered for the shown type is not selected.
            if (articleSelectionGroup.ArticleVariation != null && this.ComboBoxArticleVariation.Items.Contains(articleSelectionGroup.ArticleVariation))
            {
                this.ComboBoxArticleVariation.SelectedItem = articleSelectionGroup.ArticleVariation;
            }

            if (articleSelectionGroup.Trade != null && this.ComboBoxTrade.Items.Contains(articleSelectionGroup.Trade))
            {
                this.ComboBoxTrade.SelectedItem = articleSelectionGroup.Trade;
            }

            // The article group is selected through the hierarchy helper, which looks up the
            // matching entry in the hierarchical box.
            if (articleSelectionGroup.ArticleGroup != null)
            {
                BaseArticleGroupHierachyController.SelectComboBoxItemByGroup<ArticleGroup>(this.ComboBoxArticleGroup, articleSelectionGroup.ArticleGroup);
            }

            // The availability group is passed to the helper only when the box items already
            // contain it.
            if (articleSelectionGroup.AvailabilityGroup != null && this.ComboBoxAvailabilityGroup.Items.Contains(articleSelectionGroup.AvailabilityGroup))
            {
                BaseArticleGroupHierachyController.SelectComboBoxItemByGroup<AvailabilityGroup>(this.ComboBoxAvailabilityGroup, articleSelectionGroup.AvailabilityGroup);
            }

            // A null list leaves the window collection empty. The same summary objects are added,
            // so edits made in place affect the group's entries, while removals only change the
            // window list until Save reconciles.
            if (articleSelectionGroup.ArticleSummaries != null)
            {
                this.ArticleSummaries.AddRange(articleSelectionGroup.ArticleSummaries);
            }

            // Rebinds the grid so it shows the summaries just added.
            this.RerenderArticleSummariesDataGrid();
        }

        /// <summary>
        /// Rerenders the article variations.
        /// </summary>
        /// <param name="articleType">Type of the article.</param>
        private void RerenderArticleVariations(ArticleType articleType)
        {
            // The current selection is read before SetItems replaces the items. For example, if
            // variation V is selected and the new type's PossibleVariations lacks V, V is not
            // reselected.
            ArticleVariation selectedArticleVariation = this.ComboBoxArticleVariation.SelectedItem as ArticleVariation;

            this.ComboBoxArticleVariation.SetItems(articleType.PossibleVariations, true);
            if (selectedArticleVariation != null && this.ComboBoxArticleVariation.Items.Contains(selectedArticleVariation))
            {
                this.ComboBoxArticleVariation.SelectedItem = selectedArticleVariation;
            }
        }

        /// <summary>
        /// Rerenders the article groups.
        /// </summary>
        /// <param name="articleType">Type of the article.</param>
        private void RerenderArticleGroups(ArticleType articleType)
        {
            // The selected group is captured before the box is rebuilt from
            // ArticleGroup.AllGroups, filtered for the type. A null type falls back to Undefined.
            ArticleGroup selectedGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(this.ComboBoxArticleGroup);
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups
            (
                this.ComboBoxArticleGroup, BaseArticleGroupController
                                            .GetBaseArticleGroupsForType<BaseArticleGroup>(
                                            articleType ?? ArticleType.Undefined, ArticleGroup.AllGroups)
                                            .ToList()
            );
            // Restores the previous selection in the rebuilt hierarchy.
            BaseArticleGroupHierachyController.SelectComboBoxItemByGroup<ArticleGroup>(this.ComboBoxArticleGroup, selectedGroup);
        }

        /// <summary>
        /// Rerenders the availability groups.
        /// </summary>
        /// <param name="articleType">Type of the article.</param>
        private void RerenderAvailabilityGroups(ArticleType articleType)
        {
            // Works like RerenderArticleGroups, but filters AvailabilityGroup.AllGroups and uses
            // the availability box.
            AvailabilityGroup selectedGroup = BaseArticleGroupHierachyController.GetSelectedGroup<AvailabilityGroup>(this.ComboBoxAvailabilityGroup);
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups
            (
                this.ComboBoxAvailabilityGroup, BaseArticleGroupController
                                                    .GetBaseArticleGroupsForType<BaseArticleGroup>(
                                                articleType ?? ArticleType.Undefined, AvailabilityGroup.AllGroups)
                                                .ToList()
            );
            BaseArticleGroupHierachyController.SelectComboBoxItemByGroup<AvailabilityGroup>(this.ComboBoxAvailabilityGroup, selectedGroup);
        }

        /// <summary>
        /// Rerenders the article summaries data grid.
        /// </summary>
        private void RerenderArticleSummariesDataGrid()
        {
            // Clearing ItemsSource before setting it again forces the grid to rebuild its rows
            // from the collection.
            this.DataGridArticleSummaries.ItemsSource = null;
            this.DataGridArticleSummaries.ItemsSource = this.ArticleSummaries;
        }

        /// <summary>
        /// Determines whether [is form valid] [the specified error message].
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns><c>true</c> if [is form valid] [the specified error message]; otherwise, <c>false</c>.</returns>
        private bool FormIsValid(ref string errorMessage)
        {
            // The builder starts with the incoming message, so earlier text is kept and each error
            // is appended on its own line.
            bool result = true;
            StringBuilder builder = new StringBuilder(errorMessage);

            // Only the name is checked, and only for null or empty. A name of "" fails with the
            // translated ErrorMessageInvalidName line, while a name of only spaces passes.
            if (String.IsNullOrEmpty(this.TextBoxName.Text))
            {
                result = false;
                builder.AppendLine(this._dataCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = builder.ToString();
            return result;
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns></returns>
        private bool Save()
        {
            // Returns true only after the group has been written and stored. A validation failure
            // shows a popup and returns false without touching CurrentStorable.
            bool result = false;
            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {
                this.CurrentStorable.Name = this.TextBoxName.Text;
                this.CurrentStorable.Order = this.NumericUpDownOrder.Value;

                this.CurrentStorable.FilterText = this.TextBoxFilterText.Text;
                // The "as" casts give null when nothing is selected, so clearing a box also clears
                // that filter on the group.
                this.CurrentStorable.ArticleType = this.ComboBoxArticleType.SelectedItem as ArticleType;
                this.CurrentStorable.ArticleVariation = this.ComboBoxArticleVariation.SelectedItem as ArticleVariation;
                this.CurrentStorable.Trade = this.ComboBoxTrade.SelectedItem as Trade;
                this.CurrentStorable.ArticleGroup = BaseArticleGroupHierachyController.GetSelectedGroup<ArticleGroup>(this.ComboBoxArticleGroup);
                this.CurrentStorable.AvailabilityGroup = BaseArticleGroupHierachyController.GetSelectedGroup<AvailabilityGroup>(this.ComboBoxAvailabilityGroup);

                // Summaries are matched by Hashcode, not by reference: stored entries whose
                // Hashcode is gone from the window list are removed first. Example: stored {A,B},
                // window {B,C}; A is removed, leaving {B}.
                this.CurrentStorable.ArticleSummaries.RemoveAll(a => !this.ArticleSummaries.Select(asum => asum.Hashcode).Contains(a.Hashcode));
                // Then window entries whose Hashcode is not yet stored are appended. Continuing
                // the example, C is added, giving {B,C}; the stored B is kept as it is, not
                // replaced.
                this.CurrentStorable.ArticleSummaries.AddRange(this.ArticleSummaries.Where(asum => !this.CurrentStorable.ArticleSummaries.Select(a => a.Hashcode).Contains(asum.Hashcode)));

                // Every successful Apply or Save registers the group with AddUnique and passes it
                // to StoringProcessor, for new and existing groups alike.
                _dataCollection.ArticleSelectionGroups.AddUnique(CurrentStorable);
                StoringProcessor.HandleStorable(this.CurrentStorable);

                result = true;
                // The article tab's grid is refreshed so the saved group shows there.
                _tabManager.RefreshDataGrid(TabManagerTabs.Article);
            }
            else
            {
                // The popup shows all error lines collected by FormIsValid.
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
            }

            return result;
        }

        #endregion Methods

        //Events
        #region Events

        /// <summary>
        /// Handles the SelectionChanged event of the ComboBoxArticleType control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.SelectionChangedEventArgs" /> instance containing the event data.</param>
        private void ComboBoxArticleType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Exceptions are logged and not rethrown, so a failure during re-rendering leaves the
            // window open.
            try
            {
                var item = this.ComboBoxArticleType.SelectedItem as ArticleType;
                // A cleared type selection re-renders all three dependent boxes for Undefined, the
                // same state the window starts in.
                if (item != null)
                {
                    this.RerenderArticleVariations(item);
                    this.RerenderArticleGroups(item);
                    this.RerenderAvailabilityGroups(item);
                }
                else
                {
                    this.RerenderArticleVariations(ArticleType.Undefined);
                    this.RerenderArticleGroups(ArticleType.Undefined);
                    this.RerenderAvailabilityGroups(ArticleType.Undefined);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// These the executed event for the add article CommandBinding.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">Eventarguments.</param>
        private void CommandAddArticleSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The chooser receives ArticleType.GetTypes(false), while the type combo box was
                // filled with GetTypes(true).
                IArticleChooseHandler articleChooseHandler = _articleChooseManager.CreateNewArticleChooseHandler(_dataCollection, ArticleType.GetTypes(false));
                articleChooseHandler.IsMultiselect = true;
                articleChooseHandler.Owner = this;
                // ShowDialog blocks until the chooser closes. Owner ties the chooser to this
                // window.
                articleChooseHandler.ShowDialog();

                // Nothing is added if the chooser was not saved or returned no list.
                if (articleChooseHandler.Saved && articleChooseHandler.CurrentArticleSummaries != null)
                {
                    // Chosen summaries whose Hashcode is already in the window list are skipped,
                    // so choosing an article twice does not add it twice.
                    IEnumerable<ArticleSummary> articleSummariesForAdd = articleChooseHandler.CurrentArticleSummaries.Where(a => !this.ArticleSummaries.Select(asum => asum.Hashcode).Contains(a.Hashcode));
                    this.ArticleSummaries.AddRange(articleSummariesForAdd);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// These the executed event for the edit article CommandBinding.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">The Eventarguments.</param>
        private void CommandEditArticleSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Via the command this handler only runs with exactly one row selected
                // (CommandEditArticleSummary_CanEdit). The double-click path checks CanExecute
                // before calling it.
                if (this.DataGridArticleSummaries.SelectedItems != null)
                {
                    var selected = this.DataGridArticleSummaries.SelectedItems[0] as ArticleSummary;
                    if (selected != null)
                    {
                        // The summary is edited in place through the tab manager. Items.Refresh
                        // redraws the rows, because in-place changes do not raise collection
                        // notifications.
                        _tabManager.EditObject(this, _dataCollection, selected);
                        this.DataGridArticleSummaries.Items.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// These the executed event for the remove article CommandBinding.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">Eventarguments.</param>
        private void CommandRemoveArticleSummary_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.DataGridArticleSummaries.SelectedItems != null)
                {
                    // Removal happens only after the user confirms with OK in the delete dialog.
                    MessageBoxResult result = PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, "ArticleSummary");
                    if (result == MessageBoxResult.OK)
                    {
                        // The selection is copied with ToList first, because each Remove also
                        // changes the grid's SelectedItems, which would otherwise be modified
                        // during the loop.
                        foreach (ArticleSummary articleSummary in this.DataGridArticleSummaries.SelectedItems.Cast<ArticleSummary>().ToList())
                        {
                            this.ArticleSummaries.Remove(articleSummary);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the MouseDoubleClick event of the DataGridArticleSummaries control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs" /> instance containing the event data.</param>
        private void DataGridArticleSummaries_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The element under the mouse decides the action: inside a data row it edits,
                // otherwise a parent Border in writable mode starts an add.
                var dep = e.MouseDevice.DirectlyOver;
                if (dep != null && dep is FrameworkElement)
                {
                    if (((FrameworkElement)dep).FindAncestor<System.Windows.Controls.DataGridRow>() != null)
                    {
                        // CanExecute is checked with this window as target, so the same selection
                        // and read-only rules apply as for the buttons.
                        if (this.CommandEditArticleSummary.CanExecute(null, this))
                        {
                            // The Executed handlers are called directly with null arguments, which
                            // they never read.
                            this.CommandEditArticleSummary_Executed(null, null);
                        }
                    }
                    else if (((FrameworkElement)dep).Parent is System.Windows.Controls.Border
                         && !this.IsReadOnly)
                    {
                        if (this.CommandAddArticleSummary.CanExecute(null, this))
                        {
                            this.CommandAddArticleSummary_Executed(null, null);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closes the handler without saving.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">Eventarguments.</param>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may still ask to save and cancel the close.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves a new Entity without closing the handler.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">Eventarguments.</param>
        private void CommandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Apply keeps the window open. Saved stays true afterwards, so a later Cancel
                // closes without the save question.
                if (this.Save())
                {
                    this.Saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves a new Entity and closes the handler.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">Eventarguments.</param>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Saved is set before Close so Window_Closing skips the save question.
                if (this.Save())
                {
                    this.Saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Raises the <see cref="E:Closing" /> event.
        /// When the window closes if the user is not saved, ask them if they want to save, and abort the closing if yes is chosen.
        /// </summary>
        /// <param name="sender">Target of the event.</param>
        /// <param name="e">Arguments of the event.</param>
        protected override void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only if the current user enabled ShowSaveQuestionOnClosing
                // and nothing was saved yet.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    var result = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this,
                        this._dataCollection.Configuration,
                        this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and cancels the close if validation fails, so the user can correct
                    // the form. No closes without saving. Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            this.Saved = true;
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
            catch (Exception ex)
            {
                // The exception is logged together with the group. Closing then continues unless
                // e.Cancel was already set.
                ex.Log(this.CurrentStorable);
            }
        }

        #endregion Events
    }
}
