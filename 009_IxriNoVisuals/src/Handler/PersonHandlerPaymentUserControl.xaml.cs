/*
 * Wires the WPF commands behind this control's add and select buttons: creating taxes, shipping
 * entries, shipping returns, payments, terms and accounts, and choosing or removing an alternative
 * invoice recipient and two kickback partners. HandleCommandBindings adds one CommandBinding per
 * command to the control and then assigns that command to every image or button that should
 * trigger it, so images in different sections share a single Executed handler and a single
 * CanExecute check. For the create commands, CheckRights decides CanExecute from the configuration
 * and the current user's rights in _dataCollection. That field and its CurrentUser therefore have
 * to be set before WPF first asks whether those commands can run.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PersonHandlerPaymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerPaymentUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Supplies the configuration and the current user that CheckRights reads on every
        /// CanExecute query.
        /// </summary>
        private DataCollection _dataCollection;

        private Window _owner;

        private bool _isInitialized;

        /// <summary>
        /// Exposed read-only through the GenericNumber property, so only code inside this class can
        /// replace it.
        /// </summary>
        private GenericNumber _genericNumber;

        private Person _person;

        public Person _alternativeInvoiceRecipient;

        /// <summary>
        /// The first and second kickback partners are kept in separate fields, each with its own
        /// select and remove command.
        /// </summary>
        private Person _selectedKickbackPartner;
        private Person _selectedKickback2Partner;

        #endregion

        #region Properties

        public GenericNumber GenericNumber
        {
            get { return this._genericNumber; }
        }

        public IPersonChooseManager PersonChooseManager { get; set; }

        #endregion

        #region Initialization

        /// <summary>
        /// Sets e.CanExecute to the result of ProoveUserRight for a rights container such as "TAX"
        /// and a right such as "CREATE". WPF disables any command source whose command reports
        /// false, so the bound images become inactive for users without that right.
        /// </summary>
        private void CheckRights(CanExecuteRoutedEventArgs e, string userRightsContainerValue, string userRightsValue)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, userRightsContainerValue, userRightsValue);
        }

        private void HandleCommandBindings()
        {
            // The Executed handler here is a method named after a mouse event, so its signature
            // has to match ExecutedRoutedEventHandler for this binding to compile. Every image
            // assigned CommandNewTax below routes through this one binding and its "TAX"/"CREATE"
            // check.
            this.CommandBindings.Add(new CommandBinding(this.CommandNewTax, this.ImageNewTax_MouseLeftButtonDown, (s, e) => this.CheckRights(e, "TAX", "CREATE")));

            this.ImageNewTax.Command = this.CommandNewTax;
            this.ImageNewInstallationTax.Command = this.CommandNewTax;
            this.ImageNewManufacturingTax.Command = this.CommandNewTax;
            this.ImageNewSellingTax.Command = this.CommandNewTax;
            this.ImageNewCharterTax.Command = this.CommandNewTax;
            this.ImageNewPurchaseTax.Command = this.CommandNewTax;
            this.ImageNewServiceTax.Command = this.CommandNewTax;

            // Shipping and shipping return are separate commands with separate handlers, but both
            // are gated by the same "SHIPPING"/"CREATE" right.
            this.CommandBindings.Add(new CommandBinding(this.CommandNewShipping, this.ImageNewShipping_MouseLeftButtonDown, (s, e) => this.CheckRights(e, "SHIPPING", "CREATE")));
            this.CommandBindings.Add(new CommandBinding(this.CommandNewShippingReturn, this.ImageNewShippingReturn_MouseLeftButtonDown, (s, e) => this.CheckRights(e, "SHIPPING", "CREATE")));

            // Not every section gets a return image: selling and purchase are given only the plain
            // shipping command.
            this.ImageNewShipping.Command = this.CommandNewShipping;
            this.ImageNewShippingReturn.Command = this.CommandNewShippingReturn;
            this.ImageNewInstallationShipping.Command = this.CommandNewShipping;
            this.ImageNewInstallationShippingReturn.Command = this.CommandNewShippingReturn;
            this.ImageNewManufacturingShipping.Command = this.CommandNewShipping;
            this.ImageNewManufacturingShippingReturn.Command = this.CommandNewShippingReturn;
            this.ImageNewSellingShipping.Command = this.CommandNewShipping;
            this.ImageNewCharterShipping.Command = this.CommandNewShipping;
            this.ImageNewCharterShippingReturn.Command = this.CommandNewShippingReturn;
            this.ImageNewPurchaseShipping.Command = this.CommandNewShipping;
            this.ImageNewServiceShipping.Command = this.CommandNewShipping;
            this.ImageNewServiceShippingReturn.Command = this.CommandNewShippingReturn;
            this.ImageNewReminderShipping.Command = this.CommandNewShipping;
            this.ImageNewReminderShippingReturn.Command = this.CommandNewShippingReturn;

            // Payment images in all sections, including the reminder section, share this binding
            // and the "PAYMENT"/"CREATE" check.
            this.CommandBindings.Add(new CommandBinding(this.CommandNewPayment, this.ImageNewPayment_MouseLeftButtonDown, (s, e) => this.CheckRights(e, "PAYMENT", "CREATE")));

            this.ImageNewPayment.Command = this.CommandNewPayment;
            this.ImageNewInstallationPayment.Command = this.CommandNewPayment;
            this.ImageNewManufacturingPayment.Command = this.CommandNewPayment;
            this.ImageNewSellingPayment.Command = this.CommandNewPayment;
            this.ImageNewCharterPayment.Command = this.CommandNewPayment;
            this.ImageNewPurchasePayment.Command = this.CommandNewPayment;
            this.ImageNewServicePayment.Command = this.CommandNewPayment;
            this.ImageNewReminderPayment.Command = this.CommandNewPayment;

            // Terms follow the same pattern as payment, with one binding serving every section's
            // image.
            this.CommandBindings.Add(new CommandBinding(this.CommandNewTerms, this.ImageNewTerms_MouseLeftButtonDown, (s, e) => this.CheckRights(e, "TERMS", "CREATE")));

            this.ImageNewTerms.Command = this.CommandNewTerms;
            this.ImageNewInstallationTerms.Command = this.CommandNewTerms;
            this.ImageNewManufacturingTerms.Command = this.CommandNewTerms;
            this.ImageNewSellingTerms.Command = this.CommandNewTerms;
            this.ImageNewCharterTerms.Command = this.CommandNewTerms;
            this.ImageNewPurchaseTerms.Command = this.CommandNewTerms;
            this.ImageNewServiceTerms.Command = this.CommandNewTerms;
            this.ImageNewReminderTerms.Command = this.CommandNewTerms;

            // The account command has a single image source.
            this.CommandBindings.Add(new CommandBinding(this.CommandNewAccount, this.ImageNewAccount_MouseLeftButtonUp_1, (s, e) => this.CheckRights(e, "ACCOUNT", "CREATE")));
            this.ImageNewAccount.Command = this.CommandNewAccount;

            // The alternative invoice recipient commands use their own CanExecute methods rather
            // than a rights check, so their enabled state depends on that logic and not on
            // "CREATE" rights.
            this.CommandBindings.Add(new CommandBinding(this.CommandSelectAlterantiveInvoiceRecipient, this.ButtonSelectAlternativeInvoiceRecipient_Click, this.CanSelectAlterantiveInvoiceRecipient));
            this.ButtonSelectAlternativeInvoiceRecipient.Command = this.CommandSelectAlterantiveInvoiceRecipient;
            this.CommandBindings.Add(new CommandBinding(this.CommandRemoveAlterantiveInvoiceRecipient, this.ButtonRemoveAlternativeInvoiceRecipient_Click, this.CanRemoveAlterantiveInvoiceRecipient));
            this.ButtonRemoveAlternativeInvoiceRecipient.Command = this.CommandRemoveAlterantiveInvoiceRecipient;

            // This binding has no CanExecute handler, so WPF treats the select command as
            // executable whenever it reaches the binding; only the remove command gets a
            // CanExecute check.
            this.CommandBindings.Add(new CommandBinding(this.CommandSelectKickbackPartner, this.CommandSelectKickbackPartner_Executed));
            this.ButtonSelectKickbackPartner.Command = this.CommandSelectKickbackPartner;
            this.CommandBindings.Add(new CommandBinding(this.CommandRemoveKickbackPartner, this.CommandRemoveKickbackPartner_Executed, this.CanRemoveKickbackPartner));
            this.ButtonRemoveKickbackPartner.Command = this.CommandRemoveKickbackPartner;

            // The second kickback partner repeats the first partner's wiring with its own commands
            // and handlers.
            this.CommandBindings.Add(new CommandBinding(this.CommandSelectKickback2Partner, this.CommandSelectKickback2Partner_Executed));
            this.ButtonSelectKickback2Partner.Command = this.CommandSelectKickback2Partner;
            this.CommandBindings.Add(new CommandBinding(this.CommandRemoveKickback2Partner, this.CommandRemoveKickback2Partner_Executed, this.CanRemoveKickback2Partner));
            this.ButtonRemoveKickback2Partner.Command = this.CommandRemoveKickback2Partner;
        }
        #endregion
    }
}
