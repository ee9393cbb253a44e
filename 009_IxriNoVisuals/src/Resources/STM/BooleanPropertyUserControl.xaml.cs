/*
 * Edits a boolean configuration property with a check box. AugmentForm keeps the Context,
 * translates the label and tooltip, and sets the check box from the stored value or, if there is
 * none, from the BooleanPropertyAttribute default. Validate and Save serialize the check state
 * through the marshaller, and Save writes the property name and that text into the parameter.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows;

namespace IxriNo.Visuals.Resources.STM {
	/// <summary>
	/// Interaction logic for BooleanPropertyUserControl.xaml
	/// </summary>
	public partial class BooleanPropertyUserControl : System.Windows.Controls.UserControl, IStorableHandlerUserControl<Context> {

		public BooleanPropertyUserControl() {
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
			CheckBoxProperty.IsEnabled = !readOnly;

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

		private string GetParameterValue() {
			// An indeterminate check box, where IsChecked is null, counts as false.
			return _storable.Marshaller.ToString(CheckBoxProperty.IsChecked.GetValueOrDefault(false));
		}

		private Context _storable;
		public void AugmentForm(Context storable) {
			_storable = storable;
			var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
			translator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
			// The label and the check box get the same translated tooltip.
			LabelProperty.ToolTip = translator.TranslateCode(_storable.Marshaller.ToolTip);
			CheckBoxProperty.ToolTip = translator.TranslateCode(_storable.Marshaller.ToolTip);
			// A stored value wins over the default; with neither, the check box keeps its initial
			// state from the XAML.
			if (_storable.Parameter.Value != null) {
				CheckBoxProperty.IsChecked = (bool)_storable.Marshaller.FromString(_storable.Parameter.Value);
			}
			else if(_storable.Marshaller is BooleanPropertyAttribute bp) {
				CheckBoxProperty.IsChecked = bp.DefaultValue;
			}
		}
		#endregion
	}
}
