/*
 * Asks how positions should be split: an amount preset by the caller, and whether to split by
 * working days and by charged amount. Nothing is applied here. OK copies the choices into
 * read-only properties and closes the window, and the caller reads them after it is gone. Cancel,
 * or any other way of closing, leaves OK false and the properties at their defaults.
 */
using System;

using System.Windows;
using System.Windows.Controls;



using System.Linq.Expressions;


using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für SplitPositionsSettingsHandler.xaml
    /// </summary>
    public partial class SplitPositionsSettingsHandler : Window
    {
        #region Zu implementierende interne Methoden
        private DataCollection _dataCollection;


        #endregion

        #region Zu implementierende externe Methoden


        /// <summary>
        /// True only when the dialog was closed with the OK button. Check it before using the other
        /// three values.
        /// </summary>
        public bool OK { get; private set; }
        public int SplitAmount { get; private set; }
        public bool SplitByWorkingDays { get; private set; }
        public bool SplitByChargedAmount { get; private set; }



        #endregion

        #region Anwenderspezifische Funktionen

        public SplitPositionsSettingsHandler(DataCollection dataCollection, int amount)
        {
            this.InitializeComponent();
            this.Initialize(dataCollection, amount);
        }

        private void Initialize(DataCollection dataCollection, int amount)
        {
            _dataCollection = dataCollection;
            // Preselects the amount passed by the caller. SplitAmount itself stays 0 until OK
            // copies the control's value back.
            this.NumericUpDownSplitAmount.Value = amount;
            this.TranslateControls();
        }

        public void TranslateControls()
        {

            ControlTranslator CT = ControlTranslator.Instance(_dataCollection);
            CT.TranslateWindow(this, "SplitPositionHandlerTitle");
            CT.TranslateLabel(LabelSplitPositionsDescription, "SplitPositionHandlerDescription");
            CT.TranslateLabel(LabelSplitAmount, "SplitPositionAmount");
            CT.TranslateLabel(LabelSplitByWorkingDays, "SplitPositionByWorkingDays");
            CT.TranslateLabel(LabelSplitByAmount, "SplitPositionByChargedAmount");
            CT.TranslateButton(ButtonOk, "ButtonOK");
            CT.TranslateButton(ButtonCancel, "ButtonCancel");



        }

        #endregion

        #region Events
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.OK = true;
                // All values are copied before Close, so they can still be read after the window
                // has closed.
                this.SplitAmount = this.NumericUpDownSplitAmount.Value;
                this.SplitByWorkingDays = this.CheckBoxSplitByWorkingDays.IsChecked.Value;
                this.SplitByChargedAmount = this.CheckBoxSplitByChargedAmount.IsChecked.Value;
                this.Close();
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
                this.Close();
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
                // Ends any running splash screen and brings this dialog to the front once it has
                // loaded.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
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
                // Returns focus to the owning window, if one was set.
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
        #endregion
    }
}
