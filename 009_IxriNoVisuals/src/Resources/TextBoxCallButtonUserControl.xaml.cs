/*
 * Shows a phone number with a button that calls it. The click handler is wired in the constructor,
 * and Initialize stores the owner window and the calling handler and applies the read-only flag. A
 * click does nothing without a handler or with a blank number. Any exception from the call is
 * logged, so it never leaves the click handler.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A phone number with a button that calls it through the calling handler.
    /// </summary>
    public partial class TextBoxCallButtonUserControl : UserControl
    {
        /// <summary>
        /// Both fields are set only by Initialize. Before that the handler is null, so a click does
        /// nothing.
        /// </summary>
        private Window _owner;
        private ICallingHandlerManager _callingHandler;

        public TextBoxCallButtonUserControl()
        {
            InitializeComponent();
            PhoneButton.Click = PhoneButton_Click;
        }

        public void Initialize(DataCollection dataCollection, Window owner, ICallingHandlerManager callingHandler, bool isReadOnly)
        {
            _owner = owner;
            _callingHandler = callingHandler;
            EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Read-only locks the number; calling stays possible.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            TextBoxPhoneNumber.IsReadOnly = isReadOnly;
        }

        private void PhoneButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Blank or whitespace-only text is not passed on, and the number goes to the
                // handler as typed.
                if (_callingHandler != null && !string.IsNullOrWhiteSpace(TextBoxPhoneNumber.Text))
                    _callingHandler.CallPhoneNumber(_owner, TextBoxPhoneNumber.Text);
            }
            catch (Exception ex)
            {
                // Logged and not rethrown, so a failing call does not end the click with an error.
                ex.Log();
            }
        }
    }
}
