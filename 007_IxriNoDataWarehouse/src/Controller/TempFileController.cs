using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller
{
    public class TempFileController
    {
        public static List<string> TempFiles = new List<string>();

        private const String IXRINO_TEMP_SUBFOLDER = "IxrinoTemp";

        private const String EXPORT_SETTINGS_FILENAME = "export-settings.xml";

        private static readonly object ExportSettingsLock = new object();

        /// <summary>
        /// Generates a new temp file name to open files without being blocked by an application.
        /// </summary>
        public static String GetTempFileName(String customFileName = null)
        {
            String filePath = "";

            if (String.IsNullOrEmpty(customFileName))
            {
                // Path.GetTempFileName creates an empty file in the system temp folder; it is then
                // moved into the application's own temp subfolder under a unique name.
                filePath = Path.GetTempFileName();

                customFileName = Path.GetFileName(filePath);

                String newFilePath = GetUniqueTempFilename(customFileName);

                File.Move(filePath, newFilePath);
                filePath = newFilePath;
            }
            else
            {
                filePath = GetUniqueTempFilename(customFileName);
            }

            // Every returned path is recorded so TryDeleteCurrentTempFiles can remove it later.
            TempFiles.Add(filePath);
            return filePath;
        }

        private static string GetUniqueTempFilename(string customFileName)
        {
            customFileName = customFileName.ReplaceInvalidFileNameChars();

            return FileController.GetFilePathWithNameAndCounter(GetIxrinoTempFilePath(), customFileName);
        }

        public static String GetIxrinoTempFilePath()
        {
            String tempFilePath = Path.GetTempPath();
            tempFilePath = Path.Combine(tempFilePath, IXRINO_TEMP_SUBFOLDER);

            if (!Directory.Exists(tempFilePath))
            {
                Directory.CreateDirectory(tempFilePath);
            }

            return tempFilePath;
        }

        /// <summary>
        /// Writes the export settings of this computer as XML into the application folder, where
        /// they outlast the temp files; the last saved settings replace the earlier ones.
        /// </summary>
        public static void SaveExportSettings<T>(T settings)
        {
            lock (ExportSettingsLock)
            {
                Directory.CreateDirectory(AppDataFiles.APPLICATION_FOLDER);
                using (var stream = new FileStream(Path.Combine(AppDataFiles.APPLICATION_FOLDER, EXPORT_SETTINGS_FILENAME), FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    new XmlSerializer(typeof(T)).Serialize(stream, settings);
                }
            }
        }

        /// <summary>
        /// Tries to delete the Temp files which were created by the current instance.
        /// </summary>
        public static void TryDeleteCurrentTempFiles()
        {
            if (TempFiles != null)
            {
                foreach (string file in TempFiles)
                {
                    try
                    {
                        if (System.IO.File.Exists(file))
                        {
                            System.IO.File.Delete(file);
                        }
                    }
                    catch { }
                }
            }
            TempFiles = new List<string>();
        }

        ///<summary>
        ///Tries to clean up all possible temp files.
        ///This may be a security risk. Use with care!
        ///</summary>
        public static void CleanUpTempFiles()
        {
            TryDeleteCurrentTempFiles();
            //Try to delete all files from the folder, which may be temp files
            DirectoryInfo tmpDir = new DirectoryInfo(GetIxrinoTempFilePath());

            // Deletes every file in the shared temp subfolder, including files created by other
            // running instances.
            foreach (FileInfo tmpFile in tmpDir.GetFiles())
            {
                try
                {
                    tmpFile.Delete();

                }
                catch { }
            }
        }
    }
}
