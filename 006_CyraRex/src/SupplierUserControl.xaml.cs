/*
 * Runs the supplier tab of the WPF client. It fills a data grid from a row-limited SQL filter
 * built from the ribbon's search, group, assignment and contact inputs. It binds ribbon buttons,
 * key gestures and a context menu to routed commands. Each command's can-execute check combines
 * the grid selection with the current user's rights, and its handler opens a dialog or changes and
 * stores the selected records. A sidebar of expander panels slides in and out with storyboards and
 * shows details of the selected supplier. The constructor must assign _dataCollection before it
 * builds the commands, grid and filter, because every handler reads that shared store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;
using AvalonDock.Layout;
using CyraRex.Controller;
using CyraRex.ContextMenu;
using CyraRex.Handler;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;

namespace CyraRex
{
	/// <summary>
	/// Interaktionslogik für SupplierUserControl.xaml
	/// </summary>
	public partial class SupplierUserControl : UserControl, ITabUserControl
	{
		#region fields
		/// <summary>
		/// Central store for configuration, current user, cached suppliers and the storable queue.
		/// It is assigned only after InitializeComponent, so event handlers that can fire earlier
		/// check it for null before use.
		/// </summary>
		private DataCollection _dataCollection;
		private ThreadUtilities _threadUtilities;
		private ControlTranslator _controlTranslator;
		private SynchronizingLogDataAccessObject _syncLogDao;
		/// <summary>
		/// Set by ResetFilterExecuted while it clears several ribbon inputs. The selection-changed
		/// events those clears raise then reach FilterDataGridSupplier, which skips the query and
		/// reports a total of 0 until the single re-render that follows.
		/// </summary>
		private bool _lockFilter;

		/// <summary>
		/// Holds the most recently opened person dialog and is replaced each time a create, edit or
		/// duplicate handler runs.
		/// </summary>
		private PersonHandler _personHandler;
		/// <summary>
		/// Built at the end of HandleCommandBindings from the finished command collection, so every
		/// key it may look up exists by then.
		/// </summary>
		private SupplierContextMenu _contextMenu;

		private Window _owner;
		/// <summary>
		/// The sidebar border that is currently shown, compared by reference against each button's
		/// Content. When this and _currentExpanderButton are both null, the sidebar is closed.
		/// </summary>
		private Border _currentContent;
		private ExpanderButton _currentExpanderButton;
		/// <summary>
		/// True while a sidebar animation is awaited, so clicks arriving in between are ignored
		/// instead of starting a second transition.
		/// </summary>
		private bool _expanderIsBusy;
		private bool _showContacts;
		/// <summary>
		/// Passed to every person, address, contact and ribbon call so that the shared dialogs work
		/// on the supplier type.
		/// </summary>
		private PersonType _personTypeSupplier = PersonType.Supplier;

		/// <summary>
		/// Selection captured by ReRenderDataGrid before FilterDataGridSupplier replaces
		/// ItemsSource, which drops the grid's selection; it is restored afterwards if the record
		/// is still in the result.
		/// </summary>
		private object _selected;

		/// <summary>
		/// Maps string keys to this control's commands so the context menu and outside callers can
		/// find them. Dictionary.Add throws on a duplicate key, so HandleCommandBindings must run
		/// only once per instance.
		/// </summary>
		private Dictionary<string, RoutedCommand> _commandCollection =
			new Dictionary<string, RoutedCommand>();
		#endregion fields

		/// <summary>
		/// Set from the constructor's identification argument.
		/// </summary>
		public string Identification { get; set; }

		#region commands workflow

		/// <summary>
		/// Read-only view of the key-to-command map that HandleCommandBindings fills.
		/// </summary>
		public Dictionary<string, RoutedCommand> CommandCollection
		{
			get { return _commandCollection; }
		}

		/// <summary>
		/// Each instance creates its own RoutedCommand objects, so the bindings, gestures and
		/// ribbon buttons of one supplier tab never trigger handlers of another tab.
		/// </summary>
		public RoutedCommand CommandNew = new RoutedCommand();
		public RoutedCommand CommandNewCompany = new RoutedCommand();
		public RoutedCommand CommandNewAddress = new RoutedCommand();
		public RoutedCommand CommandNewContact = new RoutedCommand();
		public RoutedCommand CommandEdit = new RoutedCommand();
		public RoutedCommand CommandRemove = new RoutedCommand();
		public RoutedCommand CommandDuplicate = new RoutedCommand();
		public RoutedCommand CommandExportPrint = new RoutedCommand();
		public RoutedCommand CommandExportPrintShort = new RoutedCommand();
		public RoutedCommand CommandExportPdf = new RoutedCommand();
		public RoutedCommand CommandExportCsv = new RoutedCommand();
		public RoutedCommand CommandExportExcel = new RoutedCommand();
		public RoutedCommand CommandImportCsv = new RoutedCommand();
		public RoutedCommand CommandFind = new RoutedCommand();
		public RoutedCommand CommandSearch = new RoutedCommand();
		public RoutedCommand CommandResetFilter = new RoutedCommand();

		/// <summary>
		/// Contact commands get bindings and collection keys but no ribbon button in this class;
		/// their can-execute checks need a non-empty number or address on the single selected
		/// record.
		/// </summary>
		public RoutedCommand CommandCallTel1 = new RoutedCommand();
		public RoutedCommand CommandCallTel2 = new RoutedCommand();
		public RoutedCommand CommandCallMobile = new RoutedCommand();
		public RoutedCommand CommandWriteEmail = new RoutedCommand();
		public RoutedCommand CommandConvertToPerson = new RoutedCommand();
		public RoutedCommand CommandConvertToCompany = new RoutedCommand();

		/// <summary>
		/// Process commands. Purchase and Renting are gated by the PROCESS CREATE right. Supply has
		/// no can-execute handler, so WPF treats it as always executable.
		/// </summary>
		public RoutedCommand CommandPurchase = new RoutedCommand();
		public RoutedCommand CommandRenting = new RoutedCommand();
		public RoutedCommand CommandSupply = new RoutedCommand();

		/// <summary>
		/// Wires every command the same way: a CommandBinding pairs the execute handler with a
		/// can-execute check, an optional key gesture and ribbon button raise it, and a collection
		/// entry exposes it by key. The context menu is built last because it needs the complete
		/// collection.
		/// </summary>
		private void HandleCommandBindings()
		{
			var commandNew = new CommandBinding(CommandNew, NewExecuted, CanCreateSupplier);
			CommandBindings.Add(commandNew);
			// The same CommandNew is registered again below under the key "New", so both keys
			// resolve to one command.
			_commandCollection.Add("NewCustomer", CommandNew);
			Ribbon.NewButton.NewPersonButton.Command = CommandNew;

			var commandNewCompany =
				new CommandBinding(CommandNewCompany, NewCompanyExecuted, CanCreateSupplier);
			CommandBindings.Add(commandNewCompany);
			_commandCollection.Add("NewCompany", CommandNewCompany);
			Ribbon.NewButton.NewCompanyButton.Command = CommandNewCompany;

			var commandNewAddress =
				new CommandBinding(CommandNewAddress, NewAddressExecuted, CanCreateSupplier);
			CommandBindings.Add(commandNewAddress);
			_commandCollection.Add("NewAddress", CommandNewAddress);
			Ribbon.NewButton.NewAddressButton.Command = CommandNewAddress;

			var commandNewContact =
				new CommandBinding(CommandNewContact, NewContactExecuted, CanCreateSupplier);
			CommandBindings.Add(commandNewContact);
			_commandCollection.Add("NewContact", CommandNewContact);
			Ribbon.NewButton.NewContactButton.Command = CommandNewContact;

			_commandCollection.Add("New", CommandNew);

			var commandEdit = new CommandBinding(CommandEdit, EditExecuted, CanEditSupplier);
			CommandBindings.Add(commandEdit);
			Auxiliaries.AddKeyGesture(this, Key.E, CommandEdit);
			Ribbon.EditButton.Command = CommandEdit;
			_commandCollection.Add("Edit", CommandEdit);

			var commandRemove = new CommandBinding(CommandRemove, RemoveExecuted, CanDeleteSupplier);
			CommandBindings.Add(commandRemove);
			// This gesture is attached to the grid with no modifier, so a plain Delete press
			// removes records only when the key event is raised inside the grid.
			Auxiliaries.AddKeyGesture(DataGridSupplier, Key.Delete, ModifierKeys.None, CommandRemove);
			Ribbon.DeleteButton.Command = CommandRemove;
			_commandCollection.Add("Remove", CommandRemove);

			var commandDuplicate =
				new CommandBinding(CommandDuplicate, DuplicateExecuted, CanCopySupplier);
			CommandBindings.Add(commandDuplicate);
			Auxiliaries.AddKeyGesture(this, Key.D, CommandDuplicate);
			Ribbon.CopyButton.Command = CommandDuplicate;
			_commandCollection.Add("Duplicate", CommandDuplicate);

			var commandExportPrint =
				new CommandBinding(CommandExportPrint, PrintExportExecuted, CanExportSupplier);
			CommandBindings.Add(commandExportPrint);
			Ribbon.ExportPrintButton.Command = CommandExportPrint;
			_commandCollection.Add("PrintExport", CommandExportPrint);

			// The short print command has a gesture and a binding but no ribbon button or
			// collection key. It is also raised by F8 in DataGridSupplier_PreviewKeyDown and
			// prints without the options dialog.
			Auxiliaries.AddKeyGesture(this, Key.O, CommandExportPrintShort);
			var commandExportPrintShort = new CommandBinding(CommandExportPrintShort,
				CommandExportPrintShortExecuted, CanExportSupplier);
			CommandBindings.Add(commandExportPrintShort);

			var commandExportPdf =
				new CommandBinding(CommandExportPdf, PDFExportExecuted, CanExportSupplier);
			CommandBindings.Add(commandExportPdf);
			Ribbon.ExportPDFButton.Command = CommandExportPdf;
			_commandCollection.Add("PDFExport", CommandExportPdf);

			Auxiliaries.AddKeyGesture(this, Key.P, CommandExportPdf);

			var commandCSVExport =
				new CommandBinding(CommandExportCsv, CSVExportExecuted, CanExportSupplier);
			Auxiliaries.AddKeyGesture(this, Key.U, CommandExportCsv);
			CommandBindings.Add(commandCSVExport);
			Ribbon.ExportCSVButton.Command = CommandExportCsv;
			_commandCollection.Add("CSVExport", CommandExportCsv);

			var commandExcelExport =
				new CommandBinding(CommandExportExcel, ExcelExportExecuted, CanExportSupplier);
			CommandBindings.Add(commandExcelExport);
			Ribbon.ExportExcelButton.Command = CommandExportExcel;
			_commandCollection.Add("ExcelExport", CommandExportExcel);

			var commandImportCSV =
				new CommandBinding(CommandImportCsv, CSVImportExecuted, CanCreateSupplier);
			CommandBindings.Add(commandImportCSV);
			Auxiliaries.AddKeyGesture(this, Key.I, CommandImportCsv);
			Ribbon.ImportCSVButton.Command = CommandImportCsv;
			_commandCollection.Add("CSVImport", CommandImportCsv);

			var commandPhone1 =
				new CommandBinding(CommandCallTel1, CallPhone1_Executed, CanContactSupplierPhone1);
			CommandBindings.Add(commandPhone1);
			_commandCollection.Add("CommandCallTel1", CommandCallTel1);

			var commandPhone2 =
				new CommandBinding(CommandCallTel2, CallPhone2_Executed, CanContactSupplierPhone2);
			CommandBindings.Add(commandPhone2);
			_commandCollection.Add("CommandCallTel2", CommandCallTel2);

			var commandMobile =
				new CommandBinding(CommandCallMobile, CallMobile_Executed, CanContactSupplierMobile);
			CommandBindings.Add(commandMobile);
			_commandCollection.Add("CommandCallMobile", CommandCallMobile);

			var commandEmail = new CommandBinding(CommandWriteEmail, WriteEmail_Executed,
				CanContactSupplierEmail);
			CommandBindings.Add(commandEmail);
			_commandCollection.Add("CommandWriteEmail", CommandWriteEmail);

			// No can-execute handler is supplied, so WPF reports Find as always executable; the
			// same holds for Search and ResetFilter below.
			var commandFind = new CommandBinding(CommandFind, FindExecuted);
			CommandBindings.Add(commandFind);
			Auxiliaries.AddKeyGesture(this, Key.F, CommandFind);
			_commandCollection.Add("Find", CommandFind);

			var commandSearch = new CommandBinding(CommandSearch, SearchExecuted);
			CommandBindings.Add(commandSearch);
			Ribbon.SearchButton.Command = CommandSearch;
			Ribbon.SearchButtonNum.Command = CommandSearch;
			_commandCollection.Add("CommandSearch", CommandSearch);

			// A two-way binding on this control's ShowContacts property, so ticking the ribbon
			// checkbox runs the property setter, which re-filters the grid.
			Binding filterActiveOnlyBinding = new Binding("ShowContacts");
			filterActiveOnlyBinding.Source = this;
			filterActiveOnlyBinding.Mode = BindingMode.TwoWay;
			Ribbon.CheckBoxFilterShowContacts.SetBinding(ToggleButton.IsCheckedProperty,
				filterActiveOnlyBinding);

			var commandResetFilter = new CommandBinding(CommandResetFilter, ResetFilterExecuted);
			CommandBindings.Add(commandResetFilter);
			Auxiliaries.AddKeyGesture(this, Key.R, CommandResetFilter);
			Ribbon.ResetButton.Command = CommandResetFilter;
			Ribbon.ResetButtonNum.Command = CommandResetFilter;
			_commandCollection.Add("ResetFilter", CommandResetFilter);

			var commandPurchase =
				new CommandBinding(CommandPurchase, PurchaseExecuted, CanCreateProcess);
			CommandBindings.Add(commandPurchase);
			_commandCollection.Add("Purchase", CommandPurchase);

			var commandRenting =
				new CommandBinding(CommandRenting, RentingExecuted, CanCreateProcess);
			CommandBindings.Add(commandRenting);
			_commandCollection.Add("Renting", CommandRenting);

			var commandSupply = new CommandBinding(CommandSupply, SupplyExecuted);
			CommandBindings.Add(commandSupply);
			_commandCollection.Add("Supply", CommandSupply);

			var commandConvertToPerson =
				new CommandBinding(CommandConvertToPerson, ConvertToPersonExecuted, CanConvertToPerson);
			CommandBindings.Add(commandConvertToPerson);
			_commandCollection.Add("ConvertToPerson", CommandConvertToPerson);

			var commandConvertToCompany =
				new CommandBinding(CommandConvertToCompany, ConvertToCompanyExecuted, CanConvertToCompany);
			CommandBindings.Add(commandConvertToCompany);
			_commandCollection.Add("ConvertToCompany", CommandConvertToCompany);

			// Must follow all collection entries, since the menu is created from
			// _commandCollection and _dataCollection as they stand at this point.
			_contextMenu = new SupplierContextMenu(_dataCollection, _commandCollection);

			DataGridSupplier.ContextMenu = _contextMenu.GetContextMenuSupplier(this);
		}

		/// <summary>
		/// Checks only the PROCESS CREATE right and not the selection, so Purchase and Renting stay
		/// enabled with no supplier selected.
		/// </summary>
		private void CanCreateProcess(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
				_dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS",
				"CREATE");
		}

		/// <summary>
		/// Asks UserRightsController whether the user's combined rights bitmask grants the named
		/// area and action under the current configuration; the other rights checks below follow
		/// the same pattern.
		/// </summary>
		private void CanCreateSupplier(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
				_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
				"CREATE");
		}

		private void CanEditSupplier(object sender, CanExecuteRoutedEventArgs e)
		{
			// Edit needs exactly one selected row. With two rows selected the command is disabled
			// even though SelectedItem would still return the first one.
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration,
					_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
					"EDIT");
		}

		private void CanConvertToPerson(object sender, CanExecuteRoutedEventArgs e)
		{
			// The count test runs first and short-circuits, so the selected item is only
			// dereferenced once exactly one row is selected. Only a Company can become a Person;
			// ConvertToCompany below is the mirror case.
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& (DataGridSupplier.SelectedItem as Supplier).PersonVariation
				== PersonVariation.Company
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration,
					_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
					"EDIT");
		}

		private void CanConvertToCompany(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& (DataGridSupplier.SelectedItem as Supplier).PersonVariation
				== PersonVariation.Person
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration,
					_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
					"EDIT");
		}

		/// <summary>
		/// Duplicating creates a new record, so it needs the CREATE right rather than EDIT, and it
		/// works on a single row.
		/// </summary>
		private void CanCopySupplier(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration,
					_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
					"CREATE");
		}

		private void CanContactSupplierPhone1(object sender, CanExecuteRoutedEventArgs e)
		{
			// Enabled only for a single selection whose Tel value is neither null nor empty; Tel2,
			// Mobile and Email below follow the same rule.
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& !string.IsNullOrEmpty((DataGridSupplier.SelectedItem as Person).Tel);
		}

		private void CanContactSupplierPhone2(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& !string.IsNullOrEmpty((DataGridSupplier.SelectedItem as Person).Tel2);
		}

		private void CanContactSupplierMobile(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& !string.IsNullOrEmpty((DataGridSupplier.SelectedItem as Person).Mobile);
		}

		private void CanContactSupplierEmail(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = DataGridSupplier.SelectedItems.Count == 1
				&& !string.IsNullOrEmpty((DataGridSupplier.SelectedItem as Person).Email);
		}

		private void CanDeleteSupplier(object sender, CanExecuteRoutedEventArgs e)
		{
			// Delete and export accept any number of selected rows above zero, unlike edit and
			// duplicate, which require exactly one.
			e.CanExecute = (DataGridSupplier.SelectedItems.Count > 0)
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration,
					_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
					"DELETE");
		}

		private void CanExportSupplier(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = (DataGridSupplier.SelectedItems.Count > 0)
				&& UserRightsController.ProoveUserRight(_dataCollection.Configuration,
					_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
					"EXPORT");
		}

		private void CanReadSupplier(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
				_dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIER",
				"READ");
		}

		/// <summary>
		/// Dials the first phone number of the selected record through CallingHandler with the
		/// window as owner. Any failure is logged and not rethrown, so a command error never
		/// escapes into the WPF command routing.
		/// </summary>
		private void CallPhone1_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CallingHandler.CallPhoneNumber(_owner, (DataGridSupplier.SelectedItem as Person).Tel);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CallPhone2_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CallingHandler.CallPhoneNumber(_owner, (DataGridSupplier.SelectedItem as Person).Tel2);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void CallMobile_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				CallingHandler.CallPhoneNumber(_owner, (DataGridSupplier.SelectedItem as Person).Mobile);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void WriteEmail_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// When the record has history enabled, a history entry for the email is written
				// before the mail address is opened, so the entry exists even if opening the
				// address then throws.
				if (DataGridSupplier.SelectedItem != null)
				{
					if ((DataGridSupplier.SelectedItem as Person).HistoryEnabled)
					{
						HistoryHandlerController.CreateEmailHistoryForPerson(_dataCollection,
							DataGridSupplier.SelectedItem as Person,
							(DataGridSupplier.SelectedItem as Person).Email);
					}

					WebAddressController.OpenEmailAddress((DataGridSupplier.SelectedItem as Person).Email);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// The splash screen is shown before the try block and stopped in finally, so it closes
		/// whether the dialog returns normally or throws. The same pattern is used by every dialog
		/// handler below.
		/// </summary>
		public void NewExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			try
			{
				// Rechecks the ribbon button, which the constructor enables from the same SUPPLIER
				// CREATE right, before opening an empty person dialog for the supplier type.
				if (Ribbon.NewButton.IsEnabled)
				{
					_personHandler = new PersonHandler(_dataCollection, _personTypeSupplier);
					_personHandler.Owner = _owner;
					_personHandler.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		private void NewCompanyExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			try
			{
				// Same as NewExecuted, but the dialog is preset to the Company variation.
				_personHandler = new PersonHandler(_dataCollection, _personTypeSupplier, PersonVariation.Company);
				_personHandler.Owner = _owner;
				_personHandler.ShowDialog();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		private void NewAddressExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			try
			{
				var addresshandler = new AddressHandler(_dataCollection, _personTypeSupplier,
					PersonVariation.CompanyAddress, CyraRex.Handler.PersonChooseManager.Instance, false,
					false, null)
				{ Owner = _owner };
				// Called with false on the address dialog before it is shown; the grid is
				// re-rendered after the dialog closes whether or not anything was saved.
				addresshandler.ShowSynchronizingTab(false);

				addresshandler.ShowDialog();
				ReRenderDataGrid();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		private void NewContactExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			try
			{
				var contacthandler = new ContactHandler(_dataCollection, _personTypeSupplier,
					CyraRex.Handler.CallingHandlerManager.Instance,
					CyraRex.Handler.PersonChooseManager.Instance);

				contacthandler.Owner = _owner;
				contacthandler.ShowDialog();
				// Only a saved contact triggers a refresh. Waiting on the data collection's queue
				// for that storable makes the grid query run after the contact has been processed.
				if (contacthandler.Saved)
				{
					_dataCollection.WaitForQueue(contacthandler.CurrentStorable);
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Opens the editor that fits the selected record's variation: the person dialog for Person
		/// or Company, the parent's person dialog or a contact dialog for Contact, and the address
		/// dialog for CompanyAddress. If nothing is selected, only the splash screen is shown and
		/// stopped.
		/// </summary>
		private void EditExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			var selected = DataGridSupplier.SelectedItem as Supplier;
			try
			{
				if (Ribbon.EditButton.IsEnabled && selected != null)
				{
					var personVariation = selected.PersonVariation;
					if (personVariation == PersonVariation.Company || personVariation == PersonVariation.Person)
					{
						_personHandler = new PersonHandler(_dataCollection, _personTypeSupplier, selected);
						_personHandler.Owner = _owner;
						_personHandler.ShowDialog();
					}
					else if (personVariation == PersonVariation.Contact)
					{
						var exec = false;
						// A contact with a parent hash is opened inside its parent supplier's
						// dialog with ContactToOpen set. The parent is loaded and augmented first,
						// the same way grid selection loads a supplier.
						if (!string.IsNullOrEmpty(selected.ContactParentHashcode))
						{
							var parentSupp = _dataCollection.GetPersonSupplier(selected.ContactParentHashcode);
							if (parentSupp != null)
							{
								LoadSupplier(parentSupp);
								_personHandler = new PersonHandler(_dataCollection, _personTypeSupplier, parentSupp);
								_personHandler.Owner = _owner;
								_personHandler.ContactToOpen = selected;
								_personHandler.ShowDialog();
								exec = true;
							}
						}

						// Fallback when the contact has no parent hash or no supplier matches it:
						// a standalone contact dialog using the contact's own PersonType.
						if (!exec)
						{
							var contacthandler = new ContactHandler(_dataCollection, selected.PersonType,
								CyraRex.Handler.CallingHandlerManager.Instance,
								CyraRex.Handler.PersonChooseManager.Instance, selected);
							contacthandler.Owner = _owner;
							contacthandler.ShowDialog();
						}
					}
					else if (personVariation == PersonVariation.CompanyAddress)
					{
						var addresshandler = new AddressHandler(_dataCollection, _personTypeSupplier,
							CyraRex.Handler.PersonChooseManager.Instance, selected, false, false,
							null)
						{ Owner = _owner };
						addresshandler.ShowSynchronizingTab(false);

						addresshandler.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Turns the selected record into a Person. It sets the variation, marks the record changed
		/// and loaded, hands it to StoringProcessor, then re-renders. Access is gated by the Edit
		/// button state; the can-execute check has already required a Company selection and the
		/// EDIT right.
		/// </summary>
		private void ConvertToPersonExecuted(object sender, ExecutedRoutedEventArgs e = null)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);


			var selected = DataGridSupplier.SelectedItem as Person;
			try
			{
				if (Ribbon.EditButton.IsEnabled && selected != null)
				{
					// Marking the record as loaded tells the storing step it holds complete data,
					// even though only the variation was changed here.
					selected.PersonVariation = PersonVariation.Person;
					selected.HasChanged = true;
					selected.IsLoaded = true;

					StoringProcessor.HandleStorable(selected);

					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Mirror of ConvertToPersonExecuted: a Person becomes a Company and is stored and
		/// re-rendered the same way.
		/// </summary>
		private void ConvertToCompanyExecuted(object sender, ExecutedRoutedEventArgs e = null)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			var selected = DataGridSupplier.SelectedItem as Person;
			try
			{
				if (Ribbon.EditButton.IsEnabled && selected != null)
				{
					selected.PersonVariation = PersonVariation.Company;
					selected.HasChanged = true;
					selected.IsLoaded = true;

					StoringProcessor.HandleStorable(selected);

					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen();
			}
		}

		/// <summary>
		/// Removes every selected supplier after one confirmation dialog. Each entry gets a
		/// deletion history entry if it has history enabled, is removed from the cached supplier
		/// list, is flagged IsDeleted and is queued as a storable. The grid is re-rendered once
		/// after the loop.
		/// </summary>
		private void RemoveExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (Ribbon.DeleteButton.IsEnabled && DataGridSupplier.SelectedItems.Count > 0)
				{
					if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration,
						OwnerType.Supplier.DisplayName) == MessageBoxResult.OK)
					{
						foreach (Supplier entry in DataGridSupplier.SelectedItems)
						{
							if (entry.HistoryEnabled)
							{
								HistoryHandlerController.CreateHistoryDeleted(_dataCollection,
									HistoryParticipatorType.Supplier, entry);
							}

							_dataCollection.PersonSupplier.Remove(entry);

							// The deleted flag is set before queuing, so the queued storable is
							// the deleted version of the record.
							entry.IsDeleted = true;
							_dataCollection.Storables.Enqueue(entry);
						}

						ReRenderDataGrid();
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Copies the selected supplier through a new PersonHandler without showing its dialog.
		/// Copy receives the data collection and the source record, and the grid is re-rendered to
		/// show the result.
		/// </summary>
		private void DuplicateExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType
				.OpenStorableSuitableSplashScreen);
			try
			{
				if (Ribbon.CopyButton.IsEnabled && DataGridSupplier.SelectedItem != null)
				{
					_personHandler = new PersonHandler(_dataCollection, _personTypeSupplier);
					_personHandler.Copy(_dataCollection, (Supplier)DataGridSupplier.SelectedItem);
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
			finally
			{
				SplashScreenFactory.StopSplashScreen(false);
			}
		}

		/// <summary>
		/// Shared body of the PDF and print commands. It collects all selected suppliers, prepares
		/// a PdfHandler with the mode and saved background setting, chooses a printer, runs the
		/// dialog or a silent export, writes the chosen options back to configuration, and records
		/// export history when the handler reports Saved. Example: F8 gives index 1 with
		/// showOptions false, so printing runs at once on the last used printer.
		/// </summary>
		private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex, bool showOptions)
		{
			//pdfPrintSelectorSelectedIndex, 0 PDF, 1 Drucken
			try
			{
				// Both modes are gated by the PDF button's state and need at least one selection,
				// even when printing.
				if (Ribbon.ExportPDFButton.IsEnabled && DataGridSupplier.SelectedItem != null)
				{
					var exportList = new List<IExportable>();
					foreach (Supplier entry in DataGridSupplier.SelectedItems)
					{
						exportList.Add(entry);
					}

					var background = GetShowBackground(pdfPrintSelectorSelectedIndex);
					var handler = new PdfHandler(_dataCollection, _owner, exportList,
						pdfPrintSelectorSelectedIndex == 1, true, background, ExportType.Pdf);

					if (handler.FullyInitialized)
					{
						handler.Owner = _owner;
						handler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;
						// A remembered supplier printer wins. Without one, a new PrinterSettings
						// object supplies the system default printer name.
						if (!string.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterSupplier))
						{
							handler.PrinterName = _dataCollection.Configuration.LastUsedPrinterSupplier;
						}
						else
						{
							var printerSettings = new System.Drawing.Printing.PrinterSettings();
							handler.PrinterName = printerSettings.PrinterName;
						}

						if (showOptions)
						{
							handler.ShowDialog();
						}
						else
						{
							handler.ShowOptions = false;
							handler.DoExport();
						}

						// The background checkbox is saved to the PDF setting in mode 0 and to the
						// printout setting otherwise. Only print mode stores a non-empty printer
						// name for next time.
						if (pdfPrintSelectorSelectedIndex == 0)
						{
							_dataCollection.Configuration.ShowBackgroundImageOnPdfSupplier =
								handler.CheckboxPrintBackground.IsChecked.Value;
						}
						else
						{
							_dataCollection.Configuration.ShowBackgroundImageOnPrintoutSupplier =
								handler.CheckboxPrintBackground.IsChecked.Value;
							if (!string.IsNullOrEmpty(handler.PrinterName))
							{
								_dataCollection.Configuration.LastUsedPrinterSupplier = handler.PrinterName;
							}
						}

						// Export history is written with the flag true here, while CSV and Excel
						// exports below pass false.
						if (handler.Saved)
						{
							for (var i = 0; i < DataGridSupplier.SelectedItems.Count; i++)
							{
								if ((DataGridSupplier.SelectedItems[i] as Supplier).HistoryEnabled)
								{
									HistoryHandlerController.CreateHistoryExported(_dataCollection,
										HistoryParticipatorType.Supplier, DataGridSupplier.SelectedItems[i] as Supplier, true);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Returns the saved background-image preference for the mode: index 0 reads the PDF
		/// setting, and any other index reads the printout setting.
		/// </summary>
		private bool GetShowBackground(int pdfPrintSelectorSelectedIndex)
		{
			var bgBool = false;
			if (pdfPrintSelectorSelectedIndex == 0)
			{
				bgBool = _dataCollection.Configuration.ShowBackgroundImageOnPdfSupplier;
			}
			else
			{
				bgBool = _dataCollection.Configuration.ShowBackgroundImageOnPrintoutSupplier;
			}
			return bgBool;
		}

		/// <summary>
		/// Print with the options dialog; PDF export below uses index 0 with the dialog, and the
		/// short print command uses index 1 without it.
		/// </summary>
		private void PrintExportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			PdfPrintExportExecuted(1, true);
		}

		private void CommandExportPrintShortExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			PdfPrintExportExecuted(1, false);
		}

		private void PDFExportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			PdfPrintExportExecuted(0, true);
		}

		/// <summary>
		/// Rechecks the button state and the selection before delegating to ExportExecuted in CSV
		/// mode; ExcelExportExecuted does the same in Excel mode.
		/// </summary>
		private void CSVExportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (Ribbon.ExportCSVButton.IsEnabled && DataGridSupplier.SelectedItem != null)
				{
					ExportExecuted(false);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ExcelExportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (Ribbon.ExportExcelButton.IsEnabled && DataGridSupplier.SelectedItem != null)
				{
					ExportExecuted(true);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Builds the export list from all selected rows, initialises one CSVAndExcelHandler in
		/// Excel or CSV mode, and shows it modally. If the handler reports Saved, an export history
		/// entry is written for each selected supplier with history enabled.
		/// </summary>
		private void ExportExecuted(bool excelmode)
		{
			var exportList = new List<IExportable>();
			foreach (Supplier entry in DataGridSupplier.SelectedItems)
			{
				exportList.Add(entry);
			}

			var handler = new CSVAndExcelHandler();

			if (excelmode)
			{
				handler.InitializeExcelMode(_dataCollection, exportList);
			}
			else
			{
				handler.InitializeCsvMode(_dataCollection, exportList);
			}

			handler.Owner = _owner;
			handler.ShowDialog();

			if (handler.Saved)
			{
				for (var i = 0; i < DataGridSupplier.SelectedItems.Count; i++)
				{
					if ((DataGridSupplier.SelectedItems[i] as Supplier).HistoryEnabled)
					{
						HistoryHandlerController.CreateHistoryExported(_dataCollection,
							HistoryParticipatorType.Supplier, DataGridSupplier.SelectedItems[i] as Supplier, false);
					}
				}
			}
		}

		/// <summary>
		/// Opens the CSV import dialog for the Supplier type with its importable properties. Every
		/// imported supplier with history enabled gets a creation history entry. Afterwards the
		/// supplier grid and the resources tab's grid are refreshed, whether or not the import was
		/// saved.
		/// </summary>
		private void CSVImportExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (Ribbon.ImportCSVButton.IsEnabled)
				{
					var handler = new CsvImportHandler(_dataCollection, typeof(Supplier),
						Supplier.ImportableProperties);
					handler.Owner = _owner;
					handler.ShowDialog();
					if (handler.Saved)
					{
						for (var i = 0; i < handler.Importer.ImportedObjects.Count; i++)
						{
							if (((Supplier)handler.Importer.ImportedObjects[i]).HistoryEnabled)
							{
								HistoryHandlerController.CreateHistoryCreated(_dataCollection,
									HistoryParticipatorType.Supplier, ((Supplier)handler.Importer.ImportedObjects[i]));
							}
						}
					}

					// The resources tab is reached through the tab manager and cast to
					// RessourcesUserControl to call its refresh method.
					ReRenderDataGrid();

					((RessourcesUserControl)TabManager.GetInstantiatedTabManager()
						.GetLayoutDocument(TabManagerTabs.Ressources, false).Content).RefreshDataGridAll();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void FindExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// Only moves keyboard focus to the ribbon's search box; the search itself runs on
				// Return or through the Search command.
				Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void SearchExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Clears the quick search text, the detail search text, and the group and assignment
		/// selections. Each clear can raise change events that reach the filter, so _lockFilter is
		/// held across them and one re-render runs at the end. The detail search column and the row
		/// limit keep their values.
		/// </summary>
		private void ResetFilterExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				if (Ribbon.ResetButton.IsEnabled)
				{
					_lockFilter = true;
					Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text = string.Empty;
					Ribbon.TextBoxDetailSearch.TextBoxSearch.Text = string.Empty;
					Ribbon.ComboBoxFilterGroup.SelectedItems = null;
					Ribbon.ComboBoxAssignment.SelectedItems = null;
					Ribbon.TextBoxSearchUserControl.TextBoxSearch.Focus();
					_lockFilter = false;

					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Opens a charter process window for the selected person. Show is non-modal and returns at
		/// once, so the queue wait and the article tab refresh run while that window is still open.
		/// </summary>
		private void RentingExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var handler = new ProcessHandler(_dataCollection, ProcessType.CharterProcess,
					(Person)DataGridSupplier.SelectedItem);
				handler.Owner = _owner;
				handler.Show();
				_dataCollection.WaitForQueue();
				TabManager
					.Instance(_owner, _threadUtilities, _dataCollection)
					.RefreshDataGrid(TabManagerTabs.Article);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void SupplyExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				// The supply dialog receives all selected rows cast to Supplier. Only a saved
				// result that contains supplies changes any data.
				if (DataGridSupplier.SelectedItems != null && DataGridSupplier.SelectedItems.Count > 0)
				{
					var form = new SupplyHandler(_dataCollection,
						DataGridSupplier.SelectedItems.Cast<Supplier>().ToList());
					form.Owner = _owner;
					form.ShowDialog();

					if (form.Saved && form.Supplies.Count > 0)
					{
						// New supplies are added without duplicates to the parent article summary,
						// which is marked changed and stored, and to the data collection's global
						// supply list.
						form.ParentArticleSummary.Supplies.AddUniqueRange(form.Supplies);
						form.ParentArticleSummary.HasChanged = true;
						StoringProcessor.HandleStorable(form.ParentArticleSummary);
						_dataCollection.Supplies.AddUniqueRange(form.Supplies);
					}
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Same flow as RentingExecuted but with a purchase process.
		/// </summary>
		private void PurchaseExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var handler = new ProcessHandler(_dataCollection, ProcessType.PurchaseProcess,
					(Person)DataGridSupplier.SelectedItem);
				handler.Owner = _owner;
				handler.Show();
				_dataCollection.WaitForQueue();
				TabManager
					.Instance(_owner, _threadUtilities, _dataCollection)
					.RefreshDataGrid(TabManagerTabs.Article);
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		#endregion commands workflow
		#region logic workflow

		/// <summary>
		/// Builds the tab. Fields are assigned before any setup method runs because those methods
		/// read _dataCollection and _owner. Commands are created before the grid and filter so
		/// their ribbon buttons are bound. The ribbon button states are set last from the user's
		/// SUPPLIER rights.
		/// </summary>
		public SupplierUserControl(Window owner, DataCollection dataCollection,
			ThreadUtilities threadUtilities, string identification)
		{
			InitializeComponent();

			CultureControls.InitializeCulture(dataCollection);

			_controlTranslator = ControlTranslator.Instance(dataCollection);

			InitialLoadingSpinner.ToolTip =
				_controlTranslator.TranslateCode("InitialLoadingWaitForPerson");

			_owner = owner;
			_dataCollection = dataCollection;
			_threadUtilities = threadUtilities;
			Identification = identification;

			// Registers a callback for when person data is loaded. Dispatcher.Invoke runs the
			// spinner change on the control's own thread, whatever thread raises the callback.
			InitialLoading.CheckLoaded(this,
				new Func<bool>(() => InitialLoading.PersonLoaded),
				delegate
				{
					Dispatcher.Invoke(delegate
					{
						InitialLoadingSpinner.Visibility = Visibility.Collapsed;
					});
				});

			// A second callback runs InitializeFilter again once all data is loaded, so group and
			// assignment lists built during the first pass are rebuilt from the complete data.
			InitialLoading.CheckLoaded(null,
				new Func<bool>(() => InitialLoading.AllLoaded),
				delegate
				{
					Dispatcher.Invoke(delegate
					{
						InitializeFilter(); // Hier liegt der Artikel-Read noch vor
					});
				});

			HandleCommandBindings();
			InitializeDatagridSupplier();
			// First filter setup and query, possibly before all data is loaded. TranslateControls
			// runs after it, so the empty-grid label reads SearchForData until the next re-render
			// sets NoDataFound.
			InitializeFilter(); // Hier kann der Person-Read noch vorliegen
			// Must run before InitializeSidebar, because ActivateSidebar stores the button's
			// Content as the current panel.
			InitializeExpanderButtons();
			TranslateControls();
			InitializeSidebar();

			var callingManager = CyraRex.Handler.CallingHandlerManager.Instance;
			PersonSidebarDetails.Initialize(_dataCollection, _owner, callingManager, _personTypeSupplier);

			_syncLogDao = new SynchronizingLogDataAccessObject(_dataCollection);

			var currentUser = dataCollection.CurrentUser;

			// These states mirror the rights that the can-execute handlers test. Execute handlers
			// also recheck them, so commands raised by gestures or the context menu respect the
			// same rights.
			Ribbon.NewButton.IsEnabled =
				UserRightsController.ProoveUserRight(dataCollection.Configuration,
					currentUser.CombinedRightsBitMask, "SUPPLIER",
					"CREATE");
			Ribbon.EditButton.IsEnabled =
				UserRightsController.ProoveUserRight(dataCollection.Configuration,
					currentUser.CombinedRightsBitMask, "SUPPLIER", "EDIT");
			Ribbon.CopyButton.IsEnabled =
				UserRightsController.ProoveUserRight(dataCollection.Configuration,
					currentUser.CombinedRightsBitMask, "SUPPLIER",
					"CREATE");
			Ribbon.DeleteButton.IsEnabled =
				UserRightsController.ProoveUserRight(dataCollection.Configuration,
					currentUser.CombinedRightsBitMask, "SUPPLIER",
					"DELETE");
			Ribbon.ImportCSVButton.IsEnabled =
				UserRightsController.ProoveUserRight(dataCollection.Configuration,
					currentUser.CombinedRightsBitMask, "SUPPLIER",
					"CREATE");
		}

		/// <summary>
		/// Reopens the sidebar panel stored in configuration. The value "none" keeps the sidebar
		/// closed, and any unknown name, including null, falls back to Details. Example: a stored
		/// "ExpanderButtonImages" marks the Images button active and sets its scroll viewer width.
		/// </summary>
		private void InitializeSidebar()
		{
			ExpanderButton active = null;

			switch (_dataCollection.Configuration.ActiveSidebarSupplier)
			{
				case "ExpanderButtonDetails":
					active = ExpanderButtonDetails;
					break;
				case "ExpanderButtonProcesses":
					active = ExpanderButtonProcesses;
					break;
				case "ExpanderButtonHistory":
					active = ExpanderButtonHistory;
					break;
				case "ExpanderButtonDocuments":
					active = ExpanderButtonDocuments;
					break;
				case "ExpanderButtonImages":
					active = ExpanderButtonImages;
					break;
				case "ExpanderButtonNotices":
					active = ExpanderButtonNotices;
					break;
				case "none":
					break;
				default:
					active = ExpanderButtonDetails;
					break;
			}

			try
			{
				if (active != null)
				{
					active.IsActive = true;
					ActivateSidebar(active);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Translates the ribbon and the expander captions and also initialises four sidebar detail
		/// controls. It sets the tooltips and the initial selected-amount text.
		/// </summary>
		private void TranslateControls()
		{
			Ribbon.TranslateControls(_dataCollection, _personTypeSupplier);
			ProcessesSidebarDetails.Initialize(_owner, _dataCollection);
			DocumentsSidebarDetails.Initialize(_owner, _dataCollection);
			ImagesSidebarDetails.Initialize(_owner, _dataCollection);
			NoticesSidebarDetails.Initialize(_owner, _dataCollection);

			_controlTranslator.TranslateExpanderButton(ExpanderButtonDetails, "ExpanderDetails");
			_controlTranslator.TranslateExpanderButton(ExpanderButtonProcesses, "ExpanderProcesses");
			_controlTranslator.TranslateExpanderButton(ExpanderButtonHistory, "ExpanderHistory");
			_controlTranslator.TranslateExpanderButton(ExpanderButtonDocuments, "ExpanderDocuments");
			_controlTranslator.TranslateExpanderButton(ExpanderButtonImages, "ExpanderImages");
			_controlTranslator.TranslateExpanderButton(ExpanderButtonNotices, "ExpanderNotices");

			NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection
				.GetTranslation("SearchForData");

			ResetSelectedTextes();
			TextBlockSelectedAmount.ToolTip = _dataCollection.Configuration.TranslationCollection
				.GetTranslation("ToolTipSelectedAmount");
			TextBlockTotalAmount.ToolTip = _dataCollection.Configuration.TranslationCollection
				.GetTranslation("ToolTipTotalAmountPerson");

		}

		#endregion logic ui
		#region sidebar workflow

		/// <summary>
		/// Links each button to its content border. The swipe methods identify panels by comparing
		/// these references; the History button gets no content here.
		/// </summary>
		private void InitializeExpanderButtons()
		{
			ExpanderButtonDetails.Content = ExpanderContentDetails;
			ExpanderButtonProcesses.Content = ExpanderContentProcesses;
			ExpanderButtonDocuments.Content = ExpanderContentDocuments;
			ExpanderButtonImages.Content = ExpanderContentImages;
			ExpanderButtonNotices.Content = ExpanderContentNotices;
		}

		/// <summary>
		/// Only one sidebar transition runs at a time: _expanderIsBusy and the locked buttons turn
		/// away clicks until the awaited storyboards finish. An exception thrown after the lock is
		/// set reaches the catch, which logs it and releases the flag and the locks.
		/// </summary>
		private async void ExpanderButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Every path that sets the lock is inside this try, so a failed animation or resource
			// lookup is caught below and does not leave the buttons locked.
			try
			{
				if (!_expanderIsBusy)
				{
					LockButtonsEventHandler(true);
					_expanderIsBusy = true;

					// Switching panels: the open one slides out fast, its button is deactivated,
					// and the clicked one slides in. Example: with Details open, a click on
					// Notices deactivates Details and leaves Notices current.
					if (_currentContent != null && ((ExpanderButton)sender).Content != _currentContent)
					{
						await SwipeOutSidebarFast();

						if (_currentExpanderButton != null
							&& _currentExpanderButton != (ExpanderButton)sender)
						{
							_currentExpanderButton.IsActive = false;
						}

						await SwipeInSidebarRegular((ExpanderButton)sender);
					}
					else if (_currentContent != null && ((ExpanderButton)sender).Content == _currentContent)
					{
						await SwipeOutSidebarRegular();

						_currentExpanderButton = null;
						_currentContent = null;
					}
					else
					{
						await SwipeInSidebarRegular((ExpanderButton)sender);
					}

					// Stores the open button's name, or "none" when closed, so InitializeSidebar
					// can restore the same state next time.
					if (_currentContent == null && _currentExpanderButton == null)
					{
						_dataCollection.Configuration.ActiveSidebarSupplier = "none";
					}
					else
					{
						_dataCollection.Configuration.ActiveSidebarSupplier = _currentExpanderButton.Name;
					}

					LockButtonsEventHandler(false);
					_expanderIsBusy = false;
				}
			}
			catch (Exception ex)
			{
				ex.Log();
				LockButtonsEventHandler(false);
				_expanderIsBusy = false;
			}
		}

		/// <summary>
		/// Picks the normal slide-out storyboard for the open panel by reference comparison and
		/// awaits its completion. Content that matches no panel runs no animation. FindResource
		/// throws if a key is missing, and the caller's catch handles it.
		/// </summary>
		private async Task SwipeOutSidebarRegular()
		{
			Storyboard currStoryboard = null;

			if (_currentContent == ExpanderContentDetails)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDetails");
			}
			else if (_currentContent == ExpanderContentProcesses)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentProcess");
			}
			else if (_currentContent == ExpanderContentDocuments)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentDocuments");
			}
			else if (_currentContent == ExpanderContentImages)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentImages");
			}
			else if (_currentContent == ExpanderContentNotices)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeOutLeftToRightExpanderContentNotices");
			}

			if (currStoryboard != null)
			{
				await currStoryboard.BeginAsync();
			}
		}

		/// <summary>
		/// Same lookup as the regular slide-out but with the fast storyboards, used when another
		/// panel replaces the open one.
		/// </summary>
		private async Task SwipeOutSidebarFast()
		{
			Storyboard currStoryboard = null;

			if (_currentContent == ExpanderContentDetails)
			{
				currStoryboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDetails");
			}
			else if (_currentContent == ExpanderContentProcesses)
			{
				currStoryboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentProcess");
			}
			else if (_currentContent == ExpanderContentDocuments)
			{
				currStoryboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentDocuments");
			}
			else if (_currentContent == ExpanderContentImages)
			{
				currStoryboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentImages");
			}
			else if (_currentContent == ExpanderContentNotices)
			{
				currStoryboard = (Storyboard)FindResource("StoryboardSwipeOutFastLeftToRightExpanderContentNotices");
			}

			if (currStoryboard != null)
			{
				await currStoryboard.BeginAsync();
			}
		}

		/// <summary>
		/// Animates the requested panel in and records it as current only after the storyboard
		/// completes. The busy flag stops any other click from reading the old state in between.
		/// </summary>
		private async Task SwipeInSidebarRegular(ExpanderButton expanderButton)
		{
			Storyboard currStoryboard = null;

			if (expanderButton.Content == ExpanderContentDetails)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDetails");
			}
			else if (expanderButton.Content == ExpanderContentProcesses)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentProcess");
			}
			else if (expanderButton.Content == ExpanderContentDocuments)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentDocuments");
			}
			else if (expanderButton.Content == ExpanderContentImages)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentImages");
			}
			else if (expanderButton.Content == ExpanderContentNotices)
			{
				currStoryboard =
					(Storyboard)FindResource("StoryboardSwipeInRightToLeftExpanderContentNotices");
			}

			if (currStoryboard != null)
			{
				await currStoryboard.BeginAsync();
			}

			_currentExpanderButton = expanderButton;
			_currentContent = expanderButton.Content;
		}

		/// <summary>
		/// Sets IsLocked on all six buttons together, so no button can start a transition while one
		/// is running.
		/// </summary>
		private void LockButtonsEventHandler(bool isLocked)
		{
			ExpanderButtonDetails.IsLocked = isLocked;
			ExpanderButtonProcesses.IsLocked = isLocked;
			ExpanderButtonHistory.IsLocked = isLocked;
			ExpanderButtonDocuments.IsLocked = isLocked;
			ExpanderButtonImages.IsLocked = isLocked;
			ExpanderButtonNotices.IsLocked = isLocked;
		}

		/// <summary>
		/// Opens a panel at startup without animation by setting its scroll viewer width to 360
		/// directly. It then records the button and its content as current, so the next click
		/// closes or switches the panel. The History button has no branch here and only becomes
		/// current.
		/// </summary>
		private void ActivateSidebar(ExpanderButton expanderButton)
		{
			if (expanderButton == ExpanderButtonDetails)
			{
				ScrollViewerDetails.Width = 360;
			}
			else if (expanderButton == ExpanderButtonProcesses)
			{
				ScrollViewerProcess.Width = 360;
			}
			else if (expanderButton == ExpanderButtonDocuments)
			{
				ScrollViewerDocuments.Width = 360;
			}
			else if (expanderButton == ExpanderButtonImages)
			{
				ScrollViewerImages.Width = 360;
			}
			else if (expanderButton == ExpanderButtonNotices)
			{
				ScrollViewerNotices.Width = 360;
			}

			_currentExpanderButton = expanderButton;
			_currentContent = expanderButton.Content;
		}

		#endregion sidebar ui
		#region datagrid workflow

		/// <summary>
		/// Fills the group and assignment filters, hooks Return-key searches, shows the row limit
		/// and runs the first query. Both AddHandler and SelectionChanged attach handlers to the
		/// group combo, so a group change runs both the direct filter and a full re-render.
		/// </summary>
		private void InitializeFilter()
		{
			Ribbon.ComboBoxFilterGroup.AddHandler(Selector.SelectionChangedEvent,
				new SelectionChangedEventHandler(Ribbon_PersonGroupChanged));

			Ribbon.ComboBoxFilterGroup.ItemsSource =
				_dataCollection.GetPersonGroups(_personTypeSupplier).OrderBy(pg => pg.Name);

			Ribbon.ComboBoxFilterGroup.SelectionChanged += ComboBox_SelectionChanged;
			Ribbon.TextBoxSearchUserControl.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
			Ribbon.TextBoxDetailSearch.TextBoxSearch.KeyDown += TextBoxSearch_KeyDown;
			Ribbon.NumericUpDownLimit.KeyDown += TextBoxSearch_KeyDown;

			// The plain Search and Reset buttons are hidden; their Num variants, which carry the
			// same commands, are left as they are.
			Ribbon.SearchButton.Visibility = Visibility.Collapsed;
			Ribbon.ResetButton.Visibility = Visibility.Collapsed;

			Ribbon.LimitedSearch.Visibility = Visibility.Visible;
			// A saved limit of 0 counts as unset and becomes 1000; any other saved value, for
			// example 250, is used as it is.
			Ribbon.NumericUpDownLimit.Value = _dataCollection.Configuration.SupplierUserControlSQLLimit == 0 ? 1000 : _dataCollection.Configuration.SupplierUserControlSQLLimit;

			Ribbon.ComboBoxAssignment.ItemsSource = _dataCollection.GetAssignments();
			Ribbon.ComboBoxAssignment.SelectionChanged += ComboBox_SelectionChanged;

			ReRenderDataGrid();
		}

		/// <summary>
		/// Shared by both search boxes and the limit field, so pressing Return in any of them runs
		/// the query with all current inputs.
		/// </summary>
		private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (_dataCollection != null && e.Key == Key.Return)
				{
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					ReRenderDataGrid();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Written by the ribbon checkbox through the two-way binding. The setter filters directly
		/// instead of calling ReRenderDataGrid, so the selection and column sort are not restored
		/// after toggling.
		/// </summary>
		public bool ShowContacts
		{
			get { return _showContacts; }
			set
			{
				_showContacts = value;
				FilterDataGridSupplier(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
					(Ribbon.ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName,
					Ribbon.TextBoxDetailSearch.Text,
					Ribbon.ComboBoxFilterGroup.SelectedItems.Cast<PersonGroup>().ToList(),
					Ribbon.ComboBoxAssignment.SelectedItems.Cast<Assignment>().ToList());
			}
		}

		/// <summary>
		/// Runs the SQL supplier filter and shows its result. The second and third arguments
		/// receive the detail search column name and the detail search text. The current row limit
		/// is passed in and saved back to configuration. The out count feeds the total text, and
		/// stays 0 when the filter is locked.
		/// </summary>
		private void FilterDataGridSupplier(string filterText, string filterFirstname, string filterLastname,
			List<PersonGroup> personGroups, List<Assignment> assignments)
		{
			var resultCount = 0;
			if (!_lockFilter)
			{
				// Clearing ItemsSource first drops the current selection; ReRenderDataGrid
				// captures that selection beforehand so it can restore it.
				DataGridSupplier.ItemsSource = null;
				var personVariations = new List<PersonVariation>();
				personVariations.Add(PersonVariation.Person);
				personVariations.Add(PersonVariation.Company);
				personVariations.Add(PersonVariation.CompanyAddress);
				// Person, Company and CompanyAddress records are always queried, while contacts
				// are included only when ShowContacts is true.
				if (ShowContacts)
				{
					personVariations.Add(PersonVariation.Contact);
				}

				DataGridSupplier.ItemsSource = SupplierSqlFilter.Filter(_dataCollection,
					filterText, filterFirstname, filterLastname, personGroups, null, personVariations, assignments,
					_dataCollection.CurrentClient, Ribbon.NumericUpDownLimit.Value,
					out resultCount);
				_dataCollection.Configuration.SupplierUserControlSQLLimit = Ribbon.NumericUpDownLimit.Value;

				// Adds an ascending Company sort; ReRenderDataGrid afterwards reapplies the column
				// sort the user had chosen.
				DataGridSupplier.Items.SortDescriptions.Add(new SortDescription("Company",
					ListSortDirection.Ascending));
			}

			SetTotalTextes(resultCount);
		}

		/// <summary>
		/// Re-filters with the current ribbon inputs when the group selection changes, without the
		/// selection and sort restoring done by ReRenderDataGrid.
		/// </summary>
		private void Ribbon_PersonGroupChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (_dataCollection != null)
				{
					FilterDataGridSupplier(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
						(Ribbon.ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName,
						Ribbon.TextBoxDetailSearch.Text,
						Ribbon.ComboBoxFilterGroup.SelectedItems.Cast<PersonGroup>().ToList(),
						Ribbon.ComboBoxAssignment.SelectedItems.Cast<Assignment>().ToList());
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		#endregion datagrid workflow
		#region detail workflow

		/// <summary>
		/// Clears the person details and then fills the processes, person, documents, images and
		/// notices panels from the given supplier.
		/// </summary>
		private void RenderExpanderContent(Supplier selected)
		{
			ResetExpander();
			ProcessesSidebarDetails.RenderExpanderContentDetails(_owner, _dataCollection, selected);
			PersonSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected);
			DocumentsSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Documents);
			ImagesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Images);
			NoticesSidebarDetails.RenderExpanderContentDetails(_dataCollection, selected.Notices);
		}

		private void ResetExpander()
		{
			PersonSidebarDetails.ResetExpanderContentDetails();
		}

		#endregion detail workflow
		#region datagrid interaction

		/// <summary>
		/// Full grid refresh. It remembers the sort column, direction and selected item, runs the
		/// filter, then restores the selection only if that same item is in the new result,
		/// otherwise it clears the person details. Example: a selected supplier that the new search
		/// text excludes loses its selection and sidebar details.
		/// </summary>
		public void ReRenderDataGrid()
		{
			if (_dataCollection != null)
			{
				NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

				var sortProperty = DataGridFactory.GetDataGridSortColumn(DataGridSupplier);
				var sortDirection = DataGridFactory.GetDataGridSortDirection(DataGridSupplier);
				_selected = DataGridSupplier.SelectedItem;
				FilterDataGridSupplier(Ribbon.TextBoxSearchUserControl.TextBoxSearch.Text,
					(Ribbon.ComboBoxDetailSearch.SelectedItem as DetailSearch)?.DatabaseColumnName,
					Ribbon.TextBoxDetailSearch.Text,
					Ribbon.ComboBoxFilterGroup.SelectedItems.Cast<PersonGroup>().ToList(),
					Ribbon.ComboBoxAssignment.SelectedItems.Cast<Assignment>().ToList());

				if (_selected != null)
				{
					if (DataGridSupplier.Items.Contains(_selected))
					{
						DataGridSupplier.SelectedItem = _selected;
						RenderExpanderContent(_selected as Supplier);
					}
					else
					{
						ResetExpander();
					}
				}

				// The sort is applied last, so it overrides the Company sort that
				// FilterDataGridSupplier adds.
				DataGridFactory.SortDataGrid(DataGridSupplier, sortProperty, sortDirection);
			}
		}

		/// <summary>
		/// Builds the columns from configuration and shows the cached Person and Company suppliers
		/// sorted by Company. The constructor's following InitializeFilter replaces this list with
		/// the SQL result.
		/// </summary>
		private void InitializeDatagridSupplier()
		{
			DataGridSupplier.Columns.Clear();
			DataGridControls.RenderDataGridColumns(DataGridSupplier,
				_dataCollection.Configuration.SupplierColumns, OwnerType.Supplier, true);

			DataGridControls.AssignDataToDataGrid(DataGridSupplier,
				_dataCollection.PersonSupplier.Where(p => p.PersonVariation == PersonVariation.Person
					|| p.PersonVariation == PersonVariation.Company).ToList());
			DataGridFactory.SortDataGrid(DataGridSupplier, nameof(Supplier.Company),
				ListSortDirection.Ascending);
		}

		/// <summary>
		/// After a column is dragged, every column but the last is fixed to its current pixel width
		/// and the last gets one star. Example: with four columns, columns 0 to 2 keep their widths
		/// and column 3 fills the remaining space.
		/// </summary>
		private void DataGridSupplier_ColumnReordered(object sender, DataGridColumnEventArgs e)
		{
			for (var i = 0; i < DataGridSupplier.Columns.Count - 1; i++)
			{
				DataGridSupplier.Columns[i].Width = DataGridSupplier.Columns[i].ActualWidth;
			}

			DataGridSupplier.Columns[DataGridSupplier.Columns.Count - 1].Width
				= new DataGridLength(1, DataGridLengthUnitType.Star);
		}

		/// <summary>
		/// A selection loads and augments the first selected supplier, fills the sidebar from it
		/// and shows how many rows are selected. Clearing ItemsSource during a refresh raises this
		/// with no selection, which resets the count to 0.
		/// </summary>
		private void DataGridSupplier_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			try
			{
				if (_dataCollection != null && DataGridSupplier.SelectedItem != null)
				{
					LoadSupplier((Supplier)DataGridSupplier.SelectedItem);
					RenderExpanderContent((Supplier)DataGridSupplier.SelectedItem);
					SetSelectedTextes(DataGridSupplier.SelectedItems.Count);
				}
				else
				{
					ResetSelectedTextes();
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Calls Load on the supplier and then fills its salutation, title, payment, shipping, tax
		/// and terms from the data collection. Edit uses the same steps on a contact's parent
		/// supplier before opening it.
		/// </summary>
		private void LoadSupplier(Supplier supplier)
		{
			supplier.Load();
			supplier.AugmentSalutation(_dataCollection);
			supplier.AugmentTitle(_dataCollection);
			supplier.AugmentPayment(_dataCollection);
			supplier.AugmentShipping(_dataCollection);
			supplier.AugmentTax(_dataCollection);
			supplier.AugmentTerms(_dataCollection);
		}

		private void SetSelectedTextes(int count)
		{
			// Shows the translated selected-amount label followed by the count;
			// ResetSelectedTextes writes the same label with 0.
			TextBlockSelectedAmount.Text = $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} {count}";
		}

		private void ResetSelectedTextes()
		{
			TextBlockSelectedAmount.Text =
				$"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormSelected")} 0";
		}

		private void SetTotalTextes(int resultCount)
		{
			// Shows the translated total label followed by the filter's result count.
			TextBlockTotalAmount.Text =
				$"{_dataCollection.Configuration.TranslationCollection.GetTranslation("FormTotalAmount")} {resultCount}";
		}

		#endregion datagrid ui
		#region ui methods

		/// <summary>
		/// Edits only when the element under the mouse lies inside a DataGridRow, so double clicks
		/// on headers or empty grid space do nothing. With a null target, WPF routes the command
		/// from the focused element, and EditExecuted rechecks the button state and the selection.
		/// </summary>
		private void DataGridSupplier_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			try
			{
				var d = e.MouseDevice.DirectlyOver;

				if (d != null && d is FrameworkElement
					&& (d as FrameworkElement).FindAncestor<DataGridRow>() != null)
				{
					CommandEdit.Execute(null, null);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}
		#endregion ui methods
		#region public/external methods

		/// <summary>
		/// Setting SelectedItem raises DataGridSupplier_SelectionChanged, which loads the supplier
		/// and fills the sidebar.
		/// </summary>
		public void SelectSupplierInGrid(Supplier supplier)
		{
			DataGridSupplier.SelectedItem = supplier;
		}

		private void DataGridSupplier_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				// F8 is caught in the preview phase and runs the direct print without the options
				// dialog.
				if (e.Key == Key.F8)
				{
					CommandExportPrintShort.Execute(null, null);
				}
			}
			catch (Exception ex)
			{
				ex.Log();
			}
		}

		/// <summary>
		/// Delegates cleanup to the processes sidebar control.
		/// </summary>
		public void CleanUpGarbage()
		{
			ProcessesSidebarDetails.CleanUpGarbage();
		}
		#endregion public methods
	}
}
