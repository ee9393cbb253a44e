/*
 * A search box that wraps an inner TextBox under a watermark text block. Text reads and writes the
 * inner box. TranslateControls sets the watermark, either from the "SearchFor" translation or from
 * a caller-supplied override. Pressing Enter raises OnEnter_KeyDown so the host can start a
 * search.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Ribbon.Resources
{
    /// <summary>
    /// Interaction logic for SearchTextBoxUserControl.xaml
    /// </summary>
    public partial class SearchTextBoxUserControl : UserControl
    {
        public TextBox TextBoxSearch
        {
            get
            {
                return Visuals_TextBoxSearch;
            }
        }

        public SearchTextBoxUserControl()
        {
            InitializeComponent();
        }

        public string Text
        {
            get
            {
                return this.TextBoxSearch.Text;
            }
            set
            {
                this.TextBoxSearch.Text = value;
            }
        }

        
        public void TranslateControls(DataCollection dataCollection, string alternateTranslation = null)
        {
            ControlTranslator.Instance(dataCollection).TranslateTextBlock(this.TextBlockWaterMark, "SearchFor");
            // A null or empty alternate keeps the translated text; any other value replaces it.
            if (!string.IsNullOrEmpty(alternateTranslation))
            {
                TextBlockWaterMark.Text = alternateTranslation;
            }
        }
        public event EventHandler OnEnter_KeyDown;
        private void Visuals_TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                {
                    // The Return key raises the event with this control as the sender and null
                    // event args, so handlers must not read e. Handled is not set, so the key
                    // still reaches the text box.
                    OnEnter_KeyDown?.Invoke(this, null);
                }

            }
            catch (Exception ex)
            {
                ex.Log(null);
            }
        }
    }
}
