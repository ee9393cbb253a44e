/*
 * Drop-down for creating a crew, customer or supplier entry, each as a company or a person
 * contact. The six leaf items share one command and tell their cases apart by the two-string
 * command parameter that SetDefaultCommandParameters assigns. Translate fills the main text, the
 * tooltip and all nine headers from translation codes, and the Show methods choose which of the
 * three groups appear.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Buttons
{
    /// <summary>
    /// Small drop-down for a new crew member, customer or supplier, each as person or company.
    /// </summary>
    public partial class DropDownButtonNewPersonAllTypesSmall : UserControl, IButton
    {
        /// <summary>
        /// Kept here because the setter hands the command only to the leaves; the main Button gets
        /// nothing from this property.
        /// </summary>
        private ICommand _command;

        public DropDownButtonNewPersonAllTypesSmall()
        {
            InitializeComponent();
        }

        public string Text
        {
            get => TextBlock.Text;
            set => TextBlock.Text = value;
        }

        /// <summary>
        /// The command goes to the six leaf items; the group items only open their submenus.
        /// </summary>
        public ICommand Command
        {
            get => _command;
            set
            {
                // Assigning null clears the command on all six leaves too.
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
            // The cast throws InvalidCastException when the Button's tooltip holds something other
            // than a string; null reads back as null.
            get => (string)Button.ToolTip;
            set => Button.ToolTip = value;
        }

        /// <summary>
        /// Nothing is cached, so calling this again relabels every part with the translator's
        /// current results. The three leaf pairs reuse the ButtonNewCompany and
        /// ButtonNewPersonContact codes, so only the group headers differ.
        /// </summary>
        public void Translate(ControlTranslator controlTranslator)
        {
            Text = controlTranslator.TranslateCode("ButtonNew");

            ButtonNewCrew.Header = controlTranslator.TranslateCode("ButtonNewCrew");
            ButtonNewCrewCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewCrewPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            ButtonNewCustomer.Header = controlTranslator.TranslateCode("ButtonNewCustomer");
            ButtonNewCustomerCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewCustomerPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            ButtonNewSupplier.Header = controlTranslator.TranslateCode("ButtonNewSupplier");
            ButtonNewSupplierCompany.Header = controlTranslator.TranslateCode("ButtonNewCompany");
            ButtonNewSupplierPerson.Header = controlTranslator.TranslateCode("ButtonNewPersonContact");

            ToolTip = controlTranslator.TranslateCode("ToolTipCallingHandlerButtonCreate");
        }

        /// <summary>
        /// Each leaf sends the person type first and the variation second.
        /// </summary>
        public void SetDefaultCommandParameters()
        {
            // Each call replaces all six parameters with new lists, overwriting anything set on
            // these leaves before.
            ButtonNewCrewCompany.CommandParameter = new List<string> { "CREW", "COMPANY" };
            ButtonNewCrewPerson.CommandParameter = new List<string> { "CREW", "PERSON" };
            ButtonNewCustomerCompany.CommandParameter = new List<string> { "CUSTOMER", "COMPANY" };
            ButtonNewCustomerPerson.CommandParameter = new List<string> { "CUSTOMER", "PERSON" };
            ButtonNewSupplierCompany.CommandParameter = new List<string> { "SUPPLIER", "COMPANY" };
            ButtonNewSupplierPerson.CommandParameter = new List<string> { "SUPPLIER", "PERSON" };
        }

        /// <summary>
        /// Each Show method sets all three groups, so the last one called decides what appears,
        /// whatever earlier calls did.
        /// </summary>
        public void ShowOnlyCustomerMenu()
        {
            ButtonNewCrew.Visibility = Visibility.Collapsed;
            ButtonNewCustomer.Visibility = Visibility.Visible;
            ButtonNewSupplier.Visibility = Visibility.Collapsed;
        }

        public void ShowOnlySupplierMenu()
        {
            ButtonNewCrew.Visibility = Visibility.Collapsed;
            ButtonNewCustomer.Visibility = Visibility.Collapsed;
            ButtonNewSupplier.Visibility = Visibility.Visible;
        }

        public void ShowNoCrewMenu()
        {
            ButtonNewCrew.Visibility = Visibility.Collapsed;
            ButtonNewCustomer.Visibility = Visibility.Visible;
            ButtonNewSupplier.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Leaves only the icon on the main button.
        /// </summary>
        public void CollapseMainButtonText()
        {
            // Only the TextBlock is collapsed; Text still reads and accepts a value.
            TextBlock.Visibility = Visibility.Collapsed;
        }
    }
}
