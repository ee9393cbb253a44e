using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Models.Export;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Merges and prints the PDF files generated for exportables.
    /// </summary>
    public static class PrintOutController
    {
        private const int FileLockRetries = 50;
        private const int FileLockWaitMilliseconds = 100;

        /// <summary>
        /// Merges the files, in the given order, into outFilePath. Returns false when the merge
        /// fails; the error is logged.
        /// </summary>
        public static bool FinalMergePdf(DataCollection dataCollection, List<IExportable> exportables, List<string> paths, string outFilePath)
        {
            try
            {
                RtfToPdfExporter.MergePDFFileListToPDFFile(paths, outFilePath);
                return File.Exists(outFilePath);
            }
            catch (Exception ex)
            {
                ex.Log(exportables);
                return false;
            }
        }

        /// <summary>
        /// Prints the files of one exportable without a dialog on the printer last used for
        /// processes, or the default printer when none was used yet.
        /// </summary>
        public static void Print(DataCollection dataCollection, IExportable exportable, List<string> paths)
        {
            RtfToPdfExporter.Print(paths, dataCollection.Configuration.LastUsedPrinterProcess, true);
        }

        /// <summary>
        /// Waits until no other process holds the file, so a script may work on it. Returns false
        /// (and logs it) when the file stays locked for five seconds or does not exist.
        /// </summary>
        public static bool CheckForFileLockZSocket(string path, DataCollection dataCollection, IExportable exportable)
        {
            for (var i = 0; i < FileLockRetries; i++)
            {
                try
                {
                    using (new FileStream(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                    {
                        return true;
                    }
                }
                catch (FileNotFoundException)
                {
                    break;
                }
                catch (IOException)
                {
                    Thread.Sleep(FileLockWaitMilliseconds);
                }
            }

            ExceptionLog.Log("File is locked or missing: " + path, exportable);
            return false;
        }
    }
}
