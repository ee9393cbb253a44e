/*
 * Writes the client-independent generic-number choices from the settings page back into stored
 * assignments, and wires the button that restores default export validation properties.
 * SaveGenericNumberSettings walks the shared assignments, sets each one's number from the combo
 * box that matches its target type, and passes each assignment to StoringProcessor. After that
 * loop it saves the process-assignment user control. InitializeExportValidationSettings links a
 * routed command to its handler and then to the button that raises it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse.Models;

namespace CyraRex.Handler
{
    public partial class SettingsHandler
    {
        #region GenericNumber
        /// <summary>
        /// Only the shared defaults are written here, and every one of them is persisted again on
        /// each save, whether its selection changed or not.
        /// </summary>
        private void SaveGenericNumberSettings(Settings settings)
        {
            // A null Client marks an assignment that is not tied to a client, so assignments that
            // belong to a client keep their stored numbers.
            foreach (var assignment in _dataCollection.GenericNumberAssignments.Where(a => a.Client == null))
            {
                // Each target type has its own combo box. The checks are separate ifs, so an
                // assignment whose type matches none of them keeps its old number but is still
                // stored below. The as cast gives null when nothing is selected or the item is not
                // a GenericNumber, and that null then clears the assignment's number.
                if (assignment.TargetType == GenericNumberTargetType.RentalArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberRentalArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.SellingArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberSellingArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.CrewArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberCrewArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.TransportArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberTransportArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.ConsumableArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberConsumableArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.InventoryArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberInventoryArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.ServiceArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberServiceArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.StocklessArticle)
                    assignment.GenericNumber = ComboBoxGenericNumberStocklessArticle.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.CustomerNumber)
                    assignment.GenericNumber = ComboBoxGenericNumberCustomerNumber.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.SupplierNumber)
                    assignment.GenericNumber = ComboBoxGenericNumberSupplierNumber.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.EmployeeNumber)
                    assignment.GenericNumber = ComboBoxGenericNumberEmployeeNumber.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.DebtorNumber)
                    assignment.GenericNumber = ComboBoxGenericNumberDebtorNumber.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.CreditorNumber)
                    assignment.GenericNumber = ComboBoxGenericNumberCreditorNumber.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.Project)
                    assignment.GenericNumber = ComboBoxGenericNumberProject.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.DeviceCheckProtocol)
                    assignment.GenericNumber = ComboBoxGenericNumberDeviceCheckProtocol.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.TransportProcess)
                    assignment.GenericNumber = ComboBoxGenericNumberTransportProcess.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.TransportShipment)
                    assignment.GenericNumber = ComboBoxGenericNumberTransportShipment.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.TransportPackage)
                    assignment.GenericNumber = ComboBoxGenericNumberTransportPackage.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.CashBook)
                    assignment.GenericNumber = ComboBoxGenericNumberCashBook.SelectedItem as GenericNumber;
                if (assignment.TargetType == GenericNumberTargetType.ArticleLocationProtocol)
                    assignment.GenericNumber = ComboBoxGenericNumberArticleLocationProtocol.SelectedItem as GenericNumber;

                // Each assignment is stored inside the loop, right after its number is set, so it
                // is passed on even when its value is unchanged.
                StoringProcessor.HandleStorable(assignment);
            }
            // This runs once, after all shared assignments are handled, even when the filtered
            // collection is empty.
            GenericNumberProcessAssignmentsUserControl.Save();
        }
        #endregion

        #region ExportValidation
        private void InitializeExportValidationSettings()
        {
            // The binding pairs the routed command with the handler that runs when the command
            // executes.
            var bindingDefaultExportValidationProperties = new CommandBinding(CommandDefaultExportValidationProperties, ButtonDefaultExportValidationPropertiesExecuted);
            // Adding the binding to this control's CommandBindings is what lets a command raised
            // by a child element be handled here.
            CommandBindings.Add(bindingDefaultExportValidationProperties);
            // Clicking the button raises the command, and it reaches the binding added just above
            // because the button is inside this control.
            ButtonDefaultExportValidationProperties.Command = CommandDefaultExportValidationProperties;
        }
        #endregion
    }
}
