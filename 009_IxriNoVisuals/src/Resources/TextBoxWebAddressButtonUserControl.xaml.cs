/*
 * Shows a web address with a button that opens it. The constructor wires the click, and Initialize
 * only applies the read-only flag. A click passes the text as typed to
 * WebAddressController.OpenWebAddress, skips blank text and logs any exception instead of letting
 * it escape.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A web address with a button that opens it in the browser.
    /// </summary>
    public partial class TextBoxWebAddressButtonUserControl : UserControl
    {
        public TextBoxWebAddressButtonUserControl()
        {
            InitializeComponent();
            WebAddressButton.Click = WebAddressButton_Click;
        }

        public string WebAddress
        {
            get => TextBoxWebAddress.Text;
            set => TextBoxWebAddress.Text = value;
        }

        public void Initialize(DataCollection dataCollection, bool isReadOnly)
        {
            EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Read-only locks the address; opening it stays possible.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            TextBoxWebAddress.IsReadOnly = isReadOnly;
        }

        private void WebAddressButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or whitespace-only address opens nothing.
                if (!string.IsNullOrWhiteSpace(WebAddress))
                    WebAddressController.OpenWebAddress(WebAddress);
            }
            catch (Exception ex)
            {
                // A failing open is logged here, and the click ends normally.
                ex.Log();
            }
        }
    }
}
