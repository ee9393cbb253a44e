/*
 * Persisted settings for one filter of a report: which filter it applies to (FilterIndex, a
 * position in ReportQuery.ReportFilter), whether users may edit it, three string slots Data1 to
 * Data3, and the hashcode of the owning report. LoadFilterDataForReport runs a stored procedure
 * for one report and maps each row through DefinitionReadDataReader. Report.GetPreparedQuery hands
 * matching instances to the filter modifiers through SetData, and Report.Clone copies them through
 * Clone before re-pointing them at the new report.
 */
using IxriNo.Core.Storing.Attributes;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using System;
using System.Collections.Generic;

using System.Data;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable
{
    // *Table definition*
    // ==================
    //     Hashcode (primary, see base)
    //     ReportHashcode
    //     FilterIndex
    //     FilterUserEditable
    //     Data1
    //     Data2
    //     Data3
    //     _CreatedByHashcode (base)
    //     _LastModifiedByHashcode (base)
    //     DateCreated (base)
    //     DateChanged (base)
    //     Deleted (base)

    [StorableClass(TableName = "reportfilterdata", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class ReportFilterData : Generator.StorableBase, ICloneable<ReportFilterData>
    {
        /// <summary>
        /// Holds the Hashcode of the owning Report. It is the key LoadFilterDataForReport queries
        /// by.
        /// </summary>
        private string _reportHashcode;
        /// <summary>
        /// A position in the report query's filter list, not an identifier, so it must stay in step
        /// with the order of that list.
        /// </summary>
        private int _filterIndex;
        private bool _filterUserEditable;
        /// <summary>
        /// Untyped slots. Their meaning depends on the filter modifier that receives this object
        /// through SetData.
        /// </summary>
        private string _data1;
        private string _data2;
        private string _data3;

        /// <summary>
        /// Report Hashcode
        /// </summary>
        [StorableProperty]
        public string ReportHashcode
        {
            get { return _reportHashcode; }
            set { SetPropertyField(ref _reportHashcode, value, "ReportHashcode"); }
        }

        /// <summary>
        /// Index of the report filter
        /// </summary>
        [StorableProperty]
        public int FilterIndex
        {
            get { return _filterIndex; }
            set { SetPropertyField(ref _filterIndex, value, "FilterIndex"); }
        }

        /// <summary>
        /// FilterUserEditable
        /// </summary>
        [StorableProperty]
        public bool FilterUserEditable
        {
            get { return _filterUserEditable; }
            set { SetPropertyField(ref _filterUserEditable, value, "FilterUserEditable"); }
        }

        /// <summary>
        /// Filter Data 1
        /// </summary>
        [StorableProperty]
        public string Data1
        {
            get { return _data1; }
            set { SetPropertyField(ref _data1, value, "Data1"); }
        }

        /// <summary>
        /// Filter Data 2
        /// </summary>
        [StorableProperty]
        public string Data2
        {
            get { return _data2; }
            set { SetPropertyField(ref _data2, value, "Data2"); }
        }

        /// <summary>
        /// Filter Data 3
        /// </summary>
        [StorableProperty]
        public string Data3
        {
            get { return _data3; }
            set { SetPropertyField(ref _data3, value, "Data3"); }
        }

        /// <summary>
        /// Created
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public DateTime Created
        {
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
        /// Clones this report filter data. Some mappings may get mistranslated because of references to the original classes.
        /// </summary>
        /// <param name="clonedObject">The clone of this report</param>
        public void Clone(ref ReportFilterData clonedObject)
        {
            // Copies the stored settings but not the Hashcode or the base audit fields.
            // Report.Clone replaces the copied ReportHashcode with the clone's own hashcode.
            clonedObject.Data1 = this.Data1;
            clonedObject.Data2 = this.Data2;
            clonedObject.Data3 = this.Data3;
            clonedObject.FilterIndex = this.FilterIndex;
            clonedObject.FilterUserEditable = this.FilterUserEditable;
            clonedObject.ReportHashcode = this.ReportHashcode;
        }

        /// <summary>
        /// Implementation of reading data from a database client (definition)
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, ReportFilterData reportFilterData, IDataReader reader)
        {
            // Columns are read by name, so their order in the result set does not matter, but
            // every named column must be present.
            reportFilterData.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            reportFilterData.ReportHashcode = ReaderConversion.ToString(reader, "ReportHashcode");
            reportFilterData.FilterIndex = ReaderConversion.ToInt32(reader, "FilterIndex");
            reportFilterData.FilterUserEditable = ReaderConversion.ToBool(reader, "FilterUserEditable");
            reportFilterData.Data1 = ReaderConversion.ToString(reader, "Data1");
            reportFilterData.Data2 = ReaderConversion.ToString(reader, "Data2");
            reportFilterData.Data3 = ReaderConversion.ToString(reader, "Data3");
            reportFilterData.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            reportFilterData.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            // The DateCreated, DateChanged and Deleted columns match the ColumnOverrideName
            // mappings on the wrapper properties.
            reportFilterData.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            reportFilterData.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            reportFilterData.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
        }

        /// <summary>
        /// Returns a list of report Filter Data
        /// </summary>
        /// <param name="report">The report of interest</param>
        public static List<ReportFilterData> LoadFilterDataForReport(Configuration configuration, Database client, Report report)
        {
            List<ReportFilterData> reportFilterDataList = new List<ReportFilterData>();

            // The list is filled inside the callback, so it holds rows only once the client has
            // run the queued command.
            client.QueueDbStoredProcCommand("PUBLIC_REPORT_GET_REPORTFILTERDATA", delegate(IDbCommand command)
            {
                // The query is keyed by report.Hashcode, so the report must already have its
                // hashcode.
                command.Parameters.Add(client.CreateParameter("@reportHashcode", report.Hashcode));

                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ReportFilterData reportFilterData = new ReportFilterData();
                        ReportFilterData.DefinitionReadDataReader(configuration, client, reportFilterData, reader);
                        // These flags are set after every field is mapped, marking each entry as
                        // read from the database and already stored there.
                        reportFilterData.IsLoaded = true;
                        reportFilterData.IsStored = true;
                        reportFilterDataList.Add(reportFilterData);
                    }
                }
            });  

            return reportFilterDataList;
            

        }
    }
}
