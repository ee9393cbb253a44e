/*
 * Shows a serial's buying price, selling price and the revenue between them as read-only figures.
 * Initialze must be called first to store the data collection and translate the labels.
 * AugmentForm then fills the three text boxes from the given serial.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für SerialPriceInfoUserControl.xaml
    /// </summary>
    public partial class SerialPriceInfoUserControl : UserControl
    {
        private DataCollection _dataCollection;
        private Window _owner;

        public SerialPriceInfoUserControl()
        {
            InitializeComponent();
        }

        public void Initialze(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            TranslateControls();
        }
        private void TranslateControls()
        {
            LabelBuyingPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormBuyingPrice");
            LabelSellingPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSellingPrice");
            LabelRevenue.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormRevenue");
        }

        public void AugmentForm(Serial serial)
        {
            // The buying price comes from the receipt-note process and the selling price from the
            // invoice. All three values are formatted with two decimals in the current culture,
            // e.g. buying 10 and selling 12.5 show revenue 2.50.
            var buyingPrice = serial.GetPriceInfo(ProcessVariation.ReceiptNote);
            var sellingPrice = serial.GetPriceInfo(ProcessVariation.Invoice);
            TextBoxBuyingPrice.Text = buyingPrice.ToString("N2");
            TextBoxSellingPrice.Text = sellingPrice.ToString("N2");
            TextBoxRevenue.Text = (sellingPrice - buyingPrice).ToString("N2");
        }
    }
}
