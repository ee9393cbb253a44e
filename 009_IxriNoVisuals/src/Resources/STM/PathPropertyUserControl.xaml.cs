/*
 * Edits one folder-path parameter of a Context through a text box and a browse button that opens a
 * folder picker. AugmentForm must run first, because it stores the Context that Validate and Save
 * dereference and fills the box from the stored parameter value. Validate and Save both pass the
 * box text through the Context's Marshaller. Save writes the parameter's name and value without
 * calling Validate itself.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// Interaction logic for PathPropertyUserControl.xaml
    /// </summary>
    public partial class PathPropertyUserControl : IStorableHandlerUserControl<Context>
    {
        #region Members
        private Context _storable;
        /// <summary>
        /// Routed command that the constructor binds to the browse handler and assigns to the
        /// select button, so clicking the button runs the handler through command routing.
        /// </summary>
        public RoutedCommand CommandSelectPath = new RoutedCommand();
        #endregion


        public PathPropertyUserControl()
        {
            InitializeComponent();
            HandleCommandBindings();
        }


        #region Private Helper

        private void HandleCommandBindings()
        {
            var cbOpen = new CommandBinding(CommandSelectPath, CommandSelectPath_Executed);
            this.CommandBindings.Add(cbOpen);
            ButtonSelectFilePath.Command = CommandSelectPath;
        }

        #endregion

        #region Interface
        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }
        public Context CurrentStorable { get { return _storable; } }
        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            TextBoxProperty.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }
        public bool Validate()
        {
            return _storable.Marshaller.Validate(GetParameterValue());
        }
        

        public bool Save()
        {
            // The parameter name is copied from the property on every save, so the stored pair
            // carries the property's current name.
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();

            Saved = true;

            return Saved;
        }
        private string GetParameterValue()
        {
            return _storable.Marshaller.ToString(TextBoxProperty.Text);
        }
        public void AugmentForm(Context storable)
        {
            _storable = storable;

            ControlTranslator.Instance(DataCollection.CurrentInstance).TranslateLabel(LabelProperty, _storable.Marshaller.Label , null);
            
            // A null stored value leaves the box untouched instead of decoding it.
            if(_storable.Parameter.Value != null)
                TextBoxProperty.Text = (string)_storable.Marshaller.FromString(_storable.Parameter.Value);
        }
        #endregion

        #region Event Handler and Overrides

        void CommandSelectPath_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only a Button as the original source opens the picker; any other source does
                // nothing.
                if (e != null 
                    && e.OriginalSource != null
                    && e.OriginalSource is System.Windows.Controls.Button)
                {
                    var browser = new System.Windows.Forms.FolderBrowserDialog();
                    // The picker starts at the typed path, and Cancel or closing leaves the text
                    // unchanged.
                    browser.SelectedPath = TextBoxProperty.Text;
                    if (browser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        TextBoxProperty.Text = browser.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                // An exception from creating or showing the dialog is logged with the current
                // Context instead of escaping the command handler.
                ex.Log(CurrentStorable);
            }
        }
        #endregion
    }
}
