/*
 * Edits a report's name, base query, X axis, Y axis and data fields, and filters, and previews the
 * result as bar and pie charts drawn from random sample data. Initialize must run first: it stores
 * the data collection that supplies translations and configuration, and it fills the query list.
 * AugmentForm loads an existing report into the controls. The query selection handler rebuilds the
 * field lists and filter editors, and the field selection handler redraws the preview.
 * AugmentReportByForm copies the form state back into a report.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources.Reporting;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ReportEditorUserControl.xaml
    /// </summary>
    public partial class ReportEditorUserControl
    {
        #region Private Fields

        /// <summary>
        /// Set by Initialize; every translation lookup and the SQLite check read their
        /// configuration from it.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Query of the selected entry in ComboBoxQueries; its ReportFields feed all three field
        /// pickers.
        /// </summary>
        private ReportQuery _currentQuery;
        /// <summary>
        /// Report loaded by AugmentForm, or null for a new report; while it is set, each query
        /// change is written into it and its prepared query supplies the filters.
        /// </summary>
        private Report _currentReport;

        #endregion Private Fields

        #region Public Constructors

        public ReportEditorUserControl()
        {
            InitializeComponent();
            // The preview needs real layout sizes, so the first draw waits until the control is
            // loaded.
            this.Loaded += ReportEditorUserControl_Loaded;
        }

        private void ReportEditorUserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Called with null arguments to draw the initial preview; the handler does not use
            // either argument.
            ComboBoxFields_SelectionChanged(null, null);
        }

        #endregion Public Constructors

        #region Private Properties

        private ObservableCollection<ReportDataRow> ReportDataRow { get; set; }

        #endregion Private Properties

        #region Public Properties
        public Report CurrentReport { get; set; }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            TranslateControls();
            HandleCommandBindings();

            // With SQLite, only queries flagged as compatible are offered; the original key/value
            // pairs are kept, so keys stay valid indexes into BaseQueries.All.
            if (_dataCollection.Configuration.IsSqlite)
            {
                ComboBoxQueries.ItemsSource = BaseQueries.All.Where(bq => bq.Value.IsSqLiteCompatible).ToList();
            }
            else
            {
                ComboBoxQueries.ItemsSource = BaseQueries.All;
            }
            ComboBoxQueries.SelectedIndex = 0;
        }

        private void HandleCommandBindings()
        {
        }

        /// <summary>
        /// Sets each label from its translation code; it needs _dataCollection, so it runs after
        /// the fields are stored.
        /// </summary>
        private void TranslateControls()
        {
            LabelAxisX.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormXAxis");
            LabelAxisY.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormYAxis");
            LabelData.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormData");
            LabelFilter.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormFilter");
            LabelName.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormName");
            LabelQueries.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormQuery");
            LabelPreview.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPreview");
            ImageInfoReportFilter.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ImageInfoReportFilter");
        }

        /// <summary>
        /// _currentReport is set first, so the explicit handler call at the end assigns the query
        /// to this report and builds the filter editors from its prepared query.
        /// </summary>
        public void AugmentForm(Report report)
        {
            _currentReport = report;
            TextBoxName.Text = report.Name;
            // A new pair with the same key and query is used as the selection; it matches the
            // listed item through the field-by-field equality of KeyValuePair.
            ComboBoxQueries.SelectedItem = new KeyValuePair<int, ReportQuery>(report.BaseQueryIndex, BaseQueries.All[report.BaseQueryIndex]);
            ComboBoxAxisX.SelectedIndex = report.XAxisFieldIndex;
            ComboBoxAxisY.SelectedIndex = report.YAxisFieldIndex;
            ComboBoxData.SelectedIndex = report.DataFieldIndex;
            // Called directly so the filter panel is rebuilt for this report whether or not the
            // selection change raised the event.
            ComboBoxQueries_SelectionChanged(null, null);
        }

        private void ComboBoxQueries_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Items are pairs of index and query; with no selection the cast throws, and the
                // catch below logs it.
                KeyValuePair<int, ReportQuery> selectedItem = (KeyValuePair<int, ReportQuery>)ComboBoxQueries.SelectedItem;
                _currentQuery = selectedItem.Value;
                ComboBoxAxisX.ItemsSource = _currentQuery.ReportFields;
                ComboBoxAxisY.ItemsSource = _currentQuery.ReportFields;
                ComboBoxData.ItemsSource = _currentQuery.ReportFields;
                // Defaults apply only to a picker with no selection: the first field for X, the
                // second for Y, the third for data.
                if (ComboBoxAxisX.SelectedIndex == -1)
                {
                    ComboBoxAxisX.SelectedIndex = 0;
                }
                if (ComboBoxAxisY.SelectedIndex == -1)
                {
                    ComboBoxAxisY.SelectedIndex = 1;
                }
                if (ComboBoxData.SelectedIndex == -1)
                {
                    ComboBoxData.SelectedIndex = 2;
                }

                // Queries flagged ShowRawData hide the three field pickers and their labels;
                // Hidden keeps their space in the layout.
                if (_currentQuery.ShowRawData)
                {
                    ComboBoxAxisX.Visibility = Visibility.Hidden;
                    ComboBoxAxisY.Visibility = Visibility.Hidden;
                    ComboBoxData.Visibility = Visibility.Hidden;
                    LabelAxisX.Visibility = Visibility.Hidden;
                    LabelAxisY.Visibility = Visibility.Hidden;
                    LabelData.Visibility = Visibility.Hidden;
                }
                else
                {
                    ComboBoxAxisX.Visibility = Visibility.Visible;
                    ComboBoxAxisY.Visibility = Visibility.Visible;
                    ComboBoxData.Visibility = Visibility.Visible;
                    LabelAxisX.Visibility = Visibility.Visible;
                    LabelAxisY.Visibility = Visibility.Visible;
                    LabelData.Visibility = Visibility.Visible;
                }

                // The panel is rebuilt on each query change, so no editor from the previous query
                // remains.
                FilterUIPanel.Children.Clear();
                ReportQuery filterSource;
                // A loaded report gets the new query first and then supplies its prepared query,
                // so the filters reflect that report; a new form uses the bare query's filters.
                if (_currentReport != null)
                {
                    _currentReport.ReportQuery = _currentQuery;
                    filterSource = _currentReport.GetPreparedQuery();
                }
                else
                {
                    filterSource = _currentQuery;
                }
                foreach (ReportFilter rf in filterSource.ReportFilter)
                {
                    // Only filters whose modifier is a UserControl get an editor; the others have
                    // no entry in the panel, so AugmentReportByForm does not write them back.
                    if (rf.Modifier != null && rf.Modifier is UserControl)
                    {
                        EditableReportFilterUserControl erfuc = new EditableReportFilterUserControl(_dataCollection);
                        erfuc.CurrentFilter = rf;
                        // A WPF element can have only one parent, so the editor shows a copy and
                        // the filter's own modifier stays out of this panel.
                        erfuc.FilterPanel.Children.Add((UserControl)rf.Modifier.CloneObject());
                        FilterUIPanel.Children.Add(erfuc);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, leaving the form in whatever state it had
                // reached.
                ex.Log();
            }
        }

        private void ComboBoxFields_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Draws only when the control is loaded, GridMain's first column has a width and
                // all three pickers have a selection; otherwise the previous preview stays.
                if (IsLoaded && GridMain.ColumnDefinitions[0].ActualWidth > 0 && ComboBoxAxisX.SelectedItem != null && ComboBoxAxisY.SelectedItem != null && ComboBoxData.SelectedItem != null)
                {
                    // The sample table has 13 columns: a row label followed by 12 values.
                    DataTable dataTable = new DataTable();
                    for (int i = 0; i < 13; i++)
                    {
                        dataTable.Columns.Add(String.Format("Column {0}", (i + 1).ToString()), typeof(SortableObject));
                    }
                    Random random = new Random();
                    // Three rows, each starting with the Y field's translated name and row number,
                    // e.g. "<Y name> 2", then 12 random whole numbers from 0 to 99 formatted with
                    // N2, such as 42.00 in an English culture.
                    for (int i = 0; i < 3; i++)
                    {
                        DataRow dr = dataTable.NewRow();
                        List<object> dataRowList = new List<object>();
                        dataRowList.Add(new SortableObject(
                            String.Format("{0} {1}",
                            _dataCollection.Configuration.TranslationCollection.GetTranslation((ComboBoxAxisY.SelectedItem as ReportField).TranslationCode),
                            (i + 1))));
                        for (int j = 0; j < 12; j++)
                        {
                            dataRowList.Add(new SortableObject(random.Next(100).ToString("N2")));
                        }
                        dr.ItemArray = dataRowList.ToArray();
                        dataTable.Rows.Add(dr);
                    }

                    // The bar chart uses all three rows and is sized to GridBottom's first column
                    // and third row. It is titled with the report name and labelled with the X and
                    // data field names.
                    BarGraph.Source = ReportGraphController.CreateBarGraphImageFromDataTable(
                        dataTable,
                        (int)GridBottom.ColumnDefinitions[0].ActualWidth,
                        (int)GridBottom.RowDefinitions[2].ActualHeight,
                        TextBoxName.Text,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation((ComboBoxAxisX.SelectedItem as ReportField).TranslationCode),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation((ComboBoxData.SelectedItem as ReportField).TranslationCode)).ToBitmapSource();

                    // Removing the first row twice leaves only the third row, so the pie chart is
                    // drawn from that single row.
                    dataTable.Rows.RemoveAt(0);
                    dataTable.Rows.RemoveAt(0);
                    PieGraph.Source = ReportGraphController.CreatePieGraphImageFromDataTable(
                            dataTable,
                            (int)GridBottom.ColumnDefinitions[2].ActualWidth,
                            (int)GridBottom.RowDefinitions[2].ActualHeight,
                            TextBoxName.Text).ToBitmapSource();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Writes the form back into the given report; filter data is rebuilt from the editors
        /// currently in FilterUIPanel.
        /// </summary>
        public void AugmentReportByForm(ref Report reportToAugment)
        {
            var baseSelection = ComboBoxQueries.SelectedItem;
            // Without a pair selected, the report keeps its previous BaseQueryIndex.
            if (baseSelection is KeyValuePair<int, ReportQuery> baseQuery)
            {
                reportToAugment.BaseQueryIndex = baseQuery.Key;
            }
            reportToAugment.XAxisFieldIndex = ComboBoxAxisX.SelectedIndex;
            reportToAugment.YAxisFieldIndex = ComboBoxAxisY.SelectedIndex;
            reportToAugment.DataFieldIndex = ComboBoxData.SelectedIndex;
            reportToAugment.Name = TextBoxName.Text;
            // The query is looked up again by index; GetValueOrDefault yields null for an unknown
            // key.
            reportToAugment.ReportQuery = BaseQueries.All.GetValueOrDefault(reportToAugment.BaseQueryIndex);
            // Existing filter data is dropped, so only the editors now shown are saved.
            reportToAugment.ReportFilterDataList.Clear();
            // Each child is cast to EditableReportFilterUserControl; the query handler adds only
            // such editors to this panel.
            foreach (EditableReportFilterUserControl item in FilterUIPanel.Children)
            {
                ReportFilterData filterData = new ReportFilterData();
                // Position of the editor's filter in the report query's filter list, or -1 if
                // IndexOf does not find it.
                filterData.FilterIndex = reportToAugment.ReportQuery.ReportFilter.IndexOf(item.CurrentFilter);
                filterData.FilterUserEditable = item.CurrentFilter.UserEditable;
                filterData.ReportHashcode = reportToAugment.Hashcode;
                IReportFilterDataHolder modif = item.CurrentFilter.Modifier as IReportFilterDataHolder;
                if (modif != null)
                {
                    // Modifiers that hold filter data write their current values into filterData.
                    modif.GetData(filterData);
                }
                // Data is built for every editor but kept only when its checkbox is ticked; an
                // unset checkbox counts as unticked.
                if (item.CheckboxEnabled.IsChecked.GetValueOrDefault())
                {
                    reportToAugment.ReportFilterDataList.Add(filterData);
                }
            }
        }
        #endregion Public Properties
    }
}
