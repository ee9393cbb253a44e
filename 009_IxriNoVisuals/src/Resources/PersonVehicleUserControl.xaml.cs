/*
 * Shows, adds, edits and deletes the vehicles of one person in a WPF data grid, taking rows from
 * the shared DataCollection by the person's hashcode. Initialize must run first, because
 * AugmentForm and every command read the stored DataCollection and owner window. New, edit and
 * delete each open a PersonVehicleHandler dialog or a confirmation popup, then hand the vehicle to
 * StoringProcessor and rebuild the grid. Save works apart from the grid: it stores or removes the
 * pending person lists and, for companies, copies the contact relations back onto Person.
 * Read-only mode gates all bound commands through their CanExecute handlers.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.ContextMenu;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace IxriNo.Visuals.Resources
{

  /// <summary>
  /// Interaction logic for PersonVehicleUserControl.xaml
  /// </summary>
  public partial class PersonVehicleUserControl : UserControl, IComponentConnector
  {
    #region Properties
    private ObservableCollection<PersonContactRelation> _PersonContactRelations;
    /// <summary>
    /// Setting this calls RefreshDataGrid, which rebinds the vehicle list, not these relations, and
    /// does nothing while Person is null, as it is during construction.
    /// </summary>
    public ObservableCollection<PersonContactRelation> PersonContactRelations
    {
      get => _PersonContactRelations;
      set
      {
        _PersonContactRelations = value;
        RefreshDataGrid();
      }
    }
    public ObservableCollection<PersonContactRelation> RemovedPersonContactRelations { get; set; }
    public Person Person { get; set; }
    public PersonType PersonType { get; set; }
    #endregion

    private List<Person> _newPersons = new List<Person>();
    private List<Person> _removedPersons = new List<Person>();
    /// <summary>
    /// Null until AugmentForm runs; this is the list the grid binds to, filtered from the shared
    /// DataCollection.PersonVehicles.
    /// </summary>
    private List<PersonVehicle> _personVehicles;

    /// <summary>
    /// Holds the keys "CommandNew", "CommandEdit" and "CommandDelete" for ResourcesContextMenu;
    /// Dictionary.Add throws on a repeated key, so HandleCommandBindings, and thus Initialize, can
    /// run only once per instance.
    /// </summary>
    public Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
    public RoutedCommand CommandNewPersonVehicle=new RoutedCommand();
    public RoutedCommand CommandEditPersonVehicle =new RoutedCommand();
    public RoutedCommand CommandDeletePersonVehicle =new RoutedCommand();
    public RoutedCommand CommandSelectPerson =new RoutedCommand();
    public RoutedCommand CommandRemovePerson =new RoutedCommand();

    /// <summary>
    /// Constructor
    /// </summary>
    public PersonVehicleUserControl()
    {
      InitializeComponent();
      PersonContactRelations = new ObservableCollection<PersonContactRelation>();
      RemovedPersonContactRelations = new ObservableCollection<PersonContactRelation>();
    }
    /// <summary>
    /// Must be called before AugmentForm. It stores the collection and owner, translates captions,
    /// builds grid columns from the configured PersonVehicleColumns, then binds the commands.
    /// </summary>
    public void Initialize(DataCollection dataCollection, Window owner)
    {
      _dataCollection = dataCollection;
      _owner = owner;
      HandleTranslation();
      DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.PersonVehicleColumns, true);
      HandleCommandBindings();
    }

    private DataCollection _dataCollection;
    private Window _owner;
    private bool _isEmbedded;
    /// <summary>
    /// For an archive copy, vehicles are matched on SourceHashcode: a copy whose source hashcode is
    /// X shows the rows whose PersonHashcode is X, not those under its own Hashcode. A null person
    /// leaves the list empty and the grid untouched.
    /// </summary>
    public void AugmentForm(Person person, bool isEmbedded = false)
    {
      Person = person;
      _isEmbedded = isEmbedded;
      _personVehicles = new List<PersonVehicle>();
      if (Person != null)
        _personVehicles.AddRange(_dataCollection.PersonVehicles
            .Where(pv => pv.PersonHashcode == (Person is IArchiveCopy ? (Person as IArchiveCopy).SourceHashcode : Person.Hashcode)));
      RefreshDataGrid();
    }

    /// <summary>
    /// Person must be non-null here, since its PersonVariation is read after the person lists are
    /// handled.
    /// </summary>
    public void Save()
    {
      // New persons are stored after the loop below, which checks IsStored to decide whether each
      // one is enqueued as an edit or as new.
      StoringHelper.DeleteStorables(_removedPersons);

      foreach (Person person in _newPersons)
      {
        if (person.IsStored)
          PersonStoringController.Enqueue(_dataCollection, EditMode.Edit, person.PersonType, person);
        else
          PersonStoringController.Enqueue(_dataCollection, EditMode.New, person.PersonType, person);
      }
      StoringHelper.StoreStorables(_newPersons);

      // After their storables are deleted, each removed person is also passed to
      // PersonStoringController.RemovePerson.
      foreach (Person person in _removedPersons)
      {
        PersonStoringController.RemovePerson(_dataCollection, person);
      }

      // Only companies take the relations back; ToList hands Person new list instances rather than
      // the observable collections.
      if (Person.PersonVariation == PersonVariation.Company)
      {
        Person.PersonContactRelations = PersonContactRelations.ToList();
        Person.RemovedPersonContactRelations = RemovedPersonContactRelations.ToList();
      }
    }

    private void HandleTranslation()
    {
      // Culture is set up before any translation lookup below.
      CultureControls.InitializeCulture(_dataCollection);

      ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
      controlTranslator.TranslateButton(ButtonNew, "ButtonNew");
      controlTranslator.TranslateButton(ButtonEdit, "ButtonEdit");
      controlTranslator.TranslateButton(ButtonDelete, "ButtonDelete");

      ButtonNew.ToolTip = controlTranslator.TranslateCode("ToolTipButtonNew");
      ButtonDelete.ToolTip = controlTranslator.TranslateCode("ToolTipButtonDelete");
      NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");
    }
    #region Buttons
    /// <summary>
    /// Read by every CanExecute handler and by the double-click handler.
    /// </summary>
    public bool IsReadOnly { get; private set; } = false;
    private string _readOnlyMessage;
    /// <summary>
    /// Only New and Delete are disabled directly; Edit is blocked by its CanExecute handler, which
    /// also checks IsReadOnly.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
    {
      IsReadOnly = isReadOnly;
      _readOnlyMessage = readOnlyMessage;
      ButtonDelete.IsEnabled = !isReadOnly;
      ButtonNew.IsEnabled = !isReadOnly;
    }

    private IxriNo.Visuals.ContextMenu.ResourcesContextMenu _contextMenu;
    #endregion
    #region Region EventListeners

    /// <summary>
    /// Logic for creating a new vehicle for the current person
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ButtonNewPersonVehicle_Click(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // ShowDialog blocks until the modal dialog, owned by _owner, closes; nothing is stored
        // unless it reports Saved.
        PersonVehicleHandler personHandler = new PersonVehicleHandler(_dataCollection, Person);
        personHandler.Owner = _owner;
        personHandler.ShowDialog();
        if (personHandler.Saved)
        {
          StoringProcessor.HandleStorable(personHandler.CurrentStorable);
          Person.SupplierVehicles.Add(personHandler.CurrentStorable);
          // Rebuilt from the shared collection with the same archive-copy mapping as AugmentForm,
          // so the list reflects whatever StoringProcessor added for this person.
          _personVehicles = _dataCollection.PersonVehicles
          .Where(pv => pv.PersonHashcode == (Person is IArchiveCopy ? (Person as IArchiveCopy).SourceHashcode : Person.Hashcode)).ToList();
          RefreshDataGrid();
        }
      }
      catch (Exception exception)
      {
        exception.Log();
      }
    }
    /// <summary>
    /// Also called from the double-click handler with null arguments, which are not read here. The
    /// grid is refreshed whether or not the dialog saved.
    /// </summary>
    private void ButtonEditPersonVehicle_Click(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (DataGrid.SelectedItem != null)
        {
          PersonVehicleHandler personHandler = new PersonVehicleHandler(_dataCollection, Person, DataGrid.SelectedItem as PersonVehicle);
          personHandler.Owner = _owner;
          personHandler.ShowDialog();
          RefreshDataGrid();
        }
      }
      catch (Exception exception)
      {
        exception.Log();
      }
    }

    private void ButtonDeletePersonVehicle_Click(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (DataGrid.SelectedItem != null)
        {
          MessageBoxResult result = PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
            OwnerType.PersonContactRelation.DisplayName);
          // Taken before the answer is checked; a cancel leaves it unused.
          PersonVehicle personVehicle = DataGrid.SelectedItem as PersonVehicle;

          if (result == MessageBoxResult.OK)
          {
            // The vehicle is flagged deleted and dropped from Person.SupplierVehicles before
            // StoringProcessor handles it, then removed from the local list so the grid no longer
            // shows it.
            personVehicle.IsDeleted = true;
            Person.SupplierVehicles.Remove(personVehicle);
            StoringProcessor.HandleStorable(personVehicle);
            _personVehicles.Remove(personVehicle);
            RefreshDataGrid();
          }
        }
      }
      catch (Exception exception)
      {
        exception.Log();
      }
    }

    /// <summary>
    /// The grid binds a plain List with no change notifications, so ItemsSource is set to null and
    /// back to force a rebind, and Items.Refresh regenerates the rows. Nothing happens while Person
    /// is null.
    /// </summary>
    public void RefreshDataGrid()
    {
      if (Person != null)
      {
        DataGrid.ItemsSource = null;
        DataGrid.ItemsSource = _personVehicles;
        DataGrid.Items.Refresh();
      }
    }

    private void HandleCommandBindings()
    {
      CommandBinding commandBindingNew = new CommandBinding(CommandNewPersonVehicle, ButtonNewPersonVehicle_Click, CanCreatePerson);
      this.CommandBindings.Add(commandBindingNew);
      _commandCollection.Add("CommandNew", CommandNewPersonVehicle);

      CommandBinding commandBindingEdit = new CommandBinding(CommandEditPersonVehicle, ButtonEditPersonVehicle_Click, CanEditPerson);
      this.CommandBindings.Add(commandBindingEdit);
      _commandCollection.Add("CommandEdit", CommandEditPersonVehicle);

      CommandBinding commandBindingDelete = new CommandBinding(CommandDeletePersonVehicle, ButtonDeletePersonVehicle_Click, CanDeletePerson);
      this.CommandBindings.Add(commandBindingDelete);
      _commandCollection.Add("CommandDelete", CommandDeletePersonVehicle);

      // The Delete key on the grid goes through the same command, so the same CanExecute rule and
      // confirmation apply.
      Controller.Auxiliaries.AddKeyGesture(DataGrid, Key.Delete, ModifierKeys.None, CommandDeletePersonVehicle);

      _contextMenu = new ResourcesContextMenu(_dataCollection, _commandCollection);

      // Built from _commandCollection, so it must follow the three Add calls above.
      DataGrid.ContextMenu = _contextMenu.GetContextMenu(this);

      // Tying the buttons to the commands lets their enabled state follow the CanExecute handlers.
      ButtonNew.Command = CommandNewPersonVehicle;
      ButtonEdit.Command = CommandEditPersonVehicle;
      ButtonDelete.Command = CommandDeletePersonVehicle;
    }

    private void CanCreatePerson(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !IsReadOnly;
    }

    private void CanEditPerson(object sender, CanExecuteRoutedEventArgs e)
    {
      // Edit and delete need at least one selected row; the handlers then act only on
      // SelectedItem.
      e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
    }

    private void CanDeletePerson(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
    }

    private void CanSelectPerson(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !IsReadOnly;
    }

    private void CanRemovePersonContactRelation(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !IsReadOnly && DataGrid.SelectedItems.Count > 0;
    }

    /// <summary>
    /// Select Method to start a Update-Selection-Popup when triggered
    /// </summary>
    /// <param name="sender">Endpoint of this method</param>
    /// <param name="e">Event triggered the method</param>
    public void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // Double-click edits only when editable and not embedded; otherwise it does nothing.
      if (!IsReadOnly && !_isEmbedded)
        ButtonEditPersonVehicle_Click(sender, null);
    }

    #endregion Region EventListeners
  }
}
