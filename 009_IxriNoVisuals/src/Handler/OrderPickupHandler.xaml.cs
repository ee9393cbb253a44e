/*
 * Shows a dialog that lists the target warehouses of a process's EXW positions and lets the user
 * pick one as CurrentStorable. The constructor loads the XAML layout, stores the data collection,
 * then wires the Save and Cancel commands and translates the window title and buttons. The caller
 * should call AugmentForm with a process to fill the combo box before showing the window. After
 * the window closes, the caller checks Saved and CurrentStorable. CanSave always allows saving, so
 * Saved can be true while CurrentStorable is still null when nothing was selected.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using nGantt;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for OrderPickupHandler.xaml
    /// </summary>
    public partial class OrderPickupHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true only by CommandSave_Executed; closing through cancel or close leaves it
        /// false.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// Unlike the decimal dialog, no key gestures are registered, so only the buttons raise
        /// these commands.
        /// </summary>
        private RoutedCommand CommandSave = new RoutedCommand();
        private RoutedCommand CommandCancel = new RoutedCommand();


        public OrderPickupHandler(DataCollection dataCollection)
        {

            // Runs before Initialize because the command bindings and translations use ButtonSave
            // and ButtonCancel.
            InitializeComponent();
            _dataCollection = dataCollection;
            Initialize();
        }

        /// <summary>
        /// Closes without setting Saved, which has the same effect for the caller as cancelling.
        /// </summary>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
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
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        public void Initialize()
        {
            HandleCommandBindings();
            TranslateControls();
        }

        private void TranslateControls()

        {
            // Translates the window title under the key "OrderPickupHandler" and each button under
            // its own key.
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "OrderPickupHandler");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }


        private void HandleCommandBindings()
        {
            // CanSave is passed as the can-execute handler, which WPF asks to decide whether
            // ButtonSave is enabled.
            CommandBinding CommandBindingSaveAll = new CommandBinding(CommandSave, CommandSave_Executed, CanSave);
            CommandBindings.Add(CommandBindingSaveAll);
            ButtonSave.Command = CommandSave;

            CommandBinding CommandBindingCancel = new CommandBinding(CommandCancel, CommandCancel_Executed);
            CommandBindings.Add(CommandBindingCancel);
            ButtonCancel.Command = CommandCancel;

        }





        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                Saved = true;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always true, so Save stays enabled even before a warehouse is chosen.
            e.CanExecute = true;
        }
        /// <summary>
        /// Null until a selection is made, and set back to null if the selected item is not a
        /// Warehouse.
        /// </summary>
        public Warehouse CurrentStorable { get; set; }
        public void AugmentForm(Process process)
        {
            // The LINQ query is deferred and runs only when the combo box reads its items. For
            // example, four positions with two of them EXW give two entries. If two EXW positions
            // share a warehouse, that warehouse is listed twice.
            ComboBoxWarehouse.ItemsSource = process.Positions.Where(p => p.IncoTerms == IncoTerms.EXW).Select(p => p.TargetWarehouse);

        }

        private void ComboBoxWarehouse_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The as cast gives null instead of throwing when the selection is cleared.
                CurrentStorable = ComboBoxWarehouse.SelectedItem as Warehouse;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
