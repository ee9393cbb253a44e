// Stand-in for LiveCharts (core), written for CyraRex: value and series collections.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LiveCharts
{
    /// <summary>The values one series shows.</summary>
    public class ChartValues<T> : ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> values)
        {
            foreach (var value in values)
                Add(value);
        }
    }

    /// <summary>The series a chart shows.</summary>
    public class SeriesCollection : ObservableCollection<Wpf.Series>
    {
    }

    /// <summary>A point of a series as handed to label callbacks.</summary>
    public class ChartPoint
    {
    }

    public enum LegendLocation
    {
        None,
        Right
    }
}
