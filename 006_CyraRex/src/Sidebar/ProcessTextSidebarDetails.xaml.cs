/*
 * Hosts the process text sidebar panel: the constructor loads its XAML, TranslateControls applies
 * the data collection's culture, and ResetExpanderContentDetails has nothing to clear.
 */
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Sidebar
{
	public partial class ProcessTextSidebarDetails : UserControl
	{
		public ProcessTextSidebarDetails()
		{
			InitializeComponent();
		}

		public void TranslateControls(DataCollection dataCollection)
		{
			CultureControls.InitializeCulture(dataCollection);

			ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
		}

		public void ResetExpanderContentDetails()
		{
		}
	}
}
