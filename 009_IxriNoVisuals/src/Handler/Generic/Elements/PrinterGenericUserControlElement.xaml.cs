/*
 * Lets the user pick a printer by name for a string property on a target object. When a data
 * collection is current at construction, the constructor binds a routed command to the select
 * button and shows a translated placeholder. Executing that command opens a print dialog, and the
 * chosen printer name becomes Value. The Value setter keeps the name in a field and shows it, or
 * the placeholder when null, on the display label and its tooltip. AugmentForm loads the name
 * through BindingPath, Save writes it back, and Validate rejects a missing name only when
 * IsRequired is set.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler.Generic.Elements
{
    /// <summary>
    /// Interaction logic for PrinterGenericUserControlElement.xaml
    /// </summary>
    public partial class PrinterGenericUserControlElement : UserControl, IGenericUserControlElement<string>
    {
        private IxriNo.DataWarehouse.DataCollection _dataCollection;

        /// <summary>
        /// Routed command bound to ChoosePrinter in HandleCommandBindings; it is wired only when
        /// the constructor finds a current data collection.
        /// </summary>
        public RoutedCommand CommandSelect = new RoutedCommand();
        public double LabelWidth { get; set; } = 140.0;
        /// <summary>
        /// Registering the binding on this control lets the command raised by the button, which
        /// sits inside it, bubble up to ChoosePrinter.
        /// </summary>
        public void HandleCommandBindings()
        {
            var commandBindingSelect = new CommandBinding(CommandSelect, new ExecutedRoutedEventHandler(ChoosePrinter));
            this.CommandBindings.Add(commandBindingSelect);

            ButtonSelectPrinter.Command = CommandSelect;
        }

        private void ChoosePrinter(object sender, RoutedEventArgs e)
        {
            try
            {
                // Page range, selection and print-to-file options are switched off, so the dialog
                // serves only to choose a printer.
                using (System.Windows.Forms.PrintDialog printDialog = new System.Windows.Forms.PrintDialog()
                {
                    AllowCurrentPage = false,
                    AllowPrintToFile = false,
                    AllowSelection = false,
                    AllowSomePages = false,
                })
                {
                    // Cancelling leaves Value unchanged; any exception is logged and swallowed.
                    if (printDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        this.Value = printDialog.PrinterSettings.PrinterName;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public PrinterGenericUserControlElement()
        {
            this.InitializeComponent();
            // Without a current data collection the button gets no command and the placeholder
            // text is not set.
            if (IxriNo.DataWarehouse.DataCollection.CurrentInstance != null)
            {
                _dataCollection = IxriNo.DataWarehouse.DataCollection.CurrentInstance;
                this.HandleCommandBindings();
                this.TextBoxPrinterName.Content = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ChoosePrinter");
            }
        }

        public string LabelText { get; set; }

        public string BindingPath { get; set; }

        private bool _isRequired;

        public bool IsRequired
        {
            get => this._isRequired;
            set
            {
                this._isRequired = value;
                if (this._isRequired)
                    this.Label.FontWeight = System.Windows.FontWeights.Bold;
                else
                    this.Label.FontWeight = System.Windows.FontWeights.Regular;
            }
        }

        public void AugmentForm(object target)
        {
            // A null target leaves the current Value in place.
            if (target != null)
            {
                this.Value = (string)target.GetPropertyByPath(this.BindingPath);
            }
        }

        public bool Validate(ref string errorMessage)
        {
            // Only null counts as missing here, so an empty printer name passes.
            if (this.IsRequired && this.Value == null)
            {
                var sb = new StringBuilder(errorMessage);
                sb.AppendLine(string.Format(IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                    .GetTranslation("ErrorMessageStringPropertyRequired"),
                    IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                        .GetTranslation(this.LabelText).Replace(":", "")));
                errorMessage = sb.ToString();
                return false;
            }

            return true;
        }

        public void Save(object target)
        {
            target.SetPropertyByPath(this.BindingPath, this.Value);
        }

        public void Refresh()
        {
            Label.Width = LabelWidth;
            this.Label.Content = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection
                .GetTranslation(this.LabelText);
        }

        string _value = null;

        public string Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (value == null)
                {
                    TextBoxPrinterName.Content = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ChoosePrinter");
                }
                else
                {

                    TextBoxPrinterName.Content = _value;
                }
                // The tooltip mirrors the shown text, whether that is the printer name or the
                // placeholder.
                TextBoxPrinterName.ToolTip = TextBoxPrinterName.Content;
            }
        }

    }

}
