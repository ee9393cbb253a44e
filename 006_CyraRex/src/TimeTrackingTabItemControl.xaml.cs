/*
 * Hosts a time-tracking filter and a grid of entries inside one WPF tab. Initialize must run
 * before the other methods because it stores the owner window, data collection and person, and
 * wires the filter into the grid. AugmentForm can then pin the person, process or project filter
 * to fixed values. CleanUpGarbage passes cleanup on to the grid.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex
{
    public partial class TimeTrackingTabItemControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private SynchronizingLogDataAccessObject _syncLogDao;
        private Person _currentPerson;

        public TimeTrackingTabItemControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, Person person)
        {
            this._owner = owner;
            this._dataCollection = dataCollection;
            this._currentPerson = person;
            // The filter is set up before the grid because the grid receives this same filter
            // instance on the next line.
            this.TimeTrackingFilter.Initialize(this._dataCollection, this._owner, true);
            this.GridTimeTracking.Initialize(this._owner, this._dataCollection, this.TimeTrackingFilter, this._currentPerson);
            this._syncLogDao = new SynchronizingLogDataAccessObject(this._dataCollection);
        }

        public void AugmentForm(Person person = null, Process process = null, Project project = null)
        {
            // Each non-null argument disables its select button so the value cannot be changed,
            // shows its text and sets it on the filter. A null argument leaves that filter
            // untouched.
            if (person != null)
            {
                this.TimeTrackingFilter.ButtonSelectPerson.IsEnabled = false;
                this.TimeTrackingFilter.TextBoxPerson.Text = person.ToString();
                this.TimeTrackingFilter.FilterPerson = person;
            }

            if (process != null)
            {
                this.TimeTrackingFilter.ButtonSelectProcess.IsEnabled = false;
                this.TimeTrackingFilter.TextBoxProcess.Text = process.ToString();
                this.TimeTrackingFilter.FilterProcess = process;
            }

            if (project != null)
            {
                this.TimeTrackingFilter.ButtonSelectProject.IsEnabled = false;
                this.TimeTrackingFilter.TextBoxProject.Text = project.ToString();
                this.TimeTrackingFilter.FilterProject = project;
            }

            // Reassigns the filter to the grid after any pinned values have been set.
            this.GridTimeTracking.TimeTrackingFilter = this.TimeTrackingFilter;
        }

        public void CleanUpGarbage()
        {
            this.GridTimeTracking.CleanUpGarbage();
        }
    }
}
