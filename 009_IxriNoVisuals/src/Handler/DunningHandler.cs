/*
 * Builds the edit window for a Dunning record. The constructor puts five form elements into one
 * generic control, passes it to the base window and loads a new Dunning. Save persists only after
 * validation passes. The record then goes to StoringProcessor and into the DunningSettings
 * collection.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;
using System.Collections.Generic;
using System.Windows;

namespace IxriNo.Visuals.Handler
{
	public class DunningHandler : GenericHandler<Dunning>
	{
		public DunningHandler(DataWarehouse.DataCollection dataCollection) : base(dataCollection)
		{
			List<Models.IStorableHandlerUserControl<Dunning>> UIElements = new List<Models.IStorableHandlerUserControl<Dunning>>();

			GenericUserControl<Dunning> genericControl = new();

			// The reminder-level choices are the enum's objects minus None and Encashment, so the
			// combo box can't offer those two levels.
			List<InvoiceReminderType> invoiceReminderTypes = StaticTranslatableEnumCollection<InvoiceReminderType>.GetObjects();
			invoiceReminderTypes.Remove(InvoiceReminderType.None);
			invoiceReminderTypes.Remove(InvoiceReminderType.Encashment);

			List<IGenericUserControlElement> elements = new List<IGenericUserControlElement>
			{
				new StringGenericUserControlElement
				{
					// BindingPath strings like this one aren't checked by the compiler against
					// Dunning's properties, unlike the nameof path used for ArticleSummary.
					BindingPath = "Name",
					LabelText = "FormName",
					IsRequired = true
				},
				new ComboBoxGenericUserControlElement
				{
					BindingPath = "InvoiceReminderType",
					LabelText = "FormReminderLevel",
					ItemsSource = invoiceReminderTypes,
					Value = InvoiceReminderType.Reminder
			    },
				new DecimalGenericUserControlElement
				{
					BindingPath = "ProcessingCharge",
					LabelText = "FormProcessingCharge"
				},
				new DecimalGenericUserControlElement
				{
					BindingPath = "BaseRate",
					LabelText = "FormBaseRate"
				},
				new ArticleSummaryGenericUserControlElement
				{
					BindingPath = nameof(Dunning.ArticleSummary),
					LabelText = "FormArticle",
					Owner = this,
					PossibleArticleTypes = new List<ArticleType>{
						ArticleType.Stockless
					}
				}
			};
			genericControl.BuildUI(elements);
			UIElements.Add(genericControl);
			// The window has a fixed width of 400, its height follows the content, and the user
			// can't resize it.
			this.SizeToContent = System.Windows.SizeToContent.Height;
			this.Width = 400;
			this.ResizeMode = System.Windows.ResizeMode.NoResize;
			BuildUI(UIElements);
			Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("Dunning");
			// Runs last, after BuildUI, with a new Dunning whose only preset is IsLoaded.
			AugmentForm(new Dunning() { IsLoaded = true });
		}

		public override bool Save()
		{
			bool success = false;

			if (Validate())
			{
				success = SaveGeneric();
				if (success)
				{
					// This is reached only when SaveGeneric returned true. HasChanged is set
					// before StoringProcessor receives the record.
					CurrentStorable.HasChanged = true;
					StoringProcessor.HandleStorable(CurrentStorable);
					_dataCollection.DunningSettings.AddUnique(CurrentStorable);
				}
			}

			return success;
		}

		public override bool Validate()
		{
			return ValidateGeneric();
		}
	}
}
