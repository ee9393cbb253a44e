// Stand-in for the nGantt WPF Gantt chart library, written for CyraRex: context menu entries of the chart.
using System;
using System.Collections.Generic;
using nGantt.PeriodSplitter;

namespace nGantt.GanttChart
{
    public delegate void ContextMenuItemClick(List<GanttTask> selectedTasks);

    /// <summary>A menu entry for the selected tasks.</summary>
    public class ContextMenuItem
    {
        public ContextMenuItem(ContextMenuItemClick click, string name)
            : this(click, null, name)
        {
        }

        public ContextMenuItem(ContextMenuItemClick click, Func<List<GanttTask>, bool> canExecute, string name)
        {
            Click = click;
            CanExecute = canExecute;
            Name = name;
        }

        public ContextMenuItemClick Click { get; }
        public Func<List<GanttTask>, bool> CanExecute { get; }
        public string Name { get; }
    }

    /// <summary>A menu entry for the selected row groups.</summary>
    public class GroupContextMenuItem
    {
        public GroupContextMenuItem(Action<List<GanttRowGroup>> click, Func<List<GanttRowGroup>, bool> canExecute, string name)
        {
            Click = click;
            CanExecute = canExecute;
            Name = name;
        }

        public Action<List<GanttRowGroup>> Click { get; }
        public Func<List<GanttRowGroup>, bool> CanExecute { get; }
        public string Name { get; }
    }

    /// <summary>A menu entry for a selected period on a row.</summary>
    public class SelectionContextMenuItem
    {
        public SelectionContextMenuItem(Action<Period> click, Func<Period, bool> canExecute, string name)
        {
            Click = click;
            CanExecute = canExecute;
            Name = name;
        }

        public Action<Period> Click { get; }
        public Func<Period, bool> CanExecute { get; }
        public string Name { get; }
    }
}
