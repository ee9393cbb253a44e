/*
 * Shows a process's cost, day, weight and volume figures plus a grid of validation errors. Every
 * figure comes from the process's precalculated properties rather than being computed from its
 * positions, and the control keeps no state between calls. ResetExpanderContentDetails clears the
 * texts, the weight icon and the grid, and RenderExpanderContentDetails fills them. Price labels
 * are hidden when the current user lacks the process price-reading right.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using ValidationError = IxriNo.DataWarehouse.Models.ValidationError;

namespace CyraRex.Sidebar
{
	public partial class ProcessReviewSidebarDetails : UserControl
	{
		public ProcessReviewSidebarDetails()
		{
			InitializeComponent();
		}

		public void TranslateControls(DataCollection dataCollection)
		{
			CultureControls.InitializeCulture(dataCollection);

			ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
			controlTranslator.TranslateLabel(LabelPositionsSubtotal, "FormSubtotal");
			controlTranslator.TranslateLabel(LabelPositionsTax, "FormTax");
			controlTranslator.TranslateLabel(LabelPositionsTotal, "FormTotal");
			controlTranslator.TranslateLabel(LabelChargedDays, "FormChargedDays");
			controlTranslator.TranslateLabel(LabelTotalDays, "FormTotalDays");
			controlTranslator.TranslateLabel(LabelWeight, "FormGrossWeight");
			controlTranslator.TranslateLabel(LabelVolume, "FormGrossVolume");
			controlTranslator.TranslateLabel(LabelValidations, "Validations");
			NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoErrorsFound");

			// The currency code is passed through TranslateCode here, while the unit labels below
			// show the configured weight and cubic units unchanged.
			LabelPositionsSubtotalUnit.Content = controlTranslator.TranslateCode(dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
			LabelPositionsTaxUnit.Content = controlTranslator.TranslateCode(dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
			LabelPositionsTotalUnit.Content = controlTranslator.TranslateCode(dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);

			LabelReviewWeightUnit.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.WeightUnit;
			LabelVolumeUnit.Content = dataCollection.IxriNoSettings.DefaultUnitFormat.CubicUnit;
		}

		public void ResetExpanderContentDetails()
		{
			LabelPositionsSubtotalValue.Text = string.Empty;
			LabelPositionsTaxValue.Text = string.Empty;
			LabelPositionsTotalValue.Text = string.Empty;
			LabelChargedDaysValue.Text = string.Empty;
			LabelTotalDaysValue.Text = string.Empty;
			LabelWeightValue.Text = string.Empty;
			LabelVolumeValue.Text = string.Empty;
			WeightIconUserControl.ResetIcon();
			DataGridValidations.ItemsSource = null;
		}

		public void RenderExpanderContentDetails(DataCollection dataCollection, Process process, List<ValidationError> validationErrors)
		{
			// Costs
			LabelPositionsSubtotalValue.Text = process.SubtotalDiscountedPrecalculated.ToString("N2");
			LabelPositionsTaxValue.Text = process.TaxValuePrecalculated.ToString("N2");
			LabelPositionsTotalValue.Text = process.TotalPrecalculated.ToString("N2");

			// Days
			LabelChargedDaysValue.Text = process.AmountChargedDaysPrecalculated.ToString();
			// The total counts charged days plus roll days, so 10 charged and 3 roll days show 13.
			LabelTotalDaysValue.Text = (process.AmountChargedDaysPrecalculated + process.AmountRollDaysPrecalculated).ToString();

			// Weight
			decimal weight = process.TotalGrossWeightPrecalculated;
			LabelWeightValue.Text = weight.ToString("N2");
			// The icon is chosen from the same weight value shown in the label and is cleared
			// again by ResetExpanderContentDetails.
			WeightIconUserControl.SetIcon(dataCollection, weight);

			// Volume
			LabelVolumeValue.Text = process.TotalGrossVolumePrecalculated.ToString("N2");

			// Validations
			if (DataGridValidations.Columns.Count == 0)
			{
				DataGridValidations.Columns.Clear();
				DataGridControls.RenderDataGridColumns(DataGridValidations, dataCollection.Configuration.ValidationColumns);
			}

			DataGridValidations.ItemsSource = validationErrors;
			// Refresh makes the grid re-read its items even when the same list instance is passed
			// again, since assigning an unchanged ItemsSource does not rebind.
			DataGridValidations.Items.Refresh();

			HandlePricesVisibility(dataCollection);
		}

		private void HandlePricesVisibility(DataCollection dataCollection)
		{
			// All nine price labels (caption, value and unit for subtotal, tax and total) are
			// hidden together and are never made visible again here.
			if (!UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
			{
				LabelPositionsSubtotal.Visibility = Visibility.Hidden;
				LabelPositionsSubtotalValue.Visibility = Visibility.Hidden;
				LabelPositionsSubtotalUnit.Visibility = Visibility.Hidden;
				LabelPositionsTax.Visibility = Visibility.Hidden;
				LabelPositionsTaxValue.Visibility = Visibility.Hidden;
				LabelPositionsTaxUnit.Visibility = Visibility.Hidden;
				LabelPositionsTotal.Visibility = Visibility.Hidden;
				LabelPositionsTotalValue.Visibility = Visibility.Hidden;
				LabelPositionsTotalUnit.Visibility = Visibility.Hidden;
			}
		}
	}
}
