// Stand-in for LiveCharts.Wpf, written for CyraRex: series kinds (they hold values and brushes; no drawing).
using System;
using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// A series in this stub has only Title, Values, Fill and Stroke, and nothing is drawn. In the
    /// library, Values is typed IChartValues rather than IEnumerable, and series carry more
    /// settings, such as StrokeThickness and DataLabels.
    /// </summary>
    public abstract class Series : FrameworkElement
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(Series));
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register(nameof(Values), typeof(IEnumerable), typeof(Series));
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register(nameof(Fill), typeof(Brush), typeof(Series));
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(Series));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public IEnumerable Values
        {
            get => (IEnumerable)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }
    }

    /// <summary>Vertical bars.</summary>
    public class ColumnSeries : Series
    {
    }

    /// <summary>Horizontal bars.</summary>
    public class RowSeries : Series
    {
    }

    public class LineSeries : Series
    {
        public static readonly DependencyProperty LineSmoothnessProperty =
            DependencyProperty.Register(nameof(LineSmoothness), typeof(double), typeof(LineSeries), new PropertyMetadata(0.7d));

        /// <summary>0 draws straight segments, 1 the smoothest curve.</summary>
        public double LineSmoothness
        {
            get => (double)GetValue(LineSmoothnessProperty);
            set => SetValue(LineSmoothnessProperty, value);
        }
    }

    public class PieSeries : Series
    {
        public static readonly DependencyProperty LabelPointProperty =
            DependencyProperty.Register(nameof(LabelPoint), typeof(Func<ChartPoint, string>), typeof(PieSeries));

        /// <summary>Gives the label text of a slice.</summary>
        public Func<ChartPoint, string> LabelPoint
        {
            get => (Func<ChartPoint, string>)GetValue(LabelPointProperty);
            set => SetValue(LabelPointProperty, value);
        }
    }
}
