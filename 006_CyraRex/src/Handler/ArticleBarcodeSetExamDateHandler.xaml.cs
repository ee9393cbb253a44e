/*
 * Lets the user scan barcodes or pass in a list to collect articles, shows them in a data grid,
 * and on save gives every collected article the date picked in the date picker as its next checkup
 * date. Initialize wires up the barcode input, the grid columns, the translations and the command
 * bindings. Each scan looks the code up in the data collection's ArticleInstances, adds the match
 * to Articles and rebinds the grid. Save writes the date to each article, stores it and records a
 * history entry, while closing the window removes the scan subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleBarcodeSetExamDateHandler.xaml
    /// </summary>
    public partial class ArticleBarcodeSetExamDateHandler : Window
    {
        /// <summary>
        /// Becomes true only after Save has gone through every article, so it stays false when the
        /// window is closed by cancel or Escape, or when no date was picked.
        /// </summary>
        public bool Saved;
        public List<ArticleInstance> Articles { get; set; }
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        private List<System.Windows.Controls.ContextMenu> _contextMenus = new List<System.Windows.Controls.ContextMenu>();
        private DataCollection _dataCollection;
        /// <summary>
        /// Guards the checkbox handlers, because setting IsChecked during Initialize can raise
        /// Checked or Unchecked before setup is done, and the handlers must not write back to the
        /// configuration then.
        /// </summary>
        private bool _isInitialized;

        public ArticleBarcodeSetExamDateHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }

        public ArticleBarcodeSetExamDateHandler(DataCollection dataCollection, List<ArticleInstance> articles)
        {
            Initialize(dataCollection);
            // Initialize has already created an empty Articles list, so the given articles are
            // appended; the rebind is needed because the grid gets no ItemsSource until
            // ReRenderDataGrid runs.
            Articles.AddRange(articles);
            ReRenderDataGrid();
        }

        private void Initialize(DataCollection dataCollection)
        {
            _isInitialized = false;
            // Must run before any named control such as BarcodeInputUserControl or
            // DataGridArticles is touched, since those fields are set here.
            InitializeComponent();
            _dataCollection = dataCollection;
            Articles = new List<ArticleInstance>();
            BarcodeInputUserControl.Initialize(_dataCollection);
            BarcodeInputUserControl.DisableQuantityInput();
            BarcodeInputUserControl.EnterText += BarcodeInputUserControl_EnterText;
            CheckBoxPlaySounds.IsChecked = _dataCollection.Configuration.PlaySounds;
            InitializeDataGrid();
            TranslateControls(dataCollection);
            HandleCommandBindings();
            _isInitialized = true;
        }

        public void HandleCommandBindings()
        {
            // WPF queries CanSave to enable the Save button and its Ctrl+S and Ctrl+Enter
            // gestures, so saving is impossible while the list is empty; Cancel has no CanExecute
            // handler and is always enabled.
            var cbSave = new CommandBinding(CommandSave, SaveButton_Click, CanSave);
            CommandBindings.Add(cbSave);
            SaveButton.Command = CommandSave;
            _commandCollection.Add("CommandSave", CommandSave);
            var cbCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(cbCancel);
            CancelButton.Command = CommandCancel;
            var cbDelete = new CommandBinding(CommandDelete, CommandDelete_Click, CanDelete);
            CommandBindings.Add(cbDelete);
            DeleteButton.Command = CommandDelete;
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Checks for null as well, because the command system can query this before Articles
            // is assigned.
            e.CanExecute = Articles != null && Articles.Count() > 0;
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridArticles.SelectedItems.Count > 0;
        }

        private void InitializeDataGrid()
        {
            DataGridArticles.Columns.Clear();
            IxriNo.Visuals.Controller.DataGridControls.RenderDataGridColumns(DataGridArticles,
                _dataCollection.Configuration.ArticleColumns, true, 0);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator ci = ControlTranslator.Instance(dataCollection);
            ci.TranslateWindow(this, "SelectArticle");
            ci.TranslateButton(DeleteButton, "ButtonDelete");
            ci.TranslateLabel(LabelExamDate, "LabelNextCheckupDate", null);
            ci.TranslateCheckbox(CheckBoxPlaySounds, "CheckBoxPlaySounds", null);
            CheckBoxPlaySounds.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCheckBoxPlaySounds");
            ci.TranslateButton(SaveButton, "ButtonSave");
            ci.TranslateButton(CancelButton, "ButtonCancel");
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A date is required: without one an error popup is shown and the window stays
                // open; with one the window closes only after Save has finished.
                if (DatePickerExamDate.SelectedDate.HasValue)
                {
                    if (Articles != null)
                    {
                        Save();
                        Close();
                    }
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, 
                        _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"), false, 0, 0);
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void Save()
        {
            foreach (var article in Articles)
            {
                // Each article gets the same selected date, and HasChanged is set before
                // HandleStorable receives the article.
                article.NextCheckupDate = DatePickerExamDate.SelectedDate.Value;
                article.HasChanged = true;
                StoringProcessor.HandleStorable(article);
                HistoryHandlerController.CreateHistoryEdited(_dataCollection, HistoryParticipatorType.Article, article);
            }

            Saved = true;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CommandDelete_Click(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Articles is a plain List, so these removals don't update the grid or its
                // SelectedItems while the loop runs; the rows disappear only when ReRenderDataGrid
                // rebinds.
                foreach (ArticleInstance article in DataGridArticles.SelectedItems)
                {
                    Articles.Remove(article);
                }

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void BarcodeInputUserControl_EnterText(BarcodeInputUserControl arg1, string arg2, decimal arg3)
        {
            try
            {
                if (Articles != null)
                {
                    // A scanned code matches either an article number or a serial number, and the
                    // first match wins. A code that is already in the list fits neither branch
                    // below, so nothing is added and no sound or error follows. An unknown code
                    // gives a beep and a popup.
                    ArticleInstance article = _dataCollection.ArticleInstances
                        .FirstOrDefault(art => art.ArticleNumber == arg2 || art.SerialNumber == arg2);
                    if (article != null && !Articles.Contains(article))
                    {
                        // Plays the exclamation sound only when an article was actually added and
                        // sounds are enabled in the configuration.
                        Articles.AddUnique(article);

                        if (_dataCollection.Configuration.PlaySounds)
                        {
                            System.Media.SystemSounds.Exclamation.Play();
                        }
                    }
                    else if (article == null)
                    {
                        TrackErrorMessageForArticleNumber(arg2);
                    }
                }
                
                // The scan field is cleared in every case, even when nothing was found or added,
                // so the next scan starts empty.
                BarcodeInputUserControl.TextBoxSerialNewQuick.Text = "";
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CheckBoxPlaySounds_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    SetPlaySounds();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void CheckBoxPlaySounds_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    SetPlaySounds();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void SetPlaySounds()
        {
            // Writes straight into the shared configuration, so the choice also holds for later
            // windows that read PlaySounds from the same data collection.
            _dataCollection.Configuration.PlaySounds = CheckBoxPlaySounds.IsChecked.Value;
        }
        
        private void TrackErrorMessageForArticleNumber(string articleNumber)
        {
            if (_dataCollection.Configuration.PlaySounds)
            {
                System.Media.SystemSounds.Beep.Play();
            }

            PopupControls.ShowValidationErrorPopup(this, _dataCollection, 
                string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageArticleNotFound"), articleNumber), false, 0, 0);
        }

        public void ReRenderDataGrid()
        {
            try
            {
                // Setting the source to null first forces the grid to rebuild its rows, because a
                // plain List raises no change notifications and assigning the same reference again
                // would leave the display unchanged.
                DataGridArticles.ItemsSource = null;
                DataGridArticles.ItemsSource = Articles;
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        public List<ArticleInstance> ArticlesToOrderBy { get; set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hides the splash screen and brings this window to the front once it has loaded.
                SplashScreenFactory.StopSplashScreen(true, null);
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Runs the cleanup first and then hands focus back to the owning window, if there
                // is one.
                CleanUpGarbage();
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }

        public void CleanUpGarbage()
        {
            // Clears the commands on each tracked context menu recursively, then empties the list
            // so a second call finds nothing to clear.
            foreach (System.Windows.Controls.ContextMenu contextMenu in _contextMenus)
            {
                IxriNo.Visuals.Controller.Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }

            _contextMenus.Clear();
            // Removes the scan subscription added in Initialize, so the input control no longer
            // calls into this closed window.
            BarcodeInputUserControl.EnterText -= BarcodeInputUserControl_EnterText;
        }
    }
}
