using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// A picture rendered as an RTF \pict group holding the image as PNG. Width and Height are in
    /// twips; zero means "take it from the image", and with KeepAspectRatio the missing or second
    /// side follows the image's proportions. The paddings (li, ri, sb, sa attributes) are written
    /// as negative crop values, which leave that much room around the picture.
    /// </summary>
    public class RtfImage : RtfElement
    {
        public System.Drawing.Image Image { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        public bool KeepAspectRatio { get; set; } = true;

        public string Render()
        {
            if (Image == null)
                return string.Empty;

            byte[] png;
            using (MemoryStream stream = new MemoryStream())
            {
                Image.Save(stream, ImageFormat.Png);
                png = stream.ToArray();
            }

            int pixelWidth = Image.Width;
            int pixelHeight = Image.Height;

            // Natural size: 1440 twips per inch at the image's resolution (96 dpi when unknown).
            float dpiX = Image.HorizontalResolution > 0 ? Image.HorizontalResolution : 96f;
            float dpiY = Image.VerticalResolution > 0 ? Image.VerticalResolution : 96f;
            float width = Width;
            float height = Height;

            if (KeepAspectRatio && pixelWidth > 0 && pixelHeight > 0)
            {
                if (width > 0)
                    height = width * pixelHeight / pixelWidth;
                else if (height > 0)
                    width = height * pixelWidth / pixelHeight;
            }
            if (width <= 0)
                width = pixelWidth * 1440f / dpiX;
            if (height <= 0)
                height = pixelHeight * 1440f / dpiY;

            StringBuilder rtf = new StringBuilder();
            rtf.Append(@"{\pict\pngblip");
            rtf.Append(@"\picw").Append(pixelWidth);
            rtf.Append(@"\pich").Append(pixelHeight);
            rtf.Append(@"\picwgoal").Append((int)Math.Round(width));
            rtf.Append(@"\pichgoal").Append((int)Math.Round(height));
            if (PaddingLeft != 0)
                rtf.Append(@"\piccropl").Append(-PaddingLeft);
            if (PaddingRight != 0)
                rtf.Append(@"\piccropr").Append(-PaddingRight);
            if (PaddingTop != 0)
                rtf.Append(@"\piccropt").Append(-PaddingTop);
            if (PaddingBottom != 0)
                rtf.Append(@"\piccropb").Append(-PaddingBottom);
            rtf.AppendLine();

            // Hex digits, 64 bytes per line; line breaks inside RTF code are ignored by readers.
            for (int i = 0; i < png.Length; i++)
            {
                rtf.Append(png[i].ToString("x2"));
                if (i % 64 == 63)
                    rtf.AppendLine();
            }
            rtf.Append('}');
            return rtf.ToString();
        }
    }
}
