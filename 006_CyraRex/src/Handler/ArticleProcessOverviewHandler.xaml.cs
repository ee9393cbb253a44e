/*
 * A WPF window that lists the processes linked to an article summary, in one of two modes. The
 * first constructor shows an employment summary panel and keeps the processes whose date span
 * touches a given set of working days. The second hides that panel and shows the processes of one
 * process type, with no date filter. Both constructors run Initialize first, which builds the
 * controls, binds Cancel and Escape, sets translated texts and prepares both user controls.
 * Loading happens behind a splash screen, and closing the window cleans up the process tab and
 * reactivates the owner.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleProcessOverviewHandler.xaml
    /// </summary>
    public partial class ArticleProcessOverviewHandler : Window
    {
        /// <summary>
        /// Set once in Initialize and used for the translated window title and button text.
        /// </summary>
        private IxriNo.DataWarehouse.DataCollection _dataCollection;

        /// <summary>
        /// Bound in HandleCommandBindings to ButtonCancel_Click, so the button and the Escape key
        /// both close the window.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();

        public ArticleProcessOverviewHandler(DataCollection dataCollection, ArticleSummary summary, ProcessType processType,
            List<WorkingDay> workingDays, string revisionBaseName, int revision)
        {
            // Initialize must come first because the named controls passed to LoadAndShowData
            // exist only after InitializeComponent has run.
            Initialize(dataCollection, revisionBaseName, revision);
            LoadAndShowData(dataCollection, summary, processType, workingDays, this, ArticleSummaryEmploymentUserControl,
                ProcessTabUserControl, revisionBaseName, revision);
        }

        public ArticleProcessOverviewHandler(DataCollection dataCollection, ArticleSummary summary, ProcessType processType,
            string revisionBaseName, int revision)
        {

            Initialize(dataCollection, revisionBaseName, revision);
            // Collapsing the summary panel and setting its grid column to Auto lets the column
            // shrink to zero width, so the process tab takes the space.
            ArticleSummaryEmploymentUserControl.Visibility = Visibility.Collapsed;
            GridLengthConverter gridLengthConverter = new GridLengthConverter();
            GridEmploymentProcesses.ColumnDefinitions[0].Width = (GridLength)(gridLengthConverter.ConvertFromString("Auto"));

            List<Process> employmentProcesses = dataCollection.GetProcessesForArticleSummary(summary).Where(p => p.ProcessType == processType).ToList();

            ProcessTabUserControl.DisplayProcesses(employmentProcesses);
        }

        private void Initialize(DataCollection dataCollection, string revisionBaseName, int revision)
        {

            // Named XAML elements such as ButtonCancel are null until this call, so every later
            // step depends on it.
            InitializeComponent();

            _dataCollection = dataCollection;


            HandleCommandBindings();

            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleProcessOverview");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");

            // Both user controls receive the same TabManager instance from
            // GetInstantiatedTabManager.
            ArticleSummaryEmploymentUserControl.Initialize(this, dataCollection, TabManager.GetInstantiatedTabManager(), revisionBaseName, revision);
            ProcessTabUserControl.Initialize(this, dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
        }

        private void HandleCommandBindings()
        {
            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Static, and it works only on the controls passed in. Exceptions are logged rather than
        /// rethrown, and the finally block stops the splash screen on every path, including the
        /// early return.
        /// </summary>
        public static void LoadAndShowData(DataCollection dataCollection, ArticleSummary summary, ProcessType processType, 
            List<WorkingDay> workingDays, Window owner, ArticleSummaryEmploymentUserControl articleSummaryEmploymentUserControl,
            ProcessTabUserControl processTabUserControl, string revisionBaseName, int revision)
        {
            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Loading);
                SplashScreenFactory.SetCurrentStateInfo(string.Empty);

                // With no working days it returns before anything is displayed, so both controls
                // stay empty.
                if (workingDays == null || workingDays.Count == 0)
                {
                    return;
                }

                // Sorting by Date lets First and Last bound the range: the range starts at the
                // first day's Date and ends at the last day's EndDate. For example, 3 Jan to 5 Jan
                // yields 3, 4 and 5 Jan, all at midnight.
                workingDays = workingDays.OrderBy(wd => wd.Date).ToList();
                DateTime workingDayFrom = workingDays.First().Date.Date;
                DateTime workingDayTo = workingDays.Last().EndDate.Date;
                List<DateTime> daysAv = new List<DateTime>();
                var hulp = workingDayFrom;
                daysAv.Add(hulp);
                while (hulp.Date != workingDayTo.Date)
                {
                    hulp = hulp.AddDays(1);
                    daysAv.Add(hulp);
                }

                List<IxriNo.DataWarehouse.Models.Storable.Process> processesAll = dataCollection.GetProcessesForArticleSummary(summary);
                List<IxriNo.DataWarehouse.Models.Storable.Process> processesInWorkingDay = new List<IxriNo.DataWarehouse.Models.Storable.Process>();

                foreach (var process in processesAll)
                {
                    // A process without both a first and a last working day cannot be placed on
                    // the calendar, so it is skipped.
                    if (!process.FirstWorkingDay.HasValue)
                        continue;

                    if (!process.LastWorkingDay.HasValue)
                        continue;

                    List<DateTime> days = new List<DateTime>();
                    // hulp2 may keep a time of day, so the loop compares only .Date and the lookup
                    // below uses day.Date.
                    DateTime hulp2 = process.FirstWorkingDay.Value;
                    days.Add(hulp2);
                    while (hulp2.Date != process.LastWorkingDay.Value.Date)
                    {
                        hulp2 = hulp2.AddDays(1);
                        days.Add(hulp2);
                    }

                    foreach (DateTime day in days)
                    {
                        // A single shared day is enough, so the loop breaks on the first match.
                        // The Contains check stops a process that appears twice in processesAll
                        // from being added twice.
                        if (daysAv.Contains(day.Date) && !processesInWorkingDay.Contains(process))
                        {
                            processesInWorkingDay.Add(process);
                            break;
                        }
                    }
                }

                // Traced: CountNotBroken 40 gives 50, 95 gives 105, and 120 gives 100.
                decimal EmployeNummer = default(decimal);
                if (summary.CountNotBroken >= 100)
                {
                    EmployeNummer = 100;
                }
                else
                {
                    EmployeNummer = summary.CountNotBroken + 10;
                }

                articleSummaryEmploymentUserControl.DisplayData(dataCollection, summary,EmployeNummer, workingDays, 
                    revisionBaseName, revision,false);
                processTabUserControl.DisplayProcesses(processesInWorkingDay);
               
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        #region Eventhandlers

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing raises Window_Closed, which does the cleanup.
                Close();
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
                // Stops the splash screen once the window has loaded and brings the window to the
                // front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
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
                // Cleanup runs before the owner is reactivated. If Owner is null, only the cleanup
                // happens.
                CleanUpGarbage();

                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        #endregion

        #region [Clean-Up Garbage] 

        /// <summary>
        /// Only the process tab is cleaned up here.
        /// </summary>
        private void CleanUpGarbage()
        {
            ProcessTabUserControl.CleanUpGarbage();
        }

        #endregion


    }
}
