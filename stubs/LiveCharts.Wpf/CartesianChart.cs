// Stand-in for LiveCharts.Wpf, written for CyraRex: the chart control and its axes (they hold what is bound; no drawing).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    /// <summary>Colours given to series that set no brush, in order.</summary>
    public class ColorsCollection : List<Color>
    {
    }

    /// <summary>
    /// In this stub, an axis has only Labels, LabelFormatter and MinValue. The library's Axis also
    /// has MaxValue, Title, Position, Separator and more.
    /// </summary>
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty LabelsProperty =
            DependencyProperty.Register(nameof(Labels), typeof(IList<string>), typeof(Axis));
        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register(nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis));
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));

        /// <summary>Labels by value index.</summary>
        public IList<string> Labels
        {
            get => (IList<string>)GetValue(LabelsProperty);
            set => SetValue(LabelsProperty, value);
        }

        /// <summary>Turns an axis value into its label when no Labels are given.</summary>
        public Func<double, string> LabelFormatter
        {
            get => (Func<double, string>)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }

        /// <summary>Lowest value shown; NaN lets the chart choose.</summary>
        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }
    }

    /// <summary>
    /// This stub only holds what is bound and draws nothing, unlike the library's chart, which
    /// renders its series and axes. AxisX and AxisY are get-only ObservableCollection properties
    /// here, while the library makes them settable AxesCollection properties.
    /// </summary>
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart));
        public static readonly DependencyProperty LegendLocationProperty =
            DependencyProperty.Register(nameof(LegendLocation), typeof(LegendLocation), typeof(CartesianChart), new PropertyMetadata(LegendLocation.None));
        public static readonly DependencyProperty DisableAnimationsProperty =
            DependencyProperty.Register(nameof(DisableAnimations), typeof(bool), typeof(CartesianChart));
        public static readonly DependencyProperty SeriesColorsProperty =
            DependencyProperty.Register(nameof(SeriesColors), typeof(ColorsCollection), typeof(CartesianChart));

        public CartesianChart()
        {
            AxisX.CollectionChanged += OnAxesChanged;
            AxisY.CollectionChanged += OnAxesChanged;
        }

        public SeriesCollection Series
        {
            get => (SeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public LegendLocation LegendLocation
        {
            get => (LegendLocation)GetValue(LegendLocationProperty);
            set => SetValue(LegendLocationProperty, value);
        }

        public bool DisableAnimations
        {
            get => (bool)GetValue(DisableAnimationsProperty);
            set => SetValue(DisableAnimationsProperty, value);
        }

        public ColorsCollection SeriesColors
        {
            get => (ColorsCollection)GetValue(SeriesColorsProperty);
            set => SetValue(SeriesColorsProperty, value);
        }

        /// <summary>Sets the left edge of the plot area; the stand-in keeps it, as it draws nothing.</summary>
        public void SetDrawMarginLeft(double value) => _drawMarginLeft = value;
        private double _drawMarginLeft;

        public ObservableCollection<Axis> AxisX { get; } = new ObservableCollection<Axis>();
        public ObservableCollection<Axis> AxisY { get; } = new ObservableCollection<Axis>();

        /// <summary>The axes are logical children, so their bindings see the chart's DataContext.</summary>
        protected override IEnumerator LogicalChildren => AxisX.Concat(AxisY).GetEnumerator();

        private void OnAxesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Axis axis in e.OldItems)
                    RemoveLogicalChild(axis);
            if (e.NewItems != null)
                foreach (Axis axis in e.NewItems)
                    AddLogicalChild(axis);
        }
    }
}
