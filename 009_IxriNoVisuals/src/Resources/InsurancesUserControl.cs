/*
 * Presents the data collection's insurances in a grid and runs create, duplicate, edit and delete
 * on them. Each Can* handler checks the current user's combined rights bitmask for the insurance
 * container; all but CanCreate also check how many rows are selected. Create and Edit open an
 * InsuranceHandler dialog owned by _owner. Duplicate and Delete change _dataCollection.Insurances
 * directly, record history and pass each object to StoringProcessor. Every path that may change
 * the data ends in ReRenderDataGrid, which rebuilds the grid from the collection using the
 * ribbon's search text.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Handler;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    public class InsurancesUserControl : GenericResourceUserControl
    {
        /// <summary>
        /// Needs no selection, only the CREATE right for insurances.
        /// </summary>
        public override void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Insurance, "CREATE");
        }

        /// <summary>
        /// At least one row must be selected, since Delete works on every selected insurance.
        /// </summary>
        public override void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count > 0 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Insurance, "DELETE");
        }

        /// <summary>
        /// Duplicating makes new records, so it is gated by the CREATE right rather than a right of
        /// its own.
        /// </summary>
        public override void CanDuplicate(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count > 0 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                               _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Insurance, "CREATE");
        }

        /// <summary>
        /// Exactly one row must be selected, because Edit casts the grid's single SelectedItem.
        /// </summary>
        public override void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DataGrid.SelectedItems != null && DataGrid.SelectedItems.Count == 1 &&
                           UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                              _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Insurance, "EDIT");
        }

        public override void Create()
        {
            var insHandler = new InsuranceHandler(_dataCollection)
            {
                Owner = _owner
            };
            insHandler.ShowDialog();

            // The grid is rebuilt only when the dialog reports Saved, so cancelling leaves the
            // current view untouched.
            if (insHandler.Saved)
                ReRenderDataGrid();
        }

        public override void Delete()
        {
            // Nothing is removed unless the user confirms with OK in the delete dialogue.
            if ((PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, 
                     "Insurance") == MessageBoxResult.OK))
            {
                // The selection is copied to a list first, so the loop does not walk the grid's
                // live selection while the collection it shows is being changed; selected objects
                // not found in Insurances are skipped.
                foreach (var hr in DataGrid.SelectedItems.OfType<Insurance>().ToList())
                    if (_dataCollection.Insurances.Contains(hr))
                    {
                        // History is written while the object is still in the collection; it is
                        // then flagged IsDeleted and that flagged state goes to StoringProcessor
                        // before it is dropped from memory.
                        HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Insurance, hr);
                        hr.IsDeleted = true;
                        StoringProcessor.HandleStorable(hr);
                        _dataCollection.Insurances.Remove(hr);
                    }
                ReRenderDataGrid();
            }
        }

        public override void Duplicate()
        {
            foreach (var insurance in DataGrid.SelectedItems.OfType<Insurance>().ToList())
            {
                // The copy starts as loaded, not yet stored and unchanged, and Clone then fills it
                // from the source through the ref parameter.
                var neu = new Insurance { IsLoaded = true, IsStored = false, HasChanged = false };

                insurance.Clone(ref neu);

                // Creator and last modifier are set to the current user rather than carried over
                // from the source.
                neu.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                neu.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;

                // The copy is stored and added before the history entry that links source and copy
                // is written.
                StoringProcessor.HandleStorable(neu);
                _dataCollection.Insurances.Add(neu);

                HistoryHandlerController.CreateHistoryDuplicated(_dataCollection, HistoryParticipatorType.Insurance, insurance, neu);
            }
            ReRenderDataGrid();
        }

        public override void Edit()
        {
            var insHandler = new InsuranceHandler(_dataCollection)
            {
                Owner = _owner
            };
            // Relies on CanEdit allowing exactly one selected row.
            var insurance = (Insurance)DataGrid.SelectedItem;

            // Fills the dialog's form with the selected insurance before it is shown.
            insHandler.AugmentForm(insurance);
            insHandler.ShowDialog();

            if (insHandler.Saved)
                ReRenderDataGrid();
        }



        public override void InitializeDataGrid()
        {
            // Columns are cleared first so repeated calls do not add a second set from the
            // configured insurance columns.
            DataGrid.Columns.Clear();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.InsuranceColumns);
        }

        public override void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;

            // Items with a null Hashcode are left out in both branches and results are sorted by
            // Name; the name filter is a case-sensitive substring match, so "Car" matches "Car
            // cover" but not "car cover".
            var filterText = Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text;
            if (!string.IsNullOrEmpty(filterText))
                DataGrid.ItemsSource = _dataCollection.Insurances.Where(p =>
                    p.Hashcode != null &&
                    (p.Name.Contains(filterText))).OrderBy(p => p.Name);
            else
                DataGrid.ItemsSource = _dataCollection.Insurances.Where(p => p.Hashcode != null).OrderBy(p => p.Name);
            
            DataGrid.Items.Refresh();

            var tabManager = Di.Get<ITabManager>();
        }

        public override void Translate(ControlTranslator controlTranslator)
        {
            // Uses the translation stored under "Insurance" for the ribbon controls.
            Ribbon.TranslateControls(_dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("Insurance"));
        }

        protected override void DataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
