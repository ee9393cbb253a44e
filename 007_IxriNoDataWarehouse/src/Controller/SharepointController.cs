/*
 * Wraps one SharePoint site behind a shared CSOM client context. Login builds the absolute URL
 * from the configured SharePoint URL and the normalized site path, gets a context from the PnP
 * authentication manager and loads Web and Site; every folder and file method then returns early
 * unless IsLoggedIn is set. Those methods resolve server-relative paths against the shared
 * context, queue requests and send them with ExecuteQuery, creating missing target folders segment
 * by segment from a known parent. PreparePositionsSync and FinishPositionsSync rename subfolders
 * to and from a syncing suffix, optionally moving leftover marked folders into a recycle-bin
 * folder. Static helpers check settings, split paths and derive the folder path for an exported
 * process, position or transport position.
 */
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using Microsoft.SharePoint.Client;
using OfficeDevPnP.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using File = Microsoft.SharePoint.Client.File;

namespace IxriNo.DataWarehouse.Controller
{
    public class SharepointController
    {
        /// <summary>
        /// Supplies the SharePoint settings (activation flag, base URL, article site) and the
        /// current user's credentials read by Login and the settings checks.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Created by Login and disposed by Logout; every folder and file method sends its requests
        /// through this one context.
        /// </summary>
        private Microsoft.SharePoint.Client.ClientContext _sharepointClientContext;
        /// <summary>
        /// Set only by Login and reset by TryLogin, Logout and failed logins. The folder and file
        /// methods test it instead of checking the context for null.
        /// </summary>
        public bool IsLoggedIn { get; private set; }
        public string SharepointSite { get; private set; }

        public SharepointController(DataCollection dataCollection)
        {
            this._dataCollection = dataCollection;
            this.IsLoggedIn = false;
        }

        public static void PrepareSharepoint(IxriNo.DataWarehouse.Models.Config.Configuration configuration)
        {
        }

