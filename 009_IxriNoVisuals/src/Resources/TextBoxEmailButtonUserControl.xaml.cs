using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// An e-mail address with a button that opens the mail program for it. With CurrentPerson
    /// set, the mail is recorded in that person's history.
    /// </summary>
    public partial class TextBoxEmailButtonUserControl : UserControl
    {
        private DataCollection _dataCollection;

        public TextBoxEmailButtonUserControl()
        {
            InitializeComponent();
            EmailButton.Click = ButtonEmail_Click;
        }

        public string Email
        {
            get => TextBoxEmail.Text;
            set => TextBoxEmail.Text = value;
        }

        public Person CurrentPerson { get; set; }

        public void Initialize(DataCollection dataCollection, bool isReadOnly)
        {
            _dataCollection = dataCollection;
            EnableReadOnlyForm(isReadOnly);
        }

        /// <summary>
        /// Read-only locks the address; writing a mail stays possible.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            TextBoxEmail.IsReadOnly = isReadOnly;
        }

        public void ButtonEmail_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Email))
                    return;
                if (CurrentPerson != null && CurrentPerson.HistoryEnabled)
                    HistoryHandlerController.CreateEmailHistoryForPerson(_dataCollection, CurrentPerson, Email);
                WebAddressController.OpenEmailAddress(Email);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
    }
}
