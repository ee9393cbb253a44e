/*
 * Builds the compact form of the crew, customer and supplier "new" drop-down, which has no visible
 * caption. The six leaf items share one command, copied to each of them by the Command setter.
 * SetDefaultCommandParameters gives each leaf a (group, kind) string pair that identifies the
 * clicked entry to that command. Translate sets only the headers and tooltip, while HideVariation
 * and ShowVariation collapse or restore the person or company items across all groups together.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models.Enum;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Interaction logic for DropDownButtonNewPersonAllTypesMicro.xaml
    /// </summary>
    public partial class DropDownButtonNewPersonAllTypesMicro : UserControl, IButton
    {
        /// <summary>
        /// Holds the command last assigned through Command. The getter reads this field, not any
        /// child item.
        /// </summary>
        private ICommand _command;
        public DropDownButtonNewPersonAllTypesMicro()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Text is a plain auto-property linked to no visual element, so values set here are stored
        /// but never displayed. The attribute makes any use of it produce a compiler warning.
        /// </summary>
        [Obsolete("Wird nicht verwendet bei dem Micro Button. Nötig für IButton.")]
        public string Text { get; set; }
        public ICommand Command
        {
            get => _command;
            set
            {
                // Only the six leaf items get the command, and the group headers do not.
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
            // The string cast throws if the tooltip was set to a non-string object elsewhere.
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        public void Translate(ControlTranslator controlTranslator)
        {
            // Unlike the full-size control, Translate does not set Text, so no caption is ever
            // filled in.
            ButtonNewCrew.Header = controlTranslator.TranslateCode("ButtonNewCrew");
            ButtonNewCrewCompany.Header= controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewCrewPerson.Header= controlTranslator.TranslateCode("ButtonNewPersonContact");

            ButtonNewCustomer.Header = controlTranslator.TranslateCode("ButtonNewCustomer");
            ButtonNewCustomerCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewCustomerPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            ButtonNewSupplier.Header = controlTranslator.TranslateCode("ButtonNewSupplier");
            ButtonNewSupplierCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewSupplierPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            // The tooltip is the only translated text shown on the compact button itself.
            ToolTip = controlTranslator.TranslateCode("ToolTipCallingHandlerButtonCreate");
        }
        public void SetDefaultCommandParameters()
        {
            // New lists are created on every call. For example, the supplier company item passes
            // ["SUPPLIER", "COMPANY"].
            ButtonNewCrewCompany.CommandParameter= new List<string> { "CREW", "COMPANY" };
            ButtonNewCrewPerson.CommandParameter= new List<string> { "CREW", "PERSON" };

            ButtonNewCustomerCompany.CommandParameter = new List<string> { "CUSTOMER", "COMPANY" };
            ButtonNewCustomerPerson.CommandParameter = new List<string> { "CUSTOMER", "PERSON" };

            ButtonNewSupplierCompany.CommandParameter = new List<string> { "SUPPLIER", "COMPANY" };
            ButtonNewSupplierPerson.CommandParameter = new List<string> { "SUPPLIER", "PERSON" };
        }
        public void HideVariation(PersonVariation variation)
        {
            // Values other than Person or Company fall through with no change. Collapsed takes the
            // items out of layout.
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
            // Mirrors HideVariation by setting the same three items back to Visible.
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
