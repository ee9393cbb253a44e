// Stand-in for the Extended WPF Toolkit (DotNetProjects build), written for CyraRex: colour and date-time pickers holding their value.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    /// <summary>
    /// Both pickers only hold their values. They have no default style or template, so nothing is
    /// drawn and nothing can be picked on screen, unlike the toolkit's controls with their
    /// drop-downs.
    /// </summary>
    public class ColorPicker : Control
    {
        public static readonly DependencyProperty SelectedColorProperty =
            DependencyProperty.Register(nameof(SelectedColor), typeof(Color?), typeof(ColorPicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty AvailableColorsHeaderProperty =
            DependencyProperty.Register(nameof(AvailableColorsHeader), typeof(string), typeof(ColorPicker), new PropertyMetadata("Available Colors"));
        public static readonly DependencyProperty StandardColorsHeaderProperty =
            DependencyProperty.Register(nameof(StandardColorsHeader), typeof(string), typeof(ColorPicker), new PropertyMetadata("Standard Colors"));

        /// <summary>The chosen colour, null for none.</summary>
        public Color? SelectedColor
        {
            get => (Color?)GetValue(SelectedColorProperty);
            set => SetValue(SelectedColorProperty, value);
        }

        public string AvailableColorsHeader
        {
            get => (string)GetValue(AvailableColorsHeaderProperty);
            set => SetValue(AvailableColorsHeaderProperty, value);
        }

        public string StandardColorsHeader
        {
            get => (string)GetValue(StandardColorsHeaderProperty);
            set => SetValue(StandardColorsHeaderProperty, value);
        }
    }

    public class DateTimePicker : Control
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(DateTime?), typeof(DateTimePicker),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>The chosen date and time, null for none.</summary>
        public DateTime? Value
        {
            get => (DateTime?)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }
    }
}
