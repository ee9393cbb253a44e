/*
 * Applies field restrictions to this position window's controls in one pass. Each control goes to
 * RestrictionController.EnableRestrictionChecks with an owner type and a key. Data fields use
 * OwnerType.Position with a RestrictedInterfaceFields value, and the tab items use
 * OwnerType.PositionHandler with a string. Controls inside a framed section are registered within
 * a list literal, whose InterfaceRestriction results go straight to
 * CheckBorderContentRestrictions, and the returned Visibility is written to that section's border.
 * Every other registration drops its result. The method uses the named XAML controls and assigns
 * the borders' Visibility, so it can only run after InitializeComponent has created those
 * elements.
 */
using AvalonDock.Layout;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Models;
using CyraRex.Models;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using static IxriNo.Visuals.Model.DWObject;
using FormCollection = System.Windows.Forms.FormCollection;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaktionslogik für ProcessArticlePositionHandler.xaml
    /// </summary>
    public partial class ProcessArticlePositionHandler : Window, INotificationWindow, IResizableWindow
    {
        #region Restriction Checks

        /// <summary>
        /// Registers every restrictable control in this window with RestrictionController for the
        /// position owner type. Each group border gets its visibility from the combined result of
        /// its children, so a section whose content is all restricted does not show up as an empty
        /// frame. The section borders are set once here. This method alone does not recompute them
        /// if restrictions change later.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Label and input are registered in pairs under the same field, so a restricted field
            // hides its caption together with its value.
            RestrictionController.EnableRestrictionChecks(NameLabel, OwnerType.Position, RestrictedInterfaceFields.Name);
            // The Name, Manufacturer and ManufacturerName calls at the top are not inside any
            // border list. Their InterfaceRestriction results are dropped, so these three fields
            // never decide whether a surrounding frame collapses.
            RestrictionController.EnableRestrictionChecks(NameTextBox, OwnerType.Position, RestrictedInterfaceFields.Name);
            // Manufacturer and ManufacturerName are two separate fields. The manufacturer
            // reference and the manufacturer's name can therefore be restricted independently, and
            // one may stay on screen while the other is hidden.
            RestrictionController.EnableRestrictionChecks(ManufacturerLabel, OwnerType.Position, RestrictedInterfaceFields.Manufacturer);
            // TextBoxManufacturer keeps the Manufacturer key of its label. If only one of the two
            // keys were changed, a restriction would hide the caption and leave the value, or the
            // reverse.
            RestrictionController.EnableRestrictionChecks(TextBoxManufacturer, OwnerType.Position, RestrictedInterfaceFields.Manufacturer);
            // The name caption is registered under ManufacturerName, not Manufacturer, so it pairs
            // with TextBoxManufacturerName and not with the reference box above it.
            RestrictionController.EnableRestrictionChecks(ManufacturerNameLabel, OwnerType.Position, RestrictedInterfaceFields.ManufacturerName);
            RestrictionController.EnableRestrictionChecks(TextBoxManufacturerName, OwnerType.Position, RestrictedInterfaceFields.ManufacturerName);

            // The unit border's visibility comes from CheckBorderContentRestrictions over every
            // result in this list, so the border is hidden only when all of its content is
            // restricted. Any control added inside BorderUnit must also be added to this list. If
            // it is registered further down instead, it stays visible while the border around it
            // collapses.
            BorderUnit.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelUnit, OwnerType.Position,
                    RestrictedInterfaceFields.Unit),
                RestrictionController.EnableRestrictionChecks(ComboBoxUnit, OwnerType.Position,
                    RestrictedInterfaceFields.Unit),
                RestrictionController.EnableRestrictionChecks(LabelUseSecondaryUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SecondaryUnit),
                RestrictionController.EnableRestrictionChecks(CheckBoxUseSecondaryUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SecondaryUnit),
                RestrictionController.EnableRestrictionChecks(LabelSecondaryUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SecondaryUnit),
                RestrictionController.EnableRestrictionChecks(ComboBoxSecondaryUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SecondaryUnit),
                RestrictionController.EnableRestrictionChecks(LabelSecondaryUnitExchangeFactor, OwnerType.Position,
                    RestrictedInterfaceFields.SecondaryUnit),
                RestrictionController.EnableRestrictionChecks(NumericTextBoxSecondaryUnitExchangeFactor,
                    OwnerType.Position, RestrictedInterfaceFields.SecondaryUnit),
                RestrictionController.EnableRestrictionChecks(LabelAmount, OwnerType.Position,
                    RestrictedInterfaceFields.Amount),
                RestrictionController.EnableRestrictionChecks(NumericUpDownAmount, OwnerType.Position,
                    RestrictedInterfaceFields.Amount),
                RestrictionController.EnableRestrictionChecks(LabelReservedQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.DisposedQuantity),
                RestrictionController.EnableRestrictionChecks(NumericUpDownReservedQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.DisposedQuantity),
                RestrictionController.EnableRestrictionChecks(LabelAvailableQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.AvailableQuantity),
                RestrictionController.EnableRestrictionChecks(TextBoxAvailableQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.AvailableQuantity),
                RestrictionController.EnableRestrictionChecks(ButtonArticleProcessOverviewSelling, OwnerType.Position,
                    RestrictedInterfaceFields.AvailableQuantity),
                RestrictionController.EnableRestrictionChecks(LabelBrokenQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.BrokenQuantity),
                RestrictionController.EnableRestrictionChecks(TextBoxBrokenQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.BrokenQuantity),
                RestrictionController.EnableRestrictionChecks(LabelBookedQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.BookedQuantity),
                RestrictionController.EnableRestrictionChecks(TextBoxBookedQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.BookedQuantity),
                RestrictionController.EnableRestrictionChecks(LabelComingQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.ComingQuantity),
                RestrictionController.EnableRestrictionChecks(TextBoxComingQuantity, OwnerType.Position,
                    RestrictedInterfaceFields.ComingQuantity),
                RestrictionController.EnableRestrictionChecks(LabelOrderedQuantityForPosition, OwnerType.Position,
                    RestrictedInterfaceFields.OrderedQuantityForPosition),
                RestrictionController.EnableRestrictionChecks(TextBoxOrderedQuantityForPosition, OwnerType.Position,
                    RestrictedInterfaceFields.OrderedQuantityForPosition)
            });

            // The purchasing border is decided from this list alone.
            // LabelPurchasingPriceNormalizedUnit and the purchasing day factor controls are
            // registered further down, outside the list, so they do not count towards hiding
            // BorderPurchasing. If they sit inside that border, restricting all listed fields
            // hides them along with it.
            BorderPurchasing.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelPacklistNetValue, OwnerType.Position,
                    RestrictedInterfaceFields.PacklistNetValue),
                RestrictionController.EnableRestrictionChecks(TextBoxPacklistNetValue, OwnerType.Position,
                    RestrictedInterfaceFields.PacklistNetValue),
                RestrictionController.EnableRestrictionChecks(LabelPacklistNetValueUnit, OwnerType.Position,
                    RestrictedInterfaceFields.PacklistNetValue),
                RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceNormalized, OwnerType.Position,
                    RestrictedInterfaceFields.PurchasingPriceNormalized),
                RestrictionController.EnableRestrictionChecks(TextBoxPurchasingPriceNormalized, OwnerType.Position,
                    RestrictedInterfaceFields.PurchasingPriceNormalized),
                RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceSyncToOrder, OwnerType.Position,
                    RestrictedInterfaceFields.PurchasingPriceSyncToOrder),
                RestrictionController.EnableRestrictionChecks(CheckBoxPurchasingPriceSyncToOrder, OwnerType.Position,
                    RestrictedInterfaceFields.PurchasingPriceSyncToOrder),
                RestrictionController.EnableRestrictionChecks(LabelPurchasingAmount, OwnerType.Position,
                    RestrictedInterfaceFields.PurchasingAmount),
                RestrictionController.EnableRestrictionChecks(NumericUpDownPurchasingAmount, OwnerType.Position,
                    RestrictedInterfaceFields.PurchasingAmount),
                RestrictionController.EnableRestrictionChecks(LabelPurchaseQuantityEqualsSalesQuantity,
                    OwnerType.Position, RestrictedInterfaceFields.PurchaseQuantityEqualsSalesQuantity),
                RestrictionController.EnableRestrictionChecks(CheckBoxPurchaseQuantityEqualsSalesQuantity,
                    OwnerType.Position, RestrictedInterfaceFields.PurchaseQuantityEqualsSalesQuantity),
                RestrictionController.EnableRestrictionChecks(InfoPurchaseQuantityEqualsSalesQuantity,
                    OwnerType.Position, RestrictedInterfaceFields.PurchaseQuantityEqualsSalesQuantity),
                RestrictionController.EnableRestrictionChecks(LabelTargetMargin, OwnerType.Position,
                    RestrictedInterfaceFields.TargetMargin),
                RestrictionController.EnableRestrictionChecks(TextBoxTargetMargin, OwnerType.Position,
                    RestrictedInterfaceFields.TargetMargin),
                RestrictionController.EnableRestrictionChecks(LabelTargetMarginPercent, OwnerType.Position,
                    RestrictedInterfaceFields.TargetMargin),
                RestrictionController.EnableRestrictionChecks(CheckBoxUseTargetMargin, OwnerType.Position,
                    RestrictedInterfaceFields.TargetMargin),
                RestrictionController.EnableRestrictionChecks(LabelUseTargetMargin, OwnerType.Position,
                    RestrictedInterfaceFields.TargetMargin)
            });

            // These checkboxes have no separate labels, so each one stands for its own field. The
            // border disappears only when all six flags are restricted for positions.
            BorderHideIgnore.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(CheckBoxCharge, OwnerType.Position,
                    RestrictedInterfaceFields.IsCharged),
                RestrictionController.EnableRestrictionChecks(CheckBoxHidePrices, OwnerType.Position,
                    RestrictedInterfaceFields.HidePrices),
                RestrictionController.EnableRestrictionChecks(CheckBoxHideOnPacklist, OwnerType.Position,
                    RestrictedInterfaceFields.HideOnPacklist),
                RestrictionController.EnableRestrictionChecks(CheckBoxIgnoreForDispo, OwnerType.Position,
                    RestrictedInterfaceFields.IgnoreForDispo),
                RestrictionController.EnableRestrictionChecks(CheckBoxIgnoreForDelivery, OwnerType.Position,
                    RestrictedInterfaceFields.IgnoreForDelivery),
                RestrictionController.EnableRestrictionChecks(CheckBoxOptionalPosition, OwnerType.Position,
                    RestrictedInterfaceFields.OptionalPosition),
            });

            // Each "new" image follows the field of the combo box next to it, so a user who cannot
            // see a cost centre also cannot start creating one.
            BorderCostCenter.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelCostCenter, OwnerType.Position,
                    RestrictedInterfaceFields.CostCenter),
                RestrictionController.EnableRestrictionChecks(ComboBoxCostCenter, OwnerType.Position,
                    RestrictedInterfaceFields.CostCenter),
                RestrictionController.EnableRestrictionChecks(ImageNewCostCenter, OwnerType.Position,
                    RestrictedInterfaceFields.CostCenter),
                RestrictionController.EnableRestrictionChecks(LabelCounterCostCenter, OwnerType.Position,
                    RestrictedInterfaceFields.CounterCostCenter),
                RestrictionController.EnableRestrictionChecks(ComboBoxCounterCostCenter, OwnerType.Position,
                    RestrictedInterfaceFields.CounterCostCenter),
                RestrictionController.EnableRestrictionChecks(ImageNewCounterCostCenter, OwnerType.Position,
                    RestrictedInterfaceFields.CounterCostCenter)
            });
            // Exchange prices are tied to SinglePrice rather than to a field of their own, so one
            // restriction covers both the local price and the exchange price. Daily flat rate and
            // its exchange variant work the same way, through DailyFlatRate. Moving a control to a
            // different field changes both its own visibility and whether this border can still
            // collapse.
            BorderPrices.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelBillingType, OwnerType.Position,
                    RestrictedInterfaceFields.BillingType),
                RestrictionController.EnableRestrictionChecks(ComboBoxBillingType, OwnerType.Position,
                    RestrictedInterfaceFields.BillingType),
                RestrictionController.EnableRestrictionChecks(LabelNetGross, OwnerType.Position,
                    RestrictedInterfaceFields.PricePresentation),
                RestrictionController.EnableRestrictionChecks(ComboBoxNetGross, OwnerType.Position,
                    RestrictedInterfaceFields.PricePresentation),
                RestrictionController.EnableRestrictionChecks(LabelCalculationBase, OwnerType.Position,
                    RestrictedInterfaceFields.CalculationBase),
                RestrictionController.EnableRestrictionChecks(ComboBoxCalculationBase, OwnerType.Position,
                    RestrictedInterfaceFields.CalculationBase),
                RestrictionController.EnableRestrictionChecks(LabelCalculationBaseUnit, OwnerType.Position,
                    RestrictedInterfaceFields.CalculationBase),
                RestrictionController.EnableRestrictionChecks(LabelPriceGroup, OwnerType.Position,
                    RestrictedInterfaceFields.PriceGroup),
                RestrictionController.EnableRestrictionChecks(ComboBoxPriceGroup, OwnerType.Position,
                    RestrictedInterfaceFields.PriceGroup),
                RestrictionController.EnableRestrictionChecks(LabelSinglePrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(TextBoxSinglePrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(LabelSinglePriceUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(LabelArticlePrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(LabelExchangePrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(TextBoxExchangePrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(LabelExchangePriceUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePrice),
                RestrictionController.EnableRestrictionChecks(LabelSubtotalPrice, OwnerType.Position,
                    RestrictedInterfaceFields.SubTotal),
                RestrictionController.EnableRestrictionChecks(LabelSubtotalPriceUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SubTotal),
                RestrictionController.EnableRestrictionChecks(TextBoxSubtotalPrice, OwnerType.Position,
                    RestrictedInterfaceFields.SubTotal),
                RestrictionController.EnableRestrictionChecks(LabelDailyFlatRate, OwnerType.Position,
                    RestrictedInterfaceFields.DailyFlatRate),
                RestrictionController.EnableRestrictionChecks(TextBoxDailyFlatRate, OwnerType.Position,
                    RestrictedInterfaceFields.DailyFlatRate),
                RestrictionController.EnableRestrictionChecks(LabelDailyFlatRateUnit, OwnerType.Position,
                    RestrictedInterfaceFields.DailyFlatRate),
                RestrictionController.EnableRestrictionChecks(LabelExchangeDailyFlatRate, OwnerType.Position,
                    RestrictedInterfaceFields.DailyFlatRate),
                RestrictionController.EnableRestrictionChecks(TextBoxExchangeDailyFlatRate, OwnerType.Position,
                    RestrictedInterfaceFields.DailyFlatRate),
                RestrictionController.EnableRestrictionChecks(LabelExchangeDailyFlatRateUnit, OwnerType.Position,
                    RestrictedInterfaceFields.DailyFlatRate),
                RestrictionController.EnableRestrictionChecks(LabelDiscount, OwnerType.Position,
                    RestrictedInterfaceFields.Discount),
                RestrictionController.EnableRestrictionChecks(TextBoxDiscount, OwnerType.Position,
                    RestrictedInterfaceFields.Discount),
                RestrictionController.EnableRestrictionChecks(LabelDiscountUnit, OwnerType.Position,
                    RestrictedInterfaceFields.Discount),
                RestrictionController.EnableRestrictionChecks(LabelSkonto, OwnerType.Position,
                    RestrictedInterfaceFields.Skonto),
                RestrictionController.EnableRestrictionChecks(CheckBoxSkonto, OwnerType.Position,
                    RestrictedInterfaceFields.Skonto),
                RestrictionController.EnableRestrictionChecks(CheckBoxFreezeExchangeFactor, OwnerType.Position,
                    RestrictedInterfaceFields.FreezeExchangeFactor),
                RestrictionController.EnableRestrictionChecks(LabelFreezeExchangeFactor, OwnerType.Position,
                    RestrictedInterfaceFields.FreezeExchangeFactor),
                RestrictionController.EnableRestrictionChecks(LabelIsDirectDelivery, OwnerType.Position,
                    RestrictedInterfaceFields.IsDirectDelivery),
                RestrictionController.EnableRestrictionChecks(CheckBoxIsDirectDelivery, OwnerType.Position,
                    RestrictedInterfaceFields.IsDirectDelivery),
                RestrictionController.EnableRestrictionChecks(LabelUseTransportInsurance, OwnerType.Position,
                    RestrictedInterfaceFields.UseTransportInsurance),
                RestrictionController.EnableRestrictionChecks(CheckBoxUseTransportInsurance, OwnerType.Position,
                    RestrictedInterfaceFields.UseTransportInsurance),
                RestrictionController.EnableRestrictionChecks(LabelIsSecondHand, OwnerType.Position,
                    RestrictedInterfaceFields.IsSecondHand),
                RestrictionController.EnableRestrictionChecks(CheckBoxIsSecondHand, OwnerType.Position,
                    RestrictedInterfaceFields.IsSecondHand),
                RestrictionController.EnableRestrictionChecks(GridUseCentralizedOrderPosition, OwnerType.Position,
                    RestrictedInterfaceFields.CentralizedOrderPosition),
                RestrictionController.EnableRestrictionChecks(GridIsCentralizedOrderPosition, OwnerType.Position,
                    RestrictedInterfaceFields.CentralizedOrderPosition),
                RestrictionController.EnableRestrictionChecks(LabelIsGeneralKickbackable, OwnerType.Position,
                    RestrictedInterfaceFields.IsGeneralKickbackable),
                RestrictionController.EnableRestrictionChecks(CheckBoxIsGeneralKickbackable, OwnerType.Position,
                    RestrictedInterfaceFields.IsGeneralKickbackable),
                RestrictionController.EnableRestrictionChecks(LabelSubtotalDiscountedPrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePriceDiscounted),
                RestrictionController.EnableRestrictionChecks(LabelSubtotalDiscountedPriceUnit, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePriceDiscounted),
                RestrictionController.EnableRestrictionChecks(TextBoxSubtotalDiscountedPrice, OwnerType.Position,
                    RestrictedInterfaceFields.SinglePriceDiscounted),
                RestrictionController.EnableRestrictionChecks(LabelAccount, OwnerType.Position,
                    RestrictedInterfaceFields.Account),
                RestrictionController.EnableRestrictionChecks(ComboBoxAccount, OwnerType.Position,
                    RestrictedInterfaceFields.Account),
                RestrictionController.EnableRestrictionChecks(ImageNewAccount, OwnerType.Position,
                    RestrictedInterfaceFields.Account),
                RestrictionController.EnableRestrictionChecks(LabelTax, OwnerType.Position,
                    RestrictedInterfaceFields.Tax),
                RestrictionController.EnableRestrictionChecks(ComboBoxTax, OwnerType.Position,
                    RestrictedInterfaceFields.Tax),
                RestrictionController.EnableRestrictionChecks(ImageNewTax, OwnerType.Position,
                    RestrictedInterfaceFields.Tax),
                RestrictionController.EnableRestrictionChecks(LabelTaxValuePrice, OwnerType.Position,
                    RestrictedInterfaceFields.TaxValue),
                RestrictionController.EnableRestrictionChecks(LabelTaxValuePriceUnit, OwnerType.Position,
                    RestrictedInterfaceFields.TaxValue),
                RestrictionController.EnableRestrictionChecks(TextBoxTaxValuePrice, OwnerType.Position,
                    RestrictedInterfaceFields.TaxValue),
            });
            // Net and gross totals are separate fields, so the border stays visible while either
            // one is allowed.
            BorderTotal.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelTotalPriceNet, OwnerType.Position,
                    RestrictedInterfaceFields.TotalNet),
                RestrictionController.EnableRestrictionChecks(LabelTotalPriceUnitNet, OwnerType.Position,
                    RestrictedInterfaceFields.TotalNet),
                RestrictionController.EnableRestrictionChecks(TextBoxTotalPriceNet, OwnerType.Position,
                    RestrictedInterfaceFields.TotalNet),
                RestrictionController.EnableRestrictionChecks(LabelTotalPrice, OwnerType.Position,
                    RestrictedInterfaceFields.Total),
                RestrictionController.EnableRestrictionChecks(LabelTotalPriceUnit, OwnerType.Position,
                    RestrictedInterfaceFields.Total),
                RestrictionController.EnableRestrictionChecks(TextBoxTotalPrice, OwnerType.Position,
                    RestrictedInterfaceFields.Total)
            });
            // The activity label and text box use the IsRoom field instead of a field of their
            // own, so they appear and disappear together with the room checkbox.
            BorderIsRoom.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelIsRoom,
                    OwnerType.Position, RestrictedInterfaceFields.IsRoom),
                RestrictionController.EnableRestrictionChecks(CheckBoxIsRoom,
                    OwnerType.Position, RestrictedInterfaceFields.IsRoom),
                RestrictionController.EnableRestrictionChecks(LabelActivity,
                    OwnerType.Position, RestrictedInterfaceFields.IsRoom),
                RestrictionController.EnableRestrictionChecks(TextBoxActivity,
                    OwnerType.Position, RestrictedInterfaceFields.IsRoom)
            });

            // Taric and country of origin share this border. It is hidden only when both fields
            // are restricted.
            BorderInfoTaric.Visibility = CheckBorderContentRestrictions(new List<InterfaceRestriction>
            {
                RestrictionController.EnableRestrictionChecks(LabelTaric, OwnerType.Position, RestrictedInterfaceFields.Taric),
                RestrictionController.EnableRestrictionChecks(TextBoxTaric, OwnerType.Position, RestrictedInterfaceFields.Taric),
                RestrictionController.EnableRestrictionChecks(LabelCountryOfOrigin, OwnerType.Position, RestrictedInterfaceFields.CountryOfOrigin),
                RestrictionController.EnableRestrictionChecks(ComboBoxCountryOfOrigin, OwnerType.Position, RestrictedInterfaceFields.CountryOfOrigin),
            });


            // Controls from here on are registered one by one and their results are discarded.
            // They affect only themselves and never the visibility of any surrounding border.
            RestrictionController.EnableRestrictionChecks(ArticleNumberLabel, OwnerType.Position,
                RestrictedInterfaceFields.ArticleNumber);
            // ArticleNumber is a different key from Article, which governs the source article
            // controls further down. Restricting one leaves the other untouched, so a user can see
            // the article number while the source article controls are hidden, or the reverse.
            RestrictionController.EnableRestrictionChecks(ArticleNumberTextBox, OwnerType.Position,
                RestrictedInterfaceFields.ArticleNumber);
            // Comment and Comment2 each keep their own key. The label and text box of each comment
            // must carry the same key; registering LabelComment under Comment2 would tie the first
            // caption to the second comment's restriction.
            RestrictionController.EnableRestrictionChecks(LabelComment, OwnerType.Position, RestrictedInterfaceFields.Comment);
            // TextBoxComment is not in a border list, so no border visibility is computed from
            // either comment field here, even when both are restricted.
            RestrictionController.EnableRestrictionChecks(TextBoxComment, OwnerType.Position, RestrictedInterfaceFields.Comment);
            // The second comment pair is registered under Comment2, so it can be restricted
            // without affecting the first comment.
            RestrictionController.EnableRestrictionChecks(LabelComment2, OwnerType.Position, RestrictedInterfaceFields.Comment2);
            RestrictionController.EnableRestrictionChecks(TextBoxComment2, OwnerType.Position, RestrictedInterfaceFields.Comment2);
            // The button that fetches the performance period shares the field with the text box,
            // so a user who cannot see the period cannot fill it either.
            RestrictionController.EnableRestrictionChecks(PerformancePeriodLabel, OwnerType.Position,
                RestrictedInterfaceFields.PerformancePeriod);
            // Label, text box and button for the performance period all take PerformancePeriod and
            // sit outside any border list. Restricting the field switches the three controls one
            // by one, while whatever contains them keeps its own visibility.
            RestrictionController.EnableRestrictionChecks(PerformancePeriodTextBox, OwnerType.Position,
                RestrictedInterfaceFields.PerformancePeriod);
            // The border visibilities were already assigned above from their own lists. These
            // later registrations drop their results, so they cannot change any of those assigned
            // values.
            RestrictionController.EnableRestrictionChecks(ButtonGetPerformancePeriod, OwnerType.Position,
                RestrictedInterfaceFields.PerformancePeriod);
            // This unit label belongs to PurchasingPriceNormalized but sits outside the purchasing
            // list, so it follows the field without taking part in the border decision.
            RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceNormalizedUnit, OwnerType.Position,
                RestrictedInterfaceFields.PurchasingPriceNormalized);
            // PurchasingPriceDayFactor is a separate key from DayFactor, which LabelFactor and
            // TextBoxFactor use further down. The purchasing day factor and the position's day
            // factor are therefore restricted independently.
            RestrictionController.EnableRestrictionChecks(LabelPurchasingPriceDayFactor, OwnerType.Position,
                RestrictedInterfaceFields.PurchasingPriceDayFactor);
            // TextBoxPurchasingPriceDayFactor carries the same key as its label, so the purchasing
            // day factor caption and value are shown or hidden as a pair.
            RestrictionController.EnableRestrictionChecks(TextBoxPurchasingPriceDayFactor, OwnerType.Position,
                RestrictedInterfaceFields.PurchasingPriceDayFactor);
            // The inherited delivery date label follows DeliveryDate, so an inherited value is
            // hidden as well whenever the date itself is restricted.
            RestrictionController.EnableRestrictionChecks(LabelDeliveryDate, OwnerType.Position,
                RestrictedInterfaceFields.DeliveryDate);
            // The date picker and both delivery date labels are registered one by one, so the
            // DeliveryDate restriction switches each of them on its own and no border is
            // recomputed from them.
            RestrictionController.EnableRestrictionChecks(DatePickerDeliveryDate, OwnerType.Position,
                RestrictedInterfaceFields.DeliveryDate);
            RestrictionController.EnableRestrictionChecks(LabelInheritedDeliveryDate, OwnerType.Position,
                RestrictedInterfaceFields.DeliveryDate);
            // The suggested installation date label is tied to PlannedInstallationDate for the
            // same reason. A suggestion would otherwise reveal the restricted value.
            RestrictionController.EnableRestrictionChecks(PlannedInstallationDateLabel, OwnerType.Position,
                RestrictedInterfaceFields.PlannedInstallationDate);
            // DatePickerPlannedInstallationDate and its caption share PlannedInstallationDate with
            // the suggestion label below, so one restriction switches all three.
            RestrictionController.EnableRestrictionChecks(DatePickerPlannedInstallationDate, OwnerType.Position,
                RestrictedInterfaceFields.PlannedInstallationDate);
            RestrictionController.EnableRestrictionChecks(SuggestedPlannedInstallationDateLabel, OwnerType.Position,
                RestrictedInterfaceFields.PlannedInstallationDate);
            // ProjectNumber covers only this label and text box. The other identifiers registered
            // here, Name and ArticleNumber, have keys of their own.
            RestrictionController.EnableRestrictionChecks(ProjectNumberLabel, OwnerType.Position,
                RestrictedInterfaceFields.ProjectNumber);
            // No other control in this method uses ProjectNumber, so this pair is everything that
            // key switches here.
            RestrictionController.EnableRestrictionChecks(ProjectNumberTextBox, OwnerType.Position,
                RestrictedInterfaceFields.ProjectNumber);
            // Each info expander is registered together with its text box under the same field, so
            // a restricted info field hides the whole expander and not only its text.
            RestrictionController.EnableRestrictionChecks(ExpanderContentInfo1, OwnerType.Position, RestrictedInterfaceFields.Info);
            RestrictionController.EnableRestrictionChecks(TextBoxInfo, OwnerType.Position, RestrictedInterfaceFields.Info);
            // Info, Info2 and Info3 are three distinct keys, so one info expander can be hidden
            // while the other two stay visible.
            RestrictionController.EnableRestrictionChecks(ExpanderContentInfo2, OwnerType.Position, RestrictedInterfaceFields.Info2);
            RestrictionController.EnableRestrictionChecks(TextBoxInfo2, OwnerType.Position, RestrictedInterfaceFields.Info2);
            // ExpanderContentInfo3 and TextBoxInfo3 follow Info3. A further info field would need
            // a matching pair of calls like these, with the expander and its text box under the
            // same key.
            RestrictionController.EnableRestrictionChecks(ExpanderContentInfo3, OwnerType.Position, RestrictedInterfaceFields.Info3);
            RestrictionController.EnableRestrictionChecks(TextBoxInfo3, OwnerType.Position, RestrictedInterfaceFields.Info3);
            // Only the combo box is registered under RentalScale. Unlike most fields in this
            // method, no label is passed for this key, so a caption beside it would not be
            // switched by this restriction.
            RestrictionController.EnableRestrictionChecks(ComboBoxRentalScale, OwnerType.Position,
                RestrictedInterfaceFields.RentalScale);
            // ComboBoxDayFactorType is also registered alone, under DayFactorType. That key is
            // distinct from DayFactor, so the factor type selector and the factor value below can
            // be restricted separately.
            RestrictionController.EnableRestrictionChecks(ComboBoxDayFactorType, OwnerType.Position,
                RestrictedInterfaceFields.DayFactorType);
            // LabelFactor and TextBoxFactor carry DayFactor, not the PurchasingPriceDayFactor used
            // by the purchasing day factor controls above.
            RestrictionController.EnableRestrictionChecks(LabelFactor, OwnerType.Position,
                RestrictedInterfaceFields.DayFactor);
            // TextBoxFactor is the only input under DayFactor; ComboBoxDayFactorType next to it
            // keeps its own key.
            RestrictionController.EnableRestrictionChecks(TextBoxFactor, OwnerType.Position,
                RestrictedInterfaceFields.DayFactor);
            // The working days grid is governed by PlannedRuntime, while the button that opens the
            // working day selection is governed by ProcessProjectWorkingDays. The two can be
            // restricted independently.
            RestrictionController.EnableRestrictionChecks(GridActualWorkingDays, OwnerType.Position,
                RestrictedInterfaceFields.PlannedRuntime);
            // The dynamic amount control uses Amount, the same field as NumericUpDownAmount in the
            // unit border. It is outside that list, so it never keeps BorderUnit visible on its
            // own.
            RestrictionController.EnableRestrictionChecks(NumericUpDownDynamicAmount, OwnerType.Position,
                RestrictedInterfaceFields.Amount);
            // All source article controls, including the border around them, share the Article
            // field. Restricting it removes selection, editing and price history access at once.
            RestrictionController.EnableRestrictionChecks(LabelSourceArticle, OwnerType.Position, RestrictedInterfaceFields.Article);
            // The images beside the source article all take the Article key rather than keys of
            // their own. None of them can be restricted separately from the source article text.
            RestrictionController.EnableRestrictionChecks(ImageChooseSourceArticle, OwnerType.Position, RestrictedInterfaceFields.Article);
            // ImageEditArticle uses Article as well. This method has no separate key for the edit
            // image.
            RestrictionController.EnableRestrictionChecks(ImageEditArticle, OwnerType.Position, RestrictedInterfaceFields.Article);
            // ImageCustomerArticlePriceHistory also takes Article. The price history image is
            // therefore not tied to SinglePrice or any other price key that feeds BorderPrices.
            RestrictionController.EnableRestrictionChecks(ImageCustomerArticlePriceHistory, OwnerType.Position, RestrictedInterfaceFields.Article);
            // TextBoxSourceArticle shares Article with LabelSourceArticle and the three images
            // above. Article appears nowhere else in this method.
            RestrictionController.EnableRestrictionChecks(TextBoxSourceArticle, OwnerType.Position, RestrictedInterfaceFields.Article);
            // BorderSourceArticle is registered like a field control instead of getting a value
            // from CheckBorderContentRestrictions. Its visibility follows the Article restriction
            // directly, not a combined result of the controls inside it, although those controls
            // use the same key.
            RestrictionController.EnableRestrictionChecks(BorderSourceArticle, OwnerType.Position, RestrictedInterfaceFields.Article);
            // ButtonChooseWorkingDays is registered after the source article block, apart from
            // GridActualWorkingDays. Its key, ProcessProjectWorkingDays and not PlannedRuntime,
            // decides which restriction switches it.
            RestrictionController.EnableRestrictionChecks(ButtonChooseWorkingDays, OwnerType.Position,
                RestrictedInterfaceFields.ProcessProjectWorkingDays);

            // Tab items
            RestrictionController.EnableRestrictionChecks(TabItemConnectedOrders, OwnerType.PositionHandler,
                "TabItemConnectedOrders");
            // Tab items take OwnerType.PositionHandler and a plain string instead of a
            // RestrictedInterfaceFields value. Each string equals the control's own name. Renaming
            // a tab item in the XAML updates the field reference, but the literal stays behind,
            // because the compiler checks the field name and not the string.
            RestrictionController.EnableRestrictionChecks(TabItemDisposal, OwnerType.PositionHandler,
                "TabItemDisposal");
            // TabItemGeneral goes through the same string-keyed registration as the other tabs, so
            // it can be restricted for the position handler in the same way.
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.PositionHandler,
                "TabItemGeneral");
            // TabItemImages is keyed by its name like the other tab items. A tab added to the
            // window is not registered by this method until a call with its name is added here.
            RestrictionController.EnableRestrictionChecks(TabItemImages, OwnerType.PositionHandler,
                "TabItemImages");
            // TabItemInfo is keyed by its tab name and is independent of the Info, Info2 and Info3
            // field keys registered above. Hiding the tab and hiding the info expanders are
            // separate settings.
            RestrictionController.EnableRestrictionChecks(TabItemInfo, OwnerType.PositionHandler,
                "TabItemInfo");
            RestrictionController.EnableRestrictionChecks(TabItemSerials, OwnerType.PositionHandler,
                "TabItemSerials");
            RestrictionController.EnableRestrictionChecks(TabItemStockMovement, OwnerType.PositionHandler,
                "TabItemStockMovement");
            // TabItemWorkingDays is restricted through its tab key. This is independent of
            // PlannedRuntime on GridActualWorkingDays and of ProcessProjectWorkingDays on
            // ButtonChooseWorkingDays, so the tab, the grid and the button can each be switched on
            // their own.
            RestrictionController.EnableRestrictionChecks(TabItemWorkingDays, OwnerType.PositionHandler,
                "TabItemWorkingDays");

            // The info element for the marked-for-invoice amount follows the same field as its
            // input, so no hint is left behind for a hidden value.
            RestrictionController.EnableRestrictionChecks(LabelMarkedForInvoiceAmount, OwnerType.Position,
                RestrictedInterfaceFields.MarkedForInvoiceAmount);
            // NumericUpDownMarkedForInvoiceAmount sits between its label and the info element. All
            // three keep MarkedForInvoiceAmount and, as the final registrations, are outside every
            // border list.
            RestrictionController.EnableRestrictionChecks(NumericUpDownMarkedForInvoiceAmount,
                OwnerType.Position, RestrictedInterfaceFields.MarkedForInvoiceAmount);
            // After this last registration, nothing reads the results. The only Visibility values
            // this method writes itself are those of the eight section borders assigned above.
            RestrictionController.EnableRestrictionChecks(InfoMarkedForInvoiceAmount, OwnerType.Position,
                RestrictedInterfaceFields.MarkedForInvoiceAmount);
        }
        #endregion
    }
}
