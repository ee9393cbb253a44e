/*
 * Edits the dangerous-goods fields of an ArticleSummary: ADR points, an ADR description and a UN
 * number picked from a list. Initialize must run first; it keeps the DataCollection, translates
 * the labels, limits the points box to numeric input, fills the UN number list and registers
 * restriction checks. AugmentForm copies a summary into the controls and Save writes them back, so
 * a form is loaded, edited and saved in that order. EnableReadOnlyForm locks the three inputs and
 * registers the restriction checks again.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerDangerousGoodsInformationUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerDangerousGoodsInformationUserControl : UserControl
    {
        private Window _owner = null;

        private DataCollection _dataCollection = null;

        private bool _isInitialized = false;

        public ArticleHandlerDangerousGoodsInformationUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);
            ValidationController.EnableTextBoxValidationNumeric(TextBoxADRPoints);

            // The combo box gets the collection's UN numbers in ascending order of Number.
            ComboBoxUNNumber.SetItems(_dataCollection.UNNumbers.OrderBy(u => u.Number).ToList(), true);

            _isInitialized = true;
            // Restriction checks are registered only after the labels are translated and the list
            // is filled.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Each label and its input are registered under the same ArticleSummary field name, so
        /// both follow the restriction for that field.
        /// </summary>
        private void EnableRestrictionChecks()
        {   
            RestrictionController.EnableRestrictionChecks(LabelADRPoints, OwnerType.ArticleSummary, "ADRPoints");
            RestrictionController.EnableRestrictionChecks(TextBoxADRPoints, OwnerType.ArticleSummary, "ADRPoints");
            RestrictionController.EnableRestrictionChecks(LabelADRDescription, OwnerType.ArticleSummary, "ADRDescription");
            RestrictionController.EnableRestrictionChecks(TextBoxADRDescription, OwnerType.ArticleSummary, "ADRDescription");
            RestrictionController.EnableRestrictionChecks(LabelUNNumber, OwnerType.ArticleSummary, "UNNumber");
            RestrictionController.EnableRestrictionChecks(ComboBoxUNNumber, OwnerType.ArticleSummary, "UNNumber");
        }

        public bool IsReadOnly { get; private set; } = false;

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxADRPoints.IsReadOnly = isReadOnly;
            TextBoxADRDescription.IsReadOnly = isReadOnly;
            ComboBoxUNNumber.IsReadOnly = isReadOnly;

            // Registered again so the checks apply to the controls in their new read-only state.
            EnableRestrictionChecks();
        }

        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelADRPoints, "FormADRPoints", null);
            translator.TranslateLabel(LabelADRDescription, "FormADRDescription", null);
            translator.TranslateLabel(LabelUNNumber, "FormUNNumber", null);
        }

        public void AugmentForm(ArticleSummary summary)
        {
            TextBoxADRPoints.Text = summary.ADRPoints.ToString();
            TextBoxADRDescription.Text = summary.ADRDescription;
            // A summary whose UNNumber is not among the items loaded in Initialize leaves the
            // combo box with no selection.
            ComboBoxUNNumber.SelectedItem = summary.UNNumber;
        }

        public bool IsValid()
        {  
           return true;
        }

        public void Save(ArticleSummary summary)
        {
            // The numeric validation set in Initialize limits what the text box holds before ToInt
            // converts it.
            summary.ADRPoints = TextBoxADRPoints.Text.ToInt();
            summary.ADRDescription = TextBoxADRDescription.Text;

            // With no UNNumber selected, both the reference and its Hashcode are cleared so the
            // two never disagree.
            if (ComboBoxUNNumber.SelectedItem is UNNumber unNumber)
            {
                summary.UNNumber = unNumber;
                summary.UNNumberHashcode = unNumber.Hashcode;
            }
            else
            {
                summary.UNNumber = null;
                summary.UNNumberHashcode = null;
            }

        } 
    }
}
