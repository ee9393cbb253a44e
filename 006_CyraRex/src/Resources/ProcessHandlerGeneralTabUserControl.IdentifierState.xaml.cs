/*
 * Sets whether the identifier text box can be edited and the process-number image used, based on
 * read-only mode, the user's right to change process identifiers, and the process variation. A
 * final check can re-enable the image when the identifier is blank.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        private void SetTextBoxIdentifierAndImageGetProcessNumberState()
        {
            if (!IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                    _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process,
                    "CHANGEPROCESSIDENTIFIER"))
            {
                // A null process counts as editable. Invoices, ReLi, delivery notes and incoming
                // invoices keep their identifier locked even for permitted users.
                if (_process == null || (_process.ProcessVariation != ProcessVariation.Invoice
                                         && _process.ProcessVariation != ProcessVariation.ReLi
                                         && _process.ProcessVariation != ProcessVariation.DeliveryNote
                                         && _process.ProcessVariation != ProcessVariation.IncomingInvoice))
                {
                    TextBoxIdentifier.IsReadOnly    = false;
                    ImageGetProcessNumber.IsEnabled = true;
                }
                else
                {
                    TextBoxIdentifier.IsReadOnly    = true;
                    ImageGetProcessNumber.IsEnabled = false;
                }
            }
            else
            {
                // Read-only mode or a missing right locks both controls.
                TextBoxIdentifier.IsReadOnly    = true;
                ImageGetProcessNumber.IsEnabled = false;
            }

            // This runs after both branches, so it overrides any lock. For example, a read-only
            // invoice with blank text gets an enabled image while the text box stays read-only.
            if (string.IsNullOrEmpty(TextBoxIdentifier.Text))
            {
                ImageGetProcessNumber.IsEnabled = true;
            }
        }
    }
}
