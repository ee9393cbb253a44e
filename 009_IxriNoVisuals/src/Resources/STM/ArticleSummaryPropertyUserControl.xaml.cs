/*
 * Edits one Context setting whose Marshaller is an ArticleSummaryPropertyAttribute. The combo box
 * lists the article summaries of the allowed types, and the chosen summary is stored as marshalled
 * text of its hashcode. AugmentForm has to run first, because it sets _storable, which Validate,
 * Save and GetParameterValue all read. Validate and Save both take their text from
 * GetParameterValue, so they judge and store the same value. Save also copies the property name
 * into the parameter.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Resources.STM
{
    /// <summary>
    /// The editor of an ArticleSummaryPropertyAttribute setting: one article summary of the allowed types.
    /// </summary>
    public partial class ArticleSummaryPropertyUserControl : UserControl, IStorableHandlerUserControl<IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context>
    {

        /// <summary>
        /// Null until AugmentForm assigns it.
        /// </summary>
        private IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context _storable;

        public ArticleSummaryPropertyUserControl()
        {
            InitializeComponent();
        }

        #region IStorableHandlerUserControl implementation

        public bool Saved { get; private set; }
        public bool IsReadOnly { get; private set; }

        public IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context CurrentStorable { get { return _storable; } }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Only the combo box is locked. IsReadOnly records the state for callers.
        /// </summary>
        public void EnableReadOnlyForm(bool readOnly, string message)
        {
            ComboBoxProperty.IsEnabled = !readOnly;
            IsReadOnly = readOnly;
        }

        public bool Validate()
        {
            // With no selection, the marshaller validates an empty string.
            return _storable.Marshaller.Validate(GetParameterValue());
        }

        public bool Save()
        {
            // The parameter takes the property's name, so the stored value is tied to the property
            // it configures.
            _storable.Parameter.Name = _storable.Property.Name;
            _storable.Parameter.Value = GetParameterValue();
            Saved = true;
            return Saved;
        }

        private string GetParameterValue()
        {
            if (ComboBoxProperty.SelectedItem != null)
            {
                // The listed items are article summaries, read here as IStorableBase for their
                // Hashcode, which the marshaller turns into the stored text.
                return _storable.Marshaller.ToString(((IStorableBase) ComboBoxProperty.SelectedItem).Hashcode);
            }
            else
            {
                // No selection is stored as an empty string, not null.
                return string.Empty;
            }
        }

        public void AugmentForm(IxriNo.DataWarehouse.Models.STM.DynamicConfiguration.Context storable)
        {
            _storable = storable;

            ControlTranslator controlTranslator = ControlTranslator.Instance(DataCollection.CurrentInstance);
            controlTranslator.TranslateLabel(LabelProperty, _storable.Marshaller.Label);
            LabelProperty.ToolTip = controlTranslator.TranslateCode(_storable.Marshaller.ToolTip);
            // Only the summaries of the article types the attribute allows are offered.
            IEnumerable<ArticleType> possibleArticleTypes = ((ArticleSummaryPropertyAttribute)_storable.Marshaller).PossibleArticleTypes;
            // A null PossibleArticleTypes means no restriction, so every article summary is
            // offered.
            ComboBoxProperty.ItemsSource = DataCollection.CurrentInstance.ArticleSummaries.Where(s => possibleArticleTypes == null || possibleArticleTypes.Contains(s.ArticleType)).ToList();
            // A null stored value leaves the box without a selection.
            if (_storable.Parameter.Value != null)
            {
                // The stored text is turned back into a hashcode string and looked up among the
                // article summaries; the list is set as the item source first so the found item can
                // be selected.
                ComboBoxProperty.SelectedItem = DataCollection.CurrentInstance.GetArticleSummary(((string)_storable.Marshaller.FromString(_storable.Parameter.Value)));
            }
        }

        #endregion

    }
}
