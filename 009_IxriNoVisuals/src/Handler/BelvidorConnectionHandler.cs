/*
 * Builds an edit window for a Belvidor connection from a list of generic form elements, each bound
 * to a property of the connection, and saves the connection through the shared storing path. Five
 * of the elements are kept in fields so the own-database checkbox can clear and hide them when
 * checked and show them again when unchecked. The checkbox handler is attached in the constructor
 * and detached by two Closing handlers. Save validates the form and writes the generic values.
 * Only when that succeeds does it mark the storable changed, hand it to the storing processor and
 * add it to the connection collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public class BelvidorConnectionHandler : GenericHandler<BelvidorConnection>
    {
        /// <summary>
        /// Checkbox whose Checked and Unchecked events toggle the five fields below it. Those
        /// fields are held only so that the toggle can reach them.
        /// </summary>
        private BoolGenericUserControlElement _isConnectionToOwnDatabaseControl;
        private StringGenericUserControlElement _usernameControl;
        private PasswordGenericUserControlElement _passwordControl;
        private PersonChooseUserGenericControlElement _supplierControl;
        private PersonChooseUserGenericControlElement _customerControl;
        private StringGenericUserControlElement _clientIdControl;

        public BelvidorConnectionHandler(DataCollection dataCollection) : base(dataCollection)
        {
            List<IStorableHandlerUserControl<BelvidorConnection>> controls = new List<IStorableHandlerUserControl<BelvidorConnection>>();
            GenericUserControl<BelvidorConnection> genericUserControl = new GenericUserControl<BelvidorConnection>();

            // Each element binds to the connection property named in its BindingPath. The
            // parenthesized assignments store the same instance that goes into the list, so the
            // fields and the rendered form share those elements.
            List<IGenericUserControlElement> controlElements = new List<IGenericUserControlElement>
            {
                new BoolGenericUserControlElement
                {
                    BindingPath = "IsEnabled",
                    LabelText = "FormIsEnabled",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                },
                (_isConnectionToOwnDatabaseControl = new BoolGenericUserControlElement
                {
                    BindingPath = "IsConnectionToOwnDatabase",
                    LabelText = "FormIsConnectionToOwnDatabase",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                }),
                new StringGenericUserControlElement
                {
                    BindingPath = "Name",
                    LabelText = "FormName",
                    IsRequired = true,
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                },
                new StringGenericUserControlElement
                {
                    BindingPath = "Url",
                    LabelText = "FormURL",
                    IsRequired = true,
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                },
                new StringGenericUserControlElement
                {
                    BindingPath = "TenantId",
                    LabelText = "FormTenantId",
                    IsRequired = true,
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                },
                (_usernameControl = new StringGenericUserControlElement
                {
                    BindingPath = "Username",
                    LabelText = "FormUsername",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                }),
                (_passwordControl = new PasswordGenericUserControlElement
                {
                    BindingPath = "Password",
                    LabelText = "FormPassword",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                }),
                (_customerControl = new PersonChooseUserGenericControlElement
                {
                    BindingPath = "Customer",
                    LabelText = "Partner als Kunde:",
                    PersonType = "CUSTOMER",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                }),
                (_supplierControl = new PersonChooseUserGenericControlElement
                {
                    BindingPath = "Supplier",
                    LabelText = "\"Wir selbst\" als Lieferant:",
                    PersonType = "SUPPLIER",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                }),
                (_clientIdControl = new StringGenericUserControlElement
                {
                    BindingPath = "PartnerClientHashcode",
                    LabelText = "FormPartnerClientId",
                    LabelWidth = 200,
                    Width = 450,
                    HorizontalAlignment = HorizontalAlignment.Left
                })
            };

            // Both events use one handler, which reads IsChecked itself instead of relying on
            // which event fired.
            _isConnectionToOwnDatabaseControl.CheckBox.Checked += IsConnectionToOwnDatabaseControl_CheckedChanged;
            _isConnectionToOwnDatabaseControl.CheckBox.Unchecked += IsConnectionToOwnDatabaseControl_CheckedChanged;
            // Both subscriptions are removed on Closing, so the checkbox stops calling this
            // handler once the window starts closing.
            Closing += (s, e) => 
            { 
                _isConnectionToOwnDatabaseControl.CheckBox.Checked -= IsConnectionToOwnDatabaseControl_CheckedChanged;
            };
            Closing += (s, e) => 
            { 
                _isConnectionToOwnDatabaseControl.CheckBox.Unchecked -= IsConnectionToOwnDatabaseControl_CheckedChanged;
            };

            genericUserControl.BuildUI(controlElements);
            controls.Add(genericUserControl);


            // Height follows the content, which changes as the own-database fields collapse or
            // reappear. Width is fixed at 500 and resizing is off.
            SizeToContent = System.Windows.SizeToContent.Height;
            this.Width = 500;
            this.ResizeMode = System.Windows.ResizeMode.NoResize;
            BuildUI(controls);

            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("BelvidorConnection");
            // The form starts from a new connection object with IsLoaded set to true.
            AugmentForm(new BelvidorConnection { IsLoaded = true });
        }

        /// <summary>
        /// Returns false when validation fails or when SaveGeneric reports failure. In both cases
        /// the storing processor and the connection collection are left untouched.
        /// </summary>
        public override bool Save()
        {
            var saved = false;
            if (Validate())
            {
                saved = SaveGeneric();
                if (saved == true)
                {
                    // The changed flag is set before the connection is handed to the storing
                    // processor.
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
                    _dataCollection.BelvidorConnections.AddUnique(CurrentStorable);
                }
            }
            return saved;
        }

        public override bool Validate()
        {
            return ValidateGeneric();
        }

        private void IsConnectionToOwnDatabaseControl_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsChecked is a nullable bool, so only a true value hides the fields; false or
                // null shows them.
                if(_isConnectionToOwnDatabaseControl.CheckBox.IsChecked == true)
                {
                    // hide
                    _usernameControl.TextBox.Text = "";
                    _usernameControl.Visibility = Visibility.Collapsed;
                    _passwordControl.PasswordBox.Password = "";
                    _passwordControl.Visibility = Visibility.Collapsed;
                    _customerControl.Value = null;
                    _customerControl.Visibility = Visibility.Collapsed;
                    _supplierControl.Value = null;
                    _supplierControl.Visibility = Visibility.Collapsed;
                    _clientIdControl.TextBox.Text = "";
                    _clientIdControl.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // show
                    _usernameControl.Visibility = Visibility.Visible;
                    _passwordControl.Visibility = Visibility.Visible;
                    _customerControl.Visibility = Visibility.Visible;
                    _supplierControl.Visibility = Visibility.Visible;
                    _clientIdControl.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so a failing toggle leaves the fields in
                // whatever partial state they reached.
                ex.Log();
            }
        }
    }
}
