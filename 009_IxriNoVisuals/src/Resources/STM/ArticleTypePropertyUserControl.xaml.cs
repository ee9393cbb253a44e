/*
 * Lets the user pick one article type for a dynamic configuration property from a combo box,
 * optionally limited by the marshaller's ValidateSet. AugmentForm must run first: it keeps the
 * Context, fills the list and preselects the stored value. Validate and Save then read the
 * selection back, turn the item's Uid into an ArticleType and serialize it through the marshaller.
 * Save writes the property name and that text into the Context's parameter and marks the control
 * as saved.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM {
	/// <summary>
	/// Interaction logic for ArticleTypePropertyUserControl.xaml
	/// </summary>
	public partial class ArticleTypePropertyUserControl : System.Windows.Controls.UserControl, IStorableHandlerUserControl<Context> {

		public ArticleTypePropertyUserControl() {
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
			ComboBoxType.IsEnabled = !readOnly;

			IsReadOnly = readOnly;
		}

		public bool Validate() {
			return _storable.Marshaller.Validate(GetParameterValue());
		}

		/// <summary>
		/// Save does not call Validate itself; with nothing selected the stored value is the empty
		/// string.
		/// </summary>
		public bool Save() {
			_storable.Parameter.Name = _storable.Property.Name;
			_storable.Parameter.Value = GetParameterValue();
			Saved = true;
			return Saved;
		}

		private string GetParameterValue() {
			// An empty selection returns the empty string directly, without going through the
			// marshaller.
			if (ComboBoxType is null || ComboBoxType.SelectedItem is null) {
				return "";
			}

			var selectedItem = (ComboBoxItem)ComboBoxType.SelectedItem;
			// The Uid holds the NumericValue written in AugmentForm, so a Uid of "3" looks up the
			// type whose NumericValue is 3.
			var value = ArticleType.GetType(int.Parse(selectedItem.Uid), true);
			return _storable.Marshaller.ToString(value);
		}

		private Context _storable;
		public void AugmentForm(Context storable) {
			_storable = storable;

			// This is null when the marshaller is some other type, and then every type is listed.
			ArticleTypePropertyAttribute marshaller = _storable.Marshaller as ArticleTypePropertyAttribute;

			ArticleType value = (ArticleType)_storable.Marshaller.FromString(_storable.Parameter.Value);
			
			foreach(ArticleType variation in ArticleType.GetTypes(true)) {
				// A type is listed when there is no filter, when ValidateSet is empty, or when
				// ValidateSet contains it.
				if(marshaller == null || !marshaller.ValidateSet.Any() || marshaller.ValidateSet.Any(item => item == variation)) {
					ComboBoxItem comboBoxItem = new ComboBoxItem();
					comboBoxItem.Content = variation.DisplayName;
					comboBoxItem.Uid = variation.NumericValue.ToString();
					// Without a stored value no item is preselected.
					if (_storable.Parameter.Value != null) {
						comboBoxItem.IsSelected = variation == value;
					}
					ComboBoxType.Items.Add(comboBoxItem);
				}
			}

			var translator = ControlTranslator.Instance(DataCollection.CurrentInstance);
			translator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
		}
		#endregion
	}
}
