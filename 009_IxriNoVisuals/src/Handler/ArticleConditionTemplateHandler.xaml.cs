/*
 * Runs a WPF dialog that creates a new article condition template or edits an existing one,
 * including its list of condition properties. Both constructors call Initialize first, which
 * builds the controls, grid columns, translations and command bindings; the edit constructor then
 * fills the form from the given template. Condition properties are collected in a working list
 * that is edited through child ArticleConditionPropertyHandler dialogs. Save, Apply and the save
 * question on closing all share one Save routine, which validates the form, copies the fields into
 * the template and hands it to StoringProcessor. Callers read Saved and ArticleConditionTemplate
 * after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleConditionTemplateHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set after a successful save or apply; Window_Closing reads it through Saved to decide
        /// whether to ask about unsaved changes.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Chosen by the constructor and never changed afterwards; New makes Save stamp the
        /// creation data and add the template to the collection.
        /// </summary>
        private EditMode _editMode;
        private ArticleConditionBase _articleConditionTemplate;
        /// <summary>
        /// Working list of condition properties shown in the grid; Save copies it into the
        /// template, so the template's own list changes only on save.
        /// </summary>
        private List<ArticleConditionProperty> _articleConditionProperties;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Each command is bound to its button and handler in HandleCommandBindings, which lets the
        /// same handlers serve both clicks and keyboard gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewConditionProperty = new RoutedCommand();
        public RoutedCommand CommandEditConditionProperty = new RoutedCommand();
        public RoutedCommand CommandDeleteConditionProperty = new RoutedCommand();

        public bool Saved => _saved;
        public EditMode EditMode => _editMode;
        public ArticleConditionBase ArticleConditionTemplate => _articleConditionTemplate;

        public ArticleConditionTemplateHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
            // The fresh template starts as loaded but not stored. Apply stays disabled in this
            // mode, so the first save of a new template goes through Save or the closing question.
            _editMode = EditMode.New;
            _articleConditionTemplate = new ArticleConditionBase()
            {
                IsLoaded = true,
                HasChanged = false,
                IsStored = false
            };
            ApplyButton.IsEnabled = false;
        }

        public ArticleConditionTemplateHandler(DataCollection dataCollection,
            ArticleConditionBase articleConditionTemplate)
        {
            // Initialize must run before AugmentForm, because it creates the controls and resets
            // the property list that AugmentForm then replaces.
            Initialize(dataCollection);
            _editMode = EditMode.Edit;

            AugmentForm(articleConditionTemplate);

            // These flags are set after AugmentForm has stored the given template, so they apply
            // to the caller's object.
            _articleConditionTemplate.IsLoaded = true;
            _articleConditionTemplate.HasChanged = true;
            _articleConditionTemplate.IsStored = true;
        }

        private void AugmentForm(ArticleConditionBase articleConditionTemplate)
        {
            _articleConditionTemplate = articleConditionTemplate;

            TextBoxName.Text = articleConditionTemplate.Name;
            TextBoxAccessories.Text = articleConditionTemplate.Accessories;
            TextBoxCondition.Text = articleConditionTemplate.Condition;
            TextBoxFlaws.Text = articleConditionTemplate.Flaws;
            TextBoxPackaging.Text = articleConditionTemplate.Packaging;

            // The list is a copy of the template's own instance; adding or deleting properties
            // changes the template only when it is saved.
            _articleConditionProperties =
                new List<ArticleConditionProperty>(articleConditionTemplate.ArticleConditionProperties);
            ReRenderDataGrid();
        }

        /// <summary>
        /// Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels. The
        /// save and cancel commands have no CanExecute handler, so their gestures are handled even
        /// when the buttons are disabled.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(cbSave);
            this.ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cbCancel);
            this.ButtonCancel.Command = CommandCancel;

            CommandBinding cbApply =
                new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            this.ApplyButton.Command = CommandApply;

            CommandBinding cbCondition = new CommandBinding(CommandNewConditionProperty,
                ButtonConditionPropertyNew_Click);
            this.CommandBindings.Add(cbCondition);
            this.ButtonConditionPropertyNew.Command = CommandNewConditionProperty;

            CommandBinding cbEdit = new CommandBinding(CommandEditConditionProperty,
                ButtonConditionPropertyEdit_Click);
            this.CommandBindings.Add(cbEdit);
            this.ButtonConditionPropertyEdit.Command = CommandEditConditionProperty;

            CommandBinding cbDelete = new CommandBinding(CommandDeleteConditionProperty,
                ButtonConditionPropertyDelete_Click);
            this.CommandBindings.Add(cbDelete);
            ButtonConditionPropertyDelete.Command = CommandDeleteConditionProperty;

            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandApply);
            this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // CanExecute follows the button's enabled state, so the Ctrl+S gesture is blocked
            // whenever the button is disabled, for example in New mode or in read-only mode.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent has to come first, since every following step uses controls
            // created by the XAML.
            this.InitializeComponent();
            _dataCollection = dataCollection;
            _articleConditionProperties = new List<ArticleConditionProperty>();
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // The column layout comes from the configuration; the grid's rows are supplied later
            // by ReRenderDataGrid.
            DataGridControls.RenderDataGridColumns(DataGrid,
                _dataCollection.Configuration.ArticleConditionPropertyColumns,
                true);
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Schaltet ein Formular in den nur-lesen-Modus
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // ButtonSave_Click and the double-click handler check IsReadOnly, because keyboard
            // gestures and mouse double-clicks are not blocked by disabling buttons.
            IsReadOnly = isReadOnly;

            // The notice appears only when the form is read-only and a non-empty message is given;
            // in every other case it is collapsed.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Collapsed;

            TextBoxName.IsEnabled = !isReadOnly;
            TextBoxAccessories.IsEnabled = !isReadOnly;
            TextBoxCondition.IsEnabled = !isReadOnly;
            TextBoxFlaws.IsEnabled = !isReadOnly;
            TextBoxPackaging.IsEnabled = !isReadOnly;
            ButtonConditionPropertyDelete.IsEnabled = !isReadOnly;
            ButtonConditionPropertyEdit.IsEnabled = !isReadOnly;
            ButtonConditionPropertyNew.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            // Apply is enabled only when the form is editable and an existing template is being
            // edited.
            ApplyButton.IsEnabled = !isReadOnly && _editMode != EditMode.New;
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleArticleConditionHandler");
            _controlTranslator.TranslateLabel(LabelAccessories, "FormAccessories");
            _controlTranslator.TranslateLabel(LabelCondition, "FormCondition");
            _controlTranslator.TranslateLabel(LabelFlaws, "FormFlaws");
            _controlTranslator.TranslateLabel(LabelPackaging, "FormPackaging");
            _controlTranslator.TranslateLabel(LabelConditions, "FormConditionProperties");
            _controlTranslator.TranslateLabel(NoDataLabelConditions, "NoDataFound");

            _controlTranslator.TranslateButton(ButtonConditionPropertyDelete, "ButtonDelete");
            _controlTranslator.TranslateButton(ButtonConditionPropertyEdit, "ButtonEdit");
            _controlTranslator.TranslateButton(ButtonConditionPropertyNew, "ButtonNew");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Only the name is checked. Each failed rule adds one translated line to errorMessage,
        /// which ends up as an empty string when the form is valid.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder errorSB = new StringBuilder();

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                errorSB.AppendLine(_dataCollection.Configuration.TranslationCollection
                    .GetTranslation("ErrorMessageInvalidName"));
            }


            errorMessage = errorSB.ToString();
            return isValid;
        }

        private void Save(ArticleConditionBase articleConditionTemplate)
        {
            articleConditionTemplate.Name = TextBoxName.Text;
            articleConditionTemplate.Accessories = TextBoxAccessories.Text;
            articleConditionTemplate.Condition = TextBoxCondition.Text;
            articleConditionTemplate.Flaws = TextBoxFlaws.Text;
            articleConditionTemplate.Packaging = TextBoxPackaging.Text;
            // Assigns a copy of the working list, so later edits in this dialog reach the
            // template only with another save.
            articleConditionTemplate.ArticleConditionProperties =
                new List<ArticleConditionProperty>(_articleConditionProperties);
        }

        /// <summary>
        /// The grid shows the working list sorted by Name, so with names "B" and "A" it shows A
        /// then B. Grid order can differ from list order, which is why delete and edit work with
        /// the selected object and not an index. Refresh makes the grid pick up items added or
        /// changed in place.
        /// </summary>
        public void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = _articleConditionProperties.OrderBy(acp => acp.Name);
            DataGrid.Items.Refresh();
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsReadOnly is checked here because Ctrl+Enter reaches this handler even while
                // the save button is disabled.
                if (!IsReadOnly && Save())
                {
                    // _saved is set before Close, so Window_Closing sees Saved and does not ask
                    // the save question again.
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Speichert das Objekt
        /// </summary>
        private bool Save()
        {
            // Returns false and shows the validation popup when the form is invalid; nothing is
            // written to the template in that case.
            bool success = false;

            string errorMessage = string.Empty;

            if (FormIsValid(ref errorMessage))
            {

                Save(_articleConditionTemplate);

                // Only a new template gets its creation time and creator and is added to the
                // template collection; an edited one is already in it.
                if (_editMode == EditMode.New)
                {
                    _articleConditionTemplate.Created = DateTime.Now;
                    _articleConditionTemplate.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

                    _dataCollection.ArticleConditionTemplates.Add(_articleConditionTemplate);
                }

                // The modifier is stamped on every successful save, in both modes.
                _articleConditionTemplate.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                StoringProcessor.HandleStorable(_articleConditionTemplate);
                success = true;
            }
            else
                PopupControls
                    .ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);

            return success;
        }
        /// <summary>
        /// Closing goes through Window_Closing, which may still ask whether to save and can cancel
        /// the close.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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
        /// Saves without closing the window. Once an apply succeeds, Saved stays true, so
        /// Window_Closing skips its question from then on.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonConditionPropertyNew_Click(object sender,
            RoutedEventArgs e)
        {
            try
            {
                // The child dialog is modal with this window as owner; its property joins the
                // working list only when the child reports Saved.
                ArticleConditionPropertyHandler articleConditionPropertyHandler =
                    new ArticleConditionPropertyHandler(_dataCollection);
                articleConditionPropertyHandler.Owner = this;
                articleConditionPropertyHandler.ShowDialog();

                if (articleConditionPropertyHandler.Saved)
                {
                    _articleConditionProperties.Add(articleConditionPropertyHandler.ArticleConditionProperty);
                    ReRenderDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Shares EditConditionPropertyEntry with the grid double-click, so both paths behave the
        /// same.
        /// </summary>
        private void ButtonConditionPropertyEdit_Click(object sender,
            RoutedEventArgs e)
        {
            try
            {
                EditConditionPropertyEntry();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Only a double-click on an element whose parent is a DataGridCell opens the
                // editor. Clicks on headers or empty grid space do nothing, and read-only mode
                // blocks editing because this path bypasses the disabled edit button.
                IInputElement uiElement = e.MouseDevice.DirectlyOver;
                if (uiElement != null && uiElement is FrameworkElement element)
                {
                    if (element.Parent is DataGridCell && !IsReadOnly)
                        EditConditionPropertyEntry();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void EditConditionPropertyEntry()
        {
            // With no selected row nothing happens. The selected object itself goes to the child
            // dialog; this method does not change the list and only redraws the grid after a save.
            if (DataGrid.SelectedItem != null)
            {
                ArticleConditionPropertyHandler articleConditionPropertyHandler =
                    new ArticleConditionPropertyHandler(_dataCollection,
                        (ArticleConditionProperty)DataGrid.SelectedItem)
                    { Owner = this };
                articleConditionPropertyHandler.ShowDialog();

                if (articleConditionPropertyHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
        }

        private void ButtonConditionPropertyDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Deletion needs a selected row and an OK in the confirmation dialog. It removes
                // the object from the working list only, so the template loses it once the next
                // save copies the list.
                if (DataGrid.SelectedItem != null)
                {
                    if (PopupControls
                            .DialogueDeleteObject(this, _dataCollection.Configuration,
                                OwnerType.ArticleConditionProperty.DisplayName) ==
                        MessageBoxResult.OK)
                    {
                        if (_articleConditionProperties.Contains((ArticleConditionProperty)DataGrid
                            .SelectedItem))
                        {
                            _articleConditionProperties.Remove((ArticleConditionProperty)DataGrid
                                .SelectedItem);
                        }
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Runs when the native window is created, before it is first shown.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                this.HideMinimizeButton();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Closes any splash screen still showing and brings this dialog to the front once it has
        /// loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #region Fenster Closed Einstellungen

        /// <summary>
        /// Gives focus back to the owning window after this dialog closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question is asked only when saving is possible (the save button is enabled,
                // so not read-only), the current user wants it, and nothing has been saved yet.
                // Note that the user setting is read from DataCollection.CurrentInstance, not from
                // _dataCollection.
                if (ButtonSave.IsEnabled &&
                    DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing &&
                    !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection
                            .GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection
                            .GetTranslation("HeadlineCloseAndSave"),
                        MessageBoxResult.None);

                    // Yes saves and closes, but a failed validation cancels the close so the user
                    // can correct the form. Cancel keeps the window open, and No closes without
                    // saving.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                            e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                        e.Cancel = true;
                }
            }
            catch (Exception exception)
            {
                // An exception is logged and the close goes ahead.
                exception.Log();
            }
        }

        #endregion Fenster Closed Einstellungen
    }
}
