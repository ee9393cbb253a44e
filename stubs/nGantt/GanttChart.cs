// Stand-in for the nGantt WPF Gantt chart library, written for CyraRex: the chart's data (groups, rows, tasks).
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Media;

namespace nGantt.GanttChart
{
    /// <summary>A bar on a row, from Start to End.</summary>
    public class GanttTask
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Name { get; set; }
        public object Item { get; set; }
        public string ProcessHashcode { get; set; }
        public string PositionHashcode { get; set; }
        public string Commentary { get; set; }
        public string OverrideToolTip { get; set; }
        public string OverridePeriodToolTip { get; set; }
        public Brush BackgroundBrush { get; set; }
        public Brush BorderBrush { get; set; }
    }

    /// <summary>One line of the chart holding tasks.</summary>
    public class GanttRow
    {
        public string Name { get; set; }
        public string ToolTip { get; set; }
        public object Item { get; set; }
        public ObservableCollection<GanttTask> Tasks { get; } = new ObservableCollection<GanttTask>();

        /// <summary>True when a task of this row covers any moment from start to end (both included).</summary>
        public bool IsDateRangeOverlapping(DateTime start, DateTime end)
        {
            return Tasks.Any(t => t.Start <= end && start <= t.End);
        }
    }

    /// <summary>A group of rows and nested groups.</summary>
    public class GanttRowGroup
    {
        public GanttRowGroup()
        {
            RowGroups.CollectionChanged += OnRowGroupsChanged;
        }

        public object Item { get; set; }
        public ObservableCollection<GanttRow> Rows { get; } = new ObservableCollection<GanttRow>();
        public ObservableCollection<GanttRowGroup> RowGroups { get; } = new ObservableCollection<GanttRowGroup>();

        private GanttRowGroup _parent;

        /// <summary>How many groups this group is nested in (0 for a top group).</summary>
        public int HierarchyDepth => _parent == null ? 0 : _parent.HierarchyDepth + 1;

        private void OnRowGroupsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (GanttRowGroup g in e.OldItems)
                    if (g._parent == this) g._parent = null;
            if (e.NewItems != null)
                foreach (GanttRowGroup g in e.NewItems)
                    g._parent = this;
        }
    }

    /// <summary>A group with a header that can be folded.</summary>
    public class ExpandableGanttRowGroup : GanttRowGroup
    {
        public string Name { get; set; }
        public bool IsExpanded { get; set; }
        public string IconSource { get; set; }
    }

    /// <summary>Everything the chart shows.</summary>
    public class GanttChartData
    {
        public ObservableCollection<GanttRowGroup> RowGroups { get; } = new ObservableCollection<GanttRowGroup>();
    }

    public class PeriodEventArgs : EventArgs
    {
        public PeriodEventArgs(PeriodSplitter.Period period)
        {
            Period = period;
        }

        public PeriodSplitter.Period Period { get; }
    }
}

namespace nGantt.PeriodSplitter
{
    /// <summary>A stretch of time on one row, e.g. the area a user selected.</summary>
    public class Period
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public GanttChart.GanttRow GanttRow { get; set; }
    }
}
