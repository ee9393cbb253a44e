/*
 * Shows one person's sales statistics for the current calendar year as a twelve-month table and a
 * rendered graph image, and prints or exports either one as a PDF. Initialize must run first: it
 * stores the data collection and owner window, builds the translated month labels, and sets up
 * grid columns, command bindings and button texts. The month labels serve both as x-axis labels
 * and as the keys that match month rows. RenderData then queries the database according to the
 * person type, normalises the result to one row per month, fills the grid, renders or reuses a
 * graph file and shows it as the image. The four commands work from the person, statistic rows and
 * graph image that RenderData left behind.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerStatisticUserControl.xaml
    /// </summary>
    public partial class PersonHandlerStatisticUserControl : UserControl
    {
        /// <summary>
        /// Routed commands for the four buttons; HandleCommandBindings attaches each one to its
        /// handler and its button, so none of them has a handler before Initialize runs.
        /// </summary>
        public RoutedCommand CommandPrintStatisticGraph = new RoutedCommand();
        public RoutedCommand CommandPrintStatisticTable = new RoutedCommand();
        public RoutedCommand CommandExportPdfStatisticGraph = new RoutedCommand();
        public RoutedCommand CommandExportPdfStatisticTable = new RoutedCommand();

        private DataCollection _dataCollection;
        /// <summary>
        /// Translated month names with January first; index i stands for month i+1, and the strings
        /// also serve as the Month key that matches rows in CalculateStatisticSales and in the
        /// query readers.
        /// </summary>
        private string[] _xAxisLabels;
        /// <summary>
        /// Graph size passed to CreateGraph together with _width.
        /// </summary>
        private int _height = 258;
        private int _width = 730;
        /// <summary>
        /// Person last passed to RenderData; the export methods read it, and RenderData compares
        /// the new person against it to decide whether the cached graph file can be reused.
        /// </summary>
        private Person _currentPerson;
        /// <summary>
        /// Image loaded from FilePath in RenderData; the graph export copies it into the exported
        /// GraphExportable.
        /// </summary>
        private BitmapImage _graphImage;

        private Window _owner;

        /// <summary>
        /// Path of the last graph file returned by CreateGraph; it is kept between RenderData calls
        /// as a cache.
        /// </summary>
        public string FilePath { get; private set; }

        public PersonHandlerStatisticUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before RenderData or any command, because the month labels, grid columns
        /// and command bindings are all created here.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            // Twelve labels in calendar order; the queries below turn month number n into
            // _xAxisLabels[n - 1], so this order must run from January to December.
            _xAxisLabels = new string[]
            {
                dataCollection.Configuration.TranslationCollection.GetTranslation("January"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("February"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("March"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("April"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("May"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("June"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("July"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("August"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("September"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("October"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("November"),
                dataCollection.Configuration.TranslationCollection.GetTranslation("December")
            };

            InitializeDataGrid();
            HandleCommandBindings();
            TranslateControls();
        }

        /// <summary>
        /// Wires each routed command to its handler on this control and assigns it to the matching
        /// button; the graph and table pairs differ only in the export method they reach and the
        /// index they pass.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding commandBinding1 = new CommandBinding(CommandPrintStatisticGraph, CommandPrintStatisticImageExecuted);
            CommandBindings.Add(commandBinding1);
            ButtonPrintGraph.Command = CommandPrintStatisticGraph;

            CommandBinding commandBinding2 = new CommandBinding(CommandPrintStatisticTable, CommandPrintStatisticTableExecuted);
            CommandBindings.Add(commandBinding2);
            ButtonPrintTable.Command = CommandPrintStatisticTable;

            CommandBinding commandBinding3 = new CommandBinding(CommandExportPdfStatisticGraph, CommandExportPdfStatisticImageExecuted);
            CommandBindings.Add(commandBinding3);
            ButtonPdfGraph.Command = CommandExportPdfStatisticGraph;

            CommandBinding commandBinding4 = new CommandBinding(CommandExportPdfStatisticTable, CommandExportPdfStatisticTableExecuted);
            CommandBindings.Add(commandBinding4);
            ButtonPdfTable.Command = CommandExportPdfStatisticTable;
        }
        /// <summary>
        /// Index 1 selects printing: it sets the print flag of PdfHandler and the print selector,
        /// while the PDF handlers pass 0 and leave both on export.
        /// </summary>
        private void CommandPrintStatisticImageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintStatisticImage(1);
        }

        private void CommandExportPdfStatisticImageExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintStatisticImage(0);
        }

        private void CommandPrintStatisticTableExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintStatisticTable(1);
        }

        private void CommandExportPdfStatisticTableExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExportPdfPrintStatisticTable(0);
        }

        /// <summary>
        /// Exports the person header plus the current graph image, so it relies on RenderData
        /// having set _currentPerson and _graphImage. Any exception is logged and ends the flow
        /// without a history entry.
        /// </summary>
        private void ExportPdfPrintStatisticImage(int printSelectedIndex)
        {

            try
            {
                List<IExportable> exp = new List<IExportable>();
                exp.Add(_currentPerson);
                // The graph is wrapped as an exportable by copying the displayed bitmap into a
                // storable Image.
                IxriNo.DataWarehouse.Models.GraphExportable gr = new IxriNo.DataWarehouse.Models.GraphExportable();
                gr.Image = new IxriNo.DataWarehouse.Models.Storable.Image();
                gr.Image.LoadFromBitmapImage(_graphImage);
                exp.Add(gr);



                // printSelectedIndex == 1 becomes the print flag; the remaining flags and
                // ExportType.Pdf are identical for graph and table export.
                PdfHandler printController = new PdfHandler(_dataCollection, _owner, exp, printSelectedIndex == 1, true, true, ExportType.Pdf, true, true);
                // When the handler did not finish initializing, no dialog is shown and no history
                // is written.
                if (printController.FullyInitialized)
                {
                    printController.Owner = _owner;
                    printController.PdfPrintSelector.SelectedIndex = printSelectedIndex;
                    printController.ShowDialog();
                    // A history entry is written only after the dialog reports Saved and the
                    // person has history enabled; it is recorded with the Customer participator
                    // type whatever the person's type is.
                    if (printController.Saved)
                    {
                        if (_currentPerson.HistoryEnabled) HistoryHandlerController.CreateHistoryPrinted(_dataCollection, HistoryParticipatorType.Customer, _currentPerson);

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Exports the precalculated statistic rows that RenderData stored on the person, one
        /// exportable per month row.
        /// </summary>
        private void ExportPdfPrintStatisticTable(int printSelectedIndex)
        {

            try
            {
                List<IExportable> exp = new List<IExportable>();

                exp.Add(_currentPerson);

                // The exported list is the month rows computed for the current year, cast to
                // IExportable.
                PdfHandler printController = new PdfHandler(_dataCollection, _owner, _currentPerson.PrecalculatedStatisticSales.ToList<IExportable>(), printSelectedIndex == 1, true, true, ExportType.Pdf, true, true);
                if (printController.FullyInitialized)
                {
                    printController.Owner = _owner;
                    printController.PdfPrintSelector.SelectedIndex = printSelectedIndex;
                    printController.ShowDialog();
                    if (printController.Saved)
                    {
                        if (_currentPerson.HistoryEnabled) HistoryHandlerController.CreateHistoryPrinted(_dataCollection, HistoryParticipatorType.Customer, _currentPerson);

                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only clears the grid source and the graph image through ResetData; the fields and
        /// FilePath keep their values.
        /// </summary>
        public void Dispose()
        {
            ResetData();
        }

        /// <summary>
        /// The print and PDF buttons of the table and the graph share the same two translation
        /// keys.
        /// </summary>
        private void TranslateControls()
        {
            ButtonPrintTable.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPrint");
            ButtonPdfTable.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPdf");
            ButtonPrintGraph.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPrint");
            ButtonPdfGraph.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonPdf");
        }
        /// <summary>
        /// Columns come from the configured statistic sales column set.
        /// </summary>
        private void InitializeDataGrid()
        {
            DataGridControls.RenderDataGridColumns(DataGridStatistic, _dataCollection.Configuration.StatisticSalesColumns, false);
        }

        /// <summary>
        /// Detaches the grid items and the displayed image; RenderData calls it first, so a null
        /// person leaves the control empty.
        /// </summary>
        public void ResetData()
        {
            DataGridStatistic.ItemsSource = null;
            ImageGraph.Source = null;
        }
        /// <summary>
        /// Recomputes the statistics for the current year on every call and stores them on the
        /// person, so the grid and the table export share the same list.
        /// </summary>
        public void RenderData(Person person)
        {
            ResetData();
            if (person != null)
            {
                // The old person is kept before the field is overwritten so the cache check below
                // can tell whether the person changed.
                Person previousPerson = _currentPerson;
                _currentPerson = person;
                person.PrecalculatedStatisticSales = CalculateStatisticSales(person, DateTime.Now.Year);
                DataGridStatistic.ItemsSource = null;
                DataGridStatistic.ItemsSource = person.PrecalculatedStatisticSales;

                string headline = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("SalesStatisticsFor"), person.ToString());
                // The literal 100 is only part of the axis title text; nothing in this method
                // divides the values by 100.
                string yAxisTitle = string.Format("{0} 100 {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("SalesIn"), _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
                string xAxisTitle = string.Format("{0} {1}", _dataCollection.Configuration.TranslationCollection.GetTranslation("GridYear"), DateTime.Now.Year);

                // The graph file is rendered when FilePath is empty, the file no longer exists or
                // the person has changed. While the file exists, later calls for the same person
                // reuse it.
                if (string.IsNullOrEmpty(FilePath) || !File.Exists(FilePath) || !ReferenceEquals(previousPerson, person))
                {
                    FilePath = RenderStatisticSalesGraph(headline, yAxisTitle, xAxisTitle, person.PrecalculatedStatisticSales);
                }

                // A fresh BitmapImage is built on each call; UriSource has to be set between
                // BeginInit and EndInit, which load the file at FilePath.
                _graphImage = new BitmapImage();
                _graphImage.BeginInit();
                _graphImage.UriSource = new Uri(FilePath);
                _graphImage.EndInit();

                ImageGraph.Source = _graphImage;
            }
        }

        /// <summary>
        /// Picks the query by the person type's value and forces the result into twelve rows in
        /// calendar order. Customer and agent differ only in the column matched against the
        /// hashcode, and crew uses the position-level query. CreditNote is passed as the variation
        /// to subtract for customer, crew and agent; supplier passes none, so its Order sums stand
        /// as they are.
        /// </summary>
        private List<StatisticSales> CalculateStatisticSales(Person person, int year)
        {
            List<StatisticSales> statisticSales = null;
            List<StatisticSales> dbResult = null;
            switch (person.PersonType.Value)
            {
                case "CUSTOMER":
                    dbResult = GetProcessesStatisticsFromDb("CustomerHashcode", person.Hashcode, year, ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CreditNote);
                    break;
                case "SUPPLIER":
                    dbResult = GetProcessesStatisticsFromDb("CustomerHashcode", person.Hashcode, year, ProcessType.CharterProcess, ProcessType.PurchaseProcess, ProcessVariation.Order, ProcessVariation.Order);

                    break;
                case "CREW":
                    dbResult = GetProcessesPositionStatisticsFromDb(person.Hashcode, year, ProcessType.RentalProcess, ProcessType.RentalProcess, ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CreditNote);
                    break;
                case "AGENT":
                    dbResult = GetProcessesStatisticsFromDb("AgentHashcode", person.Hashcode, year, ProcessType.RentalProcess, ProcessType.SellingProcess, ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CreditNote);
                    break;
                default:
                    break;
            }

            // GetProcessesStatisticsFromDb always returns twelve rows and passes through
            // unchanged; the crew query returns one row per month with data, in order of first
            // appearance, and is rebuilt below.
            if (dbResult.Count() == _xAxisLabels.Length)
            {
                statisticSales = dbResult;
            }
            else
            {
                // Example: crew rows only for March and July give two entries, so the result
                // becomes twelve rows in which March and July are the matched rows and the other
                // ten carry only Year and Month.
                statisticSales = new List<StatisticSales>(_xAxisLabels.Select(month =>
                {
                    StatisticSales statistic = dbResult.FirstOrDefault(r => r.Month == month);
                    if (statistic != null) return statistic;
                    return new StatisticSales()
                    {
                        Year = year.ToString(),
                        Month = month
                    };
                }));
            }

            return statisticSales;
        }

        /// <summary>
        /// Builds month-grouped sums over processes for one person and year, first over the
        /// included variations and then, if one is given, subtracting a second run of the same
        /// query for the excluded variation. The result starts as twelve empty rows, so months
        /// without processes still appear. Only personIdName is concatenated into the SQL text; in
        /// this file it is CustomerHashcode or AgentHashcode, and all values go in as parameters.
        /// </summary>
        private List<StatisticSales> GetProcessesStatisticsFromDb(string personIdName, string personHashcode, int year, ProcessType processTypeA, ProcessType processTypeB, ProcessVariation processVariationA, ProcessVariation processVariationB, ProcessVariation processVariationToExclude = null)
        {
            // Month and year extraction differ per database: the SQLite branch uses strftime, the
            // other branch uses MONTH and YEAR.
            bool isSqLite = _dataCollection.Client is SqliteApi.Adapter.SQLiteDatabase;

            List<StatisticSales> result = new List<StatisticSales>();
            for (int i = 0; i < 12; i++)
            {
                StatisticSales stat = new StatisticSales();
                stat.Month = _xAxisLabels[i];
                stat.Year = year.ToString();
                result.Add(stat);
            }

            StringBuilder queryBuilder = new StringBuilder();
            if (isSqLite)
            {
                // strftime returns text such as '03', which the reader later converts with
                // ToInt32.
                queryBuilder.AppendLine("SELECT strftime( '%m', Date ) AS Month, ");
            }
            else
            {
                queryBuilder.AppendLine("SELECT MONTH( Date ) AS Month, ");
            }

            queryBuilder.AppendLine("SUM(TotalPrecalculated) AS TotalPrecalculated, ");
            queryBuilder.AppendLine("SUM(TaxValuePrecalculated) AS TaxValuePrecalculated, ");
            queryBuilder.AppendLine("SUM(SubtotalDiscountedPrecalculated) AS SubtotalDiscountedPrecalculated ");
            queryBuilder.AppendLine("FROM processes ");
            queryBuilder.AppendLine("WHERE Deleted = 0 ");
            queryBuilder.AppendLine("AND IsCancelled = 0 ");
            queryBuilder.Append("AND ");
            queryBuilder.Append(personIdName);
            queryBuilder.AppendLine(" = @personHashcode ");
            if (isSqLite)
            {
                // strftime('%Y') yields text, which is why the year parameter is passed as
                // year.ToString().
                queryBuilder.AppendLine("AND strftime('%Y', Date) = @year ");
            }
            else
            {
                queryBuilder.AppendLine("AND YEAR( Date ) = @year ");
            }
            queryBuilder.AppendLine("AND ProcessType in (@processTypeA, @processTypeB) ");
            queryBuilder.AppendLine("AND ProcessVariation in (@processVariationA, @processVariationB) ");
            // Grouping by the Month alias gives at most one row per month.
            queryBuilder.AppendLine("GROUP BY Month ");
            

            // The delegate fills the twelve prepared rows in place; it assigns rather than adds,
            // which matches the one row per month from the grouping.
            _dataCollection.Client.QueueDbCommand(string.Empty, delegate(IDbCommand command)
            {
                command.CommandText = queryBuilder.ToString();
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@personHashcode", personHashcode));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeA", processTypeA.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeB", processTypeB.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationA", processVariationA.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationB", processVariationB.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@year", year.ToString()));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Month number n selects label n - 1, so 3 gives the March label, and the
                        // prepared row is found by comparing that label.
                        StatisticSales sale = result.Where(i => i.Month == _xAxisLabels[reader.ToInt32("Month") - 1]).FirstOrDefault();
                        sale.TotalGross = reader.ToDouble("TotalPrecalculated");
                        sale.TotalNet = reader.ToDouble("SubtotalDiscountedPrecalculated");
                        sale.TotalTaxValue = reader.ToDouble("TaxValuePrecalculated");
                    }
                }
            });

            // The subtraction pass reuses the same SQL text with both variation parameters set to
            // the excluded variation, so IN (x, x) matches only that one. Example: invoices of
            // 1000 and a credit note of 200 in one month leave TotalGross at 800.
            if (processVariationToExclude != null)
            {
                _dataCollection.Client.QueueDbCommand(string.Empty, delegate(IDbCommand command)
                {
                    command.CommandText = queryBuilder.ToString();
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@personHashcode", personHashcode));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeA", processTypeA.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeB", processTypeB.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationA", processVariationToExclude.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationB", processVariationToExclude.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@year", year.ToString()));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            StatisticSales sale = result.Where(i => i.Month == _xAxisLabels[reader.ToInt32("Month") - 1]).FirstOrDefault();
                            sale.TotalGross -= reader.ToDouble("TotalPrecalculated");
                            sale.TotalNet -= reader.ToDouble("SubtotalDiscountedPrecalculated");
                            sale.TotalTaxValue -= reader.ToDouble("TaxValuePrecalculated");
                        }
                    }
                });
            }

            return result;
        }

        /// <summary>
        /// Crew statistics come from positions rather than process totals: charged positions linked
        /// through working days to articles whose supplier is the given person. Rows are grouped by
        /// month, tax value and price presentation because gross, net and tax are then derived per
        /// group with Position's calculators. Only months that have data are returned.
        /// </summary>
        private List<StatisticSales> GetProcessesPositionStatisticsFromDb(string customerHashcode, int year, ProcessType processTypeA, ProcessType processTypeB, ProcessVariation processVariationA, ProcessVariation processVariationB, ProcessVariation processVariationToExclude = null)
        {
            bool isSqLite = _dataCollection.Client is SqliteApi.Adapter.SQLiteDatabase;

            StringBuilder queryBuilder = new StringBuilder();
            if (isSqLite)
            {
                queryBuilder.AppendLine("SELECT strftime( '%m', workd.Date ) AS Month, SUM(pos.SinglePrice*pos.DynamicAmount) AS Price, pos.TaxValue, pos.PricePresentation");
            }
            else
            {
                queryBuilder.AppendLine("SELECT MONTH( workd.Date ) AS Month, SUM(pos.SinglePrice*pos.DynamicAmount) AS Price, pos.TaxValue, pos.PricePresentation");
            }
             
            queryBuilder.AppendLine("FROM positions pos");
            queryBuilder.AppendLine("JOIN processes posProc ON posProc.Hashcode = pos.ProcessHashcode");
            // Joining through workingdays dates each charge by its working day, not by the process
            // date.
            queryBuilder.AppendLine("JOIN workingdays workd ON workd.PositionHashcode = pos.Hashcode "); ;
            queryBuilder.AppendLine("JOIN positionarticles posArt ON posArt.PositionHashcode = pos.Hashcode ");
            queryBuilder.AppendLine("JOIN articles art ON art.HashCode = posArt.ArticleHashcode");
            queryBuilder.AppendLine("WHERE art.SupplierHashcode = @customerHashcode");
            if (isSqLite)
            {
                queryBuilder.AppendLine("AND strftime( '%Y', workd.Date ) = @year");
            }
            else
            {
                queryBuilder.AppendLine("AND YEAR( workd.Date ) = @year");
            }
            queryBuilder.AppendLine("AND posProc.ProcessType IN (@processTypeA, @processTypeB)");
            queryBuilder.AppendLine("AND posProc.ProcessVariation IN (@processVariationA, @processVariationB)");
            queryBuilder.AppendLine("AND posProc.Deleted = 0 AND posProc.IsCancelled = 0 AND pos.Deleted = 0 AND workd.Deleted = 0 AND posArt.Deleted = 0 AND art.Deleted = 0");
            // Roll days are left out, and only charged positions count.
            queryBuilder.AppendLine("AND workd.IsRollday = 0");
            queryBuilder.AppendLine("AND pos.IsCharged = 1");
            if (isSqLite)
            {
                // Tax value and price presentation are part of the grouping so that each row
                // carries one tax rate and one presentation for the later calculation.
                queryBuilder.AppendLine("GROUP BY strftime( '%m', workd.Date ), pos.TaxValue, pos.PricePresentation");
            }
            else
            {
                queryBuilder.AppendLine("GROUP BY MONTH( workd.Date ), pos.TaxValue, pos.PricePresentation");
            }
            

            // Collects rows from both passes; rows for the excluded variation enter with a negated
            // Price so they reduce the monthly sums.
            List<Aggregate> aggregates = new List<Aggregate>();

            _dataCollection.Client.QueueDbCommand(string.Empty, delegate(IDbCommand command)
            {
                command.CommandText = queryBuilder.ToString();
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@customerHashcode", customerHashcode));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeA", processTypeA.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeB", processTypeB.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationA", processVariationA.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationB", processVariationB.NumericValue));
                command.Parameters.Add(_dataCollection.Client.CreateParameter("@year", year.ToString()));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Aggregate aggregate = new Aggregate();
                        // Stored zero-based so it indexes _xAxisLabels directly.
                        aggregate.Month = reader.ToInt32("Month") - 1;
                        aggregate.Price = reader.ToDecimal("Price");
                        aggregate.Tax = new Tax();
                        aggregate.Tax.Value = reader.ToDecimal("TaxValue");
                        aggregate.PricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, reader.ToInt32("PricePresentation"));
                        aggregates.Add(aggregate);
                    }
                }
            });

            if (processVariationToExclude != null)
            {
                _dataCollection.Client.QueueDbCommand(string.Empty, delegate(IDbCommand command)
                {
                    command.CommandText = queryBuilder.ToString();
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@customerHashcode", customerHashcode));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeA", processTypeA.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processTypeB", processTypeB.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationA", processVariationToExclude.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@processVariationB", processVariationToExclude.NumericValue));
                    command.Parameters.Add(_dataCollection.Client.CreateParameter("@year", year.ToString()));

                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            Aggregate aggregate = new Aggregate();
                            aggregate.Month = reader.ToInt32("Month") - 1;
                            // Price starts at zero on a new Aggregate, so -= stores the negated
                            // sum.
                            aggregate.Price -= reader.ToDecimal("Price");
                            aggregate.Tax = new Tax();
                            aggregate.Tax.Value = reader.ToDecimal("TaxValue");
                            aggregate.PricePresentation = PricePresentation.GetPricePresentation(_dataCollection.Configuration, reader.ToInt32("PricePresentation"));
                            aggregates.Add(aggregate);
                        }
                    }
                });
            }

            // Each month group sums per-aggregate results: the tax is computed from price,
            // presentation and rate, then fed to the gross and net calculators. The decimal sums
            // are converted to double for StatisticSales.
            return new List<StatisticSales>(aggregates.GroupBy(aggr => aggr.Month).Select(monthGroup => new StatisticSales()
            {
                Year = year.ToString(),
                Month = _xAxisLabels[monthGroup.Key],
                TotalGross = Convert.ToDouble(monthGroup.Sum(item =>
                    Position.CalculateTotalValueGross(item.Price, Position.CalculateTaxValue(item.Price, item.PricePresentation, item.Tax), item.PricePresentation))),
                TotalNet = Convert.ToDouble(monthGroup.Sum(item =>
                    Position.CalculateTotalValueNet(item.Price, Position.CalculateTaxValue(item.Price, item.PricePresentation, item.Tax), item.PricePresentation))),
                TotalTaxValue = Convert.ToDouble(monthGroup.Sum(item =>
                    Position.CalculateTaxValue(item.Price, item.PricePresentation, item.Tax)))
            }));
        }

        /// <summary>
        /// Returns the path of the graph file that CreateGraph produces; RenderData keeps it as
        /// FilePath.
        /// </summary>
        private string RenderStatisticSalesGraph(string headline, string yAxisTitle, string xAxisTitle, List<StatisticSales> stats)
        {
            return new StatisticsController().CreateGraph(headline, yAxisTitle, xAxisTitle, _xAxisLabels, _width, _height, stats);
        }

        /// <summary>
        /// One row of the crew query: zero-based month, summed price, and the tax rate and price
        /// presentation of that group.
        /// </summary>
        private class Aggregate
        {
            public int Month { get; set; }
            public decimal Price { get; set; }
            public Tax Tax { get; set; }
            public PricePresentation PricePresentation { get; set; }
        }
    }
}
