/*
 * Shows the property groups of a data collection in a data grid and offers new, edit, remove,
 * duplicate, find, search and reset-filter through routed commands. These commands are reached
 * from ribbon buttons, key gestures and a context menu. Initialize must be called once after
 * construction: it stores the owner, data collection and thread utilities, wires the commands,
 * builds the columns, hooks the search box, translates labels and creates the sync log access
 * object. Every change path ends in ReRenderDataGrid, which reloads the grid, applies the search
 * text and restores the previous selection and sort. Edits lock the object while the dialog is
 * open, and removals and copies go through the collection's Storables queue.
 */
using System; 
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.ContextMenu;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.DataWarehouse.Models;
using TextBlock = System.Windows.Controls.TextBlock;

namespace IxriNo.Visuals.Resources.Generic
{
  /// <summary>
  /// Interaction logic for PropertyGroupUserControl.xaml
  /// </summary>
  public partial class PropertyGroupUserControl : UserControl, IInactiveCommandHolder
  {
    #region Member

    private Window _owner;
    private DataCollection _dataCollection;
    private ThreadUtilities _threadUtilities;
    private IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject _syncLogDao;
    /// <summary>
    /// Filled by HandleCommandBindings under the keys CommandNew, CommandEdit, CommandRemove,
    /// CommandDuplicate, Find, ResetFilter and CommandSearch, and handed to the context menu.
    /// Dictionary.Add throws on a duplicate key, so a second call to Initialize on the same
    /// instance fails here.
    /// </summary>
    private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
    /// <summary>
    /// While true, FilterDataGrid leaves the grid's ItemsSource unchanged; ResetFilterExecuted
    /// raises it only while it clears the search box.
    /// </summary>
    private Boolean _lockFilter = false;
    private ResourcesContextMenu _contextMenu;
    /// <summary>
    /// Holds the row that was selected before a re-render, so it can be selected again if it
    /// survives the filter.
    /// </summary>
    private Object _selected;

    #endregion

    #region RoutedCommands

    public RoutedCommand CommandNew = new RoutedCommand();
    public RoutedCommand CommandEdit = new RoutedCommand();
    public RoutedCommand CommandRemove = new RoutedCommand();
    public RoutedCommand CommandDuplicate = new RoutedCommand();
    public RoutedCommand CommandFind = new RoutedCommand();
    public RoutedCommand CommandSearch = new RoutedCommand();
    public RoutedCommand CommandResetFilter = new RoutedCommand();


    public Dictionary<string, RoutedCommand> CommandCollection
    {
      get { return _commandCollection; }
    }

    #endregion

    /// <summary>
    /// Required by IInactiveCommandHolder and starts empty; nothing in this control adds to it.
    /// </summary>
    public List<CommandBinding> InactiveCommandBindings { get; set; } = new List<CommandBinding>();

    #region ConstructorDestructor

