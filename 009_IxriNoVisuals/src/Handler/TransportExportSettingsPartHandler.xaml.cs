/*
 * A dialog that edits the single three-state value of one transport export setting part. The
 * constructor shows the part's translated name in LabelKey, fills the combo box with the
 * ThreeStateBool objects from StaticTranslatableEnumCollection and preselects the part's current
 * value, then translates captions and wires the commands. Saving writes the chosen value back into
 * the helper object the caller passed in, sets Saved and closes, so the caller checks Saved and
 * CurrentExportSetting after the window has closed. Cancelling closes without touching the value.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für TransportExportSettingsPartHandler.xaml
    /// </summary>
    public partial class TransportExportSettingsPartHandler : Window
    {
        private IxriNo.DataWarehouse.DataCollection _dataCollection;
        private IxriNo.Visuals.Controller.ControlTranslator _controlTranslator;

        public IxriNo.DataWarehouse.Controller.TransportExportSettingsPartDataSourceHelper CurrentExportSetting
        {
            get; private set;
        }

        public bool Saved { get; private set; }

        /// <summary>
        /// Each window instance gets its own command objects; HandleCommandBindings binds them to
        /// the click handlers, the buttons and the key gestures.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public TransportExportSettingsPartHandler(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.DataWarehouse.Controller.TransportExportSettingsPartDataSourceHelper selected)
        {
            // Must run first, because LabelKey, ComboBoxThreeStateBool and the buttons used below
            // exist only after the XAML has been loaded.
            InitializeComponent();
            _dataCollection = dataCollection;
            CurrentExportSetting = selected;
            _controlTranslator = ControlTranslator.Instance(dataCollection);
            LabelKey.Content = CurrentExportSetting.TranslatedName;
            ComboBoxThreeStateBool.ItemsSource = DataWarehouse.Models.Enum.StaticTranslatableEnumCollection<DataWarehouse.Models.Enum.ThreeStateBool>.GetObjects();
            // WPF ignores a SelectedItem that is not among the items, so a Value missing from the
            // list leaves the combo box with no selection.
            ComboBoxThreeStateBool.SelectedItem = CurrentExportSetting.Value;

            TranslateControls();
            HandleCommandBindings();
        }

        public void HandleCommandBindings()
        {
            CommandBinding cmdBind;
            cmdBind = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(cmdBind);
            ButtonSave.Command = CommandSave;

            cmdBind = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(cmdBind);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both trigger the same save command, and Escape cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Enter, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }


        private void TranslateControls()
        {
            this.Title = _controlTranslator.TranslateCode("TransportExportSettingsPartHandlerTitle");
            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }


        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no selection the cast unboxes null and throws; the catch below logs it, the
                // value stays unchanged, Saved stays false and the window stays open.
                CurrentExportSetting.Value = (DataWarehouse.Models.Enum.ThreeStateBool)ComboBoxThreeStateBool.SelectedItem;
                Saved = true;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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
                // The window may have been shown without an owner; when it has one, focus goes
                // back to that window on close.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
