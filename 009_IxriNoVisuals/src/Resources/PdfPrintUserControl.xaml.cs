/*
 * Hosts a PDF preview and export panel that shows documents in an embedded WebView2 browser. The
 * constructor starts the browser setup in the background, and callers then use Initialize or
 * InitializeAndRender to bind the data collection and owner window before any Render call.
 * Render(List) takes a list of exportables and uses the first one to work out the owner type. From
 * that it loads the matching RTF templates, chooses a template and a language, enables the
 * controls and starts the preview. Render(Document) shows an already stored PDF file instead and
 * leaves the controls disabled. A background task fills the exportables' follow-up node networks
 * once the list has been assigned.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for PdfPrintUserControl.xaml
    /// </summary>
    public partial class PdfPrintUserControl : UserControl
    {
        public event RoutedEventHandler CloseHandler;

        public event CancellableEventHandler OnPdfRefreshRequested;

        public RoutedEventHandler ForceLivePreviewCheckedChanged;

        /// <summary>
        /// Call the returning event if a validation error occurs
        /// </summary>
        public RoutedEventHandler OnValidationError;

        /// <summary>
        /// Holds the collection passed to Initialize; later steps read configuration, settings,
        /// current user and client from it, so Initialize must run before any Render.
        /// </summary>
        private DataCollection _dataCollection { get; set; }
        private Window _owner;
        private bool _print { get; set; }
        private bool? _multiPrintAutoChooseTemplate { get; set; }
        private List<TemplateColumn> _templateColumns { get; set; }
        /// <summary>
        /// Assigned by Render(List) and read by the background loader, which polls until it is set;
        /// Render(List) can also change its contents when it splits device check protocols.
        /// </summary>
        private List<IExportable> _listExportables { get; set; }

        private List<IExportable> _listExportablesToMerge { get; set; }

        /// <summary>
        /// When set, this template takes precedence in Render(List), and the automatic language
        /// choice for processes is skipped.
        /// </summary>
        private Template _exportTemplate { get; set; }

        public bool Saved
        {
            get { return _saved; }
        }

        public bool ValidateProcessExport { get; set; }

        public bool CloseHandlerAfterExport { get; set; }

        private bool _saved = false;
        private string _previewFileName { get; set; }

        /// <summary>
        /// used for history preview
        /// </summary>
        private bool _forceUseLastUsedPrintDocument { get; set; }

        public bool ExportAllProcessDocuments { get; set; }
        public bool ExportSelectedProcessDocuments { get; set; }
        public bool ExportProcessImages { get; set; }
        public bool ExportArticleConditionImages { get; set; }
        public bool ExportArticleRequiredDocuments { get; set; } = true;
        public RequiredDocumentDefinition UploadToRequiredDocumentDefinition { get; set; }
        public bool IncludingAttachments { get; set; } = true;
        public bool AddWatermark { get; set; }

        private bool _enablePrintOverride = true;

        /// <summary>
        /// Reports true only after Initialize or a Render call has finished and before disposal has
        /// started.
        /// </summary>
        public bool FullyInitialized
        {
            get { return _isInitialized && !_isDisposing; }
        }

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandSignSave = new RoutedCommand();

        public bool ShowOptions = true;
        private bool _isInitialized;
        private bool _isDisposing;
        /// <summary>
        /// Shared by every instance: the first InitializeAsync that finds it null creates it, and
        /// all later preview browsers reuse it.
        /// </summary>
        public static CoreWebView2Environment WVEnvironment = null;
        public RoutedCommand CommandRefresh = new RoutedCommand();
        private ControlTranslator _controlTranslator;
        private bool _lockPrintOverrideChangedEventHandler;

        public CancellableEventHandler BeforePreviewRefresh;

        public PdfPrintUserControl()
        {
            InitializeComponent();
            // Runs without being awaited, so the constructor returns before the browser is ready;
            // any failure is caught and logged inside InitializeAsync.
            InitializeAsync().ConfigureAwait(true);
        }

        public async Task InitializeAsync()
        {
            try
            {
                // A null browser folder makes WebView2 use the installed runtime, and the
                // application folder serves as its user data folder.
                if (WVEnvironment == null)
                    WVEnvironment = await CoreWebView2Environment.CreateAsync(null, AppDataFiles.APPLICATION_FOLDER);
                // The shared environment is passed here so that every instance's preview browser
                // uses the same user data folder.
                await PdfPreviewWindow.EnsureCoreWebView2Async(PdfPrintUserControl.WVEnvironment).ConfigureAwait(true);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            // Binds the commands first and then stores the collection and owner, because the
            // translator and the settings checks below read that collection.
            HandleCommandBindings();

            _dataCollection = dataCollection;
            _owner = owner;

            CultureControls.InitializeCulture(dataCollection.Configuration);
            _controlTranslator = ControlTranslator.Instance(dataCollection.Configuration);

            TranslateControls();
            // All inputs stay disabled until a Render call enables them through
            // EnableUserControls.
            DocumentTemplateComboBox.IsEnabled = false;
            DocumentLanguageComboBox.IsEnabled = false;
            GridPackingListExportSettings.Visibility = Visibility.Collapsed;
            ReloadButton.IsEnabled = false;
            ExpanderSettings.IsEnabled = false;
            PdfPrintSelector.IsEnabled = false;
            ButtonExport.IsEnabled = false;
            ExpanderSettings.IsExpanded = false;
            // Uses the expanded height of 350 or the collapsed height of 27 to match the state
            // just set; here it is always 27.
            ExpanderSettings.Height = ExpanderSettings.IsExpanded ? EXPANDER_SETTINGS_EXPANDED : EXPANDER_SETTINGS_COLLAPSED;

            LabelPreviewInformation.Content = string.Empty;
            CheckBoxForceLivePreview.IsChecked = false;
            CheckBoxForceLivePreview.Visibility = Visibility.Collapsed;

            // Signed export needs a webservice URL, so the sign button stays hidden when none is
            // configured.
            if (string.IsNullOrEmpty(_dataCollection.IxriNoSettings.WebserviceUrl))
            {
                ButtonSignExport.Visibility = Visibility.Collapsed;
            }

            AddRemotePrintingOptions();
            // Marked as initialized even though no exportables are loaded yet; FullyInitialized
            // also depends on the disposal flag.
            _isInitialized = true;
        }
        public void RenderNoDataPdf()
        {
            try
            {
                string filename = "no-data.pdf";

                // The German placeholder is chosen only when the configured language name is
                // exactly "Deutsch"; with a null collection the default file is used.
                if (_dataCollection?.Configuration.Language == "Deutsch")
                {
                    filename = "no-data-de.pdf";
                }

                string basePath = System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                string filePath = System.IO.Path.Combine(basePath, "content-files", filename);

                // Falls back to the default placeholder when the language-specific file is missing
                // under the content-files folder.
                if (!File.Exists(filePath))
                {
                    filePath = System.IO.Path.Combine(basePath, "content-files", "no-data.pdf");
                }

                // Nothing is shown when neither file exists or the control is being disposed; any
                // exception is logged, not thrown.
                if (File.Exists(filePath) && !_isDisposing)
                {
                    string filePreview = String.Format("file:\\\\\\{0}", filePath);
                    PdfPreviewWindow.Source = new Uri(filePreview);
                }
            }
            catch (Exception ex)
            {
                ExceptionLog.Log(ex);
            }
        }

        /// <summary>
        /// Initializes all the Datacollection values and the component specific ones (like OwnerType)
        /// Renders the Preview for the given exportables
        /// one should use this respectively only use one call for those methods 
        /// </summary>
        public void InitializeAndRender(DataCollection dataCollection, Window owner, List<IExportable> exportables, bool print = false, bool enablePrintOverride = true, bool showBackground = true)
        {
            // Initialize runs before the layout tweaks because it resets control states that the
            // packlist branch then overrides.
            Initialize(dataCollection, owner);

            //check if exportables are packlists
            if (exportables.Count > 0)
            {
                // Only the first exportable is checked, so a list is treated as packlists when its
                // first item is one.
                if (exportables.First() is PacklistExportable)
                {
                    DocumentTemplateComboBox.Width = 300;
                    DocumentSortingComboBox.Visibility = Visibility.Visible;
                }
            }
            RenderDispatched(exportables, print, enablePrintOverride, showBackground);
            _isInitialized = true;
        }

        /// <summary>
        /// A null expanderExpanded keeps the expander as it is, and the height is then set to match
        /// its final state.
        /// </summary>
        void EnableUserControls(bool enable, bool? expanderExpanded = null)
        {
            DocumentTemplateComboBox.IsEnabled = enable;
            DocumentLanguageComboBox.IsEnabled = enable;
            ReloadButton.IsEnabled = enable;
            ExpanderSettings.IsEnabled = enable;
            PdfPrintSelector.IsEnabled = enable;
            ButtonExport.IsEnabled = enable;
            // The sign button is shown only when the controls are enabled and a webservice URL
            // exists.
            if (string.IsNullOrEmpty(_dataCollection.IxriNoSettings.WebserviceUrl) || !enable)
            {
                ButtonSignExport.Visibility = Visibility.Collapsed;
            }
            else
            {
                ButtonSignExport.Visibility = Visibility.Visible;
            }
            ExpanderSettings.IsExpanded = expanderExpanded ?? ExpanderSettings.IsExpanded;
            ExpanderSettings.Height = ExpanderSettings.IsExpanded ? EXPANDER_SETTINGS_EXPANDED : EXPANDER_SETTINGS_COLLAPSED;
        }

        public void RenderDispatched(List<IExportable> listExportables, bool print = false, bool enablePrintOverride = true, bool showBackground = true, bool keepLanguage = false)
        {
            // Dispatcher.Invoke blocks until Render has finished on the UI thread, so background
            // callers can use this method and know the render is done when it returns.
            this.Dispatcher.Invoke(() =>
            {
                Render(listExportables, print, enablePrintOverride, showBackground, keepLanguage);
            });
        }

        const int EXPANDER_SETTINGS_EXPANDED = 350;
        const int EXPANDER_SETTINGS_COLLAPSED = 27;

        public void Render(List<IExportable> listExportables, bool print = false, bool enablePrintOverride = true, bool showBackground = true, bool keepLanguage = false)
        {
            // Controls are enabled first; if no templates are found below, the method returns
            // early with them still enabled.
            EnableUserControls(true);

            _print = print;
            _listExportables = listExportables;
            _enablePrintOverride = enablePrintOverride;

            if (_listExportables.Count > 0)
                _controlTranslator.TranslateTabItem(ExportablePropertiesTemplateTabItem, _listExportables[0].ExportName);

            // The owner type and all template and language decisions come from this first item,
            // which is taken before any device check splitting.
            IExportable sampleExportable = listExportables[0];
            OwnerType ownerType = OwnerType.GetTypeForObject(_dataCollection.Configuration, sampleExportable, true);

            Process sampleProcess = sampleExportable as Process;

            // Rapport and packlist exportables take their process from the wrapped Process, so
            // process-based template filtering applies to them too.
            if (sampleExportable is RapportExportable)
            {
                sampleProcess = (sampleExportable as RapportExportable).Process;
            }

            if (sampleExportable is PacklistExportable)
            {
                sampleProcess = (sampleExportable as PacklistExportable).Process;
            }

            var deviceCheckProtocol = sampleExportable as DeviceCheckProtocol;
            if (deviceCheckProtocol != null)
            {
                // An unsaved protocol with several articles is replaced by one clone per article.
                // For example, 3 articles remove the original and append 3 clones, each holding
                // one article, so each article gets its own document.
                if (string.IsNullOrEmpty(deviceCheckProtocol.DocumentHashcode) && deviceCheckProtocol.DeviceCheckArticles.Count > 1)
                {
                    listExportables.Remove(deviceCheckProtocol);
                    foreach (var item in deviceCheckProtocol.DeviceCheckArticles)
                    {
                        var deviceCheckProtocolClone = deviceCheckProtocol.CloneObject() as DeviceCheckProtocol;
                        deviceCheckProtocolClone.DeviceCheckArticles = new List<DeviceCheckArticle>();
                        deviceCheckProtocolClone.DeviceCheckArticles.Add(item);
                        listExportables.Add(deviceCheckProtocolClone);
                    }
                }
                else if (!string.IsNullOrEmpty(deviceCheckProtocol.DocumentHashcode))
                {
                    // A protocol with a stored document hash is replaced by the loaded document,
                    // so the saved PDF is exported instead of a newly generated one.
                    var document = new Document();
                    document.Hashcode = deviceCheckProtocol.DocumentHashcode;
                    document.Load();
                    document.LoadFile(false);
                    listExportables.Add(document);
                    listExportables.Remove(deviceCheckProtocol);
                }
            }



            // Runs in the background once _listExportables is assigned and the device check
            // protocols have been split.
            _ = Task.Run(() => LoadTranslationsForExportables());

            List<Template> templates = new List<Template>();
            List<Template> selectableTemplates = new List<Template>();
            if (sampleProcess != null)
            {
                // When the process has templates assigned, the client's templates are limited to
                // those hashcodes; otherwise every client template is kept.
                var clientTemplates = ClientController.GetTemplatesByClient(sampleProcess.Client, true);
                if (sampleProcess.ProcessTemplates.Count > 0)
                    clientTemplates = clientTemplates.Where(t => sampleProcess.ProcessTemplates.Select(pt => pt.TemplateHashcode).Contains(t.Hashcode)).ToList();
                templates = GetTemplatesForOwnerType(clientTemplates, sampleExportable, ownerType, ref selectableTemplates);
            }
            else
            {
                // Without a process, templates come from what the current user may access.
                templates = GetTemplatesForOwnerType(ClientController.GetTemplatesByPersonUser(_dataCollection.CurrentUser, true), sampleExportable, ownerType, ref selectableTemplates);
            }

            // Only RTF templates are offered, sorted by name.
            templates = templates.Where(t => t.TemplateDataType == TemplateDataType.Rtf).OrderBy(t => t.Name).ToList();
            DocumentTemplateComboBox.ItemsSource = templates;
            DocumentTemplateComboBox.Items.Refresh();
            ///dialog to inform user that no templates are avaialble
            if (templates.Count() == 0 && !ValidateProcessExport && !(sampleExportable is Document))
            {
                // No usable templates ends rendering with a popup, except in validation mode or
                // when the item is a stored document; the panel is closed only when the caller
                // asked for that.
                PopupControls.ShowValidationErrorPopup(_owner, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNoTemplatesForOwner"));
                if (CloseHandlerAfterExport && CloseHandler != null)
                {
                    CloseHandler(null, null);
                }
                return;
            }
            DocumentLanguageComboBox.ItemsSource = _dataCollection.Configuration.TranslationCollections;
            // The template is chosen in this order: the preset export template, then the
            // owner-type default, then, for device check protocols, the protocol's own template
            // (which may be null).
            Template selectTemplate = _exportTemplate;
            if (selectTemplate == null)
                selectTemplate = GetTemplateToSelectByOwnerType(ownerType, selectableTemplates);

            if (ownerType == OwnerType.DeviceCheckProtocol && sampleExportable is DeviceCheckProtocol)
            {
                selectTemplate = (sampleExportable as DeviceCheckProtocol).DeviceCheckTemplate?.Template;
            }


            // Falls back to the first template when the chosen one is null or not in the filtered
            // list.
            if (selectTemplate != null && DocumentTemplateComboBox.Items.Contains(selectTemplate))
                DocumentTemplateComboBox.SelectedItem = selectTemplate;
            else
                DocumentTemplateComboBox.SelectedIndex = 0;

            if (ownerType == OwnerType.Process)
            {
                GridAdditionalInformationPrintOverride.Visibility = enablePrintOverride ? Visibility.Visible : Visibility.Collapsed;
                // The default UI language is only a starting value; for processes with a linked
                // person it is replaced below unless keepLanguage is set or a preset template
                // exists.
                if (!keepLanguage && _exportTemplate == null)
                    DocumentLanguageComboBox.SelectedItem = _dataCollection.IxriNoSettings.DefaultUILanguage;

                if (sampleExportable is Process)
                {
                    if (((Process)sampleExportable).Person != null && !string.IsNullOrEmpty(((Process)sampleExportable).Person.SourceHashcode))
                    {
                        TranslationCollection personLanguage = _dataCollection.IxriNoSettings.DefaultUILanguage;
                        Person person = _dataCollection.GetPerson(((Process)sampleExportable).Person.SourceHashcode);
                        if (sampleExportable is Process)
                        {
                            Process process = (Process)sampleExportable;
                            if (person != null && person.DefaultUILanguage != null)
                            {
                                personLanguage = person.DefaultUILanguage;
                            }
                            if (!keepLanguage && _exportTemplate == null)
                            {
                                // The language is chosen in this order: the person's language if
                                // set, otherwise the default, and the process target language wins
                                // over both. ISO codes are compared without regard to case.
                                DocumentLanguageComboBox.SelectedItem = _dataCollection.Configuration.TranslationCollections.FirstOrDefault(tc => tc.IsoCode.ToLower() == personLanguage.IsoCode.ToLower());
                                if (process.TargetLanguage != null)
                                {
                                    DocumentLanguageComboBox.SelectedItem = _dataCollection.Configuration.TranslationCollections.FirstOrDefault(tc => tc.IsoCode.ToLower() == process.TargetLanguage.IsoCode.ToLower());
                                }
                            }
                            // SelectedItem is typed as object, so this compares by reference. When
                            // the template's default language differs from the chosen one, the
                            // first template with a matching default language is selected instead,
                            // if there is one.
                            if (DocumentTemplateComboBox.SelectedItem != null && DocumentLanguageComboBox.SelectedItem != ((Template)DocumentTemplateComboBox.SelectedItem).DefaultLanguage && _exportTemplate == null)
                            {
                                var foundTemplate = templates.FirstOrDefault(tpl => tpl.DefaultLanguage == DocumentLanguageComboBox.SelectedItem);
                                if (foundTemplate != null)
                                    DocumentTemplateComboBox.SelectedItem = foundTemplate;
                            }
                        }

                        // Called only when the process links to a person with a source hashcode;
                        // other processes keep the grid shown but this step is skipped.
                        RenderAdditionalInformationPrintOverride();
                    }
                }
                else
                    GridAdditionalInformationPrintOverride.Visibility = Visibility.Collapsed;
            }

            else if (ownerType == OwnerType.PackList)
            {
                GridPackingListExportSettings.Visibility = Visibility.Visible;
                // Clearing ItemsSource first makes the combo box take the sorting types again even
                // when the same source would be assigned.
                DocumentSortingComboBox.ItemsSource = null;
                DocumentSortingComboBox.ItemsSource = PackingListSortingType.GetTypes();
                DocumentSortingComboBox.SelectedIndex = 0;

            }

            // Index 1 of the selector means print mode and index 0 means PDF mode.
            if (print)
                PdfPrintSelector.SelectedIndex = 1;
            else
                PdfPrintSelector.SelectedIndex = 0;
            CheckboxPrintBackground.IsChecked = showBackground;

            //if just one template is available, render the global fields to export and the attachable documents
            RefreshExportablePropertiesListBox();
            RenderAttachableDocuments();

            //set the pdf handler expander based on client settings
            ExpanderSettings.IsExpanded = _dataCollection.Configuration.PdfHandlerSettingsIsExpanded;
            ExpanderSettings.Height = ExpanderSettings.IsExpanded ? EXPANDER_SETTINGS_EXPANDED : EXPANDER_SETTINGS_COLLAPSED;

            _isInitialized = true;

            //PDF Preview for multi exports is handled by the MultiPreviewHandler.
            if (Window.GetWindow(this) == null || Window.GetWindow(this) is PdfMultiHandler)
                GeneratePdfPreview(true);
            else
                GeneratePdfPreview(false);
        }

        public bool Render(Document document, string informationMessage = null)
        {
            bool hasDataForPreview = true;

            if (document != null && !_isDisposing)
            {
                // Shows a stored file, so template and language settings do not apply; the
                // controls are disabled and the expander is collapsed.
                EnableUserControls(false, false);
                document.LoadFile(false);
                // A fresh GUID in the temp file name keeps each preview file separate from earlier
                // ones.
                var uniqueId = Guid.NewGuid().ToString();
                _previewFileName = TempFileController.GetTempFileName($"IxriNoTemplatePreview{uniqueId}.pdf");
                File.WriteAllBytes(_previewFileName, document.File);
                var filePreview = FileController.GetHttpEncodedPreviewFileName(System.IO.Path.GetTempPath(), _previewFileName);
                PdfPreviewWindow.Source = new Uri(filePreview);
            }
            else
            {
                // A null document, or a control that is being disposed, shows the placeholder PDF
                // and makes the method return false.
                RenderNoDataPdf();
                informationMessage = _controlTranslator.TranslateCode("NoDataToDisplay");
                hasDataForPreview = false;
            }

            // When the caller gives no message, the standard uploaded-document notice is shown.
            if (string.IsNullOrEmpty(informationMessage))
            {
                informationMessage = _controlTranslator.TranslateCode("InformationUploadedDocumentPreview");
            }

            LabelPreviewInformation.Content = informationMessage;
            // The force-live-preview checkbox appears in both cases.
            CheckBoxForceLivePreview.Visibility = Visibility.Visible;

            return hasDataForPreview;
        }
        private void LoadTranslationsForExportables()
        {
            // Waits for Render to assign the list, sleeping 1, 2, 3 … ms; after 20 attempts, about
            // 210 ms in total, it gives up and logs.
            int attempts = 0;
            while (_listExportables == null)
            {
                attempts++;
                Thread.Sleep(attempts);

                if (attempts >= 20)
                    break;
            }

            if (_listExportables != null)
            {
                //set every position follow up and network
                foreach (var exportable in _listExportables.ToList())
                {
                    if (exportable is Process)
                    {
                        var process = (Process)exportable;
                        process.PreText = process.PreText;
                        process.PostText = process.PostText;
                        // Each process gets its position follow-up network and its process
                        // follow-up network, loaded for the current client.
                        var storer = new PositionFollowUpNodeNetworkStorer(_dataCollection.Client);
                        storer.Load(process.Positions);
                        process.FollowUpPositionNodeNetwork = (BasicNodeNetwork<Position, PositionFollowUpNodeConnection>)storer.NodeNetwork;

                        var processFollowUpnetworkStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
                        processFollowUpnetworkStorer.Load(process, ProcessNodeConnectionType.FollowUp);
                        process.FollowUpProcessNodeNetwork = (BasicNodeNetwork<Process, ProcessNodeConnection>)processFollowUpnetworkStorer.NodeNetwork;
                    }
                    else if (exportable is ProcessProjectProcessesGroup)
                    {
                        // Process groups get the same two networks for each member that has a
                        // process; members without one are skipped.
                        foreach (var processFollow in (exportable as ProcessProjectProcessesGroup).Processes)
                        {
                            if (processFollow.Process != null)
                            {
                                var storer = new PositionFollowUpNodeNetworkStorer(_dataCollection.Client);
                                storer.Load(processFollow.Process.Positions);
                                processFollow.Process.FollowUpPositionNodeNetwork = (BasicNodeNetwork<Position, PositionFollowUpNodeConnection>)storer.NodeNetwork;

                                var processFollowUpnetworkStorer = new ProcessNodeNetworkStorer(_dataCollection.Client);
                                processFollowUpnetworkStorer.Load(processFollow.Process, ProcessNodeConnectionType.FollowUp);
                                processFollow.Process.FollowUpProcessNodeNetwork = (BasicNodeNetwork<Process, ProcessNodeConnection>)processFollowUpnetworkStorer.NodeNetwork;

                            }
                        }
                    }
                    else if (exportable is IStorable)
                    {
                        // This runs on a worker thread, so the checkbox is translated through the
                        // dispatcher, and without waiting for it.
                        this.Dispatcher.BeginInvoke(new Action(() => _controlTranslator.TranslateCheckbox(CheckBoxForceArticleNumber, "CheckBoxArticleNumber")));
                    }
                }
            }
            else
                ExceptionLog.Log("LoadTranslationsForExportables _listExportables was null");
        }

    }
}
