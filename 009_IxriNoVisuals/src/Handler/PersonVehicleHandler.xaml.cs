/*
 * Shows a window for adding or editing one vehicle of a person: name, licence plate, maximum load
 * weight and maximum load volume. The first constructor starts a new PersonVehicle in add mode
 * with Apply disabled, and the second edits a given vehicle. Save copies the text boxes into
 * CurrentStorable, registers a new vehicle with the data collection and the person in add mode,
 * and passes it to StoringProcessor. The Save button, the Apply button and the closing prompt each
 * call Validate(ref) and then Save; only Apply leaves the window open.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PersonVehicleHandler.xaml
    /// </summary>
    public partial class PersonVehicleHandler : Window
    {
        #region Members

        private DataCollection _dataCollection;
        private Person _person;
        private PersonVehicle _currentStorable;
        /// <summary>
        /// Property over _currentStorable; AugmentForm assigns the field directly.
        /// </summary>
        public PersonVehicle CurrentStorable { get => _currentStorable; set => _currentStorable = value; }
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public bool Saved { get; set; }
        /// <summary>
        /// Read by the save command's CanExecute, so true blocks saving; EnableReadOnlyForm sets
        /// it.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Add from the first constructor, Edit from the second; Save branches on it.
        /// </summary>
        public EditMode EditMode { get; private set; }

        #endregion Members

        #region Constructors

        /// <summary>
        /// Initialize runs first, so bindings and translations exist before the form is filled.
        /// </summary>
        public PersonVehicleHandler(DataCollection dataCollection, Person person)
        {
            InitializeComponent();
            Initialize(dataCollection);

            EditMode = EditMode.Add;
            // Apply starts disabled in add mode, and CanApply reads this flag.
            ButtonApply.IsEnabled = false;
            _person = person;

            CurrentStorable = new PersonVehicle();
            // A fresh in-memory object: loaded, not yet stored, and unchanged until Save.
            CurrentStorable.IsLoaded = true;
            CurrentStorable.IsStored = false;
            CurrentStorable.HasChanged = false;

            CurrentStorable.Person = person;

            AugmentForm(CurrentStorable);
        }

        /// <summary>
        /// The given vehicle is edited in place; Save writes the text box values back into it.
        /// </summary>
        public PersonVehicleHandler(DataCollection dataCollection, Person person, PersonVehicle personVehicle)
        {
            InitializeComponent();
            Initialize(dataCollection);

            EditMode = EditMode.Edit;

            _person = person;
            AugmentForm(personVehicle);
        }

        #endregion Constructors

        #region Methods

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            // Both bounds span the whole decimal range, so any decimal value passes this range
            // check.
            ValidationController.EnableTextBoxValidationDecimal(TextBoxMaxLoadWeight, minValue: decimal.MinValue, maxValue: decimal.MaxValue);
            ValidationController.EnableTextBoxValidationDecimal(TextBoxMaxLoadVolume, minValue: decimal.MinValue, maxValue: decimal.MaxValue);

            HandleCommandBindings();
            HandleTranslation();
        }

        private void HandleTranslation()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            controlTranslator.TranslateWindow(this, "PersonVehicleHandler");

            controlTranslator.TranslateLabel(LabelName, "FormName");
            controlTranslator.TranslateLabel(LabelLicensePlate, "FormLicenceNumber");
            controlTranslator.TranslateLabel(LabelMaxLoadWeight, "FormMaxLoadWeight");
            controlTranslator.TranslateLabel(LabelMaxLoadVolume, "FormMaxLoadVolume");

            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(ButtonApply, "ButtonApply");
        }

        private void HandleCommandBindings()
        {
            // Save can execute only while IsReadOnly is false.
            CommandBinding CommandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed, (s, args) => args.CanExecute = !IsReadOnly);
            this.CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Apply's availability follows ButtonApply.IsEnabled, which the constructor and
            // EnableReadOnlyForm set.
            CommandBinding CommandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(CommandBindingApply);
            ButtonApply.Command = CommandApply;

            // Ctrl+S applies, Ctrl+Return saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ButtonApply.IsEnabled;
        }

        /// <summary>
        /// Stores and closes; Saved is set before Close, so Window_Closing does not prompt.
        /// </summary>
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                if (Validate(ref errorMessage))
                {
                    Save();
                    Saved = true;

                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch (Exception ex)
            {
                // The vehicle being edited is logged with the exception as context.
                ex.Log(CurrentStorable);
            }
        }

        private void CommandCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Stores like Save but keeps the window open.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                if (Validate(ref errorMessage))
                {
                    Save();
                    Saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Replaces the edited object and shows its values; the two decimal values are shown as
        /// text with ToString.
        /// </summary>
        public void AugmentForm(PersonVehicle storable)
        {
            _currentStorable = storable;

            TextBoxName.Text = _currentStorable.Name;
            TextBoxLicensePlate.Text = _currentStorable.LicensePlate;
            TextBoxMaxLoadVolume.Text = _currentStorable.MaxLoadVolume.ToString();
            TextBoxMaxLoadWeight.Text = _currentStorable.MaxLoadWeight.ToString();
        }

        /// <summary>
        /// Disables or enables Save and Apply together, and IsReadOnly also blocks the save command
        /// through its CanExecute.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            IsReadOnly = readOnly;

            ButtonSave.IsEnabled = !readOnly;
            ButtonApply.IsEnabled = !readOnly;
        }

        public bool Validate()
        {
            string errorMessage = string.Empty;

            return true;
        }

        /// <summary>
        /// Die Korrektheit der Eingabe wird überprüft.
        /// Bei einem Fehler wird der Fehlertext übergeben und false geliefert
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool Validate(ref string errorMessage)
        {
            return true;
        }

        /// <summary>
        /// Reads the form into CurrentStorable, stores it, sets Saved and returns true.
        /// </summary>
        public bool Save()
        {
            CurrentStorable.Name = TextBoxName.Text;
            CurrentStorable.LicensePlate = TextBoxLicensePlate.Text;
            // The text of the two decimal boxes is converted back with ToDecimal.
            CurrentStorable.MaxLoadVolume = TextBoxMaxLoadVolume.Text.ToDecimal();
            CurrentStorable.MaxLoadWeight = TextBoxMaxLoadWeight.Text.ToDecimal();

            // In edit mode only HasChanged is set; in add mode the vehicle is appended to the data
            // collection's PersonVehicles and to the person's SupplierVehicles before it is
            // stored.
            if (EditMode == EditMode.Edit)
            {
                CurrentStorable.HasChanged = true;
            }
            if (EditMode == EditMode.Add)
            {
                _dataCollection.PersonVehicles.Add(CurrentStorable);
                _person.SupplierVehicles.Add(_currentStorable);
            }
            StoringProcessor.HandleStorable(CurrentStorable);

            Saved = true;

            return true;
        }

        #endregion Methods

        #region WindowEvents

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Prompts only when Save is enabled, the current user of
                // DataCollection.CurrentInstance wants the question, and nothing has been saved
                // yet.
                if (ButtonSave.IsEnabled)
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                        if (!this.Saved)
                        {
                            MessageBoxResult messageBoxResult = PopupControls.YesNoCancelDialogue(this,
                                _dataCollection.Configuration,
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            // Yes validates and saves, No closes without saving, and Cancel keeps
                            // the window open.
                            if (messageBoxResult == MessageBoxResult.Yes)
                            {
                                string errorMessage = null;
                                if (Validate(ref errorMessage))
                                {
                                    // Cancel is set while saving and cleared only after Save
                                    // returns, so an exception from Save is logged and the window
                                    // stays open.
                                    e.Cancel = true;
                                    Save();
                                    Saved = true;
                                    e.Cancel = false;
                                }
                                else
                                {
                                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);

                                    // Invalid input shows the error and keeps the window open.
                                    e.Cancel = true;
                                }
                            }
                            else if (messageBoxResult == MessageBoxResult.Cancel)
                            {
                                e.Cancel = true;
                            }
                        }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        #endregion WindowEvents
    }
}
