/*
 * Shows the colour legends that explain process-screen highlighting for rentals, services, orders
 * and invoices. Initialize stores the data collection and fills every legend text and headline
 * tooltip from its translation table, so it has to run before Translate is called on its own.
 * ShowChart then switches the rental, service and order legends between visible and collapsed. The
 * invoice legend keeps whatever visibility the XAML gives it.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using System.Windows.Controls;
using LiveCharts;
using LiveCharts.Wpf;

namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaktionslogik für HighlightingChartUserControl.xaml
	/// </summary>
	public partial class HighlightingChartUserControl : UserControl
	{
		/// <summary>
		/// Source of the translation table. It stays null until Initialize runs, and Translate
		/// reads it without a check.
		/// </summary>
		private DataCollection _dataCollection;

		public HighlightingChartUserControl()
		{
			// Any exception from InitializeComponent is caught and discarded, so the constructor
			// never throws.
			try
			{
				InitializeComponent();
			}
			catch
			{

			}
		}

		public void Initialize(DataCollection dataCollection)
		{
			_dataCollection = dataCollection;
			// Because Translate runs here, the texts are filled once per Initialize, and a later
			// call to Translate replaces them with fresh lookups.
			Translate();
		}

		public void ShowChart(bool rental, bool service, bool order)
		{
			// Collapsed, unlike Hidden, frees the legend's layout space, so the remaining legends
			// close up. For example, ShowChart(true, false, false) leaves the rental scale as the
			// only one of these three taking room.
			RentalDescriptionScale.Visibility = rental ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			ServiceDescriptionScale.Visibility = service ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
			OrderDescriptionScale.Visibility = order ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
		}

		public void Translate()
		{
			// The rental legend has a headline with a tooltip and six colour entries: gray, green,
			// blue, red, yellow and orange. Each text is whatever the lookup returns for its key.
			TextBlockDefinitionScaleRentalHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleHeadline");
			TextBlockDefinitionScaleRentalHeadline.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleToolTip");
			TextBlockDefinitionScaleRentalGray.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleGray");
			TextBlockDefinitionScaleRentalGreen.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleGreen");
			TextBlockDefinitionScaleRentalBlue.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleBlue");
			TextBlockDefinitionScaleRentalRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleRed");
			TextBlockDefinitionScaleRentalYellow.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleYellow");
			TextBlockDefinitionScaleRentalOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenRentalDescriptionScaleOrange");
			
			// The service legend has three colour entries: red, yellow and orange.
			TextBlockDefinitionScaleServiceHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleHeadline");
			TextBlockDefinitionScaleServiceHeadline.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleToolTip");
			TextBlockDefinitionScaleServiceRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleRed");
			TextBlockDefinitionScaleServiceYellow.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleYellow");
			TextBlockDefinitionScaleServiceOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenServiceDescriptionScaleOrange");
			
			// The order legend has five colour entries, including pink.
			TextBlockDefinitionScaleOrderHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScaleHeadline");
			TextBlockDefinitionScaleOrderHeadline.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScaleToolTip");
			TextBlockDefinitionScaleOrderGreen.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScaleGreen");
			TextBlockDefinitionScaleOrderPink.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScalePink");
			TextBlockDefinitionScaleOrderRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScaleRed");
			TextBlockDefinitionScaleOrderYellow.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScaleYellow");
			TextBlockDefinitionScaleOrderOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenOrderDescriptionScaleOrange");
			
			// The invoice legend has four entries. Its pink entry uses the DunningBlock key
			// instead of the ProcessScreen…DescriptionScale pattern that the other texts follow.
			TextBlockDefinitionScaleInvoiceHeadline.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInvoiceDescriptionScaleHeadline");
			TextBlockDefinitionScaleInvoiceHeadline.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInvoiceDescriptionScaleToolTip");
			TextBlockDefinitionScaleInvoiceYellow.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInvoiceDescriptionScaleYellow");
			TextBlockDefinitionScaleInvoiceOrange.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInvoiceDescriptionScaleOrange");
			TextBlockDefinitionScaleInvoiceRed.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessScreenInvoiceDescriptionScaleRed");
			TextBlockDefinitionScaleInvoicePink.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DunningBlock");
		}
	}
}
