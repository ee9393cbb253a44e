/*
 * Trims the blank margins of a bitmap and converts bounds by an offset. CropImage finds the margin
 * on each of the four sides by scanning rows and columns from the edges inward. It copies the
 * remaining area into a new bitmap and reports that area's top-left corner through cropPosition.
 * OffsetBounds adds such a point to a rectangle, so a rectangle measured on the cropped image can
 * be placed back in the coordinates of the source image.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Drawing;

namespace IxriNo.DataWarehouse.Controller.Export
{
    public static class ImageController
    {
        public static Bitmap CropImage(Bitmap bitmap, out PointF cropPosition)
        {
            var width = bitmap.Width;
            var height = bitmap.Height;
            cropPosition = new PointF();
            // The scan stops at the first row that isn't blank, so minY ends on the last blank row
            // before it; with rows 0–2 blank and row 3 not, minY is 2.
            int minY = 0;
            for (int i = 0; i < height; i++)
            {
                if (!RowIsEmpty(bitmap, i))
                    break;
                minY = i;
            }
            int maxY = 0;
            // The scan runs up from the bottom, and maxY keeps the highest blank row of the bottom
            // run; with rows 7–9 blank in a 10-row image, maxY is 7.
            for (int i = height - 1; i >= 0; i--)
            {
                if (!RowIsEmpty(bitmap, i))
                    break;
                maxY = i;
            }
            int minX = 0;
            for (int i = 0; i < width; i++)
            {
                if (!ColumnIsEmpty(bitmap, i))
                    break;
                minX = i;
            }
            int maxX = 0;
            for (int i = width - 1; i >= 0; i--)
            {
                if (!ColumnIsEmpty(bitmap, i))
                    break;
                maxX = i;
            }
            // A value of 0 means the last column, or the last row, wasn't blank, so the full size
            // is used as the end.
            if (maxX == 0)
                maxX = width;
            if (maxY == 0)
                maxY = height;

            var newWidth = maxX - minX;
            var newHeight = maxY - minY;

            // A zero span from the bounds found above falls back to the full width or height,
            // which keeps the new Bitmap from being given a zero dimension.
            if (newWidth == 0)
            {
                minX = 0;
                newWidth = width;
            }
            if (newHeight == 0)
            {
                minY = 0;
                newHeight = height;
            }

            cropPosition.X = minX;
            // Y is taken from minY, so callers get the top edge of the kept area.
            cropPosition.Y = minY;

            var groesste = new Bitmap(newWidth, newHeight);
            // Pixels from the source rectangle are drawn at (0,0) of the new bitmap at the same
            // size; the caller owns the returned bitmap and the source stays unchanged.
            using (var g = Graphics.FromImage(groesste))
                g.DrawImage(bitmap,
                new RectangleF(0, 0, newWidth, newHeight),
                new RectangleF(minX, minY, newWidth, newHeight), GraphicsUnit.Pixel);

            return groesste;
        }

        private static bool RowIsEmpty(Bitmap bitmap, int row)
        {
            for (int i = 0; i < bitmap.Width; i++)
            {
                var pixel = bitmap.GetPixel(i, row);
                // Only the red component is tested, so a pixel counts as blank whenever R is 255,
                // whatever its green, blue or alpha values are.
                if (pixel.R != 255)
                    return false;
            }
            return true;
        }

        private static bool ColumnIsEmpty(Bitmap bitmap, int col)
        {
            for (int i = 0; i < bitmap.Height; i++)
            {
                var pixel = bitmap.GetPixel(col, i);
                if (pixel.R != 255)
                    return false;
            }
            return true;
        }

        public static RectangleF OffsetBounds(RectangleF bounds, PointF offset)
        {
            // RectangleF is a value type, so this works on a copy and the caller's bounds keep
            // their values.
            RectangleF groesste = bounds;
            groesste.X += offset.X;
            groesste.Y += offset.Y;
            return groesste;
        }
    }
}
