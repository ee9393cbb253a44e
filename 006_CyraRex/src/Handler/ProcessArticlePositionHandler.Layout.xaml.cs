/*
 * Builds an editing window entirely in code. The fields create every control when the window is
 * constructed. InitializeComponent then subscribes the window's lifecycle events and the control
 * handlers, and nests the controls into rows and stacks through CreateLayoutRow, CreateLayoutStack
 * and AddLayoutChildren. Nine tabs follow, and a root grid places the tab control above a
 * right-aligned footer, with a notice grid laid over both. A WPF element accepts only one parent,
 * so each control may be placed in the tree only once, and InitializeComponent must run only once
 * per window.
 */
using System.Windows.Media.Animation;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Webservice;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using Microsoft.Extensions.DependencyInjection;
using CyraRex.Buttons;
using CyraRex.Models;
using CyraRex.Resources;
using Window = System.Windows.Window;
using WpfControls = System.Windows.Controls;

namespace CyraRex.Handler
{
    //////////////////////////////////////////////////////////////////////
    ///
    /// Handles the ArticlePosition data
    ///
    //////////////////////////////////////////////////////////////////////
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
    {
        /// <summary>
        /// Field initializers run before any constructor body, so every control already exists when
        /// InitializeComponent wires and places it. This tab control receives nine tabs in a fixed
        /// order (General, Info, working days, disposal, serials, documents, images, connected
        /// orders, stock movement), so tab indexes follow that order. It sits in the star-sized
        /// first row of the root grid and takes all the height the footer leaves.
        /// </summary>
        internal WpfControls.TabControl TabControl = new WpfControls.TabControl();
        internal WpfControls.TabItem TabItemGeneral = new WpfControls.TabItem();
        /// <summary>
        /// Holds a ScrollViewer with an automatic vertical scrollbar around the General tab's stack
        /// of eight entries: the source-article row and seven bordered sections, ending with the
        /// totals. The tab can therefore be taller than the window without being cut off.
        /// </summary>
        internal WpfControls.Grid MainGridLeft = new WpfControls.Grid();
        internal WpfControls.Label LabelSourceArticle = new WpfControls.Label();
        /// <summary>
        /// Declared as a Label, so it only displays the source article. Its row also holds the
        /// choose, edit and price-history buttons; of these, only the price-history button is given
        /// a Click handler in this class.
        /// </summary>
        internal WpfControls.Label TextBoxSourceArticle = new WpfControls.Label();
        internal CyraRex.Buttons.ButtonSelectMicro ImageChooseSourceArticle = new CyraRex.Buttons.ButtonSelectMicro();
        internal CyraRex.Buttons.ButtonEditMicro ImageEditArticle = new CyraRex.Buttons.ButtonEditMicro();
        /// <summary>
        /// Its Click goes to ImageCustomerArticlePriceHistory_Click. It is the last element of the
        /// source-article row, so it appears rightmost.
        /// </summary>
        internal IxriNo.Visuals.Buttons.ButtonGenericMicro ImageCustomerArticlePriceHistory = new IxriNo.Visuals.Buttons.ButtonGenericMicro();
        /// <summary>
        /// Stacks six label/value rows: name, manufacturer, manufacturer name, article number and
        /// the two comments. It is the first bordered section below the source-article row.
        /// </summary>
        internal WpfControls.Border BorderSourceArticle = new WpfControls.Border();
        internal WpfControls.Label NameLabel = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.RtfTextBlockUserControl NameTextBox = new IxriNo.Visuals.Resources.RtfTextBlockUserControl();
        internal WpfControls.Label ManufacturerLabel = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxManufacturer = new WpfControls.TextBox();
        internal WpfControls.Label ManufacturerNameLabel = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxManufacturerName = new WpfControls.TextBox();
        internal WpfControls.Label ArticleNumberLabel = new WpfControls.Label();
        internal WpfControls.TextBox ArticleNumberTextBox = new WpfControls.TextBox();
        internal WpfControls.Label LabelComment = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxComment = new WpfControls.TextBox();
        internal WpfControls.Label LabelComment2 = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxComment2 = new WpfControls.TextBox();
        /// <summary>
        /// Stacks twelve entries for the unit settings and quantities. AvailableQuantityGrid is the
        /// seventh entry, between reserved quantity and broken quantity, so adding an entry earlier
        /// in that call shifts everything below it.
        /// </summary>
        internal WpfControls.Border BorderUnit = new WpfControls.Border();
        internal WpfControls.Label LabelUnit = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxUnit = new WpfControls.ComboBox();
        internal WpfControls.Label LabelUseSecondaryUnit = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxUseSecondaryUnit = new WpfControls.CheckBox();
        internal WpfControls.Label LabelSecondaryUnit = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxSecondaryUnit = new WpfControls.ComboBox();
        internal WpfControls.Label LabelSecondaryUnitExchangeFactor = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox NumericTextBoxSecondaryUnitExchangeFactor = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelAmount = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericUpDown NumericUpDownAmount = new IxriNo.Visuals.Resources.NumericUpDown();
        internal WpfControls.Label LabelReservedQuantity = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericUpDown NumericUpDownReservedQuantity = new IxriNo.Visuals.Resources.NumericUpDown();
        /// <summary>
        /// Wraps the available-quantity row, together with ButtonArticleProcessOverviewSelling, in
        /// its own Grid. The neighbouring rows are bare StackPanels, so this row can be reached
        /// through a field as a whole.
        /// </summary>
        internal WpfControls.Grid AvailableQuantityGrid = new WpfControls.Grid();
        internal WpfControls.Label LabelAvailableQuantity = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxAvailableQuantity = new WpfControls.TextBox();
        internal IxriNo.Visuals.Buttons.ButtonCalendarSmall ButtonArticleProcessOverviewSelling = new IxriNo.Visuals.Buttons.ButtonCalendarSmall();
        internal WpfControls.Label LabelBrokenQuantity = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxBrokenQuantity = new WpfControls.TextBox();
        internal WpfControls.Label LabelBookedQuantity = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxBookedQuantity = new WpfControls.TextBox();
        internal WpfControls.Label LabelComingQuantity = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxComingQuantity = new WpfControls.TextBox();
        internal WpfControls.Label LabelOrderedQuantityForPosition = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxOrderedQuantityForPosition = new WpfControls.TextBox();
        internal WpfControls.Label LabelMarkedForInvoiceAmount = new WpfControls.Label();
        /// <summary>
        /// Uses the decimal up-down variant. It is the only NumericUpDownDecimal in the window; the
        /// other amount fields use NumericUpDown.
        /// </summary>
        internal IxriNo.Visuals.Resources.NumericUpDownDecimal NumericUpDownMarkedForInvoiceAmount = new IxriNo.Visuals.Resources.NumericUpDownDecimal();
        /// <summary>
        /// Placed as the third element of the marked-for-invoice row, directly to the right of the
        /// up-down.
        /// </summary>
        internal WpfControls.Image InfoMarkedForInvoiceAmount = new WpfControls.Image();
        /// <summary>
        /// Stacks eight purchasing rows. Its four numeric boxes (packlist net value, day factor,
        /// normalized price, target margin) all send ValueChanged to the shared
        /// ValidateTextBoxDecimal_ValueChanged.
        /// </summary>
        internal WpfControls.Border BorderPurchasing = new WpfControls.Border();
        internal WpfControls.Label LabelPacklistNetValue = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxPacklistNetValue = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelPacklistNetValueUnit = new WpfControls.Label();
        internal WpfControls.Label LabelPurchasingPriceDayFactor = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxPurchasingPriceDayFactor = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelPurchasingPriceNormalized = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxPurchasingPriceNormalized = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelPurchasingPriceNormalizedUnit = new WpfControls.Label();
        internal WpfControls.Label LabelPurchasingPriceSyncToOrder = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxPurchasingPriceSyncToOrder = new WpfControls.CheckBox();
        internal WpfControls.Label LabelPurchasingAmount = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericUpDown NumericUpDownPurchasingAmount = new IxriNo.Visuals.Resources.NumericUpDown();
        internal WpfControls.Label LabelPurchaseQuantityEqualsSalesQuantity = new WpfControls.Label();
        /// <summary>
        /// Both Checked and Unchecked go to the same
        /// CheckBoxPurchaseQuantityEqualsSalesQuantity_CheckedChanged, so one method handles both
        /// directions of the toggle.
        /// </summary>
        internal WpfControls.CheckBox CheckBoxPurchaseQuantityEqualsSalesQuantity = new WpfControls.CheckBox();
        internal WpfControls.Image InfoPurchaseQuantityEqualsSalesQuantity = new WpfControls.Image();
        internal WpfControls.Label LabelTargetMargin = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxTargetMargin = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelTargetMarginPercent = new WpfControls.Label();
        internal WpfControls.Label LabelUseTargetMargin = new WpfControls.Label();
        /// <summary>
        /// Unlike the quantity checkbox above, Checked and Unchecked go to two separate methods:
        /// UseTargetMargin_Checked and UseTargetMargin_Unchecked.
        /// </summary>
        internal WpfControls.CheckBox CheckBoxUseTargetMargin = new WpfControls.CheckBox();
        /// <summary>
        /// Holds a single horizontal row of the six ImageCheckBoxes below, with no label column.
        /// Each box reports through OnCheckedChanged to its own handler. The charge box's handler
        /// is RadioButtonCharge_Checked_1.
        /// </summary>
        internal WpfControls.Border BorderHideIgnore = new WpfControls.Border();
        internal IxriNo.Visuals.Resources.ImageCheckBox CheckBoxCharge = new IxriNo.Visuals.Resources.ImageCheckBox();
        internal IxriNo.Visuals.Resources.ImageCheckBox CheckBoxHidePrices = new IxriNo.Visuals.Resources.ImageCheckBox();
        internal IxriNo.Visuals.Resources.ImageCheckBox CheckBoxHideOnPacklist = new IxriNo.Visuals.Resources.ImageCheckBox();
        internal IxriNo.Visuals.Resources.ImageCheckBox CheckBoxIgnoreForDispo = new IxriNo.Visuals.Resources.ImageCheckBox();
        internal IxriNo.Visuals.Resources.ImageCheckBox CheckBoxIgnoreForDelivery = new IxriNo.Visuals.Resources.ImageCheckBox();
        internal IxriNo.Visuals.Resources.ImageCheckBox CheckBoxOptionalPosition = new IxriNo.Visuals.Resources.ImageCheckBox();
        /// <summary>
        /// Stacks two rows, each made of a label, a combo box and a "new" button: one for the cost
        /// center and one for the counter cost center.
        /// </summary>
        internal WpfControls.Border BorderCostCenter = new WpfControls.Border();
        internal WpfControls.Label LabelCostCenter = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxCostCenter = new WpfControls.ComboBox();
        internal CyraRex.Buttons.ButtonNewMicro ImageNewCostCenter = new CyraRex.Buttons.ButtonNewMicro();
        internal WpfControls.Label LabelCounterCostCenter = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxCounterCostCenter = new WpfControls.ComboBox();
        internal CyraRex.Buttons.ButtonNewMicro ImageNewCounterCostCenter = new CyraRex.Buttons.ButtonNewMicro();
        /// <summary>
        /// Its child is GridPrices. It is assigned only after all seventeen price entries have been
        /// added to that panel.
        /// </summary>
        internal WpfControls.Border BorderPrices = new WpfControls.Border();
        /// <summary>
        /// Despite its name, this is a StackPanel with the default vertical orientation. It stacks
        /// the billing type and net/gross rows, the single-price and daily-flat-rate panels, and
        /// the discount, flag, account, tax and tax-value rows.
        /// </summary>
        internal WpfControls.StackPanel GridPrices = new WpfControls.StackPanel();
        internal WpfControls.Label LabelBillingType = new WpfControls.Label();
        /// <summary>
        /// SelectionChanged goes to ComboBoxBillingType_SelectionChanged. The billing type is the
        /// first row of the price section.
        /// </summary>
        internal WpfControls.ComboBox ComboBoxBillingType = new WpfControls.ComboBox();
        internal WpfControls.Label LabelNetGross = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxNetGross = new WpfControls.ComboBox();
        /// <summary>
        /// Groups five entries: calculation base, price group, single price, exchange price and
        /// subtotal. The whole single-price block is then one element of GridPrices, placed
        /// directly before PanelDailyFlatRate.
        /// </summary>
        internal WpfControls.StackPanel PanelSinglePrice = new WpfControls.StackPanel();
        /// <summary>
        /// Wraps one row of four elements: label, calculation-base combo box, dynamic amount
        /// up-down and unit label. The combo box reports to
        /// ComboBoxCalculationBase_SelectionChanged.
        /// </summary>
        internal WpfControls.Grid GridCalculationBase = new WpfControls.Grid();
        internal WpfControls.Label LabelCalculationBase = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxCalculationBase = new WpfControls.ComboBox();
        internal IxriNo.Visuals.Resources.NumericUpDown NumericUpDownDynamicAmount = new IxriNo.Visuals.Resources.NumericUpDown();
        internal WpfControls.Label LabelCalculationBaseUnit = new WpfControls.Label();
        internal WpfControls.Label LabelPriceGroup = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxPriceGroup = new WpfControls.ComboBox();
        internal WpfControls.Label LabelSinglePrice = new WpfControls.Label();
        /// <summary>
        /// Shares ValidateTextBoxDecimal_ValueChanged with the other plain numeric boxes. Its row
        /// ends with LabelArticlePrice as a fourth element after the unit label.
        /// </summary>
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxSinglePrice = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelSinglePriceUnit = new WpfControls.Label();
        internal WpfControls.Label LabelArticlePrice = new WpfControls.Label();
        /// <summary>
        /// Wraps the exchange-price row. TextBoxExchangePrice has its own
        /// ValidateTextBoxExchangePriceDecimal_ValueChanged instead of the shared decimal
        /// validator.
        /// </summary>
        internal WpfControls.Grid GridExchangePrice = new WpfControls.Grid();
        internal WpfControls.Label LabelExchangePrice = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxExchangePrice = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelExchangePriceUnit = new WpfControls.Label();
        internal WpfControls.Label LabelSubtotalPrice = new WpfControls.Label();
        /// <summary>
        /// Declared as a Label, so the subtotal is display-only, like the discounted subtotal and
        /// tax value further down.
        /// </summary>
        internal WpfControls.Label TextBoxSubtotalPrice = new WpfControls.Label();
        internal WpfControls.Label LabelSubtotalPriceUnit = new WpfControls.Label();
        /// <summary>
        /// Stacks the daily-flat-rate row and GridExchangeDailyFlatRate. It is the second pricing
        /// block in GridPrices, after PanelSinglePrice.
        /// </summary>
        internal WpfControls.StackPanel PanelDailyFlatRate = new WpfControls.StackPanel();
        internal WpfControls.Label LabelDailyFlatRate = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxDailyFlatRate = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelDailyFlatRateUnit = new WpfControls.Label();
        /// <summary>
        /// Wraps the exchange daily-flat-rate row. Its box reports to a dedicated
        /// ValidateTextBoxExchangeDailyFlatRateDecimal_ValueChanged.
        /// </summary>
        internal WpfControls.Grid GridExchangeDailyFlatRate = new WpfControls.Grid();
        internal WpfControls.Label LabelExchangeDailyFlatRate = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxExchangeDailyFlatRate = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelExchangeDailyFlatRateUnit = new WpfControls.Label();
        internal WpfControls.Label LabelDiscount = new WpfControls.Label();
        /// <summary>
        /// Subscribed twice: ValueChanged goes to the shared decimal validator, and KeyUp goes to
        /// TextBoxDiscount_KeyUp. Both run when typing changes the value.
        /// </summary>
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxDiscount = new IxriNo.Visuals.Resources.NumericTextBox();
        internal WpfControls.Label LabelDiscountUnit = new WpfControls.Label();
        internal WpfControls.Label LabelSkonto = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxSkonto = new WpfControls.CheckBox();
        /// <summary>
        /// Like the two centralized-order grids below, it wraps a single label/checkbox row in a
        /// Grid, so the row as a whole has its own field.
        /// </summary>
        internal WpfControls.Grid GridFreezeExchangeFactor = new WpfControls.Grid();
        internal WpfControls.Label LabelFreezeExchangeFactor = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxFreezeExchangeFactor = new WpfControls.CheckBox();
        internal WpfControls.Label LabelIsDirectDelivery = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxIsDirectDelivery = new WpfControls.CheckBox();
        internal WpfControls.Label LabelUseTransportInsurance = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxUseTransportInsurance = new WpfControls.CheckBox();
        internal WpfControls.Label LabelIsSecondHand = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxIsSecondHand = new WpfControls.CheckBox();
        internal WpfControls.Grid GridUseCentralizedOrderPosition = new WpfControls.Grid();
        internal WpfControls.Label LabelUseCentralizedOrderPosition = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxUseCentralizedOrderPosition = new WpfControls.CheckBox();
        internal WpfControls.Grid GridIsCentralizedOrderPosition = new WpfControls.Grid();
        internal WpfControls.Label LabelIsCentralizedOrderPosition = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxIsCentralizedOrderPosition = new WpfControls.CheckBox();
        internal WpfControls.Label LabelIsGeneralKickbackable = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxIsGeneralKickbackable = new WpfControls.CheckBox();
        internal WpfControls.Label LabelSubtotalDiscountedPrice = new WpfControls.Label();
        internal WpfControls.Label TextBoxSubtotalDiscountedPrice = new WpfControls.Label();
        internal WpfControls.Label LabelSubtotalDiscountedPriceUnit = new WpfControls.Label();
        internal WpfControls.Label LabelAccount = new WpfControls.Label();
        /// <summary>
        /// SelectionChanged goes to ComboBoxAccount_SelectionChanged. The row ends with
        /// ImageNewAccount.
        /// </summary>
        internal WpfControls.ComboBox ComboBoxAccount = new WpfControls.ComboBox();
        internal CyraRex.Buttons.ButtonNewMicro ImageNewAccount = new CyraRex.Buttons.ButtonNewMicro();
        internal WpfControls.Label LabelTax = new WpfControls.Label();
        /// <summary>
        /// SelectionChanged goes to ComboBoxTax_SelectionChanged_1. The next row shows the tax
        /// value in a Label.
        /// </summary>
        internal WpfControls.ComboBox ComboBoxTax = new WpfControls.ComboBox();
        internal CyraRex.Buttons.ButtonNewMicro ImageNewTax = new CyraRex.Buttons.ButtonNewMicro();
        internal WpfControls.Label LabelTaxValuePrice = new WpfControls.Label();
        internal WpfControls.Label TextBoxTaxValuePrice = new WpfControls.Label();
        internal WpfControls.Label LabelTaxValuePriceUnit = new WpfControls.Label();
        /// <summary>
        /// Stacks two rows of TextBlocks, net total above total, as the last section of the General
        /// tab.
        /// </summary>
        internal WpfControls.Border BorderTotal = new WpfControls.Border();
        internal WpfControls.TextBlock LabelTotalPriceNet = new WpfControls.TextBlock();
        internal WpfControls.TextBlock TextBoxTotalPriceNet = new WpfControls.TextBlock();
        internal WpfControls.TextBlock LabelTotalPriceUnitNet = new WpfControls.TextBlock();
        internal WpfControls.TextBlock LabelTotalPrice = new WpfControls.TextBlock();
        internal WpfControls.TextBlock TextBoxTotalPrice = new WpfControls.TextBlock();
        internal WpfControls.TextBlock LabelTotalPriceUnit = new WpfControls.TextBlock();
        /// <summary>
        /// Its content is GridInfo. GridInfo holds a vertically auto-scrolling stack of ten
        /// entries, ending with the three expanders.
        /// </summary>
        internal WpfControls.TabItem TabItemInfo = new WpfControls.TabItem();
        internal WpfControls.Grid GridInfo = new WpfControls.Grid();
        internal WpfControls.Label PerformancePeriodLabel = new WpfControls.Label();
        internal WpfControls.TextBox PerformancePeriodTextBox = new WpfControls.TextBox();
        internal CyraRex.Buttons.ButtonRefreshMicro ButtonGetPerformancePeriod = new CyraRex.Buttons.ButtonRefreshMicro();
        internal WpfControls.Label ProjectNumberLabel = new WpfControls.Label();
        internal WpfControls.TextBox ProjectNumberTextBox = new WpfControls.TextBox();
        internal WpfControls.Label LabelDeliveryDate = new WpfControls.Label();
        /// <summary>
        /// SelectedDateChanged goes to DatePickerDeliveryDate_SelectedDateChanged.
        /// LabelInheritedDeliveryDate sits to its right in the same row.
        /// </summary>
        internal WpfControls.DatePicker DatePickerDeliveryDate = new WpfControls.DatePicker();
        internal WpfControls.Label LabelInheritedDeliveryDate = new WpfControls.Label();
        internal WpfControls.Label PlannedInstallationDateLabel = new WpfControls.Label();
        internal WpfControls.DatePicker DatePickerPlannedInstallationDate = new WpfControls.DatePicker();
        internal WpfControls.Label SuggestedPlannedInstallationDateLabel = new WpfControls.Label();
        internal WpfControls.Border BorderIsRoom = new WpfControls.Border();
        internal WpfControls.Label LabelIsRoom = new WpfControls.Label();
        internal WpfControls.CheckBox CheckBoxIsRoom = new WpfControls.CheckBox();
        internal WpfControls.Label LabelActivity = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxActivity = new WpfControls.TextBox();
        internal WpfControls.Border BorderInfoTaric = new WpfControls.Border();
        internal WpfControls.Label LabelTaric = new WpfControls.Label();
        internal WpfControls.TextBox TextBoxTaric = new WpfControls.TextBox();
        internal WpfControls.Label LabelCountryOfOrigin = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxCountryOfOrigin = new WpfControls.ComboBox();
        /// <summary>
        /// All three expanders share ExpanderContent_Collapsed and ExpanderContent_Expanded. The
        /// routed-event sender is the expander the handler is attached to, which tells the methods
        /// apart. Each expander holds one rich-text control as its content.
        /// </summary>
        internal WpfControls.Expander ExpanderContentInfo1 = new WpfControls.Expander();
        internal IxriNo.Visuals.Resources.RtfTextBlockUserControl TextBoxInfo = new IxriNo.Visuals.Resources.RtfTextBlockUserControl();
        internal WpfControls.Expander ExpanderContentInfo2 = new WpfControls.Expander();
        internal IxriNo.Visuals.Resources.RtfTextBlockUserControl TextBoxInfo2 = new IxriNo.Visuals.Resources.RtfTextBlockUserControl();
        internal WpfControls.Expander ExpanderContentInfo3 = new WpfControls.Expander();
        internal IxriNo.Visuals.Resources.RtfTextBlockUserControl TextBoxInfo3 = new IxriNo.Visuals.Resources.RtfTextBlockUserControl();
        /// <summary>
        /// Its content is a stack with no ScrollViewer, unlike the General and Info tabs. The stack
        /// holds four reservation-summary rows, then GridWorkingDays and GridActualWorkingDays.
        /// </summary>
        internal WpfControls.TabItem TabItemWorkingDays = new WpfControls.TabItem();
        internal WpfControls.Label LabelReservationSummaryChargedAmount = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryChargedAmountValue = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryTotalAmount = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryTotalAmountValue = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryBookedAmount = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryBookedAmountValue = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryAvailableAmount = new WpfControls.Label();
        internal WpfControls.Label LabelReservationSummaryAvailableAmountValue = new WpfControls.Label();
        /// <summary>
        /// Appended to the available-amount summary row as its third element.
        /// </summary>
        internal IxriNo.Visuals.Buttons.ButtonCalendarSmall ButtonArticleProcessOverview = new IxriNo.Visuals.Buttons.ButtonCalendarSmall();
        /// <summary>
        /// Stacks LabelWorkingDays, DataGridWorkingDays and GridWorkingDaysSummary, in that order.
        /// </summary>
        internal WpfControls.Grid GridWorkingDays = new WpfControls.Grid();
        internal WpfControls.Label LabelWorkingDays = new WpfControls.Label();
        internal WpfControls.DataGrid DataGridWorkingDays = new WpfControls.DataGrid();
        /// <summary>
        /// Holds six rows: day count with the choose button, charged days, roll days, rental scale,
        /// day-factor type and factor.
        /// </summary>
        internal WpfControls.Grid GridWorkingDaysSummary = new WpfControls.Grid();
        internal WpfControls.Label LabelAmountDays = new WpfControls.Label();
        internal WpfControls.Label TextBoxAmountDays = new WpfControls.Label();
        internal CyraRex.Buttons.ButtonCalendarSmall ButtonChooseWorkingDays = new CyraRex.Buttons.ButtonCalendarSmall();
        internal WpfControls.Label LabelChargedDays = new WpfControls.Label();
        internal WpfControls.Label TextBoxChargedDays = new WpfControls.Label();
        internal WpfControls.Label LabelRollDays = new WpfControls.Label();
        internal WpfControls.Label TextBoxRollDays = new WpfControls.Label();
        internal WpfControls.Label LabelRentalScale = new WpfControls.Label();
        /// <summary>
        /// SelectionChanged goes to ComboBoxRentalScale_SelectionChanged. The day-factor combo box
        /// and TextBoxFactor below report to ComboBoxDayFactorType_SelectionChanged and
        /// TextBoxDayFactor_ValueChanged.
        /// </summary>
        internal WpfControls.ComboBox ComboBoxRentalScale = new WpfControls.ComboBox();
        internal WpfControls.Label LabelIgnoreDayFactor = new WpfControls.Label();
        internal WpfControls.ComboBox ComboBoxDayFactorType = new WpfControls.ComboBox();
        internal WpfControls.Label LabelFactor = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.NumericTextBox TextBoxFactor = new IxriNo.Visuals.Resources.NumericTextBox();
        /// <summary>
        /// Stacks the planned-runtime heading above a start row and an end row, each holding a
        /// DateTimePicker.
        /// </summary>
        internal WpfControls.Grid GridActualWorkingDays = new WpfControls.Grid();
        internal WpfControls.Label LabelPlannedRuntime = new WpfControls.Label();
        internal WpfControls.Label LabelPlannedRuntimeStart = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.DateTimePicker DatePickerPlannedRuntimeStart = new IxriNo.Visuals.Resources.DateTimePicker();
        internal WpfControls.Label LabelPlannedRuntimeEnd = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.DateTimePicker DatePickerPlannedRuntimeEnd = new IxriNo.Visuals.Resources.DateTimePicker();
        /// <summary>
        /// Its content is GridDisposalContent, which stacks five entries: validation label,
        /// disposal grid, selected-articles headline row, selected-articles grid and
        /// ButtonEditArticle.
        /// </summary>
        internal WpfControls.TabItem TabItemDisposal = new WpfControls.TabItem();
        internal WpfControls.Grid GridDisposalContent = new WpfControls.Grid();
        internal WpfControls.Label LabelValidation = new WpfControls.Label();
        internal WpfControls.DataGrid DataGridDisposal = new WpfControls.DataGrid();
        internal WpfControls.Label LabelHeadlineSelectedArticles = new WpfControls.Label();
        internal WpfControls.Label LabelSelectedArticlesAmount = new WpfControls.Label();
        internal WpfControls.Label LabelExternalArticlesAmount = new WpfControls.Label();
        /// <summary>
        /// MouseDoubleClick goes to DataGridSelectedArticles_MouseDoubleClick.
        /// </summary>
        internal WpfControls.DataGrid DataGridSelectedArticles = new WpfControls.DataGrid();
        internal CyraRex.Buttons.ButtonEditSmall ButtonEditArticle = new CyraRex.Buttons.ButtonEditSmall();
        /// <summary>
        /// Its content stacks DataGridSerials above a row of the new and delete buttons.
        /// </summary>
        internal WpfControls.TabItem TabItemSerials = new WpfControls.TabItem();
        internal WpfControls.DataGrid DataGridSerials = new WpfControls.DataGrid();
        internal CyraRex.Buttons.ButtonNewSmall ButtonNewSerial = new CyraRex.Buttons.ButtonNewSmall();
        internal CyraRex.Buttons.ButtonDeleteSmall ButtonDeleteSerial = new CyraRex.Buttons.ButtonDeleteSmall();
        internal WpfControls.TabItem TabItemDirectoryDocuments = new WpfControls.TabItem();
        internal IxriNo.Visuals.Resources.DirectoryDocumentsUserControl DirectoryDocumentsUserControl = new IxriNo.Visuals.Resources.DirectoryDocumentsUserControl();
        /// <summary>
        /// Stacks four entries: the single-image label and picker, then the article-image label and
        /// ImagesUserControl.
        /// </summary>
        internal WpfControls.TabItem TabItemImages = new WpfControls.TabItem();
        internal WpfControls.Label LabelImage = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.SingleImageUserControl ImagePicker = new IxriNo.Visuals.Resources.SingleImageUserControl();
        internal WpfControls.Label LabelArticleImage = new WpfControls.Label();
        internal IxriNo.Visuals.Resources.ImagesUserControl ImagesUserControl = new IxriNo.Visuals.Resources.ImagesUserControl();
        /// <summary>
        /// Its content stacks ButtonSelectConnectedPosition above ConnectedOrdersTabUserControl.
        /// The control's IsVisibleChanged handler runs when this tab is selected or left, because a
        /// TabControl shows only the selected tab's content.
        /// </summary>
        internal WpfControls.TabItem TabItemConnectedOrders = new WpfControls.TabItem();
        internal IxriNo.Visuals.Buttons.ButtonSelectSmall ButtonSelectConnectedPosition = new IxriNo.Visuals.Buttons.ButtonSelectSmall();
        internal IxriNo.Visuals.Resources.ConnectedOrdersTabUserControl ConnectedOrdersTabUserControl = new IxriNo.Visuals.Resources.ConnectedOrdersTabUserControl();
        internal WpfControls.TabItem TabItemStockMovement = new WpfControls.TabItem();
        /// <summary>
        /// Placed directly as the tab content. Its IsVisibleChanged goes to
        /// StockMovementUserControl_IsVisibleChanged and fires on entering or leaving the tab.
        /// </summary>
        internal CyraRex.Resources.StockMovementUserControl StockMovementUserControl = new CyraRex.Resources.StockMovementUserControl();
        /// <summary>
        /// Goes into the footer row with the save, cancel and apply buttons, in that order. The
        /// footer is right-aligned in the Auto-height second row of the root grid.
        /// </summary>
        internal WpfControls.ComboBox ComboBoxLanguage = new WpfControls.ComboBox();
        internal CyraRex.Buttons.ButtonSaveSmall SaveButton = new CyraRex.Buttons.ButtonSaveSmall();
        internal CyraRex.Buttons.ButtonCancelSmall CancelButton = new CyraRex.Buttons.ButtonCancelSmall();
        internal IxriNo.Visuals.Buttons.ButtonApplySmall ApplyButton = new IxriNo.Visuals.Buttons.ButtonApplySmall();
        /// <summary>
        /// Added last to the root grid with RowSpan 2, so it covers both the tab row and the footer
        /// row and renders above them. Its only child is LabelInfoNotice.
        /// </summary>
        internal WpfControls.Grid GridInfoNotice = new WpfControls.Grid();
        internal WpfControls.Label LabelInfoNotice = new WpfControls.Label();

        /// <summary>
        /// Builds the window layout and wires the control events.
        /// </summary>
        public void InitializeComponent()
        {
            SizeChanged += Window_SizeChanged;
            Loaded += Window_Loaded;
            Closed += Window_Closed;
            Closing += Window_Closing;
            SourceInitialized += Window_SourceInitialized;

            // General tab
            BorderSourceArticle.Child = CreateLayoutStack(
                CreateLayoutRow(NameLabel, NameTextBox),
                CreateLayoutRow(ManufacturerLabel, TextBoxManufacturer),
                CreateLayoutRow(ManufacturerNameLabel, TextBoxManufacturerName),
                CreateLayoutRow(ArticleNumberLabel, ArticleNumberTextBox),
                CreateLayoutRow(LabelComment, TextBoxComment),
                CreateLayoutRow(LabelComment2, TextBoxComment2));

            AvailableQuantityGrid.Children.Add(CreateLayoutRow(LabelAvailableQuantity, TextBoxAvailableQuantity, ButtonArticleProcessOverviewSelling));

            BorderUnit.Child = CreateLayoutStack(
                CreateLayoutRow(LabelUnit, ComboBoxUnit),
                CreateLayoutRow(LabelUseSecondaryUnit, CheckBoxUseSecondaryUnit),
                CreateLayoutRow(LabelSecondaryUnit, ComboBoxSecondaryUnit),
                CreateLayoutRow(LabelSecondaryUnitExchangeFactor, NumericTextBoxSecondaryUnitExchangeFactor),
                CreateLayoutRow(LabelAmount, NumericUpDownAmount),
                CreateLayoutRow(LabelReservedQuantity, NumericUpDownReservedQuantity),
                AvailableQuantityGrid,
                CreateLayoutRow(LabelBrokenQuantity, TextBoxBrokenQuantity),
                CreateLayoutRow(LabelBookedQuantity, TextBoxBookedQuantity),
                CreateLayoutRow(LabelComingQuantity, TextBoxComingQuantity),
                CreateLayoutRow(LabelOrderedQuantityForPosition, TextBoxOrderedQuantityForPosition),
                CreateLayoutRow(LabelMarkedForInvoiceAmount, NumericUpDownMarkedForInvoiceAmount, InfoMarkedForInvoiceAmount));

            TextBoxPacklistNetValue.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            TextBoxPurchasingPriceDayFactor.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            TextBoxPurchasingPriceNormalized.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            CheckBoxPurchaseQuantityEqualsSalesQuantity.Checked += CheckBoxPurchaseQuantityEqualsSalesQuantity_CheckedChanged;
            CheckBoxPurchaseQuantityEqualsSalesQuantity.Unchecked += CheckBoxPurchaseQuantityEqualsSalesQuantity_CheckedChanged;
            TextBoxTargetMargin.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            CheckBoxUseTargetMargin.Checked += UseTargetMargin_Checked;
            CheckBoxUseTargetMargin.Unchecked += UseTargetMargin_Unchecked;

            BorderPurchasing.Child = CreateLayoutStack(
                CreateLayoutRow(LabelPacklistNetValue, TextBoxPacklistNetValue, LabelPacklistNetValueUnit),
                CreateLayoutRow(LabelPurchasingPriceDayFactor, TextBoxPurchasingPriceDayFactor),
                CreateLayoutRow(LabelPurchasingPriceNormalized, TextBoxPurchasingPriceNormalized, LabelPurchasingPriceNormalizedUnit),
                CreateLayoutRow(LabelPurchasingPriceSyncToOrder, CheckBoxPurchasingPriceSyncToOrder),
                CreateLayoutRow(LabelPurchasingAmount, NumericUpDownPurchasingAmount),
                CreateLayoutRow(LabelPurchaseQuantityEqualsSalesQuantity, CheckBoxPurchaseQuantityEqualsSalesQuantity, InfoPurchaseQuantityEqualsSalesQuantity),
                CreateLayoutRow(LabelTargetMargin, TextBoxTargetMargin, LabelTargetMarginPercent),
                CreateLayoutRow(LabelUseTargetMargin, CheckBoxUseTargetMargin));

            CheckBoxCharge.OnCheckedChanged += RadioButtonCharge_Checked_1;
            CheckBoxHidePrices.OnCheckedChanged += CheckBoxHidePrices_Checked;
            CheckBoxHideOnPacklist.OnCheckedChanged += CheckBoxHideOnPacklist_Checked;
            CheckBoxIgnoreForDispo.OnCheckedChanged += CheckBoxIgnoreForDispo_OnCheckedChanged;
            CheckBoxIgnoreForDelivery.OnCheckedChanged += CheckBoxIgnoreForDelivery_OnCheckedChanged;
            CheckBoxOptionalPosition.OnCheckedChanged += CheckBoxOptionalPosition_Checked;

            BorderHideIgnore.Child = CreateLayoutRow(
                CheckBoxCharge,
                CheckBoxHidePrices,
                CheckBoxHideOnPacklist,
                CheckBoxIgnoreForDispo,
                CheckBoxIgnoreForDelivery,
                CheckBoxOptionalPosition);

            BorderCostCenter.Child = CreateLayoutStack(
                CreateLayoutRow(LabelCostCenter, ComboBoxCostCenter, ImageNewCostCenter),
                CreateLayoutRow(LabelCounterCostCenter, ComboBoxCounterCostCenter, ImageNewCounterCostCenter));

            ComboBoxBillingType.SelectionChanged += ComboBoxBillingType_SelectionChanged;
            ComboBoxCalculationBase.SelectionChanged += ComboBoxCalculationBase_SelectionChanged;
            ComboBoxPriceGroup.SelectionChanged += ComboBoxPriceGroup_SelectionChanged_1;
            TextBoxSinglePrice.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            TextBoxExchangePrice.ValueChanged += ValidateTextBoxExchangePriceDecimal_ValueChanged;
            TextBoxDailyFlatRate.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            TextBoxExchangeDailyFlatRate.ValueChanged += ValidateTextBoxExchangeDailyFlatRateDecimal_ValueChanged;
            TextBoxDiscount.ValueChanged += ValidateTextBoxDecimal_ValueChanged;
            TextBoxDiscount.KeyUp += TextBoxDiscount_KeyUp;
            ComboBoxAccount.SelectionChanged += ComboBoxAccount_SelectionChanged;
            ComboBoxTax.SelectionChanged += ComboBoxTax_SelectionChanged_1;

            GridCalculationBase.Children.Add(CreateLayoutRow(LabelCalculationBase, ComboBoxCalculationBase, NumericUpDownDynamicAmount, LabelCalculationBaseUnit));
            GridExchangePrice.Children.Add(CreateLayoutRow(LabelExchangePrice, TextBoxExchangePrice, LabelExchangePriceUnit));
            AddLayoutChildren(PanelSinglePrice,
                GridCalculationBase,
                CreateLayoutRow(LabelPriceGroup, ComboBoxPriceGroup),
                CreateLayoutRow(LabelSinglePrice, TextBoxSinglePrice, LabelSinglePriceUnit, LabelArticlePrice),
                GridExchangePrice,
                CreateLayoutRow(LabelSubtotalPrice, TextBoxSubtotalPrice, LabelSubtotalPriceUnit));

            GridExchangeDailyFlatRate.Children.Add(CreateLayoutRow(LabelExchangeDailyFlatRate, TextBoxExchangeDailyFlatRate, LabelExchangeDailyFlatRateUnit));
            AddLayoutChildren(PanelDailyFlatRate,
                CreateLayoutRow(LabelDailyFlatRate, TextBoxDailyFlatRate, LabelDailyFlatRateUnit),
                GridExchangeDailyFlatRate);

            GridFreezeExchangeFactor.Children.Add(CreateLayoutRow(LabelFreezeExchangeFactor, CheckBoxFreezeExchangeFactor));
            GridUseCentralizedOrderPosition.Children.Add(CreateLayoutRow(LabelUseCentralizedOrderPosition, CheckBoxUseCentralizedOrderPosition));
            GridIsCentralizedOrderPosition.Children.Add(CreateLayoutRow(LabelIsCentralizedOrderPosition, CheckBoxIsCentralizedOrderPosition));

            AddLayoutChildren(GridPrices,
                CreateLayoutRow(LabelBillingType, ComboBoxBillingType),
                CreateLayoutRow(LabelNetGross, ComboBoxNetGross),
                PanelSinglePrice,
                PanelDailyFlatRate,
                CreateLayoutRow(LabelDiscount, TextBoxDiscount, LabelDiscountUnit),
                CreateLayoutRow(LabelSkonto, CheckBoxSkonto),
                GridFreezeExchangeFactor,
                CreateLayoutRow(LabelIsDirectDelivery, CheckBoxIsDirectDelivery),
                CreateLayoutRow(LabelUseTransportInsurance, CheckBoxUseTransportInsurance),
                CreateLayoutRow(LabelIsSecondHand, CheckBoxIsSecondHand),
                GridUseCentralizedOrderPosition,
                GridIsCentralizedOrderPosition,
                CreateLayoutRow(LabelIsGeneralKickbackable, CheckBoxIsGeneralKickbackable),
                CreateLayoutRow(LabelSubtotalDiscountedPrice, TextBoxSubtotalDiscountedPrice, LabelSubtotalDiscountedPriceUnit),
                CreateLayoutRow(LabelAccount, ComboBoxAccount, ImageNewAccount),
                CreateLayoutRow(LabelTax, ComboBoxTax, ImageNewTax),
                CreateLayoutRow(LabelTaxValuePrice, TextBoxTaxValuePrice, LabelTaxValuePriceUnit));
            BorderPrices.Child = GridPrices;

            BorderTotal.Child = CreateLayoutStack(
                CreateLayoutRow(LabelTotalPriceNet, TextBoxTotalPriceNet, LabelTotalPriceUnitNet),
                CreateLayoutRow(LabelTotalPrice, TextBoxTotalPrice, LabelTotalPriceUnit));

            ImageCustomerArticlePriceHistory.Click += ImageCustomerArticlePriceHistory_Click;

            MainGridLeft.Children.Add(new WpfControls.ScrollViewer
            {
                VerticalScrollBarVisibility = WpfControls.ScrollBarVisibility.Auto,
                Content = CreateLayoutStack(
                    CreateLayoutRow(LabelSourceArticle, TextBoxSourceArticle, ImageChooseSourceArticle, ImageEditArticle, ImageCustomerArticlePriceHistory),
                    BorderSourceArticle,
                    BorderUnit,
                    BorderPurchasing,
                    BorderHideIgnore,
                    BorderCostCenter,
                    BorderPrices,
                    BorderTotal)
            });
            TabItemGeneral.Content = MainGridLeft;

            // Info tab
            DatePickerDeliveryDate.SelectedDateChanged += DatePickerDeliveryDate_SelectedDateChanged;
            ExpanderContentInfo1.Collapsed += ExpanderContent_Collapsed;
            ExpanderContentInfo1.Expanded += ExpanderContent_Expanded;
            ExpanderContentInfo2.Collapsed += ExpanderContent_Collapsed;
            ExpanderContentInfo2.Expanded += ExpanderContent_Expanded;
            ExpanderContentInfo3.Collapsed += ExpanderContent_Collapsed;
            ExpanderContentInfo3.Expanded += ExpanderContent_Expanded;

            ExpanderContentInfo1.Content = TextBoxInfo;
            ExpanderContentInfo2.Content = TextBoxInfo2;
            ExpanderContentInfo3.Content = TextBoxInfo3;

            BorderIsRoom.Child = CreateLayoutRow(LabelIsRoom, CheckBoxIsRoom);
            BorderInfoTaric.Child = CreateLayoutStack(
                CreateLayoutRow(LabelTaric, TextBoxTaric),
                CreateLayoutRow(LabelCountryOfOrigin, ComboBoxCountryOfOrigin));

            GridInfo.Children.Add(new WpfControls.ScrollViewer
            {
                VerticalScrollBarVisibility = WpfControls.ScrollBarVisibility.Auto,
                Content = CreateLayoutStack(
                    CreateLayoutRow(PerformancePeriodLabel, PerformancePeriodTextBox, ButtonGetPerformancePeriod),
                    CreateLayoutRow(ProjectNumberLabel, ProjectNumberTextBox),
                    CreateLayoutRow(LabelDeliveryDate, DatePickerDeliveryDate, LabelInheritedDeliveryDate),
                    CreateLayoutRow(PlannedInstallationDateLabel, DatePickerPlannedInstallationDate, SuggestedPlannedInstallationDateLabel),
                    BorderIsRoom,
                    CreateLayoutRow(LabelActivity, TextBoxActivity),
                    BorderInfoTaric,
                    ExpanderContentInfo1,
                    ExpanderContentInfo2,
                    ExpanderContentInfo3)
            });
            TabItemInfo.Content = GridInfo;

            // Working days tab
            ComboBoxRentalScale.SelectionChanged += ComboBoxRentalScale_SelectionChanged;
            ComboBoxDayFactorType.SelectionChanged += ComboBoxDayFactorType_SelectionChanged;
            TextBoxFactor.ValueChanged += TextBoxDayFactor_ValueChanged;

            GridWorkingDaysSummary.Children.Add(CreateLayoutStack(
                CreateLayoutRow(LabelAmountDays, TextBoxAmountDays, ButtonChooseWorkingDays),
                CreateLayoutRow(LabelChargedDays, TextBoxChargedDays),
                CreateLayoutRow(LabelRollDays, TextBoxRollDays),
                CreateLayoutRow(LabelRentalScale, ComboBoxRentalScale),
                CreateLayoutRow(LabelIgnoreDayFactor, ComboBoxDayFactorType),
                CreateLayoutRow(LabelFactor, TextBoxFactor)));

            GridWorkingDays.Children.Add(CreateLayoutStack(
                LabelWorkingDays,
                DataGridWorkingDays,
                GridWorkingDaysSummary));

            GridActualWorkingDays.Children.Add(CreateLayoutStack(
                LabelPlannedRuntime,
                CreateLayoutRow(LabelPlannedRuntimeStart, DatePickerPlannedRuntimeStart),
                CreateLayoutRow(LabelPlannedRuntimeEnd, DatePickerPlannedRuntimeEnd)));

            TabItemWorkingDays.Content = CreateLayoutStack(
                CreateLayoutRow(LabelReservationSummaryChargedAmount, LabelReservationSummaryChargedAmountValue),
                CreateLayoutRow(LabelReservationSummaryTotalAmount, LabelReservationSummaryTotalAmountValue),
                CreateLayoutRow(LabelReservationSummaryBookedAmount, LabelReservationSummaryBookedAmountValue),
                CreateLayoutRow(LabelReservationSummaryAvailableAmount, LabelReservationSummaryAvailableAmountValue, ButtonArticleProcessOverview),
                GridWorkingDays,
                GridActualWorkingDays);

            // Disposal tab
            DataGridSelectedArticles.MouseDoubleClick += DataGridSelectedArticles_MouseDoubleClick;

            GridDisposalContent.Children.Add(CreateLayoutStack(
                LabelValidation,
                DataGridDisposal,
                CreateLayoutRow(LabelHeadlineSelectedArticles, LabelSelectedArticlesAmount, LabelExternalArticlesAmount),
                DataGridSelectedArticles,
                ButtonEditArticle));
            TabItemDisposal.Content = GridDisposalContent;

            // Serials tab
            TabItemSerials.Content = CreateLayoutStack(
                DataGridSerials,
                CreateLayoutRow(ButtonNewSerial, ButtonDeleteSerial));

            // Documents tab
            TabItemDirectoryDocuments.Content = DirectoryDocumentsUserControl;

            // Images tab
            TabItemImages.Content = CreateLayoutStack(
                LabelImage,
                ImagePicker,
                LabelArticleImage,
                ImagesUserControl);

            // Connected orders tab
            ConnectedOrdersTabUserControl.IsVisibleChanged += ConnectedOrdersTabUserControl_IsVisibleChanged;
            TabItemConnectedOrders.Content = CreateLayoutStack(
                ButtonSelectConnectedPosition,
                ConnectedOrdersTabUserControl);

            // Stock movement tab
            StockMovementUserControl.IsVisibleChanged += StockMovementUserControl_IsVisibleChanged;
            TabItemStockMovement.Content = StockMovementUserControl;

            TabControl.SelectionChanged += TabControl_SelectionChanged_1;
            TabControl.Items.Add(TabItemGeneral);
            TabControl.Items.Add(TabItemInfo);
            TabControl.Items.Add(TabItemWorkingDays);
            TabControl.Items.Add(TabItemDisposal);
            TabControl.Items.Add(TabItemSerials);
            TabControl.Items.Add(TabItemDirectoryDocuments);
            TabControl.Items.Add(TabItemImages);
            TabControl.Items.Add(TabItemConnectedOrders);
            TabControl.Items.Add(TabItemStockMovement);

            // Footer and notice overlay
            var footer = CreateLayoutRow(ComboBoxLanguage, SaveButton, CancelButton, ApplyButton);
            footer.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;

            GridInfoNotice.Children.Add(LabelInfoNotice);

            var rootGrid = new WpfControls.Grid();
            rootGrid.RowDefinitions.Add(new WpfControls.RowDefinition { Height = new System.Windows.GridLength(1, System.Windows.GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new WpfControls.RowDefinition { Height = System.Windows.GridLength.Auto });

            WpfControls.Grid.SetRow(TabControl, 0);
            WpfControls.Grid.SetRow(footer, 1);
            WpfControls.Grid.SetRowSpan(GridInfoNotice, 2);

            rootGrid.Children.Add(TabControl);
            rootGrid.Children.Add(footer);
            rootGrid.Children.Add(GridInfoNotice);

            Content = rootGrid;
        }

        /// <summary>
        /// Returns a horizontal StackPanel with the elements left to right in argument order. Each
        /// element keeps its own desired width. With no arguments, the result is an empty panel.
        /// </summary>
        private static WpfControls.StackPanel CreateLayoutRow(params System.Windows.UIElement[] elements)
        {
            // Orientation is set explicitly because a new StackPanel stacks vertically by default.
            var row = new WpfControls.StackPanel { Orientation = WpfControls.Orientation.Horizontal };
            // Placement, and the one-parent rule, are handled by AddLayoutChildren.
            AddLayoutChildren(row, elements);
            return row;
        }

        /// <summary>
        /// Same as CreateLayoutRow, but it stacks the elements top to bottom. Rows built by
        /// CreateLayoutRow are nested inside it to form each section.
        /// </summary>
        private static WpfControls.StackPanel CreateLayoutStack(params System.Windows.UIElement[] elements)
        {
            var stack = new WpfControls.StackPanel { Orientation = WpfControls.Orientation.Vertical };
            AddLayoutChildren(stack, elements);
            return stack;
        }

        /// <summary>
        /// Appends the elements in array order to any Panel's Children. The order is the display
        /// order, and in a Grid it also sets which child draws on top. An element that already has
        /// a parent makes WPF throw InvalidOperationException.
        /// </summary>
        private static void AddLayoutChildren(WpfControls.Panel panel, params System.Windows.UIElement[] elements)
        {
            foreach (var element in elements)
            {
                // Add appends to the end, so calling this again on a filled panel places the new
                // elements after the existing ones.
                panel.Children.Add(element);
            }
        }
    }
}
