/*
 * Sets one day factor on many positions at once. The user enters a decimal, and saving writes it
 * into each selected position's DayFactorOverrideValue and switches its DayFactorType to
 * OverrideDayFactor. The positions are changed in place in the list passed to the constructor, and
 * nothing is stored here. Saved and DayFactorOverrideValue report the outcome to the caller.
 * Commands and key gestures route Save and Cancel to the two click handlers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class DayFactorBulkEditHandler : Window
    {
        private DataCollection _dataCollection;
        private bool _saved = false;
        private decimal _dayFactorOverrideValue;
        private List<Position> SelectedPositions { get; set; } = new List<Position>();
        public bool Saved { get { return _saved; } }
        public decimal DayFactorOverrideValue {  get { return _dayFactorOverrideValue; } set { _dayFactorOverrideValue = value; } }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public DayFactorBulkEditHandler(DataCollection dataCollection, List<Position> selectedPositions)
        {
            // Runs before Initialize, because Initialize configures NumericUpDownFactor and
            // translates controls that are created here.
            InitializeComponent();
            SelectedPositions = selectedPositions;
            Initialize(dataCollection);
        }
        private void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            // Input precision follows the configured default number of decimals.
            NumericUpDownFactor.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            TranslateControls(dataCollection);
            HandleCommandBindings();
        }
        private void TranslateControls(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            controlTranslator.TranslateWindow(this, dataCollection.Configuration.TranslationCollection.GetTranslation("TitleDayFactorBulkEditHandler"));
            controlTranslator.TranslateLabel(LabelFactor, "FormFactor");
            controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
        }
        private void HandleCommandBindings()
        {
            CommandBinding commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Ctrl+Return both save and close, since this dialog has no Apply step.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        private void ButtonSave_Click(object sender, RoutedEventArgs e) {
            try
            {
                // The value is read once and reused for every position. With three positions
                // selected and 1.5 entered, all three get 1.5 as their override value along with
                // the override type. An empty list changes nothing but still marks the dialog as
                // saved.
                DayFactorOverrideValue = NumericUpDownFactor.Value;
                foreach (var position in SelectedPositions)
                {
                    position.DayFactorOverrideValue = DayFactorOverrideValue;
                    position.DayFactorType = PositionDayFactorType.OverrideDayFactor;
                }
                // If a position throws during the loop, the positions before it keep their new
                // values, _saved stays false and the window stays open.
                _saved = true;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void ButtonCancel_Click(object sender, RoutedEventArgs e) {

            try
            {
                // Closes without touching any position. This dialog asks no save question on
                // closing.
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
                // Hands focus back to the owner once this dialog has closed.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
