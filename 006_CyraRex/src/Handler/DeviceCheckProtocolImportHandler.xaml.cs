using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace CyraRex.Handler
{
    /// <summary>
    /// Imports device check protocols from the SQLite database of an Izytroniq test device. The
    /// testings not yet imported are listed (those of one article when an article is given, else
    /// all), and Import turns each into a protocol of its article.
    /// </summary>
    public partial class DeviceCheckProtocolImportHandler : Window
    {
        private DataCollection _dataCollection;

        private ArticleInstance _article;

        private List<IzytroniqTesting> _testings = new List<IzytroniqTesting>();

        public bool Saved { get; private set; }

        public DeviceCheckProtocolImportHandler(DataCollection dataCollection, ArticleInstance article)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _article = article;

            TranslateControls();

            // The database path of the last import is offered again.
            TextBoxPath.Text = _dataCollection.Configuration.IzytroniqDbPath;
        }

        private void TranslateControls()
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            Title = controlTranslator.TranslateCode("DeviceCheckProtocolImportTypeIzytroniqSqLite");
            controlTranslator.TranslateLabel(LabelPath, "FormPath");
            ButtonSearch.Content = controlTranslator.TranslateCode("ButtonSearch");
            ButtonImport.Content = controlTranslator.TranslateCode("ButtonImport");
            ButtonCancel.Content = controlTranslator.TranslateCode("ButtonCancel");
        }

        private void ButtonFileDialog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "SQLite (*.db;*.sqlite)|*.db;*.sqlite|*.*|*.*";
                if (openFileDialog.ShowDialog() == true)
                {
                    TextBoxPath.Text = openFileDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lists the testings of the database that have no protocol yet; with an article, only
        /// those whose device matches its serial number, article number or a scan code.
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                _testings = new List<IzytroniqTesting>();
                if (File.Exists(TextBoxPath.Text))
                {
                    List<string> identifiers = null;
                    if (_article != null)
                    {
                        identifiers = new List<string>() { _article.SerialNumber, _article.ArticleNumber };
                        identifiers.AddRange(_article.ScanCodes.Select(sc => sc.Code));
                        identifiers = identifiers.Where(i => !string.IsNullOrEmpty(i)).ToList();
                    }

                    _testings = IzytroniqController.GetAllNewTestResults(TextBoxPath.Text, _dataCollection, identifiers);
                }

                DataGridTestings.ItemsSource = _testings;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Imports every listed testing; a testing whose device matches no article is skipped
        /// (the controller logs it). The path is kept for the next import.
        /// </summary>
        private void ButtonImport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                foreach (IzytroniqTesting testing in _testings)
                {
                    IzytroniqController.Import(_dataCollection, TextBoxPath.Text, testing);
                }

                _dataCollection.Configuration.IzytroniqDbPath = TextBoxPath.Text;
                Saved = true;
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
