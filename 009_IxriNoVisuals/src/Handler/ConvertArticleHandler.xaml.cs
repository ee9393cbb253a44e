/*
 * Shows a dialog for converting one article into another article type. The constructor first
 * builds the window: it creates the controls, translates them and binds the Save and Cancel
 * commands to buttons and keys. It then fills the form from the source summary, showing either a
 * serial picker or a storage-place picker. Saving validates the form, works out a quantity capped
 * by the chosen storage place, marks the dialog saved and closes it. Closing unsaved may ask
 * whether to save first, repeating the save steps or cancelling the close.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Text;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ConvertArticleHandler.xaml
    /// </summary>
    public partial class ConvertArticleHandler : Window
    {
        #region Variables

        /// <summary>
        /// Kept for the validation popup and the translated close question, both shown after
        /// construction.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Set to true only on a successful save path; Window_Closing reads it through Saved so a
        /// confirmed save does not trigger the save question.
        /// </summary>
        private bool _saved;

        /// <summary>
        /// Assigned in Initialize before TranslateControls runs, which depends on it.
        /// </summary>
        private ControlTranslator _controlTranslator;

        #region Commands

        /// <summary>
        /// Executed by ButtonSave, Ctrl+S and Ctrl+Return, all routed to ButtonSave_Click.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();

        /// <summary>
        /// Executed by ButtonCancel and Escape, routed to ButtonCancel_Click.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Read-only to callers, so only this window can mark the conversion as confirmed.
        /// </summary>
        public bool Saved
        {
            get
            {
                return _saved;
            }
        }

        public ArticleSummary ConvertedArticle
        {
            get;
            set;
        }

        /// <summary>
        /// Assigned by AugmentForm to the summary the form was filled from.
        /// </summary>
        public ArticleSummary SourceArticle
        {
            get;
            set;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters: Initialize calls InitializeComponent, which creates the named controls
        /// that AugmentForm writes into.
        /// </summary>
        public ConvertArticleHandler(DataCollection dataCollection, ArticleSummary summary)
        {
            Initialize(dataCollection);
            AugmentForm(summary);
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each command gets a binding on the window that points to its click handler. Assigning
        /// the button's Command sends button clicks through that same binding, so mouse and
        /// keyboard share one handler.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Speichern per SpeichernButton
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);

            CommandBindings.Add(commandBindingSave);

            ButtonSave.Command = CommandSave;

            // Abbrechen per AbrechenButton
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);

            CommandBindings.Add(commandBindingCancel);

            ButtonCancel.Command = CommandCancel;

            // Speichern per Tastenkombination
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            // Abbrechen per Escape
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Methods

        #region Initalization

        private void Initialize(DataCollection dataCollection)
        {
            // Must run first, since every later step touches controls declared in the XAML.
            InitializeComponent();

            _dataCollection = dataCollection;

            // Culture is set before the translator is obtained and the labels are translated.
            CultureControls.InitializeCulture(dataCollection);

            // Übersetzung der Elemente
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Needs _controlTranslator, so it must follow the assignment above.
            TranslateControls();

            // Zugriffstasten zuweisung
            HandleCommandBindings();
        }

        /// <summary>
        /// Nachbearbeitung der Oberfläche / Ausfüllen mit einem bestehenden Datensatz
        /// </summary>
        public void AugmentForm(ArticleSummary summary)
        {
            // Convert to

            this.ComboBoxTargetType.ItemsSource = summary.GetPossibleArticleTypesForConversion();
            // Refreshes the item list after ItemsSource has been replaced.
            this.ComboBoxTargetType.Items.Refresh();

            this.ComboBoxTargetType.SelectedIndex = 0;

            this.TextBoxArticle.Text = summary.ToString();

            this.SourceArticle = summary;

            // Serials take precedence: if the source has any, only the serial grid is shown and
            // the storage-place combo gets no items, leaving its SelectedItem null when saving.
            if ( summary.Serials != null && summary.Serials.Count > 0)
            {
                this.GridSellingSourceSerials.Visibility = Visibility.Visible;
                this.ComboBoxSerial.ItemsSource = summary.Serials;
                this.ComboBoxSerial.SelectedIndex = 0;
            }
            else if (summary.WarehouseStoragePlaces != null && summary.WarehouseStoragePlaces.Count > 0)
            {
                this.GridSellingSourceWarehouseStoragePlaces.Visibility = Visibility.Visible;
                // Offers only places that still hold stock; places with amounts 0, 3 and 5 give a
                // list of the 3 and the 5.
                this.ComboBoxWarehouseStoragePlace.ItemsSource = summary.WarehouseStoragePlaces.Where(wspa => wspa.Amount > 0).ToList();
                // Selecting the first entry raises ComboBoxWarehouseStoragePlace_SelectionChanged,
                // which sets the quantity maximum from that place.
                this.ComboBoxWarehouseStoragePlace.SelectedIndex = 0;
            }
        }


        #endregion

        public bool IsReadOnly
        {
            get;
            private set;
        }

        #endregion

        #region Methods Oberflächengestaltung

        /// <summary>
        /// Übersetzung der Elemente
        /// </summary>
        private void TranslateControls()
        {
            // Each second argument is a translation key looked up by the translator.
            _controlTranslator.TranslateWindow(this, "TitleConvertArticleHandler");

            _controlTranslator.TranslateLabel(LabelArticle, "FormArticle");
            _controlTranslator.TranslateLabel(LabelTargetType, "FormTargetType");
            _controlTranslator.TranslateLabel(LabelSerial, "FormSerial");
            _controlTranslator.TranslateLabel(LabelWarehouseStoragePlace, "FormWarehouseStoragePlace");
            _controlTranslator.TranslateLabel(LabelQuantity, "FormQuantity");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        #endregion

        #region Methoden Funktionalität

        /// <summary>
        /// Prüfung der Eingaben / Felderbefüllung
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            // Validation messages are gathered in errorSummary and handed back through the ref
            // parameter for the caller's error popup.
            bool formIsValid = true;
            StringBuilder errorSummary = new StringBuilder();

            errorMessage = errorSummary.ToString();

            return formIsValid;
        }

        #endregion

        #region EventHandler

        /// <summary>
        /// Speichern der Eingaben
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string formError = string.Empty;

                // On invalid input the window stays open and the collected message is shown
                // instead.
                if (FormIsValid(ref formError)) 
                { 
                    // Menge
                    decimal amount = 1m;

                    // Artikelart
                    ArticleType targetType = (ArticleType)ComboBoxTargetType.SelectedItem;


                    // Lagerort
                    WarehouseStoragePlaceArticle warehouseStoragePlaceSelected = (WarehouseStoragePlaceArticle)ComboBoxWarehouseStoragePlace.SelectedItem;

                    // Only a RENTAL target takes its quantity from the numeric field; any other
                    // target type converts a single unit.
                    if (targetType.Value == "RENTAL") 
                    {
                        amount = NumericUpDownQuantity.Value;
                    }

                    // Caps the quantity at the stock of the chosen place; a quantity of 7 with a
                    // place holding 5 becomes 5. The null check covers the serial case, where no
                    // storage place is selected.
                    if (warehouseStoragePlaceSelected != null && amount > warehouseStoragePlaceSelected.Amount)
                    {
                        amount = warehouseStoragePlaceSelected.Amount;
                    }

                    // Set before Close so that Window_Closing sees Saved as true and skips the
                    // save question.
                    _saved = true;
                    Close();
                }
                else // Eingabefehler
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, formError);
                }
            }
            catch (Exception error)
            {
                // An exception is logged, and the window stays open because Close is never
                // reached.
                error.Log(null);
            }
        }

        /// <summary>
        /// Abbrechen und Fenster schließen
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception error)
            {
                error.Log(null);
            }
        }

        #endregion

        #region EventHandler für XAML-Elemente

        // Zielartikelart Auswahlwechsel
        private void ComboBoxTargetType_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        // Lagerort Auswahlwechsel
        private void ComboBoxWarehouseStoragePlace_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Truncates the place's decimal amount to int, so 4.75 allows at most 4. With no
                // selection the cast gives null, and the resulting exception is caught and logged.
                NumericUpDownQuantity.MaxValue = (int)(ComboBoxWarehouseStoragePlace.SelectedItem as WarehouseStoragePlaceArticle).Amount;
            }
            catch (Exception error)
            {
                error.Log(null);
            }
        }       

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Once the window has loaded, the splash screen is stopped and the dialog is
                // brought to the front.
                SplashScreenFactory.StopSplashScreen(true, null);
                Activate();
            }
            catch (Exception error)
            {
                error.Log(null);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // put the focus back to previously selected window to avoid being pushed behind other windows
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception error)
            {
                error.Log(null);
            }
        }

        /// <summary>
        /// Event für Bestätigung des Schließens
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only while saving is possible, the user has asked for it,
                // and nothing has been saved yet. The user setting is read from
                // DataCollection.CurrentInstance, not from _dataCollection.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);

                    // Yes repeats the save steps without calling Close, since the window is
                    // already closing. No leaves e.Cancel unset, so the window closes unsaved.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorText = null;
                        if (FormIsValid(ref errorText))
                        {
                            // Menge
                            decimal amount = 1m;

                            // Artikelart
                            ArticleType targetType = (ArticleType)ComboBoxTargetType.SelectedItem;


                            // Lagerort
                            WarehouseStoragePlaceArticle warehouseStoragePlaceSelected = (WarehouseStoragePlaceArticle)ComboBoxWarehouseStoragePlace.SelectedItem;

                            if (targetType.Value == "RENTAL")
                            {
                                amount = NumericUpDownQuantity.Value;
                            }

                            if (warehouseStoragePlaceSelected != null && amount > warehouseStoragePlaceSelected.Amount)
                            {
                                amount = warehouseStoragePlaceSelected.Amount;
                            }

                            _saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorText);
                            // Cancelling the close keeps the window open so the user can correct
                            // the input.
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        // Cancel in the dialog aborts the close and leaves the form as it was.
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception error)
            {
                // If an exception occurs here, e.Cancel is not set by this handler, so the close
                // goes ahead.
                error.Log(null);
            }
        }


        #endregion
    }
}
