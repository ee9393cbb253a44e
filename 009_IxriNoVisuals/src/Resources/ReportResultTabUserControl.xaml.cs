/*
 * Shows a report table for either one person or one article summary, covering the current calendar
 * year, built by the KPI reporting controllers. Initialize must run first, since rendering needs
 * the data collection and its client. Each PrepareData overload picks one owner, clears the other
 * and marks the table stale. RenderReport then asks the customer or the article controller for
 * report fields and rows, turns them into a table and binds its default view. If RenderReport is
 * not called directly, the first time the control becomes visible after PrepareData triggers it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.KpiReporting;
using IxriNo.DataWarehouse.Models.Reporting;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Sales statistic of one customer or article for the current calendar year, month by month
    /// with sums. PrepareData picks the owner; the figures are loaded when RenderReport runs or
    /// when the tab is first shown.
    /// </summary>
    public partial class ReportResultTabUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;
        private Person _person;
        private ArticleSummary _article;
        /// <summary>
        /// False after PrepareData; RenderReport sets it, so showing the tab again does not reload.
        /// </summary>
        private bool _isRendered;

        public ReportResultTabUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            CultureControls.InitializeCulture(dataCollection);
            ControlTranslator.Instance(dataCollection).TranslateLabel(NoDataLabel, "NoDataFound");
        }

        public void PrepareData(Person person)
        {
            _person = person;
            _article = null;
            _isRendered = false;
        }

        public void PrepareData(ArticleSummary summary)
        {
            _person = null;
            _article = summary;
            _isRendered = false;
        }

        public void PrepareData(ArticleInstance article)
        {
            // A null instance, or one without a summary, leaves both owners null, so rendering
            // shows only the no-data label.
            PrepareData(article?.Summary);
        }

        public void RenderReport()
        {
            try
            {
                ResetGrid();
                // This is set before the owner check, so a control with no owner is also marked
                // rendered and later visibility changes don't retry.
                _isRendered = true;
                if (_person == null && _article == null)
                    return;

                // The range is always January 1 to December 31 of the year of DateTime.Today,
                // whatever day the report is rendered on.
                var start = new DateTime(DateTime.Today.Year, 1, 1);
                var end = new DateTime(DateTime.Today.Year, 12, 31);
                Dictionary<int, ReportField> fields;
                List<ReportDataRow> rows;
                if (_person != null)
                {
                    fields = KpiReportingCustomerController.GetReportFields(start, end, false, true);
                    rows = KpiReportingCustomerController.GetDataFromQuery(_dataCollection.Client, start, end, true, true, false, _person, null);
                }
                else
                {
                    fields = KpiReportingArticleController.GetReportFields(start, end, false, true);
                    rows = KpiReportingArticleController.GetDataFromQuery(_dataCollection.Client, start, end, true, true, false, false, _article, null);
                }

                // ResetGrid has already emptied the columns, and the grid's column collection is
                // handed to CreateDataTableFromData, so this call starts from an empty column
                // collection on each render.
                var table = KpiReportingBaseController.CreateDataTableFromData(_dataCollection.Configuration, fields, rows, start, end, false, DataGridResult.Columns);
                DataGridResult.ItemsSource = table.DefaultView;
                NoDataLabel.Visibility = table.Rows.Count == 0 ? Visibility.Visible : Visibility.Hidden;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Empties the table and forgets the owner.
        /// </summary>
        public void Clear()
        {
            _person = null;
            _article = null;
            ResetGrid();
        }

        private void ResetGrid()
        {
            DataGridResult.ItemsSource = null;
            DataGridResult.Columns.Clear();
            NoDataLabel.Visibility = Visibility.Visible;
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Loads lazily: renders only when the control is shown, has not rendered since the
            // last PrepareData, and has been initialized.
            if (IsVisible && !_isRendered && _dataCollection != null)
                RenderReport();
        }
    }
}
