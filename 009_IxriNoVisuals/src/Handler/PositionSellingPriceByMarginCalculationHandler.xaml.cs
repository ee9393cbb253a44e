using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PositionSellingPriceByMarginCalculationHandler.xaml
    /// </summary>
    public partial class PositionSellingPriceByMarginCalculationHandler : Window
    {
        private RoutedCommand CommandSave = new RoutedCommand();
        private RoutedCommand CommandCancel = new RoutedCommand();
        public List<Position> Positions { get; set; }
        public bool Saved { get; set; }
        public decimal TargetMargePercentage { get; set; }

        public PositionSellingPriceByMarginCalculationHandler(List<Position> positions)
        {
            InitializeComponent();
            Initialize(positions);
        }

        private void Initialize(List<Position> positions)
        {
            Positions = positions;
            // The margin input shows as many decimals as the global default setting.
            this.NumericUpDownTargetMargin.Decimals = DataCollection.CurrentInstance.IxriNoSettings.DefaultDecimals;
            HandlecommandBindings();
            Translate();
        }
        private void HandlecommandBindings()
        {
            CommandBinding commBinding = new CommandBinding(CommandSave, CommandSave_Executed);
            this.CommandBindings.Add(commBinding);
            ButtonSave.Command = CommandSave;

            CommandBinding cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Executed);
            this.CommandBindings.Add(cancelBinding);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Escape fire the same commands as the Save and Cancel buttons.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        private void Translate()
        {
            ControlTranslator translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            translator.TranslateWindow(this, "TitlePositionMargeCalculationHandler");
            translator.TranslateLabel(this.LabelTargetMargin, "FormTargetMargin");
            translator.TranslateButton(this.ButtonSave, "ButtonSave");
            translator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }
        private void CommandSave_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }
        private void ButtonCancel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex.ToString());
            }
        }
        /// <summary>
        /// Applies one target margin to every position and stores them all in one call; it always
        /// returns true, so a failure surfaces only as an exception.
        /// </summary>
        private bool Save()
        {
            // The margin is read once here, so every position in the list gets the same
            // percentage.
            this.TargetMargePercentage = NumericUpDownTargetMargin.Value;
            foreach (var pos in Positions)
            {
                // The selling price comes from the normalized purchasing price, not the raw one;
                // the final argument is passed as true for every position.
                pos.SinglePrice = PositionController.CalculatePricesByTargetMargin(pos.PurchasingPriceNormalized, TargetMargePercentage, true);
                pos.TargetMargin = TargetMargePercentage;
                // Flags the position so its price counts as margin-derived rather than entered by
                // hand.
                pos.UseTargetMargin = true;
                // Only positions that are both stored and loaded are marked changed; any other
                // position gets false here, even when its price was just recalculated.
                pos.HasChanged = (pos.IsStored && pos.IsLoaded);
            }
            // Storing happens after the loop, so a position whose price calculation throws leaves
            // the earlier ones modified in memory but not stored.
            StoringHelper.StoreStorables(this.Positions);
            // Setting this before the window closes keeps the closing handler from asking again
            // whether to save.
            Saved = true;
            return Saved;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(force: true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex.ToString());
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
                ExceptionLog.Log(ex.ToString());
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The save question appears only when the user setting asks for it and nothing has
                // been saved yet; otherwise the window closes without a prompt.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, DataCollection.CurrentInstance.Configuration, DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and then closes, Cancel keeps the window open, and No closes
                    // without saving.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex.ToString());
            }
        }
    }
}
