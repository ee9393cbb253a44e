/*
 * Window for editing one TimeTableCategory: sort order, name, color, required flag and production
 * type. Construction loads the XAML, stores the data collection, sets the color picker to a
 * default, fills the production type combo sorted by name and then runs base initialization.
 * AugmentForm copies a category into the controls and keeps it as CurrentStorable. Save validates,
 * writes the controls back into it (creating one if none was given), passes it to StoringProcessor
 * and adds it to the collection's TimeTableCategories. Save and Cancel are routed commands, also
 * reachable by Ctrl+Return and Escape, and a successful save sets Saved before closing.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Drawing;
using System.Linq;
using System;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;

namespace IxriNo.Visuals.Handler
{
	public partial class TimeTableCategoryHandler : IxrinoWindow, IStorableHandler<TimeTableCategory>
	{
		#region Properties

		public TimeTableCategory CurrentStorable { get; private set; }

		public bool Saved { get; private set; }

		public bool IsReadOnly { get; private set; }

		public object TabToOpen { get; set; }

		public object ObjectToSelect { get; set; }

		#endregion

		#region Fields

		private DataCollection _dataCollection;

		/// <summary>
		/// Each window has its own command instances; HandleCommandBindings binds them to the
		/// buttons and key gestures.
		/// </summary>
		private RoutedCommand CommandSave = new RoutedCommand();
		private RoutedCommand CommandCancel = new RoutedCommand();

		#endregion

		public TimeTableCategoryHandler(DataCollection dataCollection)
		{
			InitializeComponent();

			Initialize(dataCollection);
		}

		#region Members

		private void Initialize(DataCollection dataCollection)
		{
			_dataCollection = dataCollection;

			// A new category with no color loaded shows the default color from ResetColorPicker.
			ResetColorPicker();

			// Production types are listed alphabetically by name.
			ComboBoxProductionType.SetItems(_dataCollection.ProductionTypeCollection.OrderBy(pt => pt.Name).ToList(), true);

			// Runs after _dataCollection and the combo items are set, so base initialization sees
			// them in place.
			Initialize();
		}

		protected override void TranslateControls()
		{
			var controlTranslator = ControlTranslator.Instance(_dataCollection);

			controlTranslator.TranslateWindow(this, "TimeTableCategory");

			controlTranslator.TranslateLabel(LabelSortOrder, "FormOrder");
			controlTranslator.TranslateLabel(LabelName, "FormName");
			controlTranslator.TranslateLabel(LabelIsRequired, "FormIsRequired");
			controlTranslator.TranslateLabel(LabelColorCode, "FormColor");
			controlTranslator.TranslateLabel(LabelProductionType, "FormProductionType");

			controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
			controlTranslator.TranslateButton(ButtonCancel, "ButtonCancel");
		}

		public void AugmentForm(TimeTableCategory storable)
		{
			CurrentStorable = storable;

			NumericUpDownSortOrder.Value = storable.SortOrder;
			TextBoxName.Text = storable.Name;

			// A ColorCode that FromHtml cannot parse throws, and the catch puts back the default
			// color instead of leaving the previous one.
			try
			{
				var color = System.Drawing.ColorTranslator.FromHtml(storable.ColorCode).ToMediaColor();
				ColorPicker.SelectedColor = color;
			}
			catch
			{
				ResetColorPicker();
			}

			CheckBoxIsRequired.IsChecked = storable.IsRequired;

			// The item is selected only when the combo's item list contains that production type
			// object; otherwise the current selection is left as it is.
			if (storable.ProductionType != null && ComboBoxProductionType.Items.Contains(storable.ProductionType))
			{
				ComboBoxProductionType.SelectedItem = storable.ProductionType;
			}
		}

		/// <summary>
		/// The production type combo box and the save button are disabled as well in read-only
		/// mode.
		/// </summary>
		public void EnableReadOnlyForm(bool readOnly, string message = null)
		{
			// With IsReadOnly set, Save returns false without writing anything, even when reached
			// by the key gesture.
			IsReadOnly = readOnly;

			NumericUpDownSortOrder.IsEnabled = !readOnly;
			TextBoxName.IsEnabled = !readOnly;
			ColorPicker.IsEnabled = !readOnly;
			CheckBoxIsRequired.IsEnabled = !readOnly;
			ComboBoxProductionType.IsEnabled = !readOnly;
			ButtonSave.IsEnabled = !readOnly;
		}

		protected override void HandleCommandBindings()
		{
			base.HandleCommandBindings();

			// Save

			var commandSaveBinding = new CommandBinding(CommandSave, CommandSave_Executed);
			CommandBindings.Add(commandSaveBinding);

			ButtonSave.Command = CommandSave;

			// Cancel

			var commandCancelBinding = new CommandBinding(CommandCancel, CommandCancel_Executed);
			CommandBindings.Add(commandCancelBinding);

			ButtonCancel.Command = CommandCancel;

			// Ctrl+Return saves and Escape cancels, the same as the buttons.
			Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
			Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
		}

		public bool Validate()
		{
			var isValid = true;

			var errorMessage = new System.Text.StringBuilder();

			// Only the name is checked; a name made only of spaces passes.
			if (string.IsNullOrEmpty(TextBoxName.Text))
			{
				isValid = false;
				errorMessage.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidName"));
			}
			
			if (!isValid)
			{
				PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage.ToString(), false, 0, 0);
			}

			return isValid;
		}

		public bool Save()
		{
			// Read-only or invalid input returns false and leaves CurrentStorable untouched.
			if (!IsReadOnly && Validate())
			{
				if (CurrentStorable == null)
				{
					CurrentStorable = new TimeTableCategory();
				}

				CurrentStorable.SortOrder = NumericUpDownSortOrder.Value;
				CurrentStorable.Name = TextBoxName.Text;

				// With no color selected, the category keeps its existing ColorCode.
				if (ColorPicker.SelectedColor.HasValue)
				{
					CurrentStorable.ColorCode = Extensions.ToHexString(ColorPicker.SelectedColor.Value);
				}
				CurrentStorable.IsRequired = CheckBoxIsRequired.IsChecked.GetValueOrDefault(false);
				// The as cast yields null when nothing is selected, which clears the production
				// type.
				CurrentStorable.ProductionType = ComboBoxProductionType.SelectedItem as ProductionType;

				StoringProcessor.HandleStorable(CurrentStorable);

				// Runs for both new and edited categories; AddUnique is called in either case.
				_dataCollection.TimeTableCategories.AddUnique(CurrentStorable);

				return true;
			}

			return false;
		}

		#endregion

		#region Eventhandling

		private void ButtonResetColor_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				ResetColorPicker();
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		private void ResetColorPicker()
		{
			// This default is used at startup, by the reset button and when a stored color code
			// cannot be parsed.
			var colorCode = ColorTranslator.FromHtml("#FF96E39B");

			ColorPicker.SelectedColor = colorCode.ToMediaColor();
		}

		#region Command Handling

		private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				var isSaved = Save();
				// On a failed save the window stays open; Validate has already shown the error
				// popup.
				if (isSaved)
				{
					// set saved
					Saved = true;

					// close
					Close();
				}
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception exception)
			{
				exception.Log();
			}
		}

		#endregion

		#endregion
	}
}
