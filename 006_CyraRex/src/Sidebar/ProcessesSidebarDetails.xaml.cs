/*
 * Hosts a process tab user control in the sidebar and points it at the processes related to one
 * selected entity. Each RenderExpanderContentDetails overload first reinitializes the embedded
 * control with the owner, the data collection, the tab manager instance and the process tab key.
 * Only then does it ask the control to show processes for the person, crew, person user,
 * transport, article or article summary it received. Reset and cleanup calls are passed straight
 * through to the embedded control, and this class keeps no state of its own.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Sidebar
{
    /// <summary>
    /// Interaction logic for ProcessesSidebarDetails.xaml
    /// </summary>
    public partial class ProcessesSidebarDetails : UserControl
    {
        public ProcessesSidebarDetails()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            //initialize normal process tab user control
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            CultureControls.InitializeCulture(dataCollection);


            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);


        }

        //reset
        public void ResetExpanderContentDetails()
        {
            // Resetting only clears the processes in the embedded control, because nothing is held
            // here.
            this.ProcessTabUserControl.ResetProcesses();
        }

        //Person Selection
        public void RenderExpanderContentDetails(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Person person)
        {
            // Reinitializing before the display call makes each render start from the same setup
            // as Initialize, using the owner and data collection given to this call.
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
            this.ProcessTabUserControl.DisplayProcessesForPerson(dataCollection, person);
        }

        //Crew Selection
        public void RenderExpanderContentDetails(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Crew crew)
        {
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
            this.ProcessTabUserControl.DisplayProcessesForCrew(dataCollection, crew);
        }

        //PersonUser Selection
        public void RenderExpanderContentDetails(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.PersonUser agent)
        {
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
            this.ProcessTabUserControl.DisplayProcessesForPersonUser(dataCollection, agent);
        }
        

        //Transport Selection
        public void RenderExpanderContentDetails(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.Transport transport)
        {
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
            this.ProcessTabUserControl.DisplayProcessesForTransport(dataCollection, transport);
        }

        //Object Selection
        public void RenderExpanderContentDetails(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.ArticleInstance article)
        {
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
            // Article instances and article summaries use separate display methods on the embedded
            // control, so each overload must call its own one.
            this.ProcessTabUserControl.DisplayProcessesForArticle(dataCollection, article);
        }

        //Article Summary Selection
        public void RenderExpanderContentDetails(Window owner, DataCollection dataCollection, IxriNo.DataWarehouse.Models.Storable.ArticleSummary articleSummary)
        {
            this.ProcessTabUserControl.Initialize(owner, dataCollection, TabManager.GetInstantiatedTabManager(), IxriNo.DataWarehouse.Models.Enum.TabManagerTabs.Process.StringValue, true, null);
            this.ProcessTabUserControl.DisplayProcessesForArticleSummary(dataCollection, articleSummary);
        }

        //clean up unnecessary CommandBindings
        public void CleanUpGarbage()
        {
            // Command cleanup belongs to the embedded control, so this only passes the call on.
            this.ProcessTabUserControl.CleanUpGarbage();
        }
    }
}
