/*
 * Lets a person be linked to the required document definition groups whose owner type is Person,
 * shown as a list of ticks in the grid. Initialize must run first, since AugmentForm and the
 * column rendering read the data collection it keeps. AugmentForm loads the person's links from
 * the data collection into the person and builds one selection helper per person-owned group,
 * ticking those already linked. Save compares the ticks with those links, deletes links for
 * unticked groups and creates links for newly ticked ones, in both the person's list and the data
 * collection, and hands each changed link to StoringProcessor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Ticks the required document definition groups of a person; Save writes the links.
    /// </summary>
    public partial class PersonHandlerPersonDocumentDefinitionGroupUserControl : UserControl
    {
        private DataCollection _dataCollection;

        public Person CurrentStorable { get; set; }
        public List<SelectionHelper<RequiredDocumentDefinitionGroup>> PersonRequiredDocumentDefinitionGroupHelperList { get; set; }

        public PersonHandlerPersonDocumentDefinitionGroupUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;
            LabelInfo.Content = dataCollection.GetTranslation("InfoSaveToApplyChanges");

            // Columns are cleared before rendering, so a repeated Initialize call starts from an
            // empty column set.
            DataGrid.Columns.Clear();
            Controller.DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.RequiredDocumentDefinitionGroupSelectionColumns, true, 0);
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            DataGrid.IsEnabled = !isReadOnly;
        }

        /// <summary>
        /// Offers the groups owned by persons; a group starts ticked when the person is linked to
        /// it.
        /// </summary>
        public void AugmentForm(Person person)
        {
            CurrentStorable = person;
            // Replaces the person's link list with a fresh list filtered from the data collection
            // by person Hashcode, so Save compares against the links held in the data collection
            // rather than whatever the person carried before.
            CurrentStorable.PersonRequiredDocumentDefinitionGroups = _dataCollection.PersonRequiredDocumentDefinitionGroups
                .Where(prddg => prddg.PersonHashcode == person.Hashcode).ToList();

            // The third argument decides the starting tick: a group is selected when some link of
            // the person carries its Hashcode. Groups of other owner types never appear here, so
            // Save's removal step cannot match their links.
            PersonRequiredDocumentDefinitionGroupHelperList = SelectionHelper<RequiredDocumentDefinitionGroup>.CreateSelectableObjectList(
                _dataCollection.RequiredDocumentDefinitionGroups.Where(rddg => rddg.OwnerType == OwnerType.Person).ToList(),
                null,
                rddg => CurrentStorable.PersonRequiredDocumentDefinitionGroups.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode),
                null, null, null);

            DataGrid.ItemsSource = PersonRequiredDocumentDefinitionGroupHelperList;
        }

        public void Save()
        {
            // Both lists come from the helpers' IsSelected values. Calling Save before AugmentForm
            // fails, because the helper list is still null.
            var selectedGroups = PersonRequiredDocumentDefinitionGroupHelperList.Where(helper => helper.IsSelected).Select(helper => helper.Content).ToList();
            var unselectedHashcodes = PersonRequiredDocumentDefinitionGroupHelperList.Where(helper => !helper.IsSelected).Select(helper => helper.Content.Hashcode).ToList();

            // Same list instance as the person's, so removals below also shrink this snapshot.
            var groupsBefore = CurrentStorable.PersonRequiredDocumentDefinitionGroups;

            // A person not yet stored keeps no persisted links, so every ticked group is written
            // as a new link.
            if (!CurrentStorable.IsStored)
            {
                groupsBefore.Clear();
            }

            // ToList takes a copy first, because the loop body removes from groupsBefore, which is
            // the list being filtered. Each removed link is flagged deleted before
            // StoringProcessor receives it.
            foreach (var linkToRemove in groupsBefore.Where(prddg => unselectedHashcodes.Contains(prddg.RequiredDocumentDefinitionGroupHashcode)).ToList())
            {
                linkToRemove.IsDeleted = true;
                CurrentStorable.PersonRequiredDocumentDefinitionGroups.Remove(linkToRemove);
                _dataCollection.PersonRequiredDocumentDefinitionGroups.Remove(linkToRemove);
                StoringProcessor.HandleStorable(linkToRemove);
            }

            // A ticked group gets a new link only when no link in groupsBefore already points to
            // it. For example, with links to groups A and B and ticks on B and C, A is removed
            // above and only C is added here.
            foreach (var group in selectedGroups.Where(rddg => !groupsBefore.Any(prddg => prddg.RequiredDocumentDefinitionGroupHashcode == rddg.Hashcode)))
            {
                var link = new PersonRequiredDocumentDefinitionGroup
                {
                    PersonHashcode = CurrentStorable.Hashcode,
                    RequiredDocumentDefinitionGroupHashcode = group.Hashcode
                };
                CurrentStorable.PersonRequiredDocumentDefinitionGroups.Add(link);
                _dataCollection.PersonRequiredDocumentDefinitionGroups.Add(link);
                StoringProcessor.HandleStorable(link);
            }
        }
    }
}
