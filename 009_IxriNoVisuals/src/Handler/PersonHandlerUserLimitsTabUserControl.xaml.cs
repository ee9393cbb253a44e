/*
 * Shows and edits a user's fourteen monetary limits: one per business area (rental, sales,
 * service, charter, purchase, installation, manufacturing) for offer confirmations, and one per
 * area for invoices and credit notes. The constructor only builds the XAML controls. Initialize
 * then attaches positive-decimal validation to every limit box, translates the labels and hooks
 * restriction checks, and EnableReadOnlyForm can lock the boxes afterwards. AugmentForm writes a
 * PersonUser's limits into the boxes as two-decimal text, and Save parses that text back into the
 * same object and reports whether any limit changed. Between those two calls the text boxes are
 * the only state they share.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    /// <summary>Interaction logic for PersonHandlerUserLimitsTabUserControl.xaml</summary>
    public partial class PersonHandlerUserLimitsTabUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Window handed to Initialize; it stays null until Initialize has run.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// Data collection handed to Initialize; it stays null until Initialize has run.
        /// </summary>
        private DataCollection _dataCollection;
        #endregion

        /// <summary>
        /// Builds only the controls declared in XAML. Validation, translation and restriction hooks
        /// are added later by Initialize, so they are absent until that call.
        /// </summary>
        public PersonHandlerUserLimitsTabUserControl() => InitializeComponent();

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            // A repeated call overwrites both fields and calls the validation, translation and
            // restriction helpers again on the same controls.
            _owner = owner;
            _dataCollection = dataCollection;

            // only positive decimal numbers
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitRentalOfferConfirmation);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitSalesOfferConfirmation);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitServiceOfferConfirmation);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitCharterOfferConfirmation);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitPurchaseOfferConfirmation);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitInstallationOfferConfirmation);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitManufacturingOfferConfirmation);
            // The invoice/credit-note boxes get the same rule as the seven offer-confirmation
            // boxes above, so all fourteen limit boxes are covered.
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitRentalInvoiceCreditNote);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitSalesInvoiceCreditNote);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitServiceInvoiceCreditNote);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitCharterInvoiceCreditNote);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitPurchaseInvoiceCreditNote);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitInstallationInvoiceCreditNote);
            ValidationController.EnableTextBoxValidationPositiveDecimal(TextBoxLimitManufacturingInvoiceCreditNote);

            // Translation runs before the restriction checks and uses the dataCollection argument,
            // which is the same object just stored in the field.
            Translate(dataCollection);
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Hooks each limit label and its text box to a restriction keyed by business area, with
        /// OwnerType.User as the owner type. The offer-confirmation and invoice/credit-note rows of
        /// one area share a key, so "LimitCharter" governs four controls: both charter labels and
        /// both charter text boxes. The two section header labels are not hooked.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelLimitCharterOfferConfirmation, OwnerType.User, "LimitCharter");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitCharterOfferConfirmation, OwnerType.User, "LimitCharter");
            RestrictionController.EnableRestrictionChecks(LabelLimitPurchaseOfferConfirmation, OwnerType.User, "LimitPurchase");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitPurchaseOfferConfirmation, OwnerType.User, "LimitPurchase");
            RestrictionController.EnableRestrictionChecks(LabelLimitRentalOfferConfirmation, OwnerType.User, "LimitRental");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitRentalOfferConfirmation, OwnerType.User, "LimitRental");
            RestrictionController.EnableRestrictionChecks(LabelLimitSalesOfferConfirmation, OwnerType.User, "LimitSales");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitSalesOfferConfirmation, OwnerType.User, "LimitSales");
            RestrictionController.EnableRestrictionChecks(LabelLimitServiceOfferConfirmation, OwnerType.User, "LimitService");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitServiceOfferConfirmation, OwnerType.User, "LimitService");
            RestrictionController.EnableRestrictionChecks(LabelLimitInstallationOfferConfirmation, OwnerType.User, "LimitInstallation");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitInstallationOfferConfirmation, OwnerType.User, "LimitInstallation");
            RestrictionController.EnableRestrictionChecks(LabelLimitManufacturingOfferConfirmation, OwnerType.User, "LimitManufacturing");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitManufacturingOfferConfirmation, OwnerType.User, "LimitManufacturing");
            // Second group: the invoice/credit-note rows reuse the same keys as the
            // offer-confirmation rows above.
            RestrictionController.EnableRestrictionChecks(LabelLimitCharterInvoiceCreditNote, OwnerType.User, "LimitCharter");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitCharterInvoiceCreditNote, OwnerType.User, "LimitCharter");
            RestrictionController.EnableRestrictionChecks(LabelLimitPurchaseInvoiceCreditNote, OwnerType.User, "LimitPurchase");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitPurchaseInvoiceCreditNote, OwnerType.User, "LimitPurchase");
            RestrictionController.EnableRestrictionChecks(LabelLimitRentalInvoiceCreditNote, OwnerType.User, "LimitRental");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitRentalInvoiceCreditNote, OwnerType.User, "LimitRental");
            RestrictionController.EnableRestrictionChecks(LabelLimitSalesInvoiceCreditNote, OwnerType.User, "LimitSales");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitSalesInvoiceCreditNote, OwnerType.User, "LimitSales");
            RestrictionController.EnableRestrictionChecks(LabelLimitServiceInvoiceCreditNote, OwnerType.User, "LimitService");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitServiceInvoiceCreditNote, OwnerType.User, "LimitService");
            RestrictionController.EnableRestrictionChecks(LabelLimitInstallationInvoiceCreditNote, OwnerType.User, "LimitInstallation");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitInstallationInvoiceCreditNote, OwnerType.User, "LimitInstallation");
            RestrictionController.EnableRestrictionChecks(LabelLimitManufacturingInvoiceCreditNote, OwnerType.User, "LimitManufacturing");
            RestrictionController.EnableRestrictionChecks(TextBoxLimitManufacturingInvoiceCreditNote, OwnerType.User, "LimitManufacturing");
        }

        /// <summary>
        /// Resolves display texts through the ControlTranslator instance obtained for this data
        /// collection. Each area's text key is used twice, once per section, so both charter labels
        /// show the "FormLimitCharter" text; only the two section headers have keys of their own.
        /// The third argument is null in every call.
        /// </summary>
        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            controlTranslator.TranslateLabel(LabelLimitsOfferConfirmation, "FormLimitsOfferConfirmation", null);
            controlTranslator.TranslateLabel(LabelLimitRentalOfferConfirmation, "FormLimitRental", null);
            controlTranslator.TranslateLabel(LabelLimitSalesOfferConfirmation, "FormLimitSales", null);
            controlTranslator.TranslateLabel(LabelLimitServiceOfferConfirmation, "FormLimitService", null);
            controlTranslator.TranslateLabel(LabelLimitCharterOfferConfirmation, "FormLimitCharter", null);
            controlTranslator.TranslateLabel(LabelLimitPurchaseOfferConfirmation, "FormLimitPurchase", null);
            controlTranslator.TranslateLabel(LabelLimitInstallationOfferConfirmation, "FormLimitInstallation", null);
            controlTranslator.TranslateLabel(LabelLimitManufacturingOfferConfirmation, "FormLimitManufacturing", null);
            controlTranslator.TranslateLabel(LabelLimitsInvoiceCreditNote, "FormLimitsInvoiceCreditNote", null);
            controlTranslator.TranslateLabel(LabelLimitRentalInvoiceCreditNote, "FormLimitRental", null);
            controlTranslator.TranslateLabel(LabelLimitSalesInvoiceCreditNote, "FormLimitSales", null);
            controlTranslator.TranslateLabel(LabelLimitServiceInvoiceCreditNote, "FormLimitService", null);
            controlTranslator.TranslateLabel(LabelLimitCharterInvoiceCreditNote, "FormLimitCharter", null);
            controlTranslator.TranslateLabel(LabelLimitPurchaseInvoiceCreditNote, "FormLimitPurchase", null);
            controlTranslator.TranslateLabel(LabelLimitInstallationInvoiceCreditNote, "FormLimitInstallation", null);
            controlTranslator.TranslateLabel(LabelLimitManufacturingInvoiceCreditNote, "FormLimitManufacturing", null);
        }
        #region ReadOnlyProperty

        /// <summary>
        /// Becomes true after EnableReadOnlyForm(true). The setter is private, so only that method
        /// changes it, and Save does not check it.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Disables or re-enables all fourteen limit text boxes together, while the labels keep
        /// their state. A disabled box still holds its text, so a later Save reads it as usual.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            TextBoxLimitRentalOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitSalesOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitServiceOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitCharterOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitPurchaseOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitInstallationOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitManufacturingOfferConfirmation.IsEnabled = !isReadOnly;
            TextBoxLimitRentalInvoiceCreditNote.IsEnabled = !isReadOnly;
            TextBoxLimitSalesInvoiceCreditNote.IsEnabled = !isReadOnly;
            TextBoxLimitServiceInvoiceCreditNote.IsEnabled = !isReadOnly;
            TextBoxLimitCharterInvoiceCreditNote.IsEnabled = !isReadOnly;
            TextBoxLimitPurchaseInvoiceCreditNote.IsEnabled = !isReadOnly;
            TextBoxLimitInstallationInvoiceCreditNote.IsEnabled = !isReadOnly;
            TextBoxLimitManufacturingInvoiceCreditNote.IsEnabled = !isReadOnly;
        }
        #endregion

        #region Methods

        /// <summary>Fill the form with the person's limits</summary>
        public void AugmentForm(PersonUser person)
        {
            // N2 formats with the current culture's group separator and exactly two decimals, so
            // 1234.5 becomes "1,234.50" under an English culture. A value with more decimal places
            // is shown rounded to two. A null person throws on this first property access, before
            // any box is written.
            TextBoxLimitRentalOfferConfirmation.Text = person.LimitRentalOfferConfirmation.ToString("N2");
            TextBoxLimitSalesOfferConfirmation.Text = person.LimitSalesOfferConfirmation.ToString("N2");
            TextBoxLimitServiceOfferConfirmation.Text = person.LimitServiceOfferConfirmation.ToString("N2");
            TextBoxLimitCharterOfferConfirmation.Text = person.LimitCharterOfferConfirmation.ToString("N2");
            TextBoxLimitPurchaseOfferConfirmation.Text = person.LimitPurchaseOfferConfirmation.ToString("N2");
            TextBoxLimitInstallationOfferConfirmation.Text = person.LimitInstallationOfferConfirmation.ToString("N2");
            TextBoxLimitManufacturingOfferConfirmation.Text = person.LimitManufacturingOfferConfirmation.ToString("N2");
            // The invoice/credit-note limits follow in the same area order as the
            // offer-confirmation limits above.
            TextBoxLimitRentalInvoiceCreditNote.Text = person.LimitRentalInvoiceCreditNote.ToString("N2");
            TextBoxLimitSalesInvoiceCreditNote.Text = person.LimitSalesInvoiceCreditNote.ToString("N2");
            TextBoxLimitServiceInvoiceCreditNote.Text = person.LimitServiceInvoiceCreditNote.ToString("N2");
            TextBoxLimitCharterInvoiceCreditNote.Text = person.LimitCharterInvoiceCreditNote.ToString("N2");
            TextBoxLimitPurchaseInvoiceCreditNote.Text = person.LimitPurchaseInvoiceCreditNote.ToString("N2");
            TextBoxLimitInstallationInvoiceCreditNote.Text = person.LimitInstallationInvoiceCreditNote.ToString("N2");
            TextBoxLimitManufacturingInvoiceCreditNote.Text = person.LimitManufacturingInvoiceCreditNote.ToString("N2");
        }

        /// <summary>Save person data and return true if changed</summary>
        public bool Save(PersonUser person)
        {
            // Any field that differs sets this flag, and nothing resets it, so the result is true
            // if at least one of the fourteen limits was overwritten.
            bool changed = false;

            // decimal.TryParse uses the current culture and number style, so the grouped text
            // written by AugmentForm parses back: "1,234.50" gives 1234.50. Decimal equality
            // ignores trailing zeros, so 1234.50 equals a stored 1234.5 and nothing is written. If
            // the text does not parse, as with an empty box, that limit stays unchanged and does
            // not count as a change.
            if (decimal.TryParse(TextBoxLimitRentalOfferConfirmation.Text, out var decimalValue) && person.LimitRentalOfferConfirmation != decimalValue)
            {
                person.LimitRentalOfferConfirmation = decimalValue;
                changed = true;
            }
            // decimalValue is reused for every field. Because of the &&, it is compared and
            // assigned only when this field's own parse succeeded, so a value left over from an
            // earlier field is never written here.
            if (decimal.TryParse(TextBoxLimitSalesOfferConfirmation.Text, out decimalValue) && person.LimitSalesOfferConfirmation != decimalValue)
            {
                person.LimitSalesOfferConfirmation = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitServiceOfferConfirmation.Text, out decimalValue) && person.LimitServiceOfferConfirmation != decimalValue)
            {
                person.LimitServiceOfferConfirmation = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitCharterOfferConfirmation.Text, out decimalValue) && person.LimitCharterOfferConfirmation != decimalValue)
            {
                person.LimitCharterOfferConfirmation = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitPurchaseOfferConfirmation.Text, out decimalValue) && person.LimitPurchaseOfferConfirmation != decimalValue)
            {
                person.LimitPurchaseOfferConfirmation = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitInstallationOfferConfirmation.Text, out decimalValue) && person.LimitInstallationOfferConfirmation != decimalValue)
            {
                person.LimitInstallationOfferConfirmation = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitManufacturingOfferConfirmation.Text, out decimalValue) && person.LimitManufacturingOfferConfirmation != decimalValue)
            {
                person.LimitManufacturingOfferConfirmation = decimalValue;
                changed = true;
            }
            // AugmentForm shows only two decimals, so a stored limit with more decimal places,
            // such as 10.125, comes back from its box as a two-decimal value that differs from it.
            // Save then replaces the stored value and reports a change even if the text was never
            // edited.
            if (decimal.TryParse(TextBoxLimitRentalInvoiceCreditNote.Text, out decimalValue) && person.LimitRentalInvoiceCreditNote != decimalValue)
            {
                person.LimitRentalInvoiceCreditNote = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitSalesInvoiceCreditNote.Text, out decimalValue) && person.LimitSalesInvoiceCreditNote != decimalValue)
            {
                person.LimitSalesInvoiceCreditNote = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitServiceInvoiceCreditNote.Text, out decimalValue) && person.LimitServiceInvoiceCreditNote != decimalValue)
            {
                person.LimitServiceInvoiceCreditNote = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitCharterInvoiceCreditNote.Text, out decimalValue) && person.LimitCharterInvoiceCreditNote != decimalValue)
            {
                person.LimitCharterInvoiceCreditNote = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitPurchaseInvoiceCreditNote.Text, out decimalValue) && person.LimitPurchaseInvoiceCreditNote != decimalValue)
            {
                person.LimitPurchaseInvoiceCreditNote = decimalValue;
                changed = true;
            }
            if (decimal.TryParse(TextBoxLimitInstallationInvoiceCreditNote.Text, out decimalValue) && person.LimitInstallationInvoiceCreditNote != decimalValue)
            {
                person.LimitInstallationInvoiceCreditNote = decimalValue;
                changed = true;
            }
            // This is the last field. Every field is checked whatever the earlier results were, so
            // one failed parse does not stop the others from being saved.
            if (decimal.TryParse(TextBoxLimitManufacturingInvoiceCreditNote.Text, out decimalValue) && person.LimitManufacturingInvoiceCreditNote != decimalValue)
            {
                person.LimitManufacturingInvoiceCreditNote = decimalValue;
                changed = true;
            }

            // By this point the person object has already been changed in place. The return value
            // only reports whether that happened; nothing here stores the person anywhere.
            return changed;
        }

        #endregion
    }
}
