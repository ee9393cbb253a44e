/*
 * Builds a settings dialog for SummarySuggestionSettings from the generic handler framework. A
 * single GenericUserControl gets a list of Bool elements, each tied by binding path to a member of
 * SummarySuggestionSettings, and that control is passed to the window's BuildUI. The window is
 * then sized, titled from the translation collection and filled with a fresh
 * SummarySuggestionSettings instance. Save and Validate pass straight through to the base class's
 * generic routines.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
	public class SummarySuggestionSettingsHandler : GenericHandler<SummarySuggestionSettings>
	{
		public SummarySuggestionSettingsHandler(DataCollection dataCollection) : base(dataCollection)
		{
			// BuildUI on the window lays out every control in this list; here it holds only the
			// summary schema control.
			var storableHandlerUserControls = new List<IStorableHandlerUserControl<SummarySuggestionSettings>>();

			var genericSummarySchemaControl = new GenericUserControl<SummarySuggestionSettings>();

			// Every element uses LabelWidth 140, inside a window fixed at width 220 below, so the
			// label column takes most of the width.
			var userControlElementsSummarySchemaControl = new List<IGenericUserControlElement>
			{
				new BoolGenericUserControlElement { BindingPath = "Name", LabelText = "FormName", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Barcode", LabelText = "FormBarcode", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Scancode", LabelText = "FormScanCode", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Identifier", LabelText = "FormIdentifier", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Shortname", LabelText = "FormShortname", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Manufacturer", LabelText = "FormManufacturer", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "ManufacturerName", LabelText = "FormManufacturerName", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Addition", LabelText = "FormAddition", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Addition2", LabelText = "FormAddition2", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Addition3", LabelText = "FormAddition3", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Details", LabelText = "FormDetails", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Info", LabelText = "FormInfo", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Info2", LabelText = "FormInfo2", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "Info3", LabelText = "FormInfo3", LabelWidth = 140 },
				new BoolGenericUserControlElement { BindingPath = "SortingNumber", LabelText = "FormSortingNumber", LabelWidth = 140 }
			};

			// The inner control builds its own UI from the element list before it is added to the
			// list the window builds from.
			genericSummarySchemaControl.BuildUI(userControlElementsSummarySchemaControl);

			storableHandlerUserControls.Add(genericSummarySchemaControl);

			// Height follows the content while width is fixed and resizing is off, so adding
			// elements makes the window taller only.
			SizeToContent = SizeToContent.Height;
			Width = 220;
			ResizeMode = ResizeMode.NoResize;

			BuildUI(storableHandlerUserControls);

			Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitelSummarySuggestionSettingsHandler");

			// The form starts from a new SummarySuggestionSettings instance, not from stored
			// values, so the first display shows that type's defaults.
			AugmentForm(new SummarySuggestionSettings());
		}

		/// <summary>
		/// Returns the result of SaveGeneric unchanged.
		/// </summary>
		public override bool Save()
		{
			var isValid = SaveGeneric();

			return isValid;
		}

		/// <summary>
		/// Returns the result of ValidateGeneric unchanged.
		/// </summary>
		public override bool Validate()
		{
			var isValid = ValidateGeneric();

			return isValid;
		}
	}
}
