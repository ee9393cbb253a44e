/*
 * Saves a stored document or image either to a path the user picks in a save dialog or to a
 * temporary file that is then opened. Each method first loads the file content under a loading
 * splash when its bytes are null or empty, then hands the file to FileController.StoreFile.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources;
using Microsoft.Win32;
using System;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
    public class GeneralHandlerController
    {

        /// <summary>
        /// Nothing is loaded or stored when the dialog is cancelled; openFile is passed through to
        /// StoreFile.
        /// </summary>
        public static void SaveFileToHarddrive(DataCollection dataCollection, Document file, bool openFile = true)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = file.Filename;
            if (dialog.ShowDialog().Value)
            {
                // Content is loaded only on demand, so a byte array that is already filled is
                // stored as it is.
                if (file.File == null || file.File.Length == 0)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    file.LoadFile(false);
                    SplashScreenFactory.StopSplashScreen();
                }
                FileController.StoreFile(file, dialog.FileName, openFile);
            }
        }

        public static void SaveFileToTemporaryFolderAndOpen(DataCollection dataCollection, Document file)
        {
            if (file.File == null || file.File.Length == 0)
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                file.LoadFile(false);
                SplashScreenFactory.StopSplashScreen();
            }
            // The temporary name is derived from the original file name, and the file is always
            // opened after it is stored.
            String filename = TempFileController.GetTempFileName(file.Filename);

            FileController.StoreFile(file, filename, true);
        }

        /// <summary>
        /// Same flow as SaveFileToHarddrive, except that the image is loaded with LoadFile() and no
        /// argument.
        /// </summary>
        public static void SaveImageToHarddrive(DataCollection dataCollection, Image file, bool openFile = true)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = file.Filename;
            if (dialog.ShowDialog().Value)
            {
                if (file.File == null || file.File.Length == 0)
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                    file.LoadFile();
                    SplashScreenFactory.StopSplashScreen();
                }
                FileController.StoreFile(file, dialog.FileName, openFile);
            }
        }

        public static void SaveImageToTemporaryFolderAndOpen(DataCollection dataCollection, Image file)
        {
            if (file.File == null || file.File.Length == 0)
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
                file.LoadFile();
                SplashScreenFactory.StopSplashScreen();
            }
            String filename = TempFileController.GetTempFileName(file.Filename);

            FileController.StoreFile(file, filename, true);
        }
    }
}
