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
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Eingabeformular des Storables <see cref="ServiceModelErrorSolution"/>
    /// </summary>
    public partial class ServiceModelErrorSolutionHandler : Window, IStorableHandlerUserControl<ServiceModelErrorSolution>
    {
        #region Properties

        private DataCollection _dataCollection;

        private ControlTranslator _controlTranslator;

        private bool _saved;
        public bool Saved
        {
            get { return _saved; }
        }

        private EditMode _editMode;
        public EditMode EditMode
        {
            get { return _editMode; }
        }

        /// <summary>
        /// Das im Formular bearbeitete Storable.
        /// </summary>
        public ServiceModelErrorSolution CurrentStorable { get; set; }
        #endregion



        #region Commands
        /// <summary>
        /// Der Command zum Speichern
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Der Command zum Abbrechen
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// Der Command zum Anwenden
        /// </summary>
        public RoutedCommand CommandApply = new RoutedCommand();

        /// <summary>
        /// Der Command zum Eingabeformular des neuen <see cref="ServiceModelType"/>
        /// </summary>
        public RoutedCommand CommandNewServiceModelType = new RoutedCommand();
        #endregion



        #region Constructor
        /// <summary>
        /// Der Constructor dient zum Erstellen eines neuen Datensatzes.
        /// </summary>
        public ServiceModelErrorSolutionHandler(DataCollection dataCollection)
        {
            // The storable must exist before Initialize runs, because InitializeTabDocuments reads
            // its Hashcode and passes it to the DocumentUserControl.
            this.CurrentStorable = new ServiceModelErrorSolution();

            // Initialize calls InitializeComponent, so no control may be touched before this line.
            this.Initialize(dataCollection);

            this._editMode = EditMode.New;

            // Setzt die Statusflags des neuen Storables.
            this.CurrentStorable.IsLoaded = true;
            this.CurrentStorable.HasChanged = false;
            this.CurrentStorable.IsStored = false;

            // A new record starts with Apply disabled. CanApply reads this flag, so the Ctrl+S
            // gesture is blocked as well.
            this.ApplyButton.IsEnabled = false;
        }


        /// <summary>
        /// Der Constructor dient zum Erstellen eines Eingabeformulars für ein bereits erstelltes Storable.
        /// </summary>
        public ServiceModelErrorSolutionHandler(DataCollection dataCollection, ServiceModelErrorSolution ServiceModelErrorSolution)
        {
            // The storable is assigned before Initialize for the same reason as in the other
            // constructor: the documents module is built from it.
            this.CurrentStorable = ServiceModelErrorSolution;

            this.Initialize(dataCollection);

            this._editMode = EditMode.Edit;

            // This runs after Initialize so the ComboBox already has its ItemsSource. The type is
            // only preselected if that list holds a matching item.
            this.AugmentForm(ServiceModelErrorSolution);
            // Hands the documents that InitializeTabDocuments loaded for this storable to the
            // documents control.
            this.AugmentFormDocuments(ServiceModelErrorSolution);
        }
        #endregion



        #region Methods

        /// <summary>
        /// Weist einem Formular aus einem gegebenen Storable die Werte zu.
        /// </summary>
        public void AugmentForm(ServiceModelErrorSolution ServiceModelErrorSolution)
        {
            // Reads from CurrentStorable, not from the parameter. Both constructors set
            // CurrentStorable before this is called.
            this.ComboBoxServiceModelType.SelectedItem = this.CurrentStorable.ServiceModelType;
            this.TextBoxErrorShortDescription.Text = CurrentStorable.ErrorShortDescription;
            this.RtfTextBlockErrorLongDescription.SetRtfText(CurrentStorable.ErrorLongDescriptionFormatted);
            this.RtfTextBlockSolution.SetRtfText(CurrentStorable.SolutionFormatted);
        }


        /// <summary>
        /// Bindet alle Commands an entsprechende Steuerelemente.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Speichern
            CommandBinding CommandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click,
                delegate (object s, CanExecuteRoutedEventArgs e) { e.CanExecute = !this.IsReadOnly; });
            this.CommandBindings.Add(CommandBindingSave);
            this.ButtonSave.Command = this.CommandSave;

            // Abbrechen
            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(CommandBindingCancel);
            this.ButtonCancel.Command = this.CommandCancel;

            // Anwenden
            CommandBinding CommandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(CommandBindingApply);
            this.ApplyButton.Command = this.CommandApply;

            // Neuen ServiceModelType anlegen
            CommandBinding CommandBindingNewServiceModelType = new CommandBinding(CommandNewServiceModelType, CommandNewServiceModelType_Executed,
                delegate (object s, CanExecuteRoutedEventArgs e) { e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "SERVICEMODELTYPE", "CREATE"); });
            this.CommandBindings.Add(CommandBindingNewServiceModelType);
            this.ImageNewServiceModelType.Command = this.CommandNewServiceModelType;


            // Tastatur-Shortcuts festlegen
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
        }


        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply may only execute while ApplyButton is enabled. The constructor for new records
            // and EnableReadOnlyForm set that state.
            e.CanExecute = this.ApplyButton.IsEnabled;
        }


        /// <summary>
        /// Initialisiert das Formular und übernimmt den Datenkontext.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            this.InitializeComponent();

            this._dataCollection = dataCollection;

            // Setzt den aktuell verwendeten Kulturcode für die Übersetzung in der Applikation.
            CultureControls.InitializeCulture(dataCollection);

            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            this.RtfTextBlockErrorLongDescription.Initialize(this._dataCollection);
            this.RtfTextBlockSolution.Initialize(this._dataCollection);

            // Fülle ComboBoxServiceModelType
            this.ComboBoxServiceModelType.ItemsSource = dataCollection.ServiceModelTypes.ToList();

            // Dokumente initialisieren
            this.InitializeTabDocuments();

            // Steuerelementen Übersetzungen zuweisen.
            this.TranslateControls();

            // Bindet alle Commands an entsprechende Steuerelemente.
            this.HandleCommandBindings();
        }



        #region Read-Only-Modus
        /// <summary>   
        /// Intern verwendet, um den <see cref="IStorableHandlerUserControl"/> in den ReadOnly-Modus zu schalten.
        /// </summary>
        public bool IsReadOnly { get; private set; }


        #region Für Suchergebnis

        /// <summary>        
        /// Für Suchergebnis: Dieser Tabitem wird geöffnet        
        /// </summary>        
        public object TabToOpen { get; set; }
        
        /// <summary>        
        /// Für Suchergebnis: Dieses Objekt wird ausgewählt        
        /// </summary>        
        public object ObjectToSelect { get; set; }

        #endregion


        /// <summary>   
        /// Dient zum Umschalten des Formulars in den ReadOnly-Modus, welcher aus anderen gestarteten Oberflächen aufgerufen werden kann.
        /// </summary>
        /// <param name="isReadOnly">
        /// Wenn true, wird das Formular auf ReadOnly geschaltet, wenn false, wird der Nur-Lesen-Modus aufgehoben.
        /// </param>
        /// <param name="readOnlyMessage">
        /// Diese Meldung wird angezeigt, wenn isReadOnly auf true geschaltet wird.
        /// </param>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this.IsReadOnly = isReadOnly;

            // The notice shows only in read-only mode and only with a non-empty message. In every
            // other case it is hidden, so switching back to editable also removes an earlier
            // notice.
            if (isReadOnly && !String.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }

            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxErrorShortDescription.IsReadOnly = isReadOnly;
            this.RtfTextBlockErrorLongDescription.IsReadOnly = isReadOnly;
            this.RtfTextBlockSolution.IsReadOnly = isReadOnly;

            // Deaktiviert die Speichern-Buttons.
            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }
        #endregion


        #region Übersetzungen

        /// <summary>
        /// Übersetzungen aller Steuerelemente.
        /// </summary>
        private void TranslateControls()
        {
            this._controlTranslator.TranslateWindow(this, "TitleServiceModelErrorSolutionHandler");
            this._controlTranslator.TranslateLabel(this.LabelServiceModelType, "FormServiceModelType");
            this._controlTranslator.TranslateLabel(this.LabelErrorShortDescription, "FormErrorShortDescription");
            this._controlTranslator.TranslateLabel(this.LabelErrorLongDescription, "FormErrorLongDescription");
            this._controlTranslator.TranslateLabel(this.LabelSolution, "FormSolution");
            

            this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");

            this._controlTranslator.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            this._controlTranslator.TranslateTabItem(this.TabItemDocuments, "TabItemDocuments");
        }
        #endregion


        #region Validation

        /// <summary>
        /// Prüft die Pflichtfelder.
        /// </summary>
        public bool Validate()
        {
            string errorMessage = string.Empty;
            // Only the result is used here. The collected message is discarded and no popup is
            // shown.
            return this.FormIsValid(ref errorMessage);
        }


        /// <summary>
        /// Validiert das Gesamtformular und gibt im Fehlerfall eine Fehlermeldung für die Gesamtheit zurück.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;
            var sb = new StringBuilder();

            // Pflichtfeld ShortDescription
            if (string.IsNullOrEmpty(this.TextBoxErrorShortDescription.Text))
            {
                formIsValid = false;
                sb.AppendLine(this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidShortDescription"));
            }

            // The message holds one line per failed check, or is empty when every check passes.
            errorMessage = sb.ToString();
            return formIsValid;
        }
        #endregion


        #region Eventhandling

        /// <summary>
        /// Event-Methode für den OK Button.
        /// Speichert den Datensatz und schließt das Formular.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    // Saved is set before Close so that Window_Closing finds it true and skips the
                    // save question.
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }


        /// <summary>
        /// Speichern der Daten in verbundene Datenquelle
        /// </summary>
        public bool Save()
        {
            bool saved = false;
            string errorMessage = string.Empty;
            var formIsValid = this.FormIsValid(ref errorMessage);

            if (formIsValid)
            {
                // ServiceModelProperties vom Formular holen
                this.CurrentStorable.ServiceModelType = (ServiceModelType)this.ComboBoxServiceModelType.SelectedItem;
                this.CurrentStorable.ErrorShortDescription = this.TextBoxErrorShortDescription.Text;
                // Each long text is stored twice: as RTF, which AugmentForm loads back into the
                // editors, and as plain text alongside it.
                this.CurrentStorable.ErrorLongDescriptionFormatted = this.RtfTextBlockErrorLongDescription.GetRtfText();
                this.CurrentStorable.ErrorLongDescription = this.RtfTextBlockErrorLongDescription.GetPlainText();
                this.CurrentStorable.SolutionFormatted = this.RtfTextBlockSolution.GetRtfText();
                this.CurrentStorable.Solution = this.RtfTextBlockSolution.GetPlainText();

                // CurrentStorable updaten
                if (this._editMode == EditMode.New)
                {
                    this.CurrentStorable.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                }

                this.CurrentStorable.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;

                // Eingebunde Dokumente speichern
                if (!this.SaveDocuments(this.CurrentStorable))
                {
                    return false;
                }

                // Entscheidet, ob der DataCollection der CurrentStorable hinzugefügt wird, oder es nur markiert wird, dass das CurrentStorable geändert wurde.
                if (this._editMode == EditMode.New)
                {
                    this._dataCollection.ServiceModelErrorSolutions.Add(this.CurrentStorable);
                }

                else
                {
                    CurrentStorable.HasChanged = true;
                }

                // Übergibt den CurrentStorable zur Speicherung
                StoringProcessor.HandleStorable(this.CurrentStorable);

                saved = true; 
            }

            else
            {
                // Nothing is written to the storable when validation fails, and the form stays
                // open.
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
            }

            return saved;
        }


        /// <summary>
        /// Schließen des Formulars
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }


        /// <summary>
        /// Event-Methode zum Anwenden der Daten ohne das Formular zu schließen.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    // After Apply, Saved stays true. Closing later asks no save question, even if
                    // the fields were edited again after applying.
                    this._saved = true;
                }
            }
            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }


        /// <summary>
        /// Öffnet das Formular zum Erstellen einen neuen <see cref="ServiceModelType"/>
        /// </summary>
        private void CommandNewServiceModelType_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                ServiceModelTypeHandler ServiceModelTypeHandler = new ServiceModelTypeHandler(this._dataCollection);
                ServiceModelTypeHandler.Owner = this;
                ServiceModelTypeHandler.ShowDialog();
                if (ServiceModelTypeHandler.Saved == true)
                {
                    // The list is rebuilt from the collection so it contains the type that was
                    // just created. It is then selected only if the rebuilt list holds that exact
                    // item.
                    this.ComboBoxServiceModelType.ItemsSource = this._dataCollection.ServiceModelTypes.ToList();
                    this.ComboBoxServiceModelType.Items.Refresh();
                    if (ComboBoxServiceModelType.Items.Contains(ServiceModelTypeHandler.CurrentStorable))
                    {
                        ComboBoxServiceModelType.SelectedItem = ServiceModelTypeHandler.CurrentStorable;
                    }
                }
            }

            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }


        /// <summary>
        /// Schließt den SplashScreen und aktiviert das Formular.
        /// Wird ausgelöst, wenn das Formular geladen wurde.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes the splash screen once the window is loaded. Activate brings the form to
                // the front after the splash screen is gone.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }


        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Wenn der Parent des Formulars ein Fenster ist, wird der Focus auf das Fenster gesetzt.
                this.Owner?.Activate();
            }
            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }


        /// <summary>
        /// Event-Methode zum Schließen des Eingabeformulars
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Startet diesen Abschnitt nur wenn sich das Formular im Erstellungs- oder Bearbeitungsmodus befindet.
                if (this.ButtonSave.IsEnabled)
                {
                    // The question depends on a user setting. When it is off, unsaved input is
                    // dropped on closing without asking.
                    if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                    {
                        if (!this.Saved)
                        {
                            MessageBoxResult Result = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration,
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                            // Beim Klick auf Ja soll gespeichert und das Formular geschlossen werden
                            if (Result == MessageBoxResult.Yes)
                            {
                                // Yes saves first. If validation fails, the close is cancelled so
                                // the input is kept and the error can be fixed. No closes without
                                // saving.
                                if (this.Save())
                                {
                                    this._saved = true;
                                }

                                else
                                {
                                    e.Cancel = true;
                                }
                            }

                            // Beim Klick auf Cancel soll nur der Vorgang abgebrochen werden, die Datei nicht gespeichert und das Formular nicht geschlossen werden.
                            else if (Result == MessageBoxResult.Cancel)
                            {
                                // Cancel keeps the form open and saves nothing.
                                e.Cancel = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log(this.CurrentStorable);
            }
        }
        #endregion


        #region TabDocument
        /// <summary>
        /// Initialisiert das Dokumentsmodul.
        /// </summary>
        private void InitializeTabDocuments()
        {
            // Lädt alle verbundenen Dokumente.
            this.CurrentStorable.Documents = Document.LoadDocuments(this._dataCollection.Configuration, this._dataCollection.Client, this.CurrentStorable.Hashcode, OwnerType.ServiceModelErrorSolution);

            // Lädt die Liste der einzufügenden Dokumente in das Modul.
            this.DocumentUserControl.Initialize(_dataCollection, this, 
                OwnerType.ServiceModelErrorSolution, this.CurrentStorable);
        }


        /// <summary>
        /// Setzt die Documents in das Formular.
        /// </summary>
        private void AugmentFormDocuments(ServiceModelErrorSolution serviceModelErrorSolution)
        {
            // Replaces the control's document list with the storable's list, which was loaded in
            // InitializeTabDocuments.
            this.DocumentUserControl.Documents = serviceModelErrorSolution.Documents;
        }


        /// <summary>
        /// Überprüft die korrekte Eingabe des Dokumente-Reiters.
        /// </summary>
        /// <param name="errorMessage">Eine Fehlermeldung als ByRef-Variable.</param>
        /// <returns>True, wenn alle Eingaben korrekt sind, False wenn eine Eingabe fehlerhaft ist.</returns>
        private bool TabDocumentsIsValid(ref string errorMessage)
        {
            return this.DocumentUserControl.IsValid(ref errorMessage);
        }


        /// <summary>
        /// Überträgt die Eingaben der Tabdocuments in das beschreibbare Storable <see cref="ServiceModelErrorSolution"/>
        /// </summary>
        private bool SaveDocuments(ServiceModelErrorSolution serviceModelErrorSolution)
        {
            string errorMessage = string.Empty;
            bool formIsValid = this.TabDocumentsIsValid(ref errorMessage);
            if (formIsValid)
            {
                // Speichert hochzuladende Documents.
                this.DocumentUserControl.Save();

                // Übernimmt die Documents aus dem DocumentUserControl 
                serviceModelErrorSolution.Documents = this.DocumentUserControl.Documents;

                // Übernimmt die RemovedDocuments aus dem DocumentUserControl.
                serviceModelErrorSolution.RemovedDocuments = DocumentUserControl.RemovedDocuments;

                return formIsValid;
            }

            else
            {
                // Wechselt in den Tab DocumentsTab.
                this.TabControl.SelectedItem = this.TabItemDocuments;
                PopupControls.ShowValidationErrorPopup(this, this._dataCollection, errorMessage);
                // On this path the storable's Documents and RemovedDocuments are left as they
                // were.
                return formIsValid;
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion

        #endregion
    }
}
