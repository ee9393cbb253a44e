/*
 * Shows a searchable list of error solutions for service model types in a window, with the
 * selected entry's short description, formatted long description, solution text, helpfulness score
 * and linked documents. The data grid is filled by FilterData from the shared DataCollection,
 * narrowed by the type combo box and the search text, and each of those controls refilters it when
 * it changes. Selecting a row stores it in _selectedSolution, renders its RTF fields and reloads
 * its documents. Raising the helpfulness score saves the entry through StoringProcessor and
 * disables the button for that entry until the window closes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    public partial class ServiceModelErrorSolutionBrowser
    {
        #region member
        /// <summary>
        /// Hashcodes of solutions whose score was raised while this window is open. ShowSolution
        /// checks this list so one entry cannot be raised twice in the same window.
        /// </summary>
        private readonly List<string> _incrementedSolutions = new List<string>();
        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Current grid row. It is set before ShowSolution and the document loading run, and both
        /// read it.
        /// </summary>
        ServiceModelErrorSolution _selectedSolution;
        #endregion
        #region construct and finalize
        public ServiceModelErrorSolutionBrowser(DataCollection dataCollection)
        {
            Initialize(dataCollection);
        }
        #endregion
        #region methods
        private void Initialize(DataCollection dataCollection)
        {
            // InitializeComponent must run first, because every step below uses the XAML controls
            // it creates.
            InitializeComponent();

            _dataCollection = dataCollection;
            _controlTranslator = ControlTranslator.Instance(dataCollection);

            TranslateControls();
            HandleCommandBindings();

            // Builds the grid columns from the column settings stored in the configuration.
            DataGridControls.RenderDataGridColumns(DataGridErrorSolutions, _dataCollection.Configuration.ServiceModelErrorSolutionColumns, true);

            TextBoxSearch.TextChanged += TextBoxFilterSearchMaterial_TextChanged;
            ComboBoxServiceModelType.SelectionChanged += ComboBoxServiceModelType_SelectionChanged;
            DataGridErrorSolutions.SelectionChanged += DataGridErrorSolutions_SelectionChanged;

            ComboBoxServiceModelType.ItemsSource = _dataCollection.ServiceModelTypes.ToList();

            // Fills the grid once with the unfiltered list, since the combo box starts with no
            // selection and the search box starts empty.
            FilterData();

            ResetButtonFilter.Click = ResetButtonFilter_Click;

            // Selecting row 0 raises the grid's SelectionChanged event, so the first solution is
            // shown without a user click.
            DataGridErrorSolutions.SelectedIndex = 0;

            // The document tab here only lists and opens documents, so the create, delete and
            // notice elements are hidden.
            DocumentUserControl.ButtonDelete.Visibility = Visibility.Hidden;
            DocumentUserControl.ButtonNew.Visibility = Visibility.Hidden;
            DocumentUserControl.TextBlockInfoNotice.Visibility = Visibility.Hidden;
            DocumentUserControl.ImageInfoNotice.Visibility = Visibility.Hidden;
        }
        private void ResetButtonFilter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBoxSearch.Text = string.Empty;
                // Clearing the combo box may also raise its SelectionChanged event and refilter.
                // The explicit FilterData call ensures the grid ends up showing the full list.
                ComboBoxServiceModelType.SelectedItem = null;

                FilterData();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }
        private void DataGridErrorSolutions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The field must be assigned before the next two calls, because ShowSolution
                // checks it against the raised list and InitializeTabDocuments loads documents for
                // it.
                _selectedSolution = (ServiceModelErrorSolution)DataGridErrorSolutions.SelectedItem;
              
                ShowSolution(DataGridErrorSolutions.SelectedItem as ServiceModelErrorSolution);

                AugmentFormDocuments(_selectedSolution);
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void ShowSolution(ServiceModelErrorSolution serviceModelErrorSolution)
        {
            TextBoxErrorShortDescription.Content = serviceModelErrorSolution.ErrorShortDescription;
            RtfTextBlockErrorLongDescription.Document = new FlowDocument();
            // Each RTF field is decoded with the system default encoding into a fresh
            // FlowDocument, then loaded through a TextRange spanning that whole document.
            var rtTextRange = new TextRange(RtfTextBlockErrorLongDescription.Document.ContentStart, RtfTextBlockErrorLongDescription.Document.ContentEnd);
            var rtfMemoryStream = new MemoryStream(Encoding.Default.GetBytes(serviceModelErrorSolution.ErrorLongDescriptionFormatted));
            rtTextRange.Load(rtfMemoryStream, DataFormats.Rtf);

            RtfTextBlockSolution.Document = new FlowDocument();
            var rtTextRange2 = new TextRange(RtfTextBlockSolution.Document.ContentStart, RtfTextBlockSolution.Document.ContentEnd);
            var rtfMemoryStream2 = new MemoryStream(Encoding.Default.GetBytes(serviceModelErrorSolution.SolutionFormatted));
            rtTextRange2.Load(rtfMemoryStream2, DataFormats.Rtf);

            LabelHelpfulnessScore.Content = serviceModelErrorSolution.HelpfulnessScore;
            // The button is enabled only if this entry's hashcode is not already in
            // _incrementedSolutions, so a score raised once stays locked when the row is
            // reselected.
            ButtonIncrementHelpfulness.IsEnabled = !_incrementedSolutions.Contains(_selectedSolution?.Hashcode ?? string.Empty);
        }

        private void ComboBoxServiceModelType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                FilterData();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void TextBoxFilterSearchMaterial_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                FilterData();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void ButtonIncrementHelpfulness_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_selectedSolution != null)
                {
                    // For example, a score of 4 becomes 5. HasChanged marks the entry as modified
                    // before it is passed to StoringProcessor.HandleStorable, and the label is
                    // refreshed from the new value.
                    _selectedSolution.HelpfulnessScore++;
                    _selectedSolution.HasChanged = true;
                    _incrementedSolutions.Add(_selectedSolution.Hashcode);
                    ButtonIncrementHelpfulness.IsEnabled = false;
                    LabelHelpfulnessScore.Content = _selectedSolution.HelpfulnessScore;
                    StoringProcessor.HandleStorable(_selectedSolution);
                }
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }

        public void FilterData()
        {
            // Works on a copy of the collection, so filtering never changes the shared
            // DataCollection.
            var solutions = _dataCollection.ServiceModelErrorSolutions.ToList();

            if (ComboBoxServiceModelType.SelectedItem != null)
            {
                // Keeps only solutions whose type hashcode equals the selected type's hashcode.
                solutions = solutions.Where(s => s.ServiceModelTypeHashcode ==
                                                 (ComboBoxServiceModelType.SelectedItem as ServiceModelType)?.Hashcode).ToList();
            }

            if (!string.IsNullOrEmpty(TextBoxSearch.Text))
            {
                // Case-insensitive substring match on the short description. For example, the
                // search text "time" matches "Connection Timeout". Both filters apply together, so
                // a row must pass each active one.
                solutions = solutions.Where(s => s.ErrorShortDescription.IndexOf
                    (TextBoxSearch.Text, StringComparison.InvariantCultureIgnoreCase) != -1).ToList();
            }
            DataGridErrorSolutions.ItemsSource = solutions;
            // Refreshes the grid's item view so it reflects the newly assigned list.
            DataGridErrorSolutions.Items.Refresh();
        }

        public void HandleCommandBindings()
        {
        }

        private void TranslateControls()
        {
            _controlTranslator.TranslateWindow(this, "TitleServiceModelErrorSolutionBrowser");
            _controlTranslator.TranslateLabel(LabelSearch, "FormSearch");
            _controlTranslator.TranslateLabel(LabelServiceModelType, "FormServiceModelType");
            _controlTranslator.TranslateLabel(LabelErrorShortDescription, "FormErrorShortDescription");
            _controlTranslator.TranslateLabel(LabelErrorLongDescription, "FormErrorLongDescription");
            _controlTranslator.TranslateLabel(LabelSolution, "FormSolution");
            _controlTranslator.TranslateButton(ButtonClose, "ButtonClose");

            _controlTranslator.TranslateTabItem(TabItemGeneral, "TabItemGeneral");
            _controlTranslator.TranslateTabItem(TabItemDocuments, "TabItemDocuments");
            _controlTranslator.TranslateLabel(LabelHelpfulness, "FormHelpfulness");
      
            _controlTranslator.TranslateToolTipOfButton(ButtonIncrementHelpfulness, "ToolTipIncrementHelpfulness");

        }

        #region documents
        private void InitializeTabDocuments()
        {
            // Loads the documents owned by the selected solution on every row change. They are
            // fetched through the configuration and client in DataCollection and keyed by the
            // solution's hashcode and owner type.
            _selectedSolution.Documents = Document.LoadDocuments(_dataCollection.Configuration, _dataCollection.Client, _selectedSolution.Hashcode, 
                DataWarehouse.Models.Enum.OwnerType.ServiceModelErrorSolution, string.Empty);
            // Hands the document control this window and the solution as owner before the document
            // list is assigned to it.
            DocumentUserControl.Initialize(_dataCollection, this, DataWarehouse.Models.Enum.OwnerType.ServiceModelErrorSolution,
                _selectedSolution, null);
        }
        private void AugmentFormDocuments(ServiceModelErrorSolution serviceModelErrorSolution)
        {
            InitializeTabDocuments();
            // Relies on InitializeTabDocuments having just filled Documents on this same object,
            // since it is the value held in _selectedSolution.
            DocumentUserControl.Documents = serviceModelErrorSolution.Documents;
        }
        /// <summary>
        /// Passes errorMessage by reference so the document control can fill in the reason when its
        /// content is not valid.
        /// </summary>
        private bool TabDocumentsIsValid(ref string errorMessage) => DocumentUserControl.IsValid(ref errorMessage);
        #endregion
        #region window events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes the splash screen once the window has loaded, then brings this window to
                // the front.
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the owning window, if one was set, after this window closes.
                Owner?.Activate();
            }
            catch (Exception exception)
            {
                exception.Log(null);
            }
        }
        #endregion
        #endregion
    }
}
