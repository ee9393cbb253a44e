/*
 * Connects the general tab's input controls to their change handlers and tests whether another
 * process clashes with the identifier being edited. The wiring method subscribes handlers for the
 * client, variation, name, dates, lookup combo boxes, PDF import button and the working-days
 * control. The clash test compares identifiers and generic numbers of a given process against the
 * current one.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Webservice;
using CyraRex;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Process = IxriNo.DataWarehouse.Models.Storable.Process;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {

        /// <summary>
        /// Each call adds one more subscription per event, because C# += does not check for
        /// existing handlers, so calling it twice would make every handler run twice per change.
        /// </summary>
        private void AttachControlEventHandlers()
        {
            ComboBoxClient.SelectionChanged += ComboBoxClient_SelectionChanged;
            ProcessVariationComboBox.SelectionChanged += ProcessVariationComboBox_SelectionChanged;
            TextBoxName.TextChanged += TextBoxName_TextChanged_1;
            DatePickerDate.SelectedDateChanged += DatePickerDate_SelectedDateChanged;
            ComboBoxProjectManager.SelectionChanged += ComboBoxProjectManager_SelectionChanged;
            ComboBoxPriceGroup.SelectionChanged += ComboBoxPriceGroup_SelectionChanged_1;
            ComboBoxTax.SelectionChanged += ComboBoxTax_SelectionChanged_1;
            ComboBoxPayment.SelectionChanged += ComboBoxPayment_SelectionChanged;
            ComboBoxCostCenter.SelectionChanged += ComboBoxCostCenter_SelectionChanged;
            ComboBoxCounterCostCenter.SelectionChanged += ComboBoxCounterCostCenter_SelectionChanged;
            ComboBoxCashBook.SelectionChanged += ComboBoxCashBook_SelectionChanged;
            ComboBoxNetGross.SelectionChanged += ComboBoxNetGross_SelectionChanged;
            ComboBoxCurrency.SelectionChanged += ComboBoxCurrency_SelectionChanged_1;
            ComboBoxOfferValidity.SelectionChanged += ComboBoxOfferValidity_SelectionChanged;
            ComboBoxSourceWarehouse.SelectionChanged += ComboBoxSourceWarehouse_SelectionChanged;
            ComboBoxProductionType.SelectionChanged += ComboBoxProductionType_SelectionChanged;
            ButtonImportPdfa.Click += ButtonImportPdfa_Click;
            DatePickerReceiptDate.SelectedDateChanged += DatePickerReceiptDate_SelectedDateChanged;
            // These three events are raised by the nested working-days control rather than by a
            // standard WPF control, so changes to working days and day factors reach this tab only
            // through them.
            ProcessWorkingDaysUserControl.OnWorkingDaysChanged += ProcessWorkingDaysUserControl_OnWorkingDaysChanged;
            ProcessWorkingDaysUserControl.OnDayFactorTypeChanged += ProcessWorkingDaysUserControl_OnDayFactorTypeChanged;
            ProcessWorkingDaysUserControl.OnDayFactorChanged += ProcessWorkingDaysUserControl_OnDayFactorChanged;
        }

        /// <summary>
        /// True only when p is a different process (hash codes differ) with the identifier typed in
        /// TextBoxIdentifier, and its generic number from its own client, type and variation equals
        /// the number from the on-screen client and variation with the current process type.
        /// </summary>
        private bool IsOtherProcessWithSameIdentifier(Process p) => p.Hashcode != _process.Hashcode &&
                                       p.Identifier == TextBoxIdentifier.Text &&
                                       GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, p.Client, p.ProcessType, p.ProcessVariation) ==
                                       GenericNumberAssignment.GetGenericNumber(_dataCollection.GenericNumberAssignments, ComboBoxClient.SelectedItem as Client, _process.ProcessType, ProcessVariationComboBox.SelectedItem as ProcessVariation);
    }
}
