/*
 * Edits one warehouse in a window and queues the result for storage in the shared DataCollection.
 * The warehouse is either a fresh one or an existing one passed to the constructor.
 * AugmentProductionTypeByForm reads the name, the color picker and the address control into the
 * warehouse. Save() then either adds a new entry or marks an existing one as changed, and writes
 * the matching history record. The Save button stores and closes, Apply stores and stays open, and
 * closing without saving can prompt to save. _saved records whether any of these paths stored the
 * warehouse, and Copy is a separate route that stores a clone as a new warehouse.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using ControlTranslator = IxriNo.Visuals.Controller.ControlTranslator;
using Color = System.Windows.Media.Color;
using Xceed.Wpf.Toolkit;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für WarehouseHandler.xaml
    /// </summary>
    public partial class WarehouseHandler : Window
    {
        #region Private Members

        /// <summary>
        /// Shared application data: the list that receives new warehouses, the Storables queue, the
        /// translations and the current user.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The warehouse being edited. It is a new instance in Added mode, the caller's own object
        /// in Edited mode, or the clone after Copy. Form values are written into it directly.
        /// </summary>
        private Warehouse _currenWarehouse;
        /// <summary>
        /// Decides whether Save adds the warehouse with a created history record or flags a change
        /// with an edited record. Only the constructors set it.
        /// </summary>
        private EditMode _editMode;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Set to true after a successful Save, Apply or confirmed closing question. The closing
        /// prompt is skipped once it is true.
        /// </summary>
        private bool _saved;

        #endregion

        #region Public Properties

        /// <summary>
        /// The edited warehouse, which the caller can read after the window closes.
        /// </summary>
        public Warehouse CurrentWarehouse
        {
            get { return _currenWarehouse; }
        }

        /// <summary>
        /// True once any save path has stored the warehouse. It stays true even if the window is
        /// later closed through Cancel.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        #endregion

        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion

        #region Constructors

        /// <summary>
        /// New warehouse: Initialize runs first so the controls exist. Apply starts disabled, and
        /// through CanApply this also blocks Ctrl+S.
        /// </summary>
        public WarehouseHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            _currenWarehouse = new Warehouse();
            _editMode = EditMode.Added;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Existing warehouse: the form is filled from the passed object, and saving writes the
        /// edits back into that same instance.
        /// </summary>
        public WarehouseHandler(DataCollection dataCollection, Warehouse selectedWarehouse)
        {
            Initialize(dataCollection);

            _currenWarehouse = selectedWarehouse;
            _editMode = EditMode.Edited;

            AugmentForm(selectedWarehouse);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Ctrl+S runs Apply, not Save. Ctrl+Enter saves and closes, and Escape cancels. Only the
        /// Apply binding has a CanExecute check.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandSave = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(ButtonSave_Click));
            CommandBindings.Add(commandSave);

            ButtonSave.Command = CommandSave;

            var commandCancel = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(ButtonCancel_Click));
            CommandBindings.Add(commandCancel);

            ButtonCancel.Command = CommandCancel;

            var commandApply = new CommandBinding(CommandApply, new ExecutedRoutedEventHandler(CommandApply_Executed), new CanExecuteRoutedEventHandler(CanApply));
            CommandBindings.Add(commandApply);

            ApplyButton.Command = CommandApply;

            this.AddKeyGesture(System.Windows.Input.Key.S, ModifierKeys.Control, CommandApply);
            this.AddKeyGesture(System.Windows.Input.Key.Return, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(System.Windows.Input.Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Ties the Apply command to the button's enabled state, so the Ctrl+S gesture does nothing
        /// while the button is disabled.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// InitializeComponent comes before anything that touches named controls, and the
        /// translator is cached before TranslateControls uses it. The color picker starts at
        /// transparent white, which AugmentProductionTypeByForm reads as no color.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            TranslateControls();
            HandleCommandBindings();

            AddressUserControl.Initialize(_dataCollection, this);
            ColorPicker.Reset("#00FFFFFF");
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enabled Readonly Form
        /// </summary>
        /// <param name="isReadOnly"></param>
        /// <param name="readOnlyMessage"></param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // The notice bar appears only for read-only mode with a non-empty message; every other
            // case hides it. Save and Apply are enabled exactly when the form is editable. A
            // disabled Save also turns off the closing question in read-only mode.
            IsReadOnly = isReadOnly;
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Clones originalWarehouse into a new object owned by the current user, makes it the
        /// edited warehouse, and stores it as a new entry with a created history record. The form
        /// is not read. A null input does nothing and returns null.
        /// </summary>
        public Warehouse Copy(Warehouse originalWarehouse)
        {
            Warehouse wh = null;
            if (originalWarehouse != null)
            {
                wh = new Warehouse();
                // Clone fills the target passed by ref. Creator and last modifier are then
                // overwritten so the copy belongs to the current user.
                originalWarehouse.Clone(ref wh);
                wh.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                wh.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _currenWarehouse = wh;
                Save(wh);

                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Warehouse, _currenWarehouse);
            }

            return wh;
        }

        #endregion

        #region Private Methods

        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitleWarehousesHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");
            _controlTranslator.TranslateLabel(LabelColor, "FormColor");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Die Komponenten mit den Werten von warehouse aktualisieren.
        /// </summary>
        /// <param name="warehouse"></param>
        public void AugmentForm(Warehouse warehouse)
        {
            // The name is copied as is. The color is set only when ColorCode has a value;
            // otherwise the picker keeps the transparent default from Initialize. ColorCode is
            // parsed as an HTML color string by System.Drawing and converted for the WPF picker.
            TextBoxName.Text = warehouse.Name;
            if (!String.IsNullOrEmpty(warehouse.ColorCode))
            {
                var color = System.Drawing.ColorTranslator.FromHtml(warehouse.ColorCode).ToMediaColor();
                ColorPicker.SelectedColor = color;
            }
            AddressUserControl.AugmentForm(warehouse);
        }

        /// <summary>
        /// Validierungsregeln prüfen und Meldung generieren.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns>Return true wenn alle Validierungsregeln eingehalten werden und false wenn eine Validierungsregel verletzen wird.</returns>
        private bool IsValid(ref string errorMessage)
        {
            // Returns false with the translated message when the name is null or empty. Names made
            // only of whitespace pass.
            bool isValid = true;

            var sb = new StringBuilder();
            // validieren ob der name valid ist
            if (String.IsNullOrEmpty(TextBoxName.Text))
            {
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Copies the form values into the current warehouse first, so both branches store what the
        /// user sees. Added stores a new entry and writes a created history record. Edited flags
        /// the change and writes an edited record.
        /// </summary>
        private void Save()
        {
            AugmentProductionTypeByForm(ref _currenWarehouse);

            if (_editMode == EditMode.Added)
            {
                Save(_currenWarehouse);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Warehouse, _currenWarehouse);
            }
            else if (_editMode == EditMode.Edited)
            {
                Save(_currenWarehouse, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Warehouse, _currenWarehouse);
            }
        }

        /// <summary>
        /// A new warehouse is marked as not yet stored and appended to the warehouse list. An
        /// updated one is only flagged HasChanged, because it is already listed. Both are marked
        /// loaded and placed on the Storables queue.
        /// </summary>
        private void Save(Warehouse warehouseToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                warehouseToSave.HasChanged = true;

            }
            else
            {
                warehouseToSave.IsStored = false;
                _dataCollection.Warehouse.Add(warehouseToSave);
            }

            warehouseToSave.IsLoaded = true;
            _dataCollection.Storables.Enqueue(warehouseToSave);
        }

        /// <summary>
        /// Writes the form into the given warehouse. The creator is set only for new warehouses,
        /// while the last modifier is set on every save.
        /// </summary>
        private void AugmentProductionTypeByForm(ref Warehouse warehouseToAugment)
        {
            warehouseToAugment.Name = TextBoxName.Text;

            // SelectedColor.ToString gives the #AARRGGBB form, so this matches the transparent
            // white reset value exactly. An untouched picker therefore leaves ColorCode null.
            if (ColorPicker.SelectedColor.HasValue && ColorPicker.SelectedColor.ToString() != "#00FFFFFF")
            {
                warehouseToAugment.ColorCode = ColorPicker.SelectedColor.Value.ToHexString();
            }
            else
            {
                warehouseToAugment.ColorCode = null;
            }

            AddressUserControl.Save(warehouseToAugment);

            if (_editMode == EditMode.Added)
            {
                warehouseToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }

            warehouseToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion

        #region Events

        /// <summary>
        /// If validation fails, the errors are shown and the window stays open. On success the
        /// warehouse is stored, _saved is set so Window_Closing does not ask again, and the window
        /// closes.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
                    Close();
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

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stores the warehouse the same way as the Save button but leaves the window open for
        /// further editing.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                if (IsValid(ref errorMessage))
                {
                    Save();
                    _saved = true;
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
        /// Event wird ausgelöst wenn das Fenster angezeigt wird.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen still shown and brings this window to the front.
                SplashScreenFactory.StopSplashScreen();
                Activate();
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
                // Gives activation back to the owner window, if any, after closing.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Event wird aufgerufen, wenn das Fenster geschlossen werden soll.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only when Save is enabled, the user has the setting on, and
                // nothing has been stored yet. Yes validates and saves, and cancels the close if
                // the input is invalid. No closes without storing, and Cancel keeps the window
                // open.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this,
                            _dataCollection.Configuration,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;

                        if (IsValid(ref errorMessage))
                        {
                            // This is the same store step as the Save button, and _saved then
                            // reports the result to the caller.
                            Save();
                            _saved = true;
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

        #endregion



    }
}
