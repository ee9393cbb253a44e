using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Handler
{
    /// <summary>
    /// Imports device check protocols from the database of a testing program: Safety Remote (an
    /// Access file) or Izytroniq (a SQLite file). It lists the test results that are not imported
    /// yet, for a given article only its own, and imports the selected ones, or all of them when
    /// none is selected.
    /// </summary>
    public partial class DeviceCheckProtocolImportHandler : Window
    {
        private DataCollection _dataCollection;
        private List<string> _identifiers;

        public RoutedCommand CommandSelectPath = new RoutedCommand();
        public RoutedCommand CommandImport = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        /// <summary>
        /// article may be null; the results are then not narrowed to one article. An article's
        /// results are found by its article number, serial number and scan codes.
        /// </summary>
        public DeviceCheckProtocolImportHandler(DataCollection dataCollection, ArticleInstance article)
        {
            InitializeComponent();
            _dataCollection = dataCollection;

            if (article != null)
            {
                _identifiers = new List<string>() { article.ArticleNumber, article.SerialNumber };
                _identifiers.AddRange(article.ScanCodes.Select(sc => sc.Code));
                _identifiers = _identifiers.Where(i => !string.IsNullOrEmpty(i)).ToList();
            }

            TranslateControls();
            HandleCommandBindings();

            ComboBoxImportType.ItemsSource = StaticTranslatableEnumCollection<DeviceCheckProtocolImportType>.GetObjects().Where(t => t != DeviceCheckProtocolImportType.None).ToList();
            ComboBoxImportType.SelectedIndex = 0;
        }

        private DeviceCheckProtocolImportType ImportType => ComboBoxImportType.SelectedItem as DeviceCheckProtocolImportType;

        private void TranslateControls()
        {
            Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceCheckProtocol");
            LabelImportType.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormType");
            LabelPath.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormFilePath");
            ButtonImport.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonImport");
            ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            CommandBindings.Add(new CommandBinding(CommandSelectPath, CommandSelectPath_Executed));
            ButtonSelectPath.Command = CommandSelectPath;

            CommandBindings.Add(new CommandBinding(CommandImport, CommandImport_Executed, CommandImport_CanExecute));
            ButtonImport.Command = CommandImport;

            CommandBindings.Add(new CommandBinding(CommandCancel, CommandCancel_Executed));
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Offers the file last imported from for this type, and lists its results.
        /// </summary>
        private void ComboBoxImportType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TextBoxPath.Text = ImportType == DeviceCheckProtocolImportType.SafetyRemoteAccess ? _dataCollection.Configuration.SafetyRemoteDbPath : _dataCollection.Configuration.IzytroniqDbPath;
            LoadResults();
        }

        private void TextBoxPath_LostFocus(object sender, RoutedEventArgs e)
        {
            LoadResults();
        }

        private void CommandSelectPath_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                OpenFileDialog fileDialog = new OpenFileDialog();
                if (fileDialog.ShowDialog(this) == true)
                {
                    TextBoxPath.Text = fileDialog.FileName;
                    LoadResults();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Lists the results of the chosen file that no protocol holds yet; a missing file lists
        /// nothing.
        /// </summary>
        private void LoadResults()
        {
            try
            {
                DataGridResults.ItemsSource = null;
                string path = TextBoxPath.Text;
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return;
                }

                if (ImportType == DeviceCheckProtocolImportType.SafetyRemoteAccess)
                {
                    DataGridResults.ItemsSource = SafetyRemoteController.GetAllNewTestResults(path, _dataCollection, _identifiers);
                }
                else if (ImportType == DeviceCheckProtocolImportType.IzytroniqSqLite)
                {
                    DataGridResults.ItemsSource = IzytroniqController.GetAllNewTestResults(path, _dataCollection, _identifiers);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                PopupControls.ErrorDialogue(this, _dataCollection.Configuration, ex.Message);
            }
        }

        private void CommandImport_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGridResults.Items.Count > 0;
        }

        /// <summary>
        /// Imports the selected results, or all listed ones when none is selected, and keeps the
        /// file as the one to offer for this type next time.
        /// </summary>
        private void CommandImport_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                string path = TextBoxPath.Text;
                List<object> results = (DataGridResults.SelectedItems.Count > 0 ? DataGridResults.SelectedItems : DataGridResults.Items).Cast<object>().ToList();

                foreach (object result in results)
                {
                    if (result is SafetyRemoteResult safetyRemoteResult)
                    {
                        SafetyRemoteController.Import(_dataCollection, path, safetyRemoteResult);
                    }
                    else if (result is IzytroniqTesting izytroniqTesting)
                    {
                        IzytroniqController.Import(_dataCollection, path, izytroniqTesting);
                    }
                }

                if (ImportType == DeviceCheckProtocolImportType.SafetyRemoteAccess)
                {
                    _dataCollection.Configuration.SafetyRemoteDbPath = path;
                }
                else
                {
                    _dataCollection.Configuration.IzytroniqDbPath = path;
                }

                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
                PopupControls.ErrorDialogue(this, _dataCollection.Configuration, ex.Message);
            }
        }

        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
    }
}
