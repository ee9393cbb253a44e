/*
 * Keeps a sorted list of days of the month, from 1 to 31, for a configuration property and shows
 * it in a DataGrid. The constructor translates the labels, binds the New and Delete routed
 * commands to their buttons, sets the number box range and adds one column. AugmentForm loads the
 * stored int array, the command handlers add or remove a day and redraw the grid, and Save
 * serializes the list through the marshaller into the Context's parameter.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace IxriNo.Visuals.Resources.STM {
	/// <summary>
	/// Interaction logic for DayOfMonthArrayPropertyUserControl.xaml
	/// </summary>
	public partial class DayOfMonthArrayPropertyUserControl : System.Windows.Controls.UserControl, IStorableHandlerUserControl<Context> {

		/// <summary>
		/// Exposes the two commands under the names "CommandNewDay" and "CommandDeleteDay".
		/// </summary>
		public Dictionary<string, System.Windows.Input.RoutedCommand> CommandCollection {
			get { return _commandCollection; }
		}
		private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();
		public RoutedCommand CommandNewDay = new RoutedCommand();
		public RoutedCommand CommandDeleteDay = new RoutedCommand();

		/// <summary>
		/// Backing list for the grid; ReRenderDataGrid sorts it and NewDayExecuted adds a day only
		/// if it is not already present.
		/// </summary>
		private List<int> _weekdays = new List<int>();

		public DayOfMonthArrayPropertyUserControl() {
			InitializeComponent();

			TranslateControls();
			HandleCommandBindings();

			// The number box starts at 1 and accepts 1 to 31.
			TextBoxNew.Value = 1;
			TextBoxNew.MinValue = 1;
			TextBoxNew.MaxValue = 31;

			// A Binding with an empty path binds to the item itself, since each row is a plain
			// int.
			DataGrid.Columns.Add(new System.Windows.Controls.DataGridTextColumn() { Header = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("GridDay"), Binding = new System.Windows.Data.Binding("") });
		}

		/// <summary>
		/// Each command is bound on this control, set on its button and registered by name.
		/// </summary>
		private void HandleCommandBindings() {
			var commandNew = new CommandBinding(CommandNewDay, this.NewDayExecuted);
			this.CommandBindings.Add(commandNew);
			ButtonNewDayOfWeek.Command = CommandNewDay;
			_commandCollection.Add("CommandNewDay", CommandNewDay);

			var commandDelete = new CommandBinding(CommandDeleteDay, this.DeleteDayExecuted);
			this.CommandBindings.Add(commandDelete);
			ButtonDelete.Command = CommandDeleteDay;
			_commandCollection.Add("CommandDeleteDay", CommandDeleteDay);
		}

		private void TranslateControls() {
			ControlTranslator translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
			translator.TranslateLabel(LabelDaysOfMonth, "FormDaysOfMonth");
			translator.TranslateLabel(NoDataLabel, "NoDataFound");

			translator.TranslateButton(ButtonDelete, "ButtonDelete");
		}

		#region IStorableHandlerUserControl

		public bool Saved { get; private set; }

		public bool IsReadOnly { get; private set; }

		public Context CurrentStorable {
			get {
				return _storable;
			}
		}

		public object TabToOpen {
			get {
				return null;
			}

			set {
			}
		}

		public object ObjectToSelect {
			get {
				return null;
			}

			set {
			}
		}

		public void EnableReadOnlyForm(bool readOnly, string message) {
			ButtonNewDayOfWeek.IsEnabled = !readOnly;
			ButtonDelete.IsEnabled = !readOnly;

			IsReadOnly = readOnly;
		}

		public bool Validate() {
			return _storable.Marshaller.Validate(GetParameterValue());
		}

		public bool Save() {
			_storable.Parameter.Name = _storable.Property.Name;
			_storable.Parameter.Value = GetParameterValue();
			Saved = true;
			return Saved;
		}

		/// <summary>
		/// For example, a list of 1 and 15 is passed to the marshaller as the array {1, 15}.
		/// </summary>
		private string GetParameterValue() {
			return _storable.Marshaller.ToString(_weekdays.ToArray());
		}

		private Context _storable;
		public void AugmentForm(Context storable) {
			_storable = storable;

			// Unlike the labels, the tooltip is set as it comes, without translation.
			LabelDaysOfMonth.ToolTip = storable.Marshaller.ToolTip;

			if (_storable.Parameter.Value != null) {
				// Stored days are appended as they are, with no duplicate check.
				var weekdays = (int[])storable.Marshaller.FromString(storable.Parameter.Value);
				_weekdays.AddRange(weekdays);
			}

			ReRenderDataGrid();
		}

		/// <summary>
		/// Sorting first makes the grid show days in ascending order; setting ItemsSource to null
		/// and back makes the grid reread the list, since a List does not report changes.
		/// </summary>
		private void ReRenderDataGrid() {
			_weekdays.Sort();
			DataGrid.ItemsSource = null;
			DataGrid.ItemsSource = _weekdays;
			DataGrid.Items.Refresh();
		}
		#endregion

		#region Event Handling

		private void NewDayExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				// Entering 15 when the list holds 1 and 31 gives 1, 15, 31 after the redraw, and
				// the box then goes back to 1.
				int newDay = TextBoxNew.Value;
				if (!_weekdays.Contains(newDay)) {
					_weekdays.Add(newDay);
				}
				ReRenderDataGrid();
				TextBoxNew.Value = 1;
			}
			catch(Exception ex) {
				// Errors are logged with the current Context instead of being passed on.
				ex.Log(CurrentStorable);
			}
		}

		private void DeleteDayExecuted(object sender, ExecutedRoutedEventArgs e) {
			try {
				// SelectedItem is a boxed int; with no row selected this cast throws, the catch
				// logs it and the list stays as it was.
				var selectedItem = (int)DataGrid.SelectedItem;
				if (_weekdays.Contains(selectedItem)) {
					_weekdays.Remove(selectedItem);
				}
				ReRenderDataGrid();
			}
			catch (Exception ex) {
				ex.Log(CurrentStorable);
			}
		}

		#endregion
	}
}
