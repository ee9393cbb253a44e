/*
 * Moves file content between disk, memory and the storable Document and Image models. Reading
 * helpers load a whole file into a byte array. CreateDocument and CreateImage build models from a
 * path or a System.Drawing image; images also get a "W x H" format string and a JPEG preview whose
 * longer side is at most 250 pixels. Every StoreFile overload ends in StoreBytesToFileAndOpen,
 * which overwrites the target and can then launch the shell's associated application. Further
 * helpers choose a non-colliding file name, export process receipts or documents to a folder, and
 * inspect image bytes.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;

namespace IxriNo.DataWarehouse.Controller
{
    public class FileController
    {
        #region image
        /// <summary>
        /// The longer side of a preview is scaled down to this many pixels. ResizeImage also uses
        /// it as the threshold at or below which an image is left untouched.
        /// </summary>
        private const int IMAGE_PREVIEW_WIDTH = 250;
        /// <summary>
        /// JPEG quality on the encoder's 0–100 scale, passed as the Quality encoder parameter.
        /// </summary>
        private const long IMAGE_PREVIEW_QUALITY = 50;

        public static byte[] GetFileBytes(string filePath)
        {
            byte[] fileBytes = null;
            using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (BinaryReader binaryReader = new BinaryReader(fileStream))
                {
                    // Reads the whole file in one call; its length must fit into an int for the
                    // cast.
                    fileBytes = binaryReader.ReadBytes((int)(fileStream.Length));
                }
            }
            return fileBytes;
        }

        /// <summary>
        /// Returns null for null input. Otherwise it returns a WPF BitmapImage whose StreamSource
        /// is the MemoryStream created here, which is not disposed in this method.
        /// </summary>
        public static System.Windows.Media.ImageSource ByteToImage(byte[] imageData)
        {
            if (imageData == null)
            {
                return null;
            }
            var biImg = new System.Windows.Media.Imaging.BitmapImage();
            MemoryStream ms = new MemoryStream(imageData);
            biImg.BeginInit();
            biImg.StreamSource = ms;
            biImg.EndInit();

            return biImg;
        }

        #endregion


        public static void StoreFile(byte[] content, string fileNamePath, bool openByDefaultApplication = true, FileOptions options = FileOptions.None)
        {
            StoreBytesToFileAndOpen(content, fileNamePath, openByDefaultApplication, options);
        }

        public static void StoreFile(string content, string fileNamePath, bool openByDefaultApplication = true, FileOptions options = FileOptions.None)
        {
            // UTF8Encoding(false) emits no byte-order mark, so the file holds only the encoded
            // text.
            StoreBytesToFileAndOpen(new UTF8Encoding(false).GetBytes(content), fileNamePath, openByDefaultApplication, options);            
        }

        /// <summary>
        /// Filename comes from the path and Filesize from the on-disk length, while File holds the
        /// bytes read separately.
        /// </summary>
        public static Models.Storable.Document CreateDocument(Models.Enum.OwnerType ownerType, Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client,
            string filePath, Models.FileNamePatternHandler namePatternHandler = null)
        {
            Models.Storable.Document result = new Models.Storable.Document();
            FileInfo fileInfo = new FileInfo(filePath);

            result.OwnerType = ownerType;
            result.Filename = Path.GetFileName(fileInfo.Name);
            result.File = GetFileBytes(filePath);
            result.Filesize = fileInfo.Length;

            if (namePatternHandler != null)
            {
                // The handler receives the plain file name and its return value replaces it. Bytes
                // and size are unaffected.
                result.Filename = namePatternHandler(result.Filename);
            }

            return result;
        }

        /// <summary>
        /// The file is opened three times: for its bytes, for its dimensions and for the preview.
        /// </summary>
        public static Models.Storable.Image CreateImage(Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client,
            string filePath)
        {
            Models.Storable.Image result = new Models.Storable.Image();
            FileInfo fileInfo = new FileInfo(filePath);

            result.Filename = Path.GetFileName(fileInfo.Name);
            result.Filesize = fileInfo.Length;
            result.Format = GetImageFormat(filePath);
            result.File = GetFileBytes(filePath);
            result.ImagePreview = CreatePreviewImage(filePath);

            return result;
        }

        /// <summary>
        /// The image is re-encoded as PNG, so Filesize and File describe those PNG bytes rather
        /// than any original file. The format string still comes from the image's pixel dimensions.
        /// </summary>
        public static Models.Storable.Image CreateImage(Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client,
            Image image)
        {
            Models.Storable.Image result = new Models.Storable.Image();

            byte[] bytes = null;
            using (var stream = new MemoryStream())
            {
                image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                bytes = stream.ToArray();
            }

            result.Filesize = bytes.Length;
            result.Format = GetImageFormat(image);
            result.File = bytes;
            result.ImagePreview = CreatePreviewImage(image);

            return result;
        }

        private static string GetImageFormat(string filePath)
        {
            using (var image = System.Drawing.Image.FromFile(filePath))
            {
                return GetImageFormat(image);
            }
        }

        private static string GetImageFormat(System.Drawing.Image image)
        {
            // For example, a 1920 by 1080 image yields "1920 x 1080".
            return $"{image.Width} x {image.Height}";
        }

        public static byte[] CreatePreviewImage(string filePath)
        {
            using (var image = System.Drawing.Image.FromFile(filePath))
            {
                return CreatePreviewImage(image);
            }
        }

        /// <summary>
        /// Looks up the installed JPEG encoder, saves the resized image to a temporary file at
        /// quality 50, reads the bytes back and deletes the file. The preview is therefore always
        /// JPEG, whatever the input format.
        /// </summary>
        public static byte[] CreatePreviewImage(Image image)
        {
            System.Drawing.Imaging.ImageCodecInfo[] codecInfoArr = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            System.Drawing.Imaging.ImageCodecInfo imageCodecInfo = null;
            for (int i = 0; i < codecInfoArr.Length; i++)
            {
                if (codecInfoArr[i].MimeType == "image/jpeg")
                {
                    imageCodecInfo = codecInfoArr[i];
                    break;
                }
            }
            System.Drawing.Imaging.EncoderParameters encoderParameters = new System.Drawing.Imaging.EncoderParameters(1);
            encoderParameters.Param[0] = new System.Drawing.Imaging.EncoderParameter(System.Drawing.Imaging.Encoder.Quality, IMAGE_PREVIEW_QUALITY);

            // Temporary target path obtained from TempFileController. It is deleted again once its
            // bytes have been read.
            string imageTargetPath = TempFileController.GetTempFileName(null);
            ResizeImage(image, IMAGE_PREVIEW_WIDTH).Save(imageTargetPath, imageCodecInfo, encoderParameters);
            byte[] imageBytes = GetFileBytes(imageTargetPath);
            File.Delete(imageTargetPath);
            return imageBytes;
        }

        /// <summary>
        /// Scales the image so its longer side becomes newWidth while keeping the aspect ratio.
        /// Images no larger than 250 by 250 are returned as the same instance. For example,
        /// 1000x500 has a ratio of 2, giving a height of 250/2 = 125 and a 250x125 thumbnail;
        /// 400x800 has a ratio of 0.5, giving a width of 125 and a 125x250 thumbnail.
        /// </summary>
        private static Image ResizeImage(Image image, int newWidth)
        {
            Image result = image;
            if (image.Width > IMAGE_PREVIEW_WIDTH || image.Height > IMAGE_PREVIEW_WIDTH)
            {
                var newHeight = newWidth;
                double ratio = (double)image.Width / image.Height;
                if (ratio > 1)
                {
                    newHeight = (int)(newHeight / ratio);
                    // Extreme ratios can truncate to zero: 5000x10 has a ratio of 500, and 250/500
                    // truncates to 0. The side is clamped to 1 pixel because a thumbnail needs
                    // positive dimensions.
                    if (newHeight == 0)
                    {
                        newHeight = 1;
                    }
                }
                else
                {
                    newWidth = (int)(newWidth * ratio);
                    if (newWidth == 0)
                    {
                        newWidth = 1;
                    }
                }
                result = image.GetThumbnailImage(newWidth, newHeight, null, IntPtr.Zero);
            }
            return result;
        }

        /// <summary>
        /// Wraps the document overload, logging any exception and returning false instead of
        /// throwing. True means the write, and the launch if one was requested, completed.
        /// </summary>
        public static bool StoreFile(Models.Config.Configuration configuration, Models.Storable.Document file, string filePath, bool openByDefaultApplication = true)
        {
            bool result = true;
            try
            {
                StoreFile(file, filePath, openByDefaultApplication);
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
                result = false;
            }
            return result;
        }

        public static void StoreFile(Models.Storable.Document document, string filePath, bool openByDefaultApplication = true, FileOptions options= FileOptions.None)
        {
            StoreBytesToFileAndOpen(document.File, filePath, openByDefaultApplication, options);
        }

        public static void StoreFile(Models.Storable.Image image, string filePath, bool openByDefaultApplication = true, FileOptions options = FileOptions.None)
        {
            StoreBytesToFileAndOpen(image.File, filePath, openByDefaultApplication, options);
        }

        /// <summary>
        /// Keeps only the bytes at even indices, halving the length. For example,
        /// {0x41,0x00,0x42,0x00} becomes {0x41,0x42}, which drops the high bytes of UTF-16LE text
        /// that uses single-byte characters.
        /// </summary>
        public static byte[] StripUtf8(byte[] input)
        {
            byte[] result = new byte[input.Length / 2];
            for (int i = 0; i < input.Length; i++)
            {
                if (i % 2 == 0)
                {
                    result[i / 2] = input[i];
                }
            }
            return result;
        }

        /// <summary>creates a file download path</summary>
        /// <param name="tempPath">temp path to overwrite username in encoded form</param>
        /// <param name="previewFileName">path to replace username with</param>
        /// <param name="useFilePrefix">determines weather the prefix file://// should be used (useful for webbrowser component)</param>
        /// <returns></returns>
        public static string GetHttpEncodedPreviewFileName(string tempPath, string previewFileName, bool useFilePrefix = true)
        {
            // Only the user-name segment of tempPath is escaped. The name is URL-encoded as
            // ISO-8859-1 with '+' turned back into spaces, so "Müller" becomes "M%fcller" and "Ann
            // Lee" stays "Ann Lee". The escaped tempPath then replaces its plain form inside
            // previewFileName.
            var windowsUserName = Environment.UserName;
            string encodedWindowsUserName = HttpUtility.UrlEncode(windowsUserName, Encoding.GetEncoding("ISO-8859-1"));
            encodedWindowsUserName = encodedWindowsUserName.Replace("+", " ");
            var encodedTempPath = tempPath.Replace(windowsUserName, encodedWindowsUserName);
            string url = previewFileName.Replace(tempPath, encodedTempPath);
            if (useFilePrefix)
            {
                // The interpolated literal produces "file:" followed by three backslashes and then
                // the path.
                url = $"file:\\\\\\{url}";
            }
            return url;
        }

        /// <summary>
        /// Returns the first free name in the order "a.pdf", "a (1).pdf", "a (2).pdf", and so on.
        /// The counter rises once for each candidate that already exists.
        /// </summary>
        public static string GetFilePathWithNameAndCounter(string pathWithoutFile, string fullFileNameWithoutPath)
        {
            string pathWithFileName = Path.Combine(pathWithoutFile, fullFileNameWithoutPath);
            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fullFileNameWithoutPath);
            string extension = Path.GetExtension(fullFileNameWithoutPath);
            int counter = 1;
            while (File.Exists(pathWithFileName))
            {
                pathWithFileName = Path.Combine(pathWithoutFile, $"{fileNameWithoutExtension} ({counter}){extension}");
                counter++;
            }
            return pathWithFileName;
        }

        /// <summary>
        /// Nothing happens when targetPath is blank or processes is null, and exported files are
        /// never opened. Processes with a receipt hashcode export that receipt, loaded by hashcode
        /// as a Process-owned document. The other processes load their documents and export the
        /// most recently created one.
        /// </summary>
        public static void ExportUploadedDocuments(string targetPath, System.Collections.Generic.List<Models.Storable.Process> processes)
        {
            if (!string.IsNullOrWhiteSpace(targetPath) && processes != null)
            {
                foreach (var process in processes.Where(p => !string.IsNullOrEmpty(p.ReceiptHashcode)))
                {
                    Models.Storable.Document uploadedDocument = new Models.Storable.Document();
                    uploadedDocument.Hashcode = process.ReceiptHashcode;
                    uploadedDocument.OwnerType = Models.Enum.OwnerType.Process;
                    uploadedDocument.Load();
                    uploadedDocument.LoadFile();
                    StoreFile(uploadedDocument, GetFilePathWithNameAndCounter(targetPath, uploadedDocument.Filename), openByDefaultApplication: false);
                }

                foreach (var process in processes.Where(p => string.IsNullOrEmpty(p.ReceiptHashcode)))
                {
                    process.Load(loadReceipts: true);
                    // Newest by Created. This is null when the process has no documents, and such
                    // a process is skipped.
                    var pdfDoc = process.Documents
                                        .OrderByDescending(d => d.Created)
                                        .FirstOrDefault();
                    if (pdfDoc != null)
                    {
                        pdfDoc.LoadFile();
                        StoreFile(pdfDoc, GetFilePathWithNameAndCounter(targetPath, pdfDoc.Filename), openByDefaultApplication: false);
                    }
                }
            }
        }

        public static void OpenFileByDefaultApplication(string fileNamePath)
        {
            // UseShellExecute must be true so that a document path, rather than an executable,
            // opens in its associated application; on .NET Core the default is false.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(fileNamePath) { UseShellExecute = true });
        }

        private static void StoreBytesToFileAndOpen(byte[] content, string fileNamePath, bool openByDefaultApplication=true, FileOptions options= FileOptions.None)
        {
            // FileMode.Create truncates any existing file. FileShare.ReadWrite lets other handles
            // read or write while this one writes, using a 512-byte buffer and the caller's
            // FileOptions.
            using (var objFileStream = new System.IO.FileStream(fileNamePath, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite, 512, options))
            {
                objFileStream.Write(content, 0, content.Length);
            }
            // The launch happens only after the using block has closed the stream, so the
            // application sees the complete content.
            if (openByDefaultApplication)
            {
                OpenFileByDefaultApplication(fileNamePath);
            }
        }

        /// <summary>
        /// Decodes any image GDI+ can read and re-encodes it as JPEG. It returns null, after
        /// logging, when the bytes do not decode as an image.
        /// </summary>
        public static byte[] GetRawPdfImageFromFileBytes(byte[] input)
        {
            byte[] result = null;
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(input))
                {
                    using (var image = Image.FromStream(memoryStream))
                    {
                        using (MemoryStream stream = new MemoryStream())
                        {
                            image.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                            result = new byte[stream.Length];
                            result = stream.ToArray();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);                
            }
            return result;
        }

        /// <summary>
        /// Returns the pixel size. Null input gives Size.Empty; undecodable bytes are logged and
        /// also give Size.Empty.
        /// </summary>
        public static System.Drawing.Size GetImageSizeFromFileBytes(byte[] input)
        {
            if (input == null)
            {
                return System.Drawing.Size.Empty;
            }
            try
            {
                using (MemoryStream memoryStream = new MemoryStream(input))
                {
                    using (var image = Image.FromStream(memoryStream))
                    {
                        return image.Size;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
                return System.Drawing.Size.Empty;
            }
        }
    }
}
