/*
 * Backs a form section that edits three free-text additions and an amount formula belonging to an
 * article summary. Initialize stores the owner window, data collection and article type,
 * translates the labels to match the type, and then applies restriction checks keyed on the
 * summary's property names. AugmentForm copies a summary's values into the text boxes, and Save
 * writes the box contents back onto a summary. EnableReadOnlyForm switches editing of the four
 * boxes on or off and reapplies the restriction checks, which depend on the data collection stored
 * by Initialize.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;

namespace CyraRex.Resources
{
  /// <summary>
  /// Interaction logic for ArticleHandlerAdditionalInformationUserControl.xaml
  /// </summary>
  public partial class ArticleHandlerAdditionalInformationUserControl : UserControl
  {
    private bool _isInitialized = false;
    private DataCollection _dataCollection;
    private ArticleType _type;
    private Window _owner;

    public ArticleHandlerAdditionalInformationUserControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Call this before EnableReadOnlyForm, because both end in EnableRestrictionChecks, which
    /// reads the data collection stored here. Labels are translated before the flag is set and
    /// before the checks are applied.
    /// </summary>
    public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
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
      // Each label and its text box are registered under the same ArticleSummary property name,
      // the same properties that AugmentForm and Save read and write.
      RestrictionController.EnableRestrictionChecks(ExtraLabel, OwnerType.ArticleSummary, "Addition");
      RestrictionController.EnableRestrictionChecks(ExtraTextBox, OwnerType.ArticleSummary, "Addition");
      RestrictionController.EnableRestrictionChecks(Extra2Label, OwnerType.ArticleSummary, "Addition2");
      RestrictionController.EnableRestrictionChecks(Extra2TextBox, OwnerType.ArticleSummary, "Addition2");
      RestrictionController.EnableRestrictionChecks(Extra3Label, OwnerType.ArticleSummary, "Addition3");
      RestrictionController.EnableRestrictionChecks(Extra3TextBox, OwnerType.ArticleSummary, "Addition3");

      // When the tent configurator setting is off, the formula label and box are collapsed.
      // Nothing in this control makes them visible again, so once hidden they stay hidden.
      if (_dataCollection.IxriNoSettings.TentConfigurator == false)
      {
        LabelFormula.Visibility = TextBoxFormula.Visibility = Visibility.Collapsed;
      }
    }

    public bool IsReadOnly { get; private set; }
    /// <summary>
    /// The property is set first, then the four boxes are updated, and then the restriction checks
    /// run again after the change.
    /// </summary>
    public void EnableReadOnlyForm(bool isReadOnly)
    {
      IsReadOnly = isReadOnly;

      ExtraTextBox.IsReadOnly = isReadOnly;
      Extra2TextBox.IsReadOnly = isReadOnly;
      Extra3TextBox.IsReadOnly = isReadOnly;
      TextBoxFormula.IsReadOnly = isReadOnly;

      EnableRestrictionChecks();
    }

    private void Translate(DataCollection dataCollection)
    {
      ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

      // The numeric type value picks the family of translation keys. For example, 3 gives
      // FormArticleCrewAddition, FormArticleCrewAddition2 and FormArticleCrewAddition3, and any
      // value outside 1 to 8 falls back to the generic FormArticleAddition keys.
      switch (_type.NumericValue)
      {
        case 1:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleRentalAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleRentalAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleRentalAddition3");
          break;
        case 2:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleSellingAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleSellingAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleSellingAddition3");
          break;
        case 3:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleCrewAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleCrewAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleCrewAddition3");
          break;
        case 4:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleTransportAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleTransportAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleTransportAddition3");
          break;
        case 5:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleConsumableAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleConsumableAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleConsumableAddition3");
          break;
        case 6:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleFacilityAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleFacilityAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleFacilityAddition3");
          break;
        case 7:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleStocklessAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleStocklessAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleStocklessAddition3");
          break;
        case 8:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleServiceAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleServiceAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleServiceAddition3");
          break;
        default:
          controlTranslator.TranslateLabel(ExtraLabel, "FormArticleAddition");
          controlTranslator.TranslateLabel(Extra2Label, "FormArticleAddition2");
          controlTranslator.TranslateLabel(Extra3Label, "FormArticleAddition3");
          break;
      }

      // The formula label is translated for every type, even when EnableRestrictionChecks later
      // collapses it.
      controlTranslator.TranslateLabel(LabelFormula, "FormAmountFormula");
    }

    /// <summary>
    /// Overwrites all four boxes, including the formula box while it is collapsed. The values are
    /// taken directly from the summary without conversion.
    /// </summary>
    public void AugmentForm(ArticleSummary summary)
    {
      ExtraTextBox.Text = summary.Addition;
      Extra2TextBox.Text = summary.Addition2;
      Extra3TextBox.Text = summary.Addition3;
      TextBoxFormula.Text = summary.AmountFormula;
    }

    /// <summary>
    /// Always returns true, so this section never rejects its free-text input.
    /// </summary>
    public bool IsValid()
    {
      return true;
    }

    /// <summary>
    /// Mirror of AugmentForm. The formula text is written back even when its box is collapsed, so a
    /// formula loaded earlier comes back unchanged.
    /// </summary>
    public void Save(ArticleSummary summary)
    {
      summary.Addition = ExtraTextBox.Text;
      summary.Addition2 = Extra2TextBox.Text;
      summary.Addition3 = Extra3TextBox.Text;
      summary.AmountFormula = TextBoxFormula.Text;
    }
  }
}
