using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für TradeHandler.xaml
    /// </summary>
    public partial class TradeHandler : Window, IStorableHandlerUserControl<Trade>
    {
        #region Felder

        /// <summary>
        /// Aktuelle Datenverknüfungen
        /// </summary>
        DataCollection _dataCollection;

        /// <summary>
        /// Bearbeitungsmodus
        /// </summary>
        private EditMode _editMode;

        /// <summary>
        /// Steuerung der Bezeichnungen
        /// </summary>
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Gibt an, ob Übernehmen ausgeführt werden darf.
        /// </summary>
        private bool _canApply = true;

        #endregion Felder

        #region Funktionen

        /// <summary>
        /// This always returns true. The real input check used by Save and Apply is IsValid.
        /// </summary>
        public bool Validate()
        {
            return true;
        }
        #endregion Funktionen

        #region Properties

        /// <summary>
        /// Aktuelles Gewerk
        /// </summary>
        public Trade CurrentStorable { get; set; }

        private bool _saved = false;
        /// <summary>
        /// Gibt an, ob gespeichert wurde.
        /// </summary>
        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        #endregion Properties

        #region Commands/Routing

        /// <summary>
        /// Aufruf Speicherung.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        /// <summary>
        /// Aufruf Verwerfung.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        /// <summary>
        /// Funktion zum zwischenzeitlichem Speichern des aktuellen Gewerks.
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        #endregion Commands/Routing

        #region Konstruktor
        /// <summary>
        /// Erstellung eines neuen Gewerks
        /// </summary>
        /// <param name="dataCollection">Übergabe der aktuell benutzten Datenverknüpfungen</param>
        public TradeHandler(DataCollection dataCollection)
        {
            // The shared setup runs first so the controls exist before the mode-specific code
            // below uses them.
            Initialize(dataCollection);

            //Erstellung eines neuen Gewerks
            CurrentStorable = new Trade();
            _editMode = EditMode.New;

            // A new trade starts with Apply disabled. CanApply mirrors this state, so Ctrl+S does
            // nothing until the button is enabled, for example through EnableReadOnlyForm(false).
            _canApply = false;
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Bearbeitung eines Gewerks.
        /// </summary>
        /// <param name="dataCollection">Übergabe der aktuell benutzten Datenverknüpfungen</param>
        /// <param name="selected">Das aktuell ausgewählte Gewerk</param>
        public TradeHandler(DataCollection dataCollection, Trade selected)
        {
            // The edit constructor never creates a new Trade. CurrentStorable is whatever
            // AugmentForm receives, and a null selection leaves it null, in which case Save would
            // fail when it reads the name field.
            Initialize(dataCollection);

            _editMode = EditMode.Edit;

            AugmentForm(selected);
        }
        #endregion Konstruktor

        #region Methoden

        /// <summary>
        /// Handhabt Tastenkürzel durch das Hinzufügen zu einem Sammelcontainer
        /// </summary>
        public void HandleCommandBindings()
        {
            //Aufruf des Speicher-Events mit dem pre-Event für das validieren
            CommandBinding cbSave = new CommandBinding(
                CommandSave,
                ButtonSave_Click, CanSave);
            this.CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(
                CommandCancel,
                ButtonCancel_Click);
            this.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding applyAll = new CommandBinding(
                CommandApply,
                this.CommandApply_Executed, CanApply);
            this.CommandBindings.Add(applyAll);
            ApplyButton.Command = CommandApply;

            // Hinzufügen der KeyGestures
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command's availability is tied to the form's apply state, so read-only mode
            // and new-trade mode block the shortcut as well as the click.
            e.CanExecute = _canApply;
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        /// <summary>
        /// Allgemeine Initialisierung der Eingabemaske
        /// </summary>
        /// <param name="dataCollection">Übergabe der aktuell benutzten Datenverknüpfungen</param>
        private void Initialize(DataCollection dataCollection)
        {
            // Initialisiert die UI-Komponenten
            this.InitializeComponent();

            _dataCollection = dataCollection;

            //Initialisiere den Controlübersetzer
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Übersetzung der Oberfläche
            TranslateControls();

            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        public object TabToOpen { get; set; }

        public object ObjectToSelect { get; set; }

        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            // The notice is shown only when the form is read-only and a message is given; in every
            // other case it is hidden.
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

            // Disabling Save here also suppresses the unsaved-changes question in Window_Closing,
            // because that check requires ButtonSave.IsEnabled.
            ButtonSave.IsEnabled = !isReadOnly;
            _canApply = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Methode zum Übersetzen der Bezeichnungen
        /// </summary>
        private void TranslateControls()
        {
            //Übersetzt den den Titel des Fensters
            this.Title = _controlTranslator.TranslateCode("TitleTradeHandler");

            //Übersetzt die Bezeichnungen der Controls
            _controlTranslator.TranslateLabel(this.LabelName, "FormName", null);
            _controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Ergänzt das Formular um bestehende Gewerkinformationen
        /// </summary>
        /// <param name="trade">Typ Gewerk der ergänzt werden soll.</param>
        public void AugmentForm(Trade trade)
        {
            CurrentStorable = trade;

            if (trade != null)
            {
                TextBoxName.Text = trade.Name;
            }
        }

        /// <summary>
        /// Prüft die Eingaben auf ungültige Werte 
        /// </summary>
        /// <param name="errorMessage">Wenn nicht Gültig ist die ertsehende Fehlermeldung hinterlegt</param>
        /// <returns>Gültigkeit</returns>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            System.Text.StringBuilder errorMessageBuilder = new System.Text.StringBuilder();

            //Prüft ob der Name gefüllt ist
            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
                isValid = false;
            }

            //Gibt die gefundenen Fehler aus
            errorMessage = errorMessageBuilder.ToString();

            return isValid;
        }

        /// <summary>
        /// Methode um Gewerke mit der Datenbank zu synchronisieren
        /// </summary>
        public bool Save()
        {
            //Übernahme der Änderungen im Gewerk
            AugmentTradeByForm(CurrentStorable);
            // The mode decides whether the trade is added to the collection and which history
            // entry gets written. A trade created in New mode switches to Edit mode, so a second
            // Apply only updates it.
            if (_editMode == EditMode.New)
            {
                Save(CurrentStorable);
                HistoryHandlerController.CreateHistoryCreated(_dataCollection, HistoryParticipatorType.Trade, CurrentStorable);
                _editMode = EditMode.Edit;
            }
            else if (_editMode == EditMode.Edit)
            {
                Save(CurrentStorable, true);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Trade, CurrentStorable);
            }
            return true;
        }

        /// <summary>
        /// Speichert das Gewerk.
        /// </summary>
        /// <param name="TradeToSave">Gewerk.</param>
        /// <param name="isUpdated">Bool zur Prrüfung ob aktualisiert wird.</param>
        private void Save(Trade TradeToSave, bool isUpdated = false)
        {
            if (isUpdated)
            {
                // An existing trade is only flagged as changed. It is not added to
                // _dataCollection.Trades a second time.
                TradeToSave.HasChanged = true;
            }
            else
            {
                // A new trade is marked as not yet stored and added to the shared collection
                // before StoringProcessor runs.
                TradeToSave.IsStored = false; //NICHT gespeichert
                _dataCollection.Trades.Add(TradeToSave);
            }

            TradeToSave.IsLoaded = true;
            StoringProcessor.HandleStorable(TradeToSave);
        }

        /// <summary>
        /// Funktion zum übernehmen der Änderungen des Formulares.
        /// </summary>
        /// <param name="TradeToAugment">Gewerk.</param>
        private void AugmentTradeByForm(Trade TradeToAugment)
        {
            TradeToAugment.Name = TextBoxName.Text;

            if (_editMode == EditMode.New)
            {
                // The creator is recorded only for new trades; edits overwrite only the
                // last-modified user.
                TradeToAugment.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            TradeToAugment.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
        }

        #endregion Methoden

        #region Controlevents

        /// <summary>
        /// Prüft Gültigkeit und Speichert das aktuelle Gewerk.
        /// </summary>
        /// <param name="sender">Der Sender des Ereignisses</param>
        /// <param name="e">Die Ereignisargumente</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //Prüft Eingaben und Gültigkeit
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Saved is set only after Save() returns, so a failed save leaves it false and
                    // the closing dialog will ask again.
                    _saved = true;
                    // Closing here fires Window_Closing, but Saved is already true at that point,
                    // so no save question appears.
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Verlassen dieser Eingabemaske ohne das Anlegen eines Gewerkes.
        /// </summary>
        /// <param name="sender">Der Sender des Ereignisses</param>
        /// <param name="e">Die Ereignisargumente</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        /// <summary>
        /// Angabe der Änderungen am Gewerk.
        /// </summary>
        /// <param name="sender">Der Sender des Ereignisses.</param>
        /// <param name="e">Eregnisargumente</param>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                //Prüft Eingaben und Gültigkeit
                string errorMessage = null;
                if (IsValid(ref errorMessage))
                {
                    Save();
                    // Apply keeps the window open. Setting Saved stops the closing question from
                    // appearing later, even if the text is edited again afterwards.
                    _saved = true;
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception ex)
            {
                ex.Log(CurrentStorable);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                this.Activate(); // Fokussiert das Fenster.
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
                {
                    this.Owner.Activate();
                }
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
                //Prüfung ob der Speicherbare Button Aktiv ist und vom aktuellen User der Dialog für das Verlassen ohne Speichern sichtbar gemacht werden soll.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult yesNoCancelResult = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (yesNoCancelResult == MessageBoxResult.Yes)
                    {
                        //Prüft Eingaben und Gültigkeit
                        string errorMessage = null;
                        if (IsValid(ref errorMessage))
                        {
                            // Answering "Yes" saves and lets the close go ahead. If the input is
                            // invalid, the close is cancelled so the user can correct it; "No"
                            // closes without saving.
                            Save();
                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (yesNoCancelResult == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // If saving throws here, the exception is logged and e.Cancel stays unset, so the
                // window still closes.
                ex.Log(CurrentStorable);
            }
        }
        #endregion Controlevents
    }
}
