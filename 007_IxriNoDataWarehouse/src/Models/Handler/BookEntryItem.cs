/*
 * Wraps a BookEntry for display with status text and hints, and derives a WPF brush from the
 * entry's state for a status marker.
 */
using System.Windows;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models.Handler
{
    public class BookEntryItem
    {
        public BookEntry Content { get; set; }

        public string Status { get; set; }

        public string Hints { get; set; }
        public bool StatusIsYellow { get; set; }

        private System.Windows.Media.Brush _redBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#d24242");
        private System.Windows.Media.Brush _greenBrush = (System.Windows.Media.SolidColorBrush)new System.Windows.Media.BrushConverter().ConvertFrom("#7cd54c");
        private System.Windows.Media.Brush _yellowBrush = System.Windows.Media.Brushes.Yellow;
        public System.Windows.Media.Brush StatusColor
        {
            // The setter ignores its value; StatusColor is computed only in the getter.
            set
            {

            }
            get
            {
                // Checked in priority order: yellow flag, then Value 0 as red, then any Processes
                // as green, else transparent. A null Content or Processes makes those comparisons
                // false, so the result falls through to transparent.
                if (StatusIsYellow == true)
                {
                    return _yellowBrush;
                }
                if (Content?.Value == 0)
                {
                    return _redBrush;
                }
                if ( Content?.Processes?.Count > 0)
                {
                    return _greenBrush;
                }

                return System.Windows.Media.Brushes.Transparent;
            }
        }
    }
}
