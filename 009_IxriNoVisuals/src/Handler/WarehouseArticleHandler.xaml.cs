/*
 * A WPF dialog that creates or edits one warehouse article: the user picks a warehouse and enters
 * minimum, reorder and maximum stock levels. Both constructors first run Initialize, which builds
 * the controls, fills the warehouse list, sets zero defaults, translates the labels and binds the
 * commands. The edit constructor then fills the form from the given article. Save and Apply both
 * go through Save(), which validates, copies the form into the article and stamps user hashcodes;
 * Save then closes the window while Apply leaves it open. The Saved flag tells the caller whether
 * any of these saves succeeded.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for WarehouseArticleHandler.xaml
    /// </summary>
    public partial class WarehouseArticleHandler : System.Windows.Window
    {
        #region Fields

        /// <summary>
        /// Source of the warehouse list, translations, the current user and the WarehouseArticles
        /// list that new articles are added to.
        /// </summary>
        private DataCollection _dataCollection = null;
        /// <summary>
        /// Set to true after any successful Save or Apply and never reset, so it stays true if the
        /// user applies and then cancels.
        /// </summary>
        private bool _saved = false;
        /// <summary>
        /// Set once by the constructor; in CREATE mode Save stamps the creator and adds the article
        /// to the collection, in EDIT mode it does neither.
        /// </summary>
        private EditMode _editMode;
        /// <summary>
        /// In edit mode this is the caller's own instance, so Save changes that object in place
        /// rather than a copy.
        /// </summary>
        private WarehouseArticle _warehouseArticle = null;
        private ControlTranslator _controlTranslator = null;

        #endregion
        #region Properties

        /// <summary>
        /// Gibt an ob der Dialog mit Speichern geschlossen wurde.
        /// </summary>
        public bool Saved { get { return this._saved; } }

        /// <summary>
        /// Gibt an ob der Aufklappdialog geöffnet hat,. um ein Element neu anzulegen, oder zu verändern
        /// </summary>
        public EditMode EditMode { get { return this._editMode; } }

        public Visibility ArticleVisibility { get; set; }

        /// <summary>
        /// Gibt den Lagerartikel zurück, der hinzugefügt oder verändert wurde.
        /// </summary>
        public WarehouseArticle WarehouseArticle { get { return this._warehouseArticle; } }

        /// <summary>
        /// Assigned to the article's Summary on every Save; it is set by LockArticle, by
        /// AugmentForm or directly by the caller, and stays null otherwise.
        /// </summary>
        public ArticleSummary SelectedSummary { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Konstruktor für einen neuen Eintrag.
        /// </summary>
        /// <param name="dataCollection">Datensatz aus der Datenbank.</param>
        public WarehouseArticleHandler(DataCollection dataCollection)
        {
            // Must run first, because InitializeComponent inside it creates ApplyButton and the
            // other controls used below.
            Initialize(dataCollection);

            this._editMode = EditMode.CREATE;
            // A fresh article with IsStored false, so Save will not mark it as changed.
            this._warehouseArticle = new WarehouseArticle();
            this._warehouseArticle.IsLoaded = true;
            this._warehouseArticle.HasChanged = false;
            this._warehouseArticle.IsStored = false;
            // CanApply reads this flag, so both the Apply button and Ctrl+S stay blocked in create
            // mode unless EnableReadOnlyForm(false) turns it back on.
            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Konstruktor für einen bestehenden Eintrag.
        /// </summary>
        /// <param name="dataCollection">Datensatz aus der Datenbank.</param>
        /// <param name="WarehouseArticle">Der zu ändernde Lagerartikel.</param>
        public WarehouseArticleHandler(DataCollection dataCollection, WarehouseArticle WarehouseArticle)
        {
            Initialize(dataCollection);

            this._editMode = EditMode.EDIT;
            this._warehouseArticle = WarehouseArticle;

            // Overwrites the zero defaults that Initialize wrote into the stock level boxes.
            AugmentForm(this._warehouseArticle);
        }

        #region Lock and Augment

        /// <summary>
        /// Fixes the summary that Save will write into the article and collapses ArticleVisibility.
        /// </summary>
        public void LockArticle(ArticleSummary summary)
        {
            ArticleVisibility = Visibility.Collapsed;
            SelectedSummary = summary;
        }



        /// <summary>
        /// Copies an article into the form and makes it the article that Save writes back to; it
        /// also adopts the article's summary.
        /// </summary>
        public void AugmentForm(WarehouseArticle warehouseArticle)
        {
            _warehouseArticle = warehouseArticle;
            SelectedSummary = warehouseArticle.Summary;
            
            // The article's warehouse must be one of the items taken from dataCollection.Warehouse
            // for it to show as selected.
            ComboBoxWarehouse.SelectedItem = warehouseArticle.Warehouse;
            // "N2" gives two decimals in the current culture, so a level of 5 is shown as 5.00,
            // with the culture's separator.
            TextBoxMinimumStockLevel.Text = warehouseArticle.MinimumStockLevel.ToString("N2");
            TextBoxReorderLevel.Text = warehouseArticle.ReorderLevel.ToString("N2");
            TextBoxMaximumStockLevel.Text = warehouseArticle.MaximumStockLevel.ToString("N2");
            
            
        }
        #endregion
        #region Command Handling
        /// <summary>
        /// These are instance fields, so each dialog has its own commands, bindings and key
        /// gestures.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandNewAssignment = new RoutedCommand();
        /// <summary>
        /// Each command is bound to a handler and attached to its button, so the button runs the
        /// handler and its enabled state follows the CanExecute callback.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            // No CanExecute callback is given, so Cancel and Escape stay available even in a
            // read-only form.
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding commandBindingApply = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBindingApply);
            ApplyButton.Command = CommandApply;

            // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // A read-only form blocks both the Save button and Ctrl+Enter.
            e.CanExecute = !IsReadOnly;
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Mirrors the button's own enabled state, which the create constructor and
            // EnableReadOnlyForm set.
            e.CanExecute = ApplyButton.IsEnabled;
        }
        #endregion


        /// <summary>
        /// Initialisiert den Dialog.
        /// </summary>
        /// <param name="dataCollection">Der übergebene Datensatz.</param>

        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            this._dataCollection = dataCollection;
            // The culture is set before the stock levels are formatted with "N2" below.
            CultureControls.InitializeCulture(dataCollection);
            this._controlTranslator = ControlTranslator.Instance(dataCollection);

            ComboBoxWarehouse.ItemsSource = dataCollection.Warehouse;

            // Validation is attached before the default values are written into the three boxes.
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxMinimumStockLevel);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxReorderLevel);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxMaximumStockLevel);
            
            // New articles start at zero for all three levels, for example 0.00.
            TextBoxMinimumStockLevel.Text = (0).ToString("N2");
            TextBoxReorderLevel.Text = (0).ToString("N2");
            TextBoxMaximumStockLevel.Text = (0).ToString("N2");
            
            TranslateControls();
            HandleCommandBindings();
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Locks or unlocks the stock level boxes and the Save and Apply buttons; the notice is
        /// shown only when the form is read-only and a non-empty message is given.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
            
            TextBoxMinimumStockLevel.IsEnabled = !isReadOnly;
            TextBoxReorderLevel.IsEnabled = !isReadOnly;
            TextBoxMaximumStockLevel.IsEnabled = !isReadOnly;
            
            ButtonSave.IsEnabled = !isReadOnly;
            // Passing false enables Apply even in create mode, overriding the disable set by the
            // create constructor.
            ApplyButton.IsEnabled = !isReadOnly;
        }
        /// <summary>
        /// Übersetzt die im Formular verwendeten Controls.
        /// </summary>
        private void TranslateControls()
        {
            // The window title and every label and button are looked up by their translation keys.
            _controlTranslator.TranslateWindow(this, "TitleWarehouseArticleHandler");
            
            _controlTranslator.TranslateLabel(this.LabelWarehouse, "FormWarehouse");
            _controlTranslator.TranslateLabel(this.LabelMinimumStockLevel, "FormMinimumStockLevel");
            _controlTranslator.TranslateLabel(this.LabelReorderLevel, "FormReorderLevel");
            _controlTranslator.TranslateLabel(this.LabelMaximumStockLevel, "FormMaximumStockLevel");
            
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
            _controlTranslator.TranslateButton(ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Prüft ob die im Formular angezeigten Daten valide sind.
        /// </summary>
        /// <returns>Gibt true zurück, falls die Formulardaten vollständig sind, ansonsten false.</returns>
        private bool FormIsValid(ref string errorMessage)
        {
            bool formIsValid = true;

            System.Text.StringBuilder errorBuilder = new StringBuilder();

            if (ComboBoxWarehouse.SelectedItem == null)
            {
                errorBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWarehouse"));
                formIsValid = false;
            }

            errorMessage = errorBuilder.ToString();

            return formIsValid;
        }

        /// <summary>
        /// Speichert den Lagerartikel und schließt den Dialog.
        /// </summary>
        /// <param name="sender">Objekt welches das Event auslöste.</param>
        /// <param name="e">Eventargument welches dem Methodenaufruf übergeben wird.</param>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            // If Save throws, the exception is logged and the window stays open with _saved
            // unchanged.
            try
            {
                if (this.Save())
                {
                    this._saved = true;
                    // The window closes only after a successful save, so a validation error keeps
                    // it open for correction.
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Übernimmt die Formulardaten in den Lagerartikel.
        /// </summary>
        private bool Save()
        {
            // Returns true only when validation passed and the form was copied into the article;
            // otherwise it shows the error popup and returns false.
            bool storeSuccess = false;
            string errorMessage = string.Empty;

            if (this.FormIsValid(ref errorMessage))
            {
                this._warehouseArticle.IsLoaded = true;
                
                // HasChanged is only raised for articles that are already stored, so a new article
                // keeps HasChanged false.
                if (this._warehouseArticle.IsStored)
                {
                    this._warehouseArticle.HasChanged = true;
                }

                this._warehouseArticle.Summary = SelectedSummary;
                this._warehouseArticle.Warehouse = (Warehouse)ComboBoxWarehouse.SelectedItem;
                // Each stock level is converted from the box text with ToDecimal.
                this._warehouseArticle.MinimumStockLevel = TextBoxMinimumStockLevel.Text.ToDecimal();
                this._warehouseArticle.ReorderLevel = TextBoxReorderLevel.Text.ToDecimal();
                this._warehouseArticle.MaximumStockLevel = TextBoxMaximumStockLevel.Text.ToDecimal();

                if (this._editMode == EditMode.CREATE)
                {
                    // The creator is stamped only when the article is new; the last modifier is
                    // stamped on every save.
                    this._warehouseArticle.CreatedByHashcode = this._dataCollection.CurrentUser.Hashcode;
                }

                this._warehouseArticle.LastModifiedByHashcode = this._dataCollection.CurrentUser.Hashcode;

                if (this._editMode == EditMode.CREATE)
                {
                    // Only new articles are added to the collection; an edited article is already
                    // referenced from elsewhere and is changed in place.
                    this._dataCollection.WarehouseArticles.Add(this._warehouseArticle);
                }

                storeSuccess = true;
            }
            else
            {
                // The popup lists the collected error lines, for example the missing-warehouse
                // message.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return storeSuccess;

        }

        /// <summary>
        /// Schließt den Dialog.
        /// </summary>
        /// <param name="sender">Objekt welches das Event auslöste.</param>
        /// <param name="e">Eventargument welches dem Methodenaufruf übergeben wird.</param>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing leaves _saved as it is, so changes already applied are still reported to
                // the caller.
                this.Close();
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Does the same as ButtonSave_Click but keeps the dialog open after a successful save.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this._saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Fängt das Loaded-Event des Windows ab und bearbeitet Initialisierungen.
        /// </summary>
        /// <param name="sender">Objekt welches das Event auslöste.</param>
        /// <param name="e">Eventargument welches dem Methodenaufruf übergeben wird.</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops the splash screen and brings this dialog to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch(Exception ex)
            {
                ex.Log();
            }

        }

        /// <summary>
        /// Fängt das Closed-Event des Windows ab und bearbeitet Deinitialisierungen.
        /// </summary>
        /// <param name="sender">Objekt welches das Event auslöste.</param>
        /// <param name="e">Eventargument welches dem Methodenaufruf übergeben wird.</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Owner is null if the dialog was opened without one; otherwise focus goes back to
                // the owning window.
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
    }
}
