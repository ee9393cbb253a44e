/*
 * Describes one process export target: an API address with credentials, a method number, an owning
 * person hashcode and an active flag, and it exposes these for export by name. The persisted
 * properties route every write through SetPropertyField and carry StorableProperty attributes, two
 * of them with a ColumnOverrideName. ApiMethod is a typed view over the stored number, and
 * GetProperty reads any property by name through reflection.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using Enum = IxriNo.DataWarehouse.Models.Enum;

using IxriNo.DataWarehouse.Models.Storable.Generator;


namespace IxriNo.DataWarehouse.Models.Storable
{
    [StorableClass(TableName = "processexportconfigurations")]
    public class ProcessExportConfiguration : StorableBase, ICloneable<ProcessExportConfiguration>, IExportable, IImportable
    {
        #region Properties

        private string _apiTarget;
        private string _apiUsername;
        private string _apiPassword;
        private int _processExportTypeNumericValue;
        private string _personHashcode;
        private bool _isActive;

        /// <summary>
        /// Not stored itself: the getter looks up the enum object whose NumericValue equals
        /// ProcessExportTypeNumericValue, giving the default when none matches, and the setter
        /// keeps only value.NumericValue. For example, setting an object numbered 3 stores 3, and
        /// the getter then returns the first object numbered 3.
        /// </summary>
        public Enum.ProcessExportType ApiMethod {
            get {
                return Enum.StaticTranslatableEnumCollection<Enum.ProcessExportType>.GetObjects().FirstOrDefault(dp => dp.NumericValue == ProcessExportTypeNumericValue);
            }
            set
            {
                ProcessExportTypeNumericValue = value.NumericValue;
            }
        }
        /// <summary>
        /// Plain auto-properties, not routed through SetPropertyField and without a
        /// StorableProperty attribute.
        /// </summary>
        public string JsonTemplate { get; set; }
        public Enum.ProcessVariation ProcessVariation { get; set; }
        #endregion

        #region StorableProperties

        /// <summary>
        /// Kept under the column name APIDomain rather than the property name.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "APIDomain")]
        public string ApiTarget
        {
            get { return _apiTarget; }
            set { SetPropertyField(ref _apiTarget, value, "ApiTarget"); }
        }
        [StorableProperty]
        public string ApiUsername
        {
            get { return _apiUsername; }
            set { SetPropertyField(ref _apiUsername, value, "ApiUsername"); }
        }

        [StorableProperty]
        public string ApiPassword
        {
            get { return _apiPassword; }
            set { SetPropertyField(ref _apiPassword, value, "ApiPassword"); }
        }

        /// <summary>
        /// Backing number for ApiMethod, kept under the column name APIMethod.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "APIMethod")]
        public int ProcessExportTypeNumericValue
        {
            get { return _processExportTypeNumericValue; }
            set { SetPropertyField(ref _processExportTypeNumericValue, value, "ProcessExportTypeNumericValue"); }
        }

        [StorableProperty]
        public string PersonHashcode
        {
            get { return _personHashcode; }
            set { SetPropertyField(ref _personHashcode, value, "PersonHashcode"); }
        }

        [StorableProperty]
        public bool IsActive
        {
            get { return _isActive; }
            set { SetPropertyField(ref _isActive, value, "IsActive"); }
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// Copies through the target's setters, so each value passes through SetPropertyField
        /// there; the method type travels via ApiMethod, which reduces to its NumericValue. Members
        /// of StorableBase are not copied by this method.
        /// </summary>
        public void Clone(ref ProcessExportConfiguration processExportConfiguration)
        {
            processExportConfiguration.ApiMethod = ApiMethod;
            processExportConfiguration.ApiPassword = ApiPassword;
            processExportConfiguration.ApiTarget = ApiTarget;
            processExportConfiguration.ApiUsername = ApiUsername;
            processExportConfiguration.IsActive = IsActive;
            processExportConfiguration.PersonHashcode = PersonHashcode;
            processExportConfiguration.JsonTemplate = JsonTemplate;
            processExportConfiguration.ProcessVariation = ProcessVariation;
        }
        #endregion

        #region IExportable
        public string ExportName
        {
            get { return "ProcessExportConfiguration"; }
        }

        public object GetProperty(string key)
        {
            object result = null;
            try
            {
                // GetProperty yields null for an unknown name and GetGetMethod yields null for a
                // write-only property; either case throws a NullReferenceException that is logged
                // and rethrown. GetGetMethod(true) also accepts a non-public getter, and no index
                // arguments are passed. For example, GetProperty("ApiTarget") returns the current
                // _apiTarget.
                result = GetType().GetProperty(key).GetGetMethod(true).Invoke(this, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, null, null);
            }
            catch (Exception e)
            {
                e.Log(this);
                throw;
            }
            return result;
        }

        public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
        {
            return string.Empty;
        }
        #endregion

        #region IImportable
        private static List<ImportableProperty> _importableProperties;

        public static List<ImportableProperty> ImportableProperties
        {
            get { return _importableProperties; }
        }

        public void SetProperty(string key, Object value)
        {

        }
        #endregion
    }
}
