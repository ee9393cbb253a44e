namespace IxriNo.Visuals.Resources
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.Visuals.Models;

    /// <summary>
    /// Provides methods to interact with a zusätzliche zur Kalkulation angezeigten Overview.
    /// </summary>
    public partial class AdditionalWorkspaceArticleProcessOverviewUserControl : UserControl, ITabUserControl
    {
        #region Fields

        private Window _owner;
        private DataCollection _dataCollection;
        private ThreadUtilities _threadUtilities;

        #endregion

        #region Properties

        /// <inheritdoc cref="IxriNo.DataWarehouse.Models.Storable.Process"/>
        public Process CurrentProcess { get; set; }

        /// <inheritdoc cref="ITabUserControl.Identification"/>
        public string Identification { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdditionalWorkspaceArticleProcessOverviewUserControl" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dataCollection">An instance of <see cref="DataCollection"/>.</param>
        /// <param name="threadUtilities">An instance of <see cref="ThreadUtilities"/>.</param>
        /// <param name="identification">The unique identification of this instance.</param>
        /// <param name="tabManager">The tabManager</param>
        /// <param name="articleChooseManager">The articleChooseManager.</param>
        /// <param name="processTabUid">The currently selected tab which displays processes.</param>
        public AdditionalWorkspaceArticleProcessOverviewUserControl(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification, ITabManager tabManager, IArticleChooseManager articleChooseManager, string processTabUid)
        {
            // InitializeComponent must run first, because Initialize writes to the named controls
            // and they are null until the XAML is loaded.
            InitializeComponent();

            Initialize(owner, dataCollection, threadUtilities, identification, tabManager, articleChooseManager, processTabUid);
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Augments fields with information from lover parts of the software.
        /// </summary>
        /// <param name="process">The currently processed process.</param>
        /// <param name="summary">The current summary.</param>
        /// <param name="processType">The value which indicates, which information concerning the process should be displayed.</param>
        /// <param name="workingDays">A list of days which indicate working days.</param>
        /// <param name="revisionBaseName">The name identifying the base type of the article.</param>
        /// <param name="revision">The revision of the article.</param>
        /// <param name="informationMessage">The message displayed on information label.</param>
        public void AugmentForm(Process process, ArticleSummary summary, ProcessType processType, List<WorkingDay> workingDays, string revisionBaseName, int revision, string informationMessage)
        {
            // Whatever fails here is only logged, and the finally block still closes the splash
            // screen, so a failed update never leaves the loading indicator open.
            try
            {
                // With automatic update switched off, the panels keep their last content and
                // CurrentProcess is left unchanged.
                if (this.CheckBoxActivateAutomaticCalculation.IsChecked == true)
                {
                    this.CurrentProcess = process;

                    // The splash screen is shown only when an update really runs, but it is
                    // stopped in the finally block on every call, including when the switch is
                    // off.
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);

                    // Only rental articles with at least one working day are shown; a null
                    // summary, any other article type, or a null or empty day list clears the
                    // panel.
                    if (summary != null &&
                        summary.ArticleType.In(new[] { ArticleType.Rental }) &&
                        workingDays != null &&
                        workingDays.Count > 0)
                    {
                        // The days are sorted by date because First and Last are read next, so the
                        // incoming list may arrive in any order.
                        var orderedWorkingDays = workingDays.OrderBy(w => w.Date);

                        // The range runs from two days before the first working day to two days
                        // after the last one, with times removed. For example, working days on the
                        // 10th and 12th give the 8th to the 14th.
                        var start = orderedWorkingDays.First().Date.Date.AddDays(-2);
                        var end = orderedWorkingDays.Last().Date.Date.AddDays(2);
                        this.SetAvailabilityOverview(summary, start, end);

                        this.SetArticleSummaryEmployment(summary, start, end, revisionBaseName, revision);

                        // The process list receives the unsorted working days as they were passed
                        // in, not the sorted copy.
                        this.ProcessTabUserControl.DisplayProcesses(summary, processType, workingDays);
                        this.LabelInformation.Content = informationMessage;
                    }
                    else
                    {
                        // ClearAll also resets CurrentProcess to null, so a process without
                        // displayable data is not kept as current.
                        this.ClearAll();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen();
            }
        }

        /// <summary>
        /// Clears all tabs.
        /// </summary>
        public void ClearAll()
        {
            // The sub-controls are emptied, the label shows the translated no-data text, and
            // CurrentProcess is set to null.
            this.AvailabilityOverviewUserControl.Clear();
            this.ArticleSummaryEmploymentUserControl.Clear();
            this.ProcessTabUserControl.Clear();
            this.LabelInformation.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataToDisplay");
            this.CurrentProcess = null;
        }

        /// <inheritdoc cref="ITabUserControl.ReOpen"/>
        public void ReOpen()
        {
            // When the tab is reopened, the availability control has its data collection events
            // attached again; CleanUpGarbage is the counterpart.
            this.AvailabilityOverviewUserControl.AddEventsToDataCollection();
        }

        /// <inheritdoc cref="ITabUserControl.CleanUpGarbage"/>
        public void CleanUpGarbage()
        {
            this.AvailabilityOverviewUserControl.CleanUpGarbage();
        }

        #endregion

        #region Private

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="dataCollection">An instance of <see cref="DataCollection"/>.</param>
        /// <param name="threadUtilities">An instance of <see cref="ThreadUtilities"/>.</param>
        /// <param name="identification">The unique identification of this instance.</param>
        /// <param name="tabManager">The tabManager</param>
        /// <param name="articleChooseManager">The articleChooseManager.</param>
        /// <param name="processTabUid">The currently selected tab which displays processes.</param>
        private void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities, string identification, ITabManager tabManager, IArticleChooseManager articleChooseManager, string processTabUid)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _threadUtilities = threadUtilities;
            this.Identification = identification;

            // The availability row is collapsed unless both settings are exactly true; a null
            // setting counts as off. SetAvailabilityOverview repeats this check on every update.
            if (!_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation == true ||
                !_dataCollection.IxriNoSettings.CalculateTemporaryWarehouseAvailability == true)
            {
                this.CollapseAvailabilityOverviewUserControl(true);
            }

            this.TranslateControls();
            // Setting IsChecked here raises Checked, which writes the same value back to the
            // configuration and calls ClearAll. ClearAll needs _dataCollection, so the fields must
            // be assigned before this line.
            this.CheckBoxActivateAutomaticCalculation.IsChecked = _dataCollection.Configuration.AdditionalWorkspaceArticleProcessOverviewUserControl_ActivateAutomaticCalculation.GetValueOrDefault();
            this.AvailabilityOverviewUserControl.Initialize(dataCollection, owner, articleChooseManager, tabManager);
            // The availability control is switched to single-article mode after Initialize,
            // because only one article is shown here.
            this.AvailabilityOverviewUserControl.SingleArticleMode();
            this.ArticleSummaryEmploymentUserControl.Initialize(owner, dataCollection, tabManager, string.Empty);
            this.ProcessTabUserControl.Initialize(owner, dataCollection, tabManager, processTabUid, true);
            // The panel starts empty until the first AugmentForm call with automatic update
            // switched on.
            this.ClearAll();
        }

        /// <summary>
        /// Translates the controls.
        /// </summary>
        private void TranslateControls()
        {
            this.LabelInformation.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataToDisplay");
            this.CheckBoxActivateAutomaticCalculation.Content = _dataCollection.GetTranslation("CheckBoxActivateAutomaticCalculation");
        }

        /// <summary>
        /// Sets the article summary employment.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        /// <param name="revisionBaseName">The name identifying the base type of the article. If not present, it is deducted from the <paramref name="summary"/>.</param>
        /// <param name="revision">The revision of the article, if not present, it is deducted from the <paramref name="summary"/>.</param>
        private void SetArticleSummaryEmployment(ArticleSummary summary, DateTime start, DateTime end, string revisionBaseName, int revision)
        {
            decimal count;

            // The value passed as count is capped at 100; below that it is the unbroken count plus
            // 10. For example, 40 gives 50, and 95 gives 105.
            if (summary.CountNotBroken >= 100)
            {
                count = 100;
            }
            else
            {
                count = summary.CountNotBroken + 10;
            }

            // The date pickers, revision name and revision are set before DisplayData, because
            // DisplayData runs with these values already in place.
            this.ArticleSummaryEmploymentUserControl.DatePickerStart.SelectedDate = start;
            this.ArticleSummaryEmploymentUserControl.DatePickerEnd.SelectedDate = end;
            this.ArticleSummaryEmploymentUserControl.RevisionBaseName = revisionBaseName;
            this.ArticleSummaryEmploymentUserControl.Revision = revision;
            this.ArticleSummaryEmploymentUserControl.DisplayData(_dataCollection, summary, count, true, false);
        }

        /// <summary>
        /// Sets the availability overview.
        /// </summary>
        /// <param name="summary">The summary.</param>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        private void SetAvailabilityOverview(ArticleSummary summary, DateTime start, DateTime end)
        {
            // Both settings are checked again on every update, so changing them at runtime takes
            // effect at the next update.
            if (_dataCollection.IxriNoSettings.EnableTemporaryWarehouseAvailabilityCalculation == true &&
                _dataCollection.IxriNoSettings.CalculateTemporaryWarehouseAvailability == true)
            {

                this.CollapseAvailabilityOverviewUserControl(false);
                this.AvailabilityOverviewUserControl.AugmentForm(summary, start, end);
            }
            else
            {
                this.CollapseAvailabilityOverviewUserControl(true);
            }
        }

        /// <summary>
        /// Collapses the availability overview user control.
        /// </summary>
        /// <param name="collapse">True if the overview user shold be collapse; otherwise false.</param>
        private void CollapseAvailabilityOverviewUserControl(bool collapse = true)
        {
            var row = Grid.GetRow(this.AvailabilityOverviewUserControl);

            // A collapsed row gets Auto height so it takes no space; a visible row gets a star
            // share like the other rows.
            this.SetRowHeightForIndex(row, collapse ? "Auto" : "*");
            this.AvailabilityOverviewUserControl.Visibility = collapse ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Sets the height of the row on the given index with the given value.
        /// </summary>
        /// <param name="index">The index of the row.</param>
        /// <param name="height">The height of the row.</param>
        private void SetRowHeightForIndex(int index, string height)
        {
            var converter = new GridLengthConverter();
            // The index is the row where the availability control is placed in MainGrid, so it
            // always lies inside RowDefinitions.
            this.MainGrid.RowDefinitions[index].Height = (GridLength)converter.ConvertFromString(height);
        }

        #endregion

        #region EventTriggered
        /// <summary>
        /// Handles the CheckedChanged event of the checkBoxActivateAutomaticCalculation control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CheckBoxActivateAutomaticCalculation_CheckedChangd(object sender, RoutedEventArgs e)
        {
            try
            {
                // The switch state is saved to the configuration as soon as it changes, and a null
                // state is saved as false.
                _dataCollection.Configuration.AdditionalWorkspaceArticleProcessOverviewUserControl_ActivateAutomaticCalculation = this.CheckBoxActivateAutomaticCalculation.IsChecked.GetValueOrDefault();
                // The panel is cleared in both directions, so content from before the change is
                // never shown; new content only comes with the next AugmentForm call.
                this.ClearAll();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
        #endregion
    }
}
