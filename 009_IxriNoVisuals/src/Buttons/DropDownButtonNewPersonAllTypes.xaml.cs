/*
 * Builds a WPF drop-down control offering "new" entries under crew, customer and supplier group
 * headers, each group holding a company item and a person item. One ICommand assigned to the
 * control is copied to all six leaf items. SetDefaultCommandParameters tags each leaf with a
 * (group, kind) string pair so that the single command can tell which entry was clicked. The
 * Command setter does not set these parameters, so they must be applied separately. Translate
 * fills the caption, headers and tooltip, while HideVariation and ShowVariation collapse or
 * restore the person items, or the company items, in all three groups at once.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonNewPersonAllTypes.xaml
    /// </summary>
    public partial class DropDownButtonNewPersonAllTypes : UserControl, IButton
    {
        /// <summary>
        /// Backing field for Command. The getter returns this field rather than reading a child
        /// item, so it reflects the last value assigned through the property.
        /// </summary>
        private ICommand _command;
        public DropDownButtonNewPersonAllTypes()
        {
            InitializeComponent();
        }

        public string Text
        {
            // The caption is the second child of the Grid that forms the inner Button's content.
            // If the layout changes so that Content is not a Grid, or Children[1] is not a
            // TextBlock, the cast throws.
            get => ((TextBlock) ((Grid)Button.Content).Children[1]).Text;
            set => ((TextBlock) ((Grid)Button.Content).Children[1]).Text = value;
        }
        public ICommand Command
        {
            get => _command;
            set
            {
                // Only the six leaf items receive the command, and the three group headers get
                // none. Assigning null clears it on every leaf.
                _command = value;
                ButtonNewCrewCompany.Command = value;
                ButtonNewCrewPerson.Command = value;

                ButtonNewCustomerCompany.Command = value;
                ButtonNewCustomerPerson.Command = value;

                ButtonNewSupplierCompany.Command = value;
                ButtonNewSupplierPerson.Command = value;
            }
        }
        public string ToolTip
        {
            // A direct string cast, so a non-string tooltip set elsewhere throws
            // InvalidCastException. A null tooltip returns null.
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public void Translate(ControlTranslator controlTranslator)
        {
            // Goes through the Text property, so the same Grid and TextBlock layout rule applies
            // here.
            Text = controlTranslator.TranslateCode("ButtonNew");

            ButtonNewCrew.Header = controlTranslator.TranslateCode("ButtonNewCrew");
            // The company and person items in every group share the same translation codes. Only
            // the three group headers use group-specific codes.
            ButtonNewCrewCompany.Header= controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewCrewPerson.Header= controlTranslator.TranslateCode("ButtonNewPersonContact");

            ButtonNewCustomer.Header = controlTranslator.TranslateCode("ButtonNewCustomer");
            ButtonNewCustomerCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewCustomerPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            ButtonNewSupplier.Header = controlTranslator.TranslateCode("ButtonNewSupplier");
            ButtonNewSupplierCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewSupplierPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            ToolTip = controlTranslator.TranslateCode("ToolTipCallingHandlerButtonCreate");
        }
        public void SetDefaultCommandParameters()
        {
            // Each call builds new lists. For example, clicking the crew person item passes
            // ["CREW", "PERSON"] as the command parameter.
            ButtonNewCrewCompany.CommandParameter= new List<string> { "CREW", "COMPANY" };
            ButtonNewCrewPerson.CommandParameter= new List<string> { "CREW", "PERSON" };

            ButtonNewCustomerCompany.CommandParameter = new List<string> { "CUSTOMER", "COMPANY" };
            ButtonNewCustomerPerson.CommandParameter = new List<string> { "CUSTOMER", "PERSON" };

            ButtonNewSupplierCompany.CommandParameter = new List<string> { "SUPPLIER", "COMPANY" };
            ButtonNewSupplierPerson.CommandParameter = new List<string> { "SUPPLIER", "PERSON" };
        }
        public void HideVariation(PersonVariation variation)
        {
            // Any other PersonVariation value changes nothing. Collapsed removes the items from
            // layout, so the remaining entries close up.
            if (variation == PersonVariation.Person)
            {
                ButtonNewCrewPerson.Visibility = System.Windows.Visibility.Collapsed;
                ButtonNewCustomerPerson.Visibility = System.Windows.Visibility.Collapsed;
                ButtonNewSupplierPerson.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (variation == PersonVariation.Company)
            {
                ButtonNewCrewCompany.Visibility = System.Windows.Visibility.Collapsed;
                ButtonNewCustomerCompany.Visibility = System.Windows.Visibility.Collapsed;
                ButtonNewSupplierCompany.Visibility = System.Windows.Visibility.Collapsed;
            }
        }
        public void ShowVariation(PersonVariation variation)
        {
            // Reverses HideVariation for the same three items and leaves the group headers
            // untouched.
            if (variation == PersonVariation.Person)
            {
                ButtonNewCrewPerson.Visibility = System.Windows.Visibility.Visible;
                ButtonNewCustomerPerson.Visibility = System.Windows.Visibility.Visible;
                ButtonNewSupplierPerson.Visibility = System.Windows.Visibility.Visible;
            }
            else if (variation == PersonVariation.Company)
            {
                ButtonNewCrewCompany.Visibility = System.Windows.Visibility.Visible;
                ButtonNewCustomerCompany.Visibility = System.Windows.Visibility.Visible;
                ButtonNewSupplierCompany.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }
}
