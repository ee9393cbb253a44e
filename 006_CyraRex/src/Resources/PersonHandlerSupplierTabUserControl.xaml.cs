/*
 * Shows, edits and writes back the six supplier-related fields of a Person in a WPF tab. After
 * construction, callers must call Initialize, which stores the window and data collection,
 * translates the labels and registers each label/input pair with RestrictionController.
 * AugmentForm copies a Person's values into the controls, and Save copies the control values back
 * into a Person. EnableReadOnlyForm switches the inputs on or off and then reapplies the
 * restriction checks.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerSupplierTabUserControl.xaml
    /// </summary>
    public partial class PersonHandlerSupplierTabUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;

        /// <summary>
        /// Starts false and changes only through EnableReadOnlyForm.
        /// </summary>
        public bool IsReadOnly { get; private set; } = false;

        public PersonHandlerSupplierTabUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Each label and its input are registered under the same key, which matches the Person
        /// property they show, so one field rule governs both controls.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(LabelCustomerNumberForSupplier, OwnerType.Supplier, "CustomerNumberForSupplier");
            RestrictionController.EnableRestrictionChecks(TextBoxCustomerNumberForSupplier, OwnerType.Supplier, "CustomerNumberForSupplier");
            RestrictionController.EnableRestrictionChecks(LabelCustomerForSupplierSince, OwnerType.Supplier, "CustomerSinceForSupplier");
            RestrictionController.EnableRestrictionChecks(DatePickerCustomerForSupplierSince, OwnerType.Supplier, "CustomerSinceForSupplier");
            RestrictionController.EnableRestrictionChecks(LabelDOARule, OwnerType.Supplier, "DoaRule");
            RestrictionController.EnableRestrictionChecks(TextBoxDOARule, OwnerType.Supplier, "DoaRule");
            RestrictionController.EnableRestrictionChecks(LabelCancellationRule, OwnerType.Supplier, "CancellationRule");
            RestrictionController.EnableRestrictionChecks(TextBoxCancellationRule, OwnerType.Supplier, "CancellationRule");
            RestrictionController.EnableRestrictionChecks(LabelWarrentyRule, OwnerType.Supplier, "WarrantyRule");
            RestrictionController.EnableRestrictionChecks(TextBoxWarrentyRule, OwnerType.Supplier, "WarrantyRule");
            RestrictionController.EnableRestrictionChecks(LabelIntrastatSupplier, OwnerType.Supplier, "Intrastat");
            RestrictionController.EnableRestrictionChecks(CheckBoxIntrastatSupplier, OwnerType.Supplier, "Intrastat");
        }

        private void Translate(DataCollection dataCollection)
        {
            // The translator is looked up from the data collection each time, so labels follow
            // that collection's translations.
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            // Translation keys are the field names with a "Form" prefix; null is passed as the
            // third argument for every label.
            controlTranslator.TranslateLabel(LabelCustomerNumberForSupplier, "FormCustomerNumberForSupplier", null);
            controlTranslator.TranslateLabel(LabelCustomerForSupplierSince, "FormCustomerForSupplierSince", null);
            controlTranslator.TranslateLabel(LabelIntrastatSupplier, "FormIntrastat", null);
            controlTranslator.TranslateLabel(LabelDOARule, "FormDOARule", null);
            controlTranslator.TranslateLabel(LabelCancellationRule, "FormCancellationRule", null);
            controlTranslator.TranslateLabel(LabelWarrentyRule, "FormWarrentyRule", null);
        }

        /// <summary>
        /// Only the six inputs are switched; labels keep their state.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxCustomerNumberForSupplier.IsEnabled = !isReadOnly;
            DatePickerCustomerForSupplierSince.IsEnabled = !isReadOnly;
            CheckBoxIntrastatSupplier.IsEnabled = !isReadOnly;
            TextBoxDOARule.IsEnabled = !isReadOnly;
            TextBoxCancellationRule.IsEnabled = !isReadOnly;
            TextBoxWarrentyRule.IsEnabled = !isReadOnly;
            // Runs after the IsEnabled assignments, so the restriction checks see the new enabled
            // state instead of having it overwritten afterwards.
            EnableRestrictionChecks();
        }


        public void AugmentForm(Person person)
        {
            TextBoxCustomerNumberForSupplier.Text = person.CustomerNumberForSupplier;
            // SelectedDate is nullable, so a Person without a date leaves the picker empty and
            // Save writes null back.
            DatePickerCustomerForSupplierSince.SelectedDate = person.CustomerSinceForSupplier;
            CheckBoxIntrastatSupplier.IsChecked = person.Intrastat;
            TextBoxDOARule.Text = person.DoaRule;
            TextBoxCancellationRule.Text = person.CancellationRule;
            TextBoxWarrentyRule.Text = person.WarrantyRule;
        }

        /// <summary>
        /// Overwrites all six fields from the controls whether or not IsReadOnly is set, so
        /// unchanged controls still write their current values.
        /// </summary>
        public void Save(Person person)
        {
            person.CustomerNumberForSupplier = TextBoxCustomerNumberForSupplier.Text;
            person.CustomerSinceForSupplier = DatePickerCustomerForSupplierSince.SelectedDate;
            // .Value throws if IsChecked is null; AugmentForm always assigns a bool here, so
            // calling it before Save keeps this non-null.
            person.Intrastat = CheckBoxIntrastatSupplier.IsChecked.Value;
            person.DoaRule = TextBoxDOARule.Text;
            person.CancellationRule = TextBoxCancellationRule.Text;
            person.WarrantyRule = TextBoxWarrentyRule.Text;
        }

    }
}
