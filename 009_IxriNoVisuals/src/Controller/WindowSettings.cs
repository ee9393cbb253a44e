using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Attached property that keeps a window's size and position under a key: set on a window, the
    /// bounds it had when it last closed under the same key are applied again when it opens.
    /// </summary>
    public static class WindowSettings
    {
        private static readonly Dictionary<string, Rect> _bounds = new Dictionary<string, Rect>();

        public static readonly DependencyProperty SettingsProperty = DependencyProperty.RegisterAttached(
            "Settings", typeof(string), typeof(WindowSettings), new PropertyMetadata(null, OnSettingsChanged));

        public static string GetSettings(DependencyObject obj)
        {
            return (string)obj.GetValue(SettingsProperty);
        }

        public static void SetSettings(DependencyObject obj, string value)
        {
            obj.SetValue(SettingsProperty, value);
        }

        private static void OnSettingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Window window && e.OldValue == null)
            {
                window.SourceInitialized += (s, a) =>
                {
                    if (_bounds.TryGetValue(GetSettings(window), out var bounds))
                    {
                        window.WindowStartupLocation = WindowStartupLocation.Manual;
                        window.Left = bounds.Left;
                        window.Top = bounds.Top;
                        window.Width = bounds.Width;
                        window.Height = bounds.Height;
                    }
                };
                window.Closing += (s, a) => _bounds[GetSettings(window)] = window.RestoreBounds;
            }
        }
    }
}
