using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ServiceModelTypeHandler.xaml
    /// </summary>
    public partial class ServiceModelTypeHandler : Window, IStorableHandlerUserControl<ServiceModelType>
    {
        #region Fields

        private DataCollection _dataCollection;
        private bool _saved;
        private EditMode _editMode;
        private ServiceModelType _ServiceModelType;
        private ControlTranslator _controlTranslator;
        private List<SelectionHelper<County>> _selectionHelper;

        #endregion

        #region Properties

        public bool Saved { get { return _saved; } }

        public EditMode EditMode { get { return _editMode; } }

        public ServiceModelType CurrentStorable
        {
            get
            {
                return _ServiceModelType;
            }
        }

        #endregion

        #region Commands

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();

        #endregion

        #region Constructors

        public ServiceModelTypeHandler(DataCollection dataCollection)
        {
            //Get stored data and settings
            Initialize(dataCollection);

            //Variablen initialisieren
            _editMode = EditMode.New;
            // A new type starts as loaded, unchanged and not yet stored. It only enters the
            // collection on a successful Save.
            _ServiceModelType = new ServiceModelType();
            _ServiceModelType.IsLoaded = true;
            _ServiceModelType.HasChanged = false;
            _ServiceModelType.IsStored = false;
            // Apply stays disabled for a new type because edit mode remains New after saving. A
            // second Save from an open window would add the same object to ServiceModelTypes
            // again. Only Save (which closes the window) is offered here.
            ApplyButton.IsEnabled = false;
        }

        public ServiceModelTypeHandler(DataCollection dataCollection, ServiceModelType ServiceModelType)
        {
            //Get stored data and settings
            Initialize(dataCollection);

            //Variablen initialisieren
            _editMode = EditMode.Edit;
            _ServiceModelType = ServiceModelType;

            //Formular mit Daten füllen
            AugmentForm(ServiceModelType);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Formular mit Daten füllen
        /// </summary>
        /// <param name="ServiceModelType"></param>
        public void AugmentForm(ServiceModelType ServiceModelType)
        {
            //Name
            TextBoxName.Text = _ServiceModelType.Name;
        }

        public void HandleCommandBindings()
        {
            //Save
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;
            //Cancel
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;
            //Apply
            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            //Shortcuts
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // The Apply command follows the button's enabled state. This means Ctrl+S is blocked
            // whenever Apply is disabled, for new types as well as in read-only mode.
            e.CanExecute = ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Initialisieren des Formulars nach Klasseninitialisierung
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            // This must run first, because every later step uses the named controls created by the
            // XAML.
            InitializeComponent();

            //Collect data
            _dataCollection = dataCollection;

            //Labels der Steuerelemente, sowie Exception-Textdateien übersetzen
            CultureControls.InitializeCulture(dataCollection);

            // The translator is needed by TranslateControls, so it must be assigned before that
            // call.
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            //Labels der Steuerelemente übersetzen
            TranslateControls();

            //Befehlsbindungen für das gesamte Formular setzen
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// These are set by callers and not read by this dialog.
        /// </summary>
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Deaktiviert alle Elemente auf dem Formular, falls die Option IsReadOnly aktiviert ist, und bietet die Möglichkeit eine Informationsmeldung anzuzeigen.
        /// </summary>
        /// <param name="isReadOnly">Soll das Formular nur lesend sein.</param>
        /// <param name="readOnlyMessage">Eine Information darzu warum das Formular nicht bearbeitet werden kann.</param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice appears only in read-only mode with a non-empty message. In every other
            // case it is hidden, including when read-only is switched off again.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Hidden;

            // Disable form
            TextBoxName.IsReadOnly = isReadOnly;
            // Disabling Save also removes the close-time save question, which checks this button's
            // state.
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly && _editMode != EditMode.New;
        }

        /// <summary>
        /// Labels der Steuerelemente übersetzen
        /// </summary>
        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleServiceModelTypeHandler");

            _controlTranslator.TranslateLabel(LabelName, "FormName");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        public bool Validate()
        {
            string errorMessage = string.Empty;
            // The error text is discarded here. Callers only learn whether the form is valid, and
            // no popup is shown.
            return FormIsValid(ref errorMessage);
        }

        /// <summary>
        /// Fehlertextprüfung
        /// Name
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder builder = new StringBuilder();

            //Check Name
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                builder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            errorMessage = builder.ToString();
            return isValid;
        }

        /// <summary>
        /// EventHandler Save-Button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // This must be set before Close so that Window_Closing does not ask the save
                    // question for data that was just stored.
                    _saved = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                // Any exception during saving is logged and the window stays open.
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Speichert den Typ.
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool saved = false;

            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                _ServiceModelType.Name = TextBoxName.Text;
                

                //Ersteller einsetzen
                if (_editMode == EditMode.New)
                    _ServiceModelType.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;

                //Letzter Bearbeiter
                _ServiceModelType.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                //Liste, sofern neu
                if (_editMode == EditMode.New)
                    _dataCollection.ServiceModelTypes.Add(_ServiceModelType);
                else
                    _ServiceModelType.HasChanged = true;

                //Form Berichtsdaten auslesen und Daten speichern
                StoringProcessor.HandleStorable(_ServiceModelType);

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
            }

            return saved;
        }

        /// <summary>
        /// Nicht speichern, Formular schließen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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
        /// Änderungen anwenden, ohne das Formular zu schließen.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // This marks the dialog as saved without closing it. A later close then skips
                    // the question, even if the name was edited again after applying.
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Einzelne Elemente zuweisen, nachdem das Formular geladen wurde. Z. B. Splashscreen beenden.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // The splash screen is stopped once the dialog is shown, so it does not cover the
                // dialog.
                SplashScreenFactory.StopSplashScreen();
#pragma warning restore CS0618 // Type or member is obsolete

                //In den Vordergrund rücken
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Einzelne Elemente zuweisen, nachdem das Formular geschlossen wurde. Z. B. Besitzer wieder in den Vordergrund rücken.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                //Besitzer wieder in den Vordergrund rücken
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Fragen, ob die Änderungen gespeichert werden sollen, wenn das Formular geschlossen wird.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                //Fragen, ob die Änderungen gespeichert werden sollen
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult questionResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    if (questionResult == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            // If validation fails, the close is cancelled so the user can correct
                            // the name. The validation popup has already been shown by Save.
                            e.Cancel = true;
                        }
                    }
                    else if (questionResult == MessageBoxResult.Cancel)
                    {
                        // Cancel keeps the window open. No leaves it to close without storing.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }
        #endregion
    }
}
