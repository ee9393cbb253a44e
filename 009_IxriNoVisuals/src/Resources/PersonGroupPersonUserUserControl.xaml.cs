/*
 * Shows every person user in a grid with a checkbox, pre-ticks the members of one user group, and
 * writes membership changes back to the users. Initialize must run first because it stores the
 * data collection that AugmentForm reads and builds the grid columns. AugmentForm fills
 * PersonUserList, which is both the grid's ItemsSource and the state Save later reads. Save
 * changes only users whose checkbox state differs from their current membership and stores each
 * one through StoringProcessor.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generator;

namespace IxriNo.Visuals.Resources
{
	/// <summary>
	/// Interaction logic for PersonGroupPersonUserUserControl.xaml
	/// </summary>
	public partial class PersonGroupPersonUserUserControl : UserControl
	{
		#region Variables

		/// <summary>
		/// Set by Initialize; AugmentForm throws if this is still unset.
		/// </summary>
		private DataCollection _dataCollection;

		public PersonUserGroup CurrentStorable { get; set; }

		public List<SelectionHelper<PersonUser>> PersonUserList { get; set; }

		#endregion

		public PersonGroupPersonUserUserControl()
		{
			InitializeComponent();
		}

		public void Initialize(DataCollection dataCollection)
		{
			this._dataCollection = dataCollection;
			this.DataGrid.Columns.Clear();
			DataGridControls.RenderDataGridColumns(this.DataGrid, this._dataCollection.Configuration.SelectablePersonUserColumns, addHideUnhideContextMenu: true);

			// The checkbox column is inserted at index 0 after the configured columns are
			// rendered, so it always sits leftmost and binds to each row's IsSelected.
			this.DataGrid.Columns.Insert(0, DataGridFactory.CreateCheckBoxColumn(true, "", nameof(SelectionHelper<PersonUser>.IsSelected)));
		}

		public bool IsReadOnly { get; private set; }

		public void EnableReadOnlyForm(bool isReadOnly)
		{
			IsReadOnly = isReadOnly;
			DataGrid.IsEnabled = !isReadOnly;
		}

		public void AugmentForm(PersonUserGroup group)
		{
			CurrentStorable = group;

			// Current members are those whose PersonUserGroups already contain this group, so the
			// list starts with members.
			var selectedPersonUsers = _dataCollection.PersonUser.Where(pu => pu.PersonUserGroups.Contains(group));
			this.PersonUserList = selectedPersonUsers.CreateSelectableObjectList<PersonUser>(pu => true);

			// Users are matched by Hashcode, so a non-member with the same Hashcode as a selected
			// entry is not added a second time.
			var selectedUserHashcodes = this.PersonUserList.Where(spu => spu.IsSelected).Select(spu => spu.Content.Hashcode).ToList();
			//füge alle übrigen Benutzer hinzu
			foreach (var pu in _dataCollection.PersonUser.Where(pu => !selectedUserHashcodes.Contains(pu.Hashcode)))
			{
				// Non-members get a fresh SelectionHelper with IsSelected left at its default, so
				// they appear after the members.
				this.PersonUserList.Add(new SelectionHelper<PersonUser> { Content = pu });
			}

			this.DataGrid.ItemsSource = this.PersonUserList;
		}

		public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
		{
			// No check is made; any state of the checkboxes is accepted.
			return true;
		}

		public void Save()
		{
			// PersonUserList is null until AugmentForm has run, so Save then writes nothing.
			if (this.PersonUserList != null)
			{
				var newUsers = this.PersonUserList.Where(pt => pt.IsSelected).Select(pth => pth.Content).ToList();
				var oldUsers = this.PersonUserList.Where(pt => !pt.IsSelected).Select(pth => pth.Content).ToList();

				//neue Pivots hinzufügen
				foreach (var personUser in newUsers)
				{
					// Users whose ticked state already matches their membership are skipped and
					// not stored again.
					if (!personUser.PersonUserGroups.Contains(this.CurrentStorable))
					{
						// An unloaded user is handled once before editing, presumably to load it,
						// and again after the change to store it.
						if (!personUser.IsLoaded) StoringProcessor.HandleStorable(personUser);
						// Both the group object and its Hashcode are kept in step, and each is
						// added only if absent, so saving twice creates no duplicates.
						personUser.PersonUserGroups.AddUnique(this.CurrentStorable);
						if (!personUser.PersonUserGroupHashcodes.Contains(CurrentStorable.Hashcode))
						{
							personUser.PersonUserGroupHashcodes.Add(this.CurrentStorable.Hashcode);
						}
						personUser.HasChanged = true;
						StoringProcessor.HandleStorable(personUser);
					}
				}
				//überflüssige Pivots entfernen
				foreach (var personUser in oldUsers)
				{
					// Only unticked users that are currently members are changed; untouched
					// non-members are left alone.
					if (personUser.PersonUserGroups.Contains(this.CurrentStorable))
					{
						if (!personUser.IsLoaded) StoringProcessor.HandleStorable(personUser);
						personUser.PersonUserGroups.Remove(this.CurrentStorable);
						personUser.PersonUserGroupHashcodes.Remove(CurrentStorable.Hashcode);
						personUser.HasChanged = true;
						StoringProcessor.HandleStorable(personUser);
					}
				}
			}
		}
	}
}
