/*
 * A WPF dialog that collects a position subgroup, a working-day range and several flags, then
 * opens a mass-disposal window where crew and transport articles are chosen for the process's
 * person. It copies the chosen flags onto the positions that window returns. Initialize fills the
 * subgroup combo box and date pickers from the Process, and Save validates through IsValid, builds
 * the working days and picks one of two mass-disposal windows by process variation. Saved and
 * Positions hold the outcome once the dialog closes. Closing without saving can ask whether to
 * save, run Save, and cancel the close if that fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using CyraRex.Models;

namespace IxriNo.Visuals.Handler
{
    public partial class PersonHandlerEmploymentNewPositionHandler : Window
    {
        #region Properties

        /// <summary>
        /// Set in Initialize and read by IsValid, Save and Window_Closing for translations,
        /// configuration and the person lookup, so it must be assigned before any of them run.
        /// </summary>
        private DataCollection _dataCollection;

        public Process Process { get; set; }

        /// <summary>
        /// Stays null until a Save succeeds, then holds the list returned by the mass-disposal
        /// window with this dialog's flags applied.
        /// </summary>
        public List<Position> Positions { get; set; }

        /// <summary>
        /// Set to true only after Save returns true, either from the save button or from the Yes
        /// answer while closing.
        /// </summary>
        public bool Saved { get; private set; }

        #endregion

        public PersonHandlerEmploymentNewPositionHandler(DataCollection dataCollection, Process process, PositionSubGroup subGroup = null)
        {
            // Must run before Initialize, because Initialize works on the controls that
            // InitializeComponent creates.
            InitializeComponent();

            Initialize(dataCollection, process, subGroup);
        }

        public void Initialize(DataCollection dataCollection, Process process, PositionSubGroup subGroup)
        {
            _dataCollection = dataCollection;

            Process = process;

            TranslateControl(dataCollection);

            // With subgroups off, the subgroup controls are hidden and both IsValid and Save skip
            // the subgroup entirely.
            if (process.UsePositionSubGroups)
            {
                ComboBoxSubGroups.ItemsSource = process.PositionSubGroups;

                // A requested subgroup is preselected only if it is in this process's list;
                // otherwise the first subgroup is used, or nothing if the list is empty, which
                // IsValid then reports.
                if (subGroup != null && ComboBoxSubGroups.Items.Contains(subGroup))
                {
                    ComboBoxSubGroups.SelectedItem = subGroup;
                }
                else
                {
                    ComboBoxSubGroups.SelectedItem = process.PositionSubGroups.FirstOrDefault();
                }
            }
            else
            {
                LabelSubGroup.Visibility = Visibility.Collapsed;
                ComboBoxSubGroups.Visibility = Visibility.Collapsed;
            }

            // The range defaults to the process's first and last working days.
            DateTimePickerFrom.SetDateTime(process.FirstWorkingDay);
            DateTimePickerUntil.SetDateTime(process.LastWorkingDay);
        }

        private void TranslateControl(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateWindow(this, "TitlePersonHandlerEmploymentNewPosition");

            translator.TranslateLabel(LabelSubGroup, "FormPositionSubGroup");
            translator.TranslateLabel(LabelWorkingDayFrom, "FormFrom");
            translator.TranslateLabel(LabelWorkingDayUntil, "FormUntil");

            // Each check box shows a different tooltip depending on whether it is checked.
            CheckBoxCharge.CheckedToolTip = translator.TranslateCode("CheckedToolTipChargeAndShowPosition");
            CheckBoxHidePrices.CheckedToolTip = translator.TranslateCode("CheckedToolTipHidePrices");
            CheckBoxHideOnPacklist.CheckedToolTip = translator.TranslateCode("CheckedToolTipHideOnPacklist");
            CheckBoxIgnoreForDispo.CheckedToolTip = translator.TranslateCode("CheckedToolTipIgnoreDispo");
            CheckBoxOptionalPosition.CheckedToolTip = translator.TranslateCode("CheckedToolTipOptionalPosition");

            CheckBoxCharge.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipChargeAndShowPosition");
            CheckBoxHidePrices.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipHidePrices");
            CheckBoxHideOnPacklist.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipHideOnPacklist");
            CheckBoxIgnoreForDispo.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipIgnoreDispo");
            CheckBoxOptionalPosition.UncheckedToolTip = translator.TranslateCode("UncheckedToolTipOptionalPosition");

            // The save button gets the forward text because clicking it opens the mass-disposal
            // window rather than storing anything directly.
            translator.TranslateButton(ButtonSave, "ButtonForward");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Runs every check instead of stopping at the first, so one popup can list all problems,
        /// one translated line each; errorMessage is always overwritten and is an empty string when
        /// the input is valid.
        /// </summary>
        public bool IsValid(ref string errorMessage)
        {
            var isValid = true;

            var message = new StringBuilder();

            if ((Process.UsePositionSubGroups) && (ComboBoxSubGroups.SelectedItem == null))
            {
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidSubGroup"));
                isValid = false;
            }

            if (!DateTimePickerFrom.GetDateTime().HasValue)
            {
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDateFrom"));
                isValid = false;
            }

            if (!DateTimePickerUntil.GetDateTime().HasValue)
            {
                message.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDateUntil"));
                isValid = false;
            }


            errorMessage = message.ToString();
            return isValid;
        }

        private bool Save()
        {
            var returnValue = false;
            var errorMessage = string.Empty;

            if (IsValid(ref errorMessage))
            {
                IMassDisposalWindow window = null;

                // Only crew and transport articles are offered in the mass-disposal window.
                var articleTypes = new List<ArticleType> { ArticleType.Crew, ArticleType.Transport };
                // Both picker values are known to be set here, because IsValid has just checked
                // them.
                var workingDays = WorkingDay.GetWorkingDaysFromDateTimeDetailed(_dataCollection.Configuration, _dataCollection.Client, 
                    DateTimePickerFrom.GetDateTime(), DateTimePickerUntil.GetDateTime());

                PositionSubGroup subGroup = null;

                if (Process.UsePositionSubGroups)
                {
                    subGroup = ComboBoxSubGroups.SelectedItem as PositionSubGroup;
                }

                var person = _dataCollection.GetPerson(Process.Person.SourceHashcode, true);
                
                // Confirmations and offers get the pricing-aware handler with price group,
                // currency, discounts and tax; every other variation gets the supply handler,
                // which takes the target warehouse and no pricing data.
                if (Process.ProcessVariation.In(ProcessVariation.Confirmation, ProcessVariation.Offer))
                {
                    window = new ProcessArticleMassDisposalHandler(_dataCollection, Process, 
                        Process.ProcessType,
                        Process.ProcessVariation,
                        articleTypes,
                        Process.Date,
                        person, 
                        Process.PriceGroup,
                        PricePresentation.GetPricePresentation(_dataCollection.Configuration, Process.IsGrossPrice),
                        Process.Currency,
                        Process.CurrencyExchangeFactor,
                        ProcessController.GetDiscountsForPerson(person),
                        Process.Tax,
                        workingDays,
                        Process.DayFactorType,
                        Process.OverwrittenDayFactor,
                        Process.LastPlannedInstallationDate,
                        Process.CostCenter,
                        Process.CounterCostCenter,
                        Process.SourceWarehouse,
                        subGroup,
                        Process.DefaultDiscountForFlatRates,
                        Process.BillingType);
                }
                else
                {
                    window = new ProcessSupplyArticleMassDisposalHandler(_dataCollection,
                        Process.ProcessType,
                        Process.ProcessVariation,
                        Process.TargetWarehouse,
                        person,
                        articleTypes,
                        workingDays,
                        0,
                        Process.CostCenter,
                        Process.CounterCostCenter, 
                        Process.SourceWarehouse,
                        subGroup);
                }

                ((Window)window).Owner = this;
                ((Window)window).ShowDialog();

                // ShowDialog blocks until the mass-disposal window closes; if it was not saved,
                // Save returns false and this dialog stays open.
                if (window.Saved)
                {
                    Positions = window.Positions;

                    // The check boxes are phrased as the opposite of the position properties, so
                    // each value is inverted: checking the hide-prices box sets ShowPrices to
                    // false, and checking the charge box sets IsCharged to false.
                    foreach (var position in Positions)
                    {
                        position.IsCharged = !CheckBoxCharge.IsChecked;
                        position.ShowOnPacklist = !CheckBoxHideOnPacklist.IsChecked;
                        position.ShowPrices = !CheckBoxHidePrices.IsChecked;

                        // The optional and ignore-for-dispo flags are applied only to positions
                        // without articles; positions with articles keep the values set by the
                        // mass-disposal window.
                        if ((position.Articles == null) || (position.Articles.Count == 0))
                        {
                            position.OptionalPosition = CheckBoxOptionalPosition.IsChecked;
                            position.IgnoreForDispo = CheckBoxIgnoreForDispo.IsChecked;
                        }
                    }

                    returnValue = true;
                }
            }
            else
            {
                // On invalid input the collected messages are shown in a popup and Save returns
                // false without opening any other window.
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false, width: 0, height: 0);
            }

            return returnValue;

        }

        /// <summary>
        /// Reads the current state, so one handler covers both directions: checking forces
        /// ignore-for-dispo on and locks it, unchecking unlocks it but leaves it checked.
        /// </summary>
        private void CheckBoxOptionalPosition_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CheckBoxOptionalPosition.IsChecked)
                {
                    CheckBoxIgnoreForDispo.IsChecked = true;
                    CheckBoxIgnoreForDispo.IsEnabled = false;
                }
                else
                {
                    CheckBoxIgnoreForDispo.IsEnabled = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saved is set before Close so that Window_Closing sees the dialog as saved and
                // does not ask again.
                if (Save())
                {
                    Saved = true;
                    Close();
                }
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
                // Closing this way leaves Saved false, so Window_Closing may still ask whether to
                // save.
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
                // Ends any splash screen still shown and brings this dialog to the front once it
                // has loaded.
                SplashScreenFactory.StopSplashScreen();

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
                // Hands focus back to the owning window, if one was set, after this dialog closes.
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

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // Asks only when the current user's setting requests it and nothing has been saved
                // yet. Yes runs Save and cancels the close if Save fails, No closes without
                // saving, and Cancel keeps the dialog open.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!Saved)
                    {
                        var answer = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                        if (answer == MessageBoxResult.Yes)
                        {
                            // Save can open the modal mass-disposal window from inside this
                            // closing handler, and a failed validation popup also keeps the dialog
                            // open.
                            var returnValue = Save();

                            if (returnValue)
                            {
                                Saved = true;
                            }
                            else
                            {
                                e.Cancel = true;
                            }
                        }
                        else if (answer == MessageBoxResult.Cancel)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
