/*
 * Collects the latest device check result for every article on the given processes and opens a PDF
 * export or print dialog for them. For each position article, the newest protocol by Created is
 * loaded together with its articles and template property values, and the entry whose article
 * Hashcode matches is kept. The entries are sorted by article number, and each is wrapped in the
 * result of CloneObject on its protocol, holding only that one entry. If no entry is found, an
 * information message is shown instead of the dialog.
 */
namespace IxriNo.Visuals.Controller
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Models.Export;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models;
    using IxriNo.DataWarehouse.Models.Enum;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using IxriNo.Visuals.Handler;
    using IxriNo.Core.Storing;

    public class DeviceCheckExportController
    {
        public static void DeviceChecksExportPdfPrint(Window owner, DataCollection dataCollection, List<Process> processes, int pdfPrintSelectorSelectedIndex)
        {
            List<DeviceCheckArticle> articles = new List<DeviceCheckArticle>();
            foreach (Process process in processes)
            {
                foreach (Position position in process.Positions)
                {
                    foreach (PositionArticle positionArticle in position.Articles)
                    {
                        // Only the newest protocol counts; an article without any protocol is
                        // skipped without notice.
                        DeviceCheckProtocol deviceCheckProtocol = dataCollection.GetDeviceCheckProtocolsForArticle(positionArticle.Article).OrderByDescending(protocol => protocol.Created).FirstOrDefault();
                        if (deviceCheckProtocol != null)
                        {
                            // The protocol's articles and their property values must be loaded
                            // before the matching entry can be searched for.
                            deviceCheckProtocol.LoadDeviceCheckArticles(dataCollection);
                            DeviceCheckArticle.LoadDeviceCheckTemplatePropertyValues(dataCollection, deviceCheckProtocol.DeviceCheckArticles);
                            // Matches on Hashcode; an article that appears on several positions or
                            // processes is collected once per occurrence.
                            DeviceCheckArticle deviceCheckArticle = deviceCheckProtocol.DeviceCheckArticles.FirstOrDefault(dca => dca.ArticleInstance.Hashcode == positionArticle.Article.Hashcode);
                            if (deviceCheckArticle != null)
                            {
                                articles.Add(deviceCheckArticle);
                            }
                        }
                    }
                }
            }
            List<IExportable> exportables = new List<IExportable>();
            // Entries whose article or article number is null sort first.
            foreach (DeviceCheckArticle articleForExport in articles.OrderBy(pa => pa.ArticleInstance?.ArticleNumber))
            {
                if (articleForExport != null)
                {
                    DeviceCheckProtocol deviceCheckProtocol = articleForExport.DeviceCheckProtocol.CloneObject() as DeviceCheckProtocol;
                    // Replacing the list leaves exactly one article on each exported protocol.
                    deviceCheckProtocol.DeviceCheckArticles = new List<DeviceCheckArticle>();
                    deviceCheckProtocol.DeviceCheckArticles.Add(articleForExport);
                    exportables.Add(deviceCheckProtocol);
                }
            }
            if (exportables.Any())
            {
                // Only selector index 1 passes true for that flag; every other index passes false.
                PdfHandler pdfHandler = new PdfHandler(dataCollection, owner, exportables, pdfPrintSelectorSelectedIndex == 1, true, true, ExportType.Pdf);
                // The dialog is shown only if the handler reports it was fully initialized.
                if (pdfHandler.FullyInitialized)
                {
                    pdfHandler.Owner = owner;
                    pdfHandler.ShowDialog();
                }
            }
            else
            {
                PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataToDisplay"));
            }
        }
    }
}
