/*
 * Shows, edits and validates the default generic number chosen for each target type on the
 * settings tab. RenderFormGenericNumbers loads the assignments that have no client and selects the
 * matching generic number in each target type's combo box. It then passes the same list to the
 * process assignments control. ButtonEditGenericNumber_Click uses the clicked button's Uid to find
 * the matching combo box and opens an edit dialog for its selected number.
 * ValidateGenericNumberSettings later requires every one of the twenty combo boxes to have a
 * selection and the process assignments control to report valid.
 */
using System;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;

namespace CyraRex.Handler
{
    public partial class SettingsHandler
    {
        #region Tab GenericNumbers

        /// <summary>
        /// Fills the tab's combo boxes from the shared _dataCollection; the settings argument is
        /// not read here. Each target type is looked up once for the null check and once more for
        /// the assignment, so both lookups must return the same item for the selection to be
        /// consistent.
        /// </summary>
        private void RenderFormGenericNumbers(Settings settings)
        {
            // Only assignments whose Client is null are kept, so client-specific assignments never
            // decide these defaults. The same filtered list is reused for every lookup below and
            // for the process assignments control.
            var gnaList = _dataCollection.GenericNumberAssignments.Where(gna => gna.Client == null).ToList();
            // When no assignment exists for a target type, GetGenericNumber returns null, the
            // branch is skipped and the combo box keeps whatever selection it already had instead
            // of being cleared. The same pattern repeats for every target type down to
            // ArticleLocationProtocol.
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.RentalArticle) != null)
                ComboBoxGenericNumberRentalArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.RentalArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.SellingArticle) != null)
                ComboBoxGenericNumberSellingArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.SellingArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CrewArticle) != null)
                ComboBoxGenericNumberCrewArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CrewArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportArticle) != null)
                ComboBoxGenericNumberTransportArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.ConsumableArticle) != null)
                ComboBoxGenericNumberConsumableArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.ConsumableArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.InventoryArticle) != null)
                ComboBoxGenericNumberInventoryArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.InventoryArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.ServiceArticle) != null)
                ComboBoxGenericNumberServiceArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.ServiceArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.StocklessArticle) != null)
                ComboBoxGenericNumberStocklessArticle.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.StocklessArticle);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CustomerNumber) != null)
                ComboBoxGenericNumberCustomerNumber.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CustomerNumber);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.SupplierNumber) != null)
                ComboBoxGenericNumberSupplierNumber.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.SupplierNumber);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.EmployeeNumber) != null)
                ComboBoxGenericNumberEmployeeNumber.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.EmployeeNumber);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.DebtorNumber) != null)
                ComboBoxGenericNumberDebtorNumber.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.DebtorNumber);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CreditorNumber) != null)
                ComboBoxGenericNumberCreditorNumber.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CreditorNumber);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.Project) != null)
                ComboBoxGenericNumberProject.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.Project);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.DeviceCheckProtocol) != null)
                ComboBoxGenericNumberDeviceCheckProtocol.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.DeviceCheckProtocol);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportProcess) != null)
                ComboBoxGenericNumberTransportProcess.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportProcess);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportShipment) != null)
                ComboBoxGenericNumberTransportShipment.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportShipment);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportPackage) != null)
                ComboBoxGenericNumberTransportPackage.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.TransportPackage);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CashBook) != null)
                ComboBoxGenericNumberCashBook.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.CashBook);
            if (gnaList != null && GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.ArticleLocationProtocol) != null)
                ComboBoxGenericNumberArticleLocationProtocol.SelectedItem = GenericNumberAssignment.GetGenericNumber(gnaList, GenericNumberTargetType.ArticleLocationProtocol);

            // Runs after all combo boxes are set and receives the same client-less list, so both
            // parts of the tab work from one snapshot of the assignments.
            GenericNumberProcessAssignmentsUserControl.AugmentForm(gnaList);
        }

        /// <summary>
        /// Shared click handler for all edit buttons on the tab: each button's Uid must equal the
        /// string form of its target type's NumericValue, because that string comparison is the
        /// only way the handler tells the buttons apart. Adding a new target type therefore needs a
        /// button with the matching Uid, a new branch here, a line in RenderFormGenericNumbers and
        /// a check in ValidateGenericNumberSettings.
        /// </summary>
        private void ButtonEditGenericNumber_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // Remains null when no branch matches, which is how the code below tells that
                // there is nothing to edit.
                GenericNumberHandler genericNumberHandler = null;
                // Each branch requires both a matching Uid and a non-null selection. For example,
                // a click on the RentalArticle button while its combo box is empty fails this
                // test, and no later branch matches that Uid either, so no dialog opens. The cast
                // throws if the sender is not a Button, and the catch below logs that error.
                if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.RentalArticle.NumericValue.ToString() && ComboBoxGenericNumberRentalArticle.SelectedItem != null)
                {
                    // The selected item is cast to GenericNumber, so the combo box must hold
                    // GenericNumber items or the cast throws and the click ends in the log.
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberRentalArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.SellingArticle.NumericValue.ToString() && ComboBoxGenericNumberSellingArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberSellingArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.CrewArticle.NumericValue.ToString() && ComboBoxGenericNumberCrewArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberCrewArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.TransportArticle.NumericValue.ToString() && ComboBoxGenericNumberTransportArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberTransportArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.ConsumableArticle.NumericValue.ToString() && ComboBoxGenericNumberConsumableArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberConsumableArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.InventoryArticle.NumericValue.ToString() && ComboBoxGenericNumberInventoryArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberInventoryArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.StocklessArticle.NumericValue.ToString() && ComboBoxGenericNumberStocklessArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberStocklessArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.ServiceArticle.NumericValue.ToString() && ComboBoxGenericNumberServiceArticle.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberServiceArticle.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.CustomerNumber.NumericValue.ToString() && ComboBoxGenericNumberCustomerNumber.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberCustomerNumber.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.SupplierNumber.NumericValue.ToString() && ComboBoxGenericNumberSupplierNumber.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberSupplierNumber.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.EmployeeNumber.NumericValue.ToString() && ComboBoxGenericNumberEmployeeNumber.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberEmployeeNumber.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.DebtorNumber.NumericValue.ToString() && ComboBoxGenericNumberDebtorNumber.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberDebtorNumber.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.CreditorNumber.NumericValue.ToString() && ComboBoxGenericNumberCreditorNumber.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberCreditorNumber.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.Project.NumericValue.ToString() && ComboBoxGenericNumberProject.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberProject.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.DeviceCheckProtocol.NumericValue.ToString() && ComboBoxGenericNumberDeviceCheckProtocol.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberDeviceCheckProtocol.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.TransportProcess.NumericValue.ToString() && ComboBoxGenericNumberTransportProcess.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberTransportProcess.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.TransportShipment.NumericValue.ToString() && ComboBoxGenericNumberTransportShipment.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberTransportShipment.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.TransportPackage.NumericValue.ToString() && ComboBoxGenericNumberTransportPackage.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberTransportPackage.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.CashBook.NumericValue.ToString() && ComboBoxGenericNumberCashBook.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberCashBook.SelectedItem);
                }
                else if (((System.Windows.Controls.Button)sender).Uid == GenericNumberTargetType.ArticleLocationProtocol.NumericValue.ToString() && ComboBoxGenericNumberArticleLocationProtocol.SelectedItem != null)
                {
                    genericNumberHandler = new GenericNumberHandler(_dataCollection, (GenericNumber)ComboBoxGenericNumberArticleLocationProtocol.SelectedItem);
                }
                // Null here means the Uid matched no target type or the matching combo box had no
                // selection, and the click is silently ignored.
                if (genericNumberHandler != null)
                {
                    // The settings handler is made the owner of the edit dialog before it is
                    // shown.
                    genericNumberHandler.Owner = this;
                    // ShowDialog blocks until the dialog closes, so Saved is only read after the
                    // user has finished editing.
                    genericNumberHandler.ShowDialog();
                    // Storage is requested only when the dialog reports Saved. If it was closed
                    // any other way, StoringProcessor is not called.
                    if (genericNumberHandler.Saved)
                    {
                        // The handler's GenericNumber property is stored, not the combo box item
                        // itself, so whatever object the dialog exposes is what gets persisted.
                        StoringProcessor.HandleStorable(genericNumberHandler.GenericNumber);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the cast, the dialog or the storing step is logged and not
                // rethrown, so the settings window stays usable after an error.
                ex.Log();
            }
        }

        /// <summary>
        /// Returns true only when all twenty generic-number combo boxes have a selection and the
        /// process assignments control reports valid. On failure it appends a translated message to
        /// errorMessage, which is passed by ref so several validators can build up one message.
        /// </summary>
        private bool ValidateGenericNumberSettings(ref string errorMessage)
        {
            // Starts as true and only the chain below can set it to false.
            var result = true;
            // Collects this validator's text before it is added to the caller's message.
            var errorMessageStringBuilder = new System.Text.StringBuilder();
            // The else-if chain stops at the first empty combo box. Once any selection is missing,
            // later combo boxes and IsValid are not checked. For example, if CrewArticle is empty,
            // IsValid on the process assignments control is never called.
            if (ComboBoxGenericNumberRentalArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberSellingArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberCrewArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberTransportArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberConsumableArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberInventoryArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberServiceArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberStocklessArticle.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberCustomerNumber.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberSupplierNumber.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberEmployeeNumber.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberDebtorNumber.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberCreditorNumber.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberProject.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberDeviceCheckProtocol.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberTransportProcess.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberTransportShipment.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberTransportPackage.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberCashBook.SelectedItem == null)
                result = false;
            else if (ComboBoxGenericNumberArticleLocationProtocol.SelectedItem == null)
                result = false;
            else if (!GenericNumberProcessAssignmentsUserControl.IsValid())
                result = false;
            // Every failure produces the same translated message, so it does not say which combo
            // box or which process assignment failed.
            if (result == false)
            {
                // The text is looked up by key in the configuration's translation collection, and
                // AppendLine adds a line break after it so a message appended later starts on its
                // own line.
                errorMessageStringBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidGenericNumber"));
                // The builder's text is added after any earlier errors in errorMessage. If
                // errorMessage arrives null, C# string concatenation treats it as empty, so the
                // result is just this validator's line.
                errorMessage = errorMessage = errorMessage + errorMessageStringBuilder;
            }
            // The caller must check this result as well as errorMessage, because errorMessage may
            // already hold text from other validators even when this returns true.
            return result;
        }
        #endregion
    }
}
