/*
 * Supplies shared System.Drawing colours parsed from hex strings, plus extension methods that turn
 * such a colour into a WPF SolidColorBrush, so one palette serves both drawing code and WPF UI.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using Color = System.Drawing.Color;

namespace IxriNo.DataWarehouse.Models.Export
{
    public static class ColorPalette
    {
        public static Color IxriNo = ColorTranslator.FromHtml("#64C4DD");
        /// <summary>
        /// Holds 23 colours in a fixed order, and the first entry matches IxriNo; a caller picking
        /// by index has to stay below Count.
        /// </summary>
        public static List<Color> StatisticBarColors = new List<Color>
        {
            ColorTranslator.FromHtml("#64C4DD"),
            ColorTranslator.FromHtml("#656A77"),
            ColorTranslator.FromHtml("#3C59AA"),
            ColorTranslator.FromHtml("#AA513C"),
            ColorTranslator.FromHtml("#337D90"),
            ColorTranslator.FromHtml("#8DE7FF"),
            ColorTranslator.FromHtml("#58ADC3"),
            ColorTranslator.FromHtml("#DD9F64"),
            ColorTranslator.FromHtml("#E37DA0"),
            ColorTranslator.FromHtml("#AAA13C"),
            ColorTranslator.FromHtml("#90893A"),
            ColorTranslator.FromHtml("#5E83EA"),
            ColorTranslator.FromHtml("#5EEABA"),
            ColorTranslator.FromHtml("#E55EEA"),
            ColorTranslator.FromHtml("#6D62F4"),
            ColorTranslator.FromHtml("#62AF79"),
            ColorTranslator.FromHtml("#2A535D"),
            ColorTranslator.FromHtml("#CBEA5E"),
            ColorTranslator.FromHtml("#478B9D"),
            ColorTranslator.FromHtml("#9E0049"),
            ColorTranslator.FromHtml("#7160AB"),
            ColorTranslator.FromHtml("#45AB52"),
            ColorTranslator.FromHtml("#FFF667"),
        };

        public static SolidColorBrush ConvertColorToMediaBrush(this Color color)
        {
            // Copies all four channels, alpha included, into a System.Windows.Media.Color.
            var mediaColor = System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
            return new SolidColorBrush(mediaColor);
        }

        public static SolidColorBrush ConvertColorToHalfTransparentMediaBrush(this Color color)
        {
            // Alpha is fixed at 128 of 255, about half opacity, whatever the source alpha; even a
            // fully transparent input with A = 0 comes out half visible.
            var mediaColor = System.Windows.Media.Color.FromArgb(128, color.R, color.G, color.B);
            return new SolidColorBrush(mediaColor);
        }
    }
}
