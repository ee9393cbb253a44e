/*
 * A window lists child positions, each with a proposed quantity, lets the user edit those
 * quantities and returns the whole list. InitializeDataGrid builds the columns, puts an editable
 * quantity column first and scales each position's share of the parent amount to a suggested
 * quantity. Saving copies all grid rows into Positions and sets Saved, and the caller reads both
 * after the window closes. Saving can be triggered by the button, Ctrl+S, Ctrl+Return or a double
 * click. Selecting a row moves focus into that row's quantity box, so its value can be typed over
 * at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows.Controls.Primitives;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Handler {
    public partial class PositionsChooseHandler : Window {

        /// <summary>
        /// Stays false unless a save has run, so closing through Cancel, Escape or the title bar
        /// leaves it false.
        /// </summary>
        public Boolean Saved { get { return _saved; } }

        /// <summary>
        /// Holds every row of the grid, not only the selected ones. It is null until a save has
        /// run.
        /// </summary>
        public List<SelectionHelper<Position>> Positions { get { return _positions; } }

        /// <summary>
        /// Only the save command is entered in this map; the cancel command is bound but not
        /// listed.
        /// </summary>
        public Dictionary<String, RoutedCommand> _commandCollection = new Dictionary<String, RoutedCommand>();

        public RoutedCommand CommandSave = new RoutedCommand();

        public RoutedCommand CommandCancel = new RoutedCommand();

        private Boolean _saved;

        private List<SelectionHelper<Position>> _positions;

        private DataCollection _dataCollection;

        public PositionsChooseHandler(List<Position> positions, Position parent, Decimal parentchargedamount) {
            Initialize(positions, parent, parentchargedamount);
        }

        private void Initialize(List<Position> positions, Position parent, Decimal parentchargedamount) {
            // InitializeComponent has to come first, because the later steps use the named
            // controls SaveButton, CancelButton and DataGridPositions.
            InitializeComponent();
            _dataCollection = IxriNo.DataWarehouse.DataCollection.CurrentInstance;

            InitializeDataGrid(positions, parent, parentchargedamount);
            TranslateControls(_dataCollection);

            HandleCommandBindings();
        }

        public void HandleCommandBindings() {
            CommandBinding commandBinding = new CommandBinding(CommandSave, SaveButton_Click);
            this.CommandBindings.Add(commandBinding);
            SaveButton.Command = CommandSave;
            _commandCollection.Add("CommandSave", CommandSave);

            commandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(commandBinding);
            CancelButton.Command = CommandCancel;

            // Ctrl+S and Ctrl+Return both route to the same save handler. Escape runs cancel,
            // which closes the window without setting Saved.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

        }

        private void InitializeDataGrid(List<Position> positions, Position parent, Decimal parentchargedamount) {
            DataGridPositions.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.SelectablePositionColumns, true, 0);

            // The quantity column is inserted at index 0 after the configured columns are
            // rendered, so it is always leftmost. Edits made in it come back through
            // QuantityLostFocusInput.
            DataGridPositions.Columns.Insert(0, DataGridFactory.CreateTextBoxColumn(_dataCollection.Configuration.TranslationCollection.GetTranslation("GridSelectedQuantity"), "SelectedQuantity", new RoutedEventHandler(QuantityLostFocusInput), null, null, null, null, null, null, System.Windows.Data.UpdateSourceTrigger.Default, true, _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipPositionPreCalculatedValue")));

            List<SelectionHelper<Position>> selectablePositions = positions.CreateSelectableObjectList(null);

            foreach (var selectablePosition in selectablePositions) {
                // Each position's share of parentchargedamount scales the parent's own
                // ChargedAmount, and the result is rounded up. For example, a position amount of 3
                // with parentchargedamount 10 gives a share of 0.3; with parent.ChargedAmount 5,
                // 0.3 × 5 = 1.5, so the suggested quantity is 2. A parentchargedamount of zero
                // makes the decimal division throw DivideByZeroException.
                Decimal positionShare = selectablePosition.Content.ChargedAmount / parentchargedamount;
                selectablePosition.SelectedQuantity = Math.Ceiling(positionShare * parent.ChargedAmount);
                selectablePosition.IsSelectable = true;
            }

            DataGridControls.AssignDataToDataGrid(DataGridPositions, selectablePositions);
        }

        public void TranslateControls(DataCollection dataCollection) {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateWindow(this, "SelectPosition");
            controlTranslator.TranslateButton(SaveButton, "ButtonSave");
            controlTranslator.TranslateButton(CancelButton, "ButtonCancel");
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e) {
            try {
                if (DataGridPositions.Items != null) {
                    // Cast expects every grid item to be a SelectionHelper<Position>, which holds
                    // as long as the grid is filled only by InitializeDataGrid.
                    _positions = DataGridPositions.Items.Cast<SelectionHelper<Position>>().ToList();
                    _saved = true;

                    Close();
                } else {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("GridValidationErrorMessage"), false, 0, 0);
                }
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e) {
            try {
                Close();
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        /// <summary>
        /// A double click saves at once, with the quantities as they currently stand.
        /// </summary>
        private void DataGridPositions_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            SaveButton_Click(sender, e);
        }

        private void QuantityLostFocusInput(object sender, RoutedEventArgs e) {
            TextBox textBox = sender as TextBox;
            if (textBox != null) {
                SelectionHelper<Position> selectableQuantity = textBox.DataContext as SelectionHelper<Position>;
                if (selectableQuantity != null) {
                    Int32 result = 0;
                    // Only whole numbers are taken. Text such as "2.5" or an empty box fails to
                    // parse and keeps the previous quantity.
                    if (Int32.TryParse(textBox.Text, out result)) {
                        selectableQuantity.SelectedQuantity = result;
                    }
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            try {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();

                Activate();
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void Window_Closed(object sender, EventArgs e) {
            try {
                // Hands focus back to the owner window, if the caller set one.
                if (Owner != null) {
                    Owner.Activate();
                }
            } catch (Exception exception) {
                exception.Log(null);
            }
        }

        private void DataGridPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                FocusAmountTextBoxForSelectedSummaryItem();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void FocusAmountTextBoxForSelectedSummaryItem()
        {
            TextBox amountTextBox = null;

            // The selected item is matched by reference to find its row index, because the row is
            // looked up by index. With no selection no row matches, and focus stays where it was.
            for (int i = 0; i < DataGridPositions.Items.Count; i++)
            {
                if (DataGridPositions.Items[i] == DataGridPositions.SelectedItem)
                {
                    amountTextBox = DataGridPositions.GetRow(i).FindChild<TextBox>("TextBox");

                    break;
                }
            }

            if (amountTextBox != null)
            {
                amountTextBox.Focus();
                // Selecting all the text lets the next keystroke replace the suggested quantity.
                amountTextBox.Select(0, amountTextBox.Text.Length);
            }
        }
    }
}
