/*
 * Lets the user edit the charged amount of each given position in a grid and collects the edits by
 * position Hashcode in PositionAmounts. For rental and service processes, it shows the employment
 * control for the selected position when that position's article is neither consumable nor
 * stockless. Save and Cancel both close the window; Save first records the result of Save() in
 * Saved. If the window is closed unsaved, the closing handler may ask whether to save, and it can
 * keep the window open.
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
    public partial class OptionalContainerChildrenHandler
    {
        /// <summary>
        /// Set by the save button and by a Yes answer in the closing prompt. While it is false,
        /// Window_Closing may ask the user about saving.
        /// </summary>
        public bool Saved { get; set; }
        /// <summary>
        /// The same list object passed to the constructor, used directly as the grid's item source.
        /// </summary>
        public List<Position> Positions { get; set; }
        /// <summary>
        /// Maps position Hashcode to amount. It starts from each ChargedAmount and is updated when
        /// an amount text box loses focus.
        /// </summary>
        public Dictionary<string, decimal> PositionAmounts { get; set; }

        /// <summary>
        /// Captures the current instance when the window is constructed.
        /// </summary>
        private DataCollection _dataCollection = DataCollection.CurrentInstance;
        private ProcessType _processType;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public OptionalContainerChildrenHandler(ProcessType processType, List<Position> positions)
        {
            InitializeComponent();
            Positions = positions;
            Initialize(processType, positions);
        }

        private void Initialize(ProcessType processType, List<Position> positions)
        {
            _processType = processType;
            // Positions A=2 and B=5 give {A:2, B:5}. Two positions with the same Hashcode make
            // ToDictionary throw, so construction fails.
            PositionAmounts = positions.ToDictionary(p => p.Hashcode, p => p.ChargedAmount);

            // Only rental processes initialize the employment control and set its start and end
            // dates to today. Other types start with it hidden, although selection can show it
            // again for service processes.
            if (_processType == ProcessType.RentalProcess)
            {
                ArticleSummaryEmploymentUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), "", 0);
                ArticleSummaryEmploymentUserControl.DatePickerStart.SelectedDate = DateTime.Now.Date;
                ArticleSummaryEmploymentUserControl.DatePickerEnd.SelectedDate = DateTime.Now.Date;
            }
            else
            {
                ArticleSummaryEmploymentUserControl.Visibility = Visibility.Hidden;
            }

            TranslateControls();
            HandleCommandBindings();
            InitializeDataGridColumns();
            FilterPostions();
        }

        private void HandleCommandBindings()
        {
            var bindingCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            CommandBindings.Add(bindingCancel);
            ButtonCancel.Command = CommandCancel;

            var bindingSave = new CommandBinding(CommandSave, SaveButton_Click);
            CommandBindings.Add(bindingSave);
            ButtonSave.Command = CommandSave;

            // Ctrl+Enter saves and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void TranslateControls()
        {
            // The culture is initialized before any text is translated.
            CultureControls.InitializeCulture(_dataCollection);
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitleOptionalContainerChildrenHandler");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void InitializeDataGridColumns()
        {
            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid,
                _dataCollection.Configuration.OptionalConatinerPartsColumns, true);

            // Index 0 puts the amount column before all configured columns. It binds
            // ChargedAmount, takes its Uid from Name, and adds validation through the focus
            // handler.
            DataGrid.Columns.Insert(0, DataGridFactory.CreateTextBoxColumn(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("TableColumnAmount"), 
                "ChargedAmount", 
                uidBinding: "Name",
                gotFocusHandler: TextBoxSummaryAmount_Loaded));

            DataGrid.PreviewKeyDown += DataGridFactory.Grid_PreviewKeyDown;
        }

        private void TextBoxSummaryAmount_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Removing the handler before adding it keeps it attached once, however often the
                // box gets focus.
                ValidationController.EnableTextBoxValidationPositiveNumeric(sender as TextBox);
                (sender as TextBox).LostFocus -= TextBoxSummaryAmount_LostFocus;
                (sender as TextBox).LostFocus += TextBoxSummaryAmount_LostFocus;
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        /// <summary>
        /// Writes the typed amount into PositionAmounts for the text box's own row. Text that does
        /// not parse, negative values and a missing row item leave the stored amount as it was.
        /// The Uid check skips text boxes that have no Uid.
        /// </summary>
        private void TextBoxSummaryAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                var position = textBox?.DataContext as Position;

                if (textBox != null && !string.IsNullOrEmpty(textBox.Uid))
                {
                    decimal parsed;
                    // "12.5" stores 12.5, while "-3" or "abc" leave the old value. Parsing follows
                    // the current culture's number format.
                    if (decimal.TryParse(textBox.Text, out parsed) && parsed >= 0.00M && position != null)
                    {
                        PositionAmounts[position.Hashcode] = parsed;
                    }
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void FilterPostions()
        {
            DataGrid.ItemsSource = Positions;
            DataGrid.Items.Refresh();
            // An empty list leaves nothing selected.
            if (Positions.Count > 0) DataGrid.SelectedIndex = 0;
        }

        public bool Save()
        {
            return true;
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before Close, so Window_Closing finds Saved true and does not prompt again.
                Saved = Save();
                Close();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The employment control is shown only for rental or service processes whose
                // selected position has a durable article, meaning one that is neither Consumable
                // nor Stockless.
                if (_processType == ProcessType.RentalProcess || _processType == ProcessType.ServiceProcess)
                {
                    var position = DataGrid.SelectedItem as Position;

                    if (position != null)
                    {
                        var articleSummary = position.ArticleSummary;

                        if (articleSummary != null && articleSummary.ArticleType != ArticleType.Consumable && articleSummary.ArticleType != ArticleType.Stockless)
                        {
                            ArticleSummaryEmploymentUserControl.Visibility = Visibility.Visible;
                            // The third argument is CountNotBroken + 10 capped at 100: 30 gives
                            // 40, and 95 gives 100.
                            ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, articleSummary, Math.Min(
                                articleSummary.CountNotBroken + 10, 100), position.WorkingDays);

                            // Returns here so the control is not hidden again below.
                            FocusAmountTextBox();
                            return;
                        }
                    }
                }

                // Reached for every other process type, a null selection or summary, and
                // consumable or stockless articles.
                ArticleSummaryEmploymentUserControl.Visibility = Visibility.Hidden;

                FocusAmountTextBox();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void FocusAmountTextBox()
        {
            TextBox textBox = null;
            // Looks for the index of the selected item. With no selection nothing matches, and no
            // box gets focus.
            for (var i = 0; i < DataGrid.Items.Count; i++)
            {
                if (DataGrid.Items[i] == DataGrid.SelectedItem)
                {
                    textBox = DataGrid.GetRow(i).FindChild<TextBox>("TextBox");
                    break;
                }
            }

            if (textBox != null)
            {
                textBox.Focus();
                // Selecting the whole text lets new typing replace the amount.
                textBox.Select(0, textBox.Text.Length);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();

                // Puts the focus on the first row's amount box once the window has loaded.
                var textBox = DataGrid.GetRow(0).FindChild<TextBox>("TextBox");

                if (textBox != null)
                {
                    textBox.Focus();
                    textBox.Select(0, textBox.Text.Length);
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if(Owner != null)
                    Owner.Activate();
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The prompt appears only when saving is enabled, the user's preference asks for
                // it and nothing has been saved. Yes saves and cancels the close if Save() fails,
                // Cancel keeps the window open, and No closes without saving.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!Saved)
                    {
                        var result = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration,
                            DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                        if (result == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (result == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                exp.Log();
            }
        }
    }
}
