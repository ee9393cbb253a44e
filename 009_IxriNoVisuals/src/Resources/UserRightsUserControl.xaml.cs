/*
 * Edits the permissions of a person or a person group in two string bit masks. It shows one grid
 * row per right container and one checkbox column per single right, plus a tab of process-type
 * checkboxes for a person. Initialize builds the columns and fills the grid by converting the
 * containers with the stored masks. AugmentForm loads the masks and process-type flags of a
 * person, or only the masks of a group. Save rebuilds both masks from the rows the user edited and
 * writes them back, returning whether they changed. _userRightContainers is both the grid's item
 * source and the input to Save, so Initialize must run before either Save overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    public partial class UserRightsUserControl : UserControl
    {
        /// <summary>
        /// Kept from Initialize so that TranslateProcessRights and the tab headers can look up
        /// text; it is null until Initialize has run.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Taken from the data collection in Initialize and used only for the column header
        /// translations.
        /// </summary>
        private Configuration _configuration;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Grid rows. Standard-mask containers come first and additional-mask containers after
        /// them. The grid binds to this same list instance, so checkbox edits land on the objects
        /// that Save later reads to rebuild the masks.
        /// </summary>
        private List<UserRightContainer> _userRightContainers;
        /// <summary>
        /// Set whenever a right checkbox changes on a row with a property-change listener; this
        /// class does not reset it.
        /// </summary>
        private bool _restartRequired;

        /// <summary>
        /// Read only while Initialize creates the columns, so changing it afterwards has no effect
        /// on columns already built.
        /// </summary>
        public bool IsReadOnly { get; set; }
        /// <summary>
        /// Mask for containers whose UseAdditionalRights is false. It is read by
        /// SetDataGridRightsItemsSource, so it must hold the intended value before Initialize, or
        /// before a person AugmentForm call, fills the grid.
        /// </summary>
        public string RightsBitMask { get; set; }
        /// <summary>
        /// Mask for containers whose UseAdditionalRights is true, applied the same way as
        /// RightsBitMask but to the other half of the rows.
        /// </summary>
        public string AdditionalRightsBitMask { get; set; }

        public UserRightsUserControl()
        {
            // Loads the XAML, which creates the named grid, tabs, labels and checkboxes used by
            // every other method here.
            InitializeComponent();
        }

        /// <summary>
        /// Sets up the grid and translations. The grid gets one name column, one container checkbox
        /// column and one checkbox column per right, bound by property path. The rows are then
        /// filled from the given containers and the two mask properties. The owner and editMode
        /// arguments take no part in the work done here. IsReadOnly, RightsBitMask and
        /// AdditionalRightsBitMask must already be set by the caller.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, List<UserRightContainer> userRightContainer, EditMode editMode)
        {
            _dataCollection = dataCollection;
            // Cached so the long column list below reads translations through the configuration's
            // translation collection.
            _configuration = dataCollection.Configuration;

            // Clearing first keeps a second Initialize call from appending a duplicate set of
            // columns after the first.
            DataGridRights.Columns.Clear();
            DataGridRights.Columns.Add(DataGridFactory.CreateTextColumn(_configuration.TranslationCollection.GetTranslation("GridName"), "DisplayName"));
            // After Clear and one Add, Count is 1, so index Count - 1 is 0 and the width of 270
            // goes to the name column just added.
            DataGridRights.Columns[DataGridRights.Columns.Count - 1].Width = 270;
            // Container-level checkbox with an empty header, bound to ContainerEnabled. Unlike the
            // right columns it gets no Checked or Unchecked handler.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(string.Empty, "ContainerEnabled", isReadOnly: IsReadOnly));
            // Each right column binds two paths under the same right name: Enabled and IsVisible.
            // Every right column passes CheckBoxRight_Checked_Unchecked for both check and uncheck
            // and carries the control's IsReadOnly. The header key and the binding path are
            // separate strings, so renaming a right means changing both.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridRead"), "Read.Enabled", "Read.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCreate"), "Create.Enabled", "Create.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEdit"), "Edit.Enabled", "Edit.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridDelete"), "Delete.Enabled", "Delete.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridExecute"), "Execute.Enabled", "Execute.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridExport"), "Export.Enabled", "Export.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridForceExport"), "ForceExport.Enabled", "ForceExport.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCreateInvoice"), "CreateInvoice.Enabled", "CreateInvoice.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridProcessDiscount"), "ProcessDiscount.Enabled", "ProcessDiscount.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridDeliveryRelease"), "DeliveryRelease.Enabled", "DeliveryRelease.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEarlyRentalDeliverySheet"), "EarlyRentalDeliverySheet.Enabled", "EarlyRentalDeliverySheet.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridInventory"), "Inventory.Enabled", "Inventory.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridSendEmail"), "SendEmail.Enabled", "SendEmail.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridSetToDefault"), "SetToDefault.Enabled", "SetToDefault.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadAll"), "ReadAll.Enabled", "ReadAll.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadAssignment"), "ReadAssignment.Enabled", "ReadAssignment.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadOwn"), "ReadOwn.Enabled", "ReadOwn.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadPrices"), "ReadPrices.Enabled", "ReadPrices.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadPurchasingPrices"), "ReadPurchasingPrices.Enabled", "ReadPurchasingPrices.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadSellingPrices"), "ReadSellingPrices.Enabled", "ReadSellingPrices.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridAdministrate"), "Administrate.Enabled", "Administrate.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridArchive"), "Archive.Enabled", "Archive.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUnarchive"), "Unarchive.Enabled", "Unarchive.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridForceArchive"), "ForceArchive.Enabled", "ForceArchive.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridChangeStock"), "ChangeStock.Enabled", "ChangeStock.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridTransfer"), "Transfer.Enabled", "Transfer.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridAuthorizeForEditing"), "AuthorizeForEditing.Enabled", "AuthorizeForEditing.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridArchiveFreeOfChargeConfirmations"), "ArchiveFreeOfChargeConfirmations.Enabled", "ArchiveFreeOfChargeConfirmations.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridLimitRelease"), "LimitRelease.Enabled", "LimitRelease.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            // Here the header key says IgnoreForDispo while the bound property is IgnoreDispo; the
            // two strings are matched only by their position in this call.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridIgnoreForDispo"), "IgnoreDispo.Enabled", "IgnoreDispo.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridChangeSerialStock"), "ChangeSerialStock.Enabled", "ChangeSerialStock.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCopy"), "Copy.Enabled", "Copy.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridConvert"), "Convert.Enabled", "Convert.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditPositionsDuringDisposition"), "EditPositionsDuringDisposition.Enabled", "EditPositionsDuringDisposition.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridConfigurablePositions"), "ConfigurablePositions.Enabled", "ConfigurablePositions.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridChangeProcessIdentifier"), "ChangeProcessIdentifier.Enabled", "ChangeProcessIdentifier.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditPositionSubGroups"), "EditPositionSubGroups.Enabled", "EditPositionSubGroups.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadPositionSubGroupBudgets"), "ReadPositionSubGroupBudgets.Enabled", "ReadPositionSubGroupBudgets.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditPositionSubGroupBudgets"), "EditPositionSubGroupBudgets.Enabled", "EditPositionSubGroupBudgets.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditProcessTemplates"), "EditProcessTemplates.Enabled", "EditProcessTemplates.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditProcessUser"), "EditProcessUser.Enabled", "EditProcessUser.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridIgnoreProcessUser"), "IgnoreProcessUser.Enabled", "IgnoreProcessUser.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCheckArticleTranslation"), "CheckArticleTranslation.Enabled", "CheckArticleTranslation.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCheckTechnically"), "CheckTechnically.Enabled", "CheckTechnically.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCheckFinancially"), "CheckFinancially.Enabled", "CheckFinancially.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridOrderRelease"), "OrderRelease.Enabled", "OrderRelease.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridPrintUnpackedTransportPackages"), "PrintUnpackedTransportPackages.Enabled", "PrintUnpackedTransportPackages.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridResetPackedTransportPackageStatus"), "ResetPackedTransportPackageStatus.Enabled", "ResetPackedTransportPackageStatus.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridRequestRelease"), "RequestRelease.Enabled", "RequestRelease.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));


            // The columns from here on follow the same pattern, one per further right. Their order
            // on screen is the order of these Add calls.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUseProcessTab"), "UseProcessTab.Enabled", "UseProcessTab.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUseOrderTab"), "UseOrderTab.Enabled", "UseOrderTab.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUsePlanningTab"), "UsePlanningTab.Enabled", "UsePlanningTab.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUseSiteTransportTab"), "UseSiteTransportTab.Enabled", "UseSiteTransportTab.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUseWarehouseTab"), "UseWarehouseTab.Enabled", "UseWarehouseTab.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridUseInstallationTab"), "UseInstallationTab.Enabled", "UseInstallationTab.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridAcceptInstallationDate"), "AcceptInstallationDate.Enabled", "AcceptInstallationDate.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridDeliveryDateIsLocked"), "DeliveryDateIsLocked.Enabled", "DeliveryDateIsLocked.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridPaymentRelease"), "PaymentRelease.Enabled", "PaymentRelease.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridAllowEditPositionAccount"), "AllowEditPositionAccount.Enabled", "AllowEditPositionAccount.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridCreateProcessInvoiceDeliveryNote"), "CreateProcessInvoiceDeliveryNote.Enabled", "CreateProcessInvoiceDeliveryNote.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            // The header key speaks of allowing detailed tabs, while the binding goes to
            // UseDetailedTabs.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridAllowDetailedTabs"), "UseDetailedTabs.Enabled", "UseDetailedTabs.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleasedForFAExport"), "ReleasedForFAExport.Enabled", "ReleasedForFAExport.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            // Unlike most columns above, this header key has no Grid prefix, so the translation is
            // looked up under the bare right name.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("ReleasedForStorageMonitors"), "ReleasedForStorageMonitors.Enabled", "ReleasedForStorageMonitors.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleasedForInvoice"), "ReleasedForInvoice.Enabled", "ReleasedForInvoice.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridOverwriteMaximumDiscount"), "OverwriteMaximumDiscount.Enabled", "OverwriteMaximumDiscount.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridExcludeFromBalanceCalculation"), "ExcludeFromBalanceCalculation.Enabled", "ExcludeFromBalanceCalculation.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseTimeSheet"), "ReleaseTimeSheet.Enabled", "ReleaseTimeSheet.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridIgnoreOpenReminders"), "IgnoreOpenReminders.Enabled", "IgnoreOpenReminders.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReadSensitiveData"), "ReadSensitiveData.Enabled", "ReadSensitiveData.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridWriteSensitiveData"), "WriteSensitiveData.Enabled", "WriteSensitiveData.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridResetDayFactors"), "ResetDayFactors.Enabled", "ResetDayFactors.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridSetExportLock"), "SetExportLock.Enabled", "SetExportLock.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditPositionPriceGroups"), "EditPositionPriceGroups.Enabled", "EditPositionPriceGroups.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditPositionSinglePrice"), "EditPositionSinglePrice.Enabled", "EditPositionSinglePrice.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridEditProcessProjectManager"), "EditProcessProjectManager.Enabled", "EditProcessProjectManager.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseDeviceCheck"), "ReleaseDeviceCheck.Enabled", "ReleaseDeviceCheck.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));

            // Release and vacation-inquiry rights. The last two columns in this group bind to
            // ReleasedFor properties although their header keys use ReleaseFor.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseForDispo"), "ReleaseForDispo.Enabled", "ReleaseForDispo.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridDisposeRestrictedArticles"), "DisposeRestrictedArticles.Enabled", "DisposeRestrictedArticles.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseAllVacationInquiries"), "ReleaseAllVacationInquiries.Enabled", "ReleaseAllVacationInquiries.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseCrewGroupVacationInquiries"), "ReleaseCrewGroupVacationInquiries.Enabled", "ReleaseCrewGroupVacationInquiries.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridConvertVacationInquiries"), "ConvertVacationInquiries.Enabled", "ConvertVacationInquiries.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseForConfirmation"), "ReleasedForConfirmation.Enabled", "ReleasedForConfirmation.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridReleaseForOrder"), "ReleasedForOrder.Enabled", "ReleasedForOrder.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("GridFreeArticleReceival"), "FreeArticleReceival.Enabled", "FreeArticleReceival.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            // From this column on, the header keys have no Grid prefix.
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("PostEditCostCenters"), "PostEditCostCenters.Enabled", "PostEditCostCenters.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));

            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("SaveProcessCustomer"), "SaveProcessCustomer.Enabled", "SaveProcessCustomer.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            DataGridRights.Columns.Add(DataGridFactory.CreateCheckBoxColumn(_configuration.TranslationCollection.GetTranslation("ExportTechnician"), "ExportTechnician.Enabled", "ExportTechnician.IsVisible", Checked: CheckBoxRight_Checked_Unchecked, Unchecked: CheckBoxRight_Checked_Unchecked, isReadOnly: IsReadOnly));
            // Filled only after all columns exist, so every row is shown against the complete
            // column set. This uses the current values of both mask properties.
            SetDataGridRightsItemsSource(userRightContainer);

            // The tab headers are looked up through the data collection itself rather than through
            // the configuration's translation collection used for the columns.
            TabUserRights.Header = _dataCollection.GetTranslation("TabItemRights");
            TabProcessTypeRights.Header = _dataCollection.GetTranslation("ProcessTypes");


            // Runs after _dataCollection is assigned, which TranslateProcessRights needs for its
            // lookups.
            TranslateProcessRights();
        }

        /// <summary>
        /// Splits the given containers by UseAdditionalRights and converts the standard half with
        /// RightsBitMask and the additional half with AdditionalRightsBitMask. It concatenates the
        /// results into one list that becomes both the stored row list and the grid source. For
        /// example, with 50 standard and 10 additional containers, rows 0 to 49 come from the
        /// standard mask and rows 50 to 59 from the additional one.
        /// </summary>
        private void SetDataGridRightsItemsSource(List<UserRightContainer> userRightContainer)
        {
            // A new list replaces the old one, so rows from an earlier call are no longer
            // reachable by Save.
            _userRightContainers = UserRightsController.ConvertUserRightContainersWithBitMask(userRightContainer.Where(urc => !urc.UseAdditionalRights).ToList(), RightsBitMask);
            // Appending to the list already built keeps standard rows first; Save splits again by
            // the same flag, so row order does not affect the rebuilt masks.
            _userRightContainers.AddRange(UserRightsController.ConvertUserRightContainersWithBitMask(userRightContainer.Where(urc => urc.UseAdditionalRights).ToList(), AdditionalRightsBitMask));
            // Assigning a new list reference makes the grid drop its old rows and show the new
            // ones.
            DataGridRights.ItemsSource = _userRightContainers;
        }


        /// <summary>
        /// Loads a person into the control. It stores the person's two masks, converts the full
        /// container set with the person's combined mask, and passes that result through
        /// SetDataGridRightsItemsSource, which converts each half again with its own stored mask.
        /// It then copies the process-type flags. The columns must already exist from Initialize
        /// for the rows to show checkboxes.
        /// </summary>
        public void AugmentForm(PersonUser person)
        {
            // Both masks must be set before the grid is rebuilt below, because
            // SetDataGridRightsItemsSource reads them from these properties.
            RightsBitMask = person.RightsBitMask;
            AdditionalRightsBitMask = person.AdditionalRightsBitMask;
            // The container list comes from the static GetContainers rather than from any list
            // given to Initialize, so this replaces whatever rows Initialize created.
            var userRightsContainers = UserRightsController.ConvertUserRightContainersWithBitMask(UserRightContainer.GetContainers(), person.CombinedRightsBitMask);
            SetDataGridRightsItemsSource(userRightsContainers);
            AugmentProcessTypeRights(person);
        }

        /// <summary>
        /// Loads a group into the control. It only stores the group's masks and hides both tabs,
        /// and it does not rebuild the grid. The masks therefore appear only if Initialize runs
        /// after this call, and Save(PersonUserGroup) still needs Initialize to have filled the
        /// rows.
        /// </summary>
        public void AugmentForm(PersonUserGroup personUserGroup)
        {
            RightsBitMask = personUserGroup.RightsBitMask;
            AdditionalRightsBitMask = personUserGroup.AdditionalRightsBitMask;

            // Both tabs are collapsed for groups, so the process-type checkboxes are never shown
            // or saved for a group.
            TabUserRights.Visibility = Visibility.Collapsed;
            TabProcessTypeRights.Visibility = Visibility.Collapsed;
            // With the tab headers hidden, a top margin of 3 replaces whatever margin the tab
            // control had, and the other sides become 0.
            TabControl.Margin = new Thickness(0, 3, 0, 0);
        }

        /// <summary>
        /// Copies the ten process-type flags of the person onto the matching checkboxes. The All
        /// box is set first, and the nine single flags assigned after it are the values that
        /// remain, whatever the All change handler does in between.
        /// </summary>
        private void AugmentProcessTypeRights(PersonUser person)
        {
            CheckBoxAll.IsChecked = person.ProcessTypeRights.All;
            CheckBoxRental.IsChecked = person.ProcessTypeRights.Rental;
            CheckBoxInstallation.IsChecked = person.ProcessTypeRights.Installation;
            CheckBoxManufacturing.IsChecked = person.ProcessTypeRights.Manufacturing;
            CheckBoxSelling.IsChecked = person.ProcessTypeRights.Selling;
            CheckBoxRentFromSupplier.IsChecked = person.ProcessTypeRights.RentFromSupplier;
            CheckBoxPurchaseFromSupplier.IsChecked = person.ProcessTypeRights.PurchaseFromSupplier;
            CheckBoxService.IsChecked = person.ProcessTypeRights.Service;
            CheckBoxAbsence.IsChecked = person.ProcessTypeRights.Absence;
            CheckBoxLetter.IsChecked = person.ProcessTypeRights.Letter;
        }


        /// <summary>
        /// Sets the ten process-type label texts. It reads _dataCollection, so calling it before
        /// Initialize would throw a NullReferenceException.
        /// </summary>
        public void TranslateProcessRights()
        {
            LabelAll.Content = _dataCollection.GetTranslation("FormAll");
            LabelRental.Content = _dataCollection.GetTranslation("FormRental");
            LabelInstallation.Content = _dataCollection.GetTranslation("FormInstallation");
            LabelManufacturing.Content = _dataCollection.GetTranslation("FormManufacturing");
            LabelSelling.Content = _dataCollection.GetTranslation("FormSelling");
            LabelRentFromSupplier.Content = _dataCollection.GetTranslation("FormRentFromSupplier");
            LabelPurchaseFromSupplier.Content = _dataCollection.GetTranslation("FormPurchaseFromSupplier");
            LabelService.Content = _dataCollection.GetTranslation("FormService");
            LabelAbsence.Content = _dataCollection.GetTranslation("FormAbsence");
            LabelLetter.Content = _dataCollection.GetTranslation("FormLetter");
        }

        /// <summary>
        /// Shared handler for every right column. It works on the grid's selected row rather than
        /// on the sender, so a toggle affects whichever row is selected at that moment. It raises a
        /// ContainerEnabled property change so that column re-reads its value.
        /// </summary>
        private void CheckBoxRight_Checked_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The listener check keeps the notification call, and the flag below, from running
                // for a row that has no property-change listener.
                if (DataGridRights.SelectedItem != null && (DataGridRights.SelectedItem as UserRightContainer).PropertyChangedEventHandlerIsNotNull())
                {
                    (DataGridRights.SelectedItem as UserRightContainer).ExecutePropertyChangedEventHandlerForKey("ContainerEnabled");
                    // Records that a right was toggled; this happens only when the guard above
                    // passes.
                    _restartRequired = true;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failure while handling a checkbox
                // event does not escape into WPF event routing.
                ex.Log();
            }
        }

        /// <summary>
        /// Rebuilds both masks from the grid rows, split by UseAdditionalRights, and writes them to
        /// the person. Returns true when either mask differs from the person's own masks. The
        /// masks are written whether or not anything changed.
        /// </summary>
        public bool Save(PersonUser person)
        {
            // Rebuilt from the same UseAdditionalRights split used when the rows were filled, so
            // each row's bits go back into the mask they were read from.
            var rightsBitMask = UserRightsController.GetRightsBitMaskFromUserRightContainers(_userRightContainers.Where(urc => !urc.UseAdditionalRights).ToList());
            var additionalRightsBitMask = UserRightsController.GetRightsBitMaskFromUserRightContainers(_userRightContainers.Where(urc => urc.UseAdditionalRights).ToList());

            // The masks are strings, so != compares their values. If the new standard mask equals
            // the stored one but the additional mask differs in any position, the result is still
            // true.
            var rightsChanged = rightsBitMask != person.RightsBitMask || additionalRightsBitMask != person.AdditionalRightsBitMask;

            // The person's masks are overwritten only after the comparison above, because the
            // comparison needs the old values.
            person.RightsBitMask = rightsBitMask;
            person.AdditionalRightsBitMask = additionalRightsBitMask;

            // Process-type flags are written as well, but they do not count toward the returned
            // change flag, so toggling only those returns false.
            SaveProcessTypeRights(ref person);

            return rightsChanged;
        }

        /// <summary>
        /// Same as the person overload, but for the group's masks and without process type rights.
        /// Requires that Initialize has already filled _userRightContainers.
        /// </summary>
        public bool Save(PersonUserGroup group)
        {
            // Same split and rebuild as in the person overload; _userRightContainers must be
            // non-null here, or the Where call throws.
            var rightsBitMask = UserRightsController.GetRightsBitMaskFromUserRightContainers(_userRightContainers.Where(urc => !urc.UseAdditionalRights).ToList());
            var additionalRightsBitMask = UserRightsController.GetRightsBitMaskFromUserRightContainers(_userRightContainers.Where(urc => urc.UseAdditionalRights).ToList());

            // The comparison uses the group's old masks, so it has to happen before the
            // assignments below.
            var rightsChanged = rightsBitMask != group.RightsBitMask || additionalRightsBitMask != group.AdditionalRightsBitMask;

            group.RightsBitMask = rightsBitMask;
            group.AdditionalRightsBitMask = additionalRightsBitMask;

            return rightsChanged;
        }

        /// <summary>
        /// Writes the ten process-type checkbox states into the person's ProcessTypeRights. A
        /// checkbox whose IsChecked is null, the indeterminate state, is saved as false by
        /// GetValueOrDefault.
        /// </summary>
        private void SaveProcessTypeRights(ref PersonUser person)
        {
            // All is saved as its own flag next to the nine single flags. Unchecking All leaves
            // the single flags as they are on screen, so they are saved with those values.
            person.ProcessTypeRights.All = CheckBoxAll.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Rental = CheckBoxRental.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Installation = CheckBoxInstallation.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Manufacturing = CheckBoxManufacturing.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Selling = CheckBoxSelling.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.RentFromSupplier = CheckBoxRentFromSupplier.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.PurchaseFromSupplier = CheckBoxPurchaseFromSupplier.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Service = CheckBoxService.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Absence = CheckBoxAbsence.IsChecked.GetValueOrDefault();
            person.ProcessTypeRights.Letter = CheckBoxLetter.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// Handles changes of the All box. When it is checked, the nine process-type boxes are
        /// forced on and locked. When it is unchecked, they are unlocked but keep their current
        /// checked state. For example, checking All and then unchecking it leaves all nine boxes
        /// checked and editable.
        /// </summary>
        private void CheckBoxAll_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // An indeterminate All box counts as unchecked here and takes the unlock path.
                if (CheckBoxAll.IsChecked.GetValueOrDefault())
                {
                    CheckBoxRental.IsChecked = true;
                    CheckBoxInstallation.IsChecked = true;
                    CheckBoxManufacturing.IsChecked = true;
                    CheckBoxSelling.IsChecked = true;
                    CheckBoxRentFromSupplier.IsChecked = true;
                    CheckBoxPurchaseFromSupplier.IsChecked = true;
                    CheckBoxService.IsChecked = true;
                    CheckBoxAbsence.IsChecked = true;
                    CheckBoxLetter.IsChecked = true;
                    // Locking happens after the boxes are set, so the user cannot clear one of
                    // them while All is checked.
                    EnableCheckBoxes(false);
                }
                else
                {
                    EnableCheckBoxes(true);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the checkbox event never fails outward.
                ex.Log();
            }
        }

        /// <summary>
        /// Enables or disables the nine single process-type boxes together. The All box is not
        /// touched, so it stays usable for undoing the lock.
        /// </summary>
        private void EnableCheckBoxes(bool enabled)
        {
            CheckBoxRental.IsEnabled = enabled;
            CheckBoxInstallation.IsEnabled = enabled;
            CheckBoxManufacturing.IsEnabled = enabled;
            CheckBoxSelling.IsEnabled = enabled;
            CheckBoxRentFromSupplier.IsEnabled = enabled;
            CheckBoxPurchaseFromSupplier.IsEnabled = enabled;
            CheckBoxService.IsEnabled = enabled;
            CheckBoxAbsence.IsEnabled = enabled;
            CheckBoxLetter.IsEnabled = enabled;
        }

    }
}
