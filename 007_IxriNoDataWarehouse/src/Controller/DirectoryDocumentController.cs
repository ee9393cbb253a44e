/*
 * Lays out the local or SharePoint folder tree for processes and their positions, and copies
 * required article documents into it. Most path-building methods branch on whether a
 * SharepointController is present. Without one they use System.IO paths and directories; with one
 * they use SharepointController.CombinePaths and its folder calls. CreatePositionBaseDirectory
 * yields the Positions folder. HandlePositionDirectory then takes that folder, names each
 * position's subfolder through GeneratePositionFolderName, and moves and assigns it.
 * SyncPositionsRequiredDocuments works on a background thread, serialised by a shared static lock,
 * and reports progress to an optional WPF ProgressBar through the application dispatcher.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Core;
using Microsoft.SharePoint.Client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Controls;
using IOFile = System.IO.File;
using IxriNo.DataWarehouse.Models.Enum;
using AutoMapper.Configuration;
using System.Windows.Interop;

namespace IxriNo.DataWarehouse.Controller
{
    public class DirectoryDocumentController
    {        
        /// <summary>
        /// Name of the subfolder that holds all position folders; CreatePositionBaseDirectory
        /// appends it to the process path.
        /// </summary>
        private static string POSITION_FOLDER_NAME = "Positions";
        /// <summary>
        /// Static, so every sync thread of every process shares it and only one required-documents
        /// sync body runs at a time.
        /// </summary>
        private static readonly object _lock = new object();


        /// <summary>
        /// Uploads the documents of each position's article summary into the process's
        /// required-documents SharePoint folder. It starts a new thread and returns before any work
        /// is done. Progress rises by small setup steps, then by 96 split evenly over the
        /// positions, then shows a full bar for two seconds before resetting it.
        /// </summary>
        public static void SyncPositionsRequiredDocuments(DataCollection dataCollection, Process process, ProgressBar progressbar = null)
        {
            // Returning here also keeps the per-position progress tick below from dividing by
            // zero.
            if (process.Positions == null || process.Positions.Count == 0)
                return; // nothing to sync here            

            new Thread(() =>
            {
                // A background thread does not keep the application alive if it closes during a
                // sync.
                Thread.CurrentThread.IsBackground = true;
                try
                {
                    // The flag is set before waiting on the lock, so a sync that is still queued
                    // behind another also reads as in progress.
                    process.SharepointSyncInProgress = true;
                    UpdateProgressBar(progressbar, 1d);

                    lock (_lock)
                    {
                        UpdateProgressBar(progressbar, 1);

                        // Target is site, then logistic documents path, then required-documents
                        // folder, joined with SharePoint separators.
                        var targetPath = process.SharepointSite;
                        targetPath = SharepointController.CombinePaths(targetPath, process.SharepointLogisticDocumentsPath);
                        targetPath = SharepointController.CombinePaths(targetPath, process.SharepointRequiredDocumentsFolder);

                        // Login comes first because the folder creation and uploads below go
                        // through the same controller.
                        process.SharepointController.Login(process.SharepointSite);

                        UpdateProgressBar(progressbar, 1);

                        process.SharepointController.CreateFolderbyPath(process.SharepointSite, targetPath);

                        UpdateProgressBar(progressbar, 1);
                        // Four setup ticks of 1 leave 96 for the loop; with 8 positions each one
                        // advances the bar by 12.
                        var tickValueForDocuments = 96d / process.Positions.Count; // 96% of the progressbar are left

                        // Barcodes already uploaded, so positions sharing an article summary
                        // barcode trigger only one copy.
                        List<string> processedBarcodes = new List<string>();

                        foreach (var position in process.Positions)
                        {
                            if (position.ArticleSummary != null)
                            {
                                // A failure stops only the current article's copy and is logged.
                                // Its barcode is then not recorded, so a later position with the
                                // same barcode tries again.
                                try
                                {
                                    // we only sync each projectInformation at once, looped by barcode
                                    if (!processedBarcodes.Contains(position.ArticleSummary.Barcode))
                                    {
                                        // The summary overload is used with the shared target
                                        // folder as base, so each article gets its own subfolder
                                        // there rather than inside a position folder.
                                        CopyPositionRequiredDocuments(dataCollection, targetPath, position.ArticleSummary, process.SharepointController);
                                        processedBarcodes.Add(position.ArticleSummary.Barcode);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ex.Log();
                                }                                                                                             
                            }
                            // Ticks also for positions without a summary or with an already
                            // processed barcode, so the bar still reaches 100 after the loop.
                            UpdateProgressBar(progressbar, tickValueForDocuments);
                        }                                                
                        if (!process.SharepointSyncInProgress.HasValue && process.SharepointController != null)
                        {
                            process.SharepointController.Logout();
                            process.SharepointController = null;
                        }

                        // Adding 100 is clamped to a full bar; after the two-second pause,
                        // subtracting 100 is clamped back to empty.
                        UpdateProgressBar(progressbar, 100);
                        Thread.Sleep(2000);
                        UpdateProgressBar(progressbar, -100);

                        process.SharepointSyncInProgress = false;
                    }
                }
                catch (Exception ex)
                {
                    if (process != null)
                    {
                        // Clearing the flag on failure keeps the process from appearing to sync
                        // forever.
                        process.SharepointSyncInProgress = false;
                    }
                    // Nothing awaits this thread, so errors outside the per-article handler end
                    // here and are written to the configured log path.
                    new ExceptionLog(ex.Message, DataCollection.CurrentInstance.Configuration.LogPath);
                }
            }).Start();
        }

        public static void SyncPositionsDirectoryDocumentFolders(DataCollection dataCollection, Process process,  ProgressBar progressbar = null)
        {
        }


        /// <summary>
        /// Adds a delta to the bar on the UI thread, clamping the result to the range 0 to 100.
        /// BeginInvoke only queues the change, so the background caller does not wait. For example,
        /// a value of 98 plus 12 becomes 100, and 3 minus 100 becomes 0. A null bar makes this a
        /// no-op.
        /// </summary>
        private static void UpdateProgressBar(ProgressBar progressbar, double valueToBeAdded)
        {
            if (progressbar != null)
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(delegate ()
                {
                    if (progressbar.Value + valueToBeAdded > 100)
                    {
                        progressbar.Value = 100;
                    }
                    else if (progressbar.Value + valueToBeAdded < 0)
                    {
                        progressbar.Value = 0;
                    }
                    else
                    {
                        progressbar.Value += valueToBeAdded;
                    }
                }));

        }

        /// <summary>
        /// Rewrites stored paths after a position folder has moved, replacing every occurrence of
        /// the old folder text with the position's current DirectoryDocumentPath. Call it only
        /// after that property holds the new path. Only SharePoint documents are rewritten and
        /// marked HasChanged. The offer path is skipped when it is null or empty.
        /// </summary>
        private static void HandleDocumentPaths(Position position, string oldDirectoryDocumentPath)
        {
            foreach (var doc in position.Documents)
            {
                if (doc.DocumentType == DocumentType.SharepointDocument)
                {
                    doc.FilePath = doc.FilePath.Replace(oldDirectoryDocumentPath, position.DirectoryDocumentPath);
                    doc.HasChanged = true;
                }
            }
            if (!string.IsNullOrEmpty(position.FileSystemOfferPath))
            {
                position.FileSystemOfferPath = position.FileSystemOfferPath.Replace(oldDirectoryDocumentPath, position.DirectoryDocumentPath);
            }
        }

        /// <summary>
        /// Returns the folder that holds the position subfolders after creating it. On failure it
        /// returns an empty string, which HandlePositionDirectory treats as a reason to do nothing.
        /// </summary>
        public static string CreatePositionBaseDirectory(Process process)
        {
            var positionsFolderPath = string.Empty;

            try
            {
                if (process.SharepointController == null)
                {
                    // Directory.CreateDirectory leaves an existing folder untouched, so repeated
                    // calls are harmless.
                    positionsFolderPath = Path.Combine(process.DirectoryDocumentPath, POSITION_FOLDER_NAME);
                    Directory.CreateDirectory(positionsFolderPath);
                }
                else
                {
                    // For other process types the base stays empty before the Positions name is
                    // joined on.
                    if (process.ProcessType == ProcessType.PurchaseProcess || process.ProcessType == ProcessType.CharterProcess)
                        positionsFolderPath = process.DirectoryDocumentPath;

                    positionsFolderPath = SharepointController.CombinePaths(positionsFolderPath, POSITION_FOLDER_NAME);
                    process.SharepointController.CreateFolderbyPath(process.DirectoryDocumentPath, positionsFolderPath);
                }
            }
            catch (Exception)
            {
                // Logs the path that failed, whatever it was when the exception arose.
                new ExceptionLog("Ordner konnte nicht angelegt werden: " + positionsFolderPath, DataCollection.CurrentInstance.Configuration.LogPath);
                return "";
            }

            return positionsFolderPath;
        }

        /// <summary>
        /// Gives a position its folder under positionsFolderPath, named by
        /// GeneratePositionFolderName, and moves an existing folder there when needed. It returns
        /// false only when no base folder is given. Otherwise position.DirectoryDocumentPath ends
        /// up as the new path.
        /// </summary>
        public static bool HandlePositionDirectory(Process process, Position position, string positionsFolderPath)
        {
            if (string.IsNullOrEmpty(positionsFolderPath))
                return false;

            // A stored path that is missing or not inside the process folder is dropped, so the
            // position gets a fresh folder instead of moving one from elsewhere.
            if (position.DirectoryDocumentPath == null || !position.DirectoryDocumentPath.Contains(process.DirectoryDocumentPath))
            {
                position.DirectoryDocumentPath = string.Empty;
            }
            else
            {
                // The suffixed old path is what the move below uses as its source, in local mode
                // too.
                position.DirectoryDocumentPath += SharepointController.SYNCING_SUFFIX;
            }

            var folderName = GeneratePositionFolderName(position);

            string newPath = "";
            if (process.SharepointController == null)
            {
                newPath = Path.Combine(positionsFolderPath, folderName.ToString());
            }
            else
            {
                newPath = SharepointController.CombinePaths(positionsFolderPath, folderName.ToString());
            }


            // A position without a usable old folder takes the new path directly, so the local
            // move is skipped.
            if (string.IsNullOrEmpty(position.DirectoryDocumentPath))
                position.DirectoryDocumentPath = newPath;

            if (process.SharepointController == null)
            {
                // An existing old folder replaces whatever is at the new path. The target is
                // deleted recursively first because Directory.Move throws when the destination
                // already exists.
                if (position.DirectoryDocumentPath != newPath && Directory.Exists(position.DirectoryDocumentPath))
                {
                    if (Directory.Exists(newPath))
                        Directory.Delete(newPath, true);
                    Directory.Move(position.DirectoryDocumentPath, newPath);
                }
            }
            else
            {
                process.SharepointController.MoveFolder(position.DirectoryDocumentPath, newPath);
                position.DirectoryDocumentPath = newPath;
            }


            position.DirectoryDocumentPath = newPath;

            return true;
        }

        /// <summary>
        /// Copies the documents of each article of the position into the position's folder. A
        /// position without articles falls back to its ArticleSummary, and entries with a null
        /// Article are skipped.
        /// </summary>
        private static void CopyPositionRequiredDocuments(DataCollection dataCollection, Position position, SharepointController sharepointController)
        {
            if (position.Articles.Count == 0 && position.ArticleSummary != null)
            {
                CopyPositionRequiredDocuments(dataCollection, position.DirectoryDocumentPath, position.ArticleSummary, sharepointController);
            }
            else
                foreach (var article in from PositionArticle pa in position.Articles where pa.Article != null select pa.Article)
                {
                    CopyPositionRequiredDocuments(dataCollection, position.DirectoryDocumentPath, article, sharepointController);
                }
        }

        /// <summary>
        /// Writes each document of the summary under the base path and the article's
        /// name-and-number folder. It adds the DocumentFolder of the document's required-document
        /// definition when that folder is set. Documents whose definition lookup gives null are
        /// skipped. For example, base P, article folder A, definition folder Certs and file x.pdf
        /// give P/A/Certs/x.pdf locally.
        /// </summary>
        private static void CopyPositionRequiredDocuments(DataCollection dataCollection, string positionDirectoryDocumentPath, ArticleSummary article, SharepointController sharepointController)
        {
            var articlePath = "";

            if (sharepointController == null)
            {
                articlePath = Path.Combine(positionDirectoryDocumentPath, article.NameAndNumberPathOptimized);
            }
            else
            {
                articlePath = SharepointController.CombinePaths(positionDirectoryDocumentPath, article.NameAndNumberPathOptimized);
            }

            foreach (var document in article.Documents)
            {
                // Runs for every document, including those skipped below for lack of a definition.
                document.LoadFile();
                // Reset per document so that one document's definition folder and file name do not
                // carry over into the next path.
                var articleDocumentPath = articlePath;
                var requiredDocument = dataCollection.RequiredDocumentDefinitions[document.RequiredDocumentDefinitionHashcode];
                if (requiredDocument != null)
                {
                    if (sharepointController == null)
                    {
                        if (!string.IsNullOrEmpty(requiredDocument.DocumentFolder))
                            articleDocumentPath = Path.Combine(articleDocumentPath, requiredDocument.DocumentFolder);
                        // Creates every missing level of the path; WriteAllBytes then overwrites
                        // any file of the same name.
                        Directory.CreateDirectory(articleDocumentPath);
                        articleDocumentPath = Path.Combine(articleDocumentPath, document.Filename);
                        IOFile.WriteAllBytes(articleDocumentPath, document.File);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(requiredDocument.DocumentFolder))
                            articleDocumentPath = SharepointController.CombinePaths(articleDocumentPath, requiredDocument.DocumentFolder);
                        // Ensures the folder exists under the position path before uploading into
                        // it.
                        sharepointController.CreateFolderbyPath(positionDirectoryDocumentPath, articleDocumentPath);
                        sharepointController.UploadFile(document, articleDocumentPath, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as the ArticleSummary overload, applied to the documents of a concrete
        /// article instance.
        /// </summary>
        private static void CopyPositionRequiredDocuments(DataCollection dataCollection, string positionDirectoryDocumentPath, ArticleInstance article, SharepointController sharepointController)
        {
            var articlePath = "";

            if (sharepointController == null)
            {
                articlePath = Path.Combine(positionDirectoryDocumentPath, article.NameAndNumberPathOptimized);
            }
            else
            {
                articlePath = SharepointController.CombinePaths(positionDirectoryDocumentPath, article.NameAndNumberPathOptimized);
            }

            foreach (var document in article.Documents)
            {
                document.LoadFile();
                var articleDocumentPath = articlePath;
                var requiredDocument = dataCollection.RequiredDocumentDefinitions[document.RequiredDocumentDefinitionHashcode];
                if (requiredDocument != null)
                {
                    if (sharepointController == null)
                    {
                        if (!string.IsNullOrEmpty(requiredDocument.DocumentFolder))
                            articleDocumentPath = Path.Combine(articleDocumentPath, requiredDocument.DocumentFolder);
                        Directory.CreateDirectory(articleDocumentPath);
                        articleDocumentPath = Path.Combine(articleDocumentPath, document.Filename);
                        IOFile.WriteAllBytes(articleDocumentPath, document.File);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(requiredDocument.DocumentFolder))
                            articleDocumentPath = SharepointController.CombinePaths(articleDocumentPath, requiredDocument.DocumentFolder);
                        sharepointController.CreateFolderbyPath(positionDirectoryDocumentPath, articleDocumentPath);
                        sharepointController.UploadFile(document, articleDocumentPath, true);
                    }
                }
            }
        }



        /// <summary>
        /// Zero-pads DisplayIndex to four characters and appends the position name. For example,
        /// index 7 with name Pump gives 0007_Pump, while 12345 is not padded and gives 12345_Pump.
        /// Invalid file-name characters are replaced across the whole result.
        /// </summary>
        public static string GeneratePositionFolderName(Position position)
        {
            StringBuilder sb = new StringBuilder();
            string name = position.DisplayIndex.ToString();

            for (int i = name.Length; i < 4; i++)
            {
                sb.Append("0");
            }

            sb.Append(name);
            sb.Append("_");
            sb.Append(position.Name);

            return sb.ToString().ReplaceInvalidFileNameChars();
        }

        /// <summary>
        /// Decides the documents folder path for an object. Locally, with automatic creation on, a
        /// default network path and no path from the user control, it returns the default path plus
        /// the cleaned folderName and creates that folder. With a user control path it returns that
        /// path. With SharePoint, folderName is the full path and its folder is created, or the
        /// existing one is moved there. Errors are logged, and the result may be empty.
        /// </summary>
        public static string GetDirectoryDocumentPath(DataCollection dataCollection, 
                                                      string folderName, 
                                                      string defaultNetworkPath, 
                                                      string directoryDocumentsUserControlPath,
                                                      SharepointController sharepointController = null,
                                                      string pathBefore = null)
        {
            string storableDirectoryDocumentPath = string.Empty;
            bool isAutomaticDirectoryCreation = dataCollection.IxriNoSettings.EnableAutomaticDirectoryCreation;

            // A client that overrides the general network path settings also decides automatic
            // creation, replacing the global setting.
            if (dataCollection.CurrentClient.OverwriteGeneralNetworkPathSettings)
            {
                isAutomaticDirectoryCreation = dataCollection.CurrentClient.EnableAutomaticDirectoryCreation;
            }

            try
            {
                if (sharepointController == null
                    & isAutomaticDirectoryCreation
                    && !string.IsNullOrEmpty(defaultNetworkPath)
                    && string.IsNullOrEmpty(directoryDocumentsUserControlPath))
                {
                    if (string.IsNullOrEmpty(folderName))
                    {
                        storableDirectoryDocumentPath = defaultNetworkPath;
                    }
                    else
                    {
                        // Only the folder name is cleaned of invalid characters; the configured
                        // default path is used as it is.
                        folderName = folderName.ReplaceInvalidFileNameChars();
                        storableDirectoryDocumentPath = Path.Combine(defaultNetworkPath, folderName);
                    }

                    if (!Directory.Exists(storableDirectoryDocumentPath))
                    {
                        Directory.CreateDirectory(storableDirectoryDocumentPath);
                    }
                }
                else if (!string.IsNullOrEmpty(directoryDocumentsUserControlPath))
                {
                    storableDirectoryDocumentPath = directoryDocumentsUserControlPath;

                    // Local creation happens only when the path differs from pathBefore, so an
                    // unchanged path does not recreate a folder that was removed.
                    if (sharepointController == null
                        & isAutomaticDirectoryCreation
                        && pathBefore != storableDirectoryDocumentPath
                        && !Directory.Exists(storableDirectoryDocumentPath))
                    {
                        Directory.CreateDirectory(storableDirectoryDocumentPath);
                    }

                }

                if (sharepointController != null)
                {
                    // Nothing is created or moved when folderName already equals the path computed
                    // above.
                    if (folderName != storableDirectoryDocumentPath)
                    {
                        // if its a new folder:
                        if (string.IsNullOrEmpty(directoryDocumentsUserControlPath))
                        {
                            // No user control path means a new folder, created under the parent
                            // taken from folderName itself.
                            sharepointController.CreateFolderbyPath(SharepointController.GetParentFolderFromPath(folderName), folderName);
                        }
                        else // folder exist
                        {
                            sharepointController.MoveFolder(directoryDocumentsUserControlPath, folderName);
                        }
                    }
                    storableDirectoryDocumentPath = folderName; // it is the path, no choce here                    
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and not rethrown; the caller gets whatever path was set before
                // the failure.
                ex.Log();
            }

            return storableDirectoryDocumentPath;
        }
    

        /// <summary>
        /// Returns the configured base folder for a storable's documents, chosen by its runtime
        /// type, and sets objectName to a name cleaned of invalid file-name characters. Person and
        /// its direct subclasses match. The other types must match exactly; anything else returns
        /// an empty folder and leaves objectName as passed in, though it is still cleaned if not
        /// empty.
        /// </summary>
        public static string GetRootFolderForStorable(DataCollection dataCollection, IStorableBase storable, ref string objectName)
        {
            string rootFolder = string.Empty;
            if (storable == null)
                return rootFolder;
            
            // Only one level of inheritance from Person is checked; a grandchild type falls
            // through.
            if(storable.GetType() == typeof(Person) || storable.GetType().BaseType == typeof(Person))
            {
                rootFolder = Person.GetRootFolderForType(dataCollection, storable as Person);
                objectName = (storable as Person).ToString();
            }
            else if(storable.GetType() == typeof(ArticleInstance))
            {
                var articleInstance = storable as ArticleInstance;
                rootFolder = ArticleController.GetRootFolderForType(dataCollection, articleInstance.Summary, articleInstance);
                objectName = articleInstance.ArticleNumber;
            }
            else if (storable.GetType() == typeof(ArticleSummary))
            {
                rootFolder = ArticleController.GetRootFolderForType(dataCollection, storable as ArticleSummary, null);
                objectName = (storable as ArticleSummary).ToString();
            }
            else if (storable.GetType() == typeof(Process))
            {
                rootFolder = Process.GetRootFolderForType(dataCollection, storable as Process);
                objectName = (storable as Process).ToString();
            }
            else if (storable.GetType() == typeof(Transport))
            {
                rootFolder = dataCollection.IxriNoSettings.DefaultNetworkPathTransport;
                objectName = (storable as Transport).ToString();
            }

            if (!string.IsNullOrEmpty(objectName))
            {
                objectName = objectName.ReplaceInvalidFileNameChars();
            }

            return rootFolder;
        }

    }
}
