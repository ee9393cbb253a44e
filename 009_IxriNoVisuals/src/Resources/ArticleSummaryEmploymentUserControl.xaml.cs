/*
 * Shows, for one article summary, a grid with one row per calendar day and one column per unit
 * slot, describing how the article's quantity is booked, reserved and available over a date range.
 * Initialize must run first: it stores the owner window, data collection, tab manager and
 * revision, defaults the range to the current week, translates the labels and wires the search
 * command. A search or an outside caller goes through the date-picker overload of DisplayData,
 * which turns the picked range into one WorkingDay per day. That list is passed to the working-day
 * overload, which re-reads the summary, computes the rows through ArticleController and rebuilds
 * every column. Unless a call forces it, calculation only runs while the auto-calc box is checked,
 * and that box's state is kept in the configuration.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleSummaryEmploymentUserControl.xaml
    /// </summary>
    public partial class ArticleSummaryEmploymentUserControl
    {
        /// <summary>
        /// Added by the search handler to the larger of the summary's Count and its instance count
        /// to get the requested number of data columns; for example, Count 5 and 8 instances
        /// request 18 columns.
        /// </summary>
        public const decimal OVERHEAD_AMOUNT = 10;

        /// <summary>
        /// Revision base name and revision are set by Initialize (defaults "" and 0) and are handed
        /// to the calculation by the overloads that take no explicit revision.
        /// </summary>
        public string RevisionBaseName { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// Registers CommandSearch on this control so the search button, whose Command is set to
        /// it, routes execution to CommandSearchExecuted; called from Initialize after the labels
        /// are set.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(this.CommandSearch, this.CommandSearchExecuted);
            this.CommandBindings.Add(commandBinding);

            this.ButtonSearch.Command = this.CommandSearch;
        }

        /// <summary>
        /// Created per control instance, so each control's search button only triggers its own
        /// handler.
        /// </summary>
        public RoutedCommand CommandSearch = new RoutedCommand();

        /// <summary>
        /// Owner, data collection and tab manager stay null until Initialize runs, and every
        /// handler below dereferences them.
        /// </summary>
        private Window _owner;
        private DataCollection _dataCollection;
        private ITabManager _tabManager;
        /// <summary>
        /// Last summary passed to DisplayData; it stays null until then, so a search before any
        /// display does nothing.
        /// </summary>
        private ArticleSummary _articleSummary;

        public ArticleSummaryEmploymentUserControl()
        {
            this.InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager, string revisionBaseName = "", int revision = 0)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._tabManager = tabManager;
            this.RevisionBaseName = revisionBaseName;

            this.Revision = revision;

            this.GridDatePicker.Visibility = Visibility.Visible;

            // The start is the first day of the week that holds today, numbered with the
            // FirstFourDayWeek rule and Monday as first day; the end is six days later, giving
            // seven days inclusive.
            this.DatePickerStart.SelectedDate = WorkingDayController.FirstDateOfWeekISO8601(DateTime.Now.Year, DateTimeFormatInfo.CurrentInfo.Calendar.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday));
            this.DatePickerEnd.SelectedDate = this.DatePickerStart.SelectedDate.Value.AddDays(6);

            this.LabelStart.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormStart");
            this.LabelEnd.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormEnd");

            this.NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            this.LabelCount.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("FormAmount");
            this.LabelCount.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSummaryEmploymentAmount");

            this.LabelBooked.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("GridBooked");
            this.LabelBooked.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSummaryEmploymentBooked");

            this.LabelOrdered.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSummaryEmploymentOrdered");
            this.LabelOrdered.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSummaryEmploymentOrdered");

            this.LabelBookedAndReserved.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("GridBookedAndReserved");
            this.LabelBookedAndReserved.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSummaryEmploymentBookedAndReserved");

            this.LabelReserved.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("GridSummaryEmploymentReserved");
            this.LabelReserved.ToolTip = dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipSummaryEmploymentReserved");

            this.CheckBoxAutoCalc.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("AutoCalc");

            // Hidden by default; only the container branch of the working-day overload shows it
            // again.
            this.GridContainerNotification.Visibility = Visibility.Collapsed;
            this.TextBlockContainerNotification.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("WarningContainerEmploymentResult");

            // Restores the auto-calc setting persisted by CheckBoxAutoCalc_Changed.
            this.CheckBoxAutoCalc.IsChecked = this._dataCollection.Configuration.ArticleSummaryEmploymentUserControlAutoDisplayData;

            this.HandleCommandBindings();
        }

        /// <summary>
        /// Forces calculation even when auto-calc is unchecked, reusing the last displayed summary;
        /// exceptions are logged, not rethrown.
        /// </summary>
        private void CommandSearchExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._articleSummary != null)
                {
                    // Example: Count 3 with 7 instances requests max(3, 7) + 10 = 17 data columns.
                    DisplayData(this._dataCollection, this._articleSummary, Math.Max(this._articleSummary.Count, this._articleSummary.ArticleInstances.Count) + OVERHEAD_AMOUNT, true, true);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Clears the grid first, so with auto-calc off and no forcing the grid simply stays empty;
        /// with displayData false only the splash screen is shown and stopped.
        /// </summary>
        public void DisplayData(DataCollection dataCollection, ArticleSummary articleSummary, decimal amountData, bool displayData = true, bool forceCalculation = false)
        {
            _articleSummary = articleSummary;

            this.DataGrid.ItemsSource = null;

            if (forceCalculation || this.CheckBoxAutoCalc.IsChecked == true)
            {
                try
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    SplashScreenFactory.SetCurrentStateInfo("");

                    bool displayErrorDialog = false;

                    if (displayData)
                    {
                        // A missing start, a missing end or a start after the end all lead to the
                        // same invalid-date dialog instead of a calculation.
                        if (this.DatePickerStart.SelectedDate.HasValue)
                        {
                            if (this.DatePickerEnd.SelectedDate.HasValue)
                            {
                                DateTime start = this.DatePickerStart.SelectedDate.Value;
                                DateTime end = this.DatePickerEnd.SelectedDate.Value;
                                if (start.Date <= end.Date)
                                {
                                    List<WorkingDay> workingDays = new List<WorkingDay>();

                                    // Arbeitstage erstellen

                                    DateTime currentDate = start;
                                    // The first day is added before the loop so a single-day range
                                    // (start equals end) still yields exactly one WorkingDay
                                    // spanning 00:00:00 to 23:59:59.
                                    workingDays.Add(new WorkingDay() { Date = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0), EndDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 23, 59, 59) });
                                    if (start.Date != end.Date)
                                    {
                                        currentDate = currentDate.AddDays(1);
                                        // Walks until the day after the end, so the end day is
                                        // included; because start is not after end, the loop
                                        // always reaches that day. Example: start on the 3rd and
                                        // end on the 5th give the 3rd, 4th and 5th.
                                        for (; currentDate.Date != end.Date.AddDays(1); currentDate = currentDate.AddDays(1))
                                        {
                                            workingDays.Add(new WorkingDay() { Date = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 0, 0, 0), EndDate = new DateTime(currentDate.Year, currentDate.Month, currentDate.Day, 23, 59, 59) });
                                        }
                                    }

                                    // Uses the revision stored on the control and passes
                                    // forceCalculation on so the inner overload does not re-check
                                    // the box.
                                    DisplayData(dataCollection, articleSummary, amountData, workingDays, this.RevisionBaseName, this.Revision, forceCalculation);
                                }
                                else
                                {
                                    displayErrorDialog = true;
                                }
                            }
                            else
                            {
                                displayErrorDialog = true;
                            }
                        }
                        else
                        {
                            displayErrorDialog = true;
                        }

                        if (displayErrorDialog)
                        {
                            PopupControls.ErrorDialogue(this._owner, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDate"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineErrorMessageInvalidDate"));
                        }
                    }
                }
                catch (Exception exc)
                {
                    exc.Log();
                }
                finally
                {
                    // Runs on every path, including errors and the no-op paths, so the loading
                    // indicator never stays open.
                    SplashScreenFactory.StopSplashScreen();
                }
            }
        }

        /// <summary>
        /// Nulling the pickers means a later date-picker DisplayData shows the invalid-date dialog
        /// until new dates are picked.
        /// </summary>
        public void Clear()
        {
            this.DatePickerStart.SelectedDate = null;
            this.DatePickerEnd.SelectedDate = null;
            // ItemsSource must be released before Items.Clear, because WPF throws when the Items
            // collection is changed while ItemsSource is in use.
            this.DataGrid.ItemsSource = null;
            this.DataGrid.Items.Clear();
        }

        /// <summary>
        /// Shows the given working days for the revision the control was initialized with.
        /// </summary>
        public void DisplayData(DataCollection dataCollection, ArticleSummary articleSummary, decimal amountData, List<WorkingDay> workingDays, bool forceCalculation = false)
        {
            DisplayData(dataCollection, articleSummary, amountData, workingDays, this.RevisionBaseName, this.Revision, forceCalculation);
        }

        /// <summary>
        /// Does the actual work; as in the other overload, nothing after clearing the grid happens
        /// unless forced or auto-calc is checked.
        /// </summary>
        public void DisplayData(DataCollection dataCollection, ArticleSummary articleSummary, decimal amountData, List<WorkingDay> workingDays, string revisionBaseName, int revision, bool forceCalculation = false)
        {
            // Replaces the passed summary with the one the data collection currently holds under
            // the same Hashcode, so the counts reflect its present state.
            articleSummary = dataCollection.GetArticleSummary(articleSummary.Hashcode);

            _articleSummary = articleSummary;
            DataGrid.ItemsSource = null;

            if (forceCalculation || this.CheckBoxAutoCalc.IsChecked == true)
            {
                // Works on a sorted copy so the caller's list keeps its order; after sorting, the
                // first and last entries give the range shown in the pickers.
                List<WorkingDay> newWorkingDays = new List<WorkingDay>();
                newWorkingDays.AddRange(workingDays);
                newWorkingDays = newWorkingDays.OrderBy(wd => wd.Date).ToList();

                // An empty list falls back to the current week, as in Initialize; otherwise the
                // pickers mirror the first Date and the last EndDate.
                this.DatePickerStart.SelectedDate = newWorkingDays.LastOrDefault() != null ? newWorkingDays.FirstOrDefault().Date : WorkingDayController.FirstDateOfWeekISO8601(DateTime.Now.Year, DateTimeFormatInfo.CurrentInfo.Calendar.GetWeekOfYear(DateTime.Now, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday));
                this.DatePickerEnd.SelectedDate = newWorkingDays.LastOrDefault() != null ? newWorkingDays.LastOrDefault().EndDate : this.DatePickerStart.SelectedDate.Value.AddDays(6);

                decimal amount = articleSummary.CountNotBroken;

                this.GridContainerNotification.Visibility = Visibility.Collapsed;

                // An unmanaged non-container shows "∞"; a non-offset container shows the container
                // notification and a total computed for the current moment; every other case shows
                // CountNotBroken.
                if (this._articleSummary != null && this._articleSummary.ManagementType == ArticleManagementType.NoManagement && this._articleSummary.ArticleVariation != ArticleVariation.Container)
                {
                    this.LabelCountValue.Content = "∞";
                }
                else if (this._articleSummary != null && this._articleSummary.ArticleVariation == ArticleVariation.Container && !this._articleSummary.IsOffsetContainer)
                {
                    this.GridContainerNotification.Visibility = Visibility.Visible;

                    if (!this._articleSummary.IsOffsetContainer)
                    {
                        amount = ArticleController.CalculateTotalContainerAmount(this._articleSummary, DateTime.Now, DateTime.Now);
                    }
                    this.LabelCountValue.Content = amount;
                }
                else
                {
                    this.LabelCountValue.Content = amount;
                }

                // amountData is passed by ref, so the calculation may change it, and the value
                // after this call drives both the padding and the column count below.
                List<ArticleSummaryEmploymentDataRow> articleSummaryEmployment = ArticleController.CalculateArticleSummaryEmployment(this._dataCollection, articleSummary, ref amountData, newWorkingDays, revisionBaseName, revision);
                foreach (ArticleSummaryEmploymentDataRow row in articleSummaryEmployment)
                {
                    // Pads each row's Data with nulls up to amountData so every Data[i] column
                    // binding has an index to resolve; null cells render empty and are ignored on
                    // double-click.
                    for (int i = row.Data.Count; i < amountData; i++)
                        row.Data.Add(null);
                }

                // Rebuilds the numbered columns from scratch on each call; for amountData 17 this
                // gives headers "1" to "17" bound to Data[0] to Data[16].
                DataGrid.Columns.Clear();
                for (int i = 0; i < amountData; i++)
                {
                    DataGridBoundTemplateColumn dataGridTemplateColumn = new DataGridBoundTemplateColumn();
                    dataGridTemplateColumn.Binding = new System.Windows.Data.Binding(String.Format("Data[{0}]", i));
                    dataGridTemplateColumn.Header = String.Format("{0}", i + 1);
                    dataGridTemplateColumn.TemplateName = "DataTemplateSummaryEmploymentData";
                    DataGrid.Columns.Add(dataGridTemplateColumn);
                }

                // The fixed columns are inserted in front of the numbered ones. Because Available
                // is inserted at 3 and then pushed right by the later inserts at 3, 4 and 5, the
                // final order is Date, Booked, Reserved, Broken, Total usable, External,
                // Available.
                this.DataGrid.Columns.Insert(0, DataGridFactory.CreateDateTimeColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridDate"), "Date", this._dataCollection.Configuration.DateFormat.ShortDateFormat));
                this.DataGrid.Columns.Insert(1, DataGridFactory.CreateTextColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridBooked"), "AmountBooked"));
                this.DataGrid.Columns.Insert(2, DataGridFactory.CreateTextColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridSummaryEmploymentReserved"), "AmountReserved"));
                this.DataGrid.Columns.Insert(3, DataGridFactory.CreateTextColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridAvailableQuantity"), "AmountAvailable"));
                this.DataGrid.Columns.Insert(3, DataGridFactory.CreateTextColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridBrokenQuantity"), "AmountBroken"));
                this.DataGrid.Columns.Insert(4, DataGridFactory.CreateTextColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridCountUsable"), "AmountTotal"));
                this.DataGrid.Columns.Insert(5, DataGridFactory.CreateTextColumn(this._dataCollection.Configuration.TranslationCollection.GetTranslation("GridAmountExternal"), "AmountExternal"));

                // Bound only after all columns exist, which completes the clear-then-rebuild
                // sequence.
                DataGrid.ItemsSource = articleSummaryEmployment;
            }
        }

        /// <summary>
        /// Takes the element directly under the mouse; a parent of type Border marks it as content
        /// of a data cell. Its DataContext is cast to ArticleSummaryEmploymentData, so any other
        /// DataContext type throws and is logged. When the cell holds a process, that process opens
        /// through the tab manager.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                IInputElement inputElement = e.MouseDevice.DirectlyOver;
                if (inputElement != null && inputElement is FrameworkElement && ((FrameworkElement)inputElement).Parent is System.Windows.Controls.Border)
                {
                    ArticleSummaryEmploymentData articleSummaryEmployment = (ArticleSummaryEmploymentData)((FrameworkElement)inputElement).DataContext;
                    if (articleSummaryEmployment != null && articleSummaryEmployment.Process != null)
                    {
                        this._tabManager.EditObject(this._owner, this._dataCollection, articleSummaryEmployment.Process);
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Writes the current checkbox state to the configuration, so the next Initialize restores
        /// it and DisplayData calls without forcing honour it.
        /// </summary>
        private void CheckBoxAutoCalc_Changed(object sender, RoutedEventArgs e)
        {
            try
            {
                this._dataCollection.Configuration.ArticleSummaryEmploymentUserControlAutoDisplayData = CheckBoxAutoCalc.IsChecked == true;
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
    }
}
