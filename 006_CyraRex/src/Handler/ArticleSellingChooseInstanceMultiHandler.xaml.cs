/*
 * Lets the user choose between two ways of creating a selling article, then opens
 * ArticleSellingFullMultiHandler modally and closes itself once that dialog returns. Both buttons
 * open the same dialog but pass it different article type values. When the window loads,
 * restriction checks on both buttons decide whether a choice is needed: if one button is hidden
 * and the other is visible or unrestricted, the available button's handler runs at once. Escape
 * runs the cancel command, and closing hands focus back to the owner.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    public partial class ArticleSellingChooseInstanceMultiHandler : Window
    {
        #region Commands

        /// <summary>
        /// Bound to the Escape key in HandleCommandBindings; executing it runs CancelButton_Click.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();

        #endregion

        /// <summary>
        /// Kept from the constructor so the click handlers can pass it on to the follow-up dialog.
        /// </summary>
        private DataCollection _dataCollection;

        public ArticleSellingChooseInstanceMultiHandler(DataCollection dataCollection)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            Translate(dataCollection);

            HandleCommandBindings();
        }

        private void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateWindow(this, "TitleChooseSellingType");
            TextBlockInfo.Text = translator.TranslateCode("InfoTextChooseSellingInstanceMulti");
            translator.TranslateButton(ButtonInstance, "ButtonInstance");
            translator.TranslateButton(ButtonMulti, "ButtonMulti");
        }

        #region Command Handler

        public void HandleCommandBindings()
        {
            CommandBinding cbCancel = new CommandBinding(this.CommandCancel, this.CancelButton_Click);
            this.CommandBindings.Add(cbCancel);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        #endregion

        #region Event Methods

        private void ButtonInstance_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Owner is set so the dialog stays above this window; Close runs only after
                // ShowDialog returns, so this window stays open behind the dialog while it is in
                // use.
                ArticleSellingFullMultiHandler dialog = new ArticleSellingFullMultiHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType.Selling) { Owner = this };
                dialog.ShowDialog();
                Close();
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
                // Same dialog as the instance button, but the article type comes from
                // ArticleType.GetType with "SELLING" and false rather than from
                // ArticleType.Selling.
                ArticleSellingFullMultiHandler dialog = new ArticleSellingFullMultiHandler(_dataCollection, IxriNo.DataWarehouse.Models.Enum.ArticleType.GetType("SELLING", false)) { Owner = this };
                dialog.ShowDialog();
                Close();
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
            catch (Exception ex) { ex.Log(); }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();

                // A null result is treated below like Visible, so a button with no restriction
                // entry counts as usable.
                var instanceRestrictionResult = RestrictionController.EnableRestrictionChecks(ButtonInstance, OwnerType.ArticleRibbon, "NewSellingInstanceArticleButton");
                var massRestrictionResult = RestrictionController.EnableRestrictionChecks(ButtonMulti, OwnerType.ArticleRibbon, "NewSellingMassArticleButton");

                //check single order hidden
                if (instanceRestrictionResult == InterfaceRestriction.Hidden)
                {
                    //check multi order visible
                    if (massRestrictionResult == InterfaceRestriction.Visible || massRestrictionResult == null)
                    {
                        // Only the multi button is usable, so its handler runs without a click; it
                        // ignores the null sender and args. By the time it returns this window has
                        // been closed, so Loaded stops here.
                        ButtonMulti_Click_1(null, null);
                        return;
                    }
                }

                //check single order visible
                if (instanceRestrictionResult == InterfaceRestriction.Visible || instanceRestrictionResult == null)
                    //check multi order hidden
                    if (massRestrictionResult == InterfaceRestriction.Hidden)
                    {
                        // Mirror case with only the instance button usable. If both buttons are
                        // visible, or both hidden, neither branch runs and the window waits for
                        // the user.
                        ButtonInstance_Click_1(null, null);
                        return;
                    }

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
                // Brings the owning window back to the front after this one closes; a window shown
                // without an owner skips this.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion

    }
}
