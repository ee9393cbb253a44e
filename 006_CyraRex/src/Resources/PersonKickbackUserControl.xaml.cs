/*
 * Binds seven groups of kickback settings on a Person to a WPF form: rental, selling, crew,
 * transport, consumable, stockless and undefined articles. Each group has a kickbackable checkbox,
 * a based-on-turnover checkbox and a numeric kickback field. Initialize stores the shared
 * DataCollection, gives all seven numeric fields the default decimal count and translates the
 * labels, so it must run before the form is shown. AugmentForm copies a Person's values into the
 * controls and Save copies them back, using the same properties. EnableReadOnlyForm switches every
 * input control on or off together, and FormIsValid always returns true.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonKickbackUserControl.xaml
    /// </summary>
    public partial class PersonKickbackUserControl
    {
        /// <summary>
        /// Settings and translation source handed in by Initialize; HandleTranslation reads it, so
        /// it stays null until Initialize has run.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Text passed to EnableReadOnlyForm, kept together with the IsReadOnly state it came with.
        /// </summary>
        private string _readOnlyMessage;

        /// <summary>
        /// Only builds the XAML controls; the setup that needs a DataCollection waits for
        /// Initialize, since the constructor is given none.
        /// </summary>
        public PersonKickbackUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(DataCollection dataCollection, Window owner)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            // All seven numeric fields take the same decimal count from the settings, so every
            // group shows its kickback with the same precision; a setting of 2, for example, gives
            // each field two decimals.
            NumericUpDownKickbackRentalArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownKickbackCrewArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownKickbackConsumableArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownKickbackUndefinedArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownKickbackSellingArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownKickbackTransportArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            NumericUpDownKickbackStocklessArticles.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
            // Runs last because HandleTranslation reads _dataCollection, which has to be assigned
            // above first.
            HandleTranslation();
        }

        /// <summary>
        /// Sets the label text for all seven groups through one translator, four texts per group: a
        /// headline, two checkbox captions and the caption of the numeric field.
        /// </summary>
        private void HandleTranslation()
        {
            // Prepares the culture from the DataCollection before any text is looked up below.
            CultureControls.InitializeCulture(_dataCollection);
            // One translator, obtained for this DataCollection, serves all 28 translations that
            // follow.
            var controlTranslator = ControlTranslator.Instance(_dataCollection);

            //Rental articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineRentalArticles, "KickbackRentalArticlesHeadline");
            // The checkbox and field captions use the same three keys in every group and only the
            // headline key names the article kind, so changing one of those shared texts changes
            // it in all seven groups.
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableRentalArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverRentalArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackRentalArticles, "GridKickback");

            //Selling articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineSellingArticles, "KickbackSellingArticlesHeadline");
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableSellingArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverSellingArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackSellingArticles, "GridKickback");

            //Crew articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineCrewArticles, "KickbackCrewArticlesHeadline");
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableCrewArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverCrewArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackCrewArticles, "GridKickback");

            //Transport articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineTransportArticles, "KickbackTransportArticlesHeadline");
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableTransportArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverTransportArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackTransportArticles, "GridKickback");

            //Consumable articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineConsumableArticles, "KickbackConsumableArticlesHeadline");
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableConsumableArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverConsumableArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackConsumableArticles, "GridKickback");

            //Stockless articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineStocklessArticles, "KickbackStocklessArticlesHeadline");
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableStocklessArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverStocklessArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackStocklessArticles, "GridKickback");

            //Undefined articles
            controlTranslator.TranslateTextBlock(TextBlockHeadlineUndefinedArticles, "KickbackUndefinedArticlesHeadline");
            controlTranslator.TranslateCheckbox(CheckBoxIsKickbackableUndefinedArticles, "GridIsKickbackable");
            controlTranslator.TranslateCheckbox(CheckBoxIsBasedOnTurnoverUndefinedArticles, "GridKickbackBasedOnTurnover");
            controlTranslator.TranslateTextBlock(TextBlockKickbackUndefinedArticles, "GridKickback");
        }

        /// <summary>
        /// Holds the last value passed to EnableReadOnlyForm; it is false until that method is
        /// first called.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Sets IsEnabled to the opposite of isReadOnly on the 21 input controls, three per group,
        /// and leaves the headline and caption text blocks untouched; passing false enables them
        /// all again.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            // Updated before the controls are switched, so the property matches the requested
            // state for the whole call.
            IsReadOnly = isReadOnly;
            //Rental articles
            CheckBoxIsKickbackableRentalArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverRentalArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackRentalArticles.IsEnabled = !isReadOnly;
            
            //Selling articles
            CheckBoxIsKickbackableSellingArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverSellingArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackSellingArticles.IsEnabled = !isReadOnly;

            //Crew articles
            CheckBoxIsKickbackableCrewArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverCrewArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackCrewArticles.IsEnabled = !isReadOnly;

            //Transport articles
            CheckBoxIsKickbackableTransportArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverTransportArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackTransportArticles.IsEnabled = !isReadOnly;

            //Consumable articles
            CheckBoxIsKickbackableConsumableArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverConsumableArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackConsumableArticles.IsEnabled = !isReadOnly;

            //Stockless articles
            CheckBoxIsKickbackableStocklessArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverStocklessArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackStocklessArticles.IsEnabled = !isReadOnly;

            //Undefined atricles
            CheckBoxIsKickbackableUndefinedArticles.IsEnabled = !isReadOnly;
            CheckBoxIsBasedOnTurnoverUndefinedArticles.IsEnabled = !isReadOnly;
            NumericUpDownKickbackUndefinedArticles.IsEnabled = !isReadOnly;
            // Stored whether or not the form is read-only, so a call made without a message resets
            // any earlier text to null.
            _readOnlyMessage = readOnlyMessage;
        }

        /// <summary>
        /// Copies the person's 21 kickback values into the controls and overwrites whatever was
        /// entered before; nothing is checked or converted on the way.
        /// </summary>
        public void AugmentForm(Person person)
        {
            //Rental articles
            CheckBoxIsKickbackableRentalArticles.IsChecked = person.RentalArticleIsKickbackable;
            // Groups are filled in the same order used by Save and EnableReadOnlyForm: rental,
            // selling, crew, transport, consumable, stockless, undefined.
            CheckBoxIsBasedOnTurnoverRentalArticles.IsChecked = person.RentalArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackRentalArticles.Value = person.RentalArticleKickbackMarge;

            //Selling articles
            CheckBoxIsKickbackableSellingArticles.IsChecked = person.SellingArticleIsKickbackable;
            CheckBoxIsBasedOnTurnoverSellingArticles.IsChecked = person.SellingArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackSellingArticles.Value = person.SellingArticleKickbackMarge;

            //Crew articles
            CheckBoxIsKickbackableCrewArticles.IsChecked = person.CrewArticleIsKickbackable;
            CheckBoxIsBasedOnTurnoverCrewArticles.IsChecked = person.CrewArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackCrewArticles.Value = person.CrewArticleKickbackMarge;

            //Transport articles
            CheckBoxIsKickbackableTransportArticles.IsChecked = person.TransportArticleIsKickbackable;
            CheckBoxIsBasedOnTurnoverTransportArticles.IsChecked = person.TransportArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackTransportArticles.Value = person.TransportArticleKickbackMarge;

            //Consumable articles
            CheckBoxIsKickbackableConsumableArticles.IsChecked = person.ConsumableArticleIsKickbackable;
            CheckBoxIsBasedOnTurnoverConsumableArticles.IsChecked = person.ConsumableArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackConsumableArticles.Value = person.ConsumableArticleKickbackMarge;

            //Stockless articles
            CheckBoxIsKickbackableStocklessArticles.IsChecked = person.StocklessArticleIsKickbackable;
            CheckBoxIsBasedOnTurnoverStocklessArticles.IsChecked = person.StocklessArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackStocklessArticles.Value = person.StocklessArticleKickbackMarge;

            //Undefined articles
            CheckBoxIsKickbackableUndefinedArticles.IsChecked = person.UndefinedArticleIsKickbackable;
            CheckBoxIsBasedOnTurnoverUndefinedArticles.IsChecked = person.UndefinedArticleKickbackBaseIsTurnover;
            NumericUpDownKickbackUndefinedArticles.Value = person.UndefinedArticleKickbackMarge;
        }

        /// <summary>
        /// Returns true for every form. The StringBuilder is built from errorMessage and its text
        /// is written straight back, so the message keeps its text. A null errorMessage comes back
        /// as an empty string, because StringBuilder starts empty when given null.
        /// </summary>
        public bool FormIsValid(DataCollection dataCollection, ref string errorMessage)
        {
            var ct = ControlTranslator.Instance(dataCollection);
            var errorMessageBuilder = new StringBuilder(errorMessage);
            var result = true;
            errorMessage = errorMessageBuilder.ToString();
            return result;
        }
        
        /// <summary>
        /// Writes each control's state into the matching person property and does no checks of its
        /// own. IsChecked is a nullable bool, so every checkbox must hold true or false when this
        /// runs; reading .Value on a null, indeterminate state throws InvalidOperationException.
        /// </summary>
        public void Save(ref Person person)
        {
            //Rental articles
            person.RentalArticleIsKickbackable = CheckBoxIsKickbackableRentalArticles.IsChecked.Value;
            person.RentalArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverRentalArticles.IsChecked.Value;
            // The rate is stored whether or not the group's kickbackable box is checked, so an
            // unchecked group keeps the last rate that was entered.
            person.RentalArticleKickbackMarge = NumericUpDownKickbackRentalArticles.Value;

            //Selling articles
            person.SellingArticleIsKickbackable = CheckBoxIsKickbackableSellingArticles.IsChecked.Value;
            person.SellingArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverSellingArticles.IsChecked.Value;
            person.SellingArticleKickbackMarge = NumericUpDownKickbackSellingArticles.Value;

            //Crew articles
            person.CrewArticleIsKickbackable = CheckBoxIsKickbackableCrewArticles.IsChecked.Value;
            person.CrewArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverCrewArticles.IsChecked.Value;
            person.CrewArticleKickbackMarge = NumericUpDownKickbackCrewArticles.Value;

            //Transport articles
            person.TransportArticleIsKickbackable = CheckBoxIsKickbackableTransportArticles.IsChecked.Value;
            person.TransportArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverTransportArticles.IsChecked.Value;
            person.TransportArticleKickbackMarge = NumericUpDownKickbackTransportArticles.Value;

            //Consumable articles
            person.ConsumableArticleIsKickbackable = CheckBoxIsKickbackableConsumableArticles.IsChecked.Value;
            person.ConsumableArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverConsumableArticles.IsChecked.Value;
            person.ConsumableArticleKickbackMarge = NumericUpDownKickbackConsumableArticles.Value;
            
            //Stockless articles
            person.StocklessArticleIsKickbackable = CheckBoxIsKickbackableStocklessArticles.IsChecked.Value;
            person.StocklessArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverStocklessArticles.IsChecked.Value;
            person.StocklessArticleKickbackMarge = NumericUpDownKickbackStocklessArticles.Value;
            
            //Undefined articles
            person.UndefinedArticleIsKickbackable = CheckBoxIsKickbackableUndefinedArticles.IsChecked.Value;
            // As in every group, the two flags are saved independently: based-on-turnover can be
            // true while kickbackable is false, and no rule here ties one to the other.
            person.UndefinedArticleKickbackBaseIsTurnover = CheckBoxIsBasedOnTurnoverUndefinedArticles.IsChecked.Value;
            person.UndefinedArticleKickbackMarge = NumericUpDownKickbackUndefinedArticles.Value;

        }

    }
}
