/*
 * A storable report that picks three fields of its ReportQuery by position (X axis, Y axis, data),
 * keeps per-filter settings in ReportFilterDataList, and exposes a rendered table and chart images
 * for export. GetPreparedQuery writes the stored filter settings onto the filters of the
 * ReportQuery, enabling filters that have a matching FilterIndex entry and disabling the rest. The
 * field getters index straight into ReportQuery.ReportFields, so ReportQuery must be set and the
 * indexes must be in range first. Once RenderedData is filled, the IExportable members turn its
 * columns into export properties and its rows into string dictionaries.
 */
using IxriNo.Core.Storing.Attributes;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Config;
using System.Data;
using PdfSharp.Drawing;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Reporting;

namespace IxriNo.DataWarehouse.Models.Storable
{
    // *Table definition*
    // ==================
    //     Hashcode (primary, see base)
    //     Name
    //     XAxisFieldIndex
    //     YAxisFieldIndex
    //     DataFieldIndex
    //     BaseQueryIndex
    //     _CreatedByHashcode (base)
    //     _LastModifiedByHashcode (base)
    //     DateCreated (base)
    //     DateChanged (base)
    //     Deleted (base)
    [StorableClass(TableName = "reports", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class Report : Generator.StorableBase, IExportable
    {
        public int CurrentRow = 0;
        private string _name;

        /// <summary>
        /// These three values are positions in ReportQuery.ReportFields, not field identities, so
        /// reordering that list changes which field each one selects.
        /// </summary>
        private int _xAxisFieldIndex;
        private int _yAxisFieldIndex;
        private int _dataFieldIndex;
        private int _baseQueryIndex;

        /// <summary>
        /// Must be assigned before FieldNames, the axis and data getters or GetPreparedQuery are
        /// used, because each of them dereferences it without a null check.
        /// </summary>
        public ReportQuery ReportQuery { get; set; }

        /// <summary>
        /// Are there filter data
        /// </summary>
        [StorableProperty(CollectionType = StorableProperty.CollectionDataType.List, 
            TableName = "reportfilterdata", DeleteRemovedChildren = true, DeleteChildren = true)]
        public List<ReportFilterData> ReportFilterDataList { get; set; }


        public Report()
        {
            // Starting with an empty list lets Clone and GetPreparedQuery iterate it without a
            // null check.
            ReportFilterDataList = new List<ReportFilterData>();
            this.Name = string.Empty;
        }

        public string FieldNames
        {
            get
            {
                // In raw data mode there is no field summary. Otherwise, with fields Country, Year
                // and Revenue at indexes 0, 1 and 2, the result is "Country, Year, Revenue".
                if (ReportQuery.ShowRawData)
                {
                    return string.Empty;
                }
                else
                {
                    return
                    string.Format("{0}, {1}, {2}", ReportQuery.ReportFields[XAxisFieldIndex].ToString(),
                        ReportQuery.ReportFields[YAxisFieldIndex].ToString(), ReportQuery.ReportFields[DataFieldIndex].ToString());
                }
            }
        }

        public bool PieChartPossible
        {
            get
            {
                // Both chart kinds depend only on the data field being numeric. The axis fields
                // are not checked.
                return DataField.IsNumeric;
            }
        }

        public bool BarChartPossible
        {
            get
            {
                return DataField.IsNumeric;
            }
        }

        public ReportField XAxisField
        {
            get
            {
                // An index outside ReportFields fails here, as it does in the YAxisField and
                // DataField getters.
                return ReportQuery.ReportFields[XAxisFieldIndex];
            }
        }

        public ReportField YAxisField
        {
            get
            {
                return ReportQuery.ReportFields[YAxisFieldIndex];
            }
        }

        public ReportField DataField
        {
            get
            {
                return ReportQuery.ReportFields[DataFieldIndex];
            }
        }

        public Image PieChart { get; set; }

        public Image BarChart { get; set; }

        /// <summary>
        /// GetProperty("Table") casts every cell to SortableObject, so rows must hold
        /// SortableObject values.
        /// </summary>
        public System.Data.DataTable RenderedData { get; set; }
        

        /// <summary>
        /// Name
        /// </summary>
        [StorableProperty]
        public string Name
        {
            get { return _name; }
            set { SetPropertyField(ref _name, value, "Name"); }
        }
        
        /// <summary>
        /// Index of the xAxis field in the reportQuery.ReportFields list
        /// </summary>
        [StorableProperty]
        public int XAxisFieldIndex
        {
            get { return _xAxisFieldIndex; }
            set { SetPropertyField(ref _xAxisFieldIndex, value, "XAxisFieldIndex"); }
        }
        
        /// <summary>
        /// Index of the yAxis field in the reportQuery.ReportFields list
        /// </summary>
        [StorableProperty]
        public int YAxisFieldIndex
        {
            get { return _yAxisFieldIndex; }
            set { SetPropertyField(ref _yAxisFieldIndex, value, "YAxisFieldIndex"); }
        }
        
        /// <summary>
        /// Index of the data field in the reportQuery.ReportFields list
        /// </summary>
        [StorableProperty]
        public int DataFieldIndex
        {
            get { return _dataFieldIndex; }
            set { SetPropertyField(ref _dataFieldIndex, value, "DataFieldIndex"); }
        }
        
        /// <summary>
        /// BaseQuery
        /// </summary>
        [StorableProperty]
        public int BaseQueryIndex
        {
            get { return _baseQueryIndex; }
            set { SetPropertyField(ref _baseQueryIndex, value, "BaseQueryIndex"); }
        }
        
        
        /// <summary>
        /// Created
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created
        {
            // Wraps the base value so that it can carry the DateCreated column mapping. Changed
            // and IsDeleted below do the same for DateChanged and Deleted.
            get { return base.Created; }
            set { base.Created = value; }
        }

        /// <summary>
        /// Changed
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public DateTime Changed
        {
            get { return base.Changed; }
            set { base.Changed = value; }
        }

        /// <summary>
        /// Deleted
        /// </summary>
        [StorableProperty(ColumnOverrideName = "Deleted")]
        public bool IsDeleted
        {
            get { return base.IsDeleted; }
            set { base.IsDeleted = value; }
        }

        /// <summary>
        /// Clones this report. Some mappings may get mistranslated because of references to the original classes.
        /// </summary>
        /// <param name="clonedReport">The clone of this report</param>
        public void Clone(ref Report clonedReport)
        {
            // The target must be created by the caller. ReportQuery is shared by reference, not
            // copied, so the clone and the original prepare the same filter objects.
            clonedReport.Name = this.Name;
            clonedReport.BaseQueryIndex = this.BaseQueryIndex;
            clonedReport.ReportQuery = this.ReportQuery;
            clonedReport.XAxisFieldIndex = this.XAxisFieldIndex;
            clonedReport.YAxisFieldIndex = this.YAxisFieldIndex;
            clonedReport.DataFieldIndex = this.DataFieldIndex;
            // The filter data is rebuilt instead of shared, so editing the clone's entries leaves
            // the original's untouched.
            clonedReport.ReportFilterDataList = new List<ReportFilterData>();

            //Clone filter data
            foreach (ReportFilterData reportFilterData in ReportFilterDataList)
            {
                ReportFilterData clonedReportFilterData = new ReportFilterData();
                reportFilterData.Clone(ref clonedReportFilterData);
                // Points each copied entry at the clone. clonedReport.Hashcode must already hold
                // its final value, because whatever value it has now is copied.
                clonedReportFilterData.ReportHashcode = clonedReport.Hashcode;
                clonedReport.ReportFilterDataList.Add(clonedReportFilterData);
            }
        }

        /// <summary>
        /// Prepares the report query
        /// </summary>
        public ReportQuery GetPreparedQuery()
        {
            // Changes the filters of ReportQuery in place and returns that same instance. Reports
            // that share the query, such as a clone, overwrite each other's filter state, so
            // prepare it right before running it.
            for (int i = 0; i < ReportQuery.ReportFilter.Count; i++)
            {
                ReportFilter reportFilter = ReportQuery.ReportFilter[i];

                // Matches by the filter's position. For example, the filter at position 2 uses the
                // entry whose FilterIndex is 2. If two entries share an index, only the first one
                // counts.
                ReportFilterData reportFilterData = ReportFilterDataList.FirstOrDefault(rfd => rfd.FilterIndex == i);

                if (reportFilter.Modifier != null && reportFilter.Modifier is IReportFilterDataHolder)
                {
                    // Reset runs for every data-holding modifier before any new data is set, so
                    // values from an earlier preparation do not survive, even when the filter ends
                    // up disabled.
                    reportFilter.Modifier.Reset();
                }

                if (reportFilterData != null)
                {
                    reportFilter.IsEnabled = true;
                    reportFilter.UserEditable = reportFilterData.FilterUserEditable;

                    if (reportFilter.Modifier != null && reportFilter.Modifier is IReportFilterDataHolder)
                    {
                        ((IReportFilterDataHolder)reportFilter.Modifier).SetData(reportFilterData);
                    }
                }
                else
                {
                    // A filter without a stored entry is switched off and locked for users.
                    reportFilter.IsEnabled = false;
                    reportFilter.UserEditable = false;
                }
            }

            return ReportQuery;
        }

        public override string ToString()
        {
            return this.Name;
        }

       


        public string ExportName
        {
            get { return "Report"; }
        }

        /// <summary>
        /// Builds one property per rendered column, using the column name as name, translation code
        /// and hashcode, all selected and typed as RTF. It returns an empty list while RenderedData
        /// is null.
        /// </summary>
        public List<Property> GetExportableProperties()
        {
            List<Property> properties = new List<Property>();
            if (RenderedData != null)
            {
                for (int i = 0; i < RenderedData.Columns.Count; i++)
                {
                    Property property = new Property();
                    property.PropertyName = RenderedData.Columns[i].ColumnName;
                    property.PropertyTranslationCode = RenderedData.Columns[i].ColumnName;
                    property.Hashcode = property.PropertyTranslationCode;
                    property.IsSelected = true;
                    property.ContentType = Property.PropertyContentType.RtfString;
                    properties.Add(property);
                }
            }
            return properties;
        }


        /// <summary>
        /// Returns null for unknown keys, and also for "Table" while RenderedData is null.
        /// </summary>
        public object GetProperty(string key)
        {
            if (key == "BarGraph")
                return BarChart;
            if (key == "PieGraph")
                return PieChart;
            if (key == "Name")
                return Name;
            if (key == "Table")
                if (RenderedData != null)
                {
                    // Each row becomes a dictionary from column name to cell text, wrapped in an
                    // ExportableList.
                    List<ExportableList<string>> stringToPropertyDictionaryList = new List<ExportableList<string>>();
                    foreach (System.Data.DataRow dataRow in RenderedData.Rows)
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        int index = 0;
                        // The foreach casts each cell to SortableObject, so a cell of another type
                        // throws InvalidCastException.
                        foreach (SortableObject o in dataRow.ItemArray)
                        {
                            // Only line breaks at the ends of the text are removed, in two passes.
                            // For example, "\r\nabc\n" becomes "\r\nabc" after removing '\n', and
                            // then "\nabc" after removing '\r'. A null Content is stored as null.
                            dic.Add(RenderedData.Columns[index].ColumnName,
                                o.Content != null
                                    ? o.Content.ToString().Trim('\n').Trim('\r')
                                    : null);
                            index++;
                        }
                        ExportableList<string> list = new ExportableList<string>();
                        list.SourceList = dic;
                        stringToPropertyDictionaryList.Add(list);
                    }
                    return stringToPropertyDictionaryList;
                }
            return null;
        }
        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            // Always returns an empty string, whatever the key or list.
            return string.Empty;
        }

        
    }
}
