/*
 * Hosts a single ProcessEmploymentSidebarDetails control and forwards to it initialization with
 * the owner window and DataCollection, rendering of either one process or a list of positions, and
 * cleanup. The tab has no state or logic of its own.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace CyraRex.Resources
{
    public partial class ProcessEmploymentTabUserControl : UserControl
    {
        public ProcessEmploymentTabUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            ProcessEmploymentSidebarDetails.Initialize(owner, dataCollection);
        }

        public void RenderExpanderContentDetails(Process process)
        {
            ProcessEmploymentSidebarDetails.RenderExpanderContentDetails(process);
        }
        public void RenderExpanderContentDetails(List<Position> positions)
        {
            ProcessEmploymentSidebarDetails.RenderExpanderContentDetails(positions);
        }
        public void CleanUpGarbage()
        {
            ProcessEmploymentSidebarDetails.CleanUpGarbage();
        }
    }
}
