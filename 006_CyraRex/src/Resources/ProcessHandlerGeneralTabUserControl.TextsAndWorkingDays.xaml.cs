/*
 * Event handlers of the process general tab, each opening a modal dialog owned by `_owner` over
 * the shared `_dataCollection` and acting only when the dialog reports `Saved`. New cost centers
 * and cash books are followed by rebuilding the affected combo boxes. Chosen, new or edited pre-
 * and post-texts are stored as clones keyed to the process. Reserving a process number, writing
 * the payment discount back to the customer, and handling working-day and day-factor changes from
 * the child control are also handled here. Working-day changes update positions, recalculate
 * dates, raise this control's own events and may open the collision tab.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using TextBlock = IxriNo.DataWarehouse.Models.Storable.TextBlock;

namespace CyraRex.Resources
{
    public partial class ProcessHandlerGeneralTabUserControl : UserControl, IComponentConnector
    {
        /// <summary>
        /// Creates a cost center from the cost-center combo's icon. Both cost-center combos are
        /// rebuilt, because each lists the same set: only cost centers whose Warehouse is null,
        /// sorted by Number. Only the cost-center combo selects the new entry.
        /// </summary>
        private void ImageNewCostCenter_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                CostCenterHandler handler = new CostCenterHandler(this._dataCollection)
                {
                    Owner = this._owner
                };
                handler.ShowDialog();
                if (!handler.Saved)
                    return;
                // The counter combo's selection is captured before its list is rebuilt and
                // re-applied afterwards, so creating a cost center here does not change that
                // combo's choice.
                object selectedItem1 = this.ComboBoxCounterCostCenter.SelectedItem;
                this.AddItemsForComboBox(this.ComboBoxCounterCostCenter, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
                this.ComboBoxCounterCostCenter.SelectedItem = selectedItem1;
                this.AddItemsForComboBox(this.ComboBoxCostCenter, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
                // The new cost center is selected only if the rebuilt list contains it. A cost
                // center saved with a Warehouse is filtered out above, so nothing is selected for
                // it.
                if (!this.ComboBoxCostCenter.Items.Contains(handler.CurrentStorable))
                    return;
                this.ComboBoxCostCenter.SelectedItem = handler.CurrentStorable;
            }
            catch (Exception ex)
            {
                // Errors are logged without an owner window and not rethrown, so a failing dialog
                // leaves the tab usable.
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Same steps as the cost-center icon with the two combos swapped: the cost-center combo
        /// keeps its selection and the counter combo selects the new entry.
        /// </summary>
        private void ImageNewCounterCostCenter_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                CostCenterHandler handler = new CostCenterHandler(this._dataCollection)
                {
                    Owner = this._owner
                };
                handler.ShowDialog();
                if (!handler.Saved)
                    return;
                object selectedItem1 = this.ComboBoxCostCenter.SelectedItem;
                this.AddItemsForComboBox(this.ComboBoxCostCenter, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
                this.ComboBoxCostCenter.SelectedItem = selectedItem1;
                this.AddItemsForComboBox(this.ComboBoxCounterCostCenter, this._dataCollection.CostCenters.Where<CostCenter>(c => c.Warehouse == null).OrderBy<CostCenter, string>(c => c.Number).ToList<CostCenter>(), true);
                if (!this.ComboBoxCounterCostCenter.Items.Contains(handler.CurrentStorable))
                    return;
                this.ComboBoxCounterCostCenter.SelectedItem = handler.CurrentStorable;
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Creates a cash book, then reloads the cash-book combo sorted by Name and selects the new
        /// book when it appears in the list.
        /// </summary>
        private void ImageNewCashBook_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                CashBookHandler cashBookHandler = new CashBookHandler(this._dataCollection, ProcessHandlerManager.Instance, TabManager.GetInstantiatedTabManager())
                {
                    Owner = this._owner
                };
                cashBookHandler.ShowDialog();
                if (!cashBookHandler.Saved)
                    return;
                this.AddItemsForComboBox(this.ComboBoxCashBook, this._dataCollection.CashBooks.OrderBy<CashBook, string>(o => o.Name).ToList<CashBook>(), true);
                if (!this.ComboBoxCashBook.Items.Contains(cashBookHandler.CurrentStorable))
                    return;
                this.ComboBoxCashBook.SelectedItem = cashBookHandler.CurrentStorable;
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Lets the user pick an existing text block for the current client. The pick is cloned by
        /// `SetPretext`, not used directly.
        /// </summary>
        private void ImageChoosePreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockChooseHandler handler = new TextBlockChooseHandler(this._dataCollection, this.CurrentClient)
                {
                    Owner = this._owner
                };
                handler.ShowDialog();
                if (!handler.Saved)
                    return;
                this.SetPretext(handler.Current);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// The splash screen is shown before the try block so the finally block always stops it,
        /// even when reserving fails.
        /// </summary>
        private void ImageGetProcessNumber_Executed(object sender, RoutedEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.ProcessingData, null, null, null, null, false);
            SplashScreenFactory.SetCurrentStateInfo(this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageGetNumber"));
            try
            {
                ProcessHandler ancestor = this.FindAncestor<ProcessHandler>();
                // Inside a ProcessHandler window the number comes from saving the whole process.
                // Used on its own, the control reserves a number itself.
                if (ancestor != null)
                {
                    ancestor.Save();
                }
                else
                {
                    // The number rule is looked up from the selected client, the process type and
                    // the selected variation.
                    this._genericNumber = GenericNumberAssignment.GetGenericNumber(this._dataCollection.GenericNumberAssignments, this.ComboBoxClient.SelectedItem as Client, this._processType, this.ProcessVariationComboBox.SelectedItem as ProcessVariation);
                    this.TextBoxIdentifier.Text = this._genericNumber.ReserveNumber(null, 0);
                    // Client and variation are locked after reserving, because the reserved number
                    // came from the rule for exactly this combination.
                    this.ProcessVariationComboBox.IsEnabled = false;
                    this.ComboBoxClient.IsEnabled = false;
                    this.SetTextBoxIdentifierAndImageGetProcessNumberState();
                }
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false, null);
            }
        }
        /// <summary>
        /// `_person` must be a ProcessPersonCopy here. Otherwise the `as` cast yields null and
        /// reading SourceHashcode throws, and this handler has no try block. The stored person is
        /// fetched by that hashcode and passed by ref, so SaveToPerson can replace the reference.
        /// </summary>
        private void ButtonSaveDiscountToCustomerDataClick_Executed(object sender, RoutedEventArgs e)
        {
            IxriNo.DataWarehouse.Models.Storable.Person person = this._dataCollection.GetPerson((this._person as ProcessPersonCopy).SourceHashcode, true);
            this.CustomerPaymentDiscountUserControl.SaveToPerson(ref person, this.Process.ProcessType);
        }
        /// <summary>
        /// Ignores null. Otherwise it stores a clone, so later edits never touch the chosen source
        /// block. With a process present, the clone's Hashcode becomes the process Hashcode plus
        /// "PreText"; for example "A1" gives "A1PreText".
        /// </summary>
        private void SetPretext(TextBlock textBlock)
        {
            if (textBlock == null)
                return;
            TextBlock instance = new TextBlock();
            textBlock.Clone(ref instance);
            this._preText = instance;
            if (this._process != null)
                this._preText.Hashcode = this._process.Hashcode + "PreText";
            this.TextBoxPreText.IsEnabled = true;
            // The text box shows the text after GetClearedText, while `_preText` keeps the full
            // text.
            this.TextBoxPreText.Text = this.GetClearedText(instance.Text);
            // Translations are copied from the source block onto the clone as a separate last
            // step.
            textBlock.CopyTranslations(this._preText);
        }
        /// <summary>
        /// Opens an empty text-block editor seeded with the customer's salutation string. The
        /// Hashcode is preset so the new block already carries the process key before saving.
        /// </summary>
        private void ImageNewPreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                string salutationNameString = this.ProcessHandlerCustomerPersonUserControl.GetSalutationNameString();
                TextBlockHandler textBlockHandler = new TextBlockHandler(this._dataCollection, salutationNameString, false, true)
                {
                    Exportable = this._process
                };
                if (this._process != null)
                    textBlockHandler.TextBlock.Hashcode = this._process.Hashcode + "PreText";
                textBlockHandler.Owner = this._owner;
                textBlockHandler.ShowDialog();
                if (!textBlockHandler.Saved)
                    return;
                this.SetPretext(textBlockHandler.TextBlock);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Does nothing while no pre-text exists. The saved result goes through SetPretext again,
        /// so it is re-cloned and re-keyed.
        /// </summary>
        private void ImageEditPreText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._preText == null)
                    return;
                TextBlockHandler textBlockHandler = new TextBlockHandler(this._dataCollection, this._preText, false, true)
                {
                    Exportable = this._process
                };
                textBlockHandler.Owner = this._owner;
                textBlockHandler.ShowDialog();
                if (!textBlockHandler.Saved)
                    return;
                this.SetPretext(textBlockHandler.TextBlock);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Post-text counterpart of choosing a pre-text; the pick is cloned by SetPosttext.
        /// </summary>
        private void ImageChoosePostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockChooseHandler handler = new TextBlockChooseHandler(this._dataCollection, this.CurrentClient)
                {
                    Owner = this._owner
                };
                handler.ShowDialog();
                if (!handler.Saved)
                    return;
                this.SetPosttext(handler.Current);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Same steps as SetPretext for the post-text, with the key suffix "PostText".
        /// </summary>
        private void SetPosttext(TextBlock textBlock)
        {
            if (textBlock == null)
                return;
            TextBlock instance = new TextBlock();
            textBlock.Clone(ref instance);
            this._postText = instance;
            if (this._process != null)
                this._postText.Hashcode = this._process.Hashcode + "PostText";
            this.TextBoxPostText.IsEnabled = true;
            this.TextBoxPostText.Text = this.GetClearedText(instance.Text);
            textBlock.CopyTranslations(this._postText);
        }
        /// <summary>
        /// Unlike the new pre-text editor, no salutation string is passed here.
        /// </summary>
        private void ImageNewPostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBlockHandler textBlockHandler = new TextBlockHandler(this._dataCollection, false, true)
                {
                    Exportable = this._process
                };
                if (this._process != null)
                    textBlockHandler.TextBlock.Hashcode = this._process.Hashcode + "PostText";
                textBlockHandler.Owner = this._owner;
                textBlockHandler.ShowDialog();
                if (!textBlockHandler.Saved)
                    return;
                this.SetPosttext(textBlockHandler.TextBlock);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Does nothing while no post-text exists. Otherwise it edits the stored clone and stores
        /// the saved result through SetPosttext.
        /// </summary>
        private void ImageEditPostText_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._postText == null)
                    return;
                TextBlockHandler textBlockHandler = new TextBlockHandler(this._dataCollection, this._postText, false, true)
                {
                    Exportable = this._process
                };
                textBlockHandler.Owner = this._owner;
                textBlockHandler.ShowDialog();
                if (!textBlockHandler.Saved)
                    return;
                this.SetPosttext(textBlockHandler.TextBlock);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Applies a new working-day list from the child control. Position sub groups and positions
        /// are updated with both the old `_workingDays` and the new list. Reminder, expected
        /// invoice and delivery dates are then recalculated and listeners are notified.
        /// </summary>
        public void ProcessWorkingDaysUserControl_OnWorkingDaysChanged(
          object sender,
          List<WorkingDay> newWorkingDays)
        {
            try
            {
                // The variation is read once up front for the collision check at the end.
                ProcessVariation processVariation = this.ProcessVariationComboBox.SelectedItem as ProcessVariation;
                ProcessUIController.ChangePositionSubGroupWorkingDays(this._owner, this._dataCollection, this.Process, this.PositionSubGroups, this._workingDays, newWorkingDays);
                bool positionsChanged = ProcessUIController.ChangePositionWorkingDays(this._owner, this._dataCollection, this.Process, this.Positions, this._workingDays, newWorkingDays);
                // Replaced only after both controller calls, because they need the previous list
                // to compare against.
                this._workingDays = newWorkingDays;
                // The date calculations run after the field update so they use the new working
                // days.
                this.CalculateReminderDate();
                this.CalculateExpectedInvoiceDate();
                this.CalculateDeliveryDate();
                // The delegate is copied to a local so a listener unsubscribing between the null
                // check and the call cannot cause a null call.
                var workingDaysChanged = this.WorkingDaysChanged;
                if (workingDaysChanged != null)
                    workingDaysChanged(sender, newWorkingDays);
                // Day factor type and overwritten factor are re-read from the child control,
                // keeping the cached values in step after the change.
                this._dayFactorType = this.ProcessWorkingDaysUserControl.ComboBoxDayFactorType.SelectedItem as PositionDayFactorType;
                this._overwrittenDayFactor = this.ProcessWorkingDaysUserControl.NumericUpDownFactor.Value;
                // Opens the collision tab only when all four hold: positions changed, automatic
                // collision calculation is enabled for this variation (Confirmation or Offer), the
                // process type is rental, installation or manufacturing, and the popup returns
                // true. `&&` binds tighter than `||`, so each setting pairs with its own
                // variation.
                if (positionsChanged && (this._dataCollection.IxriNoSettings.AutomateCalculateCollisionsConfirmation && processVariation == ProcessVariation.Confirmation || this._dataCollection.IxriNoSettings.AutomateCalculateCollisionsOffer && processVariation == ProcessVariation.Offer) && this._processType.In<ProcessType>(ProcessType.RentalProcess, ProcessType.InstallationProcess, ProcessType.ManufacturingProcess) && PopupControls.OpenCollisionTab(this._owner, this._dataCollection))
                    this.OpenCollisionTab(null, null);
            }
            catch (Exception ex)
            {
                ex.Log((Window)null);
            }
        }
        /// <summary>
        /// Caches the overwritten day factor and re-raises it with this control as sender, not the
        /// child control.
        /// </summary>
        private void ProcessWorkingDaysUserControl_OnDayFactorChanged(
          object sender,
          decimal e)
        {
            this._overwrittenDayFactor = e;
            EventHandler<decimal> factorChanged = this.OverwrittenDayFactorChanged;
            if (factorChanged == null)
                return;
            factorChanged(this, e);
        }
        /// <summary>
        /// Caches the chosen day factor type and re-raises it with this control as sender.
        /// </summary>
        private void ProcessWorkingDaysUserControl_OnDayFactorTypeChanged(
          object sender,
          PositionDayFactorType e)
        {
            this._dayFactorType = e;
            EventHandler<PositionDayFactorType> dayFactorTypeChanged = this.DayFactorTypeChanged;
            if (dayFactorTypeChanged == null)
                return;
            dayFactorTypeChanged(this, e);
        }
    }
}
