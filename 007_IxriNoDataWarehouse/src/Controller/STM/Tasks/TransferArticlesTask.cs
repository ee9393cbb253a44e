/*
 * Imports article relocations from CSV files dropped into a configured folder and reports rejected
 * input by e-mail. Run handles each *.csv file in name order: it checks the header against the
 * importable properties of the nested view model, fills one view model per data row, and resolves
 * the scan codes and storage-place barcodes through AugmentAndValidateTransferArticleVM. That
 * method uses lookups built once from the current data collection, and each row that resolves
 * cleanly is transferred. Failed rows are exported to an error CSV, which is mailed with a copy of
 * the source file; unknown headers or an unexpected exception produce their own mail. Deletion of
 * each processed file is attempted afterwards, whatever the outcome.
 */
using CsvHelper.Configuration;
using IxriNo.DataWarehouse.Controller.Export.Csv;
using IxriNo.DataWarehouse.Controller.Import;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Import;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using System.Threading;
using ImportConfiguration = IxriNo.DataWarehouse.Models.Import.Configuration;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class TransferArticlesTask : ITask
    {
        #region Properties

        /// <summary>
        /// Folder scanned for *.csv files; only its top level is searched, since GetFiles is called
        /// without a search option.
        /// </summary>
        [PathProperty("FormFilePath")] public String ImportPath { get; set; }
        /// <summary>
        /// Either a single character or the word TAB in any letter case, which Run maps to a tab;
        /// the same character is used for the error CSV written back.
        /// </summary>
        [CSVDelimiterProperty("FormDelimiter")] public String Delimiter { get; set; }

        /// <summary>
        /// Recipients of every error mail sent from Run, whether for bad headers, failed rows or an
        /// unexpected exception.
        /// </summary>
        [EMailAddressesProperty("FormStmErrorMail", ToolTip = "FormRecipientToolTip")] public MailboxAddress[] MailTo { get; set; }

        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;
        #endregion

        #region ITask members

        /// <summary>
        /// Always reports no validation problem.
        /// </summary>
        public string Validate()
        {
            return String.Empty;
        }

        public void Run()
        {
            // A missing folder, or a folder without CSV files, makes Run return without doing
            // anything.
            if (Directory.Exists(ImportPath))
            {
                String[] files = Directory.GetFiles(ImportPath, "*.csv");
                if (files != null && files.Length > 0)
                {
                    //Get Delimiter char
                    char delimiterChar;
                    // TryParse succeeds only for a one-character string, so "TAB" or "tab" falls
                    // through to the explicit tab mapping.
                    if (!char.TryParse(Delimiter, out delimiterChar) && Delimiter.ToUpper() == "TAB")
                    {
                        delimiterChar = '\t';
                    }

                    //Lookups for existing articles and warehousesstorageplaces
                    ILookup<string, ArticleInstance> articleLookup = DataCollection.CurrentInstance.ArticleInstances.Where(a => a.ScanCodes.Count > 0).SelectMany(a => a.ScanCodes.Select(sc => new { Article = a, ScanCode = sc })).ToLookup(a => a.ScanCode.Code, a => a.Article);
                    // Both lookups are built once before the loop and shared by every file. The
                    // article lookup above files each article under every scan code it carries, so
                    // a code shared by two articles yields two entries that validation rejects as
                    // ambiguous; articles without codes and places without a barcode are left out.
                    ILookup<string, WarehouseStoragePlace> warehouseStoragePlaceLookup = DataCollection.CurrentInstance.WarehouseStoragePlaces.Where(wsp => wsp.Barcode != null).ToLookup(wsp => wsp.Barcode);

                    //Order by only to have comparable test methods
                    files = files.OrderBy(s => s).ToArray();

                    // Each file is handled on its own: an exception in one is caught below, and
                    // the loop moves on to the next file.
                    foreach (String FilePath in files)
                    {
                        try
                        {
                            List<String> invalidHeaders = new List<String>();

                            //ImportConfiguration
                            ImportConfiguration configuration = new ImportConfiguration();
                            // Every file is read as UTF-8, with its first line taken as the
                            // header.
                            configuration.Delimiter = delimiterChar;
                            configuration.Encoding = Encoding.UTF8;
                            configuration.FirstLineIsHeader = true;

                            // The importer is bound to the view model type; it yields the file's
                            // header columns and later the data rows mapped to those columns.
                            FileImporter importer = new FileImporter(DataCollection.CurrentInstance, typeof(TranserArticleCsvImportViewModel));
                            configuration.FilePath = FilePath;

                            List<ImportColumn> fileColumns = importer.ReadFileColumns(configuration);

                            List<ImportableProperty> importableProperties = TranserArticleCsvImportViewModel.ImportableProperties;
                            Boolean hasInvalidHeaders = false;
                            foreach (ImportColumn column in fileColumns)
                            {
                                // A header matches only when it equals a Property name exactly and
                                // case-sensitively, so "scancode" counts as invalid; one such
                                // column rejects the whole file before any row is transferred.
                                column.TargetImportableProperty = importableProperties.FirstOrDefault(ip => ip.Property == column.Column);
                                if (column.TargetImportableProperty == null)
                                {
                                    invalidHeaders.Add(String.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidColumnHeader"), column.Column));
                                    hasInvalidHeaders = true;
                                }
                            }

                            if (!hasInvalidHeaders)
                            {
                                List<TranserArticleCsvImportViewModel> errorList = new List<TranserArticleCsvImportViewModel>();
                                var dataRows = importer.CreateDataRows(configuration, fileColumns, null);
                                foreach (var dataRow in dataRows)
                                {
                                    TranserArticleCsvImportViewModel currentModel = new TranserArticleCsvImportViewModel();

                                    // Turns the importer's row number into the file line a user
                                    // sees: a Row of 0 becomes 2, the first line after the header,
                                    // or 1 when there is no header.
                                    currentModel.RowIndex = configuration.FirstLineIsHeader ? dataRow.Row + 2 : dataRow.Row + 1;
                                    StringBuilder SBErrorMessage = new StringBuilder();
                                    Boolean requiredFieldMissing = false;
                                    // Every mapped value is copied onto the model before checking,
                                    // so the error file shows what the row contained even when it
                                    // is rejected.
                                    foreach (var importedRowProperty in dataRow.Content)
                                    {
                                        currentModel.SetProperty(importedRowProperty.TargetProperty.Property, importedRowProperty.Value);

                                        //Test for missing required property
                                        if (importedRowProperty.TargetProperty.IsRequired && String.IsNullOrEmpty(importedRowProperty.Value))
                                        {
                                            // Only ScanCode and WarehouseStoragePlaceBarcode are
                                            // marked required; each empty required column adds one
                                            // message.
                                            SBErrorMessage.AppendLine(String.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("MissingRequiredField"), importedRowProperty.TargetProperty.Property));
                                            requiredFieldMissing = true;
                                        }

                                    }

                                    if (SBErrorMessage.Length > 0)
                                    {
                                        // Missing-field messages are stored first, so
                                        // AugmentAndValidateTransferArticleVM, which starts its
                                        // builder from ErrorMessage, appends lookup failures after
                                        // them.
                                        currentModel.ErrorMessage = SBErrorMessage.ToString();
                                    }

                                    // The lookup call is the left operand, so it runs for every
                                    // row and adds its messages even when a required field was
                                    // missing; a row is transferred only when both checks pass.
                                    if (AugmentAndValidateTransferArticleVM(currentModel, articleLookup, warehouseStoragePlaceLookup) && !requiredFieldMissing)
                                    {
                                        // Hands over the resolved article, the target place and
                                        // the default place, which is null when no default barcode
                                        // was given.
                                        ArticleController.TransferArticle(DataCollection.CurrentInstance, currentModel.Article, currentModel.WarehouseStoragePlace, currentModel.DefaultWarehouseStoragePlace, null, null);
                                    }
                                    else
                                    {
                                        // Rejected rows keep their messages and row indexes for
                                        // the error export.
                                        errorList.Add(currentModel);
                                    }
                                }

                                //mail to user, if error occured
                                if (errorList.Count > 0)
                                {
                                    // The mail attaches a temp copy rather than the original,
                                    // which the finally block deletes.
                                    String fileName = TempFileController.GetTempFileName(Path.GetFileName(FilePath));
                                    File.Copy(FilePath, fileName);

                                    // The error export goes to a second temp file derived from
                                    // "error_" plus the source file name.
                                    String errorFileName = TempFileController.GetTempFileName("error_" + Path.GetFileName(FilePath));

                                    CsvConfiguration csvConfiguration = GetCsvExportConfiguration(delimiterChar);

                                    // Writes only the rejected rows, using the columns and headers
                                    // from GetExportableProperties and the date and time formats
                                    // from the configuration.
                                    new ExportCSVController(DataCollection.CurrentInstance, errorFileName, TransferArticlesTask.TranserArticleCsvImportViewModel.GetExportableProperties(), errorList.Cast<IxriNo.DataWarehouse.Models.Export.IExportable>().ToList(), csvConfiguration)
                                    {
                                        DateFormat = DataCollection.CurrentInstance.Configuration.DefaultDateFormat.ShortDateFormat,
                                        TimeFormat = DataCollection.CurrentInstance.Configuration.DefaultDateFormat.TimeFormat,
                                        FirstLineIsHeader = true
                                    }.Export(false);


                                    String mailBody = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransferArticlesErrorInRowsBody");

                                    // Sends the source copy and the error file together in one
                                    // mail.
                                    SendEmail(MailTo, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransferArticlesTasksSubject"), mailBody, fileName, errorFileName);
                                }
                            }
                            else
                            {
                                //mail to user, if error occured in headers
                                String fileName = TempFileController.GetTempFileName(Path.GetFileName(FilePath));
                                File.Copy(FilePath, fileName);

                                // Header-error body: the translated intro, then each
                                // invalid-header message, separated by <br/> tags with none after
                                // the last one.
                                StringBuilder mailBodyCollection = new StringBuilder(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransferArticlesErrorInHeadersBody"));
                                mailBodyCollection.AppendLine("<br/>");
                                foreach (var item in invalidHeaders)
                                {
                                    mailBodyCollection.AppendLine(item);
                                    if (item != invalidHeaders.Last())
                                    {
                                        mailBodyCollection.AppendLine("<br/>");
                                    }
                                }

                                // Only the source copy is attached, since no row was processed and
                                // no error file exists.
                                SendEmail(MailTo, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransferArticlesTasksSubject"), mailBodyCollection.ToString(), fileName);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any failure while reading, transferring, exporting or mailing ends
                            // up here; it is logged and reported with a generic body and a copy of
                            // the source.
                            ex.Log();
                            
                            //mail to user, if an unknown error occured
                            String fileName = TempFileController.GetTempFileName(Path.GetFileName(FilePath));
                            File.Copy(FilePath, fileName);

                            String mailBody = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransferArticlesUnknownErrorOccuredBody");

                            SendEmail(MailTo, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageTransferArticlesTasksSubject"), mailBody, fileName);
                        }
                        finally
                        {
                            //Delete all csv files from the importPath
                            //ref (ScheduledTask may not start because old import file is still existing) task:8253
                            Int32 error = 0;
                            // Runs for every file whatever happened above: up to five delete
                            // attempts 50 ms apart, so a file that is briefly held open is still
                            // removed; after the fifth failure the file stays in place and no
                            // error is raised.
                            while (error < 5)
                            {
                                try
                                {
                                    File.Delete(FilePath);
                                    break;
                                }
                                catch
                                {
                                    error++;
                                    Thread.Sleep(50);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Builds the CsvHelper settings for the error export: the input's delimiter, the current
        /// culture, and quotes around every field.
        /// </summary>
        protected CsvConfiguration GetCsvExportConfiguration(char delimiter)
        {
            CsvConfiguration csvConfiguration = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
            {
                Delimiter = delimiter.ToString(),
                ShouldQuote = (field, context) => true
            };

            return csvConfiguration;
        }

        /// <summary>
        /// Resolves a row's scan code, storage-place barcode and optional default barcode through
        /// the lookups, setting Article, WarehouseStoragePlace and DefaultWarehouseStoragePlace
        /// when exactly one match exists. Zero or several matches add a translated message and make
        /// the result false. Existing ErrorMessage text stays in front of the new messages.
        /// </summary>
        public bool AugmentAndValidateTransferArticleVM(TranserArticleCsvImportViewModel vm, ILookup<string, ArticleInstance> articleLookup, ILookup<string, WarehouseStoragePlace> warehouseStoragePlaceLookup)
        {
            bool result = true;

            StringBuilder SBErrorMessage = new StringBuilder(vm.ErrorMessage);

            // Example: a scan code carried by two articles gives a list of two, so Article stays
            // null and the message names that code.
            List<ArticleInstance> articles = articleLookup[vm.ScanCode].ToList();
            if (articles.Count == 1)
            {
                vm.Article = articles.FirstOrDefault();
            }
            else if (articles.Count == 0)
            {
                SBErrorMessage.AppendLine(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageArticleNotFound"));
                result = false;
            }
            else if (articles.Count > 1)
            {
                SBErrorMessage.AppendLine(String.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageMultipleArticlesWithSameScanCode"), vm.ScanCode));
                result = false;
            }


            List<WarehouseStoragePlace> warehouseStoragePlaces = warehouseStoragePlaceLookup[vm.WarehouseStoragePlaceBarcode].ToList();
            if (warehouseStoragePlaces.Count == 1)
            {
                vm.WarehouseStoragePlace = warehouseStoragePlaces.FirstOrDefault();
            }
            else if (warehouseStoragePlaces.Count == 0)
            {
                SBErrorMessage.AppendLine(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageWarehouseStoragePlaceNotFound"));
                result = false;
            }
            else if (warehouseStoragePlaces.Count > 1)
            {
                SBErrorMessage.AppendLine(String.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageMultipleWarehouseStoragePlacesWithSameBarcode"), vm.WarehouseStoragePlaceBarcode));
                result = false;
            }

            //Default Warehouse is optional
            if (String.IsNullOrEmpty(vm.DefaultWarehouseStoragePlaceBarcode) == false)
            {
                // An empty or missing default barcode skips this block, leaves
                // DefaultWarehouseStoragePlace null and does not affect the result.
                List<WarehouseStoragePlace> defaultWarehouseStoragePlaces = warehouseStoragePlaceLookup[vm.DefaultWarehouseStoragePlaceBarcode].ToList();
                if (defaultWarehouseStoragePlaces.Count == 1)
                {
                    vm.DefaultWarehouseStoragePlace = defaultWarehouseStoragePlaces.FirstOrDefault();
                }
                else if (defaultWarehouseStoragePlaces.Count == 0)
                {
                    SBErrorMessage.AppendLine(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageDefaultWarehouseStoragePlaceNotFound"));
                    result = false;
                }
                else if (defaultWarehouseStoragePlaces.Count > 1)
                {
                    SBErrorMessage.AppendLine(String.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ErrorMessageMultipleWarehouseStoragePlacesWithSameBarcode"), vm.DefaultWarehouseStoragePlaceBarcode));
                    result = false;
                }
            }

            // Written back even when nothing was added, so a row without problems ends with an
            // empty message.
            vm.ErrorMessage = SBErrorMessage.ToString();

            return result;
        }

        /// <summary>
        /// Wraps each non-empty path as a base64 text/csv attachment named after the file and
        /// passes the attachments, body and subject to the mail controller. The header and
        /// exception paths pass only the source file. The MailTo parameter hides the property of
        /// the same name.
        /// </summary>
        private void SendEmail(MailboxAddress[] MailTo, string mailSubject, string mailBody, string filePath, string errorFilePath = null)
        {
            //Attachment
            List<MimePart> attachments = new List<MimePart>();
            if (!String.IsNullOrEmpty(filePath))
            {
                MimePart attachment = new MimePart("text", "csv")
                {
                    Content = new MimeContent(File.OpenRead(filePath)),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = Path.GetFileName(filePath),
                };
                attachments.Add(attachment);
            }

            if (!String.IsNullOrEmpty(errorFilePath))
            {
                MimePart errorAttachment = new MimePart("text", "csv")
                {
                    Content = new MimeContent(File.OpenRead(errorFilePath)),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    FileName = Path.GetFileName(errorFilePath),
                };
                attachments.Add(errorAttachment);
            }

            STMController.SendMimeMailWithAttachment(MailTo, null, null, attachments.ToArray(), mailBody, mailSubject, String.Empty, true);
        }

        #endregion

        #region TranserArticleCsvImportViewModel

        /// <summary>
        /// Row model used both as the import target and as the export source for the error CSV. The
        /// barcode strings come from the file, the object properties are filled by validation, and
        /// RowIndex and ErrorMessage serve the error report.
        /// </summary>
        public class TranserArticleCsvImportViewModel : IImportable, IExportable
        {
            public String ScanCode { get; set; }
            public ArticleInstance Article { get; set; }

            public String WarehouseStoragePlaceBarcode { get; set; }
            public WarehouseStoragePlace WarehouseStoragePlace { get; set; }

            public String DefaultWarehouseStoragePlaceBarcode { get; set; }
            public WarehouseStoragePlace DefaultWarehouseStoragePlace { get; set; }

            public int RowIndex { get; set; }
            public string ErrorMessage { get; set; }

            /// <summary>
            /// A new list on each access. Property values must match the keys handled in
            /// SetProperty, since header matching and value assignment both depend on them.
            /// </summary>
            public static List<ImportableProperty> ImportableProperties
            {
                get
                {
                    return new List<ImportableProperty>{
                                                        new ImportableProperty{ IsRequired = true, Property = "ScanCode", Name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ScanCode"), ConversionType = ImportConversionType.String },
                                                        new ImportableProperty{ IsRequired = true, Property = "WarehouseStoragePlaceBarcode", Name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("WarehouseStoragePlaceBarcode"), ConversionType = ImportConversionType.String },
                                                        new ImportableProperty{ Property = "DefaultWarehouseStoragePlaceBarcode", Name = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DefaultWarehouseStoragePlaceBarcode"), ConversionType = ImportConversionType.String }
                                                    };
                }
            }

            /// <summary>
            /// Unknown keys are ignored, and a non-string value becomes null through the as cast.
            /// </summary>
            public void SetProperty(string key, object value)
            {
                try
                {
                    if (String.Equals(key, "ScanCode"))
                    {
                        this.ScanCode = value as string;
                    }
                    else if (String.Equals(key, "WarehouseStoragePlaceBarcode"))
                    {
                        this.WarehouseStoragePlaceBarcode = value as string;
                    }
                    else if (String.Equals(key, "DefaultWarehouseStoragePlaceBarcode"))
                    {
                        this.DefaultWarehouseStoragePlaceBarcode = value as string;
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }
            }

            /// <summary>
            /// Returns the literal "TransferArticlesTask".
            /// </summary>
            public string ExportName
            {
                get
                {
                    return nameof(TransferArticlesTask);
                }
            }

            /// <summary>
            /// List order sets the error file's column order: row index, scan code, barcode,
            /// default barcode, error message; the resolved objects are not exported.
            /// </summary>
            public static List<Property> GetExportableProperties()
            {
                List<Property> properties = new List<Property>
                {
                    new Property{ PropertyName = nameof(RowIndex), PropertyTranslationCode = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridRowIndex") },
                    new Property{ PropertyName = "ScanCode", PropertyTranslationCode = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridScanCode") },
                    new Property{ PropertyName = nameof(WarehouseStoragePlaceBarcode), PropertyTranslationCode = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("WarehouseStoragePlaceBarcode") },
                    new Property{ PropertyName = nameof(DefaultWarehouseStoragePlaceBarcode), PropertyTranslationCode = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DefaultWarehouseStoragePlaceBarcode") },
                    new Property{ PropertyName = nameof(ErrorMessage), PropertyTranslationCode = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridErrorMessage") }
                };
                return properties;
            }

            /// <summary>
            /// Returns null for any key not listed, including the resolved article and place
            /// objects; RowIndex comes back boxed as an int.
            /// </summary>
            public object GetProperty(string key)
            {
                object result = null;

                try
                {
                    if (String.Equals(key, "ScanCode"))
                    {
                        result = ScanCode;
                    }
                    else if (String.Equals(key, "WarehouseStoragePlaceBarcode"))
                    {
                        result = WarehouseStoragePlaceBarcode;
                    }
                    else if (String.Equals(key, "DefaultWarehouseStoragePlaceBarcode"))
                    {
                        result = DefaultWarehouseStoragePlaceBarcode;
                    }
                    else if (String.Equals(key, "RowIndex"))
                    {
                        result = RowIndex;
                    }
                    else if (String.Equals(key, "ErrorMessage"))
                    {
                        result = ErrorMessage;
                    }
                }
                catch (Exception ex)
                {
                    ex.Log();
                }

                return result;
            }

            /// <summary>
            /// Always returns null.
            /// </summary>
            public string GetUniqueListStringProperty(string key, List<IExportable> exportables)
            {
                return null;
            }

            public TranserArticleCsvImportViewModel()
            {

            }
        }

        #endregion
    }
}
