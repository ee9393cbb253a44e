using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for GenericObjectChooseHandler.xaml
    /// </summary>
    public abstract partial class GenericObjectChooseHandler : Window
    {
        #region Properties

        /// <summary>
        /// Set before Save() runs, so Saved already reads true inside a subclass's Save override
        /// and is reset to false if Save throws.
        /// </summary>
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

        /// <summary>
        /// Zugriff auf die lokal abgespeicherten Änderungen.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncLogDao;

        /// <summary>
        /// Auflistung der aktuellen Datenverknüpfungen.
        /// </summary>
        protected DataCollection _dataCollection;
        /// <summary>
        /// Aufruf Signalizer, der Controlsteuerung.
        /// </summary>
        private Dictionary<string, RoutedCommand> dictionary = new Dictionary<string, RoutedCommand>();
        /// <summary>
        /// Aufruf Speicherung.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        /// <summary>
        /// Aufruf Verwerfung.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        #endregion
        /// <summary>
        /// Called from the base constructor, before _syncLogDao is assigned and before the
        /// translations are applied. Overrides must not rely on subclass fields, because those have
        /// not been initialised yet at this point.
        /// </summary>
        public abstract void InitializeDataGrid();
        public abstract void Save();

        /// <summary>
        /// A null wildcard means no filter; SearchFilter, the Return key and ResetFilter pass null
        /// when the search box is empty.
        /// </summary>
        public abstract void Filter(Wildcard wildcard = null);

        /// <summary>
        /// Auswahl eines Objekts
        /// </summary>
        /// <param name="dataCollection">Übergabe der aktuell benutzten Datenverknüpfungen</param>
        public GenericObjectChooseHandler(DataCollection dataCollection)
        {
            // This must run first, because every later step touches the named controls that
            // InitializeComponent creates.
            InitializeComponent();

            _dataCollection = dataCollection;
            // The bindings are added before any control is shown, so Ctrl+S, Ctrl+Return and
            // Escape work from the first keystroke.
            HandleCommandBindings();

            // Anzeige des Datengitters
            InitializeDataGrid();

            //Initialisierung des DataAccessObjects
            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

            // TranslateControls reads _dataCollection through its field for the no-data label, so
            // the field has to be assigned before this call.
            TranslateControls(dataCollection);

            ResetButton.Button.Click += ResetFilter;
            SearchButton.Button.Click += SearchFilter;
            TextBoxFilterSearchMaterial.KeyUp += TextBoxFilterSearchMaterial_KeyUp_1;

            TextBoxFilterSearchMaterial.Focus();
        }
        /// <summary>
        /// This is set to true only while ResetFilter clears the search box. It keeps that
        /// programmatic change from also triggering a filter run through the KeyUp handler.
        /// </summary>
        private bool _lockFilter = false;

        /// <summary>
        /// Handhabt Tastenkürzel durch das Hinzufügen zu einem Sammelcontainer
        /// </summary>
        public void HandleCommandBindings()
        {
            //Aufruf des Speicher-Events mit dem pre-Event für das validieren
            CommandBinding cbSave = new CommandBinding(
                CommandSave,
                SaveButton_Click);
            // Both Ctrl+S and Ctrl+Return go to the same save command, so either key confirms the
            // current selection exactly like the save button does.
            this.CommandBindings.Add(cbSave);
            SaveButton.Command = CommandSave;

            CommandBinding cbCancel = new CommandBinding(
                CommandCancel,
                CancelButton_Click);
            this.CommandBindings.Add(cbCancel);
            CancelButton.Command = CommandCancel;

            // Hinzufügen der KeyGestures
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Methode zum Übersetzen der Bezeichnungen
        /// </summary>
        public void TranslateControls(DataWarehouse.DataCollection dataCollection)
        {
            // Initialisieren der Kultur
            Controller.CultureControls.InitializeCulture(dataCollection);

            // Initialisieren des Übersetzers
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            // Übersetzen des Fenstertitels
            translator.TranslateWindow(this, "ButtonChoose");

            translator.TranslateButton(NewButton, "ButtonNew");
            translator.TranslateButton(EditButton, "ButtonEdit");
            translator.TranslateButton(SaveButton, "ButtonSave");
            translator.TranslateButton(CancelButton, "ButtonCancel");

            //Setzen des Textes für die Filterung wenn keine Daten gefunden wurden
            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
        }

        #region Controlevents
        /// <summary>
        /// Übernahme der aktuellen Auswahl
        /// </summary>
        /// <param name="sender">Sender des Ereignisses</param>
        /// <param name="e">Ereignisargumente</param>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selected row, nothing is saved and the window stays open; the user only
                // sees a validation popup. This also covers a double-click on an empty part of the
                // grid.
                if (DataGrid.SelectedItem != null)
                {
                    _saved = true;
                    try
                    {
                        Save();
                    }
                    catch
                    {
                        _saved = false;
                        throw;
                    }
                    // Close is reached only after Save has returned without throwing. An exception
                    // inside Save is logged and leaves the window open, and Saved reads false
                    // then.
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(
                        this,
                        _dataCollection,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageChooseObject"),
                        false);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Verlassen dieser Eingabemaske ohne Auswahl.
        /// </summary>
        /// <param name="sender">Sender des Ereignisses</param>
        /// <param name="e">Eregnisargumente</param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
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

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click takes the same path as the save button, so a double-click on a row
            // confirms it and closes the dialog.
            SaveButton_Click(sender, e);
        }
        #endregion
        #region Controlevents


        /// <summary>
        /// Setzt die Filter für Suchtext zurück
        /// </summary>
        private void ResetFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                // The lock covers only the Text assignment, so the one explicit Filter(null) call
                // below is the only filter that runs on a reset.
                _lockFilter = true;
                this.TextBoxFilterSearchMaterial.Text = string.Empty;
                _lockFilter = false;

                Filter(null);
            }
            catch (Exception e) 
            {
                e.Log();
            }

        }

        /// <summary>
        /// Sucht im der vorhandenen Liste nach den enthaltenen Suchtext
        /// </summary>
        private void SearchFilter(object sender, RoutedEventArgs a)
        {
            try
            {
                //Setzen der Wildcard
                Wildcard wildcard = null;

                //Prüfen auf Eingaben der Suche
                if (!string.IsNullOrEmpty(this.TextBoxFilterSearchMaterial.Text))
                {
                    //Erstellung Wildcard
                    wildcard = new Wildcard(this.TextBoxFilterSearchMaterial.Text);
                }

                Filter(wildcard);
            }
            catch (Exception e)
            {
                e.Log();
            }

        }
        private void TextBoxFilterSearchMaterial_KeyUp_1(object sender, KeyEventArgs e)
        {
            try
            {
                if (!this._lockFilter)
                {
                    // Both sides of this test are Key.Return, so only Return starts a search here;
                    // other keys only edit the text.
                    if (e.Key == Key.Return || e.Key == Key.Return)
                    {
                        //Setzen der Wildcard
                        Wildcard wildcard = null;

                        //Prüfen auf Eingaben der Suche
                        if (!string.IsNullOrEmpty(this.TextBoxFilterSearchMaterial.Text))
                        {
                            //Erstellung Wildcard
                            wildcard = new Wildcard(this.TextBoxFilterSearchMaterial.Text);
                        }

                        Filter(wildcard);
                    }
                }
            }
            catch (Exception a)
            {
                a.Log();
            }

        }
        #endregion

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen stays up until this dialog has been loaded, and Activate
                // brings the dialog in front of it.
                SplashScreenFactory.StopSplashScreen();

                this.Activate();
            }
            catch (Exception a)
            {
                a.Log();
            }

        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus goes back to the owner window after closing, so the app does not lose
                // focus to another application. Without an owner there is nothing to activate.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception a)
            {
                a.Log();
            }

        }
    }
}
