/*
 * A WPF dialog that creates a new shipping entry or edits an existing one inside a shared
 * DataCollection. Both constructors first call Initialize, which builds and translates the
 * controls, fills the default-for-type list and binds the commands; each constructor then sets the
 * edit mode and the shipping instance the form works on. The Save button, the Apply command and
 * the Yes answer of the closing prompt all go through Save. Save validates the two text fields,
 * writes the form values into the shipping, adds it to the collection only when creating, queues
 * it for storage and records a history entry. Saved lets the caller learn whether any save
 * succeeded.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ShippingHandler.xaml
    /// </summary>
    public partial class ShippingHandler : Window
    {
        #region Fields/Properties
        private DataCollection      _dataCollection;
        /// <summary>
        /// Set by a successful save, apply or Yes in the closing prompt; Window_Closing reads it
        /// through Saved so the save question is not asked again after a save.
        /// </summary>
        private bool                _saved; public bool Saved { get { return _saved; } }
        /// <summary>
        /// Decides in Save whether the shipping is added to the collection, whether
        /// CreatedByHashcode is stamped and which history entry is written.
        /// </summary>
        private EditMode            _editMode; public EditMode EditMode { get { return _editMode; } }
        private Shipping            _shipping; public Shipping Shipping { get { return _shipping; } }
        private ControlTranslator   _controlTranslator;
        #endregion

        #region Commands
        /// <summary>
        /// Each dialog instance has its own commands, so a binding on one window never runs another
        /// window's handlers.
        /// </summary>
        public RoutedCommand CommandSave    = new RoutedCommand();
        public RoutedCommand CommandCancel  = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        #endregion

        #region Constructor
        public ShippingHandler(DataCollection dataCollection)
        {
            this.Initialize(dataCollection);

            // A new shipping is not in ShippingCollection until Save adds it. Apply is disabled,
            // so CanApply reports false and Ctrl+S does nothing while creating.
            _editMode = EditMode.Create;
            _shipping = new Shipping();
            _shipping.IsLoaded = true;
            _shipping.HasChanged = false;
            _shipping.IsStored = false;
            ApplyButton.IsEnabled = false;
            ControlTranslator.ResetAndDisableLanguage(this.ComboBoxLanguage);
        }

        public ShippingHandler(DataCollection dataCollection, Shipping shipping)
        {
            this.Initialize(dataCollection);

            // The passed instance is edited in place, so after Save the caller's reference and the
            // collection entry both carry the new values.
            _editMode = EditMode.Edit;
            _shipping = shipping;
            _shipping.IsLoaded = true;
            _shipping.HasChanged = true;
            _shipping.IsStored = true;

            this.TextBoxName.Text = _shipping.NameTranslated;
            this.TextBoxText.Text = _shipping.TextTranslated;
            this.CheckBoxIsPickup.IsChecked = _shipping.IsPickup;
            this.CheckBoxProcessTransportValidation.IsChecked = _shipping.CheckMeansOfTransportInProcess;

            // Add DefaultForType if item is not in items list
            if (!ComboBoxDefaultForType.Items.Contains(_shipping.DefaultForType))
                ComboBoxDefaultForType.Items.Add(_shipping.DefaultForType);

            // Initialize dropped every type already claimed by a shipping, including this one's
            // own type, so it is added back here; otherwise SelectedItem could not match an entry
            // and would stay empty.
            this.ComboBoxDefaultForType.SelectedItem = _shipping.DefaultForType;
        }
        #endregion

        #region HandleCommandBindings
        public void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(CommandSave, new ExecutedRoutedEventHandler(this.ButtonSave_Click));
            this.CommandBindings.Add(commandBinding);
            this.ButtonSave.Command = CommandSave;

            CommandBinding commandBinding2 = new CommandBinding(CommandCancel, new ExecutedRoutedEventHandler(this.ButtonCancel_Click));
            this.CommandBindings.Add(commandBinding2);
            this.ButtonCancel.Command = CommandCancel;

            // Only Apply has a CanExecute handler, and it mirrors ApplyButton.IsEnabled, so
            // whatever disables that button also turns off its keyboard shortcut.
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, new ExecutedRoutedEventHandler(this.CommandApply_Executed), new CanExecuteRoutedEventHandler(this.CanApply));
            this.CommandBindings.Add(commandBindingApply);
            this.ApplyButton.Command = CommandApply;

            // Ctrl+S applies and keeps the window open, Ctrl+Enter saves and closes, and Escape
            // cancels, which still passes through the closing prompt.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }
        #endregion


        #region Initialize()
        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, because every following step uses the named controls it creates.
            InitializeComponent();
            _dataCollection = dataCollection;
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            this.TranslateControls();

            ControlTranslator.InitializeComboBoxLanguage(ComboBoxLanguage, new SelectionChangedEventHandler(ComboBoxLanguage_SelectionChanged));

            List<DefaultForType> defaultForTypes = DefaultForType.GetTypes();
            // Keeps Undefined plus every type not yet used by any shipping. Example: if existing
            // shippings are defaults for A and B, the list offers Undefined and all types except A
            // and B. Undefined stays even when several shippings use it.
            defaultForTypes = defaultForTypes.Where(t => t == DefaultForType.Undefined || !_dataCollection.ShippingCollection.Any(t2 => t2.DefaultForType == t)).ToList();
            ComboBoxDefaultForType.SetItems(defaultForTypes);

            this.HandleCommandBindings();
        }

        private void ComboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxLanguage.SelectedItem != null)
            {
                // The UI language is global, and the two text boxes are reloaded from the
                // shipping's translated values for that language, so unsaved typing in them is
                // replaced.
                TranslationController.CurrentUILanguage = (TranslationCollection)this.ComboBoxLanguage.SelectedItem;
                if (_shipping != null)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        this.TextBoxName.Text = _shipping.NameTranslated;
                        this.TextBoxText.Text = _shipping.TextTranslated;
                    });
                }
            }
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// The notice appears only when read-only and the message is non-empty. Disabling
        /// ButtonSave also stops Window_Closing from asking to save.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxText.IsReadOnly = isReadOnly;
            CheckBoxIsPickup.IsEnabled = !isReadOnly;
            ComboBoxDefaultForType.IsEnabled = !isReadOnly;
            ComboBoxLanguage.IsEnabled = !isReadOnly;

            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleShippingHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName", null);
            _controlTranslator.TranslateLabel(LabelDescription, "FormDescription", null);
            _controlTranslator.TranslateLabel(LabelIsPickup, "FormIsPickup", null);
            _controlTranslator.TranslateLabel(LabelDefaultForType, "FormDefaultFor", null);
            _controlTranslator.TranslateLabel(LabelProcessTransportValidation, "FormProcessTransportValidation", null);
            CheckBoxProcessTransportValidation.ToolTip = _controlTranslator.TranslateCode("ProcessTransportValidationTooltip");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion


        #region Copy()
        /// <summary>
        /// Returns null for a null original. Otherwise it clones the original, stamps the current
        /// user as creator and modifier, adds the copy to the collection and storage queue at once,
        /// and switches the form to edit that copy.
        /// </summary>
        public Shipping Copy(Shipping original)
        {
            Shipping shippingCopy = null;
            if (original != null)
            {
                shippingCopy = new Shipping();
                // The copy is passed by ref, so the Copy method on Shipping may replace the
                // instance; the stamps below are applied to whatever object comes back.
                original.Copy(ref shippingCopy);
                shippingCopy.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                shippingCopy.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                shippingCopy.IsLoaded = true;
                shippingCopy.HasChanged = false;
                shippingCopy.IsStored = false;

                _dataCollection.ShippingCollection.Add(shippingCopy);
                _dataCollection.Storables.Enqueue(shippingCopy);

                _shipping = shippingCopy;
                _editMode = EditMode.Edit;

                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Shipping, original, shippingCopy);
            }

            return shippingCopy;
        }
        #endregion


        /// <summary>
        /// Both fields are checked so all problems are reported together, one translated message
        /// per line. A whitespace-only value passes, because only null or empty fails.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder sb = new StringBuilder();

            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            if (string.IsNullOrEmpty(this.TextBoxText.Text))
            {
                isValid = false;
                sb.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDescription"));
            }

            errorMessage = sb.ToString();
            return isValid;
        }


        #region Events
        #region Save
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    // _saved is set before Close, so Window_Closing sees Saved as true and skips
                    // the save question.
                    Close();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        /// <summary>
        /// Returns true only when validation passed and the shipping was written and queued. On
        /// failure it shows the collected errors and leaves the shipping untouched.
        /// </summary>
        private bool Save()
        {
            bool isOk = false;
            string errors = string.Empty;
            if (FormIsValid(ref errors))
            {
                _shipping.NameTranslated = this.TextBoxName.Text;
                _shipping.TextTranslated = this.TextBoxText.Text;
                _shipping.IsPickup = this.CheckBoxIsPickup.IsChecked.Value;
                _shipping.CheckMeansOfTransportInProcess = this.CheckBoxProcessTransportValidation.IsChecked.Value;
                // The as cast yields null when nothing is selected, so the shipping's
                // DefaultForType becomes null in that case.
                _shipping.DefaultForType = this.ComboBoxDefaultForType.SelectedItem as DefaultForType;

                if (_editMode == EditMode.Create)
                    _shipping.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                _shipping.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                if (_editMode == EditMode.Create) _dataCollection.ShippingCollection.Add(_shipping);
                // Queued on every successful save in both modes, so each apply queues the same
                // object again for storage.
                _dataCollection.Storables.Enqueue(_shipping);

                // The history entry is written after the values are copied, so it records the
                // saved state of the shipping.
                if (_editMode == EditMode.Create)
                    HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Shipping, _shipping);
                else
                    HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Shipping, _shipping);

                isOk = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errors, false);
            }

            return isOk;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Close raises Window_Closing, which may ask to save and may cancel the close.
                this.Close();
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion

        /// <summary>
        /// Same as the Save button but keeps the window open, so the user can continue editing
        /// after storing.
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
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped before Activate so that the dialog comes to the
                // front instead of the splash window.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    // Hands focus back to the owning window once the dialog is gone.
                    this.Owner.Activate();
                }
            }
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when saving is possible, the current user wants the question and
                // nothing has been saved yet. Yes saves and cancels the close if validation fails
                // so the errors can be fixed; No closes without saving; Cancel keeps the window
                // open.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !this.Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result == MessageBoxResult.Yes)
                    {
                        if (Save())
                            _saved = true;
                        else e.Cancel = true;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex) { ex.Log(); }
        }
        #endregion
    }
}
