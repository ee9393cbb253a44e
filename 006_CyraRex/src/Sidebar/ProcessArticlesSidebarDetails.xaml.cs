/*
 * Shows a process's positions in a data grid together with its subtotal, tax and total, and lets a
 * checkbox hide helper positions. RenderExpanderContentDetails stores the process it is given, and
 * both the checkbox command's availability check and its handler depend on that stored process.
 * When the checkbox changes, the handler re-renders from the shared
 * DataCollection.CurrentInstance. Grid columns are built only on the first render that has
 * positions, and the prices area is hidden when the current user lacks the process price-reading
 * right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Sidebar
{
	public partial class ProcessArticlesSidebarDetails : UserControl
	{
		/// <summary>
		/// Process from the most recent render; it stays null until RenderExpanderContentDetails
		/// runs, which keeps the checkbox command disabled.
		/// </summary>
		private Process _currentProcess;
		/// <summary>
		/// Filter flag read by GetPositions; true excludes helper positions from the grid.
		/// </summary>
		private bool _onlyArticleOrSupplyArticle;
		public RoutedCommand CommandCheckboxChanged = new RoutedCommand();

		public ProcessArticlesSidebarDetails()
		{
			InitializeComponent();
			HandleCommandBindings();
		}

		public void HandleCommandBindings()
		{
			// IsProcessSelected is the can-execute handler, so the checkbox only acts after a
			// process has been rendered.
			CommandBinding checkBinding = new CommandBinding(CommandCheckboxChanged, CheckboxChanged_Executed, IsProcessSelected);
			CommandBindings.Add(checkBinding);

			ShowOnlyArticleOrSupplyArticleCheckbox.Command = CommandCheckboxChanged;
		}

		private void IsProcessSelected(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = _currentProcess != null;
		}

		private void CheckboxChanged_Executed(object sender, RoutedEventArgs e)
		{
			try
			{
				// IsChecked is nullable, and an indeterminate state counts as unchecked.
				_onlyArticleOrSupplyArticle = ShowOnlyArticleOrSupplyArticleCheckbox.IsChecked.GetValueOrDefault(false);
				// Re-renders with DataCollection.CurrentInstance rather than the collection passed
				// to the last render call.
				RenderExpanderContentDetails(DataCollection.CurrentInstance, _currentProcess);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		public void TranslateControls(DataCollection dataCollection)
		{
			CultureControls.InitializeCulture(dataCollection);

			ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
			controlTranslator.TranslateCheckbox(ShowOnlyArticleOrSupplyArticleCheckbox, "CheckBoxHideHelperPositions");
			controlTranslator.TranslateLabel(LabelPositionsSubtotal, "FormSubtotal");
			controlTranslator.TranslateLabel(LabelPositionsTax, "FormTax");
			controlTranslator.TranslateLabel(LabelPositionsTotal, "FormTotal");
			controlTranslator.TranslateLabel(LabelPositionsSubtotalUnit, dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
			controlTranslator.TranslateLabel(LabelPositionsTaxUnit, dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
			controlTranslator.TranslateLabel(LabelPositionsTotalUnit, dataCollection.IxriNoSettings.DefaultCurrency.IsoCode);
			NoDataLabel.Content = dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
		}

		public void ResetExpanderContentDetails()
		{
			DataGridArticles.ItemsSource = null;
			LabelPositionsSubtotalValue.Content = string.Empty;
			LabelPositionsTaxValue.Content = string.Empty;
			LabelPositionsTotalValue.Content = string.Empty;
		}

		public void RenderExpanderContentDetails(DataCollection dataCollection, Process process)
		{
			_currentProcess = process;

			// With null or empty positions, the grid and value labels keep their previous content,
			// and only the price visibility check runs.
			if (_currentProcess.Positions != null && _currentProcess.Positions.Count > 0)
			{
				// Calculate display indices for all positions
				Position.CalculatePositionDisplayIndex(dataCollection.Configuration, _currentProcess.Positions);

				if (DataGridArticles.Columns.Count == 0)
				{
					DataGridControls.RenderDataGridColumns(DataGridArticles, dataCollection.Configuration.ShortPositionColumns);
				}

				DataGridArticles.ItemsSource = null;
				DataGridArticles.ItemsSource = GetPositions();

				// All three totals use the full Positions list, including helper and older
				// revisions, not only the filtered grid rows. "N2" follows the current culture, so
				// 1234.5 shows as "1,234.50" under en-US.
				LabelPositionsSubtotalValue.Content = Process.CalculateSubtotalDiscounted(_currentProcess.Positions, _currentProcess.ProcessDiscount).ToString("N2");
				LabelPositionsTaxValue.Content = Process.CalculateTaxValue(_currentProcess.Positions, _currentProcess.ProcessDiscount).ToString("N2");
				LabelPositionsTotalValue.Content = Process.CalculateTotalValue(_currentProcess.Positions, _currentProcess.ProcessDiscount).ToString("N2");
			}

			HandlePricesVisibility(dataCollection);
		}

		/// <summary>
		/// Keeps positions where IsLastRevision is true and, when the checkbox is on, also drops
		/// helper positions, then sorts by Order. For example, orders 3, 1, 2 where 2 is a helper
		/// come out as 1, 2, 3 unchecked and 1, 3 checked.
		/// </summary>
		private List<Position> GetPositions()
		{
			var selectedArticleGroups = new List<Position>();

			if (!_onlyArticleOrSupplyArticle)
			{
				selectedArticleGroups = _currentProcess.Positions.Where(p => p.IsLastRevision).ToList();
			}
			else
			{
				selectedArticleGroups = _currentProcess.Positions.Where(p => p.IsLastRevision && !p.IsHelperPosition).ToList();
			}

			return selectedArticleGroups.OrderBy(p => p.Order).ToList();
		}

		private void HandlePricesVisibility(DataCollection dataCollection)
		{
			// Only ever hides the prices grid and never makes it visible again, so once hidden it
			// stays hidden for this control instance.
			if (!UserRightsController.ProoveUserRight(dataCollection.Configuration, dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
			{
				GridPrices.Visibility = Visibility.Hidden;
			}
		}
	}
}