    public PropertyGroupUserControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Initializes the Usercontrol
    /// </summary>
    /// <param name="owner">The parent window</param>
    /// <param name="dataCollection">DataCollection of the current main connection</param>
    /// <param name="threadUtilities">Each form belongs to a thread and has a threadutilities instance that is moved along all form that belongs to the same thread</param>
    public void Initialize(Window owner, DataCollection dataCollection, ThreadUtilities threadUtilities)
    {
      this._owner = owner;
      this._dataCollection = dataCollection;
      this._threadUtilities = threadUtilities;
      HandleCommandBindings();
      InitializeDatagrid();
      InitializeFilter();
      TranslateControls();
      // Created last, so EditExecuted, which calls into this object, can only work once Initialize
      // has fully completed.
      this._syncLogDao = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(this._dataCollection);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Translates the controls.
    /// </summary>
    private void TranslateControls()
    {
      ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
      // The ribbon labels are translated under the code looked up for "PropertyGroup", and the
      // empty-grid label uses the "NoDataFound" translation.
      this.Ribbon.TranslateControls(_dataCollection, translator.TranslateCode("PropertyGroup"));
      this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
    }

    /// <summary>
    /// Initializes the filter.
    /// </summary>
    private void InitializeFilter()
    {
      // Only the KeyDown handler is attached, so typing alone does not filter; the grid updates on
      // Return, the search button or reset.
      this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += new KeyEventHandler(TextBoxSearch_KeyDown);
    }

    /// <summary>
    /// Filters the data grid.
    /// </summary>
    /// <param name="filterText">The filter text.</param>
    private void FilterDataGrid(string filterText)
    {
      if (!this._lockFilter)
      {
        // Clearing first forces the grid to rebind, because assigning the same reference to a
        // dependency property does not count as a change. The filter always reads the current
        // search box text.
        this.DataGrid.ItemsSource = null;
        this.DataGrid.ItemsSource = PropertyGroupSqlFilter.Filter(this._dataCollection, Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
      }
    }

    /// <summary>
    /// Handles the KeyDown event of the TextBoxSearch control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.KeyEventArgs"/> instance containing the event data.</param>
    private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
    {
      try
      {
        // Keys other than Return are ignored, and any failure while re-rendering is logged instead
        // of reaching the UI.
        if (this._dataCollection != null)
          if (e.Key == Key.Return)
          {
            ReRenderDataGrid();
          }

      }
      catch (Exception exception)
      {
        exception.Log();
      }
    }

    /// <summary>
    /// Re renders the DataGrid.
    /// </summary>
    public void ReRenderDataGrid()
    {
      // Does nothing until Initialize has supplied a data collection.
      if (this._dataCollection != null)
      {
        // The sort column and direction are captured before the grid is rebound twice below and
        // are reapplied as the last step, so the user's chosen sort survives a refresh.
        String sortColumn = DataGridFactory.GetDataGridSortColumn(this.DataGrid);
        ListSortDirection sortDirection = DataGridFactory.GetDataGridSortDirection(this.DataGrid);
        this._selected = DataGrid.SelectedItem;
        DataGridControls.AssignDataToDataGrid(this.DataGrid, this._dataCollection.PropertyGroups);
        FilterDataGrid(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text);
        // A row that was deleted or no longer matches the search text stays unselected rather than
        // being selected outside the visible list.
        if (this._selected != null && this.DataGrid.Items.Contains(this._selected))
        {
          this.DataGrid.SelectedItem = this._selected;

        }
        DataGridFactory.SortDataGrid(this.DataGrid, sortColumn, sortDirection);
      }
    }

    #endregion



    #region Operations

    /// <summary>
    /// Initializes the datagrid.
    /// </summary>
    private void InitializeDatagrid()
    {
      this.DataGrid.Columns.Clear();
      DataGridControls.RenderDataGridColumns(this.DataGrid, _dataCollection.Configuration.GenericPropertyGroupColumns, true, 0);
      DataGridControls.AssignDataToDataGrid(this.DataGrid, this._dataCollection.PropertyGroups);
      // Starts sorted by Name ascending; after this, ReRenderDataGrid keeps whatever sort the user
      // picks.
      DataGridFactory.SortDataGrid(this.DataGrid, "Name", System.ComponentModel.ListSortDirection.Ascending);
    }

    /// <summary>
    /// Handles the SelectionChanged event of the DataGrid.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The loading indicator is shown for every selection change and stopped in finally, so a
      // failing Load cannot leave it running.
      SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
      try
      {
        // Only the primary selected item is loaded through IStorable.Load, while the label counts
        // all selected rows. If nothing is selected, for example after a rebind, the label is
        // cleared.
        if (this._dataCollection != null && DataGrid.SelectedItem != null)
        {
          ((IStorable)this.DataGrid.SelectedItem).Load();
          SetSelectedTextes(this.TextBlockSelectedAmount, this.DataGrid.SelectedItems.Count);
        }
        else
        {
          ResetSelectedTextes(this.TextBlockSelectedAmount);
        }

      }
      catch (Exception exc)
      {
        exc.Log();
      }
      finally
      {
        SplashScreenFactory.StopSplashScreen();

      }
    }

    /// <summary>
    /// Sets the selected textes.
    /// </summary>
    /// <param name="textBlock">The text block.</param>
    /// <param name="count">The count.</param>
    private void SetSelectedTextes(TextBlock textBlock, int count)
    {
      // Produces the translated word, a space and the count; with a "FormSelected" translation of
      // "Selected" and three rows, the label reads "Selected 3".
      textBlock.Text = string.Format("{0} {1}",
        _dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected"), count);
    }

    /// <summary>
    /// Resets the selected textes.
    /// </summary>
    /// <param name="textBlock">The text block.</param>
    private void ResetSelectedTextes(TextBlock textBlock)
    {
      textBlock.Text = "";
    }

    /// <summary>
    /// Datagrids the mouse double click.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
    private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // The element under the mouse is used so that only double-clicks inside a row open the
        // editor; clicks on headers or empty grid space are ignored.
        var doubleClickTarget = e.MouseDevice.DirectlyOver;

        if (doubleClickTarget != null && doubleClickTarget is FrameworkElement)
        {
          if (((FrameworkElement)doubleClickTarget).FindAncestor<DataGridRow>() != null)
          {
            // A null target routes the command from the element that has keyboard focus, which
            // reaches this control's binding when focus is inside it.
            this.CommandEdit.Execute(null, null);
          }
        }

      }
      catch (Exception exc)
      {
        exc.Log();
      }
    }

    #endregion

    #region CommandBindings

