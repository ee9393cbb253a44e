/*
 * Shows a small chooser dialog for facility articles, with two options: a summary window for one
 * instance, or a window for several at once. Each option opens the next window modally, with this
 * dialog as its owner. Once that window returns, the chooser closes itself, so it never stays
 * behind the chosen window. Escape closes the dialog through a routed command. Loading the window
 * ends the splash screen, and closing it brings the owner back to the front. Every handler logs
 * exceptions instead of letting them escape.
 */
using System;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Controller;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ArticleFacilityChooseInstanceMultiHandler.xaml
    /// </summary>
    public partial class ArticleFacilityChooseInstanceMultiHandler : Window
    {

        #region Variables

        /// <summary>
        /// Kept from the constructor so both button handlers can pass the same collection to the
        /// window they open.
        /// </summary>
        DataCollection _dataCollection;
        /// <summary>
        /// Public so it can be referenced as a command; HandleCommandBindings ties it to
        /// CancelButton_Click and to the Escape key.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        #endregion Variables

        #region Constructor

        public ArticleFacilityChooseInstanceMultiHandler(DataCollection dataCollection)
        {
            InitializeComponent();

            _dataCollection = dataCollection;

            // Runs after InitializeComponent because it writes into named controls that only exist
            // once the XAML is loaded.
            this.Translate(dataCollection);

            this.HandleCommandBindings();
        }

        #endregion Constructor

        #region Methods

        void Translate(DataCollection dataCollection)
        {
            ControlTranslator ct = ControlTranslator.Instance(dataCollection);

            ct.TranslateWindow(this, "TitleChooseFacilityType");

            this.TextBlockInfo.Text = ct.TranslateCode("InfoTextChooseFacilityInstanceMulti");
            ct.TranslateButton(this.ButtonInstance, "ButtonInstance");
            ct.TranslateButton(this.ButtonMulti, "ButtonMulti");
        }

        public void HandleCommandBindings()
        {
            var bindingCommandCancel = new CommandBinding(CommandCancel, CancelButton_Click);
            this.CommandBindings.Add(bindingCommandCancel);
            // Escape with no modifier raises CommandCancel, which the binding above routes to
            // CancelButton_Click.
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);

        }

        #endregion Methods

        #region Event Handlers

        private void ButtonInstance_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                ArticleFacilitySummaryHandler af = new ArticleFacilitySummaryHandler(_dataCollection, new ArticleSummary() { ArticleType = ArticleType.Facilities });
                af.Owner = this;
                // ShowDialog blocks until the summary window is closed, so Close below only runs
                // afterwards.
                af.ShowDialog();

                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonMulti_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike the summary option, the article type here is looked up by its code
                // instead of being set on a new ArticleSummary.
                ArticleFacilityFullMultiHandler af = new ArticleFacilityFullMultiHandler(_dataCollection, ArticleType.GetType("FACILITIES", false));
                af.Owner = this;
                af.ShowDialog();

                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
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
                // Ends any splash screen still showing while the dialog opened, then activates
                // this window so it is in front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true, null);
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
                // Owner is null when the dialog was shown without one, and then there is nothing
                // to reactivate.
                if (this.Owner != null)
                    this.Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Event Handlers
    }
}
