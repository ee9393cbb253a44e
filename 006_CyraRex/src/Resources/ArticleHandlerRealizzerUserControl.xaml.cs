/*
 * Lets the user edit five per-program article name fields of an ArticleSummary, each shown as a
 * translated label and a text box. Initialize translates the labels and registers restriction
 * checks. AugmentForm then copies the summary's names into the text boxes, and Save writes the box
 * texts onto whatever summary it is given. EnableReadOnlyForm switches every text box between
 * editable and read-only and registers the restriction checks again, the same call Initialize ends
 * with.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Resources
{
    public partial class ArticleHandlerRealizzerUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ArticleType _type;
        private ArticleSummary _article;
        private bool _isInitialized;

        public ArticleHandlerRealizzerUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            Translate(dataCollection);
            _isInitialized = true;

            EnableRestrictionChecks();
        }

        private void EnableRestrictionChecks()
        {
            // Each label and its text box are registered under the same OwnerType.ArticleSummary
            // property key, so the pair follows a single restriction for that property; the keys
            // match the ArticleSummary property names that AugmentForm and Save read and write.
            RestrictionController.EnableRestrictionChecks(LabelEasyRaumName, OwnerType.ArticleSummary, "EasyRaumArticleName");
            RestrictionController.EnableRestrictionChecks(TextBoxEasyRaumName, OwnerType.ArticleSummary, "EasyRaumArticleName");
            RestrictionController.EnableRestrictionChecks(LabelPythaName, OwnerType.ArticleSummary, "PythaArticleName");
            RestrictionController.EnableRestrictionChecks(TextBoxPythaName, OwnerType.ArticleSummary, "PythaArticleName");
            RestrictionController.EnableRestrictionChecks(LabelRealizzerName, OwnerType.ArticleSummary, "RealizzerArticleName");
            RestrictionController.EnableRestrictionChecks(TextBoxRealizzerName, OwnerType.ArticleSummary, "RealizzerArticleName");
            RestrictionController.EnableRestrictionChecks(LabelLiNearUpName, OwnerType.ArticleSummary, "LiNearArticleName");
            RestrictionController.EnableRestrictionChecks(TextBoxLiNearName, OwnerType.ArticleSummary, "LiNearArticleName");
            RestrictionController.EnableRestrictionChecks(LabelSktechUpName, OwnerType.ArticleSummary, "SketchUpArticleName");
            RestrictionController.EnableRestrictionChecks(TextBoxSketchUpName, OwnerType.ArticleSummary, "SketchUpArticleName");
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxRealizzerName.IsReadOnly = isReadOnly;
            TextBoxPythaName.IsReadOnly = isReadOnly;
            TextBoxEasyRaumName.IsReadOnly = isReadOnly;
            TextBoxLiNearName.IsReadOnly = isReadOnly;
            TextBoxSketchUpName.IsReadOnly = isReadOnly;
            // The checks are registered again only after all five text boxes have their new
            // read-only state.
            EnableRestrictionChecks();
        }

        private void Translate(DataCollection dataCollection)
        {
            // The resource keys use a "Form" prefix plus the program name, and each one is applied
            // to the label of the matching field.
            var translator = ControlTranslator.Instance(dataCollection);
            translator.TranslateLabel(LabelRealizzerName, "FormRealizzerName");
            translator.TranslateLabel(LabelPythaName, "FormPythaName");
            translator.TranslateLabel(LabelEasyRaumName, "FormEasyRaumName");
            translator.TranslateLabel(LabelLiNearUpName, "FormLiNearName");
            translator.TranslateLabel(LabelSktechUpName, "FormSketchUpName");
        }

        public void AugmentForm(ArticleSummary summary)
        {
            // The summary is kept in _article, but the text boxes receive copies of its string
            // values, so typing does not change the summary until Save runs.
            _article = summary;
            TextBoxRealizzerName.Text = summary.RealizzerArticleName;
            TextBoxPythaName.Text = summary.PythaArticleName;
            TextBoxEasyRaumName.Text = summary.EasyRaumArticleName;
            TextBoxLiNearName.Text = summary.LiNearArticleName;
            TextBoxSketchUpName.Text = summary.SketchUpArticleName;
        }

        public void Save(ArticleSummary summary)
        {
            // Save copies the texts as they are, without checking IsReadOnly and without any
            // validation, so an empty text box writes an empty string into the summary.
            summary.RealizzerArticleName = TextBoxRealizzerName.Text;
            summary.PythaArticleName = TextBoxPythaName.Text;
            summary.EasyRaumArticleName = TextBoxEasyRaumName.Text;
            summary.LiNearArticleName = TextBoxLiNearName.Text;
            summary.SketchUpArticleName = TextBoxSketchUpName.Text;
        }
    }
}
