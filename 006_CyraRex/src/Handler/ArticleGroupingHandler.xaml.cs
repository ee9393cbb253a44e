/*
 * Provides a WPF dialog window that creates a new article group or edits an existing one held in a
 * shared DataCollection. Either constructor runs Initialize, which loads the XAML, translates the
 * labels, fills the combo boxes and grids, and wires the routed commands. The edit constructor
 * then copies the group's values into the form through RenderPropertiesContainerControl. Save,
 * Apply and the closing prompt all go through IsValid and then Save, which writes the form back
 * via AugmentItemByForm, may push changed values to the group's articles after asking the user,
 * and enqueues the group in the collection's Storables. Cost centers and client links are edited
 * through modal child dialogs, and client links are handed to StoringProcessor as soon as such a
 * dialog saves.
 */
namespace CyraRex.Handler
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Controls;
    using AvalonDock.Layout;
    using System.Collections;
    using System.Collections.Generic;

    using IxriNo.Visuals.Handler;
    using IxriNo.Visuals.Buttons;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Resources;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.DataWarehouse.Models.Storable.Generic;

    /// <summary>
    /// Logik für ArticleGroupingHandler.xaml
    /// </summary>
    public partial class ArticleGroupingHandler : Window
    {
        /// <summary>
        /// Shared data source for lookups, translations, the current user and the Storables queue;
        /// set once in Initialize and read by most methods.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Group being edited: a fresh instance in New mode, or the caller's own instance in Edit
        /// mode, so Save writes the form values straight onto the caller's object.
        /// </summary>
        private ArticleGroup _currentArticleGroup;
        /// <summary>
        /// Selects the New or Edit path in RenderPropertiesContainerControl,
        /// ComboBoxParent_SelectionChanged, Save and AugmentItemByForm; it is fixed by whichever
        /// constructor ran.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// Translator obtained for the data collection in Initialize and used by TranslateControls
        /// and the account selector.
        /// </summary>
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// _clientArticleGroupChanged is set when a client link is added or edited, and it makes
        /// Save ask the maximum discount question even when the discount field is unchanged; Save
        /// clears it. _saved holds the result of the latest Save call and is what Saved and
        /// Window_Closing read.
        /// </summary>
        private bool _clientArticleGroupChanged = false,
                     _saved;

        #region Enable/Disable Controls

        /// <summary>
        /// Reflects _saved, so it is true only if the latest save attempt from Save, Apply or the
        /// closing prompt returned true.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Returns the edited group; Save also reads this property to compare the stored values
        /// with the form before AugmentItemByForm overwrites them.
        /// </summary>
        public ArticleGroup ArticleGroup
        {
            get { return _currentArticleGroup; }
        }

        /// <summary>
        /// Routed commands exposed as public fields; HandleCommandBindings binds each one to its
        /// handler and optional can-execute check and attaches it to a button or image on the form.
        /// </summary>
        public RoutedCommand CommandNewCostCenter = new RoutedCommand();
        public RoutedCommand CommandSelectGenericPropertyGroups = new RoutedCommand();
        public RoutedCommand CommandDeleteGenericPropertyGroup = new RoutedCommand();
        public RoutedCommand CommandNewCounterCostCenter = new RoutedCommand();
        public RoutedCommand CommandAddClient = new RoutedCommand();
        public RoutedCommand CommandDeleteClient = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();


        #endregion

        #region Constructor

        /// <summary>
        /// Constructor for a new ArticleGroup
        /// </summary>
        /// <param name="dataCollection">DataCollection to assign</param>
        public ArticleGroupingHandler(Window owner, DataCollection dataCollection)
        {
            // New mode works on a fresh instance created before Initialize, so InitializeDatagrid
            // sees a non-null group and the client grid starts empty.
            _currentArticleGroup = new ArticleGroup();

            Initialize(owner, dataCollection);

            _editMode = EditMode.New;
            // CanApply mirrors this button, so the Apply command and its Ctrl+S gesture stay
            // unavailable in New mode unless EnableReadOnlyForm enables the button later.
            ApplyButton.IsEnabled = false;
            // Passing null makes RenderPropertiesContainerControl do nothing, because it only
            // fills the form for an existing group in Edit mode.
            RenderPropertiesContainerControl(null);
            // The installation properties control is filled here directly because the render call
            // above skips it when the group is null.
            ArticleGroupInstallationPropertiesUserControl.AugmentForm(_currentArticleGroup);
        }

        /// <summary>
        /// Constructor for an existing ArticleGroup
        /// </summary>
        /// <param name="selectedArticleGroup">ArticleGroup to work on</param>
        /// <param name="dataCollection">DataCollection to assign</param>
        public ArticleGroupingHandler(Window owner, DataCollection dataCollection, ArticleGroup selectedArticleGroup)
        {
            // The caller's instance is used as it is, so every change Save makes lands on that
            // object.
            _currentArticleGroup = selectedArticleGroup;

            Initialize(owner, dataCollection);

            _editMode = EditMode.Edit;

            // A group with a parent shows the parent's article type;
            // ComboBoxParent_SelectionChanged only syncs the type in New mode, so it is set here
            // instead.
            if (!string.IsNullOrEmpty(_currentArticleGroup.ParentHashcode))
            {
                ComboBoxArticleType.SelectedItem = _dataCollection.GetArticleGroup(_currentArticleGroup.ParentHashcode).ArticleType;
            }

            // The article type of an existing group is locked whether or not it has a parent.
            ComboBoxArticleType.IsEnabled = false;

            // Must follow Initialize because it relies on the parent combo box and the required
            // document grid already being filled.
            RenderPropertiesContainerControl(selectedArticleGroup);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the command bindings
        /// </summary>
        public void HandleCommandBindings()
        {
            // Each binding pairs a command with its handler and optional can-execute check and is
            // registered on the window, so it routes from any focused control. Assigning the
            // command to the control makes the control's enabled state follow that check.
            CommandBinding commandNewCostCenterExecuted = new CommandBinding(CommandNewCostCenter, CommandNewCostCenter_Executed, CanCreateCostCenter);
            this.CommandBindings.Add(commandNewCostCenterExecuted);
            ImageNewCostCenter.Command = CommandNewCostCenter;

            CommandBinding commandNewCounterCostCenterExecuted = new CommandBinding(CommandNewCounterCostCenter, CommandNewCounterCostCenter_Executed, CanCreateCostCenter);
            this.CommandBindings.Add(commandNewCounterCostCenterExecuted);
            ImageNewCounterCostCenter.Command = CommandNewCounterCostCenter;

            CommandBinding commandSelectPropertyGroupsExecuted = new CommandBinding(CommandSelectGenericPropertyGroups, CommandSelectGenericPropertyGroups_Executed, CanSelectGenericPropertyGroups);
            this.CommandBindings.Add(commandSelectPropertyGroupsExecuted);
            ButtonAddGenericPropertyGroup.Command = CommandSelectGenericPropertyGroups;

            CommandBinding commandDeletePropertyGroupExecuted = new CommandBinding(CommandDeleteGenericPropertyGroup, CommandDeleteGenericPropertyGroup_Executed, CanDeleteGenericPropertyGroup);
            this.CommandBindings.Add(commandDeletePropertyGroupExecuted);
            ButtonDeleteGenericPropertyGroup.Command = CommandDeleteGenericPropertyGroup;

            // Adding clients has no can-execute check, so the command is always available, even
            // when the form is read-only.
            CommandBinding commandAddClientExecuted = new CommandBinding(CommandAddClient, CommandAddClient_Executed);
            this.CommandBindings.Add(commandAddClientExecuted);
            ButtonAddClient.Command = CommandAddClient;

            CommandBinding commandDeleteClientExecuted = new CommandBinding(CommandDeleteClient, CommandDeleteClient_Executed, CanDeleteClient);
            this.CommandBindings.Add(commandDeleteClientExecuted);
            ButtonDeleteClient.Command = CommandDeleteClient;

            // Save is allowed only while the form is not read-only; the lambda reads IsReadOnly,
            // which only EnableReadOnlyForm sets.
            CommandBinding commandSaveExecuted = new CommandBinding(CommandSave, ButtonSave_Click, (s, e) => e.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(commandSaveExecuted);
            ButtonSave.Command = CommandSave;

            // Cancel has no can-execute check and can always close the window.
            CommandBinding commandCancelExecuted = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandCancelExecuted);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandApplyExecuted = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandApplyExecuted);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies, Ctrl+Return saves and closes, and Escape cancels; the gestures
            // invoke the same commands, so the same can-execute checks govern them.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Delete is possible only while a property group row is selected; the handler then removes
        /// every selected row, not just the focused one.
        /// </summary>
        private void CanDeleteGenericPropertyGroup(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridAssignedGenericPropertyGroups.SelectedItem != null;
        }

        /// <summary>
        /// Mirrors the enabled state of the add button itself.
        /// </summary>
        private void CanSelectGenericPropertyGroups(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonAddGenericPropertyGroup.IsEnabled;
        }

        /// <summary>
        /// Mirrors the Apply button, whose IsEnabled is set by the New constructor and by
        /// EnableReadOnlyForm.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Both cost center commands share this check: the current user's combined rights bit mask
        /// must grant CREATE on the cost center container under the loaded configuration.
        /// </summary>
        private void CanCreateCostCenter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
        }

        /// <summary>
        /// Removing a client needs a selected row in the client grid.
        /// </summary>
        private void CanDeleteClient(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridClients.SelectedItem != null;
        }

        /// <summary>
        /// Initialize combo boxes, the control translator and all other stuff which needs some preparation time
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="dataCollection"></param>
        private void Initialize(Window owner, DataCollection dataCollection)
        {
            // Must run first, because the named XAML controls used below do not exist until the
            // component is loaded.
            InitializeComponent();

            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Owner is set before the child controls are initialized because AccountSelector
            // receives it; Window_Closed later reactivates it.
            this.Owner = owner;

            TranslateControls();

            ArticleGroupInstallationPropertiesUserControl.Initialize(_dataCollection);
            AccountSelector.Initialize(Owner, dataCollection);

            // The article type list is filled once; RenderPropertiesContainerControl, the edit
            // constructor and the parent handler later select entries from it.
            ComboBoxArticleType.ItemsSource = ArticleType.GetTypes(false);
            // The discount field shows the number of decimals configured in the application
            // settings.
            NumericUpDownMaximumDiscount.Decimals = _dataCollection.IxriNoSettings.DefaultDecimals;

            // The transfer label and check box become visible only when that target is configured;
            // AugmentItemByForm still copies the check box state on every save.
            if (_dataCollection.BelvidorOthersConfigured)
            {
                LabelTransferToBelvidorOthers.Visibility = Visibility.Visible;
                CheckBoxTransferToBelvidorOthers.Visibility = Visibility.Visible;
            }

            // Both cost center lists are sorted by Number and start with an empty string entry,
            // which the as CostCenter casts in Save and AugmentItemByForm turn into null, meaning
            // no cost center.
            AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => { return c.Number; }).ToList(), true);
            AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => { return c.Number; }).ToList(), true);
            // The parent combo box is filled with ComboBoxItem entries whose DataContext holds a
            // group hashcode; RenderPropertiesContainerControl and GetParentHashcodeFromForm cast
            // items and read hashcodes on that basis.
            BaseArticleGroupHierachyController.AugmentHierachicalComboBoxByGroups(ComboBoxParent, _dataCollection.ArticleGroups.ToList<BaseArticleGroup>(), true, true);

            // Grids are built here so the edit constructor's render step can tick rows in the
            // required document grid afterwards.
            InitializeDatagrid();

            // Bindings come last, once every control they attach to exists.
            HandleCommandBindings();
        }

        private void InitializeDatagrid()
        {
            // Each grid's columns are cleared and re-rendered from the configured column
            // definitions before data is assigned. The required document grid lists every
            // owner-article group as selectable rows, which RenderPropertiesContainerControl ticks
            // and SaveArticleGroupRequiredDocumentDefinitionGroup reads back.
            DataGridRequiredDocumentDefinitionGroups.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridRequiredDocumentDefinitionGroups, _dataCollection.Configuration.RequiredDocumentDefinitionGroupSelectionColumns, true, 0);
            DataGridControls.AssignDataToDataGrid(DataGridRequiredDocumentDefinitionGroups, _dataCollection.GetRequiredDocumentDefinitionGroupsOwnerArticle().CreateSelectableObjectList());

            DataGridAssignedGenericPropertyGroups.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridAssignedGenericPropertyGroups, _dataCollection.Configuration.GenericPropertyGroupColumns, true, 0);
            if (_currentArticleGroup != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGridAssignedGenericPropertyGroups, _currentArticleGroup.AssignedGenericPropertyGroups);
            }

            // The client grid gets only its columns here; its rows come from
            // RefreshClientArticleGroupsGrid, which filters the shared client link list down to
            // this group.
            DataGridClients.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridClients, _dataCollection.Configuration.ClientArticleGroupColumns, true, 0);
            if (_currentArticleGroup != null)
            {
                RefreshClientArticleGroupsGrid();
            }
        }

        /// <summary>
        /// Read by the Save command's can-execute check; it is set only through EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables all editing controls on the from or disables in depending on the readonly parameter
        /// </summary>
        /// <param name="isReadOnly">TRUE, if all editing controls on the form should be disabled</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // IsReadOnly is set first so that the Save command's next can-execute query sees the
            // new value.
            IsReadOnly = isReadOnly;
            // The notice appears only when the form is read-only and the message is non-empty; in
            // every other case it is collapsed, so a call with false also hides an earlier notice.
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            // Passing false enables every listed control, including the article type combo box and
            // the Apply button that the constructors may have disabled. The property group and
            // client grids are not changed here.
            TextBoxName.IsReadOnly = isReadOnly;
            NumericUpDownMaximumDiscount.IsEnabled = !isReadOnly;
            CheckBoxTransferToBelvidorOthers.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
            ComboBoxParent.IsEnabled = !isReadOnly;
            ComboBoxArticleType.IsEnabled = !isReadOnly;
            DataGridRequiredDocumentDefinitionGroups.IsEnabled = !isReadOnly;
            ComboBoxCostCenter.IsEnabled = !isReadOnly;
            ImageNewCostCenter.IsEnabled = !isReadOnly;
            ComboBoxCounterCostCenter.IsEnabled = !isReadOnly;
            ImageNewCounterCostCenter.IsEnabled = !isReadOnly;
            AccountSelector.EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Adds some items to a combo box
        /// </summary>
        /// <param name="comboBox">the combo box to add everything</param>
        /// <param name="items">the items to add on the combo box</param>
        private void AddItemsForComboBox(ComboBox comboBox, IList items, bool insertEmptyItem = false)
        {
            // Clearing first also drops the current selection, which is why the cost center
            // handlers save and restore the other combo box's selection around a reload.
            comboBox.Items.Clear();

            if (insertEmptyItem)
            {
                // The empty string entry at index 0 lets the user choose no value.
                comboBox.Items.Add("");
            }

            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        /// <summary>
        /// Translates all controls
        /// </summary>
        private void TranslateControls()
        {
            // Each control gets its text from the translator by key; the property group and client
            // tabs reuse the ButtonAdd and ButtonDelete keys.
            Title = _controlTranslator.TranslateCode("ArticleGroupEditor");

            _controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            _controlTranslator.TranslateTabItem(TabItemGenericPropertyGroups, "TabItemPropertyGroups");
            _controlTranslator.TranslateTabItem(TabItemInstallationProperties, "TabItemInstallationProperties");
            _controlTranslator.TranslateTabItem(TabItemAccounting, "TabItemAccounting");
            _controlTranslator.TranslateTabItem(TabItemClients, "TabItemClients");

            _controlTranslator.TranslateLabel(LabelParent, "FormParent");
            _controlTranslator.TranslateLabel(LabelArticleType, "FormArticleType");
            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelMaximumDiscount, "FormMaximumDiscount");
            _controlTranslator.TranslateLabel(LabelTransferToBelvidorOthers, "FormTransferToBelvidorOthers");
            _controlTranslator.TranslateLabel(LabelRequiredDocumentDefinitionGroup, "FormRequiredDefinitionGroup");
            _controlTranslator.TranslateButton(ButtonAddGenericPropertyGroup, "ButtonAdd");
            _controlTranslator.TranslateButton(ButtonDeleteGenericPropertyGroup, "ButtonDelete");
            _controlTranslator.TranslateLabel(LabelCostCenter, "FormCostCenter");
            _controlTranslator.TranslateLabel(LabelCounterCostCenter, "FormCounterCostCenter");
            _controlTranslator.TranslateLabel(LabelSortingNumber, "FormSortingNumber");
            _controlTranslator.TranslateButton(ButtonAddClient, "ButtonAdd");
            _controlTranslator.TranslateButton(ButtonDeleteClient, "ButtonDelete");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
            // The account selector translates its own controls with the same translator.
            AccountSelector.Translate(_controlTranslator);
        }

        /// <summary>
        /// Displays all values of an ArticleGroup
        /// </summary>
        /// <param name="articleGroup">ArticleGroup to display</param>
        private void RenderPropertiesContainerControl(ArticleGroup articleGroup)
        {
            // Only an existing group in Edit mode is rendered; in New mode, or with null, the form
            // keeps the defaults from XAML and Initialize.
            if (articleGroup != null && _editMode == EditMode.Edit)
            {
                ArticleGroupInstallationPropertiesUserControl.AugmentForm(articleGroup);

                // The parent entry is found by comparing each item's DataContext hashcode with the
                // stored parent hashcode; String.Compare returning 0 selects the first match and
                // stops the search.
                if (!string.IsNullOrEmpty(articleGroup.ParentHashcode))
                {
                    for (int i = 0; i < ComboBoxParent.Items.Count; i++)
                    {
                        ComboBoxItem comboBoxItem = (ComboBoxItem)ComboBoxParent.Items[i];

                        if (String.Compare((string)comboBoxItem.DataContext, articleGroup.ParentHashcode) == 0)
                        {
                            ComboBoxParent.SelectedItem = comboBoxItem;
                            break;
                        }
                    }
                }

                // The group itself and all of its descendants are excluded as parents, so this
                // form cannot place a group beneath its own subtree.
                List<BaseArticleGroup> disabledItems = BaseArticleGroupController.GetAllChildrenOfGroup(articleGroup);

                disabledItems.Add(articleGroup);

                // Groups with a different article type are excluded too, matched by NumericValue;
                // a group is not excluded by this rule when either type is null. Example: editing
                // A (type 1) with child B, plus another group C (type 2), disables A, B and C and
                // leaves other type 1 groups selectable.
                foreach (ArticleGroup ag in _dataCollection.ArticleGroups)
                {
                    if (ag.ArticleType != null && articleGroup.ArticleType != null)
                    {
                        if (ag.ArticleType.NumericValue != articleGroup.ArticleType.NumericValue)
                        {
                            if (!disabledItems.Contains(ag))
                            {
                                disabledItems.Add(ag);
                            }
                        }
                    }
                }

                // Every ComboBoxItem whose hashcode matches an excluded group is disabled; the
                // items stay in the list but cannot be picked.
                for (int i = 0; i < disabledItems.Count; i++)
                {
                    for (int j = 0; j < ComboBoxParent.Items.Count; j++)
                    {
                        ComboBoxItem comboBoxItem = (ComboBoxItem)ComboBoxParent.Items[j];

                        if (String.Compare((string)comboBoxItem.DataContext, disabledItems[i].Hashcode) == 0)
                        {
                            comboBoxItem.IsEnabled = false;
                        }
                    }
                }

                // Plain field values are copied last, after the parent combo box has been
                // prepared.
                ComboBoxArticleType.SelectedItem = articleGroup.ArticleType;
                TextBoxName.Text = articleGroup.Name;
                NumericUpDownSortNumber.Value = articleGroup.SortNumber;
                NumericUpDownMaximumDiscount.Value = articleGroup.MaximumDiscount;
                CheckBoxTransferToBelvidorOthers.IsChecked = articleGroup.TransferToBelvidorOthers;

                // Each existing link to a required document definition group ticks the matching
                // selectable row; a link whose group is not listed in the grid is ignored.
                foreach (ArticleGroupRequiredDocumentDefinitionGroup item in articleGroup.ArticleGroupRequiredDocumentDefinitionGroups)
                {
                    if (DataGridRequiredDocumentDefinitionGroups.Items.Cast<SelectionHelper<RequiredDocumentDefinitionGroup>>().Any(helper => helper.Content.Hashcode == item.RequiredDocumentDefinitionGroupHashcode))
                    {
                        DataGridRequiredDocumentDefinitionGroups.Items.Cast<SelectionHelper<RequiredDocumentDefinitionGroup>>().First(helper => helper.Content.Hashcode == item.RequiredDocumentDefinitionGroupHashcode).IsSelected = true;
                    }
                }

                // The four income accounts are handed to the account selector, which Save later
                // compares against the stored values.
                AccountSelector.AugmentForm(articleGroup.NationalIncomeAccount,
                                            articleGroup.InternationalIncomeAccount,
                                            articleGroup.EconomicUnionIncomeAccount,
                                            articleGroup.FiscalUnityIncomeAccount);

                // Cost centers are selected from the lists built in Initialize; a null cost center
                // clears the selection rather than picking the empty entry.
                ComboBoxCostCenter.SelectedItem = articleGroup.CostCenter;
                ComboBoxCounterCostCenter.SelectedItem = articleGroup.CounterCostCenter;
            }
        }

        /// <summary>
        /// Gets the current parent hashcode from the combo box
        /// </summary>
        /// <returns></returns>
        private string GetParentHashcodeFromForm()
        {
            // Returns an empty string when nothing is selected, which
            // ComboBoxParent_SelectionChanged treats as no parent; otherwise it returns the
            // hashcode from the selected ComboBoxItem's DataContext.
            string hashcode = string.Empty;

            if (ComboBoxParent.SelectedItem != null)
            {
                hashcode = (string)((ComboBoxItem)ComboBoxParent.SelectedItem).DataContext;
            }

            return hashcode;
        }

        /// <summary>
        /// Tests, if all content of the XAML object is correct
        /// </summary>
        /// <param name="errorMessage">The error message tells, what was wrong</param>
        /// <returns>TRUE, if all content is all right</returns>
        private bool IsValid(ref string errorMessage)
        {
            // Every check runs and each failure adds one translated line, so a missing type and an
            // empty name produce a two-line message. errorMessage is always overwritten, with an
            // empty string when the form is valid.
            bool isValid = true;
            var strErrorMessageInvalidFields = new StringBuilder();

            if ((ComboBoxArticleType.SelectedItem == null))
            {
                strErrorMessageInvalidFields.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidArticleType"));
                isValid = false;
            }

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                strErrorMessageInvalidFields.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = strErrorMessageInvalidFields.ToString();

            return isValid;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Only New mode reacts here: choosing a parent copies its article type and locks the type
        /// combo box, while clearing the parent clears the type and unlocks the box. In Edit mode
        /// the constructor has already locked the type. Exceptions are logged and not rethrown.
        /// </summary>
        private void ComboBoxParent_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_editMode == EditMode.New)
                {
                    if (!string.IsNullOrEmpty(GetParentHashcodeFromForm()))
                    {
                        ArticleGroup ag = _dataCollection.GetArticleGroup(GetParentHashcodeFromForm());
                        ComboBoxArticleType.SelectedItem = ag.ArticleType;
                        ComboBoxArticleType.IsEnabled = false;
                    }
                    else
                    {
                        ComboBoxArticleType.SelectedItem = null;
                        ComboBoxArticleType.IsEnabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows a new costcenter window, so that you can create a new costcenter
        /// </summary>
        private void CommandNewCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            // Opens a modal cost center dialog owned by this window; the rest runs only if the
            // dialog reports that it saved.
            try
            {
                CostCenterHandler costCenterHandler = new CostCenterHandler(_dataCollection);
                costCenterHandler.Owner = this;
                costCenterHandler.ShowDialog();

                if (costCenterHandler.Saved)
                {
                    // The new cost center is now in the collection, so this list is rebuilt and
                    // the new entry selected. The counter cost center list is rebuilt as well but
                    // keeps its previous selection, which the rebuild would otherwise clear.
                    AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => { return c.Number; }).ToList(), true);
                    ComboBoxCostCenter.SelectedItem = costCenterHandler.CurrentStorable;
                    var preValue = ComboBoxCounterCostCenter.SelectedItem;
                    AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => { return c.Number; }).ToList(), true);
                    ComboBoxCounterCostCenter.SelectedItem = preValue;
                    // The resources tab is looked up through the tab manager and its grids are
                    // refreshed so it also reflects the new cost center.
                    RessourcesUserControl resUserControl = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content;
                    resUserControl.RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows a new costcenter window, so that you can create a new costcenter
        /// </summary>
        private void CommandNewCounterCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            // Same steps as CommandNewCostCenter_Executed with the roles swapped: the new cost
            // center becomes the counter cost center and the cost center selection is preserved.
            try
            {
                CostCenterHandler costCenterHandler = new CostCenterHandler(_dataCollection);
                costCenterHandler.Owner = this;
                costCenterHandler.ShowDialog();

                if (costCenterHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => { return c.Number; }).ToList(), true);
                    ComboBoxCounterCostCenter.SelectedItem = costCenterHandler.CurrentStorable;
                    var preValue = ComboBoxCostCenter.SelectedItem;
                    AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => { return c.Number; }).ToList(), true);
                    ComboBoxCostCenter.SelectedItem = preValue;
                    RessourcesUserControl resUserControl = (RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources, false).Content;
                    resUserControl.RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteGenericPropertyGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Asks for confirmation first; nothing changes unless the user confirms.
                PopupErrorWarningHandler popupWarning = new PopupErrorWarningHandler(Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionDeleteGenericPropertyGroup"), _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleFormularWarning"));
                popupWarning.Owner = this;
                popupWarning.ShowDialog();

                if (popupWarning.OK)
                {
                    // The selection is copied with ToList before removing, because removing items
                    // and refreshing the grid change SelectedItems while the loop runs. The grid
                    // is rebuilt after each removal.
                    foreach (PropertyGroup assignedGenericPropertyGroup in DataGridAssignedGenericPropertyGroups.SelectedItems.Cast<PropertyGroup>().ToList())
                    {
                        _currentArticleGroup.AssignedGenericPropertyGroups.Remove(assignedGenericPropertyGroup);
                        RefreshPropertyGroupDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSelectGenericPropertyGroups_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Any failure in the chooser flow is logged and leaves the current assignments as
                // they were.
                SelectNewGenericPropertyGroup();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Shows a new window, in which you can select a new generic property group.
        /// </summary>
        private void SelectNewGenericPropertyGroup()
        {
            // The chooser receives the current assignments; a chosen group is added only if the
            // dialog saved and the group is not already assigned, so this path never adds a
            // duplicate.
            PropertyGroupChooseHandler newPropertyGroupWindow = new PropertyGroupChooseHandler(_dataCollection, _currentArticleGroup.AssignedGenericPropertyGroups);
            newPropertyGroupWindow.Owner = this;
            newPropertyGroupWindow.ShowDialog();

            if (newPropertyGroupWindow.Saved && !_currentArticleGroup.AssignedGenericPropertyGroups.Contains(newPropertyGroupWindow.SelectedObject))
            {
                _currentArticleGroup.AssignedGenericPropertyGroups.Add(newPropertyGroupWindow.SelectedObject);
                RefreshPropertyGroupDataGrid();
            }
        }

        /// <summary>
        /// Shows a window to select a new generic property group
        /// </summary>
        private void DataGridAssignedGenericPropertyGroups_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A double click anywhere in the grid opens the chooser to add a group; it does
                // not edit the clicked row.
                SelectNewGenericPropertyGroup();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Refreshes the grid with PropertyGroups
        /// </summary>
        private void RefreshPropertyGroupDataGrid()
        {
            // Columns are re-rendered and the group's list is reassigned, so the grid shows
            // additions and removals made directly on that list.
            DataGridAssignedGenericPropertyGroups.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridAssignedGenericPropertyGroups, _dataCollection.Configuration.GenericPropertyGroupColumns, true, 0);
            if (_currentArticleGroup != null)
            {
                DataGridControls.AssignDataToDataGrid(DataGridAssignedGenericPropertyGroups, _currentArticleGroup.AssignedGenericPropertyGroups);
            }
        }

        /// <summary>
        /// Adds a client for an article group
        /// </summary>
        private void CommandAddClient_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Opens the client link dialog without an existing link; after a save the link is
                // tied to this group and handed to StoringProcessor immediately, independent of
                // this window's own Save.
                ClientArticleGroupHandler clientArticleGroupHandler = new ClientArticleGroupHandler(_dataCollection);
                clientArticleGroupHandler.Owner = this;
                clientArticleGroupHandler.ShowDialog();

                if (clientArticleGroupHandler.Saved)
                {
                    // Marks that clients changed, which makes Save ask the maximum discount
                    // question.
                    _clientArticleGroupChanged = true;
                    clientArticleGroupHandler.ClientArticleGroup.ArticleGroup = _currentArticleGroup;

                    // Only a link that is not yet stored is added to the collection, so a stored
                    // link is not listed twice.
                    if (!clientArticleGroupHandler.ClientArticleGroup.IsStored)
                    {
                        _dataCollection.ClientArticleGroups.Add(clientArticleGroupHandler.ClientArticleGroup);
                    }

                    StoringProcessor.HandleStorable(clientArticleGroupHandler.ClientArticleGroup);
                    // The grid is refilled from the collection so it lists the new link.
                    this.RefreshClientArticleGroupsGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandDeleteClient_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Removes the selected link without asking: it leaves the collection, is flagged
                // deleted and changed, and goes to StoringProcessor at once. Unlike add and edit,
                // it does not touch _clientArticleGroupChanged.
                var selectedClientArticleGroup = DataGridClients.SelectedItem as ClientArticleGroup;

                if (selectedClientArticleGroup != null)
                {
                    _dataCollection.ClientArticleGroups.Remove(selectedClientArticleGroup);
                    selectedClientArticleGroup.IsDeleted = true;
                    selectedClientArticleGroup.HasChanged = true;

                    StoringProcessor.HandleStorable(selectedClientArticleGroup);
                    this.RefreshClientArticleGroupsGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridClients_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Edits the selected link in the same dialog and stores it once saved; with no
                // selection the double click falls through to adding a link, passing null event
                // args, which that handler never reads.
                var selectedClientArticleGroup = DataGridClients.SelectedItem as ClientArticleGroup;

                if (selectedClientArticleGroup != null)
                {
                    ClientArticleGroupHandler clientArticleGroupHandler = new ClientArticleGroupHandler(_dataCollection, selectedClientArticleGroup);
                    clientArticleGroupHandler.Owner = this;
                    clientArticleGroupHandler.ShowDialog();

                    if (clientArticleGroupHandler.Saved)
                    {
                        _clientArticleGroupChanged = true;
                        clientArticleGroupHandler.ClientArticleGroup.ArticleGroup = _currentArticleGroup;

                        StoringProcessor.HandleStorable(clientArticleGroupHandler.ClientArticleGroup);
                        this.RefreshClientArticleGroupsGrid();
                    }
                }
                else
                {
                    CommandAddClient_Executed(sender, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RefreshClientArticleGroupsGrid()
        {
            // Rows are the collection's links whose ArticleGroup equals the current group by ==;
            // for a new group the list starts empty until links are added.
            var currentClientArticleGroups = _dataCollection.ClientArticleGroups.Where(ca => ca.ArticleGroup == _currentArticleGroup).ToList();
            DataGridControls.AssignDataToDataGrid(DataGridClients, currentClientArticleGroups);
        }

        /// <summary>
        /// Saves this article group
        /// </summary>
        private bool Save()
        {
            // The installation properties control saves its part first, before any question below
            // can abort the save.
            ArticleGroupInstallationPropertiesUserControl.Save();

            if (_editMode == EditMode.New)
            {
                // New mode: the form values go onto the fresh instance, which is marked not
                // stored, added to the collection and recorded as created in history. No
                // propagation questions are asked.
                AugmentItemByForm(ref _currentArticleGroup);
                _currentArticleGroup.IsStored = false;
                _dataCollection.ArticleGroups.Add(_currentArticleGroup);

                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.ArticleGroup, _currentArticleGroup);
            }
            else if (_editMode == EditMode.Edit)
            {
                // Each flag records a Yes to one propagation question. No keeps the article values
                // unchanged, and Cancel returns false before the form is written back.
                bool updateArticleAccountNeeded = false;
                bool updateArticleMaximumDiscountNeeded = false;
                bool updateArticleTransferToBelvidorOthersNeeded = false;
                bool updateArticleCostCentersNeeded = false;

                #region Inform user for updating all articles with these account entries, if needed

                // ArticleGroup still holds the stored values at this point, so these comparisons
                // must stay ahead of AugmentItemByForm below, or no change would ever be detected.
                if (AccountSelector.NationalAccount != ArticleGroup.NationalIncomeAccount ||
                    AccountSelector.InternationalAccount != ArticleGroup.InternationalIncomeAccount ||
                    AccountSelector.EconomicUnionAccount != ArticleGroup.EconomicUnionIncomeAccount ||
                    AccountSelector.FiscalUnityAccount != ArticleGroup.FiscalUnityIncomeAccount)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this.Owner, Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleAccountsQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleAccountsQuestionHeadline"));

                    if (result == MessageBoxResult.Yes)
                    {
                        updateArticleAccountNeeded = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }

                #endregion

                #region Inform user for updating all articles with this maximum discounts entry, if needed

                // Asked when the discount value differs, or when a client link was added or edited
                // in this window since the last save.
                if (this.NumericUpDownMaximumDiscount.Value != ArticleGroup.MaximumDiscount || _clientArticleGroupChanged)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this.Owner, Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleMaximumDiscountQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleMaximumDiscountQuestionHeadline"));
                    if (result == MessageBoxResult.Yes)
                    {
                        updateArticleMaximumDiscountNeeded = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }

                // IsChecked is nullable and is compared with the stored bool, so an undetermined
                // check state also counts as a difference.
                if (this.CheckBoxTransferToBelvidorOthers.IsChecked != ArticleGroup.TransferToBelvidorOthers)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this.Owner, Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleTransferToBelvidorOthers"), _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipArticleEditButton"));
                    if (result == MessageBoxResult.Yes)
                    {
                        updateArticleTransferToBelvidorOthersNeeded = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }

                #endregion

                #region Inform user for updating all articles with these cost centers

                // The as casts turn the empty entry into null, so switching between no cost center
                // and a real one counts as a change, while two nulls compare equal.
                if (((ComboBoxCostCenter.SelectedItem as CostCenter) != ArticleGroup.CostCenter) ||
                    ((ComboBoxCounterCostCenter.SelectedItem as CostCenter) != ArticleGroup.CounterCostCenter))
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this.Owner, Configuration.Instance, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleCostCentersQuestion"), _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageArticleGroupUpdateArticleCostCentersQuestionHeadline"));

                    if (result == MessageBoxResult.Yes)
                    {
                        updateArticleCostCentersNeeded = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return false;
                    }
                }

                #endregion

                // The form values are written onto the group only after every question was
                // answered without Cancel.
                AugmentItemByForm(ref _currentArticleGroup);

                #region Start splash screen, if data must be updated

                // The splash screen is shown only when at least one update was accepted, to cover
                // the article updates below.
                if (updateArticleAccountNeeded || updateArticleMaximumDiscountNeeded || updateArticleTransferToBelvidorOthersNeeded || updateArticleCostCentersNeeded)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.WorkingOnUpdatingArticleDataSplashScreen);
                }

                #endregion

                #region Updating article accounts if needed

                // Each accepted update calls the matching ArticleController method with the
                // collection and the group, which by now already carries the new values.
                if (updateArticleAccountNeeded)
                {
                    ArticleController.UpdateArticleAccountsByArticleGroup(_dataCollection, _currentArticleGroup);
                }

                #endregion

                #region Updating article maximum discounts if needed

                if (updateArticleMaximumDiscountNeeded)
                {
                    ArticleController.UpdateArticleMaximumDiscountByArticleGroup(_dataCollection, _currentArticleGroup);
                }

                if (updateArticleTransferToBelvidorOthersNeeded)
                {
                    ArticleController.UpdateArticleTransferToBelvidorOthersByArticleGroup(_dataCollection, _currentArticleGroup);
                }

                #endregion

                #region Updating cost centers if needed

                if (updateArticleCostCentersNeeded)
                {
                    ArticleController.UpdateArticleCostCentersByArticleGroup(_dataCollection, _currentArticleGroup);
                }

                #endregion

                // Marked changed and recorded as edited in history whether or not any article
                // update was accepted.
                _currentArticleGroup.HasChanged = true;
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.ArticleGroup, _currentArticleGroup);

                // Stopped on every Edit path that reaches here, even when no splash screen was
                // started above.
                SplashScreenFactory.StopSplashScreen(false);
            }

            // Both modes end here: the group is marked loaded and queued in Storables, and the
            // client flag is cleared so a later Apply asks about discounts only for new client
            // changes.
            this._currentArticleGroup.IsLoaded = true;
            _dataCollection.Storables.Enqueue(_currentArticleGroup);

            _clientArticleGroupChanged = false;

            return true;
        }

        /// <summary>
        /// Puts all values from the form in a DataWarehouse storable
        /// </summary>
        /// <param name="articleGroupToAugment">Storable to augment</param>
        private void AugmentItemByForm(ref ArticleGroup articleGroupToAugment)
        {
            // Copies every form field onto the group; the parent hashcode is an empty string when
            // none is selected, and the check box gives false when its state is null.
            articleGroupToAugment.ParentHashcode = GetParentHashcodeFromForm();
            articleGroupToAugment.ArticleType = (ArticleType)ComboBoxArticleType.SelectedItem;
            articleGroupToAugment.Name = TextBoxName.Text;
            articleGroupToAugment.MaximumDiscount = NumericUpDownMaximumDiscount.Value;
            articleGroupToAugment.TransferToBelvidorOthers = CheckBoxTransferToBelvidorOthers.IsChecked.GetValueOrDefault();
            articleGroupToAugment.SortNumber = NumericUpDownSortNumber.Value;

            if (_editMode == EditMode.New)
            {
                // The creator is set only for a new group; the last modifier is set on every save.
                articleGroupToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            articleGroupToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

            articleGroupToAugment.NationalIncomeAccount = AccountSelector.NationalAccount;
            articleGroupToAugment.InternationalIncomeAccount = AccountSelector.InternationalAccount;
            articleGroupToAugment.EconomicUnionIncomeAccount = AccountSelector.EconomicUnionAccount;
            articleGroupToAugment.FiscalUnityIncomeAccount = AccountSelector.FiscalUnityAccount;

            // The as casts map the empty entry to null, so no cost center is stored.
            articleGroupToAugment.CostCenter = ComboBoxCostCenter.SelectedItem as CostCenter;
            articleGroupToAugment.CounterCostCenter = ComboBoxCounterCostCenter.SelectedItem as CostCenter;

            // Required document links are synchronised last, and new links take the group's
            // Hashcode.
            this.SaveArticleGroupRequiredDocumentDefinitionGroup(ref articleGroupToAugment);
        }

        /// <summary>
        /// Saves article group required document definition groups
        /// </summary>
        /// <param name="articleGroupToAugment">Article group to use</param>
        public void SaveArticleGroupRequiredDocumentDefinitionGroup(ref ArticleGroup articleGroupToAugment)
        {
            // Compares the grid's ticked rows with the group's existing links. Links to unticked
            // groups are flagged deleted, removed from the collection and handed to
            // StoringProcessor; ticked groups without a link get a new link. Example: rows X
            // ticked, Y unticked and Z ticked, with existing links to X and Y, delete the Y link,
            // add a Z link and leave X alone.
            IList<ArticleGroupRequiredDocumentDefinitionGroup> ArticleGroupRequiredDocumentDefinitionGroupsBefore = articleGroupToAugment.ArticleGroupRequiredDocumentDefinitionGroups;
            var updateTo = DataGridRequiredDocumentDefinitionGroups.Items.Cast<SelectionHelper<RequiredDocumentDefinitionGroup>>().Where(helper => helper.IsSelected).Select(helper => helper.Content).ToList();
            var unselectedArticleGroupRequiredDocumentDefinitionGroupHashcodes = DataGridRequiredDocumentDefinitionGroups.Items.Cast<SelectionHelper<RequiredDocumentDefinitionGroup>>().Where(helper => !helper.IsSelected).Select(helper => helper.Content.Hashcode).ToList();

            foreach (ArticleGroupRequiredDocumentDefinitionGroup articleGroupRequiredDocumentDefinitionGroup in ArticleGroupRequiredDocumentDefinitionGroupsBefore.Where(agrddg => unselectedArticleGroupRequiredDocumentDefinitionGroupHashcodes.Contains(agrddg.RequiredDocumentDefinitionGroupHashcode)))
            {
                articleGroupRequiredDocumentDefinitionGroup.IsDeleted = true;
                _dataCollection.ArticleGroupRequiredDocumentDefinitionGroups.Remove(articleGroupRequiredDocumentDefinitionGroup);
                StoringProcessor.HandleStorable(articleGroupRequiredDocumentDefinitionGroup);
            }

            // A ticked group counts as linked when any existing link carries its hashcode, so
            // saving again does not create duplicate links.
            foreach (RequiredDocumentDefinitionGroup newRequiredDocumentDefinitionGroup in updateTo.Where(t => !ArticleGroupRequiredDocumentDefinitionGroupsBefore.Any(pt => pt.RequiredDocumentDefinitionGroupHashcode == t.Hashcode)))
            {
                ArticleGroupRequiredDocumentDefinitionGroup articleGroupRequiredDocumentDefinitionGroup = new ArticleGroupRequiredDocumentDefinitionGroup()
                {
                    ArticleGroupHashcode = articleGroupToAugment.Hashcode,
                    RequiredDocumentDefinitionGroupHashcode = newRequiredDocumentDefinitionGroup.Hashcode,
                };

                // The new link is added to both the group's list and the collection before being
                // handed to StoringProcessor.
                articleGroupToAugment.ArticleGroupRequiredDocumentDefinitionGroups.Add(articleGroupRequiredDocumentDefinitionGroup);
                _dataCollection.ArticleGroupRequiredDocumentDefinitionGroups.Add(articleGroupRequiredDocumentDefinitionGroup);
                StoringProcessor.HandleStorable(articleGroupRequiredDocumentDefinitionGroup);
            }
        }

        /// <summary>
        /// If Button "Save" is pressed, close and save
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // Validates, saves, and closes only when Save returned true, so a Cancel in a
            // propagation question keeps the window open. Setting _saved before Close stops
            // Window_Closing from asking again.
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    _saved = Save();

                    if (_saved)
                    {
                        this.Close();
                    }
                }
                else
                {
                    // Invalid input shows the collected messages and leaves the window open with
                    // nothing saved.
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// If Button "Cancel" is pressed, close this window
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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
        /// Called when the apply button is clicked
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            // Same steps as Save but the window stays open; a successful Apply sets _saved, so
            // closing afterwards skips the save question.
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    _saved = Save();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Happens, when window is loaded
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops a splash screen that may be showing while the window loads and brings this
                // window to the front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Happens, when window is closed and bring the owner forward
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owning window once this dialog has closed.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

        /// <summary>
        /// Runs before the window closes, including after Escape or the window's close button, and
        /// offers to save pending edits.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only if Save is enabled, the current user's setting asks
                // for it, and the last save did not succeed; the user setting is read through
                // DataCollection.CurrentInstance rather than _dataCollection.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    // Yes validates and saves, cancelling the close if validation fails or Save is
                    // aborted; No closes without saving; Cancel keeps the window open.
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (IsValid(ref errorMessage))
                        {
                            _saved = Save();
                            if (!_saved)
                            {
                                e.Cancel = true;
                            }
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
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
                ex.Log();
            }
        }
    }
}
