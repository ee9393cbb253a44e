/*
 * Queues print jobs for a remote print server and later prints a queued job. The first overload
 * reduces an exportable to an owner type and hashcode, and the second stores those as a
 * RemotePrintingQueueItem through StoringProcessor. PrintRemotePrintingQeueuItem does the reverse:
 * it finds the owner in the DataCollection by the stored type and hashcode and loads it. It then
 * renders the owner to a PDF with the server's template and prints it on the server's printer.
 */
using IxriNo.Core.Storing;
using IxriNo.DataWarehouse.Controller.Export.RTF;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using System;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public class RemotePrintingController
    {
        /// <summary>
        /// Erstellt einen Eintrag in der Remote-Druckwarteschlange.
        /// </summary>
        /// <param name="printServer"></param>
        /// <param name="exportable"></param>
        /// <param name="amount"></param>
        public static void CreateRemotePrintingQeueuEntry(PrintServer printServer, IExportable exportable, int amount = 1)
        {
            // PrintJobs können nur Prozess, BarcodeArticle und DeviceCheckProtocols enthalten.
            
            #region Process

            Process process = exportable as Process;

            // A process is queued under its own hashcode. The return keeps a match from reaching
            // the later type checks, so each call stores at most one entry.
            if (process != null)
            {
                CreateRemotePrintingQeueuEntry(printServer, OwnerType.Process, process.Hashcode, amount);
                
                return;
            }
            
            #endregion

            #region BarcodeArticle

            BarcodeArticle barcodeArticle = exportable as BarcodeArticle;

            // Barcode articles are queued under the hashcode of their Article, not their own, so
            // printing rebuilds them from that article. A barcode article without an Article
            // queues nothing.
            if (barcodeArticle?.Article != null)
            {
                CreateRemotePrintingQeueuEntry(printServer, OwnerType.BarcodeArticle, barcodeArticle.Article.Hashcode, amount);
                
                return;
            }

            #endregion

            #region DeviceCheckProtocol

            DeviceCheckProtocol deviceCheckProtocol = exportable as DeviceCheckProtocol;

            // Exportables of any other type fail all three checks and queue nothing.
            if (deviceCheckProtocol != null)
            {
                CreateRemotePrintingQeueuEntry(printServer, OwnerType.DeviceCheckProtocol, deviceCheckProtocol.Hashcode, amount);
            }
            
            #endregion
        }

        /// <summary>
        /// Erstellt einen Eintrag in der Remote-Druckwarteschlange.
        /// </summary>
        /// <param name="printServer"></param>
        /// <param name="ownerType"></param>
        /// <param name="ownerHashcode"></param>
        /// <param name="amount"></param>
        public static void CreateRemotePrintingQeueuEntry(PrintServer printServer, OwnerType ownerType, string ownerHashcode, int amount = 1)
        {
            // Amount defaults to 1 and is later passed to RtfToPdfExporter.Print with each
            // printout.
            var remotePrintingQueueItem = new RemotePrintingQueueItem()
            {
                PrintServer = printServer,
                OwnerType = ownerType,
                OwnerHashcode = ownerHashcode,
                Amount = amount
            };

            StoringProcessor.HandleStorable(remotePrintingQueueItem);
        }

        /// <summary>
        /// Druckt einen Vorgang an einen externen Druckerserver ab.
        /// </summary>
        /// <param name="dataCollection"></param>
        /// <param name="item"></param>
        public static void PrintRemotePrintingQeueuItem(DataCollection dataCollection, RemotePrintingQueueItem item)
        {
            // Any failure while loading, exporting or printing is logged and not rethrown, so the
            // caller is not told that the item did not print.
            try
            {
                // Items without a print server are skipped without any message.
                if (item.PrintServer != null)
                {
                    if (item.OwnerType == OwnerType.Process)
                    {
                        // The process is made available by hashcode and then loaded in full before
                        // export. A hashcode that resolves to no process prints nothing.
                        dataCollection.Processes.EnsureLoaded(item.OwnerHashcode);

                        Process process = dataCollection.GetProcess(item.OwnerHashcode);

                        if (process != null)
                        {
                            process.Load();

                            // Each printout goes through a new PDF whose name holds a fresh GUID
                            // as 32 hex digits without hyphens, so separate jobs do not share a
                            // file name.
                            RtfToPdfExporter.Print(
                                ExportPdfPrintController.ExportPdfFile("RemotePrint-" + Guid.NewGuid().ToString("N") + ".pdf"
                                , process, item.PrintServer.Template).SingleObjectToList(), item.PrintServer.PrinterName, true, item.Amount);

                            // Only a process is flagged as exported after printing; barcode
                            // articles and device check protocols are not.
                            process.IsExported = true;
                            process.SetIsExported();
                        }
                    }
                    if (item.OwnerType == OwnerType.BarcodeArticle)
                    {
                        ArticleInstance articleInstance = dataCollection.GetArticleInstance(item.OwnerHashcode);
                        GenericStorableController.Current.Load(articleInstance);

                        // One PDF and one print call are made for each barcode article built for
                        // the article instance, each with the item's amount.
                        foreach (BarcodeArticle barcodeArticle in ArticleController.CreateBarcodeArticlesForArticle(articleInstance))
                        {
                            RtfToPdfExporter.Print(
                                ExportPdfPrintController.ExportPdfFile("RemotePrint-" + Guid.NewGuid().ToString("N") + ".pdf"
                                , barcodeArticle, item.PrintServer.Template).SingleObjectToList(), item.PrintServer.PrinterName, true, item.Amount);
                        }
                    }
                    if (item.OwnerType == OwnerType.DeviceCheckProtocol)
                    {
                        DeviceCheckProtocol deviceCheckProtocol = dataCollection.GetDeviceCheckProtocol(item.OwnerHashcode);
                        
                        if (deviceCheckProtocol != null)
                        {
                            GenericStorableController.Current.Load(deviceCheckProtocol);
                            // The protocol is loaded and augmented from the DataCollection before
                            // export, so the PDF is rendered from the augmented protocol.
                            DeviceCheckController.AugmentDeviceCheckProtocol(dataCollection, deviceCheckProtocol);
                            
                            RtfToPdfExporter.Print(
                                ExportPdfPrintController.ExportPdfFile("RemotePrint-" + Guid.NewGuid().ToString("N") + ".pdf"
                                , deviceCheckProtocol, item.PrintServer.Template).SingleObjectToList(), item.PrintServer.PrinterName, true, item.Amount);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
