/*
 * Edits a per-client override of an article summary's name, barcode, three info texts, price,
 * maximum discount and hidden flag in a generated form. The constructor lays out one
 * GenericUserControl of elements bound by property path and hands it to the base handler's
 * BuildUI. It then opens the form on a new override through AugmentForm. AugmentForm refills the
 * client combo box before a storable is shown, so a client that already has an override for the
 * same article summary cannot be picked again. Save validates, stores through StoringProcessor and
 * registers the override in the shared DataCollection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;
using IxriNo.Visuals.Controller;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler.Generic;
using IxriNo.Visuals.Handler.Generic.Elements;

namespace IxriNo.Visuals.Handler
{
	public class ArticleSummaryClientOverrideHandler : GenericHandler<ArticleSummaryClientOverride>
	{
        /// <summary>
        /// Items source of the client combo box. Because it is an ObservableCollection, the
        /// in-place Clear and refill in AugmentForm reach the combo box without rebinding.
        /// </summary>
        public ObservableCollection<Client> PossibleClients { get; set; } = new ObservableCollection<Client>();

		public ArticleSummaryClientOverrideHandler(DataCollection dataCollection) : base(dataCollection)
		{
			List<IStorableHandlerUserControl<ArticleSummaryClientOverride>> storableHandlerUserControls =
				new List<IStorableHandlerUserControl<ArticleSummaryClientOverride>>();

            // Fills the list with every client before the combo box is built. AugmentForm, at the
            // end of the constructor, replaces this with the filtered set.
            PossibleClients.AddUniqueRange(_dataCollection.Clients);

            GenericUserControl<ArticleSummaryClientOverride> guc1 = new GenericUserControl<ArticleSummaryClientOverride>();

            var guc1Elements = new List<IGenericUserControlElement>();
            // The client combo box is the only element here flagged IsRequired.
            guc1Elements.Add(new ComboBoxGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Client)}",
                LabelText = "FormClient",
                ItemsSource = PossibleClients,
                IsRequired = true,
            });

            // Name is bound both as plain text and through FormattedName, the same pairing the
            // three info fields use.
            guc1Elements.Add(new FormattedStringGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Name)}",
                FormattedBindingPath = $"{nameof(ArticleSummaryClientOverride.FormattedName)}",
                LabelText = "FormName",
            });

            guc1Elements.Add(new StringGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Barcode)}",
                LabelText = "FormBarcode",
            });

            guc1Elements.Add(new LineGenericUserControlElement());

            var guc1MultilineInfo = new FormattedStringGenericUserControlElement
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Info)}",
                FormattedBindingPath = $"{nameof(ArticleSummaryClientOverride.FormattedInfo)}",
                LabelText = "FormInfo",
            };
            // The MinHeight of 120 gives each info field a multi-line editing area. It is set
            // through the element's TextBox after the element is created.
            guc1MultilineInfo.TextBox.MinHeight = 120;
            guc1Elements.Add(guc1MultilineInfo);
            guc1Elements.Add(new LineGenericUserControlElement());

            var guc1MultilineInfo2 = new FormattedStringGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Info2)}",
                FormattedBindingPath = $"{nameof(ArticleSummaryClientOverride.FormattedInfo2)}",
                LabelText = "FormInfo2",
            };
            guc1MultilineInfo2.TextBox.MinHeight = 120;
            guc1Elements.Add(guc1MultilineInfo2);
            guc1Elements.Add(new LineGenericUserControlElement());

            var guc1MultilineInfo3 = new FormattedStringGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Info3)}",
                FormattedBindingPath = $"{nameof(ArticleSummaryClientOverride.FormattedInfo3)}",
                LabelText = "FormInfo3",
            };
            guc1MultilineInfo3.TextBox.MinHeight = 120;
            guc1Elements.Add(guc1MultilineInfo3);

            guc1Elements.Add(new NullableDecimalGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Price1GeneralPrice)}",
                LabelText = "FormPrice",
            });

            guc1Elements.Add(new NullableDecimalGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.MaximumDiscount)}",
                LabelText = "FormMaximumDiscount",
            });

            guc1Elements.Add(new BoolGenericUserControlElement()
            {
                LabelWidth = 100,
                BindingPath = $"{nameof(ArticleSummaryClientOverride.Hide)}",
                LabelText = "FormHide",
            });

            // The control is built from its elements first. Only then is it added to the list that
            // the window's BuildUI receives.
            guc1.BuildUI(guc1Elements);
            storableHandlerUserControls.Add(guc1);

            // The window's height is taken from the generated rows, while its width stays fixed at
            // 800 device-independent pixels with resizing turned off.
            this.SizeToContent = SizeToContent.Height;
            this.Width = 800;
            this.ResizeMode = ResizeMode.NoResize;

            BuildUI(storableHandlerUserControls);

            this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleSummaryClientOverrideHandler");
            var person = new ArticleSummaryClientOverride { IsLoaded = true };
            AugmentForm(person);
        }

        /// <summary>
        /// Returns false without storing when Validate or SaveGeneric fails. On success the
        /// override is flagged HasChanged before StoringProcessor receives it. It is then added to
        /// DataCollection.ArticleSummaryClientOverrides, so the client filter in AugmentForm counts
        /// it from then on.
        /// </summary>
        public override bool Save()
		{
			bool successfullySaved = false;
			if (Validate())
			{
                successfullySaved = SaveGeneric();

                if (successfullySaved)
                {
                    CurrentStorable.HasChanged = true;
                    StoringProcessor.HandleStorable(CurrentStorable);
					_dataCollection.ArticleSummaryClientOverrides.AddUnique(this.CurrentStorable);
				}
			}

			return successfullySaved;
		}

        public void AugmentForm(ArticleSummaryClientOverride storable)
        {
            PossibleClients.Clear();
            // Keeps clients that have no override for the same article summary, matched by
            // ArticleSummary Hashcode. Example: with clients A and B and an existing override for
            // A on summary S, a new override on S leaves only B. When the storable has no
            // ArticleSummary, its Hashcode reads null and matches every override that also has
            // none.
            List<Client> possibleClients = _dataCollection.Clients.Where(c => _dataCollection.ArticleSummaryClientOverrides.Any(co => co.Client == c && co.ArticleSummary?.Hashcode == storable.ArticleSummary?.Hashcode) == false)?.ToList();
            // When editing a stored override, its own entry excluded its client above. The client
            // is added back so the current selection stays in the list.
            if (storable.Client != null)
            {
                possibleClients.AddUnique(storable.Client);
            }
            PossibleClients.AddUniqueRange(possibleClients);

            // Runs only after the client list is rebuilt, so at that point the list already
            // contains the storable's client.
            base.AugmentForm(storable);
        }

        /// <summary>
        /// Validation consists entirely of the generic element checks, with no extra rules for
        /// overrides.
        /// </summary>
        public override bool Validate()
        {
            bool ret = ValidateGeneric();

            return ret;
        }
    }
}
