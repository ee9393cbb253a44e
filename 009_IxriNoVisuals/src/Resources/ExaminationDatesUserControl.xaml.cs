/*
 * Lists the examination dates that belong to one owner, identified by an owner type and an owner
 * hashcode, and lets the user add, edit and delete them. Three routed commands are bound to the
 * New, Edit and Delete buttons, and the remove command is also bound to the Delete key on the
 * grid. Initialize must run first: it stores the data collection and owner window, translates the
 * labels, binds the commands and builds the columns. AugmentForm then sets the owner and fills the
 * grid. The CanExecute handlers combine ExaminationDateGroup rights with the selection count, the
 * owner type and the read-only flag. Each execution handler updates the shared ExaminationDates
 * collection, passes changed objects to StoringProcessor, rebuilds the grid and logs exceptions
 * instead of rethrowing them.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaction logic for ExaminationDatesUserControl.xaml
    /// </summary>
    public partial class ExaminationDatesUserControl : UserControl
    {
        #region Commands

        /// <summary>
        /// Each control instance creates its own command objects, and HandleCommandBindings binds
        /// them to this control's handlers.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();

        public RoutedCommand CommandEdit = new RoutedCommand();

        public RoutedCommand CommandRemove = new RoutedCommand();

        #endregion Commands

        #region Properties

        private Window _owner;
        private DataCollection _dataCollection;
        private OwnerType _ownerType;
        private string _ownerHashcode;
        /// <summary>
        /// Besides disabling the buttons, this flag is read by CanDelete and by the double-click
        /// handler.
        /// </summary>
        private bool _isReadOnly;

        #endregion Properties

        public ExaminationDatesUserControl()
        {
			InitializeComponent();
		}

        /// <summary>
        /// This must come before AugmentForm, because ReRenderDataGrid and every CanExecute handler
        /// read _dataCollection.
        /// </summary>
        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            HandleTranslation();
            HandleCommandBindings();

            DataGrid.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.ExaminationDateColumns, true);
        }

        public void AugmentForm(OwnerType ownerType, string ownerHashcode)
        {
            _ownerType = ownerType;
            _ownerHashcode = ownerHashcode;
            // The grid is filled only here and after changes, so it stays empty until an owner has
            // been set.
            ReRenderDataGrid();
        }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            _isReadOnly = isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonNew.IsEnabled = !isReadOnly;
        }

        private void HandleTranslation()
        {
            CultureControls.InitializeCulture(_dataCollection);

            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

            controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
            controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
            controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");
        }

        public void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;
            // Where returns a lazy query that reads _ownerType and _ownerHashcode when the grid
            // enumerates it. A date is listed only when both its owner type and its owner hashcode
            // match.
            DataGrid.ItemsSource = _dataCollection.ExaminationDates.Where(e => e.OwnerType == _ownerType &&
                                                                               e.OwnerHashcode == _ownerHashcode);
        }

        #region CommandBindings

        private void HandleCommandBindings()
        {
            var commandBindingNew = new CommandBinding(CommandNew, NewExecuted, CanCreate);
            CommandBindings.Add(commandBindingNew);
            ButtonNew.Command = CommandNew;

            var commandBindingEdit = new CommandBinding(CommandEdit, EditExecuted, CanEdit);
            CommandBindings.Add(commandBindingEdit);
            ButtonEdit.Command = CommandEdit;

            var commandBindingRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDelete);
            CommandBindings.Add(commandBindingRemove);
            ButtonDelete.Command = CommandRemove;

            // Pressing Delete in the grid runs the same command as the Delete button, so it goes
            // through CanDelete and RemoveExecuted.
            Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandRemove);
        }

        #region CommandCanExecute

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Dates cannot be created for an ArticleInstance owner, whatever rights the user
            // holds.
            if (_ownerType == OwnerType.ArticleInstance)
                e.CanExecute = false;
            else
                e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "CREATE");
        }

        private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs exactly one selected row: with 0 or 2 rows selected this is false even
            // when the user has the EDIT right.
            e.CanExecute = DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "EDIT");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Example: with 3 rows selected and owner ArticleInstance, the first branch gives
            // false. With 0 rows selected, the second branch also gives false through its Count
            // check. Otherwise the result also depends on read-only mode and the DELETE right.
            if (DataGrid.SelectedItems.Count > 0 && _ownerType == OwnerType.ArticleInstance)
                e.CanExecute = false;
            else
                e.CanExecute = !_isReadOnly && DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "DELETE");
        }

        #endregion CommandCanExecute

        #region CommandExecution

        private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var examinationDateHandler = new ExaminationDateHandler(_dataCollection, _ownerType, _ownerHashcode);
                examinationDateHandler.Owner = _owner;
                // ShowDialog blocks until the dialog closes. Nothing is added unless the dialog
                // reports Saved.
                examinationDateHandler.ShowDialog();

                if (examinationDateHandler.Saved)
                {
                    _dataCollection.ExaminationDates.Add(examinationDateHandler.ExaminationDate);
                    // The new date joins the in-memory collection before it is stored, so the
                    // rebuilt grid shows it straight away.
                    StoringProcessor.HandleStorable(examinationDateHandler.ExaminationDate);

                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// The event args default to null so the double-click handler can call this directly. That
        /// path does not go through CanEdit, so the handler checks read-only mode and EDIT itself.
        /// </summary>
        private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
        {
            // A null selection does nothing, which covers the double-click path, where no
            // CanExecute check has run.
            if (DataGrid.SelectedItem != null)
            {
                var examinationDate = (ExaminationDate)DataGrid.SelectedItem;

                try
                {
                    var examinationDateHandler = new ExaminationDateHandler(_dataCollection, examinationDate);
                    examinationDateHandler.Owner = _owner;
                    examinationDateHandler.ShowDialog();

                    if (examinationDateHandler.Saved)
                    {
                        // The dialog edits the selected object itself, so on Saved only storage
                        // and a grid refresh are needed, with no change to the collection.
                        StoringProcessor.HandleStorable(examinationDateHandler.ExaminationDate);
                        ReRenderDataGrid();
                    }
                }
                catch (Exception exc)
                {
                    exc.Log();
                }
            }
        }

        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var element = e.MouseDevice.DirectlyOver;
                // Editing starts only if the form is not read-only, the user has the EDIT right,
                // and FindAncestor<DataGridRow> finds a row above the element under the mouse.
                if (!_isReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.ExaminationDateGroup, "EDIT") &&
                    element != null && element is FrameworkElement && (element as FrameworkElement).FindAncestor<DataGridRow>() != null)
                {
                    EditExecuted(sender);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // The confirmation prompt appears only when something is selected. Cancelling it
                // leaves every date untouched.
                if (DataGrid.SelectedItem != null && PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("ExaminationDate")) == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        var examinationDate = (ExaminationDate)DataGrid.SelectedItems[i];

                        // Both flags are set before HandleStorable, so the storage step receives
                        // the date marked as changed and deleted.
                        examinationDate.HasChanged = true;
                        examinationDate.IsDeleted = true;
                        _dataCollection.ExaminationDates.Remove(examinationDate);

                        StoringProcessor.HandleStorable(examinationDate);
                    }

                    ReRenderDataGrid();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
        #endregion CommandExecution

        #endregion CommandBindings
    }
}
