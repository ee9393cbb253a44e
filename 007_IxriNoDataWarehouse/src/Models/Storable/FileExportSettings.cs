/*
 * Stores export preferences as records: a default folder path, a file-name pattern and flags,
 * keyed by owner type, process type, process variation and client. GetFileExportSettingsForType
 * maps an exportable object to an owner type and, for a Process, to its type, variation and
 * client. It then searches the loaded FileExportSettings collection from the most specific match
 * to the least, ending with a default entry or any entry. GetFilePathForExportable resolves
 * placeholders in the chosen record's path, makes sure the folder exists, and joins it with the
 * name built by GetFileNameForExportable. Callers normally look up the settings first and then
 * pass them to the path and name helpers.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.IO;
using System.Linq;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// As with the other storable classes, the created, changed and deleted flags name the columns
    /// that the re-declared Created, Changed and IsDeleted properties below map to, here in the
    /// sys_fileexportsettings table.
    /// </summary>
    [StorableClass(TableName = "sys_fileexportsettings", CreatedDateFlag = "DateCreated", ChangedDateFlag = "DateChanged", DeletedFlag = "Deleted")]
    public class FileExportSettings : StorableBase
    {
        #region fields
        /// <summary>
        /// Read only by the IsDefault fallback near the end of GetFileExportSettingsForType, which
        /// runs after every owner-type-based search has failed.
        /// </summary>
        private bool _isDefault;
        private IxriNo.DataWarehouse.Models.Enum.OwnerType _ownerType;
        private IxriNo.DataWarehouse.Models.Enum.ProcessType _processType;
        private IxriNo.DataWarehouse.Models.Enum.ProcessVariation _processVariation;

        private string _defaultExportPath;
        private string _defaultExportNamePattern;

        private bool _openFileAfterExport;
        private bool _suppressFileSaveDialog;
        private bool _createArchiveFile;
        private bool _uploadOutputToSource;
        /// <summary>
        /// Compared against the exporting Process's client, or against the current client, in the
        /// client-bound lookup steps.
        /// </summary>
        private Client _client;
        #endregion

        #region props

        [StorableProperty()]
        public bool IsDefault
        {
            get { return _isDefault; }
            set { SetPropertyField(ref _isDefault, value, nameof(IsDefault)); }
        }

        /// <summary>
        /// These enum-named types accept null, since the lookup assigns null to them. Several
        /// lookup steps also treat an entry whose Value is "UNDEFINED" the same as an unset one.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "OwnerType")]
        public IxriNo.DataWarehouse.Models.Enum.OwnerType OwnerType
        {
            get { return _ownerType; }
            set { SetPropertyField(ref _ownerType, value, nameof(OwnerType)); }
        }

        [StorableProperty(ColumnOverrideName = "ProcessType")]
        public IxriNo.DataWarehouse.Models.Enum.ProcessType ProcessType
        {
            get { return _processType; }
            set { SetPropertyField(ref _processType, value, nameof(ProcessType)); }
        }

        [StorableProperty(ColumnOverrideName = "ProcessVariation")]
        public IxriNo.DataWarehouse.Models.Enum.ProcessVariation ProcessVariation
        {
            get { return _processVariation; }
            set { SetPropertyField(ref _processVariation, value, nameof(ProcessVariation)); }
        }

        /// <summary>
        /// May contain placeholders, which GetFilePathForExportable resolves in two passes before
        /// it uses the path as a folder.
        /// </summary>
        [StorableProperty()]
        public string DefaultExportPath
        {
            get { return _defaultExportPath; }
            set { SetPropertyField(ref _defaultExportPath, value, nameof(DefaultExportPath)); }
        }

        /// <summary>
        /// Resolved against the exportable in GetFileNameForExportable, then prefixed and cleaned
        /// there.
        /// </summary>
        [StorableProperty()]
        public string DefaultExportNamePattern
        {
            get { return _defaultExportNamePattern; }
            set { SetPropertyField(ref _defaultExportNamePattern, value, nameof(DefaultExportNamePattern)); }
        }

        [StorableProperty()]
        public bool OpenFileAfterExport
        {
            get { return _openFileAfterExport; }
            set { SetPropertyField(ref _openFileAfterExport, value, nameof(OpenFileAfterExport)); }
        }

        [StorableProperty()]
        public bool SuppressFileSaveDialog
        {
            get { return _suppressFileSaveDialog; }
            set { SetPropertyField(ref _suppressFileSaveDialog, value, nameof(SuppressFileSaveDialog)); }
        }

        [StorableProperty()]
        public bool CreateArchiveFile
        {
            get { return _createArchiveFile; }
            set { SetPropertyField(ref _createArchiveFile, value, nameof(CreateArchiveFile)); }
        }

        [StorableProperty()]
        public bool UploadOutputToSource
        {
            get
            {
                return _uploadOutputToSource;
            }
            set
            {
                SetPropertyField(ref _uploadOutputToSource, value, nameof(UploadOutputToSource));
            }
        }

        [StorableProperty()]
        public Client Client
        {
            get { return _client; }
            set { SetPropertyField(ref _client, value, nameof(Client)); }

        }


        /// <summary>
        /// Uses new so the column attribute can be attached; the value itself lives in the base
        /// class.
        /// </summary>
        [StorableProperty(ColumnOverrideName = "DateCreated")]
        public new DateTime Created
        {
            get
            {
                return base.Created;
            }
            set
            {
                base.Created = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "DateChanged")]
        public new DateTime Changed
        {
            get
            {
                return base.Changed;
            }
            set
            {
                base.Changed = value;
            }
        }

        [StorableProperty(ColumnOverrideName = "Deleted")]
        public new bool IsDeleted
        {
            get
            {
                return base.IsDeleted;
            }
            set
            {
                base.IsDeleted = value;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Copies the owner and process keys, the path, the name pattern and three flags onto an
        /// existing instance passed by ref. The ref is never reassigned, and a null argument throws
        /// on the first assignment.
        /// </summary>
        public void Clone(ref FileExportSettings clonedSettings)
        {
            clonedSettings.OwnerType = OwnerType;
            clonedSettings.ProcessType = ProcessType;
            clonedSettings.ProcessVariation = ProcessVariation;

            clonedSettings.DefaultExportPath = DefaultExportPath;
            clonedSettings.DefaultExportNamePattern = DefaultExportNamePattern;
            clonedSettings.OpenFileAfterExport = OpenFileAfterExport;
            clonedSettings.CreateArchiveFile = CreateArchiveFile;
            clonedSettings.UploadOutputToSource = UploadOutputToSource;
        }

        /// <summary>
        /// Returns the first record found by a fixed cascade, or null. Example: for a Process of
        /// type T, variation V and client C, it tries (T,V,C), then (T, no variation, C), then (no
        /// type, V, C), then (no type or variation, current client). It repeats the first three
        /// without the client, then tries (no type or variation) with no client check, then the
        /// IsDefault entry, then the first entry. If variationMustMatch is true, the steps that
        /// drop the variation are skipped, as are the last three, so null comes back when nothing
        /// specific matches.
        /// </summary>
        public static FileExportSettings GetFileExportSettingsForType(DataCollection dataCollection, IExportable exportable, bool variationMustMatch = false, OwnerType overwriteOwnerType = null)
        {
            #region prepare

            FileExportSettings settings = null;
            IxriNo.DataWarehouse.Models.Enum.OwnerType ownerType = null;
            IxriNo.DataWarehouse.Models.Enum.ProcessType processType = null;
            IxriNo.DataWarehouse.Models.Enum.ProcessVariation processVariation = null;
            Client processClient = null;

            // Holds the exact runtime type, so the equality checks below match only those exact
            // classes; a class derived from Process matches none of them and leaves ownerType
            // null.
            var exportableType = exportable.GetType();

            // Recurses with the packlist's Process, forcing OwnerType.PackList. The caller's
            // variationMustMatch and overwriteOwnerType are not passed on; false and PackList are
            // used instead.
            if (exportable is PacklistExportable)
            {
                return GetFileExportSettingsForType(dataCollection, (exportable as PacklistExportable).Process, false, OwnerType.PackList);
            }
            if (exportable is RapportExportable)
            {
                // Recurses with the Process and no override, so the search runs as for that
                // Process itself.
                return GetFileExportSettingsForType(dataCollection, (exportable as RapportExportable).Process, false, null);
            }


            #region process
            // Only this branch fills processType, processVariation and processClient. For every
            // other type they stay null, so the type- and variation-based steps are skipped, and
            // the steps that compare fes.Client compare it with null.
            if (exportableType == typeof(Process))
            {
                ownerType = OwnerType.Process;
                processType = ((Process)(object)exportable).ProcessType;
                processVariation = ((Process)(object)exportable).ProcessVariation;
                processClient = ((Process)(object)exportable).Client;
            }
            #endregion

            #region article summary, article
            else if (exportableType == typeof(ArticleInstance) || exportableType == typeof(ArticleSummary) || exportableType == typeof(BarcodeArticle))
            {
                // Article instances, article summaries and barcode articles all share the
                // ArticleSummary owner type.
                ownerType = OwnerType.ArticleSummary;
            }
            #endregion

            #region Crew
            else if (exportableType == typeof(Crew))
            {
                ownerType = OwnerType.Crew;
            }
            #endregion

            #region Customer
            else if (exportableType == typeof(Customer))
            {
                ownerType = OwnerType.Customer;
            }
            #endregion

            #region Supplier
            else if (exportableType == typeof(Supplier))
            {
                ownerType = OwnerType.Supplier;
            }
            #endregion

            #region Report
            else if (exportableType == typeof(Report))
            {
                ownerType = OwnerType.Report;
            }
            #endregion

            #region Transport
            else if (exportableType == typeof(Transport))
            {
                ownerType = OwnerType.Transport;
            }
            #endregion

            #region DeviceCheckProtocol
            else if (exportableType == typeof(DeviceCheckProtocol))
            {
                ownerType = OwnerType.DeviceCheckProtocol;
            }
            #endregion

            #region Sharepoint Export
            else if (exportableType == typeof(TransportPosition))
            {
                // TransportPosition maps to the SharepointExport owner type, not to Transport.
                ownerType = OwnerType.SharepointExport;
            }
            #endregion

            #region ProcessProjectProcessGroup
            else if (exportableType == typeof(ProcessProjectProcessesGroup))
            {
                ownerType = OwnerType.ProcessProjectProcessesGroup;
            }
            #endregion

            #region overwriteOwnertype
            // Applied after the type mapping, so the process keys are kept. A packlist for a
            // Process with type T and variation V therefore searches PackList entries keyed by T
            // and V.
            if (overwriteOwnerType != null)
            {
                ownerType = overwriteOwnerType;
            }
            #endregion 
            #endregion

            // With no owner type, every keyed step is skipped and only the IsDefault and any-entry
            // fallbacks can produce a result.
            if (ownerType != null)
            {
                #region with ownertype,processtype and processvariation
                // Each step runs only while settings is still null, so the first match wins and
                // later steps never override it.
                if (settings == null && processType != null && processType.Value != "UNDEFINED" && processVariation != null && processVariation.Value != "UNDEFINED")
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && fes.ProcessType == processType
                        && fes.ProcessVariation == processVariation
                        && fes.Client == processClient
                        ).FirstOrDefault();
                }
                #endregion

                #region with ownertype and processtype
                if (settings == null && processType != null && processType.Value != "UNDEFINED" && variationMustMatch == false)
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && fes.ProcessType == processType
                        && (fes.ProcessVariation == null || fes.ProcessVariation.Value == "UNDEFINED")
                        && fes.Client == processClient
                        ).FirstOrDefault();
                }
                #endregion

                #region with ownertype and processvariation
                // Not gated by variationMustMatch: an entry with a matching variation and no
                // process type counts as a variation match.
                if (settings == null && processVariation != null && processVariation.Value != "UNDEFINED")
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && (fes.ProcessType == null || fes.ProcessType.Value == "UNDEFINED")
                        && fes.ProcessVariation == processVariation
                        && fes.Client == processClient
                        ).FirstOrDefault();
                }
                #endregion

                #region with ownertype NOT-variation-must-match
                // Compares against DataCollection.CurrentInstance.CurrentClient rather than
                // processClient. It requires ProcessType and ProcessVariation to be null; an
                // "UNDEFINED" value does not qualify in this step.
                if (settings == null && variationMustMatch == false)
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType 
                        && fes.ProcessType == null 
                        && fes.ProcessVariation == null 
                        && fes.Client == DataCollection.CurrentInstance.CurrentClient
                        ).FirstOrDefault();
                }
                #endregion

                #region with ownertype and processtype and processvariation IGNORE CLIENT
                // The next four steps repeat the first four without any client condition, so an
                // entry for another client can be chosen when no client-bound entry matches.
                if (settings == null && processType != null && processType.Value != "UNDEFINED" && processVariation != null && processVariation.Value != "UNDEFINED")
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && fes.ProcessType == processType
                        && fes.ProcessVariation == processVariation).FirstOrDefault();
                }
                #endregion

                #region with ownertype and processtype NOT-variation-must-match IGNORE CLIENT
                if (settings == null && processType != null && processType.Value != "UNDEFINED" && variationMustMatch == false)
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && fes.ProcessType == processType
                        && (fes.ProcessVariation == null || fes.ProcessVariation.Value == "UNDEFINED")).FirstOrDefault();
                }
                #endregion

                #region with ownertype and processvariation IGNORE CLIENT
                if (settings == null && processVariation != null && processVariation.Value != "UNDEFINED")
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && (fes.ProcessType == null || fes.ProcessType.Value == "UNDEFINED")
                        && fes.ProcessVariation == processVariation).FirstOrDefault();
                }
                #endregion

                #region with ownertype NOT-variation-must-match IGNORE CLIENT 
                if (settings == null && variationMustMatch == false)
                {
                    settings = dataCollection.FileExportSettings.Where(
                        fes => fes.OwnerType == ownerType
                        && fes.ProcessType == null
                        && fes.ProcessVariation == null).FirstOrDefault();
                }
                #endregion
            }

            #region when variationMustMatch is FALSE => use...

            #region IsDefault == true
            // Both fallbacks are skipped when variationMustMatch is true. FirstOrDefault returns
            // null on an empty collection, so null is a possible result either way.
            if (settings == null && variationMustMatch == false)
            {
                settings = dataCollection.FileExportSettings.Where(fes => fes.IsDefault == true).FirstOrDefault();
            }
            #endregion

            #region >>any<<
            if (settings == null && variationMustMatch == false)
            {
                settings = dataCollection.FileExportSettings.FirstOrDefault();
            }
            #endregion 
            #endregion

            return settings;
        }


        /// <summary>
        /// Builds the target path and reports through pathExists whether a usable folder part is
        /// present. The result carries ".pdf" only when usePdfExtension is true, and it is passed
        /// through ShortenPath at the end.
        /// </summary>
        public static string GetFilePathForExportable(DataCollection dataCollection, IExportable exportable, FileExportSettings settings, bool usePdfExtension, out bool pathExists)
        {
            string filePath = string.Empty;

            // The DirectoryPathController placeholders are replaced first and the exportable's
            // placeholders second. Both passes see the path only after the previous one has run.
            string path = DirectoryPathController.ReplacePlaceholder(settings.DefaultExportPath);
            // Uses DataCollection.CurrentInstance, not the dataCollection argument, for the
            // placeholder values.
            path = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, exportable, path);
            if (!string.IsNullOrEmpty(path))
            {
                // CreateDirectory returns the directory info, or throws on failure. A directory
                // that cannot be made (missing drive, no rights) leads to the else branch.
                bool pathCreated;
                try
                {
                    pathCreated = Directory.Exists(path) || Directory.CreateDirectory(path) != null;
                }
                catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
                {
                    pathCreated = false;
                }
                if (pathCreated)
                {
                    // The folder exists at this point, so the result is a full path with the file
                    // name and ".pdf".
                    filePath = Path.Combine(path, string.Format("{0}.pdf", GetFileNameForExportable(dataCollection, settings, exportable)));
                    pathExists = true;
                }
                else
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        // Logs the failed path together with the exportable and continues with a
                        // bare file name instead of throwing.
                        ExceptionLog.Log("Problems with path while export: " + path, exportable);
                    }

                    filePath = string.Format("{0}.pdf", GetFileNameForExportable(dataCollection, settings, exportable));
                    pathExists = false;

                    // If the resolved path contains a forward slash, pathExists is reported as
                    // true here, while filePath still holds only the file name without a folder.
                    if (path != null && path.Contains("/"))
                    {
                        pathExists = true;
                    }
                }
            }
            else
            {
                // When the resolved path is null or empty, the result is just the file name plus
                // ".pdf", and pathExists is false.
                filePath = string.Format("{0}.pdf", GetFileNameForExportable(dataCollection, settings, exportable));
                pathExists = false;

                if (path != null && path.Contains("/"))
                {
                    pathExists = true;
                }
            }

            if (!usePdfExtension)
            {
                // String Replace removes every ".pdf" occurrence in the full path, not just the
                // trailing extension.
                filePath = filePath.Replace(".pdf", "");
            }

            // Runs after the extension step, with 250 passed as the limit, so the length check
            // covers the final string.
            filePath = ExportFileController.ShortenPath(filePath, 250);
            return filePath;
        }

        /// <summary>
        /// Builds the bare file name: it resolves the pattern's placeholders, adds a type prefix,
        /// then cleans the name for Windows without adding an extension.
        /// </summary>
        public static string GetFileNameForExportable(DataCollection dataCollection, FileExportSettings exportSettings, IExportable exportable)
        {
            string fileName = exportSettings.DefaultExportNamePattern;
            fileName = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, exportable, fileName);

            // Packlist lookups search PackList entries first, so this prefix appears when the
            // settings came from another owner type. Example: a default entry of owner type
            // Process whose pattern resolves to "Order 12" gives "PL-Order 12".
            if ((exportable is PacklistExportable) && exportSettings.OwnerType != OwnerType.PackList)
            {
                fileName = "PL-" + fileName;
            }
            // Reports always get the "RA-" prefix, whatever owner type the settings carry.
            if (exportable is RapportExportable)
            {
                fileName = "RA-" + fileName;
            }

            // Cleaning runs after prefixing, so the prefix is subject to the same character rules
            // as the rest of the name.
            fileName = ExportFileController.ClearFileNameForWindowsWithoutExtension(fileName);

            return fileName;
        }

        #endregion
    }
}
