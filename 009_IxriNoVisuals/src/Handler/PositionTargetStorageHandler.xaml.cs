/*
 * Lets the user assign a target warehouse storage place and a planned installation date to each
 * article and service position of a process, then stores the process. AugmentForm must run first:
 * it loads the process, keeps the filtered, sorted positions in _positions and triggers
 * CommandReRender. That command binds the grid and builds one control per storage place of each
 * warehouse the process targets. Those controls share _positions and receive CommandReRender,
 * while positions are dragged out of the grid with the mouse. Save copies the chosen values onto
 * the process's positions and hands the process to StoringProcessor.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using TextBlock = System.Windows.Controls.TextBlock;

namespace IxriNo.Visuals.Handler
{
    public partial class PositionTargetStorageHandler : Window
    {
        /// <summary>
        /// Matches MouseButtonEventArgs.GetPosition, so the mouse point can be measured relative to
        /// any row while searching for the row under the cursor.
        /// </summary>
        public delegate Point GetPosition(IInputElement element);

        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        private ITabManager _tabManager;

        private Process _process;
        /// <summary>
        /// The grid, every storage-place control and Save all hold this same list instance, so they
        /// all see the same Position objects.
        /// </summary>
        private List<Position> _positions;

        #region Properties

        /// <summary>
        /// Set by Save on success; Window_Closing skips its prompt once true.
        /// </summary>
        public Boolean Saved { get; set; } = false;

        #endregion

        #region Commands

        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandReRender = new RoutedCommand();

        #endregion

        #region Constructors

        public PositionTargetStorageHandler(DataCollection dataCollection, ITabManager tabManager)
        {
            this.InitializeComponent();
            // InitializeComponent runs before Initialize because the command bindings and
            // translations there write to controls it creates.
            Initialize(dataCollection, tabManager);
        }

        #endregion

        private void Initialize(DataCollection dataCollection, ITabManager tabManager)
        {
            this._dataCollection = dataCollection;
            this._tabManager = tabManager;
            this._controlTranslator = ControlTranslator.Instance(_dataCollection);
            HandleCommandBindings();
            TranslateControls();
        }

        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TitlePositionTargetStorage");
            this._controlTranslator.TranslateLabel(this.LabelProcess, "FormProcess");
            this._controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateLabel(this.LabelPlannedInstallationDate, "FormPlannedInstallationDate");
            this._controlTranslator.TranslateTextBlock(this.HeadlinePositions, "GridPositions");
            this._controlTranslator.TranslateTextBlock(this.HeadlineWarehouseStoragePlaces, "GridTargetStoragePlaces");
        }

        public void HandleCommandBindings()
        {
            var CommandBindingEditProcess = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed);
            this.CommandBindings.Add(CommandBindingEditProcess);
            ButtonEditProcess.Command = CommandEditProcess;

            var CommandBindingSave = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(CommandBindingSave);
            ButtonSave.Command = CommandSave;

            var CommandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            this.CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // No button is tied to CommandReRender; AugmentForm and the date button execute it,
            // and it is handed to each storage-place control.
            var CommandBindingReRender = new CommandBinding(CommandReRender, CommandReRender_Executed);
            this.CommandBindings.Add(CommandBindingReRender);

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Can run again for the same process, as after editing it; clearing the columns first
        /// keeps them from doubling, and the position list is rebuilt from the process each time.
        /// </summary>
        public void AugmentForm(Process process)
        {
            process.Load();
            this._process = process;
            process.HasChanged = true;

            // Given positions 3 (article), 1 (service) and 2 (another type), the list holds 1 then
            // 3.
            this._positions = process.Positions
                .Where(p => p.PositionType.In(PositionType.Article, PositionType.Service))
                .OrderBy(p => p.Pos)
                .ToList();

            this._positions.ForEach(f => f.Load());

            this.TextBoxProcessValue.Text = process.ToString();

            this.DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.PositionStoragePlaceColumns, true, 0);

            this.CommandReRender.Execute(null, this);
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Close runs only when Save reports success. Save catches its own exceptions.
        /// </summary>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandEditProcess_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (_process != null)
                {
                    _tabManager.EditObjectShowDialog(this, _dataCollection, _process);
                    // Re-augmenting rebuilds the position list, the columns and the panel from the
                    // edited process.
                    AugmentForm(_process);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Looks each listed position up in the process by Hashcode, copies its target storage
        /// place and planned date and marks it changed; positions not found are skipped. Any
        /// exception, including a null _positions when AugmentForm has not run, is logged and the
        /// current Saved value is returned, false unless an earlier save succeeded.
        /// </summary>
        public bool Save()
        {
            try
            {
                foreach (var position in this._positions)
                {
                    var pos = this._process.Positions[position.Hashcode];
                    if (pos != null)
                    {
                        pos.TargetWarehouseStoragePlaceHashcode = position.TargetWarehouseStoragePlaceHashcode;
                        pos.PlannedInstallationDate = position.PlannedInstallationDate;
                        pos.HasChanged = true;
                    }
                }
                StoringProcessor.HandleStorable(_process);
                this.Saved = true;
            }
            catch (Exception exception)
            {
                exception.Log();
            }

            return Saved;
        }

        public void CommandReRender_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Setting ItemsSource to null first makes the grid rebind the same list instance,
                // whose items change in place.
                DataGrid.ItemsSource = null;
                DataGrid.ItemsSource = this._positions;
                DataGrid.Items.Refresh();

                // The panel is rebuilt from scratch on each call. With targets A and C but not B,
                // it reads A, its places, a line, C, its places.
                this.PanelWarehouses.Children.Clear();
                var isFirstElement = true;

                foreach (Warehouse warehouse in _dataCollection.Warehouse)
                {
                    if (this._process.ProcessWarehouses.Any(pw => pw.TargetWarehouse.Hashcode == warehouse.Hashcode))
                    {
                        if (!isFirstElement)
                        {
                            var separator = new Border
                            {
                                VerticalAlignment = VerticalAlignment.Center,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                BorderThickness = new Thickness(0, 1, 0, 0),
                                Margin = new Thickness(0, 10, 0, 10),
                                BorderBrush = new BrushConverter().ConvertFromString("LightGray") as Brush
                            };
                            this.PanelWarehouses.Children.Add(separator);
                        }

                        var warehouseName = new TextBlock
                        {
                            Text = warehouse.Name,
                            TextDecorations = TextDecorations.Underline
                        };
                        this.PanelWarehouses.Children.Add(warehouseName);

                        foreach (WarehouseStoragePlace storagePlace in warehouse.StoragePlaces)
                        {
                            var targetStorage = new PositionTargetStorageUserControl();
                            targetStorage.Initialize(this._dataCollection, this.CommandReRender);
                            targetStorage.Augment(this._positions, storagePlace);
                            this.PanelWarehouses.Children.Add(targetStorage);
                        }

                        isFirstElement = false;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// DoDragDrop blocks until the drag ends; if any target accepted the drop, the dragged item
        /// is selected again.
        /// </summary>
        private void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                GetPosition getPosition = new GetPosition(e.GetPosition);
                int index = GetCurrentRowIndex(getPosition);
                // Clicks outside every generated row return -1 and start no drag.
                if (index < 0) return;

                DataGrid.SelectedIndex = index;
                Position selectedEmployee = DataGrid.Items[index] as Position;
                if (selectedEmployee == null) return;

                DragDropEffects dragDropEffects = DragDropEffects.All;
                if (DragDrop.DoDragDrop(DataGrid, selectedEmployee, dragDropEffects)
                                    != DragDropEffects.None)
                {
                    DataGrid.SelectedItem = selectedEmployee;
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Returns null while the grid is still generating containers, and for rows whose container
        /// does not exist, such as rows virtualized out of view.
        /// </summary>
        private DataGridRow GetRowItem(int index)
        {
            if (DataGrid.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                return null;

            return DataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
        }

        /// <summary>
        /// Scans from the top and returns the first row whose bounds contain the mouse point, or
        /// -1. With 24-pixel rows and the mouse 30 pixels below the first row's top, only the
        /// second row's coordinates (y = 6) fall inside, so 1 is returned.
        /// </summary>
        private int GetCurrentRowIndex(GetPosition pos)
        {
            int curIndex = -1;
            for (int i = 0; i < DataGrid.Items.Count; i++)
            {
                DataGridRow itm = GetRowItem(i);
                if (itm != null && GetMouseTargetRow(itm, pos))
                {
                    curIndex = i;
                    break;
                }
            }
            return curIndex;
        }

        private bool GetMouseTargetRow(Visual theTarget, GetPosition position)
        {
            // Bounds and point are both in the row's own coordinate space, so no translation to
            // grid coordinates is needed.
            Rect rect = VisualTreeHelper.GetDescendantBounds(theTarget);
            Point point = position((IInputElement)theTarget);
            return rect.Contains(point);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Yes saves and keeps the window open if the save fails, No closes without saving
                // and Cancel aborts the close.
                if (this._dataCollection.IxriNoSettings.ConfirmSavingHandler)
                {
                    if (!Saved)
                    {
                        MessageBoxResult mrs = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                        if (mrs == MessageBoxResult.Yes)
                        {
                            if (Save())
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (mrs == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Applies the picked date to every listed position and re-renders so grid and
        /// storage-place controls show it; without a selected date nothing changes.
        /// </summary>
        private void ButtonPlannedInstallationDate_Click(object sender, RoutedEventArgs e)
        {
            if(this.DatePlannedInstallationDate.SelectedDate != null)
            {
                foreach (var position in this._positions)
                {
                    position.PlannedInstallationDate = this.DatePlannedInstallationDate.SelectedDate.Value;
                }
                this.CommandReRender.Execute(this, null);
            }
        }
    }
}
