/*
 * Summarises positions per cost center for a controlling grid. Setting Positions rebuilds the
 * ViewModels collection, which the grid reads through the control's own DataContext. Initialize
 * sets up the grid's columns from the configuration. Each row sums net totals as revenue and
 * normalised purchasing totals as costs, then derives the contribution margin and its percentage
 * of revenue.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using LiveCharts;
using LiveCharts.Wpf;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;


namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaktionslogik für CostCenterControllingUserControl.xaml
	/// </summary>
	public partial class CostCenterControllingUserControl : UserControl
	{
		public IndexedStorableDictionary<Position> Positions
		{
			get => _positions;
			set
			{
				_positions = value;

				// Every assignment rebuilds all rows, even when it assigns the same instance, so
				// changes made inside the collection appear only after Positions is set again.
				ReRenderDataGrid();
			}
		}
		IndexedStorableDictionary<Position> _positions;

		private DataCollection _dataCollection;

		public class CostCenterControllingViewModel
		{
			public CostCenter CostCenter { get; set; }
			public decimal Revenue { get; set; }
			public decimal Costs { get; set; }
			public decimal ContributionMargin { get; set; }
			public decimal ContributionMarginFactor { get; set; }

			public string ContributionMarginFactorColumn
			{
				get
				{
					return ContributionMarginFactor.ToString() + "%";
				}
			}

			public void CalculateContributionMargin()
			{
				CalculateContributionMargin(Revenue, Costs);
			}

			public void CalculateContributionMargin(decimal revenue, decimal costs)
			{
				ContributionMargin = revenue - costs;

				// Revenue 200 and costs 150 give a margin of 50 and a factor of 25, rounded to two
				// places. Revenue of zero or less sets the factor to 0, which also avoids dividing
				// by zero.
				if (revenue > 0)
					ContributionMarginFactor = System.Math.Round((ContributionMargin / revenue) * 100, 2);
				else
					ContributionMarginFactor = 0;
			}
		}

		public ObservableCollection<CostCenterControllingViewModel> ViewModels { get; set; }

		public CostCenterControllingUserControl()
		{
			InitializeComponent();
			this.DataContext = this;
			ViewModels = new ObservableCollection<CostCenterControllingViewModel>();
		}

		public void Initialize(DataCollection dataCollection)
		{
			_dataCollection = dataCollection;

			DataGridControls.RenderDataGridColumns(DataGridCostCenterControlling, _dataCollection.Configuration.CostCenterControllingColumns, true);
		}

		/// <summary>
		/// Gruppierung der Stellen nach Kostenstelle, 
		/// berechnung von Umsatz, Kosten und Deckungsbeitrag (absolut & relativ)
		/// </summary>
		public void ReRenderDataGrid()
		{
			// Gruppiert Positionen nach CostCenter 
			var costCenterGroups = (from p in Positions
									where !p.IsHelperPosition && (p.IsCharged || p.IsContainerChild)
									group p by p.CostCenter into CostCenterGroup
									orderby CostCenterGroup.Key?.Name
									select CostCenterGroup).AsEnumerable();

			// Rows are cleared and re-added in place rather than the collection being replaced, so
			// the bound grid picks up the change through collection notifications. Positions
			// without a cost center form one group with a null key, which sorts first.
			ViewModels.Clear();
			foreach (var group in costCenterGroups)
			{
				var vmCostCenter = new CostCenterControllingViewModel();
				vmCostCenter.CostCenter = group.Key;
				vmCostCenter.Revenue = group.Sum(p => p.TotalNet);
				vmCostCenter.Costs = group.Sum(p => p.PurchasingPriceNormalizedTotal);
				vmCostCenter.CalculateContributionMargin();

				ViewModels.Add(vmCostCenter);
			}
		}
	}
}
