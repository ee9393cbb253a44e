using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources.DashboardWidgets;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// One cell of the dashboard grid. It shows the widget placed in it (created from the
    /// registered widget types by the widget's ControlType) and, in edit mode, lets the user move
    /// the widget by dragging its title bar, resize it, or remove it. A widget dragged from the
    /// palette onto the cell asks to be created there. The cell reports these wishes through its
    /// events; the dashboard decides and rebuilds the grid.
    /// </summary>
    public partial class WidgetUserControl : UserControl
    {
        /// <summary>Drag data format that carries the cell a dragged widget comes from.</summary>
        private const string SourceCellFormat = "IxriNo.Visuals.Resources.WidgetUserControl";

        private readonly Window _owner;
        private readonly DataCollection _dataCollection;
        private readonly Models.ITabManager _tabManager;
        private readonly Dictionary<string, IDashboardWidgetUserControl> _registeredWidgetUserControls;
        private readonly Dashboard _dashboard;
        private readonly int _rowCount;
        private readonly int _columnCount;
        private IDashboardWidgetUserControl _widgetControl;
        private bool _editModeEnabled;

        /// <summary>Raised with the hosted widget control when that control reports a change.</summary>
        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;
        public event EventHandler<DashboardWidgetChangedEventArgs> WidgetPositionChanged;
        public event EventHandler<DashboardWidgetChangedEventArgs> WidgetSizeChanged;
        public event EventHandler<DashboardWidgetChangedEventArgs> WidgetCreated;
        public event EventHandler<DashboardWidgetChangedEventArgs> WidgetDeleted;

        public WidgetUserControl(Window owner, DataCollection dataCollection, Models.ITabManager tabManager, Dictionary<string, IDashboardWidgetUserControl> registeredWidgetUserControls,
            Dashboard dashboard, int rowCount, int columnCount)
        {
            InitializeComponent();
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            _registeredWidgetUserControls = registeredWidgetUserControls;
            _dashboard = dashboard;
            _rowCount = rowCount;
            _columnCount = columnCount;

            ButtonDelete.Click = ButtonDelete_Click;
            ButtonWider.Click = (s, e) => RequestSize(RowSpan, ColumnSpan + 1);
            ButtonNarrower.Click = (s, e) => RequestSize(RowSpan, ColumnSpan - 1);
            ButtonHigher.Click = (s, e) => RequestSize(RowSpan + 1, ColumnSpan);
            ButtonLower.Click = (s, e) => RequestSize(RowSpan - 1, ColumnSpan);
        }

        /// <summary>The widget shown in this cell; null for an empty cell.</summary>
        public DashboardWidget Widget { get; private set; }

        /// <summary>The grid row and column the dashboard placed this cell in.</summary>
        public int Row => Grid.GetRow(this);
        public int Column => Grid.GetColumn(this);

        public int RowSpan
        {
            get => Grid.GetRowSpan(this);
            set => Grid.SetRowSpan(this, value);
        }

        public int ColumnSpan
        {
            get => Grid.GetColumnSpan(this);
            set => Grid.SetColumnSpan(this, value);
        }

        /// <summary>
        /// Shows the widget: a new control of its registered type is created and initialised.
        /// An unknown ControlType leaves the cell empty but keeps the widget.
        /// </summary>
        public void AugmentForm(DashboardWidget widget)
        {
            Clear();
            Widget = widget;
            if (widget == null)
                return;

            if (widget.ControlType != null && _registeredWidgetUserControls != null
                && _registeredWidgetUserControls.TryGetValue(widget.ControlType, out IDashboardWidgetUserControl registered)
                && Activator.CreateInstance(registered.GetType()) is IDashboardWidgetUserControl widgetControl)
            {
                widgetControl.Widget = widget;
                widgetControl.Initialize(_owner, _dataCollection, _tabManager);
                widgetControl.PropertyChanged += WidgetControl_PropertyChanged;
                _widgetControl = widgetControl;
                ContentControlWidget.Content = widgetControl;
                TextBlockWidgetName.Text = widgetControl.WidgetName;
            }
        }

        /// <summary>Empties the cell.</summary>
        public void Clear()
        {
            if (_widgetControl != null)
                _widgetControl.PropertyChanged -= WidgetControl_PropertyChanged;
            _widgetControl = null;
            Widget = null;
            ContentControlWidget.Content = null;
            TextBlockWidgetName.Text = string.Empty;
        }

        /// <summary>
        /// In edit mode every cell gets a frame; a cell with a widget also shows its title bar
        /// with the move, size and delete controls.
        /// </summary>
        public void EnableEditMode(bool enabled)
        {
            _editModeEnabled = enabled;
            BorderCell.BorderBrush = enabled ? Brushes.Gray : null;
            PanelEditMode.Visibility = enabled && Widget != null ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Passes a change of another widget on to the hosted one.</summary>
        public void Update(IDashboardWidgetUserControl sender)
        {
            if (_widgetControl != null && !ReferenceEquals(_widgetControl, sender))
                _widgetControl.Update(sender);
        }

        public void Refresh()
        {
            _widgetControl?.Refresh();
        }

        private void WidgetControl_PropertyChanged(object sender, IDashboardWidgetUserControl e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        private DashboardWidgetChangedEventArgs CreateArgs(int newRow, int newColumn, int newRowSpan, int newColumnSpan)
        {
            return new DashboardWidgetChangedEventArgs
            {
                Widget = Widget,
                OldRow = Row,
                OldColumn = Column,
                NewRow = newRow,
                NewColumn = newColumn,
                NewRowSpan = newRowSpan,
                NewColumnSpan = newColumnSpan
            };
        }

        /// <summary>Spans stay at least 1 and inside the grid.</summary>
        private void RequestSize(int rowSpan, int columnSpan)
        {
            try
            {
                rowSpan = Math.Max(1, Math.Min(rowSpan, _rowCount - Row));
                columnSpan = Math.Max(1, Math.Min(columnSpan, _columnCount - Column));
                if (Widget != null && (rowSpan != RowSpan || columnSpan != ColumnSpan))
                    WidgetSizeChanged?.Invoke(this, CreateArgs(Row, Column, rowSpan, columnSpan));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Widget != null)
                    WidgetDeleted?.Invoke(this, CreateArgs(Row, Column, RowSpan, ColumnSpan));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void PanelEditMode_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (_editModeEnabled && Widget != null)
                {
                    var data = new DataObject(typeof(DashboardWidget), Widget);
                    data.SetData(SourceCellFormat, this);
                    DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void UserControl_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = _editModeEnabled && e.Data.GetDataPresent(typeof(DashboardWidget)) ? DragDropEffects.Move : DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// A widget from another cell asks to move here, keeping its size as far as the grid
        /// allows; a widget from the palette asks to be created here in one cell.
        /// </summary>
        private void UserControl_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if (!_editModeEnabled || !(e.Data.GetData(typeof(DashboardWidget)) is DashboardWidget widget))
                    return;

                if (e.Data.GetData(SourceCellFormat) is WidgetUserControl source)
                {
                    if (source == this)
                        return;
                    int rowSpan = Math.Max(1, Math.Min(source.RowSpan, _rowCount - Row));
                    int columnSpan = Math.Max(1, Math.Min(source.ColumnSpan, _columnCount - Column));
                    var args = source.CreateArgs(Row, Column, rowSpan, columnSpan);
                    source.WidgetPositionChanged?.Invoke(source, args);
                }
                else
                {
                    var args = new DashboardWidgetChangedEventArgs
                    {
                        Widget = widget,
                        OldRow = Row,
                        OldColumn = Column,
                        NewRow = Row,
                        NewColumn = Column,
                        NewRowSpan = 1,
                        NewColumnSpan = 1
                    };
                    WidgetCreated?.Invoke(this, args);
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
