/*
 * Builds the column sets for many data grids. Each private static method returns a new List of
 * GridColumnRepresentative entries, and the list order is the order the columns are declared in.
 * Most entries pair a member path on the row item, often under "Content.", with a key that starts
 * with "Grid". Template, checkbox, textbox and some text columns use the overload that takes a
 * GridColumnRepresentative.GridColumnType first. The methods share no state, so they can be called
 * in any order, and a caller that changes a returned list leaves later results untouched because
 * every call builds new objects.
 */
using IxriNo.Core.Synchronization;
using System;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Returns three columns for document definition groups. Name passes isVisible: true by
        /// name, which shows that the third bool in the three-argument form is the visibility flag.
        /// Created and Changed use the two-argument form and so keep whatever visibility that
        /// constructor gives them.
        /// </summary>
        private static List<GridColumnRepresentative> GetRequiredDocumentDefinitionGroupColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", isVisible: true),
                new GridColumnRepresentative("Created", "GridCreated"),
                new GridColumnRepresentative("Changed", "GridChanged"),
            };
        }

        /// <summary>
        /// Exchange rate grid: the base currency, the target currency and the factor are passed
        /// isVisible true, followed by the Created/Changed pair in the two-argument form.
        /// </summary>
        private static List<GridColumnRepresentative> GetExchangeRateColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // Created and Changed use bare paths here and in several other lists, but
            // Content.Created and Content.Changed in the person user list, so each path follows
            // how that grid's row item exposes its members.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("BaseCurrency", "GridBaseCurrency", true),
                new GridColumnRepresentative("TargetCurrency", "GridTargetCurrency", true),
                new GridColumnRepresentative("Factor", "GridFactor", true),
                new GridColumnRepresentative("Created", "GridCreated"),
                new GridColumnRepresentative("Changed", "GridChanged"),
            };
        }

        /// <summary>
        /// Columns for person users whose fields sit under the row's Content member. The first five
        /// three-argument entries (first name, last name, phone, email, city) pass true, and every
        /// later three-argument entry passes false. The yes/no fields PhoneIsBlocked,
        /// AdvertisingAllowed and Block instead use the six-argument form (true, false, 1, null),
        /// the same pattern used for other boolean fields in this file.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectablePersonUserColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // GetSelectableProcessUserColumns repeats this list in the same order and with the
            // same flags, under "Content.User.", up to BankPayPal2. To keep the two grids alike,
            // add or move a field in both. Only the endings differ: this list closes with
            // Created/Changed, the other with a template column.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Content.Lastname", "GridLastname", true),
                new GridColumnRepresentative("Content.Tel", "GridTel", true),
                new GridColumnRepresentative("Content.Email", "GridEmail", true),
                new GridColumnRepresentative("Content.City", "GridCity", true),
                new GridColumnRepresentative("Content.Name", "GridName", false),
                new GridColumnRepresentative("Content.Name2", "GridName2", false),
                new GridColumnRepresentative("Content.Street", "GridStreet", false),
                new GridColumnRepresentative("Content.Zipcode", "GridZipcode", false),
                new GridColumnRepresentative("Content.Assignment", "GridAssignment", false),
                new GridColumnRepresentative("Content.AssignedAssignment", "GridAssignedAssignment", false),
                new GridColumnRepresentative("Content.Country", "GridCountry", false),
                new GridColumnRepresentative("Content.AddressAddition", "GridAddressAddition", false),
                new GridColumnRepresentative("Content.AddressAddition2", "GridAddressAddition2", false),
                new GridColumnRepresentative("Content.AddressAddition3", "GridAddressAddition3", false),
                new GridColumnRepresentative("Content.Gender", "GridGender", false),
                new GridColumnRepresentative("Content.Title", "GridTitle", false),
                new GridColumnRepresentative("Content.Tel2", "GridTel2", false),
                new GridColumnRepresentative("Content.Mobile", "GridMobile", false),
                new GridColumnRepresentative("Content.PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1, null),
                new GridColumnRepresentative("Content.Fax", "GridFax", false),
                new GridColumnRepresentative("Content.WebAddress", "GridWebAddress", false),
                new GridColumnRepresentative("Content.CustomerNumber", "GridCrewNumber", false),
                new GridColumnRepresentative("Content.PersonGroup", "GridPersonGroup", false),
                new GridColumnRepresentative("Content.Addition", "GridAddition", false),
                new GridColumnRepresentative("Content.Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Content.Addition3", "GridAddition3", false),
                new GridColumnRepresentative("Content.CustomerSince", "GridCustomerSince", false),
                new GridColumnRepresentative("Content.Birthday", "GridBirthday", false),
                new GridColumnRepresentative("Content.VAT", "GridVAT", false),
                new GridColumnRepresentative("Content.AdvertisingAllowed", "GridAdvertisingAllowed", true, false, 1, null),
                new GridColumnRepresentative("Content.Details", "GridDetails", false),
                new GridColumnRepresentative("Content.Block", "GridBlock", true, false, 1, null),
                new GridColumnRepresentative("Content.Currency", "GridCurrency", false),
                new GridColumnRepresentative("Content.PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Content.Tax", "GridTax", false),
                new GridColumnRepresentative("Content.Shipping", "GridShipping", false),
                new GridColumnRepresentative("Content.Payment", "GridPayment", false),
                new GridColumnRepresentative("Content.Terms", "GridTerms", false),
                new GridColumnRepresentative("Content.CreditLimit", "GridCreditLimit", false),
                new GridColumnRepresentative("Content.DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                new GridColumnRepresentative("Content.DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                new GridColumnRepresentative("Content.DiscountConsumables", "GridDiscountConsumables", false),
                new GridColumnRepresentative("Content.DiscountStaff", "GridDiscountStaff", false),
                new GridColumnRepresentative("Content.DiscountTransport", "GridDiscountTransport", false),
                new GridColumnRepresentative("Content.Accounting", "GridAccounting", false),
                new GridColumnRepresentative("Content.BankCode", "GridBankCode", false),
                new GridColumnRepresentative("Content.BankName", "GridBankName", false),
                new GridColumnRepresentative("Content.BankAccountNumber", "GridBankAccountNumber", false),
                new GridColumnRepresentative("Content.BankIBAN", "GridBankIBAN", false),
                new GridColumnRepresentative("Content.BankBIC", "GridBankBIC", false),
                new GridColumnRepresentative("Content.BankAccountHolder", "GridBankAccountHolder", false),
                new GridColumnRepresentative("Content.BankStreet", "GridBankStreet", false),
                new GridColumnRepresentative("Content.BankZipcode", "GridBankZipcode", false),
                new GridColumnRepresentative("Content.BankCity", "GridBankCity", false),
                new GridColumnRepresentative("Content.BankPayPal", "GridBankPayPal", false),
                new GridColumnRepresentative("Content.BankCode2", "GridBankCode2", false),
                new GridColumnRepresentative("Content.BankName2", "GridBankName2", false),
                new GridColumnRepresentative("Content.BankAccountNumber2", "GridBankAccountNumber2", false),
                new GridColumnRepresentative("Content.BankIBAN2", "GridBankIBAN2", false),
                new GridColumnRepresentative("Content.BankBIC2", "GridBankBIC2", false),
                new GridColumnRepresentative("Content.BankAccountHolder2", "GridBankAccountHolder2", false),
                new GridColumnRepresentative("Content.BankStreet2", "GridBankStreet2", false),
                new GridColumnRepresentative("Content.BankZipcode2", "GridBankZipcode2", false),
                new GridColumnRepresentative("Content.BankCity2", "GridBankCity2", false),
                new GridColumnRepresentative("Content.BankPayPal2", "GridBankPayPal2", false),
                new GridColumnRepresentative("Content.Created", "GridCreated"),
                new GridColumnRepresentative("Content.Changed", "GridChanged"),
            };
        }

        /// <summary>
        /// Has the same fields as the person user list, but reads them through Content.User, so the
        /// row item holds a user rather than being one. It also takes a longDateFormat. The list
        /// ends with a bound template column keyed GridAdditionalPersonUserGroup instead of the
        /// Created/Changed pair.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableProcessUserColumns(
            string longDateFormat,
            string shortDateFormat,
            string numberFormat)
        {
            // The final entry is a BoundTemplateColumn whose path is "." instead of a member name,
            // and the template DataGridTemplateColumnProcessUserUserGroup renders it. IsVisible is
            // set in the initializer because the type-first constructor has no visibility
            // parameter.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.User.Firstname", "GridFirstname", true),
                new GridColumnRepresentative("Content.User.Lastname", "GridLastname", true),
                new GridColumnRepresentative("Content.User.Tel", "GridTel", true),
                new GridColumnRepresentative("Content.User.Email", "GridEmail", true),
                new GridColumnRepresentative("Content.User.City", "GridCity", true),
                new GridColumnRepresentative("Content.User.Name", "GridName", false),
                new GridColumnRepresentative("Content.User.Name2", "GridName2", false),
                new GridColumnRepresentative("Content.User.Street", "GridStreet", false),
                new GridColumnRepresentative("Content.User.Zipcode", "GridZipcode", false),
                new GridColumnRepresentative("Content.User.Assignment", "GridAssignment", false),
                new GridColumnRepresentative("Content.User.AssignedAssignment", "GridAssignedAssignment", false),
                new GridColumnRepresentative("Content.User.Country", "GridCountry", false),
                new GridColumnRepresentative("Content.User.AddressAddition", "GridAddressAddition", false),
                new GridColumnRepresentative("Content.User.AddressAddition2", "GridAddressAddition2", false),
                new GridColumnRepresentative("Content.User.AddressAddition3", "GridAddressAddition3", false),
                new GridColumnRepresentative("Content.User.Gender", "GridGender", false),
                new GridColumnRepresentative("Content.User.Title", "GridTitle", false),
                new GridColumnRepresentative("Content.User.Tel2", "GridTel2", false),
                new GridColumnRepresentative("Content.User.Mobile", "GridMobile", false),
                new GridColumnRepresentative("Content.User.PhoneIsBlocked", "GridPhoneIsBlocked", true, false, 1, null),
                new GridColumnRepresentative("Content.User.Fax", "GridFax", false),
                new GridColumnRepresentative("Content.User.WebAddress", "GridWebAddress", false),
                new GridColumnRepresentative("Content.User.CustomerNumber", "GridCrewNumber", false),
                new GridColumnRepresentative("Content.User.PersonGroup", "GridPersonGroup", false),
                new GridColumnRepresentative("Content.User.Addition", "GridAddition", false),
                new GridColumnRepresentative("Content.User.Addition2", "GridAddition2", false),
                new GridColumnRepresentative("Content.User.Addition3", "GridAddition3", false),
                new GridColumnRepresentative("Content.User.CustomerSince", "GridCustomerSince", false),
                new GridColumnRepresentative("Content.User.Birthday", "GridBirthday", false),
                new GridColumnRepresentative("Content.User.VAT", "GridVAT", false),
                new GridColumnRepresentative("Content.User.AdvertisingAllowed", "GridAdvertisingAllowed", true, false, 1, null),
                new GridColumnRepresentative("Content.User.Details", "GridDetails", false),
                new GridColumnRepresentative("Content.User.Block", "GridBlock", true, false, 1, null),
                new GridColumnRepresentative("Content.User.Currency", "GridCurrency", false),
                new GridColumnRepresentative("Content.User.PriceGroup", "GridPriceGroup", false),
                new GridColumnRepresentative("Content.User.Tax", "GridTax", false),
                new GridColumnRepresentative("Content.User.Shipping", "GridShipping", false),
                new GridColumnRepresentative("Content.User.Payment", "GridPayment", false),
                new GridColumnRepresentative("Content.User.Terms", "GridTerms", false),
                new GridColumnRepresentative("Content.User.CreditLimit", "GridCreditLimit", false),
                new GridColumnRepresentative("Content.User.DiscountRentalMaterial", "GridDiscountRentalMaterial", false),
                new GridColumnRepresentative("Content.User.DiscountSaleMaterial", "GridDiscountSaleMaterial", false),
                new GridColumnRepresentative("Content.User.DiscountConsumables", "GridDiscountConsumables", false),
                new GridColumnRepresentative("Content.User.DiscountStaff", "GridDiscountStaff", false),
                new GridColumnRepresentative("Content.User.DiscountTransport", "GridDiscountTransport", false),
                new GridColumnRepresentative("Content.User.Accounting", "GridAccounting", false),
                new GridColumnRepresentative("Content.User.BankCode", "GridBankCode", false),
                new GridColumnRepresentative("Content.User.BankName", "GridBankName", false),
                new GridColumnRepresentative("Content.User.BankAccountNumber", "GridBankAccountNumber", false),
                new GridColumnRepresentative("Content.User.BankIBAN", "GridBankIBAN", false),
                new GridColumnRepresentative("Content.User.BankBIC", "GridBankBIC", false),
                new GridColumnRepresentative("Content.User.BankAccountHolder", "GridBankAccountHolder", false),
                new GridColumnRepresentative("Content.User.BankStreet", "GridBankStreet", false),
                new GridColumnRepresentative("Content.User.BankZipcode", "GridBankZipcode", false),
                new GridColumnRepresentative("Content.User.BankCity", "GridBankCity", false),
                new GridColumnRepresentative("Content.User.BankPayPal", "GridBankPayPal", false),
                new GridColumnRepresentative("Content.User.BankCode2", "GridBankCode2", false),
                new GridColumnRepresentative("Content.User.BankName2", "GridBankName2", false),
                new GridColumnRepresentative("Content.User.BankAccountNumber2", "GridBankAccountNumber2", false),
                new GridColumnRepresentative("Content.User.BankIBAN2", "GridBankIBAN2", false),
                new GridColumnRepresentative("Content.User.BankBIC2", "GridBankBIC2", false),
                new GridColumnRepresentative("Content.User.BankAccountHolder2", "GridBankAccountHolder2", false),
                new GridColumnRepresentative("Content.User.BankStreet2", "GridBankStreet2", false),
                new GridColumnRepresentative("Content.User.BankZipcode2", "GridBankZipcode2", false),
                new GridColumnRepresentative("Content.User.BankCity2", "GridBankCity2", false),
                new GridColumnRepresentative("Content.User.BankPayPal2", "GridBankPayPal2", false),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridAdditionalPersonUserGroup")
                {
                    TemplateName = "DataGridTemplateColumnProcessUserUserGroup",
                    IsVisible = true,
                },
            };
        }

        /// <summary>
        /// Warehouse selection shows one visible column, the name under Content.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableWarehouseColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // A single-entry list; columns a caller appends to the result exist only in that
            // caller's copy.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Name", "GridName", true),
            };
        }

        /// <summary>
        /// Template selection grid. Client, Name and OwnerType pass isVisible true, and ProcessType
        /// and ProcessVariation pass false. Language uses the six-argument form (false, true, 2,
        /// null).
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableTemplateColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // The related objects are bound through their DisplayName member, so these columns
            // bind that member's text rather than the objects themselves.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Client", "GridClient", true),
                new GridColumnRepresentative("Content.Name", "GridName", true),
                new GridColumnRepresentative("Content.DefaultLanguage.DisplayName", "GridLanguage", false, true, 2, null),
                new GridColumnRepresentative("Content.OwnerType.DisplayName", "GridOwnerType", true),
                new GridColumnRepresentative("Content.ProcessType.DisplayName", "GridProcessType", false),
                new GridColumnRepresentative("Content.ProcessVariation.DisplayName", "GridProcessVariation", false),
            };
        }

        /// <summary>
        /// Directory document grid: a document type template column first, then filename,
        /// attachment flag, attachment sort number and comment. IsAttachment and
        /// AttachmentSortNumber use their member names as keys, without the Grid prefix that the
        /// other keys here carry.
        /// </summary>
        private static List<GridColumnRepresentative> GetDirectoryDocumentColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // The first column passes an empty key and "." as its path, and the
            // DataGridTemplateColumnDocumentType template renders it. Its initializer names
            // GridDocumentType through ContextMenuTranslationCode and ToolTipTranslationCode.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "")
                {
                    // Version = 2 is set here, as on a few other columns in this file. Entries
                    // without an initializer keep whatever Version the constructor gives them.
                    TemplateName = "DataGridTemplateColumnDocumentType",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridDocumentType",
                    ToolTipTranslationCode = "GridDocumentType",
                    Version = 2,
                },
                new GridColumnRepresentative("Filename", "GridFilename", true),
                new GridColumnRepresentative("IsAttachment", "IsAttachment", true, true, 1, null),
                new GridColumnRepresentative("AttachmentSortNumber", "AttachmentSortNumber", true),
                new GridColumnRepresentative("Commentary", "GridComment", true),
            };
        }

        /// <summary>
        /// Supplier selection mixes three forms: type-first entries configured in their
        /// initializers, six-argument entries, and two-argument entries. Where a path names a
        /// display helper, the last six-argument value names a related member:
        /// SinglePriceDisplayColumn with SinglePrice, TotalNetDisplayColumn with
        /// SubtotalDiscounted, TotalDisplayColumn with Total and PosColumn with Pos. Otherwise that
        /// value is null.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierSelectionColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // shortDateFormat reaches only DeliveryDate and numberFormat only
            // ExchangePriceTargetCurrency, both through the overload that takes a format string as
            // its third argument. The four template columns near the end all use the path "." and
            // differ in template. The order button also gets IsEnabledBinding set to the member
            // name CanSetPlannedOrder as a plain string, so renaming that member produces no
            // compile error here.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Supply.Supplier", "GridSupplier")
                {
                    // The supplier column is a TextColumn on the nested path Supply.Supplier.
                    // IsVisible has to be set here because the type-first constructor takes no
                    // visibility argument.
                    IsVisible = true,
                },
                new GridColumnRepresentative("PosColumn", "GridPositionIndex2", false, false, 2, "Pos"),
                new GridColumnRepresentative("ArticleNumberColumn", "GridBarcode", false, true, 2, null),
                new GridColumnRepresentative("NameTranslated", "GridName"),
                new GridColumnRepresentative("SinglePriceDisplayColumn", "GridSinglePrice", false, true, 1, "SinglePrice"),
                new GridColumnRepresentative("TotalNetDisplayColumn", "GridSubtotalFull", false, true, 1, "SubtotalDiscounted"),
                new GridColumnRepresentative("DeliveryDate", "GridDeliveryDate", shortDateFormat, true, 1, null),
                new GridColumnRepresentative("TotalDisplayColumn", "GridTotalFull", false, false, 1, "Total"),
                new GridColumnRepresentative("LinkedProcess", "GridLinkedProcess"),
                new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName"),
                new GridColumnRepresentative("RevisionColumn", "GridRevision"),
                new GridColumnRepresentative("ExpectedDeliveryDays", "GridExpectedDeliveryDays"),
                new GridColumnRepresentative("IncoTerms", "GridIncoTerms"),
                new GridColumnRepresentative("IncoTermsLocation", "GridIncoTermsLocation"),
                new GridColumnRepresentative("Currency", "GridSupplierCurrency", false, false, 2, null),
                new GridColumnRepresentative("ExchangePriceTargetCurrency", "GridExchangePriceProcessCurrency", numberFormat, true, 1, null),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridIsCheckedTechnically")
                {
                    TemplateName = "DataGridTemplateColumnIsCheckedTechnicallyEditable",
                    IsVisible = true,
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridIsCheckedFinancially")
                {
                    TemplateName = "DataGridTemplateColumnIsCheckedFinanciallyEditable",
                    IsVisible = true,
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "ButtonOrder")
                {
                    TemplateName = "DataGridTemplateColumnIsPlannedOrderEditable",
                    IsVisible = true,
                    IsEnabledBinding = "CanSetPlannedOrder",
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridFileSystemOffer")
                {
                    TemplateName = "DataGridTemplateColumnViewFileSystemOffer",
                    IsVisible = true,
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "FileSystemOfferComment", "GridComment")
                {
                    IsVisible = true,
                },
            };
        }

        /// <summary>
        /// Position columns for supplier selection. Most entries are TextColumns. The technical and
        /// financial check columns bind IsCheckedTechnicallyBool and IsCheckedFinanciallyBool
        /// through the shared DataGridTemplateColumnBoundStatus template with Version 2. In
        /// GetSupplierSelectionColumns, by contrast, they use editable templates on ".".
        /// ChargedAmountColumn carries ChargedAmount as its last argument, like the display/member
        /// pairs in the supplier list.
        /// </summary>
        private static List<GridColumnRepresentative> GetSupplierSelectionPositionColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // OrderedQuantity's Format "N2" is, in .NET standard numeric format notation, two
            // decimals with group separators, so 1234.5 reads 1,234.50 under an English culture.
            // Currency passes (false, true, 2, null) here but (false, false, 2, null) in the
            // supplier list, so the second flag differs between the two grids.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "PosColumn", "GridPositionIndex2"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "NameTranslated", "GridName"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "ArticleNumberColumn", "GridBarcode"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "ManufacturerColumn", "GridManufacturer"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "ManufacturerNameColumn", "GridManufacturerName"),
                new GridColumnRepresentative("ChargedAmountColumn", "GridAmount", false, true, 2, "ChargedAmount"),
                new GridColumnRepresentative("IsDirectDelivery", "GridIsDirectDelivery", true, false, 1, null),
                new GridColumnRepresentative("PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2, null),
                new GridColumnRepresentative("RevisionColumn", "GridRevision"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "InfoTranslated", "GridInfo"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Info2Translated", "GridInfo2"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Info3Translated", "GridInfo3"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "OrderedQuantity", "GridOrderedQuantityConnectedPosition")
                {
                    Format = "N2",
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "ConnectedCost", "GridOrderedCostConnectedPosition"),
                new GridColumnRepresentative("Currency", "GridSupplierCurrency", false, true, 2, null),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedTechnicallyBool", "GridIsCheckedTechnically")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = true,
                    Version = 2,
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "IsCheckedFinanciallyBool", "GridIsCheckedFinancially")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = true,
                    Version = 2,
                },
            };
        }

        /// <summary>
        /// Order preview: four columns under Content, each passed isVisible true. Volume, keyed
        /// GridTotalValue, gets "N2" and Version 2 from its initializer in addition to the
        /// constructor's visibility flag. VolumeNormalized gets no format.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableOrderPreviewColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // Currency here is keyed GridSupplierCurrency, the same key the supplier grids use for
            // their Currency column.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Content.Supplier", "GridSupplier", true),
                new GridColumnRepresentative("Content.VolumeNormalized", "GridVolumeNormalized", true),
                new GridColumnRepresentative("Content.Currency", "GridSupplierCurrency", true),
                new GridColumnRepresentative("Content.Volume", "GridTotalValue", true)
                {
                    Format = "N2",
                    Version = 2,
                },
            };
        }

        /// <summary>
        /// Order optimization rows pair an IsSelected flag with a Content item that wraps a
        /// Position. The first column is a CheckBoxColumn on IsSelected with an empty key. Of the
        /// two amounts, only ChargedAmountAfter gets the TextBoxColumn type; ChargedAmountBefore is
        /// a plain visible column. The ChargedAmountColumn entry follows the display/member
        /// pairing, with Content.Position.ChargedAmount as its last argument.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableOrderOptimizationColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // Pos binds Content.Position.Pos directly, whereas the supplier grids bind PosColumn
            // and name Pos only as the six-argument companion.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", ""),
                new GridColumnRepresentative("Content.Position.ChargedAmountColumn", "GridAmount", false, true, 1, "Content.Position.ChargedAmount"),
                new GridColumnRepresentative("Content.Position.Name", "GridName", true),
                new GridColumnRepresentative("Content.ChargedAmountBefore", "GridChargedAmountBefore", true),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextBoxColumn, "Content.ChargedAmountAfter", "GridChargedAmountAfter"),
                new GridColumnRepresentative("Content.Position.Pos", "GridPositionIndex2"),
                new GridColumnRepresentative("Content.Position.ArticleNumberColumn", "GridBarcode", false, true, 2, null),
                new GridColumnRepresentative("Content.Position.ManufacturerColumn", "GridManufacturer", false),
                new GridColumnRepresentative("Content.Position.ManufacturerNameColumn", "GridManufacturerName", false),
                new GridColumnRepresentative("Content.Position.InfoTranslated", "GridInfo", false),
                new GridColumnRepresentative("Content.Position.Info2Translated", "GridInfo2", false),
                new GridColumnRepresentative("Content.Position.Info3Translated", "GridInfo3", false),
                new GridColumnRepresentative("Content.Position.IsDirectDelivery", "GridIsDirectDelivery", true, false, 1, null),
                new GridColumnRepresentative("Content.Position.PositionSubGroupPath", "GridPositionSubGroupName", false, false, 2, null),
                new GridColumnRepresentative("Content.Position.RevisionColumn", "GridRevision"),
            };
        }

        /// <summary>
        /// Process export settings: IsActive in the six-argument form (true, true, 2, null), then
        /// ApiTarget and the translated method name as visible columns, then the Created/Changed
        /// pair.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessExportColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("IsActive", "GridActivated", true, true, 2, null),
                new GridColumnRepresentative("ApiTarget", "GridTarget", true),
                new GridColumnRepresentative("ApiMethod.DisplayNameTranslated", "GridMethod", true),
                new GridColumnRepresentative("Created", "GridCreated"),
                new GridColumnRepresentative("Changed", "GridChanged"),
            };
        }

        /// <summary>
        /// Transport export setting templates: five columns passed isVisible true, then Created and
        /// Changed in the two-argument form.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportExportSettingsTemplatesColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName", true),
                new GridColumnRepresentative("CallDate", "GridCallDate", true),
                new GridColumnRepresentative("PrimaryContact", "GridPrimaryContact", true),
                new GridColumnRepresentative("SecondaryContact", "GridSecondaryContact", true),
                new GridColumnRepresentative("Carrier", "GridCarrier", true),
                new GridColumnRepresentative("Created", "GridCreated"),
                new GridColumnRepresentative("Changed", "GridChanged"),
            };
        }

        /// <summary>
        /// Work unit columns for a position. WorkUnitDate is both the path and the last argument,
        /// unlike the pairs elsewhere where the two differ. HasImages uses (true, false, 1, null),
        /// like the other yes/no fields.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionWorkUnitColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("WorkUnitDate", "GridDate", false, true, 1, "WorkUnitDate"),
                new GridColumnRepresentative("AmountTotal", "GridTotalNumber", true),
                new GridColumnRepresentative("HasImages", "GridHasImages", true, false, 1, null),
            };
        }

        /// <summary>
        /// Uses the same WorkUnitDate entry as GetPositionWorkUnitColumns, but AmountTotal becomes
        /// a TextBoxColumn and HasImages is left out. To keep the date column the same in both
        /// grids, change both.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionWorkUnitTextBoxColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("WorkUnitDate", "GridDate", false, true, 1, "WorkUnitDate"),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextBoxColumn, "AmountTotal", "GridTotalNumber"),
            };
        }

        /// <summary>
        /// Articles on a work unit: five columns read through the Article member and SerialNumber
        /// from the row itself. Only Shortname uses the two-argument form.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionWorkUnitArticlesColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // ScanCodesColumn follows the Column-suffix naming of display helpers, but unlike
            // those in the supplier grids it is passed in the three-argument form with no related
            // member named.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Article.Name", "GridArticle", true),
                new GridColumnRepresentative("Article.Shortname", "GridShortname"),
                new GridColumnRepresentative("Article.Barcode", "GridBarcode", true),
                new GridColumnRepresentative("Article.ArticleNumber", "GridArticleNumber", true),
                new GridColumnRepresentative("Article.ScanCodesColumn", "GridScanCodes", true),
                new GridColumnRepresentative("SerialNumber", "GridSerialNumber", true),
            };
        }

        /// <summary>
        /// Shipping durations per warehouse: both columns are passed isVisible true.
        /// </summary>
        private static List<GridColumnRepresentative> GetShippingDurationColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Warehouse", "GridWarehouse", true),
                new GridColumnRepresentative("ShippingDuration", "GridShippingDuration", true),
            };
        }

        /// <summary>
        /// Transport export parts: TranslatedName is shown under the key GridDocument and Value
        /// under GridRequired.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportExportSettingsPartColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("TranslatedName", "GridDocument", true),
                new GridColumnRepresentative("Value", "GridRequired", true),
            };
        }

        /// <summary>
        /// Selection variant of the document definition group grid: a CheckBoxColumn on IsSelected
        /// keyed GridSelect, then Content.Name. GetRequiredDocumentDefinitionGroupColumns binds
        /// Name on the row directly instead.
        /// </summary>
        private static List<GridColumnRepresentative> GetRequiredDocumentDefinitionGroupSelectionColumns(
            string shortDateFormat,
            string numberFormat)
        {
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridSelect"),
                new GridColumnRepresentative("Content.Name", "GridName", true),
            };
        }

        /// <summary>
        /// Transport processes. The two status columns are BoundTemplateColumns on "." with no
        /// IsVisible in their initializers, as in GetTransportShipmentColumns but unlike every
        /// other template column in this file. The list ends with Created, CreatedBy, Changed and
        /// LastModifiedBy.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportProcessColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // ShippingDate and TargetDate get shortDateFormat through their initializers on top of
            // the three-argument constructor. GetTransportShipmentColumns and
            // GetSupplierSelectionColumns pass the format as the constructor's third argument
            // instead.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("ProcessesColumn", "GridProcesses", true),
                new GridColumnRepresentative("ShipmentsColumn", "GridShipments", true),
                new GridColumnRepresentative("ShippingDate", "GridShippingDate", true)
                {
                    Format = shortDateFormat,
                },
                new GridColumnRepresentative("TargetDate", "GridTargetDate", true)
                {
                    Format = shortDateFormat,
                },
                new GridColumnRepresentative("IsArchived", "GridIsArchived", true, true, 1, null),
                new GridColumnRepresentative("ShippingDays", "GridShippingDays", true),
                new GridColumnRepresentative("TransportShippingType", "GridTransportShippingType", true),
                new GridColumnRepresentative("TransportProcessType", "GridTransportProcessType", true),
                new GridColumnRepresentative("SourceWarehouse", "GridSourceWarehouse", true),
                new GridColumnRepresentative("TargetWarehouse", "GridTargetWarehouse", true),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridTaskState")
                {
                    TemplateName = "DataGridTemplateColumnGenericStatus",
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridTaskTransportState")
                {
                    TemplateName = "DataGridTemplateColumnGenericTransportStatus",
                },
                new GridColumnRepresentative("Created", "GridCreated"),
                new GridColumnRepresentative("CreatedBy", "GridCreatedBy"),
                new GridColumnRepresentative("Changed", "GridChanged"),
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy"),
            };
        }

        /// <summary>
        /// Transport shipments. ExpectedArrivalDate takes shortDateFormat through the overload with
        /// the format third. The same two status templates as in GetTransportProcessColumns follow,
        /// again without IsVisible.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportShipmentColumns(
            string shortDateFormat,
            string numberFormat)
        {
            // The address fields Street through AddressAddition3 match the address part of the
            // person user list but carry no Content prefix, each passed isVisible false. The list
            // closes with the same four audit columns as the transport process list.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Identifier", "GridIdentifier", true),
                new GridColumnRepresentative("Cost", "GridCost", true),
                new GridColumnRepresentative("AdditionalHandlingDays", "GridAdditionalHandlingDays", true),
                new GridColumnRepresentative("Status", "GridTaskState", true),
                new GridColumnRepresentative("ExpectedArrivalDate", "GridExpectedArrivalDate", shortDateFormat, true, 1, null),
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridTaskState")
                {
                    TemplateName = "DataGridTemplateColumnGenericStatus",
                },
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, ".", "GridTaskTransportState")
                {
                    TemplateName = "DataGridTemplateColumnGenericTransportStatus",
                },
                new GridColumnRepresentative("Street", "GridStreet", false),
                new GridColumnRepresentative("Zipcode", "GridZipcode", false),
                new GridColumnRepresentative("City", "GridCity", false),
                new GridColumnRepresentative("Country", "GridCountry", false),
                new GridColumnRepresentative("AddressAddition", "GridAddressAddition", false),
                new GridColumnRepresentative("AddressAddition2", "GridAddressAddition2", false),
                new GridColumnRepresentative("AddressAddition3", "GridAddressAddition3", false),
                new GridColumnRepresentative("Created", "GridCreated"),
                new GridColumnRepresentative("CreatedBy", "GridCreatedBy"),
                new GridColumnRepresentative("Changed", "GridChanged"),
                new GridColumnRepresentative("LastModifiedBy", "GridLastModifiedBy"),
            };
        }
    }
}
