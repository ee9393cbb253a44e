/*
 * Exports a process's documents and images and fills RTF text templates with values. One set of
 * methods copies files into a folder and can also upload them to SharePoint. A parallel set writes
 * each item to temporary files and returns their paths, turning image sets into one PDF each.
 * GetArticleDocuments loads the required documents for the process's articles once and builds the
 * hashcode-to-subfolder map that the folder export uses. The placeholder methods replace
 * $-prefixed tokens with property values, special RTF fields, dates and counts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Export
{
    /// <summary>
    /// Holds only static methods and keeps no state of its own; the state it reads comes from
    /// DataCollection.CurrentInstance and from the objects passed in.
    /// </summary>
    public class ExportableController
    {
        /// <summary>
        /// Returns the properties whose owner type matches, sorted by their translated display text
        /// rather than by their internal names.
        /// </summary>
        public static List<Property> GetExportablePropertiesForOwnerType(Configuration configuration, OwnerType ownerType, IEnumerable<Property> properties)
        {
            // Letters have no separate property set here, so they are matched against the process
            // properties.
            if (ownerType == OwnerType.Letter)
            {
                ownerType = OwnerType.Process;
            }

            var result = properties
                .Where(ep => ep.OwnerType == ownerType).OrderBy(ep => configuration.TranslationCollection.GetTranslation(ep.PropertyTranslationCode))
                .ToList();

            return result;
        }

        /// <summary>
        /// Writes the selected attachment kinds into filePath, one file per item named by its
        /// Filename. When sharepointController is non-null, each file is also uploaded under the
        /// process's SharePoint site combined with sharepointExportPath.
        /// </summary>
        public static void ExportAttachmentsToFolder(string filePath, Process process, bool exportAllProcessDocuments,
            bool exportSelectedProcessDocuments, bool exportProcessImages, bool exportArticleRequiredDocuments,
            SharepointController sharepointController, string sharepointExportPath, bool exportArticleConditionImages)
        {
            // Loading is triggered when either documents or images are missing, so both are loaded
            // before the loops below read them.
            if (!process.DocumentsLoaded || !process.ImagesLoaded)
            {
                process.Load(false, false, false, true, true);
            }

            if (exportAllProcessDocuments | exportSelectedProcessDocuments)
            {
                foreach (var processDocument in process.Documents.OrderBy(d => d.AttachmentSortNumber).ToList())
                {
                    // The test skips a document only when just "selected" is requested and the
                    // document is not marked as an attachment. For example, with all=false,
                    // selected=true and IsAttachment=false it is skipped; with all=true every
                    // document is kept.
                    if ((exportSelectedProcessDocuments && !exportAllProcessDocuments && !processDocument.IsAttachment) == false)
                    {
                        // The file content has to be loaded before StoreFile can write it to disk.
                        processDocument.LoadFile(false);
                        FileController.StoreFile(processDocument, Path.Combine(filePath, processDocument.Filename));
                        if (sharepointController != null)
                        {
                            sharepointController.UploadFile(processDocument, SharepointController.CombinePaths(process.SharepointSite, sharepointExportPath), true);
                        }
                    }


                }
            }

            if (exportProcessImages)
            {
                List<Image> toExport = new List<Image>();
                toExport.AddRange(process.Images);

                foreach (var image in toExport)
                {
                    image.LoadFile();
                    FileController.StoreFile(image, Path.Combine(filePath, image.Filename));
                    if (sharepointController != null)
                    {
                        sharepointController.UploadFile(image.File, SharepointController.CombinePaths(process.SharepointSite, sharepointExportPath), image.Filename, true);
                    }
                }
            }

            // Collects the images of every article's condition across all positions into one flat
            // list.
            if (exportArticleConditionImages)
            {
                List<Image> toExport = new List<Image>();
                List<ArticleCondition> list = process.Positions.SelectMany(p => p.Articles).Select(a => a.ArticleCondition).ToList();
                toExport.AddRange(list.SelectMany(lc => lc.Images));
                foreach (var image in toExport)
                {
                    image.LoadFile();
                    FileController.StoreFile(image, Path.Combine(filePath, image.Filename));
                    if (sharepointController != null)
                    {
                        sharepointController.UploadFile(image.File, SharepointController.CombinePaths(process.SharepointSite, sharepointExportPath), image.Filename, true);
                    }
                }
            }

            // The required documents are bulk-loaded together with the map that gives each owner
            // hashcode its subfolder name.
            if (exportArticleRequiredDocuments)
            {
                Dictionary<string, string> hashcodePath;
                var bulkLoadedDocuments = GetArticleDocuments(process, out hashcodePath);

                ExportArticleRequiredDocumentsToFolder(filePath, bulkLoadedDocuments, hashcodePath, sharepointController,
                    process, sharepointExportPath);
            }

        }

        /// <summary>
        /// Each required document goes into a subfolder of filePath named by hashcodePath for its
        /// owner. Every such owner hashcode must be a key in the map, or the Dictionary indexer
        /// throws KeyNotFoundException.
        /// </summary>
        public static void ExportArticleRequiredDocumentsToFolder(string filePath,
            List<Document> bulkLoadedDocuments, Dictionary<string, string> hashcodePath, SharepointController sharepointController, Process process, string sharepointExportPath)
        {
            foreach (var reqDocument in bulkLoadedDocuments.Where(d => d.IsRequiredDocument))
            {
                ExportDocumentToFolder(Path.Combine(filePath, hashcodePath[reqDocument.OwnerHashcode]), reqDocument);
                if (sharepointController != null)
                {
                    var folderPath = SharepointController.CombinePaths(sharepointExportPath,
                        hashcodePath[reqDocument.OwnerHashcode]);
                    // The folder is created in SharePoint before the upload so that the upload
                    // target exists.
                    sharepointController.CreateFolderbyPath(
                        process.SharepointSite, folderPath);
                    sharepointController.UploadFile(reqDocument, folderPath, true);
                }
            }
        }

        /// <summary>
        /// Loads the document's content, makes sure the folder exists and stores the file there,
        /// returning the full path of the written file.
        /// </summary>
        public static string ExportDocumentToFolder(string filePath, Document document)
        {
            var targetFilePath = Path.Combine(filePath, document.Filename);
            document.LoadFile(false);

            // Directory.CreateDirectory also creates any missing parent folders and does nothing
            // when the folder already exists.
            Directory.CreateDirectory(filePath);

            FileController.StoreFile(document, targetFilePath);
            return targetFilePath;
        }

        /// <summary>
        /// Returns temporary file paths in this order: process documents, one PDF of process
        /// images, one PDF of article condition images, then required article documents. Nothing is
        /// written to a caller-chosen folder.
        /// </summary>
        public static IList<string> ExportAttachmentsForSingleFile(Process process, bool exportAllProcessDocuments,
            bool exportSelectedProcessDocuments, bool exportProcessImages, bool exportArticleRequiredDocuments, bool exportArticleConditionImages)
        {
            List<string> files = new List<string>();

            if (!process.DocumentsLoaded || !process.ImagesLoaded)
            {
                process.Load(false, false, false, true, true);
            }

            if (exportAllProcessDocuments | exportSelectedProcessDocuments)
            {
                foreach (Document processDocument in process.Documents.OrderBy(d => d.AttachmentSortNumber).ToList())
                {
                    // Same document filter as in ExportAttachmentsToFolder: only a "selected only"
                    // request excludes documents that are not attachments.
                    if (!exportSelectedProcessDocuments || exportAllProcessDocuments ||
                        processDocument.IsAttachment)
                    {
                        try
                        {
                            var tempFileName = TempFileController.GetTempFileName();
                            var rtfTempFileName = TempFileController.GetTempFileName();
                            processDocument.LoadFile(false);

                            FileController.StoreFile(processDocument, tempFileName);

                            // For a .pdf document the list gets the path that holds the stored
                            // bytes; for any other extension it gets the second temporary name
                            // instead.
                            if (Path.GetExtension(processDocument.Filename).ToLowerInvariant() == ".pdf")
                            {
                                rtfTempFileName = tempFileName;
                            }

                            files.Add(rtfTempFileName);
                        }
                        catch (Exception e)
                        {
                            e.Log();
                        }
                    }
                }
            }

            // The Count check means no empty PDF is produced when the process has no images.
            if (exportProcessImages && process.Images.Count > 0)
            {
                RtfDocument rtfDocument = new RtfDocument();
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(RtfController.RtfBlockStart);

                var rtfTempFileName = TempFileController.GetTempFileName();
                var rtfTempHTMLFileName = TempFileController.GetTempFileName();

                // The flag places a page break before every image except the first, so three
                // images give image, break, image, break, image.
                bool firstImage = true;

                foreach (Image processImage in process.Images)
                {
                    processImage.LoadFile();
                    RtfImage rtfImage = new RtfImage();
                    rtfImage.PaddingLeft = 0;
                    rtfImage.PaddingTop = 0;
                    rtfImage.PaddingRight = 0;
                    rtfImage.PaddingBottom = 0;
                    // Decodes the stored bytes with System.Drawing so that the pixel size can be
                    // read.
                    rtfImage.Image = System.Drawing.Image.FromStream(new MemoryStream(processImage.File));
                    // The RTF size is set to five times the pixel width and height; a 100×80 image
                    // gets 500×400.
                    rtfImage.Width = rtfImage.Image.Width * 5;
                    rtfImage.Height = rtfImage.Image.Height * 5;

                    if (!firstImage)
                    {
                        stringBuilder.Append(RtfController.RtfPageBreak);
                    }
                    stringBuilder.Append(rtfImage.Render());
                    firstImage = false;
                }

                stringBuilder.Append(RtfController.RtfBlockEnd);

                // The assembled RTF block is written to one temporary file, and the exporter then
                // converts it into a PDF at the other temporary path, which is the one returned.
                File.WriteAllText(rtfTempHTMLFileName, stringBuilder.ToString());

                RtfToPdfExporter exporter = new RtfToPdfExporter(rtfTempHTMLFileName, rtfTempFileName);
                exporter.Export();

                files.Add(rtfTempFileName);
            }

            if (exportArticleConditionImages)
            {
                List<Image> toExport = new List<Image>();
                List<ArticleCondition> list = process.Positions.SelectMany(p => p.Articles).Select(a => a.ArticleCondition).ToList();
                toExport.AddRange(list.SelectMany(lc => lc.Images));
                // Unlike the process-image branch, the empty check comes after the images of every
                // article condition have been gathered.
                if (toExport.Count > 0)
                {
                    RtfDocument rtfDocument = new RtfDocument();
                    StringBuilder stringBuilder = new StringBuilder();
                    stringBuilder.Append(RtfController.RtfBlockStart);

                    var rtfTempFileName = TempFileController.GetTempFileName();
                    var rtfTempHTMLFileName = TempFileController.GetTempFileName();

                    bool firstImage = true;

                    foreach (Image processImage in toExport)
                    {
                        processImage.LoadFile();
                        RtfImage rtfImage = new RtfImage();
                        rtfImage.PaddingLeft = 0;
                        rtfImage.PaddingTop = 0;
                        rtfImage.PaddingRight = 0;
                        rtfImage.PaddingBottom = 0;
                        rtfImage.Image = System.Drawing.Image.FromStream(new MemoryStream(processImage.File));
                        rtfImage.Width = rtfImage.Image.Width * 5;
                        rtfImage.Height = rtfImage.Image.Height * 5;

                        if (!firstImage)
                        {
                            stringBuilder.Append(RtfController.RtfPageBreak);
                        }
                        stringBuilder.Append(rtfImage.Render());
                        firstImage = false;
                    }

                    stringBuilder.Append(RtfController.RtfBlockEnd);

                    File.WriteAllText(rtfTempHTMLFileName, stringBuilder.ToString());

                    RtfToPdfExporter exporter = new RtfToPdfExporter(rtfTempHTMLFileName, rtfTempFileName);
                    exporter.Export();

                    files.Add(rtfTempFileName);
                }
            }

            if (exportArticleRequiredDocuments)
            {
                Dictionary<string, string> hashcodePath;
                var bulkLoadedDocuments = GetArticleDocuments(process, out hashcodePath);
                // Only the document list is used here, because the single-file export needs no
                // folder names.
                files.AddRange(ExportArticleRequiredDocumentsForSingleFile(process.Client, bulkLoadedDocuments));
            }

            return files;
        }

        /// <summary>
        /// Bulk-loads documents for two owner kinds: article instances of positions whose summary
        /// is instance-managed, and all distinct article summaries. It returns them together with a
        /// map from owner hashcode to a folder name.
        /// </summary>
        private static List<Document> GetArticleDocuments(Process process, out Dictionary<string, string> hashcodePath)
        {
            List<Document> bulkLoadedDocuments = new List<Document>();
            // Only positions with a summary and instance management contribute instances, and
            // articles without an Article object are dropped.
            List<ArticleInstance> articleInstances = process.Positions.Where(p => p.ArticleSummary != null && p.ArticleSummary.ManagementType == ArticleManagementType.Instance).SelectMany(
                p => p.Articles.Where(pa => pa.Article != null).Select(pa => pa.Article)).ToList();
            bulkLoadedDocuments.AddRange(Document.LoadDocuments(DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.Client, articleInstances.Select(i => i.Hashcode).Distinct().ToList(),
                OwnerType.ArticleInstance));
            List<ArticleSummary> articleSummaries = process.Positions
                .Where(p => p.ArticleSummary != null).Select(p => p.ArticleSummary).Distinct().ToList();
            bulkLoadedDocuments.AddRange(Document.LoadDocuments(DataCollection.CurrentInstance.Configuration,
                DataCollection.CurrentInstance.Client, articleSummaries.Select(i => i.Hashcode).Distinct().ToList(),
                OwnerType.ArticleSummary));

            // Instances are added before summaries, and the first name stored for a hashcode wins
            // if it shows up again.
            hashcodePath = new Dictionary<string, string>();
            foreach (var articleInstance in articleInstances)
            {
                if (!hashcodePath.ContainsKey(articleInstance.Hashcode))
                {
                    hashcodePath.Add(articleInstance.Hashcode, articleInstance.NameAndNumberPathOptimized);
                }
            }

            foreach (var articleSummary in articleSummaries)
            {
                if (!hashcodePath.ContainsKey(articleSummary.Hashcode))
                {
                    hashcodePath.Add(articleSummary.Hashcode, articleSummary.NameAndNumberPathOptimized);
                }
            }

            return bulkLoadedDocuments;
        }

        /// <summary>
        /// Exports each required document to a temporary file, filtered by the client of its
        /// definition.
        /// </summary>
        public static IList<string> ExportArticleRequiredDocumentsForSingleFile(Client client, List<Document> bulkLoadedDocuments)
        {
            IList<string> files = new List<string>();
            foreach (var reqDocument in bulkLoadedDocuments.ToList().Where(d => d.IsRequiredDocument))
            {
                // A document without a definition hashcode, or a call without a client, skips the
                // client filter and is always exported.
                if (string.IsNullOrEmpty(reqDocument.RequiredDocumentDefinitionHashcode) || client == null)
                {
                    files.Add(ExportDocumentForSingleFile(reqDocument));
                }
                else
                {
                    RequiredDocumentDefinition reqDocumentDefinition =
                        DataCollection.CurrentInstance.RequiredDocumentDefinitions[
                            reqDocument.RequiredDocumentDefinitionHashcode];
                    // A definition that is null, has no client, or belongs to the given client
                    // lets the document through; a definition for another client drops it.
                    if (reqDocumentDefinition == null || reqDocumentDefinition.Client == null ||
                        reqDocumentDefinition.Client == client)
                    {
                        files.Add(ExportDocumentForSingleFile(reqDocument));
                    }
                }


            }

            return files;
        }

        /// <summary>
        /// Stores the document in a temporary file and returns a path even if loading or storing
        /// throws, because the exception is only logged.
        /// </summary>
        public static string ExportDocumentForSingleFile(Document document)
        {
            var targetFilePath = TempFileController.GetTempFileName();
            var rtfTempFileName = TempFileController.GetTempFileName();
            try
            {
                document.LoadFile(false);

                FileController.StoreFile(document, rtfTempFileName);

                // A .pdf document returns the path where its bytes were stored; any other
                // extension returns the first temporary name.
                if (Path.GetExtension(document.Filename).ToLowerInvariant() == ".pdf")
                {
                    targetFilePath = rtfTempFileName;
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            return targetFilePath;
        }

        /// <summary>
        /// Builds the list of special placeholders each call, with PropertyName and RtfPlaceholder
        /// equal; $CP reuses the current-page description code.
        /// </summary>
        public static List<Property> GetSpecialProperties()
        {
            return new List<Property>()
            {
                new Property(){PropertyName = "$SPECIAL_NUMPAGES", RtfPlaceholder = "$SPECIAL_NUMPAGES", PropertyTranslationCode = "$SPECIAL_NUMPAGES_description"},
                new Property(){PropertyName = "$SPECIAL_CURRENTPAGE", RtfPlaceholder = "$SPECIAL_CURRENTPAGE", PropertyTranslationCode = "$SPECIAL_CURRENTPAGE_description"},
                new Property(){PropertyName = "$CP", RtfPlaceholder = "$CP", PropertyTranslationCode = "$SPECIAL_CURRENTPAGE_description"},
                new Property(){PropertyName = "$SPECIAL_CURRENTUSER", RtfPlaceholder = "$SPECIAL_CURRENTUSER", PropertyTranslationCode = "$SPECIAL_CURRENTUSER_description"},
                new Property(){PropertyName = "$SPECIAL_TIME", RtfPlaceholder = "$SPECIAL_TIME", PropertyTranslationCode = "$SPECIAL_TIME_description"},
                new Property(){PropertyName = "$SPECIAL_DATE", RtfPlaceholder = "$SPECIAL_DATE", PropertyTranslationCode = "$SPECIAL_DATE_description"},
                new Property(){PropertyName = "$SPECIAL_DATETIME", RtfPlaceholder = "$SPECIAL_DATETIME", PropertyTranslationCode = "$SPECIAL_DATETIME_description"},
                new Property(){PropertyName = "$SPECIAL_PAGEBREAK", RtfPlaceholder = "$SPECIAL_PAGEBREAK", PropertyTranslationCode = "$SPECIAL_PAGEBREAK_description"},
                new Property(){PropertyName = "$SPECIAL_ITEMSCOUNT", RtfPlaceholder = "$SPECIAL_ITEMSCOUNT", PropertyTranslationCode = "$SPECIAL_ITEMSCOUNT_description"},
                new Property(){PropertyName = "$SPECIAL_PREVIOUSMONTH", RtfPlaceholder = "$SPECIAL_PREVIOUSMONTH", PropertyTranslationCode = "$SPECIAL_PREVIOUSMONTH_description"},
                new Property(){PropertyName = "$SPECIAL_PREVIOUSMONTHYEAR", RtfPlaceholder = "$SPECIAL_PREVIOUSMONTHYEAR", PropertyTranslationCode = "$SPECIAL_PREVIOUSMONTHYEAR_description"},
                new Property(){PropertyName = "$SPECIAL_CURRENTMONTH", RtfPlaceholder = "$SPECIAL_CURRENTMONTH", PropertyTranslationCode = "$SPECIAL_CURRENTMONTH_description"},
                new Property(){PropertyName = "$SPECIAL_CURRENTMONTHYEAR", RtfPlaceholder = "$SPECIAL_CURRENTMONTHYEAR", PropertyTranslationCode = "$SPECIAL_CURRENTMONTHYEAR_description"},
                new Property(){PropertyName = "$SPECIAL_NEXTMONTH", RtfPlaceholder = "$SPECIAL_NEXTMONTH", PropertyTranslationCode = "$SPECIAL_NEXTMONTH_description"},
                new Property(){PropertyName = "$SPECIAL_NEXTMONTHYEAR", RtfPlaceholder = "$SPECIAL_NEXTMONTHYEAR", PropertyTranslationCode = "$SPECIAL_NEXTMONTHYEAR_description"}
                };
        }

        /// <summary>
        /// Replaces the placeholders of the exportable's owner type in input with their values and
        /// returns the new text; a null exportable returns input unchanged.
        /// </summary>
        public static string ReplacePlaceholders(DataCollection dataCollection, IExportable exportable, string input)
        {
            if (exportable == null)
            {
                return input;
            }

            OwnerType ownerType = OwnerType.GetTypeForObject(dataCollection.Configuration, exportable);

            // Only plain string properties that belong directly to the owner type, with no
            // SubObject, are considered.
            List<Property> exportableProperties = DataCollection.CurrentInstance.ExportableProperties
                .Where(ep => ep.ContentType == Property.PropertyContentType.String &&
                             ep.OwnerType == ownerType && string.IsNullOrEmpty(ep.SubObject)).ToList();
            // Adding the longest placeholders first means a placeholder that starts with a shorter
            // one is added ahead of it.
            exportableProperties = exportableProperties.OrderByDescending(l => l.RtfPlaceholder.Length).ToList();

            var result = input;

            var count = 0;
            TextReplacementList replacementList = null;
            if (exportable is Process process)
            {
                replacementList = process.TextReplacementList;
            }

            // A process keeps its replacement list once built, so later calls for the same process
            // reuse the values computed the first time instead of reading the properties again.
            if (replacementList == null || replacementList.Count == 0)
            {
                replacementList = new TextReplacementList();
                foreach (Property exportableProperty in exportableProperties)
                {
                    if (exportableProperty.IsGenericTextVariable)
                    {
                        GenericTextVariable genericTextVariable =
                            GenericTextVariableController.GetGenericTextVariableForExportableProperty(
                                exportableProperty, exportable, exportableProperties);
                        if (genericTextVariable != null)
                        {
                            // Generic text values are escaped for RTF Unicode, and CRLF becomes
                            // the RTF \line control word so that line breaks survive in the
                            // document.
                            replacementList.Add(exportableProperty.RtfPlaceholder,
                                ExportFileController.GetRtfUnicodeEscapedString(
                                    genericTextVariable.ValueForExport, true).Replace("\r\n", " \\line "));
                        }
                    }
                    else
                    {
                        // A property that returns null becomes an empty string, so its placeholder
                        // is removed rather than left in the text.
                        replacementList.Add(exportableProperty.RtfPlaceholder,
                            exportable.GetProperty(exportableProperty.PropertyName)?.ToString() ?? string.Empty);
                    }
                }

                if (exportable is Process processConfig)
                {
                    processConfig.TextReplacementList = replacementList;
                }
            }

            // Replacement is repeated because inserted values may contain placeholders themselves.
            // A pass with no replacement sets count to 1000 and ends the loop; otherwise at most
            // four passes run while any "$" remains.
            do
            {
                bool hasReplacement;
                result = replacementList.Replace(result, out hasReplacement);
                if (!hasReplacement)
                {
                    count = 1000;
                }

                count++;

            } while (result.Contains("$") && count <= 3);

            return result;
        }

        /// <summary>
        /// Replaces the special tokens in content with RTF field codes, the current user, time and
        /// date strings, the items count and month or year numbers.
        /// </summary>
        public static string ReplaceSpecialProperties(string content, int itemsCount = 0)
        {
            // NUMPAGES and PAGE are RTF fields, so the page values are computed by the program
            // that renders the RTF, not here.
            string result = content.Replace("$SPECIAL_NUMPAGES", "{\\field{\\*\\fldinst NUMPAGES }}")
                .Replace("$SPECIAL_CURRENTPAGE", "{\\field{\\*\\fldinst PAGE }}")
                .Replace("$CP", "{\\field{\\*\\fldinst PAGE }}")
                .Replace(
                    "$SPECIAL_CURRENTUSER", DataCollection.CurrentInstance.CurrentUser.ToString())
                .Replace(
                    "$SPECIAL_TIME",
                    DateTime.Now.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.TimeFormat))
                .Replace(
                    "$SPECIAL_DATETIME",
                    DateTime.Now.ToString(
                        DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat + " " +
                        DataCollection.CurrentInstance.Configuration.DateFormat.TimeFormat))
                .Replace(
                    "$SPECIAL_DATE",
                    DateTime.Now.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat))
                .Replace("$SPECIAL_PAGEBREAK", RtfController.RtfPageBreak)
                .Replace("$SPECIAL_ITEMSCOUNT", itemsCount.ToString());

            // The previous month comes from subtracting a month from now, so in January it gives
            // "12" with the previous year.
            var dateTimeForDateVariables = DateTime.Now.AddMonths(-1);
            // Each ...MONTHYEAR token is replaced before the matching ...MONTH token, which is its
            // prefix.
            var intermediateResult = result.Replace(
                    "$SPECIAL_PREVIOUSMONTHYEAR",
                    dateTimeForDateVariables.ToString("yyyy"))
                .Replace(
                    "$SPECIAL_PREVIOUSMONTH",
                    dateTimeForDateVariables.ToString("MM"))
                .Replace(
                    "$SPECIAL_CURRENTMONTHYEAR",
                    DateTime.Now.ToString("yyyy"))
                .Replace(
                    "$SPECIAL_CURRENTMONTH",
                    DateTime.Now.ToString("MM"))
                .Replace(
                    "$SPECIAL_NEXTMONTHYEAR",
                    DateTime.Now.AddMonths(1).ToString("yyyy"))
                .Replace(
                    "$SPECIAL_NEXTMONTH",
                    DateTime.Now.AddMonths(1).ToString("MM"));


            return intermediateResult;
        }

        /// <summary>
        /// Stores the same values that ReplaceSpecialProperties inserts into each property's
        /// CurrentValue, matched by PropertyName. Properties whose name matches none of the
        /// branches keep their CurrentValue.
        /// </summary>
        public static void SetSpecialPropertiesCurrentValue(IEnumerable<Property> specialProperties, int itemsCount = 0)
        {
            foreach (Property specialProperty in specialProperties)
            {
                if (specialProperty.PropertyName == "$SPECIAL_NUMPAGES") specialProperty.CurrentValue = "{\\field{\\*\\fldinst NUMPAGES }}";
                else if (specialProperty.PropertyName == "$SPECIAL_CURRENTPAGE") specialProperty.CurrentValue = "{\\field{\\*\\fldinst PAGE }}";
                else if (specialProperty.PropertyName == "$CP") specialProperty.CurrentValue = "{\\field{\\*\\fldinst PAGE }}";
                else if (specialProperty.PropertyName == "$SPECIAL_CURRENTUSER") specialProperty.CurrentValue = DataCollection.CurrentInstance.CurrentUser.ToString();
                else if (specialProperty.PropertyName == "$SPECIAL_TIME") specialProperty.CurrentValue = DateTime.Now.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.TimeFormat);
                else if (specialProperty.PropertyName == "$SPECIAL_DATE") specialProperty.CurrentValue = DateTime.Now.ToString(DataCollection.CurrentInstance.Configuration.DateFormat.ShortDateFormat);
                else if (specialProperty.PropertyName == "$SPECIAL_PAGEBREAK") specialProperty.CurrentValue = RtfController.RtfPageBreak;
                else if (specialProperty.PropertyName == "$SPECIAL_ITEMSCOUNT") specialProperty.CurrentValue = itemsCount.ToString();
                else if (specialProperty.PropertyName == "$SPECIAL_PREVIOUSMONTHYEAR") specialProperty.CurrentValue = DateTime.Now.AddMonths(-1).ToString("yyyy");
                else if (specialProperty.PropertyName == "$SPECIAL_PREVIOUSMONTH") specialProperty.CurrentValue = DateTime.Now.AddMonths(-1).ToString("MM");
                else if (specialProperty.PropertyName == "$SPECIAL_CURRENTMONTHYEAR") specialProperty.CurrentValue = DateTime.Now.ToString("yyyy");
                else if (specialProperty.PropertyName == "$SPECIAL_CURRENTMONTH") specialProperty.CurrentValue = DateTime.Now.ToString("MM");
                else if (specialProperty.PropertyName == "$SPECIAL_NEXTMONTHYEAR") specialProperty.CurrentValue = DateTime.Now.AddMonths(1).ToString("yyyy");
                else if (specialProperty.PropertyName == "$SPECIAL_NEXTMONTH") specialProperty.CurrentValue = DateTime.Now.AddMonths(1).ToString("MM");
            }
        }
    }
}
