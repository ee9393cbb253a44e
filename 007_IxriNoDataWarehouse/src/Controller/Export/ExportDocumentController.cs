/*
 * Copies a stored document's bytes into a folder on disk and returns the path it wrote, or an
 * empty string when the document has no content. When export settings exist for the given
 * exportable, they can replace both the target folder and the base file name. The name is then
 * made valid for Windows, and a free name is found so that no existing file is overwritten.
 */
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.IO;
using System.Windows.Threading;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class ExportDocumentController
    {
        public static string ExportDocument(string docFolderPath, Document doc, IExportable exportable = null, bool ignoreExportSettings = false)
        {
            // Stays empty unless a file is written, so callers get "" for a document whose loaded
            // content has zero bytes.
            string docPath = "";

            // The bytes must be loaded before the length check; doc.File is read from this point
            // on.
            doc.LoadFile(false);

            if (doc.File.Length > 0)
            {
                string fileNameWithoutPath;
                fileNameWithoutPath = Path.GetFileNameWithoutExtension(doc.Filename);

                // Both the folder and the name from the settings are used only when an exportable
                // is passed, ignoreExportSettings is false and settings exist for its type.
                if (!ignoreExportSettings)
                {
                    if (exportable != null)
                    {
                        var exportSettings = Models.Storable.FileExportSettings.GetFileExportSettingsForType(DataCollection.CurrentInstance, exportable);
                        if (exportSettings != null)
                        {
                            fileNameWithoutPath = Models.Storable.FileExportSettings.GetFileNameForExportable(DataCollection.CurrentInstance, exportSettings, exportable);
                            // Placeholders are resolved in two passes: first the general directory
                            // placeholders, then those that depend on the exportable's own values.
                            string exportPath = Controller.DirectoryPathController.ReplacePlaceholder(exportSettings.DefaultExportPath);
                            exportPath = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, exportable, exportPath);

                            // An empty resolved path keeps the caller's docFolderPath, while the
                            // name from the settings is still used.
                            if (!String.IsNullOrEmpty(exportPath))
                            {
                                docFolderPath = exportPath;
                            }
                        }
                    }
                }

                // The name is cleared of characters that Windows does not allow in file names.
                fileNameWithoutPath = ExportFileController.ClearFileNameForWindows(fileNameWithoutPath);

                // The extension always comes from the stored file name, even when the settings
                // supply a different base name.
                var extension = Path.GetExtension(doc.Filename);
                
                //Export Doc
                docPath = Path.Combine(
                    docFolderPath,
                    fileNameWithoutPath + extension);

                // This has no effect if the folder already exists, and it creates any missing
                // parent folders.
                Directory.CreateDirectory(docFolderPath);

                // With "Offer.pdf" and "Offer (1).pdf" already present, the loop stops at "Offer
                // (2).pdf"; the counter starts at 1 for each call.
                var counter = 1;
                while (File.Exists(docPath))
                {
                    var nameWithCounter = String.Format("{0} ({1}){2}", fileNameWithoutPath, counter, extension);
                    docPath = Path.Combine(docFolderPath, nameWithCounter);
                    counter++;
                }

                File.WriteAllBytes(docPath, doc.File);

            }

            return docPath;
        }
    }
}
