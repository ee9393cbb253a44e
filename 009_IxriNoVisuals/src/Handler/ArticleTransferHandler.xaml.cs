/*
 * Shows a list of articles and moves them to new storage places, clients or a target warehouse in
 * one of two modes. The constructor fixes the mode, fills the matching input grid and binds the
 * save and cancel commands. It then hands the list to the data grid. Saving goes through
 * FormIsValid and then Save, either from the save button or from the closing question. The direct
 * mode transfers each article with the checked options. The process mode first asks for working
 * days in a modal dialog, then transfers the whole list at once. Saved tells the caller afterwards
 * whether a save succeeded.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for ArticleTransferHandler.xaml
    /// </summary>
    public partial class ArticleTransferHandler : Window
    {
        /// <summary>
        /// Source of configuration, translations, clients, warehouses and the current user for the
        /// whole window.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set only from the result of Save, so it turns true only after a save went through.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Stays false while Initialize builds the window, so checkbox events raised in that time
        /// do not change the combo boxes.
        /// </summary>
        private bool _isInitialized;
        /// <summary>
        /// The list shown in the grid; validation and saving work on this same list.
        /// </summary>
        private List<ArticleInstance> _articles;
        /// <summary>
        /// Translator taken for this data collection; it fills captions in TranslateControls.
        /// </summary>
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Fixed at construction; it decides which grid is visible, what FormIsValid checks and
        /// which branch Save runs.
        /// </summary>
        private TransferType _transferType;
        /// <summary>
        /// Used after a process transfer to refresh the process tab.
        /// </summary>
        private ITabManager _tabManager;

        /// <summary>
        /// Callers read this after the window has closed to learn whether the transfer was stored.
        /// </summary>
        public bool Saved {
            get{
                return _saved;
            }
        }

        /// <summary>
        /// Commandes für die verschiedenen Funktionen
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        /// <summary>
        /// Both commands are bound in HandleCommandBindings: Ctrl+S and Ctrl+Return raise
        /// CommandSave, and Escape raises this one.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public enum TransferType {
            //Wenn ein direkter Transfer ausgeführt wird, da dies zum Beispiel Teil eines Workflows ist
            Direct,
            //wenn wirkliche ein Process gestartet werden soll und alles zum Tracking verwendet werden soll
            Process
        }

        /// <summary>
        /// Initialisiert den Handler zum Transferieren von Artikeln
        /// </summary>
        public ArticleTransferHandler(DataCollection dataCollection, List<ArticleInstance> articles, TransferType transferType = TransferType.Direct)
        {
            // Initialize must run first, because it creates the DataGrid through
            // InitializeComponent, and AugmentForm then sets its items.
            Initialize(dataCollection, transferType);
            AugmentForm(articles);
        }

        /// <summary>
        /// Initialisiert die Klasse
        /// </summary>
        private void Initialize(DataCollection dataCollection, TransferType transferType)
        {
            // Cleared before the markup loads, because loading the markup can already raise
            // CheckBox_CheckedChanged.
            _isInitialized = false;
            InitializeComponent();
            _dataCollection = dataCollection;
            _transferType = transferType;

            _tabManager = Di.Get<ITabManager>();
            CultureControls.InitializeCulture(dataCollection);
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            // Grid columns come from the short article column set of the configuration.
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ShortArticleColumns, true,0);

            // The direct mode fills the storage place and client choices. The process mode only
            // needs a target warehouse.
            if (_transferType == TransferType.Direct)
            {
                GridDirectTransfer.Visibility = Visibility.Visible;
                GridProcessTransfer.Visibility = Visibility.Collapsed;

                ComboBoxWarehouseStoragePlace.ItemsSource = dataCollection.GetOrderedWarehouseStoragePlaces();
                // The user's own storage place is preselected. The default storage place starts
                // empty, so nothing is chosen until the user picks one.
                ComboBoxWarehouseStoragePlace.SelectedItem = dataCollection.CurrentUser.WarehouseStoragePlace;
                ComboBoxDefaultWarehouseStoragePlace.ItemsSource = dataCollection.GetOrderedWarehouseStoragePlaces();
                ComboBoxDefaultWarehouseStoragePlace.SelectedItem = null;

                ComboBoxOwningClient.SetItems(dataCollection.Clients.ToList());
                ComboBoxOwningClient.SelectedItem = dataCollection.CurrentClient;
                // Without client specific separation, the current client option is unchecked and
                // hidden, so Save leaves changeCurrentClient null.
                if (DataCollection.CurrentInstance.IxriNoSettings.ClientSpecificArticleSeparation)
                {
                    ComboBoxCurrentClient.SetItems(dataCollection.Clients.ToList());
                    ComboBoxCurrentClient.SelectedItem = dataCollection.CurrentClient;
                }
                else
                {
                    CheckBoxCurrentClient.IsChecked = false;
                    LabelCurrentClient.Visibility = Visibility.Collapsed;
                    ComboBoxCurrentClient.Visibility = Visibility.Collapsed;
                    CheckBoxCurrentClient.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                GridProcessTransfer.Visibility = Visibility.Visible;
                GridDirectTransfer.Visibility = Visibility.Collapsed; 

                // The first warehouse is preselected. FormIsValid rejects the form if every
                // article is already in the selected warehouse.
                ComboBoxTargetWarehouse.ItemsSource = dataCollection.Warehouse;
                ComboBoxTargetWarehouse.SelectedIndex = 0;

                CheckBoxCurrentClient.IsChecked = false;
                CheckBoxOwningClient.IsChecked = false;
            }
            // Translation and command binding come after the controls are filled. Only then is the
            // flag set that lets checkbox changes take effect.
            TranslateControls();
            HandleCommandBindings();

            _isInitialized = true;
        }

        /// <summary>
        /// Erweitert die Ansicht um die Artikeldaten
        /// </summary>
        public void AugmentForm(List<ArticleInstance> articles)
        {
            // Replaces both the list and the grid source, so later validation and saving use the
            // list given last.
            _articles = articles;
            DataGrid.ItemsSource = articles;
        }

        /// <summary>
        /// Initialisierung startet, um die Buttons und Steuerungsbuttons mit den verschiedenen Funktionen zu verknüpfen.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Binden der Befehle mit den Events der Klasse
            //Speichern
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            // The bindings have only Executed handlers, so the commands run the same click
            // handlers as the buttons.
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;
            //Abbrechen
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;
            //Tastenkombinationen
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Schreibgeschütztes Formular
        /// </summary>
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Shows the notice only when the form is read-only and a message is given; otherwise the
        /// notice is hidden.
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
            // With save disabled, Window_Closing also skips its save question.
            ButtonSave.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Alle Controls, dazu gehören auch die Controls anderer, kombinierbarerer Usercontrols.
        /// </summary>
        private void TranslateControls()
        {
            // LabelTargetWarehouse gets the same caption key twice below; the second call sets the
            // same text again.
            _controlTranslator.TranslateWindow(this, "TitleArticleTransfer");
            _controlTranslator.TranslateLabel(LabelWarehouseStoragePlace, "FormWarehouseStoragePlace");
            _controlTranslator.TranslateLabel(LabelDefaultWarehouseStoragePlace, "FormDefaultWarehouseStoragePlace");
            _controlTranslator.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");
            _controlTranslator.TranslateLabel(LabelCurrentClient, "FormCurrentClient");
            _controlTranslator.TranslateLabel(LabelOwningClient, "FormClient");
            _controlTranslator.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");

            _controlTranslator.TranslateLabel(NoDataLabel, "NoDataFound");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Validiert das Formular und liefert ggf. eine Fehlermeldung.
        /// </summary>
        private bool FormIsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder stringBuilder = new StringBuilder();

            // An empty list fails in both modes, and the process check is then skipped.
            if (_articles.Count == 0)
            {
                stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoArticlesSelected"));
                isValid = false;
            }
            else
            {
                if(_transferType == TransferType.Process)
                {
                    // Fails when no warehouse is selected or when every article already lies in
                    // the target. For example, with two articles both in warehouse A and A
                    // selected, there is nothing to move.
                    if (!(ComboBoxTargetWarehouse.SelectedItem is Warehouse targetWarehouse) ||
                        (_articles.All(a => a.Warehouse == targetWarehouse))) 
                    {
                        stringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoArticlesToTransfer"));
                        isValid = false;
                    }
                }
            }

            // The message is always overwritten, even when the form is valid. Each error line ends
            // with a line break.
            errorMessage = stringBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// Die Daten der Artikel werden im Datenspeicher gespeichert.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = string.Empty;
                // Only a valid form reaches Save. An invalid form shows the collected errors, and
                // the window stays open.
                if (FormIsValid(ref errorMessage))
                {
                    // The window closes only after a successful save. Because Saved is then true,
                    // Window_Closing asks no question.
                    _saved = Save();
                    if (_saved)
                        Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Speichert die Artikel
        /// </summary>
        private bool Save()
        {
            bool result = false;
            try
            {
                // The splash screen is shown before either branch and is stopped in the finally
                // block, even when saving throws.
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator, null, null);
                if (_transferType == TransferType.Direct) {
                    // The progress runs from 0 to the article count. With three articles it shows
                    // 0/3, then 1/3, 2/3 and 3/3 as each transfer ends.
                    SplashScreenFactory.SetProgress(0, _articles.Count);
                    int count = 1;
                    // Each value stays null unless its checkbox is checked and its combo box has a
                    // selection. TransferArticle gets the same four values for every article.
                    WarehouseStoragePlace changeWarehouseStoragePlace = null;
                    WarehouseStoragePlace defaultWarehouseStoragePlace = null;
                    Client changeOwningClient = null;
                    Client changeCurrentClient = null;
    
                    if (CheckBoxWarehouseStoragePlace.IsChecked == true)
                    {
                        WarehouseStoragePlace warehouseStoragePlace = ComboBoxWarehouseStoragePlace.SelectedItem;
                        if (warehouseStoragePlace != null) 
                            changeWarehouseStoragePlace = warehouseStoragePlace;
                    }
    
                    if (CheckBoxDefaultWarehouseStoragePlace.IsChecked == true)
                    {
                        WarehouseStoragePlace warehouseStoragePlace = ComboBoxDefaultWarehouseStoragePlace.SelectedItem;
                        if (warehouseStoragePlace != null) 
                            defaultWarehouseStoragePlace = warehouseStoragePlace;
                    }
    
                    if (CheckBoxOwningClient.IsChecked == true)
                    {
                        Client client = ComboBoxOwningClient.SelectedItem as Client;
                        if(client != null)
                            changeOwningClient = client;
                    }
    
                    if (CheckBoxCurrentClient.IsChecked == true)
                    {
                        Client client = ComboBoxCurrentClient.SelectedItem as Client;
                        if (client != null)
                            changeCurrentClient = client;
                    }
    
                    // Articles are transferred one by one. An exception stops the loop, is logged,
                    // and leaves result false, so articles already handled are not rolled back
                    // here.
                    foreach(ArticleInstance article in _articles)
                    {
                        ArticleController.TransferArticle(_dataCollection, article, changeWarehouseStoragePlace, defaultWarehouseStoragePlace, changeOwningClient, changeCurrentClient);
                        SplashScreenFactory.SetProgress(count++, _articles.Count);
                    }
                    result = true;
                }
                else
                {
                    // The working day dialog gets an empty list. Its WorkingDays are read back
                    // only when it reports Saved.
                    if(ComboBoxTargetWarehouse.SelectedItem is Warehouse wHouse)
                    {
                        List<WorkingDay> WorkingDays = new List<WorkingDay>();
                        WorkingDayHandler workingDayHandler = new WorkingDayHandler(_dataCollection, null, null, WorkingDays);
                        workingDayHandler.Owner = this;
                        workingDayHandler.ShowDialog();
                        // If the dialog is cancelled, result stays false and the transfer window
                        // stays open.
                        if (workingDayHandler.Saved)
                        {
                            // The whole list goes to the target warehouse in one call, and then
                            // the process tab is refreshed.
                            ArticleController.TransferArticle(_dataCollection, _articles, wHouse, workingDayHandler.WorkingDays);
                            _tabManager.RefreshDataGrid(TabManagerTabs.Process);
                            result = true;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                e.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
            return result;
        }

        /// <summary>
        /// Wenn die Checkboxen ein- oder ausgeblendet werden, dann muss das auch in den Auswahllisten berücksichtiget werden.
        /// </summary>
        private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each combo box is enabled exactly when its checkbox is checked. The guard skips
                // this while Initialize is still running.
                if (_isInitialized)
                {
                    if (CheckBoxDefaultWarehouseStoragePlace.IsChecked == true)
                        ComboBoxDefaultWarehouseStoragePlace.IsEnabled = true;
                    else
                        ComboBoxDefaultWarehouseStoragePlace.IsEnabled = false;

                    if (CheckBoxWarehouseStoragePlace.IsChecked == true)
                        ComboBoxWarehouseStoragePlace.IsEnabled = true;
                    else
                        ComboBoxWarehouseStoragePlace.IsEnabled = false;

                    if (CheckBoxOwningClient.IsChecked == true)
                        ComboBoxOwningClient.IsEnabled = true;
                    else
                        ComboBoxOwningClient.IsEnabled = false;

                    if (CheckBoxCurrentClient.IsChecked == true)
                        ComboBoxCurrentClient.IsEnabled = true;
                    else
                        ComboBoxCurrentClient.IsEnabled = false;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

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

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only when saving is possible, the user wants the question,
                // and nothing has been saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes validates and saves, and keeps the window open if validation or saving
                    // fails. No closes without saving. Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes)
                    {
                        string errorMessage = null;
                        if (FormIsValid(ref errorMessage))
                        {
                            _saved = Save();
                            if (!_saved)
                                e.Cancel = true;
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
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                // SourceInitialized is raised once the native window exists, so the minimize
                // button can be hidden here.
                this.HideMinimizeButton();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops a splash screen that may still be showing from opening this window and
                // brings the window to the front.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Returns focus to the owner window, if there is one, after this window closes.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