    private void HandleCommandBindings()
    {
      // Each command follows the same steps: a binding with its execute and can-execute handlers,
      // a dictionary entry, a ribbon button where one exists, and a key gesture on the control.
      CommandBinding commandNew = new CommandBinding(this.CommandNew, NewExecuted, CanCreate);
      this.CommandBindings.Add(commandNew);
      this._commandCollection.Add("CommandNew", this.CommandNew);
      this.Ribbon.NewButton.Command = this.CommandNew;
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.N, this.CommandNew);

      CommandBinding commandEdit = new CommandBinding(this.CommandEdit, EditExecuted, CanEdit);
      this.CommandBindings.Add(commandEdit);
      this._commandCollection.Add("CommandEdit", this.CommandEdit);
      this.Ribbon.EditButton.Command = this.CommandEdit;
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.E, this.CommandEdit);

      CommandBinding commandRemove = new CommandBinding(this.CommandRemove, RemoveExecuted, CanDelete);
      this.CommandBindings.Add(commandRemove);
      this.Ribbon.DeleteButton.Command = this.CommandRemove;
      // The Delete gesture is attached to the grid with no modifier, so it only acts while the
      // grid has focus and cannot clear text in the search box.
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this.DataGrid, Key.Delete, ModifierKeys.None, this.CommandRemove);
      this._commandCollection.Add("CommandRemove", this.CommandRemove);

      CommandBinding commandDuplicate = new CommandBinding(this.CommandDuplicate, this.DuplicateExecuted, CanCopy);
      this.CommandBindings.Add(commandDuplicate);
      this.Ribbon.CopyButton.Command = this.CommandDuplicate;
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.D, this.CommandDuplicate);
      this._commandCollection.Add("CommandDuplicate", this.CommandDuplicate);

      // Find and ResetFilter have no can-execute handler, so they are always available.
      CommandBinding strgF = new CommandBinding(this.CommandFind, this.FindExecuted);
      this.CommandBindings.Add(strgF);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.F, this.CommandFind);
      this._commandCollection.Add("Find", this.CommandFind);

      CommandBinding commandResetFilter = new CommandBinding(this.CommandResetFilter, ResetFilterExecuted);
      this.CommandBindings.Add(commandResetFilter);
      IxriNo.Visuals.Controller.Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
      this.Ribbon.ResetButton.Command = this.CommandResetFilter;
      this._commandCollection.Add("ResetFilter", CommandResetFilter);

      // The context menu is built from the dictionary at this point, before CommandSearch is added
      // below.
      this._contextMenu = new ResourcesContextMenu(this._dataCollection, this._commandCollection);
      this.DataGrid.ContextMenu = this._contextMenu.GetContextMenu(this);

      CommandBinding commandSearch = new CommandBinding(this.CommandSearch, this.SearchExecuted);
      this.CommandBindings.Add(commandSearch);
      this.Ribbon.SearchButton.Command = this.CommandSearch;
      this._commandCollection.Add("CommandSearch", this.CommandSearch);

      CommandController.EnableVisibilityCommandHandling(this);
    }

    #endregion

    #region Commands


    private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
    {
      // Rights are checked against the current user's combined rights mask for the PROPERTYGROUP
      // resource and the named action.
      e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROPERTYGROUP", "CREATE");
    }

    private void CanEdit(object sender, CanExecuteRoutedEventArgs e)
    {
      // Edit needs exactly one selected row, since the editor works on a single property group.
      e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROPERTYGROUP", "EDIT");
    }

    private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
    {
      // Copying creates a new object, so it needs the CREATE right plus exactly one selected row.
      e.CanExecute = this.DataGrid.SelectedItems.Count == 1 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROPERTYGROUP", "CREATE");
    }


    private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
    {
      // Delete accepts any number of selected rows above zero.
      e.CanExecute = this.DataGrid.SelectedItems.Count > 0 && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROPERTYGROUP", "DELETE");
    }


    private void CanRead(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROPERTYGROUP", "READ");
    }

    #endregion

    #region Events


    /// <summary>
    /// Handles the Execute event of the CommandNew control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void NewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        PropertyGroupHandler handler = new PropertyGroupHandler(this._dataCollection);
        handler.Owner = this._owner;
        // ShowDialog blocks until the editor closes, and the grid is refreshed only if the editor
        // reports a save.
        handler.ShowDialog();
        if (handler.Saved)
        {
          ReRenderDataGrid();
        }
      }
      catch (Exception exc)
      {
        exc.Log();
      }
    }

    /// <summary>
    /// Handles the Execute event of the CommandEdit control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void EditExecuted(object sender, ExecutedRoutedEventArgs e = null)
    {
      // The optional event argument lets the handler be called directly; with no selection it does
      // nothing.
      if (this.DataGrid.SelectedItem != null)
      {
        PropertyGroup propertyGroup = (PropertyGroup)DataGrid.SelectedItem;
        bool lockObject = false;

        try
        {
          PropertyGroupHandler handler = new PropertyGroupHandler(this._dataCollection, propertyGroup);
          handler.Owner = this._owner;

          // If the sync log shows the object as locked, the editor opens read-only with the locked
          // notice. Otherwise this call takes the lock itself.
          if (_syncLogDao.ObjectIsLocked(propertyGroup))
          {
            handler.EnableReadOnlyForm(true, this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked"));
          }
          else
          {
            _syncLogDao.LockObject(propertyGroup);
            // Records that this call owns the lock, so the finally block never releases a lock
            // held elsewhere.
            lockObject = true;
          }
          handler.ShowDialog();

          if (handler.Saved)
          {
            ReRenderDataGrid();
          }

          // The return still runs the finally block, so the lock is released after both a normal
          // close and an exception.
          return;
        }
        catch (Exception exception)
        {
          exception.Log();
          return;
        }
        finally
        {
          if (lockObject)
            _syncLogDao.ReleaseObject(propertyGroup);
        }
      }
    }

    /// <summary>
    /// Handles the Execute event of the CommandRemove control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this.DataGrid.SelectedItem != null)
        {
          // Nothing is removed unless the user confirms the delete dialog with OK.
          if (PopupControls.DialogueDeleteObject(this._owner, this._dataCollection.Configuration, OwnerType.Property.DisplayName) == MessageBoxResult.OK)
          {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            try
            {
              // Every selected row is taken out of PropertyGroups, flagged as deleted and enqueued
              // in Storables, where the deletion is persisted.
              for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
              {
                PropertyGroup propertyGroup = (PropertyGroup)DataGrid.SelectedItems[i];
                this._dataCollection.PropertyGroups.Remove(propertyGroup);
                propertyGroup.IsDeleted = true;
                this._dataCollection.Storables.Enqueue(propertyGroup);
              }
            }
            finally
            {
              // Runs even if one removal throws, so the grid reflects whatever was removed before
              // the failure.
              ReRenderDataGrid();
              SplashScreenFactory.StopSplashScreen();
            }
          }
        }
      }
      catch (Exception exc)
      {
        exc.Log();
      }
    }

    /// <summary>
    /// Handles the Execute event of the CommandDuplicate control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Checking the ribbon button's enabled state makes the key gesture follow the same rights
        // and selection rules as the button.
        if (this.Ribbon.CopyButton.IsEnabled)
        {
          if (this.DataGrid.SelectedItem != null)
          {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageCopy"));
            var selectedPropertyGroup = (PropertyGroup)DataGrid.SelectedItem;

            // The target is created as loaded, not stored and unchanged, and Clone then fills it
            // from the selected group through the ref parameter.
            var restructuredPropertyGroup = new PropertyGroup(_dataCollection.Configuration, this._dataCollection.Client);
            restructuredPropertyGroup.IsLoaded = true;
            restructuredPropertyGroup.IsStored = false;
            restructuredPropertyGroup.HasChanged = false;

            selectedPropertyGroup.Clone(ref restructuredPropertyGroup);

            _dataCollection.Storables.Enqueue(restructuredPropertyGroup);
            // Waits until the queued copy has been processed before it is added to the list and
            // shown.
            _dataCollection.WaitForQueue(restructuredPropertyGroup);
            this._dataCollection.PropertyGroups.Add(restructuredPropertyGroup);
            ReRenderDataGrid();
          }
        }

      }
      catch (Exception exc)
      {
        exc.Log();
      }
      finally
      {
        // Stops the loading indicator in every path, including when the copy fails.
        SplashScreenFactory.StopSplashScreen();
      }
    }

    /// <summary>
    /// Handles the Execute event of the CommandFind control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Find only moves focus to the search box; nothing is filtered until Return or search is
        // used.
        Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
      }
      catch (Exception exc)
      {
        exc.Log();
      }
    }

    /// <summary>
    /// Handles the Execute event of the CommandSearch control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (this._dataCollection != null)
        {
          ReRenderDataGrid();
        }
      }
      catch (Exception exc)
      {
        exc.Log();
      }
    }

    /// <summary>
    /// Handles the Execute event of the CommandResetFilter control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.Windows.Input.ExecutedRoutedEventArgs"/> instance containing the event data.</param>
    private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // The flag is raised while the search text is cleared and focused, then lowered before the
        // re-render, which filters with the now empty text.
        this._lockFilter = true;
        this.Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
        Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
        this._lockFilter = false;
        ReRenderDataGrid();
      }
      catch (Exception exc)
      {
        exc.Log();
      }
    }
    #endregion
  }
}