        /// <summary>
        /// Wraps Login so a caller gets either a logged-in controller or null, which
        /// InitializeSharepointControllerForArticle relies on. The message stays empty if Login
        /// itself throws.
        /// </summary>
        public SharepointController TryLogin(string sharepointSite, out string message)
        {
            message = "";
            try
            {
                message = this.Login(sharepointSite);
            }
            catch (Exception ex)
            {
                this.IsLoggedIn = false;
                ex.Log();
            }
            if (this.IsLoggedIn)
            {
                return this;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns a user-facing status text rather than throwing. The early returns for a missing
        /// site, deactivated SharePoint or missing credentials leave IsLoggedIn as it was, which is
        /// false for a new controller.
        /// </summary>
        public string Login(string sharepointSite)
        {
            string message = "";

            if (String.IsNullOrEmpty(sharepointSite))
            {
                return "No SharePoint site given.";
            }

            try
            {
                if (!this._dataCollection.IxriNoSettings.SharepointActivated)
                {
                    return "SharePoint is deactivated in the settings.";
                }

                // Trim removes every leading and trailing slash before one leading slash is added
                // back, so "sites/A/" and "/sites/A/" both become "/sites/A". BuildSharepointUrl
                // and StartsWith comparisons depend on this form.
                this.SharepointSite = sharepointSite.Trim('/');
                this.SharepointSite = "/" + this.SharepointSite;

                // The username and password are only checked for presence here. The context below
                // is requested with the URL alone.
                if (this._dataCollection.CurrentUser.SharepointPassword.DecryptPassword() == null || this._dataCollection.CurrentUser.SharepointUsername == null)
                {
                    return "No SharePoint username or password is set.";
                }

                // With false, the URL starts from the configured SharePoint base URL and appends
                // the normalized site path.
                string contextString = BuildSharepointUrl(false);

                AuthenticationManager authenticationManager = new AuthenticationManager();
                //Authentication with SharePOINT Online using CSOM.
                this._sharepointClientContext = authenticationManager.GetWebLoginClientContext(contextString);

                // Loading Site here makes Site.ServerRelativeUrl available later to LoadFolder
                // without another round trip. The ExecuteQuery also proves the login works before
                // IsLoggedIn is set.
                this._sharepointClientContext.Load(this._sharepointClientContext.Web);
                this._sharepointClientContext.Load(this._sharepointClientContext.Site);
                this._sharepointClientContext.ExecuteQuery();

                this.IsLoggedIn = true;
                message = "Successfully logged in.";
            }
            catch (Exception ex)
            {
                this.IsLoggedIn = false;
                message = ex.Message;
                ex.Log();
            }
            return message;
        }

        /// <summary>
        /// Calling it again finds a null context and only clears the flag. Any exception from
        /// Dispose is logged rather than thrown.
        /// </summary>
        public void Logout()
        {
            try
            {
                if (this._sharepointClientContext != null)
                {
                    this._sharepointClientContext.Dispose();
                }
                this._sharepointClientContext = null;
                this.IsLoggedIn = false;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Returns the loaded folder, or null when not logged in, when loading fails without
        /// createWhenMissing, or when the path is the site collection root.
        /// </summary>
        public Microsoft.SharePoint.Client.Folder LoadFolder(string path, bool createWhenMissing)
        {
            if (!this.IsLoggedIn)
            {
                return null;
            }

            Microsoft.SharePoint.Client.Folder folder = null;

            try
            {
                folder = this._sharepointClientContext.Web.GetFolderByServerRelativeUrl(path);

                this._sharepointClientContext.Load(folder);
                this._sharepointClientContext.ExecuteQuery();

                return folder;
            }
            catch
            {
                if (createWhenMissing)
                {
                    // On a load failure of any folder other than the site collection root, the
                    // whole path is created starting from that root, so a missing folder is
                    // created rather than reported.
                    string rootUrl = this._sharepointClientContext.Site.ServerRelativeUrl;
                    // This comparison ends the recursion: CreateFolderbyPathWithReturn loads the
                    // root with createWhenMissing set, so a failing root load must return null
                    // instead of trying to create the root again.
                    if (!String.Equals(path.TrimEnd('/'), rootUrl.TrimEnd('/'), StringComparison.OrdinalIgnoreCase))
                    {
                        return this.CreateFolderbyPathWithReturn(rootUrl, path);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Both lists are always returned, empty when not logged in. Subfolders are reported by
        /// name only, while files get the full path built from the given path. Load errors are not
        /// caught.
        /// </summary>
        public void LoadFolderContent(string path, out List<string> folders, out List<string> files)
        {
            folders = new List<string>();
            files = new List<string>();

            if (!this.IsLoggedIn)
            {
                return;
            }

            Microsoft.SharePoint.Client.Folder folder = this._sharepointClientContext.Web.GetFolderByServerRelativeUrl(path);

            this._sharepointClientContext.Load(folder);
            this._sharepointClientContext.Load(folder.Folders);
            this._sharepointClientContext.Load(folder.Files);
            this._sharepointClientContext.ExecuteQuery();

            foreach (Microsoft.SharePoint.Client.Folder subfolder in folder.Folders)
            {
                folders.Add(subfolder.Name);
            }

            foreach (File fil in folder.Files)
            {
                files.Add(path + "/" + fil.Name);
            }
        }

        /// <summary>
        /// Calls FinishPositionsSync without cleanup first, so folders still marked from an
        /// interrupted earlier run get their plain names back before everything is marked again.
        /// Any failure is swallowed.
        /// </summary>
        public void PreparePositionsSync(string path)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            this.FinishPositionsSync(path, false);

            try
            {
                Microsoft.SharePoint.Client.Folder parentFolder = this._sharepointClientContext.Web.GetFolderByServerRelativeUrl(path);

                this._sharepointClientContext.Load(parentFolder);
                this._sharepointClientContext.Load(parentFolder.Folders);
                this._sharepointClientContext.ExecuteQuery();

                foreach (Microsoft.SharePoint.Client.Folder folder in parentFolder.Folders)
                {
                    // Folders whose names start with an underscore, such as the recycle-bin
                    // folder, are never marked or moved.
                    if (!folder.Name.StartsWith("_"))
                    {
                        folder.MoveTo(CombinePaths(path, folder.Name + SYNCING_SUFFIX));
                    }
                }
                // All the MoveTo requests queued in the loop are sent together in this single
                // query.
                this._sharepointClientContext.ExecuteQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Acts only on folders whose names end with SYNCING_SUFFIX and do not start with an
        /// underscore. With cleanUp they go into the recycle-bin folder; without it they get their
        /// plain names back. Failures are swallowed.
        /// </summary>
        public void FinishPositionsSync(string path, bool cleanUp)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            try
            {
                Microsoft.SharePoint.Client.Folder parentFolder = this._sharepointClientContext.Web.GetFolderByServerRelativeUrl(path);

                this._sharepointClientContext.Load(parentFolder);
                this._sharepointClientContext.Load(parentFolder.Folders);
                this._sharepointClientContext.ExecuteQuery();

                for (Int32 i = 0; i < parentFolder.Folders.Count; i++)
                {
                    Microsoft.SharePoint.Client.Folder folder = parentFolder.Folders[i];

                    if (folder.Name.EndsWith(SYNCING_SUFFIX) && !folder.Name.StartsWith("_"))
                    {
                        if (cleanUp)
                        {
                            string recyclebinPath = CombinePaths(path, RECYCLEBIN);
                            // Creating the recycle-bin folder runs its own ExecuteQuery, so moves
                            // queued in earlier loop passes are sent at that point as well.
                            this.CreateFolderbyPath(path, recyclebinPath);

                            // For "Pos1_Syncing" this yields "Pos1"; the appended tick count then
                            // gives "Pos1_" plus the current ticks, so repeated cleanups of the
                            // same name do not collide inside the recycle bin.
                            string newName = folder.Name.Substring(0, folder.Name.Length - SYNCING_SUFFIX.Length);
                            newName += "_" + DateTime.Now.Ticks.ToString();

                            folder.MoveTo(CombinePaths(recyclebinPath, newName));
                        }
                        else
                        {
                            folder.MoveTo(CombinePaths(path, folder.Name.Substring(0, folder.Name.Length - SYNCING_SUFFIX.Length)));
                        }
                    }
                }
                this._sharepointClientContext.ExecuteQuery();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Splits the relative path on slashes, dropping empty parts. It adds the first segment
        /// under the parent, runs the query and recurses on the rest: "a/b/c" adds "a", then "b"
        /// under it, then "c", and returns the deepest folder. A path with no segments makes
        /// temp[0] throw.
        /// </summary>
        private Microsoft.SharePoint.Client.Folder CreateFolderbyParentFolder(Microsoft.SharePoint.Client.Folder parentFolder, string folderPath)
        {
            if (!this.IsLoggedIn)
            {
                return null;
            }

            string[] temp = folderPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string folder = temp[0];

            Microsoft.SharePoint.Client.Folder newFolder = parentFolder.Folders.Add(folder);
            this._sharepointClientContext.Web.Context.Load(newFolder);
            this._sharepointClientContext.Web.Context.ExecuteQuery();

            if (temp.Length > 1)
            {
                return this.CreateFolderbyParentFolder(newFolder, String.Join("/", temp, 1, temp.Length - 1));
            }
            return newFolder;
        }

        public void CreateFolderbyPath(string parentFolderPath, string folderPath)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            this.CreateFolderbyPathWithReturn(parentFolderPath, folderPath);
        }

        /// <summary>
        /// Every case-insensitive occurrence of the parent path is removed from folderPath, leaving
        /// the part below it. For parent "/sites/A" and "/sites/A/Docs/X" the rest is "/Docs/X",
        /// whose leading empty segment the split discards. The parent itself is loaded, or created,
        /// through LoadFolder.
        /// </summary>
        public Microsoft.SharePoint.Client.Folder CreateFolderbyPathWithReturn(string parentFolderPath, string folderPath)
        {
            if (!this.IsLoggedIn)
            {
                return null;
            }

            Regex regex = new System.Text.RegularExpressions.Regex(Regex.Escape(parentFolderPath), RegexOptions.IgnoreCase);
            string temp = regex.Replace(folderPath, "");

            Microsoft.SharePoint.Client.Folder originalFolder = this.LoadFolder(parentFolderPath, true);

            return CreateFolderbyParentFolder(originalFolder, temp);
        }

        /// <summary>
        /// Renames within the same folder. The parent folder of filePath is combined with
        /// newFileName, and MoveTo overwrites an existing target only when overwrite is set. It
        /// returns the new path, or null when not logged in. Errors propagate.
        /// </summary>
        public string RenameFile(string filePath, string newFileName, bool overwrite)
        {
            if (!this.IsLoggedIn)
            {
                return null;
            }

            Microsoft.SharePoint.Client.File file = this._sharepointClientContext.Web.GetFileByServerRelativeUrl(filePath);

            this._sharepointClientContext.Load(file.ListItemAllFields);
            this._sharepointClientContext.ExecuteQuery();

            string newFilePath = CombinePaths(GetParentFolderFromPath(filePath), newFileName);

            if (overwrite)
            {
                file.MoveTo(newFilePath, MoveOperations.Overwrite);
            }
            else
            {
                file.MoveTo(newFilePath, MoveOperations.None);
            }
            this._sharepointClientContext.ExecuteQuery();

            return newFilePath;
        }

        /// <summary>
        /// Moves a folder in Sharepoint.
        /// </summary>
        public void MoveFolder(string folderPath, string newfolderpath)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            if (String.IsNullOrEmpty(newfolderpath))
            {
                return;
            }

            if (!String.IsNullOrEmpty(folderPath))
            {
                // LoadFolder returns null when the source cannot be loaded, so a missing source
                // folder leads to creating the target path instead of moving.
                Microsoft.SharePoint.Client.Folder folder = this.LoadFolder(folderPath, false);
                if (folder != null)
                {
                    folder.MoveTo(newfolderpath);
                    this._sharepointClientContext.ExecuteQuery();
                }
                else
                {
                    // Target folders are always created starting from the site path stored at
                    // login.
                    this.CreateFolderbyPath(this.SharepointSite, newfolderpath);
                }
            }
            else
            {
                this.CreateFolderbyPath(this.SharepointSite, newfolderpath);
            }
        }

        /// <summary>
        /// Errors, including a file that does not exist, are swallowed, so the caller cannot tell
        /// whether anything was deleted.
        /// </summary>
        public void DeleteFile(string filePath)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            try
            {
                Microsoft.SharePoint.Client.File file = this._sharepointClientContext.Web.GetFileByServerRelativeUrl(filePath);

                this._sharepointClientContext.Load(file);
                file.DeleteObject();
                this._sharepointClientContext.ExecuteQuery();

            }
            catch
            {

            }
        }

        public void DeleteFolder(string folderPath)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            try
            {

                // For a missing folder LoadFolder returns null, and the resulting exception on
                // DeleteObject is swallowed like any other failure.
                Microsoft.SharePoint.Client.Folder folder = this.LoadFolder(folderPath, false);
                folder.DeleteObject();
                this._sharepointClientContext.ExecuteQuery();
            }
            catch
            {

            }
        }

        public Byte[] LoadFileBytes(string filePath)
        {
            if (!this.IsLoggedIn)
            {
                return null;
            }

            Microsoft.SharePoint.Client.File file = this._sharepointClientContext.Web.GetFileByServerRelativeUrl(filePath);
            // The stream is only a pending result; its Value can be read only after the
            // ExecuteQuery below has run.
            ClientResult<Stream> data = file.OpenBinaryStream();

            this._sharepointClientContext.Load(file);
            this._sharepointClientContext.ExecuteQuery();

            using (Stream s = data.Value)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    s.CopyTo(ms);
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Reads the whole source file into memory and hands the bytes to the byte-array overload,
        /// which repeats the empty-argument checks.
        /// </summary>
        public void UploadFile(string sourceFilePath, string targetFolderPath, string fileName, bool overwriteFile)
        {
            if (!this.IsLoggedIn || String.IsNullOrEmpty(targetFolderPath) || String.IsNullOrEmpty(fileName))
            {
                return;
            }

            Byte[] bytes = System.IO.File.ReadAllBytes(sourceFilePath);

            this.UploadFile(bytes, targetFolderPath, fileName, overwriteFile);
        }

        /// <summary>
        /// Uploads the document's stored bytes under its own file name.
        /// </summary>
        public void UploadFile(IxriNo.DataWarehouse.Models.Storable.Document document, string targetFolderPath, bool overwriteFile)
        {
            if (!this.IsLoggedIn || String.IsNullOrEmpty(targetFolderPath) || document == null)
            {
                return;
            }

            this.UploadFile(document.File, targetFolderPath, document.Filename, overwriteFile);
        }

        /// <summary>
        /// Returns silently when not logged in or when folder or name is empty. The target folder
        /// is loaded and created if missing, the file is added, and its Title field is set to the
        /// file name. The add and the list item update are then sent in one query.
        /// </summary>
        public void UploadFile(Byte[] bytes, string targetFolderPath, string fileName, bool overwriteFile)
        {
            if (!this.IsLoggedIn || String.IsNullOrEmpty(targetFolderPath) || String.IsNullOrEmpty(fileName))
            {
                return;
            }

            FileCreationInformation newFile = new FileCreationInformation();
            newFile.Content = bytes;
            newFile.Overwrite = overwriteFile;
            newFile.Url = CombinePaths(targetFolderPath, fileName);
            newFile.Content = bytes;
            Microsoft.SharePoint.Client.File uploadFile = this.LoadFolder(targetFolderPath, true).Files.Add(newFile);
            uploadFile.ListItemAllFields["Title"] = fileName;
            uploadFile.ListItemAllFields.Update();
            // Execute
            try
            {
                this._sharepointClientContext.ExecuteQuery();
            }
            catch (ServerException e)
            {
                // A server error with this exact code becomes an OperationCanceledException
                // carrying the server message. Any other ServerException is rethrown unchanged,
                // and non-server exceptions are not caught here.
                if (e.ServerErrorCode == -2130575257)
                {
                    throw new OperationCanceledException(e.Message);
                }
                else
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// Downloads the file into a unique name inside the IxrinoTemp folder and records it in
        /// TempFileController.TempFiles, so the temp cleanup can delete it later. The copy is then
        /// opened with its default application, which leaves the SharePoint file itself untouched
        /// by local edits.
        /// </summary>
        public void OpenFile(string filePath)
        {
            if (!this.IsLoggedIn)
            {
                return;
            }

            string tempFileName = TempFileController.GetTempFileName(GetFileNameFromPath(filePath));

            Microsoft.SharePoint.Client.File file = this._sharepointClientContext.Web.GetFileByServerRelativeUrl(filePath);
            ClientResult<Stream> data = file.OpenBinaryStream();

            this._sharepointClientContext.Load(file);
            this._sharepointClientContext.ExecuteQuery();

            using (Stream s = data.Value)
            {
                using (FileStream fs = new FileStream(tempFileName, FileMode.Create))
                {
                    s.CopyTo(fs);
                }
            }
            FileController.OpenFileByDefaultApplication(tempFileName);
        }

        public void OpenSharepointInBrowser(string sharepointSite, string folderPath = null)
        {
            // The absolute URL is built with the stored site and the optional folder path, and
            // shell execute hands it to the system's default handler.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(this.BuildSharepointUrl(false, folderPath)) { UseShellExecute = true });
        }

        /// <summary>
        /// All four checks run, and any one failing gives false. The password is tested as stored,
        /// without decrypting it.
        /// </summary>
        public static Boolean CheckBasicSharepointSettings(DataCollection dataCollection)
        {
            Boolean ok = true;

            if (!dataCollection.IxriNoSettings.SharepointActivated)
            {
                ok = false;
            }

            if (String.IsNullOrWhiteSpace(dataCollection.IxriNoSettings.SharepointUrl))
            {
                ok = false;
            }

            if (String.IsNullOrWhiteSpace(dataCollection.CurrentUser.SharepointUsername))
            {
                ok = false;
            }

            if (String.IsNullOrWhiteSpace(dataCollection.CurrentUser.SharepointPassword))
            {
                ok = false;
            }

            return ok;
        }

        public static Boolean CheckArticleSharepointSettings(DataCollection dataCollection)
        {
            Boolean ok = CheckBasicSharepointSettings(dataCollection);

            if (String.IsNullOrWhiteSpace(dataCollection.IxriNoSettings.SharepointArticleSharepointSite))
            {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// Besides the basic settings, the process must carry a controller that is already logged
        /// in and a non-blank site.
        /// </summary>
        public static Boolean CheckProcessSharepointSettings(DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            Boolean ok = CheckBasicSharepointSettings(dataCollection);

            if (process.SharepointController == null || !process.SharepointController.IsLoggedIn)
            {
                ok = false;
            }

            if (String.IsNullOrWhiteSpace(process.SharepointSite))
            {
                ok = false;
            }

            return ok;
        }

        /// <summary>
        /// With buildRelativePath the result starts empty, otherwise it starts from the configured
        /// base URL. The stored site is added unless folderPath already starts with it. For site
        /// "/sites/A", folderPath "/sites/A/Docs" is appended alone, while "Docs" is appended after
        /// "/sites/A". A null folderPath yields just base URL and site.
        /// </summary>
        public string BuildSharepointUrl(Boolean buildRelativePath, string folderPath = null)
        {
            String contextString = "";

            if (!buildRelativePath)
            {
                contextString = this._dataCollection.IxriNoSettings.SharepointUrl;
            }

            if (folderPath == null || !folderPath.StartsWith(this.SharepointSite))
            {
                contextString = CombinePaths(contextString, this.SharepointSite);
            }

            if (!String.IsNullOrEmpty(folderPath))
            {
                contextString = CombinePaths(contextString, folderPath);
            }

            return contextString;
        }

        /// <summary>
        /// Returns null when the article settings are incomplete or the login fails. The login
        /// message is discarded.
        /// </summary>
        public static SharepointController InitializeSharepointControllerForArticle(DataCollection dataCollection)
        {
            SharepointController ret = null;

            if (CheckArticleSharepointSettings(dataCollection))
            {
                ret = new SharepointController(dataCollection);

                String messsage;
                ret = ret.TryLogin(dataCollection.IxriNoSettings.SharepointArticleSharepointSite, out messsage);
            }

            return ret;
        }

        public static string CombinePaths(string path1, string path2)
        {
            return UrlController.CombinePaths(path1, path2);
        }

        /// <summary>
        /// Uses the company's string form with characters that are invalid in file names replaced,
        /// and "Unknown" whenever process, person or company is null.
        /// </summary>
        public static string GetNiceSupplierFolderName(IxriNo.DataWarehouse.Models.Storable.Process process)
        {
            if (process == null || process.Person == null || process.Person.Company == null)
            {
                return "Unknown";
            }

            return $"{process.Person.Company}".ReplaceInvalidFileNameChars();
        }

        /// <summary>
        /// Returns what follows the last slash: "a/b/c.pdf" gives "c.pdf", and a path ending in a
        /// slash gives an empty string. Null and slash-free paths are returned unchanged.
        /// </summary>
        public static string GetFileNameFromPath(string path)
        {
            if (path == null || !path.Contains("/"))
            {
                return path;
            }

            Int32 position = path.LastIndexOf('/');
            return path.Substring(position + 1);
        }

        /// <summary>
        /// Trailing slashes are trimmed before cutting at the last slash, so "/a/b/" and "/a/b"
        /// both give "/a", and "/a" gives an empty string. Null and slash-free paths are returned
        /// unchanged.
        /// </summary>
        public static string GetParentFolderFromPath(string path)
        {
            if (path == null || !path.Contains("/"))
            {
                return path;
            }

            path = path.TrimEnd('/');

            Int32 position = path.LastIndexOf('/');
            return path.Substring(0, position);
        }

        /// <summary>
        /// Returns the complete sharepoint path with the given exportable as the last folder.
        /// </summary>
        public static string GetSharepointPathFromExportable(IExportable exportable, out String sharepointSite)
        {
            String sharepointPath = "";
            sharepointSite = "";

            try
            {
                // With SharePoint deactivated, both the path and the site stay empty.
                if (DataCollection.CurrentInstance.IxriNoSettings.SharepointActivated)
                {
                    if (exportable is IxriNo.DataWarehouse.Models.Storable.Process)
                    {
                        Process process = (IxriNo.DataWarehouse.Models.Storable.Process)exportable;

                        sharepointSite = process.SharepointSite;
                        sharepointPath = sharepointSite;

                        // Purchase processes go under the supplier path, then the supplier's
                        // company folder, then the inquiry or order folder. Other variations stop
                        // after the company folder.
                        if (process.ProcessType == IxriNo.DataWarehouse.Models.Enum.ProcessType.PurchaseProcess)
                        {
                            sharepointPath = CombinePaths(sharepointPath, process.SharepointSupplierPath);
                            sharepointPath = CombinePaths(sharepointPath, GetNiceSupplierFolderName(process));

                            if (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Inquiry)
                            {
                                sharepointPath = CombinePaths(sharepointPath, process.SharepointSupplierInquiryFolder);
                            }
                            else if (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.Order)
                            {
                                sharepointPath = CombinePaths(sharepointPath, process.SharepointSupplierOrderFolder);
                            }
                        }
                        else
                        {
                            // Non-purchase processes get a subfolder only for proforma invoices
                            // and delivery notes; other variations leave the path equal to the
                            // site.
                            if (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.ProformaInvoice)
                            {
                                sharepointPath = CombinePaths(sharepointPath, process.SharepointLogisticDocumentsPath);
                                sharepointPath = CombinePaths(sharepointPath, process.SharepointProformaFolder);
                            }
                            else if (process.ProcessVariation == IxriNo.DataWarehouse.Models.Enum.ProcessVariation.DeliveryNote)
                            {
                                sharepointPath = CombinePaths(sharepointPath, process.SharepointLogisticDocumentsPath);
                                sharepointPath = CombinePaths(sharepointPath, process.SharepointDeliveryNoteFolder);
                            }
                        }
                    }
                    else if (exportable is Position)
                    {
                        Position position = (Position)exportable;

                        sharepointSite = position.Process.SharepointSite;
                        sharepointPath = sharepointSite;

                        sharepointPath = CombinePaths(sharepointPath, position.Process.SharepointPositionlistPath);
                    }
                    else if (exportable is TransportPosition)
                    {
                        TransportPosition transportPosition = (TransportPosition)exportable;

                        //Take the transport position from the source position
                        Position sourcePosition = new Position();
                        sourcePosition.Hashcode = transportPosition.SourcePositionHashcode;
                        sourcePosition.Load();
                        Process process = DataCollection.CurrentInstance.Processes[sourcePosition.ProcessHashcode];

                        sharepointSite = process.SharepointSite;
                        sharepointPath = sharepointSite;

                        sharepointPath = CombinePaths(sharepointPath, process.SharepointPositionlistPath);
                    }

                    // A path that is empty, consists only of slashes, or never got past the site
                    // is reported as empty, so callers get a path only when some subfolder was
                    // appended.
                    if (String.IsNullOrEmpty(sharepointPath) || string.IsNullOrWhiteSpace(sharepointPath.Trim('/')) || sharepointPath == sharepointSite)
                    {
                        sharepointPath = String.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                // When a step throws, the path built so far is returned without the emptiness
                // check above.
                ex.Log();
            }

            return sharepointPath;
        }

        /// <summary>
        /// Appended to subfolder names by PreparePositionsSync and stripped again by
        /// FinishPositionsSync.
        /// </summary>
        public static String SYNCING_SUFFIX = "_Syncing";
        /// <summary>
        /// Starts with an underscore, so the sync methods never mark or move the recycle-bin folder
        /// itself.
        /// </summary>
        public static String RECYCLEBIN = "_Recycle.Bin";
    }
}
