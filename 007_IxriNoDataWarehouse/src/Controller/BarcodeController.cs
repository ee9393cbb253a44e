/*
 * Turns a barcode string into a 32-bit ARGB Bitmap and can wrap that Bitmap as a stored image.
 * ZXing renders the barcode to raw pixel data in the chosen colours, and the bytes are copied into
 * a locked Bitmap. GetBarcodeAsJtImg calls the colour overload and hands the Bitmap to
 * FileController.CreateImage, using the current DataCollection's configuration and client. It then
 * marks the result as a temporary image owned by an article instance.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Drawing;
using ZXing;
using ZXing.Rendering;
using ZXing.Common;

namespace IxriNo.DataWarehouse.Controller
{
    public class BarcodeController
    {
        /// <summary>
        /// Uses Color.Black for the foreground and Color.White for the background, so the colours
        /// passed to the renderer are in that order.
        /// </summary>
        public static Bitmap GetBarcodeAsImage(string barcode, BarcodeFormat format, int width = 100, int height = 1000, int margin = 0, bool pureBarcode = true)
        {
            return GetBarcodeAsImage(barcode, format, Color.Black, Color.White, width, height, margin, pureBarcode);
        }

        public static Bitmap GetBarcodeAsImage(string barcode, BarcodeFormat format, Color foregroundColor, Color backgroundColor, int width = 100, int height = 1000, int margin = 0, bool pureBarcode = true)
        {
            // ZXing.Net for .NET (Core) has no Bitmap renderer; the pixel data it renders is put
            // into the Bitmap here.
            var writer = new BarcodeWriterPixelData
            {
                Format = format,
                Options = new EncodingOptions
                {
                    PureBarcode = pureBarcode,
                    Width = width,
                    Height = height,
                    Margin = margin
                },
                Renderer = new PixelDataRenderer
                {
                    Foreground = new PixelDataRenderer.Color(foregroundColor.ToArgb()),
                    Background = new PixelDataRenderer.Color(backgroundColor.ToArgb())
                }
            };
            var pixelData = writer.Write(barcode);
            // The Bitmap takes its size from the rendered pixel data, not from the width and
            // height arguments, because ZXing may render a different size. The 32bpp ARGB format
            // matches the four bytes per pixel in PixelData.
            var bitmap = new Bitmap(pixelData.Width, pixelData.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            var bitmapData = bitmap.LockBits(new Rectangle(0, 0, pixelData.Width, pixelData.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            try
            {
                // At 32 bits per pixel each row is exactly width × 4 bytes, so the stride has no
                // padding. One flat copy of the whole buffer therefore fills every row in place.
                System.Runtime.InteropServices.Marshal.Copy(pixelData.Pixels, 0, bitmapData.Scan0, pixelData.Pixels.Length);
            }
            finally
            {
                // This is in finally so the bitmap is unlocked even if the copy throws.
                bitmap.UnlockBits(bitmapData);
            }
            return bitmap;
        }

        public static Models.Storable.Image GetBarcodeAsJtImg(string barcode, BarcodeFormat format, Color foreground, Color background, int width, int height, int margin = 0)
        {
            // A null or empty barcode returns null, and nothing is rendered or created.
            if (!string.IsNullOrEmpty(barcode))
            {
                Bitmap bmpBarcode = GetBarcodeAsImage(barcode, format, foreground, background, width, height, margin);
                // DataCollection.CurrentInstance must be set here, because its configuration and
                // client are passed to the image factory.
                Models.Storable.Image img = FileController.CreateImage(DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Client, bmpBarcode);
                img.IsTempImage = true;
                img.OwnerType = Models.Enum.OwnerType.ArticleInstance;
                return img;
            }
            return null;
        }
    }
}
