/*
 * Builds the ribbon buttons' hover and pressed brushes; each call creates a fresh brush, so a
 * caller can change one without touching the others.
 */
using System.Xml.Serialization;
using System.Windows.Media;

namespace IxriNo.Visuals.Ribbon.Resources
{
    /// <summary>
    /// Klasse zu Verwalten unserer selbstdefinierten Button-Brushes.
    /// </summary>
    public static class BrushCollection
    {
        
        public static RadialGradientBrush GetMouseOverBrush()
        {
            // ARGB order: alpha 244 of 255, so the amber at the edge is nearly opaque.
            var color = Color.FromArgb(244, 255, 180, 0);

            // White fills the centre out to 0.185 of the radius and then blends toward the amber
            // at the rim.
            var gradientBrush = new RadialGradientBrush()
            {
                GradientStops =
                {
                    new GradientStop(color, 1),
                    new GradientStop(Colors.White, 0.185),
                    new GradientStop(Colors.White, 0)
                }
            };

            return gradientBrush;
        }

        public static LinearGradientBrush GetClickedBrush()
        {
            var gradientBrush = new LinearGradientBrush()
            {
                GradientStops =
                {
                    new GradientStop(Colors.Pink, 0d),
                    new GradientStop(Colors.Orange, 0),
                    new GradientStop(Colors.Pink, 1)
                }
            };

            return gradientBrush;
        }
    

    }
}
