/*
 * Refills the item sources of this control's shipping, shipping-return, payment, value-date and
 * terms combo boxes, which have separate boxes for areas such as installation, manufacturing,
 * selling, charter, purchase, service and reminder. Each update method takes the sender of the
 * triggering event: null refreshes every box that method handles, while the Button of one of the
 * ImageNew controls refreshes only the box paired with it. Shipping, payment and terms entries are
 * read from the shared _dataCollection, sorted by Name and copied into an array, so each box shows
 * a snapshot taken at call time. Reminder boxes get that array through
 * ComboBoxController.CreateNullableSource, and the value-date boxes are filled from the
 * SpecialDateRelativeDayOfMonth enum collection instead of _dataCollection.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using System.Linq;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für PersonHandlerPaymentUserControl.xaml
    /// </summary>
    public partial class PersonHandlerPaymentUserControl : UserControl
    {
            /// <summary>        
            ///  Update the ShippingItemSources Combobox
            /// </summary>
            public void UpdateShippingItemSources(object sender)
            {
                // A button click refreshes only the box whose ImageNew control owns that button;
                // null passes every branch, and a sender matching none of the eight buttons leaves
                // all eight boxes unchanged.
                if (sender == ImageNewShipping.Button || sender == null)
                {
                    // Clearing ItemsSource before assigning detaches the box from its old array,
                    // so it rebinds to the new array starting from an empty source.
                    ComboBoxShipping.ItemsSource = null;
                    // OrderBy is a stable sort, so entries with equal Name keep their order from
                    // ShippingCollection; for names Beta, Alpha the box lists Alpha, Beta. ToArray
                    // fixes that result, so later changes to the collection show up only after the
                    // next call.
                    ComboBoxShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewInstallationShipping.Button || sender == null)
                {
                    ComboBoxInstallationShipping.ItemsSource = null;
                    // Each area gets its own array from a separate OrderBy and ToArray call, so no
                    // two boxes share one source instance.
                    ComboBoxInstallationShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewManufacturingShipping.Button || sender == null)
                {
                    ComboBoxManufacturingShipping.ItemsSource = null;
                    ComboBoxManufacturingShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewSellingShipping.Button || sender == null)
                {
                    ComboBoxSellingShipping.ItemsSource = null;
                    ComboBoxSellingShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewCharterShipping.Button || sender == null)
                {
                    ComboBoxCharterShipping.ItemsSource = null;
                    ComboBoxCharterShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewPurchaseShipping.Button || sender == null)
                {
                    ComboBoxPurchaseShipping.ItemsSource = null;
                    ComboBoxPurchaseShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewServiceShipping.Button || sender == null)
                {
                    ComboBoxServiceShipping.ItemsSource = null;
                    ComboBoxServiceShipping.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewReminderShipping.Button || sender == null)
                {
                    // The reminder box is cleared like the others but bound differently below.
                    ComboBoxReminderShipping.ItemsSource = null;

                    // This is the only box in this method bound through
                    // ComboBoxController.CreateNullableSource rather than to the plain sorted
                    // array; the reminder boxes in the shipping-return, payment and terms methods
                    // are bound the same way.
                    ComboBoxReminderShipping.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray());
                }
        }

        /// <summary>        
        ///  Update the ShippingReturnItemSources Combobox
        /// </summary>
        public void UpdateShippingReturnItemSources(object sender)
        {
            // Same sender rule as UpdateShippingItemSources, over six return boxes: general,
            // installation, manufacturing, charter, service and reminder.
            if (sender == ImageNewShippingReturn.Button || sender == null)
            {
                ComboBoxShippingReturn.ItemsSource = null;
                // Return boxes read ShippingCollection as well, so outbound and return shipping
                // offer the same sorted list of entries.
                ComboBoxShippingReturn.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewInstallationShippingReturn.Button || sender == null)
            {
                ComboBoxInstallationShippingReturn.ItemsSource = null;
                ComboBoxInstallationShippingReturn.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewManufacturingShippingReturn.Button || sender == null)
            {
                ComboBoxManufacturingShippingReturn.ItemsSource = null;
                ComboBoxManufacturingShippingReturn.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewCharterShippingReturn.Button || sender == null)
            {
                ComboBoxCharterShippingReturn.ItemsSource = null;
                ComboBoxCharterShippingReturn.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewServiceShippingReturn.Button || sender == null)
            {
                ComboBoxServiceShippingReturn.ItemsSource = null;
                ComboBoxServiceShippingReturn.ItemsSource = _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewReminderShippingReturn.Button || sender == null)
            {
                // As with outbound shipping, the reminder return box is the one bound through
                // CreateNullableSource.
                ComboBoxReminderShippingReturn.ItemsSource = null;

                ComboBoxReminderShippingReturn.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.ShippingCollection.OrderBy(o => o.Name).ToArray());
            }
        }

            /// <summary>        
            ///  Update the PaymentItemSources Combobox
            /// </summary>
            public void UpdatePaymentItemSources(object sender)
            {

                // Payment boxes follow the shipping pattern over eight areas, but their entries
                // come from PaymentCollection.
                if (sender == ImageNewPayment.Button || sender == null)
                {
                    ComboBoxPayment.ItemsSource = null;
                    // Sorting by Name gives the same ordering as in the shipping boxes; an empty
                    // PaymentCollection yields an empty array, not a null source.
                    ComboBoxPayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewInstallationPayment.Button || sender == null)
                {
                    ComboBoxInstallationPayment.ItemsSource = null;
                    ComboBoxInstallationPayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewManufacturingPayment.Button || sender == null)
                {
                    ComboBoxManufacturingPayment.ItemsSource = null;
                    ComboBoxManufacturingPayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewSellingPayment.Button || sender == null)
                {
                    ComboBoxSellingPayment.ItemsSource = null;
                    ComboBoxSellingPayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewCharterPayment.Button || sender == null)
                {
                    ComboBoxCharterPayment.ItemsSource = null;
                    ComboBoxCharterPayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewPurchasePayment.Button || sender == null)
                {
                    ComboBoxPurchasePayment.ItemsSource = null;
                    ComboBoxPurchasePayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewServicePayment.Button || sender == null)
                {
                    ComboBoxServicePayment.ItemsSource = null;
                    ComboBoxServicePayment.ItemsSource = _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray();
                }
                if (sender == ImageNewReminderPayment.Button || sender == null)
                {
                    // The reminder payment box comes last and, like the other reminder boxes, is
                    // not bound to the plain array.
                    ComboBoxReminderPayment.ItemsSource = null;

                    // The sorted payment array is handed to
                    // ComboBoxController.CreateNullableSource, and its return value becomes the
                    // item source.
                    ComboBoxReminderPayment.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.PaymentCollection.OrderBy(o => o.Name).ToArray());
                }
        }
        /// <summary>
        /// Update the ValutaItemSources Combobox
        /// </summary>
        public void UpdateValutaItemSources(object sender)
        {

            // Only a null sender refreshes the value-date boxes; no button is compared here, so a
            // call with any non-null sender changes nothing.
            if (sender == null)
            {
                ComboBoxValuta.ItemsSource = null;
                // Entries come from StaticTranslatableEnumCollection over
                // SpecialDateRelativeDayOfMonth rather than from _dataCollection, and no Name sort
                // is applied, so the box shows them in the order GetObjects returns.
                ComboBoxValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                ComboBoxInstallationValuta.ItemsSource = null;
                // Each box gets the result of its own GetObjects call; all eight branches use the
                // same enum type and argument.
                ComboBoxInstallationValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                ComboBoxManufacturingValuta.ItemsSource = null;
                ComboBoxManufacturingValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                ComboBoxSellingValuta.ItemsSource = null;
                ComboBoxSellingValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                ComboBoxCharterValuta.ItemsSource = null;
                ComboBoxCharterValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                ComboBoxPurchaseValuta.ItemsSource = null;
                ComboBoxPurchaseValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                ComboBoxServiceValuta.ItemsSource = null;
                ComboBoxServiceValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
            if (sender == null)
            {
                // Unlike the reminder boxes in the other methods, ComboBoxReminderValuta gets the
                // same plain list as the other value-date boxes, without CreateNullableSource.
                ComboBoxReminderValuta.ItemsSource = null;
                ComboBoxReminderValuta.ItemsSource = StaticTranslatableEnumCollection<SpecialDateRelativeDayOfMonth>.GetObjects(null);
            }
        }
        /// <summary>
        /// Refreshes the eight terms boxes from TermsCollection by the same rule as the shipping
        /// and payment methods: a null sender refreshes all of them, an ImageNew terms button
        /// refreshes only its own box, and the reminder box is bound through
        /// ComboBoxController.CreateNullableSource.
        /// </summary>
        public void UpdateTermsItemSources(object sender)
        {
            if (sender == ImageNewTerms.Button || sender == null)
            {
                ComboBoxTerms.ItemsSource = null;
                // Terms are sorted by Name like the other lists; with names Net 30, Cash the box
                // lists Cash first, since the ordinal of C precedes N under the default string
                // comparer for these values.
                ComboBoxTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewInstallationTerms.Button || sender == null)
            {
                ComboBoxInstallationTerms.ItemsSource = null;
                ComboBoxInstallationTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewManufacturingTerms.Button || sender == null)
            {
                ComboBoxManufacturingTerms.ItemsSource = null;
                ComboBoxManufacturingTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewSellingTerms.Button || sender == null)
            {
                ComboBoxSellingTerms.ItemsSource = null;
                ComboBoxSellingTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewCharterTerms.Button || sender == null)
            {
                ComboBoxCharterTerms.ItemsSource = null;
                // As in the other methods, a button from a different area, for example
                // ImageNewCharterShipping.Button, matches no branch here and refreshes no terms
                // box.
                ComboBoxCharterTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewPurchaseTerms.Button || sender == null)
            {
                ComboBoxPurchaseTerms.ItemsSource = null;
                ComboBoxPurchaseTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewServiceTerms.Button || sender == null)
            {
                ComboBoxServiceTerms.ItemsSource = null; 
                ComboBoxServiceTerms.ItemsSource = _dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray();
            }
            if (sender == ImageNewReminderTerms.Button || sender == null)
            {
                // The reminder terms box is cleared first like every other box before its new
                // source is assigned.
                ComboBoxReminderTerms.ItemsSource = null;

                // The sorted terms array passes through CreateNullableSource, so this box is the
                // one terms box whose source is not the plain array.
                ComboBoxReminderTerms.ItemsSource = ComboBoxController.CreateNullableSource(_dataCollection.TermsCollection.OrderBy(o => o.Name).ToArray());
            }

        }
        }
}
