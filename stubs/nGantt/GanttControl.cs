// Stand-in for the nGantt WPF Gantt chart library, written for CyraRex: the chart control (data, selection, menus; no drawing).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using nGantt.GanttChart;
using nGantt.PeriodSplitter;

namespace nGantt
{
    public class GanttControl : Control
    {
        public enum SelectionMode
        {
            Single,
            CommandVisible
        }

        private DateTime _start;
        private DateTime _end;

        public GanttControl()
        {
            RowHeightSlider.ValueChanged += (s, e) => RowFontSize = (int)(e.NewValue / 2);
            ContextMenuOpening += OnContextMenuOpening;
        }

        public GanttChartData GanttData { get; private set; } = new GanttChartData();

        public List<GanttTask> SelectedItems { get; } = new List<GanttTask>();
        public List<GanttRowGroup> SelectedGroups { get; } = new List<GanttRowGroup>();

        public ObservableCollection<ContextMenuItem> GanttTaskContextMenuItems { get; set; }
        public ObservableCollection<SelectionContextMenuItem> SelectionContextMenuItems { get; set; }
        public ObservableCollection<GroupContextMenuItem> GroupContextMenuItems { get; set; }

        public bool AllowUserSelection { get; set; }
        public SelectionMode TaskSelectionMode { get; set; }
        public bool ActivateGanttTaskDrag { get; set; }
        public string ZoomTranslation { get; set; }
        public int RowFontSize { get; set; } = 12;

        /// <summary>Zoom slider: its value is the row height.</summary>
        public Slider RowHeightSlider { get; } = new Slider { Minimum = 10, Maximum = 80 };
        public Image SliderToolTipImage { get; } = new Image();

        public event EventHandler<PeriodEventArgs> GanttRowAreaSelected;
        public event DragEventHandler OnGanttRow_DragEnter;
        public event DragEventHandler OnGanttRow_Drop;

        /// <summary>Sets the time range the chart shows.</summary>
        public void Initialize(DateTime start, DateTime end)
        {
            _start = start;
            _end = end;
        }

        public void ClearGantt()
        {
            GanttData = new GanttChartData();
            SelectedItems.Clear();
            SelectedGroups.Clear();
        }

        public ExpandableGanttRowGroup CreateGanttRowGroup(string name)
        {
            return CreateGanttRowGroup(name, true, null, null);
        }

        public ExpandableGanttRowGroup CreateGanttRowGroup(string name, bool isExpanded, string iconSource, object item)
        {
            var group = new ExpandableGanttRowGroup { Name = name, IsExpanded = isExpanded, IconSource = iconSource, Item = item };
            GanttData.RowGroups.Add(group);
            return group;
        }

        public GanttRow CreateGanttRow(GanttRowGroup rowGroup, string name, string toolTip)
        {
            return CreateGanttRow(rowGroup, name, toolTip, null);
        }

        public GanttRow CreateGanttRow(GanttRowGroup rowGroup, string name, string toolTip, object item)
        {
            var row = new GanttRow { Name = name, ToolTip = toolTip, Item = item };
            rowGroup.Rows.Add(row);
            return row;
        }

        public void AddGanttTask(GanttRow row, GanttTask task)
        {
            row.Tasks.Add(task);
        }

        /// <summary>Tasks are written in the row font size.</summary>
        public void UpdateTaskFontSize()
        {
            FontSize = RowFontSize;
        }

        /// <summary>Fills the context menu with the entries that fit the current selection.</summary>
        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var menu = new ContextMenu();
            if (SelectedItems.Count > 0 && GanttTaskContextMenuItems != null)
            {
                var tasks = SelectedItems.ToList();
                foreach (var item in GanttTaskContextMenuItems)
                    menu.Items.Add(MenuEntry(item.Name, item.CanExecute == null || item.CanExecute(tasks), () => item.Click?.Invoke(tasks)));
            }
            else if (SelectedGroups.Count > 0 && GroupContextMenuItems != null)
            {
                var groups = SelectedGroups.ToList();
                foreach (var item in GroupContextMenuItems)
                    menu.Items.Add(MenuEntry(item.Name, item.CanExecute == null || item.CanExecute(groups), () => item.Click?.Invoke(groups)));
            }
            if (menu.Items.Count == 0)
            {
                e.Handled = true;
                return;
            }
            ContextMenu = menu;
        }

        private static MenuItem MenuEntry(string header, bool enabled, Action click)
        {
            var menuItem = new MenuItem { Header = header, IsEnabled = enabled };
            menuItem.Click += (s, e) => click();
            return menuItem;
        }
    }

    /// <summary>Names the chart writes in its time line headers.</summary>
    public static class nGanttGeneralController
    {
        /// <summary>Month names by month index 0 (January) to 11.</summary>
        public static Dictionary<int, string> MonthNames { get; set; }

        /// <summary>Day names by day index 0 (Sunday) to 6.</summary>
        public static Dictionary<int, string> DayNames { get; set; }
    }
}
