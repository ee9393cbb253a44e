using System.IO;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class SignPdfController
    {
        /// <summary>
        /// Creates an URL which can be forwarded to a customer site to sign a PDF document in the web (PdfSharp has to be enabled).
        /// 
        /// Hint: This method respects the RequiredDocumentDefinition settings definied within the process type.
        /// </summary>
        /// <param name="dataCollection">The actual dataCollection.</param>
        /// <param name="exportable">An <see cref="IExportable"/> which has to be signed, e.g. an process.</param>
        /// <param name="filePath">The current path to the file which has to be signed (.pdf).</param>
        /// <returns>URL to the customer site to sign the document that was copied to clipboard.</returns>
        public static string GenerateSignPdfLink(DataCollection dataCollection, IExportable exportable, string filePath, RequiredDocumentDefinition requiredDocumentDefinition = null)
        {
            string signUrl = null;

            // If the file does not exist, nothing is uploaded or stored and the method returns
            // null.
            if (File.Exists(filePath))
            {
                // The upload must come first because the link and the required-document entry need
                // the stored document. The document is registered as waiting to sign.
                Document document = ExportFileController.UploadOutputToSource(dataCollection, exportable, filePath);

                RequiredDocumentController.UploadDocumentToRequiredDocumentDefinition(dataCollection, exportable, document, requiredDocumentDefinition, SignState.WaitingToSign);

                signUrl = GenerateSignPdfLink(dataCollection, document);

                // The link is stored and saved on the process. For a group it goes on the group
                // and on every contained process, and the processes are saved before the group.
                if (exportable is Process)
                {
                    Process process = (Process)exportable;

                    process.SignPdfLink = signUrl;

                    StoringProcessor.HandleStorable(process);
                }
                else if (exportable is ProcessProjectProcessesGroup)
                {
                    ProcessProjectProcessesGroup processGroup = (ProcessProjectProcessesGroup)exportable;

                    processGroup.SignPdfLink = signUrl;
                    foreach(var p in processGroup.Processes)
                    {
                        if(p.Process != null)
                        {
                            p.Process.SignPdfLink = signUrl;
                        }
                    }
                    StoringProcessor.HandleStorable(processGroup.Processes.Where(p => p.Process != null).Select(p => p.Process));
                    StoringProcessor.HandleStorable(processGroup);
                }
            }

            return signUrl;
        }


        /// <summary>
        /// Creates an URL which can be forwarded to a customer site to sign a PDF document in the web (PdfSharp has to be enabled).
        /// </summary>
        /// <param name="dataCollection">The actual dataCollection.</param>
        /// <param name="document">An <see cref="Document"/> which has to be signed.</param>
        /// <returns>URL to the customer site to sign the document that was copied to clipboard.</returns>
        public static string GenerateSignPdfLink(DataCollection dataCollection, Document document)
        {
            string signUrl = null;

            if (document != null)
            {
                signUrl = dataCollection.IxriNoSettings.WebserviceUrl;
                signUrl = UrlController.CombinePaths(signUrl, "pdf");
                signUrl = UrlController.CombinePaths(signUrl, "Sign.aspx?a=" + dataCollection.IxriNoSettings.WebserviceClientId + "&b=" + document.Hashcode);

                // Passing true keeps the link on the clipboard after the application exits.
                // Clipboard access needs an STA thread.
                System.Windows.Forms.Clipboard.SetDataObject(signUrl, true);
            }

            return signUrl;
        }
    }
}
