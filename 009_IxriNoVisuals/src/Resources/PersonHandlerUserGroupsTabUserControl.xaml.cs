/*
 * Shows every person user group as a checkbox row in DataGridGroups and writes the ticked groups
 * back to a person. Initialize must run first: it stores the data collection, builds a leading
 * IsSelected checkbox column followed by the configured columns, and creates the synchronizing log
 * access object. AugmentForm wraps all groups of the collection in SelectionHelper entries, ticks
 * those the person already has, and keeps that list in helper. Save reads the same list, so it
 * must follow AugmentForm. CleanUpGarbage clears commands from the context menus held in
 * _contextMenus.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    using ContextMenu = System.Windows.Controls.ContextMenu;
    /// <summary>
    /// Interaktionslogik für PersonHandlerUserGroupsTabUserControl.xaml
    /// </summary>
    public partial class PersonHandlerUserGroupsTabUserControl : UserControl
    {
        #region Member
        private DataCollection _dataCollection;
        private Window _owner;
        private bool _isInitialized = false;

        private SynchronizingLogDataAccessObject _syncLogDao;
        public List<ContextMenu> _contextMenus =new List<ContextMenu>();
        #endregion
        #region Constructors

        public PersonHandlerUserGroupsTabUserControl()
        {
            InitializeComponent();
        }
        #endregion
        #region Methods

        #region Initialize
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;
            DataGridGroups.Columns.Clear();
            // The checkbox column binds to IsSelected on each SelectionHelper row, so ticking a
            // box changes the list that Save reads.
            DataGridGroups.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", "IsSelected"));


            // The configured group columns are added after the checkbox column that was just
            // inserted, so the checkbox stays first.
            DataGridControls.RenderDataGridColumns(DataGridGroups,
                                                   _dataCollection.Configuration.SelectablePersonUserGroupColumns,
                                                   true);


            _syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);
            _isInitialized = true;
        }
        #endregion

        #region puttTogether
        private List<SelectionHelper<PersonUserGroup>> helper;
        public void AugmentForm(PersonUser person)
        {

            // A new wrapper list replaces any earlier one, so ticks left from a previous person do
            // not carry over.
            helper = SelectionHelper<PersonUserGroup>.CreateSelectableObjectList(_dataCollection.PersonUserGroups);
            foreach (SelectionHelper<PersonUserGroup> h in helper)
            {
                // Contains on the person's list decides the tick, so a group starts ticked only if
                // that list holds an item equal to the wrapped group.
                if (person.PersonUserGroups.Contains(h.Content))
                {
                    h.IsSelected = true;
                }
            }

            DataGridGroups.ItemsSource = helper;

            DataGridGroups.Items.Refresh();
        }

        public void Save(PersonUser person)
        {
            // Replaces the person's groups with the ticked ones, in the order of the wrapper list.
            // If nothing is ticked, the person is left with an empty list.
            person.PersonUserGroups = helper.Where(h => h.IsSelected).Select(h => h.Content).ToList();
        }

        private void DataGridGroups_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            bool isReleased = false;
            PersonUserGroup clickedItem = null;
            try
            {
                

            }
            finally
            {
                if (isReleased && clickedItem != null)
                {
                    _syncLogDao.ReleaseObject(clickedItem);
                }
            }
        }
        #endregion


        #region RessourceFix
        /// <summary>
        /// Recursive Ressource Cleaning otherwise User Controls will not be destroyed!
        /// </summary>
        public void CleanUpGarbage()
        {
            foreach (ContextMenu contextMenu in _contextMenus)
            {
                // Commands are cleared recursively through nested menu items. The list is emptied
                // afterwards, so each registered menu is processed once per call.
                Auxiliaries.ClearCommandsForItemCollectionRecursive(contextMenu.Items);
            }
            _contextMenus.Clear();
        }
        #endregion
        #endregion

    }
}
