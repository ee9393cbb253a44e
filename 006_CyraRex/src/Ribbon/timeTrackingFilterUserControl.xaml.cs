/*
 * Filter panel for time-tracking entries. It keeps the current criteria in public properties:
 * process, person, project, trade, paid state, search text, date range and row limit. Each user
 * action updates one or more of these and then calls ReRenderDataGrid, which looks for an
 * enclosing TimeTrackingUserControl or TimeTrackingTabItemControl and asks its GridTimeTracking to
 * render again. Initialize must run before the user interacts, because the handlers read the
 * DataCollection and owner window it stores. The row limit is saved back to the configuration on
 * every re-render, under a tab-item or user-control key chosen by IsTabItem.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Ribbon
{
    public partial class TimeTrackingFilterControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Owner window given to the person, process and project choose dialogs, so they open over
        /// it.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// True only while ComboBoxPeriod_SelectionChanged writes both date pickers. While it is
        /// set, the date handler still copies the dates into FilterStart and FilterEnd but skips
        /// its own re-render.
        /// </summary>
        private bool _filtering;
        /// <summary>
        /// Null until Initialize runs; TextBox_KeyDown checks for null before filtering.
        /// </summary>
        private DataCollection _dataCollection;

        #endregion

        public Process FilterProcess { get; set; }

        public Person FilterPerson { get; set; }

        public Project FilterProject { get; set; }

        public Trade FilterTrade { get; set; }

        /// <summary>
        /// Holds the NumericValue of the selected PaidType, not the PaidType object.
        /// </summary>
        public int FilterIsPaid { get; set; }

        public string FilterText { get; set; }

        public DateTime? FilterStart { get; set; }

        public DateTime? FilterEnd { get; set; }

        /// <summary>
        /// Copied from NumericUpDownLimit at initialization, on the search button and on Enter in
        /// the search box. ReRenderDataGrid writes it to the configuration.
        /// </summary>
        public int FilterLimit { get; set; }

        /// <summary>
        /// Chooses which configuration limit is read at start and written on every re-render.
        /// </summary>
        public bool IsTabItem { get; set; }



        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeTrackingFilterControl"/> class.
        /// </summary>
        public TimeTrackingFilterControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The fields are assigned before TranslateControls and InitializeFilter because both read
        /// _dataCollection. IsTabItem must also be set before InitializeFilter, which uses it to
        /// pick the starting limit.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner, bool isTabItem)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            IsTabItem = isTabItem;

            TranslateControls();
            InitializeFilter();
        }

        #endregion

        #region Private

        public void TranslateControls()
        {
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            ButtonReset.Text = controlTranslator.TranslateCode("RibbonLargeReset");

            TextBoxSearchUserControl.TranslateControls(_dataCollection);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipPaymentFilterTextBox");

            ButtonSearch.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(ButtonSearch, "ToolTipFilterSearchButton");

            controlTranslator.TranslateToolTipOfButton(ButtonSelectPerson, "SelectPerson");
            controlTranslator.TranslateToolTipOfButton(ButtonSelectProcess, "SelectProcess");
            controlTranslator.TranslateToolTipOfButton(ButtonSelectProject, "SelectProject");

            // While nothing is chosen, these text boxes show a translated prompt. The select
            // handlers and the reset button put the same prompt back.
            TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
            TextBoxProject.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProject");
            TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
        }

        private void InitializeFilter()
        {
            // Trades are sorted by their display text. A Trade with a null Hashcode is then put at
            // index 0, so the list always starts with this blank entry, even when there are no
            // trades.
            var trades = _dataCollection.Trades.OrderBy(t => t.ToString()).ToList();
            trades.Insert(0, new Trade { Hashcode = null });
            ComboBoxTrade.ItemsSource = trades;

            //Defaultwert auf, standardlimit oder eingestellten Limit setzen.
            if (IsTabItem)
            {
                // A stored limit of 0 falls back to 1000. For example, a stored 0 shows 1000,
                // while a stored 250 shows 250.
                NumericUpDownLimit.Value = _dataCollection.Configuration.TimeTrackingTabItemSQLLimit == 0 ?  1000 : _dataCollection.Configuration.TimeTrackingTabItemSQLLimit;
            }
            else
            {
                NumericUpDownLimit.Value = _dataCollection.Configuration.TimeTrackingUserControlSQLLimit == 0 ?  1000 : _dataCollection.Configuration.TimeTrackingUserControlSQLLimit;
            }

            // The filter limit is seeded from the control, so a render triggered before any search
            // already uses the configured limit.
            FilterLimit = NumericUpDownLimit.Value;

            ComboBoxPeriod.ItemsSource = SpecialDateRelativeToToday.GetSpecialDates();

            ComboBoxIsPaid.ItemsSource = PaidType.GetPaidTypes();
            // Undefined is the starting paid choice, and the reset button returns to it.
            ComboBoxIsPaid.SelectedItem = PaidType.Undefined;
        }

        #region Events

        /// <summary>
        /// Only the Return key applies the filter. The search text and the limit are read only here
        /// and in ButtonSearch_Click, so other handlers re-render with the last applied text and
        /// limit.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (_dataCollection != null)
                {
                    if (e.Key == Key.Return)
                    {
                        FilterText = TextBoxSearchUserControl.TextBoxSearch.Text;
                        FilterLimit = NumericUpDownLimit.Value;
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterText = TextBoxSearchUserControl.TextBoxSearch.Text;
                FilterLimit = NumericUpDownLimit.Value;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// The previous person filter is cleared before the dialog opens. If the dialog is
        /// cancelled or returns no person, the person filter stays empty instead of reverting. The
        /// dialog is limited to PersonType.Crew, and the grid re-renders whatever the outcome.
        /// </summary>
        private void ButtonSelectPerson_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterPerson = null;
                TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");

                var handler = new Handler.PersonChooseHandler(_dataCollection, PersonType.Crew);
                handler.Owner = _owner;
                handler.ShowDialog();

                if (handler.Saved && handler.CurrentPerson != null)
                {
                    FilterPerson = handler.CurrentPerson;
                    TextBoxPerson.Text = handler.CurrentPerson.ToString();
                }

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSelectProcess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterProcess = null;
                TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");

                var handler = new Handler.ProcessChooseHandler(_dataCollection, false);
                handler.Owner = _owner;
                handler.ShowDialog();

                // Only Saved is checked before CurrentProcess is read for both the text box and
                // the filter. If the dialog is cancelled, the process filter stays cleared.
                if (handler.Saved)
                {
                    TextBoxProcess.Text = handler.CurrentProcess.ToString();
                    FilterProcess = handler.CurrentProcess;
                }

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonSelectProject_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FilterProject = null;
                TextBoxProject.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProject");

                var handler = new Handler.ProjectChooseHandler(_dataCollection);
                handler.Owner = _owner;
                handler.ShowDialog();

                // Only Saved is checked before CurrentProject is read. If the dialog is cancelled,
                // the project filter stays cleared.
                if (handler.Saved)
                {
                    TextBoxProject.Text = handler.CurrentProject.ToString();
                    FilterProject = handler.CurrentProject;
                }

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ComboBoxTrade_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Choosing the blank first entry stores that placeholder Trade. A null selection,
                // as set by reset, stores null.
                FilterTrade = (Trade)ComboBoxTrade.SelectedItem;
                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both dates are read from the pickers whichever one raised the event, so
                // FilterStart and FilterEnd always match the two pickers.
                FilterStart = DatePickerStart.SelectedDate;
                FilterEnd = DatePickerEnd.SelectedDate;
                if (!_filtering)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Example: picking a period sets _filtering, and writing the start picker copies the new
        /// start and the old end without a render. Writing the end picker copies both new dates,
        /// again without a render. Clearing the flag and calling ReRenderDataGrid then gives a
        /// single render for the pair. A null selection, as set by reset, is ignored, so cleared
        /// dates stay cleared.
        /// </summary>
        private void ComboBoxPeriod_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxPeriod.SelectedItem != null)
            {
                var selectedPeriod = (SpecialDateRelativeToToday)ComboBoxPeriod.SelectedItem;

                _filtering = true;
                DatePickerStart.SelectedDate = selectedPeriod.GetStart(null);
                DatePickerEnd.SelectedDate = selectedPeriod.GetEnd(null);
                _filtering = false;

                ReRenderDataGrid();
            }
        }

        private void ComboBoxIsPaid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxIsPaid.SelectedItem != null)
                {
                    // The selected item is cast to PaidType, and only its numeric value is kept as
                    // the filter.
                    FilterIsPaid = (ComboBoxIsPaid.SelectedItem as PaidType).NumericValue;

                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxSearchUserControl.TextBoxSearch.Text = String.Empty;
                TextBoxSearchUserControl.TextBoxSearch.Focus();

                // The person, process and project filters are cleared only when their select
                // button is enabled, so a selection behind a disabled button survives a reset.
                if (ButtonSelectPerson.IsEnabled)
                {
                    FilterPerson = null;
                    TextBoxPerson.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChoosePerson");
                }

                if (ButtonSelectProcess.IsEnabled)
                {
                    FilterProcess = null;
                    TextBoxProcess.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProcess");
                }

                if (ButtonSelectProject.IsEnabled)
                {
                    FilterProject = null;
                    TextBoxProject.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeChooseProject");
                }

                // Setting these selections and dates can raise their own change handlers, each of
                // which may render. The final call below renders once more with all criteria
                // reset.
                ComboBoxIsPaid.SelectedItem = PaidType.Undefined;
                ComboBoxTrade.SelectedItem = null;
                DatePickerEnd.SelectedDate = null;
                DatePickerStart.SelectedDate = null;
                ComboBoxPeriod.SelectedItem = null;

                ReRenderDataGrid();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }



        #endregion

        #endregion

        /// <summary>
        /// The grid is looked up on a TimeTrackingUserControl ancestor first and on a
        /// TimeTrackingTabItemControl ancestor only if none is found. If neither exists, nothing is
        /// rendered, but the limit is still saved. Any exception is logged and not rethrown.
        /// </summary>
        public void ReRenderDataGrid()
        {
            try
            {
                //UserControl or TabItem?
                var parent = this.FindParent<TimeTrackingUserControl>();
                if (parent != null)
                {
                    parent.GridTimeTracking.ReRenderDataGrid();
                }
                else
                {
                    var parentTabItem = this.FindParent<TimeTrackingTabItemControl>();
                    if (parentTabItem != null)
                    {
                        parentTabItem.GridTimeTracking.ReRenderDataGrid();
                    }
                }
                // Saving the limit here means the next Initialize of the same host kind starts
                // with the last limit used.
                if (IsTabItem)
                {
                    _dataCollection.Configuration.TimeTrackingTabItemSQLLimit = FilterLimit;
                }
                else
                {
                    _dataCollection.Configuration.TimeTrackingUserControlSQLLimit = FilterLimit;
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }
    }
}
