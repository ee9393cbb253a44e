/*
 * Shows and edits the notices attached to whichever item another widget has selected, either a
 * customer or a process. Update checks the type of the sending widget to pick up the owner
 * storable and the owner type. Rerender then loads that owner's notices, or shows an empty
 * read-only list when there is no owner. Whenever the notices control reports a change, each
 * current notice is stamped with the owner and stored, and removed notices are flagged as deleted
 * and stored. PropertyChanged is raised afterwards, unless the change happened during Update or
 * Refresh.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.DashboardWidgets
{
    public partial class DashboardWidgetNoticesForSelection : UserControl, IDashboardWidgetUserControl
    {

        /// <summary>
        /// Owner type and owner of the displayed notices; both are set only by Update, and while
        /// _currentStorable is null the editor stays read-only and nothing is saved.
        /// </summary>
        private OwnerType _currentOwnerType;
        private IStorableBase _currentStorable;

        private DataCollection _dataCollection;

        private Window _owner;
        private ITabManager _tabManager;
        private bool _isUpdating;
        private bool _isRefreshing;

        public event GenericEventHandler<IDashboardWidgetUserControl> PropertyChanged;

        public string WidgetName => IxriNo.DataWarehouse.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("DashboardWidgetNotices");

        public IxriNo.DataWarehouse.Models.Storable.DashboardWidget Widget { get; set; }

        public DashboardWidgetNoticesForSelection()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ITabManager tabManager)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _tabManager = tabManager;
            // The control is initialized with OwnerType.Person, but saved notices take their type
            // from _currentOwnerType, which the change handler applies at save time.
            NoticesUserControl.Initialize(_dataCollection, _owner, OwnerType.Person);
            NoticesUserControl.PropertyChanged += NoticesUserControl_PropertyChanged;
        }

        private void NoticesUserControl_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                // Without an owner there is nothing to attach notices to, so changes are neither
                // saved nor reported.
                if (_currentStorable is not null)
                {
                    // Every notice is stamped, not only new ones, so each is stored under the
                    // owner it was shown for; for example, with a process selected, each notice
                    // gets OwnerType.Process and that process's Hashcode.
                    foreach (var notice in NoticesUserControl.Notices)
                    {
                        notice.OwnerType = _currentOwnerType;
                        notice.OwnerHashcode = _currentStorable.Hashcode;
                    }

                    StoringProcessor.HandleStorable(NoticesUserControl.Notices);

                    // Removed notices are stored again with IsDeleted set rather than being left
                    // out of the save.
                    foreach (var notice in NoticesUserControl.RemovedNotices)
                    {
                        notice.IsDeleted = true;
                    }

                    StoringProcessor.HandleStorable(NoticesUserControl.RemovedNotices);

                    // Saving above still happens during Update or Refresh; only the notification
                    // is suppressed.
                    if (!_isUpdating && !_isRefreshing)
                    {
                        PropertyChanged?.Invoke(this, this);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Rerender()
        {
            if (_currentStorable is not null)
            {
                // The list is reloaded by owner Hashcode on every Update and Refresh, replacing
                // whatever the control held, including unsaved edits.
                var list = Notice.LoadNoticesForOwner(_dataCollection.Configuration, _dataCollection.Client, _currentStorable.Hashcode);

                NoticesUserControl.Notices = list;
                NoticesUserControl.EnableReadOnlyForm(false);
            }
            else
            {
                NoticesUserControl.Notices = new List<Notice>();
                NoticesUserControl.EnableReadOnlyForm(true);
            }
        }


        public void Update(IDashboardWidgetUserControl sender)
        {
            try
            {
                _isUpdating = true;

                // A sender of any other type leaves the previous owner unchanged, but Rerender
                // still runs and reloads that owner's notices.
                if (sender is DashboardWidgetCustomerSelection customerSelection)
                {
                    // If the customer widget has no selection and this is null, Rerender falls
                    // back to the empty read-only list.
                    _currentStorable = customerSelection.SelectedCustomer;
                    _currentOwnerType = OwnerType.Person;
                }
                else if (sender is DashboardWidgetProcessesForSelection processSelection)
                {
                    _currentStorable = processSelection.SelectedProcess;
                    _currentOwnerType = OwnerType.Process;
                }

                Rerender();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _isUpdating = false;
            }
        }

        public void Refresh()
        {
            try
            {
                // Keeps change events that Rerender triggers in the notices control from being
                // raised as PropertyChanged.
                _isRefreshing = true;
                Rerender();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                _isRefreshing = false;
            }
        }
    }
}
