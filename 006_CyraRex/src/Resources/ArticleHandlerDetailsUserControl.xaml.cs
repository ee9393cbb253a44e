using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using RenreTra.TransferModels.DTOs;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerDetailsUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerDetailsUserControl : UserControl
    {
        private Window _owner;
        private DataCollection _dataCollection;
        private ArticleType _type;
        private bool _isInitialized;

        /// <summary>
        /// Erstellt eine neue Instanz der ArticleHandlerDetailsUserControl-Klasse.
        /// </summary>
        public ArticleHandlerDetailsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialisiert die ArticleHandlerDetailsUserControl-Instanz.
        /// </summary>
        /// <param name="owner">Das Eigentümerfenster.</param>
        /// <param name="dataCollection">Die Datensammlung.</param>
        /// <param name="type">Der Typ des Artikels.</param>
        /// <param name="isEnabled">Hat dieser Wert den Wert <c>true</c>, so ist die Instanz aktiviert, also für Eingaben verfügbar, andernfalls deaktiviert.</param>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            _type = type;
            IsEnabled = isEnabled;

            // Labels are translated before the access rules are enabled, so the rules run on
            // controls that already carry their final text.
            Translate(dataCollection);

            _isInitialized = true;

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Aktiviert alle Einschränkungen für die entsprechenden Steuerelemente.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Each label and its input are registered under the same field name, so one access
            // rule governs both.
            RestrictionController.EnableRestrictionChecks(LabelDetails, OwnerType.ArticleSummary, "Details");
            RestrictionController.EnableRestrictionChecks(TextBoxDetails, OwnerType.ArticleSummary, "Details");
            RestrictionController.EnableRestrictionChecks(LabelIsVisibleInWebShop, OwnerType.ArticleSummary, "IsVisibleInWebShop");
            RestrictionController.EnableRestrictionChecks(CheckBoxIsVisibleInWebShop, OwnerType.ArticleSummary, "IsVisibleInWebShop");
            RestrictionController.EnableRestrictionChecks(LabelWebShopDescription, OwnerType.ArticleSummary, "WebShopDescription");
            RestrictionController.EnableRestrictionChecks(TextBoxWebShopDescription, OwnerType.ArticleSummary, "WebShopDescription");
        }

        /// <summary>
        /// Übersetzt alle Benutzeroberflächenelemente.
        /// </summary>
        /// <param name="dataCollection">Die Datenkollektion.</param>
        private void Translate(DataCollection dataCollection)
        {
            // The translator is taken from the data collection passed in, which is the same
            // collection that Initialize stores.
            ControlTranslator translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(LabelDetails, "FormArticleDetails", null);
            translator.TranslateLabel(LabelIsVisibleInWebShop, "FormInvisibleInWebShop", null);
            translator.TranslateLabel(LabelWebShopDescription, "FormWebShopDescription", null);
        }

        /// <summary>
        /// Ruft einen Schreibgeschützt-Wert ab.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Aktiviert oder deaktiviert die Schreibgeschütztform der ArticleHandlerDetailsUserControl-Instanz.
        /// </summary>
        /// <param name="isReadOnly">Hat dieser Wert den Wert <c>true</c>, so wird die Form schreibgeschützt, andernfalls nicht.</param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;

            // Both text boxes become read-only and the checkbox is disabled.
            TextBoxDetails.IsReadOnly = isReadOnly;
            TextBoxWebShopDescription.IsReadOnly = isReadOnly;
            CheckBoxIsVisibleInWebShop.IsEnabled = !isReadOnly;

            // The field access rules run again after the read-only change, so they apply on top of
            // the new read-only state.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Passt die Form an eine Zusammenfassung an.
        /// </summary>
        /// <param name="summary">Die Zusammenfassung.</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // Loads the summary's values into the controls. The summary must not be null; a null
            // text clears its text box.
            TextBoxDetails.Text = summary.Details;
            CheckBoxIsVisibleInWebShop.IsChecked = summary.IsVisibleInWebShop;
            TextBoxWebShopDescription.Text = summary.WebShopDescription;

        }

        /// <summary>
        /// Führt die Formvalidierung durch.
        /// </summary>
        /// <returns>Wenn die Formularinhalte validiert wurden, wird der Wert <c>true</c> zurückgegeben, andernfalls <c>false</c>.</returns>
        public bool IsValid()
        {
            // Every input is accepted; none of the three fields has a constraint.
            return true;
        }

        /// <summary>
        /// Schreibt alle Formularinhalte in die Zusammenfassung zurück.
        /// </summary>
        /// <param name="summary">Die Zusammenfassung.</param>
        public void Save(ArticleSummary summary)
        {
            // Writes the controls back in the same order that AugmentForm loads them, so a load
            // followed by a save leaves the summary unchanged.
            summary.Details = TextBoxDetails.Text;
            // The checkbox is not three-state, so IsChecked holds true or false here and Value can
            // be read directly.
            summary.IsVisibleInWebShop = CheckBoxIsVisibleInWebShop.IsChecked.Value;
            summary.WebShopDescription = TextBoxWebShopDescription.Text;

        }
    }
}
