/*
 * Lets the user choose a CSV delimiter from a combo box whose items come from the XAML.
 * AugmentForm maps a stored value onto a fixed item index, and Save serializes the selected item's
 * Uid into the Context's parameter. Validate only checks that something is selected and does not
 * ask the marshaller.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM {
	/// <summary>
	/// Interaction logic for CSVDelimiterPropertyUserControl.xaml
	/// </summary>
	public partial class CSVDelimiterPropertyUserControl : System.Windows.Controls.UserControl, IStorableHandlerUserControl<Context> {

		public CSVDelimiterPropertyUserControl() {
			InitializeComponent();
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
			ComboBoxDelimiter.IsEnabled = !readOnly;

			IsReadOnly = readOnly;
		}

		public bool Validate() {
			return !string.IsNullOrEmpty(GetParameterValue());
		}

		public bool Save() {
			_storable.Parameter.Name = _storable.Property.Name;
			_storable.Parameter.Value = GetParameterValue();
			Saved = true;
			return Saved;
		}

		private string GetParameterValue() {
			// A null SelectedItem casts to a null reference, which the next check catches.
			var selectedItem = (ComboBoxItem)ComboBoxDelimiter.SelectedItem;
			if (selectedItem is null) {
				return "";
			}
			// The item's Uid, not its displayed content, is what gets serialized.
			return _storable.Marshaller.ToString(selectedItem.Uid);
		}

		private Context _storable;
		public void AugmentForm(Context storable) {
			_storable = storable;

			var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
			translator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);

			// The indices depend on the order of the items in the XAML; any other stored value
			// leaves no item selected.
			if(_storable.Parameter.Value != null) {
				string value = (string)_storable.Marshaller.FromString(_storable.Parameter.Value);
				if(value == ";") {
					ComboBoxDelimiter.SelectedIndex = 0;
				}
				else if(value == ",") {
					ComboBoxDelimiter.SelectedIndex = 1;
				}
				else if(value == "\\t") {
					ComboBoxDelimiter.SelectedIndex = 2;
				}
			}
		}
		#endregion
	}
}
