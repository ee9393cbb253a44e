/*
 * Shows an article's average buying price, selling price and revenue, and lets the user edit three
 * setup-time values. Initialize must run first: it stores the data collection, wires the calculate
 * command to its button and fills the labels from the translation collection. AugmentForm then
 * stores the article summary and writes its values into the text boxes, showing the setup-time
 * panel only when the CaseConfigurator setting is on. The calculate command passes the stored data
 * collection and article to ArticleController.UpdatePriceInfo and then redisplays the three
 * averages. Save writes back only the setup-time values that parse as decimals.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ArticleSellingPriceInfoUserControl.xaml
    /// </summary>
    public partial class ArticleSellingPriceInfoUserControl : UserControl
    {
        /// <summary>
        /// Set by Initialize. AugmentForm and TranslateControls read it, so calling them before
        /// Initialize throws a NullReferenceException.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Set by AugmentForm. If the command runs before AugmentForm, this is null, and the
        /// resulting exception is caught and logged by the command handler.
        /// </summary>
        private ArticleSummary _article;
        /// <summary>
        /// Read by CanCalculate, so a read-only form also reports the command as not executable.
        /// </summary>
        private bool _isReadOnly;

        public RoutedCommand CommandCalculate = new RoutedCommand();

        public ArticleSellingPriceInfoUserControl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Initialize calls this, so calling Initialize again adds a second binding for the same
        /// command.
        /// </summary>
        public void HandleCommandBindings()
        {
            //Information for Calculate Command
            CommandBinding commandBindingCalculate = new CommandBinding(CommandCalculate,
                    new ExecutedRoutedEventHandler(CommandCalculate_Executed),
                    new CanExecuteRoutedEventHandler(CanCalculate));
            CommandBindings.Add(commandBindingCalculate);

            ButtonCalculate.Command = CommandCalculate;
        }

        private void CanCalculate(object sender, CanExecuteRoutedEventArgs e)
        {
            // The button is disabled in two ways: through this CanExecute result, and through the
            // IsEnabled value that EnableReadOnlyForm sets directly.
            e.CanExecute = !_isReadOnly;
        }

        private void CommandCalculate_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                ArticleController.UpdatePriceInfo(_dataCollection, _article);

                // This runs after the update so the text boxes show the recalculated averages. If
                // the update throws, this step is skipped and the old values stay visible.
                RefreshForm();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void RefreshForm()
        {
            // "N2" uses the current culture and always shows two decimals with group separators.
            // For example, 1234.5 is shown as "1,234.50" under en-US.
            TextBoxBuyingPrice.Text = _article.AverageBuyingPrice.ToString("N2");
            TextBoxSellingPrice.Text = _article.AverageSellingPrice.ToString("N2");
            TextBoxRevenue.Text = _article.AverageRevenue.ToString("N2");
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            ButtonCalculate.IsEnabled = !isReadOnly;
        }

        private void TranslateControls()
        {
            LabelBuyingPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormBuyingPriceAverage");
            LabelSellingPrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSellingPriceAverge");
            LabelRevenue.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormRevenueAverage");
            ButtonCalculate.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipCalculateAveragePriceInfo");

            LabelSetUpTime1.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSetUpTime1");
            LabelSetUpTime2.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSetUpTime2");
            LabelSetUpTimePrice.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSetUpTimePrice");

            // Both setup-time unit labels use the same minutes key.
            LabelSetUpTime1Unit.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SlipRuntimeMinutes"); 
            LabelSetUpTime2Unit.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SlipRuntimeMinutes");
            LabelSetUpTimePriceUnit.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("SetUpTimePriceUnit");
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            HandleCommandBindings();
            TranslateControls();
        }

        public void AugmentForm(ArticleSummary summary)
        {
            _article = summary;

            // This setting only hides or shows the panel. Save still writes the setup-time values
            // from its text boxes either way.
            if (_dataCollection.IxriNoSettings.CaseConfigurator)
            {
                PanelCaseConfigurator.Visibility = Visibility.Visible;
            }
            else
            {
                PanelCaseConfigurator.Visibility = Visibility.Collapsed;
            }

            TextBoxBuyingPrice.Text = summary.AverageBuyingPrice.ToString("N2");
            TextBoxSellingPrice.Text = summary.AverageSellingPrice.ToString("N2");
            TextBoxRevenue.Text = summary.AverageRevenue.ToString("N2");
            // Setup times use the same N2 format so that Save can parse them back.
            TextBoxSetupTime1.Text = summary.SetupTime1.ToString("N2");
            TextBoxSetupTime2.Text = summary.SetupTime2.ToString("N2");
            TextBoxSetupTimePrice.Text = summary.SetupTimePrice.ToString("N2");
        }

        /// <summary>
        /// decimal.TryParse uses the current culture and accepts group separators, so "1,234.50"
        /// parses back to 1234.50. Text that does not parse leaves the summary's previous value
        /// unchanged. The averages are never written back.
        /// </summary>
        public void Save(ArticleSummary summary)
        {
            if (decimal.TryParse(TextBoxSetupTime1.Text, out decimal setupTime1))
            {
                summary.SetupTime1 = setupTime1;
            }

            if(decimal.TryParse(TextBoxSetupTime2.Text, out decimal setupTime2))
            {
                summary.SetupTime2 = setupTime2;
            }

            if(decimal.TryParse(TextBoxSetupTimePrice.Text, out decimal setupTimePrice))
            {
                summary.SetupTimePrice = setupTimePrice;
            }
        }
    }
}
