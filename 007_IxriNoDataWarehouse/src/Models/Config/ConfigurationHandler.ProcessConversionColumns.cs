/*
 * Builds the default grid column lists for a set of process conversion grids and for two article
 * grids, one GridColumnRepresentative per column. Each column pairs a binding path, built from
 * nameof results joined with dots, with a header translation key, a starting visibility and, for
 * some columns, a format, a version, a sort path and a folder key. The five aliases below all name
 * ArticleDeliveryStatusHelper, so nameof through any of them yields the same member names.
 * AugmentProcessStatusArticleColumns appends a shared block of name, position, dimension, price,
 * info and date columns to a caller's list. The receipt note, credit note and two cancellation
 * builders put their own quantity columns before that block, and all but the receipt note add
 * position columns after it. The invoice builder writes a similar block out in full, and the last
 * two methods start from GetArticleColumns.
 */
using AutoMapper.Internal;
using IxriNo.DataWarehouse.ViewModels.Article;
using IxriNo.DataWarehouse.ViewModels.Warehouse;
using MailKit.Net.Imap;
using Microsoft.Graph;
using System.Collections.Generic;
using System.Linq;
using ProcessStatusArticleViewModel = IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper;
using ConvertToReceiptNoteArticleViewModel = IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper;
using ConvertToCreditNoteArticleViewModel = IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper;
using ConvertToCancelledInvoiceArticleViewModel = IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper;
using ConvertToCancelledCreditNoteArticleViewModel = IxriNo.DataWarehouse.Models.Storable.ArticleDeliveryStatusHelper;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        /// <summary>
        /// Appends 47 columns in a fixed order to the list it is given and returns nothing, so the
        /// caller decides what sits before and after them. Entries already in columns are kept, and
        /// the method never checks for duplicate bindings, so calling it twice on one list adds
        /// every column twice. numberFormat goes to the dimension, case and total columns and
        /// longDateFormat to Created and Changed. If columns is null, the first Add throws a
        /// NullReferenceException before anything is appended.
        /// </summary>
        private static void AugmentProcessStatusArticleColumns(string shortDateFormat
                                                               , string longDateFormat
                                                               , string numberFormat
                                                               , List<GridColumnRepresentative> columns)
        {
            // The name column has isBool false and isVisible true, so it starts shown. The rows
            // cannot be identified without it.
            columns.Add(new GridColumnRepresentative(
                            nameof(ProcessStatusArticleViewModel.Name),
                            "GridName",
                            isBool: false,
                            isVisible: true,
                            version: 2
                        ));

            // nameof keeps only the last member name, so
            // nameof(ProcessStatusArticleViewModel.Position.PosColumn) gives "PosColumn" and the
            // interpolation yields the binding "Position.PosColumn". The object initializer runs
            // after the constructor, so the FolderTranslationCode set here replaces whatever value
            // the constructor left in it. This column shares the GridPosition folder key with the
            // two position columns after it.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.PosColumn)}",
                            "GridPosition",
                            isBool: false,
                            isVisible: true,
                            version: 2
                        )
            { FolderTranslationCode = "GridPosition" });

            // The column shows PositionColumn but sorts on Position.Order through sortMemberPath.
            // Sorting therefore follows the order stored on the position rather than the displayed
            // text.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.PositionColumn)}",
                            "GridPos",
                            isBool: false,
                            isVisible: true,
                            version: 3,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.Order)}"
                        )
            { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.Name" with version 1 in the same GridPosition folder. No
            // sortMemberPath is given, so sorting for this column is whatever the constructor sets
            // up when that argument is left out.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.Name)}",
                            "GridPositionName",
                            isBool: false,
                            isVisible: true,
                            version: 1
                        )
            { FolderTranslationCode = "GridPosition" });


            // Only the header key and isVisible are given here. The other values are left to the
            // constructor defaults.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Barcode)}",
                            "GridBarcode",
                            isVisible: true));

            // Height opens the dimension block. Each dimension column passes numberFormat as the
            // named format argument and sets FolderTranslationCode to GridDimensions, so all
            // fourteen columns in the block share one folder key and the single number format the
            // caller supplied. Height, width, length, volume and weight start visible; the case
            // and total columns further down start hidden.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Height)}",
                            "GridHeight",
                            format: numberFormat,
                            isVisible: true,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.Width", with the same format, folder, visibility and version as
            // the height column.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Width)}",
                            "GridWidth",
                            format: numberFormat,
                            isVisible: true,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.Length"; same settings as height and width.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Length)}",
                            "GridLength",
                            format: numberFormat,
                            isVisible: true,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.Volume"; same settings as the other visible dimensions.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Volume)}",
                            "GridVolume",
                            format: numberFormat,
                            isVisible: true,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Weight is the last visible dimension column; the columns after it in this block all
            // pass isVisible false.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Weight)}",
                            "GridWeight",
                            format: numberFormat,
                            isVisible: true,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // The Case* columns mirror the five visible dimension columns with the same number
            // format, folder key and version, but they start hidden, so they appear only once a
            // user turns them on.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.CaseHeight)}",
                            "GridCaseHeight",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.CaseWidth"; hidden, numberFormat, GridDimensions.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.CaseWidth)}",
                            "GridCaseWidth",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.CaseLength"; hidden, numberFormat, GridDimensions.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.CaseLength)}",
                            "GridCaseLength",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.CaseVolume"; hidden, numberFormat, GridDimensions.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.CaseVolume)}",
                            "GridCaseVolume",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.CaseWeight", the last of the five case columns.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.CaseWeight)}",
                            "GridCaseWeight",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });


            // The four total columns for net and gross weight and volume stay in the
            // GridDimensions folder and use numberFormat like the dimensions. All four start
            // hidden and carry version 1.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.TotalNetWeight)}",
                            "GridTotalNetWeight",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.TotalGrossWeight"; same settings as the net weight total above.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.TotalGrossWeight)}",
                            "GridTotalGrossWeight",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // Binds to "Summary.TotalNetVolume"; hidden, numberFormat, GridDimensions.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.TotalNetVolume)}",
                            "GridTotalNetVolume",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // TotalGrossVolume closes the dimension block; the next columns have no format and no
            // folder key.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.TotalGrossVolume)}",
                            "GridTotalGrossVolume",
                            format: numberFormat,
                            isVisible: false,
                            version: 1)
            { FolderTranslationCode = "GridDimensions" });

            // The three addition columns start hidden. The info columns further down, by contrast,
            // start visible.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Addition)}",
                            "GridAddition",
                            isVisible: false)
            );

            // Binds to "Summary.Addition2"; like the first addition column it sets only the header
            // key and isVisible.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Addition2)}",
                            "GridAddition2",
                            isVisible: false)
            );

            // Binds to "Summary.Addition3", the last of the three hidden addition columns.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Addition3)}",
                            "GridAddition3",
                            isVisible: false)
            );
            // Each price group has a display column and a separate raw value. The grid shows the
            // display column, while sortMemberPath points at the underlying price, so sorting uses
            // the value and not the formatted text. Group 1's default and hourly prices are the
            // only price columns visible by default; groups 2 to 5 start hidden.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1GeneralPriceColumn)}",
                            "GridPriceGroup1DefaultPrice",
                            isBool: false,
                            isVisible: true,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1GeneralPrice)}")
            );


            // The hourly price of group 1 is shown like the default price, and it sorts
            // on Price1DynamicPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1DynamicPriceColumn)}",
                            "GridPriceGroup1HourlyPrice",
                            isBool: false,
                            isVisible: true,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1DynamicPrice)}"));


            // The discountable flags are bool columns and start hidden. They use version 3, unlike
            // the price columns, which use 4.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1GeneralIsDiscountable)}",
                            "GridPriceGroup1IsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 1's hourly discountable flag, a hidden bool column at version 3 like the
            // default-price flag before it.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1DynamicIsDiscountable)}",
                            "GridPriceGroup1HourlyIsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Groups 2 to 5 repeat group 1's four columns in the same order (default price, hourly
            // price, default discountable flag, hourly discountable flag), with the same versions
            // and the same pattern of sort paths. They differ only in the group number in binding,
            // header key and sort path, and in that every one of them starts hidden. Adding a
            // price group means four entries here and four more in
            // GetProcessConvertToInvoiceColumns, which writes out the same block.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2GeneralPriceColumn)}",
                            "GridPriceGroup2DefaultPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2GeneralPrice)}"));


            // Group 2 hourly price: displays Price2DynamicPriceColumn and sorts on
            // Price2DynamicPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2DynamicPriceColumn)}",
                            "GridPriceGroup2HourlyPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2DynamicPrice)}"));


            // Group 2 default discountable flag, hidden bool column at version 3.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2GeneralIsDiscountable)}",
                            "GridPriceGroup2IsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 2 hourly discountable flag, the last of group 2's four columns.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2DynamicIsDiscountable)}",
                            "GridPriceGroup2HourlyIsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 3 default price: displays Price3GeneralPriceColumn and sorts on
            // Price3GeneralPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3GeneralPriceColumn)}",
                            "GridPriceGroup3DefaultPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3GeneralPrice)}"));


            // Group 3 hourly price: displays Price3DynamicPriceColumn and sorts on
            // Price3DynamicPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3DynamicPriceColumn)}",
                            "GridPriceGroup3HourlyPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3DynamicPrice)}"));


            // Group 3 default discountable flag, hidden bool at version 3.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3GeneralIsDiscountable)}",
                            "GridPriceGroup3IsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 3 hourly discountable flag.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3DynamicIsDiscountable)}",
                            "GridPriceGroup3HourlyIsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 4 default price: displays Price4GeneralPriceColumn and sorts on
            // Price4GeneralPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4GeneralPriceColumn)}",
                            "GridPriceGroup4DefaultPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4GeneralPrice)}"));


            // Group 4 hourly price: displays Price4DynamicPriceColumn and sorts on
            // Price4DynamicPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4DynamicPriceColumn)}",
                            "GridPriceGroup4HourlyPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4DynamicPrice)}"));


            // Group 4 default discountable flag, hidden bool at version 3.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4GeneralIsDiscountable)}",
                            "GridPriceGroup4IsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 4 hourly discountable flag.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4DynamicIsDiscountable)}",
                            "GridPriceGroup4HourlyIsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 5 default price: displays Price5GeneralPriceColumn and sorts on
            // Price5GeneralPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5GeneralPriceColumn)}",
                            "GridPriceGroup5DefaultPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5GeneralPrice)}"));

            // Group 5 hourly price: displays Price5DynamicPriceColumn and sorts on
            // Price5DynamicPrice.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5DynamicPriceColumn)}",
                            "GridPriceGroup5HourlyPrice",
                            isBool: false,
                            isVisible: false,
                            version: 4,
                            sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5DynamicPrice)}"));


            // Group 5 default discountable flag, hidden bool at version 3.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5GeneralIsDiscountable)}",
                            "GridPriceGroup5IsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // Group 5 hourly discountable flag, the last of the twenty price group columns.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5DynamicIsDiscountable)}",
                            "GridPriceGroup5HourlyIsDiscountable",
                            isBool: true,
                            isVisible: false,
                            version: 3));


            // The info columns start visible, and their other values come from the constructor
            // defaults.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Info)}",
                            "GridInfo",
                            isVisible: true));

            // Binds to "Summary.Info2", with the same settings as the first info column.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Info2)}",
                            "GridInfo2",
                            isVisible: true));

            // Binds to "Summary.Info3", the last of the three visible info columns.
            columns.Add(new GridColumnRepresentative(
                            $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Info3)}",
                            "GridInfo3",
                            isVisible: true));


            // Created gets longDateFormat as its third positional argument rather than through a
            // named argument, starts hidden and carries version 1. The two date columns are the
            // last entries this method appends, so in callers that add more columns afterwards
            // they sit between the shared block and those columns.
            columns.Add(new GridColumnRepresentative(
                            nameof(ProcessStatusArticleViewModel.Created),
                            "GridCreated",
                            longDateFormat,
                            isVisible: false,
                            version: 1
                            ));

            // Changed mirrors Created: the long date format passed positionally, hidden at first,
            // version 1.
            columns.Add(new GridColumnRepresentative(
                            nameof(ProcessStatusArticleViewModel.Changed),
                            "GridChanged",
                            longDateFormat,
                            isVisible: false,
                            version: 1
                            ));
        }
        /// <summary>
        /// Returns the receipt note column set: six leading columns for the quantities and the
        /// internal note, then the 47 shared columns from AugmentProcessStatusArticleColumns, 53
        /// entries in all. The three format strings are passed on to that method as received.
        /// Nothing is appended after the shared block, so unlike the credit note and cancellation
        /// builders this list has no billing type and no position price, account or cost center
        /// columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToReceiptNoteColumns(string shortDateFormat
                                                                                            , string longDateFormat
                                                                                            , string numberFormat)
        {
            // A new list on each call, so a caller can reorder or change this list without
            // affecting the list another call returns.
            var retVal = new List<GridColumnRepresentative>();


            // Every quantity column starts visible. Only the retrieved and wanted quantities carry
            // version 2.
            retVal.Add(new GridColumnRepresentative(
                                   nameof(ConvertToReceiptNoteArticleViewModel.DeliveredQuantityGridColumn),
                                   "GridDeliveredQuantity",
                                   isVisible: true));

            // The binding is the bare member name RetreivedQuantityDeltaGridColumn with no parent
            // prefix, so it reads directly off the row object; nameof ties the string to the
            // member, so the spelling must match the member declaration or the code does not
            // compile.
            retVal.Add(new GridColumnRepresentative(
                                   nameof(ConvertToReceiptNoteArticleViewModel.RetreivedQuantityDeltaGridColumn),
                                   "GridRetreivedQuantityDelta",
                                   isVisible: true));

            // This column binds RetreivedQuantityGridColumn but uses the header key
            // GridReturnedQuantity; the invoice builder gives the same binding the key
            // GridRetreivedQuantity, so the two grids look up different translations for it.
            retVal.Add(new GridColumnRepresentative(
                                  nameof(ConvertToReceiptNoteArticleViewModel.RetreivedQuantityGridColumn),
                                  "GridReturnedQuantity",
                                  isBool: false,
                                  isVisible: true,
                                  version: 2));

            // Billed quantity column, left at the constructor defaults apart from being visible.
            retVal.Add(new GridColumnRepresentative(
                                  nameof(ConvertToReceiptNoteArticleViewModel.BilledQuantityGridColumn),
                                   "GridBilledQuantity",
                                   isVisible: true));

            // Wanted quantity uses the header key PositionAmount here. The same binding appears as
            // GridWantedQuantity in the invoice set, as GridBilledQuantity in the credit note set
            // and as GridQuantity in both cancellation sets, so each grid looks up its own label
            // for it.
            retVal.Add(new GridColumnRepresentative(
                                  nameof(ConvertToReceiptNoteArticleViewModel.WantedQuantityGridColumn),
                                  "PositionAmount",
                                  isBool: false,
                                  isVisible: true,
                                  version: 2));

            // The internal note is the last column placed ahead of the shared block; it starts
            // visible with the other values at their defaults.
            retVal.Add(new GridColumnRepresentative(
                                   nameof(ConvertToReceiptNoteArticleViewModel.InternalNote),
                                   "GridInternalNote",
                                   isVisible: true));

            // The order of this call sets the list order: quantities and the note come first,
            // followed by name, position, dimension, addition, price, info and date columns.
            // Moving this call above the Adds would put the shared block at the front of the grid
            // list.
            AugmentProcessStatusArticleColumns(shortDateFormat, longDateFormat, numberFormat, retVal);

            // The list is returned as built, with 53 entries.
            return retVal;
        }

        /// <summary>
        /// Builds the invoice column set in one collection initializer instead of calling
        /// AugmentProcessStatusArticleColumns. It holds five quantity columns, name, three position
        /// columns, eight further position columns (factor, account, cost center, counter cost
        /// center, single price, net total, total and discount), then additions, the twenty price
        /// group columns, info and dates, 45 entries in all. It leaves out the barcode, dimension,
        /// case and total columns of the shared block, so changes to the shared price, info or date
        /// columns have to be repeated here by hand.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToInvoiceColumns(string shortDateFormat
                                                                                        , string longDateFormat
                                                                                        , string numberFormat)
        {
            // The collection initializer calls Add once per entry in source order, so the list
            // order is the order written here. The first entry uses the
            // ConvertToReceiptNoteArticleViewModel alias and the rest
            // ProcessStatusArticleViewModel; both name ArticleDeliveryStatusHelper, so the
            // bindings come out the same. The name column passes only isVisible, leaving isBool
            // and version to the constructor, where the shared block gives it version 2. The
            // position columns follow the position name directly, before the additions, whereas
            // the credit note and cancellation builders append them after the dates.
            var retVal = new List<GridColumnRepresentative>()
            {
                new GridColumnRepresentative(
                    nameof(ConvertToReceiptNoteArticleViewModel.WantedQuantityGridColumn),
                    "GridWantedQuantity",
                    isVisible: true),

               new GridColumnRepresentative(
                   nameof(ProcessStatusArticleViewModel.DeliveredQuantityGridColumn),
                   "GridDeliveredQuantity",
                   isVisible: true),

                 new GridColumnRepresentative(
                    nameof(ProcessStatusArticleViewModel.RetreivedQuantityDeltaGridColumn),
                    "GridReturnedDeltaQuantity",
                    isVisible: true),

                 new GridColumnRepresentative(
                    nameof(ProcessStatusArticleViewModel.RetreivedQuantityGridColumn),
                    "GridRetreivedQuantity",
                    isVisible: true),

                 new GridColumnRepresentative(
                    nameof(ProcessStatusArticleViewModel.BilledQuantityGridColumn),
                    "GridBilledQuantity",
                    isVisible: true),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Name)}",
                    "GridName",
                    isVisible: true),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.PosColumn)}",
                    "GridPosition",
                    isBool: false,
                    isVisible: true,
                    version: 2)
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.PositionColumn)}",
                    "GridPos",
                    isBool: false,
                    isVisible: true,
                    version: 3,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.Order)}")
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.Name)}",
                    "GridPositionName",
                    isBool: false,
                    isVisible: true,
                    version: 1)
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.DayFactorColumn)}",
                    "GridFactor",
                    isBool: false,
                    isVisible: false)
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.Account)}",
                    "GridAccount",
                    isBool: false,
                    isVisible: false)
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.CostCenter)}",
                    "GridCostCenter",
                    isBool: false,
                    isVisible: false)
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.CounterCostCenter)}",
                    "GridCounterCostCenter",
                    isBool: false,
                    isVisible: false)
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.SinglePrice)}",
                    "GridSinglePrice",
                    isBool: false,
                    isVisible: false,
                    version: 1,
                    sortMemberPath: "Total")
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.TotalNetDisplayColumn)}",
                    "GridSubtotalFull",
                    isBool: false,
                    isVisible: true,
                    version: 1,
                    sortMemberPath: "SubtotalDiscounted")
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.TotalDisplayColumn)}",
                    "GridTotalFull",
                    isBool: false,
                    isVisible: false,
                    version: 1,
                    sortMemberPath: "Total")
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Position)}.{nameof(ProcessStatusArticleViewModel.Position.DiscountColumn)}",
                    "GridDiscount",
                    isBool: false,
                    isVisible: false,
                    version: 1,
                    sortMemberPath: "Discount")
                    { FolderTranslationCode = "GridPosition" },

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Addition)}",
                    "GridAddition",
                    isVisible: false),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Addition2)}",
                    "GridAddition2",
                    isVisible: false),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Addition3)}",
                    "GridAddition3",
                    isVisible: false),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1GeneralPriceColumn)}",
                    "GridPriceGroup1DefaultPrice",
                    isBool: false,
                    isVisible: true,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1GeneralPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1DynamicPriceColumn)}",
                    "GridPriceGroup1HourlyPrice",
                    isBool: false,
                    isVisible: true,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1DynamicPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1GeneralIsDiscountable)}",
                    "GridPriceGroup1IsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price1DynamicIsDiscountable)}",
                    "GridPriceGroup1HourlyIsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2GeneralPriceColumn)}",
                    "GridPriceGroup2DefaultPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2GeneralPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2DynamicPriceColumn)}",
                    "GridPriceGroup2HourlyPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2DynamicPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2GeneralIsDiscountable)}",
                    "GridPriceGroup2IsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price2DynamicIsDiscountable)}",
                    "GridPriceGroup2HourlyIsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3GeneralPriceColumn)}",
                    "GridPriceGroup3DefaultPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3GeneralPrice)}"),

                new GridColumnRepresentative(
                     $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3DynamicPriceColumn)}",
                    "GridPriceGroup3HourlyPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3DynamicPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3GeneralIsDiscountable)}",
                    "GridPriceGroup3IsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price3DynamicIsDiscountable)}",
                    "GridPriceGroup3HourlyIsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4GeneralPriceColumn)}",
                    "GridPriceGroup4DefaultPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4GeneralPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4DynamicPriceColumn)}",
                    "GridPriceGroup4HourlyPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4DynamicPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4GeneralIsDiscountable)}",
                    "GridPriceGroup4IsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price4DynamicIsDiscountable)}",
                    "GridPriceGroup4HourlyIsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5GeneralPriceColumn)}",
                    "GridPriceGroup5DefaultPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5GeneralPrice)}"),

                new GridColumnRepresentative(
                     $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5DynamicPriceColumn)}",
                    "GridPriceGroup5HourlyPrice",
                    isBool: false,
                    isVisible: false,
                    version: 4,
                    sortMemberPath: $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5DynamicPrice)}"),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5GeneralIsDiscountable)}",
                    "GridPriceGroup5IsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Price5DynamicIsDiscountable)}",
                    "GridPriceGroup5HourlyIsDiscountable",
                    isBool: true,
                    isVisible: false,
                    version: 3),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Info)}",
                    "GridInfo",
                    isVisible: true),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Info2)}",
                    "GridInfo2",
                    isVisible: true),

                new GridColumnRepresentative(
                    $"{nameof(ProcessStatusArticleViewModel.Summary)}.{nameof(ProcessStatusArticleViewModel.Summary.Info3)}",
                    "GridInfo3",
                    isVisible: true),

                new GridColumnRepresentative(
                    nameof(ProcessStatusArticleViewModel.Created),
                    "GridCreated",
                    longDateFormat,
                    isVisible: false,
                    version: 1),

                new GridColumnRepresentative(
                    nameof(ProcessStatusArticleViewModel.Changed),
                    "GridChanged",
                    longDateFormat,
                    isVisible: false,
                    version: 1),
            };

            // Returns the 45 columns in the order of the initializer above.
            return retVal;
        }

        /// <summary>
        /// Returns the credit note set: the wanted quantity under the header key GridBilledQuantity
        /// and the credited quantity, then the 47 shared columns, then billing type and eight
        /// position columns. That gives 2 + 47 + 9 = 58 entries. Unlike the receipt note builder,
        /// the position price, account and cost center columns are appended after the shared block,
        /// so they follow Created and Changed.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToCreditNoteColumns(string shortDateFormat
                                                                                           , string longDateFormat
                                                                                           , string numberFormat)
        {
            // A new list per call, filled in three stages: leading quantities, shared block,
            // trailing position columns.
            var retVal = new List<GridColumnRepresentative>();


            // The wanted quantity is labelled GridBilledQuantity here, a key the receipt note and
            // invoice sets give to BilledQuantityGridColumn instead.
            retVal.Add(new GridColumnRepresentative(
                           nameof(ConvertToCreditNoteArticleViewModel.WantedQuantityGridColumn),
                           "GridBilledQuantity",
                           isVisible: true));

            // Credited quantity column, visible with the other values at the constructor defaults.
            retVal.Add(new GridColumnRepresentative(
                                   nameof(ConvertToCreditNoteArticleViewModel.CreditedQuantityGridColumn),
                                   "GridCreditedQuantity",
                                   isVisible: true));

            // Places the shared block between the two quantity columns and the position columns;
            // every Add below lands after the Changed column it appends last.
            AugmentProcessStatusArticleColumns(shortDateFormat, longDateFormat, numberFormat, retVal);

            // The billing type starts visible and is left at the defaults. It is not placed in the
            // "GridPosition" folder, unlike the position columns that follow it.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.BillingType)}",
                                   "GridBillingType",
                                   isVisible: true));

            // Factor, account, cost center and counter cost center start hidden, yet they stay
            // available for binding.
            retVal.Add(new GridColumnRepresentative(
                                     $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.DayFactorColumn)}",
                                     "GridFactor",
                                     isBool: false,
                                     isVisible: false)
                                     { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.Account", hidden, in the GridPosition folder.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.Account)}",
                                 "GridAccount",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.CostCenter", hidden, in the GridPosition folder.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.CostCenter)}",
                                 "GridCostCenter",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.CounterCostCenter", the last of the four hidden bookkeeping
            // columns.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.CounterCostCenter)}",
                                   "GridCounterCostCenter",
                                   isBool: false,
                                   isVisible: false)
                                   { FolderTranslationCode = "GridPosition" });

            // The single price sorts on the literal path "Total", the same path the total display
            // column uses below. The sort paths in these position columns are plain strings rather
            // than nameof expressions and carry no "Position." prefix, unlike the bindings, so
            // they have to be kept in step with the member names by hand.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.SinglePrice)}",
                                   "GridSinglePrice",
                                   isBool: false,
                                   isVisible: false,
                                   version: 1,
                                   sortMemberPath: "Total")
            { FolderTranslationCode = "GridPosition" });

            // The net total display column is the only one of the four position price columns that
            // starts visible, and it sorts on "SubtotalDiscounted" rather than on its displayed
            // text.
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.TotalNetDisplayColumn)}",
                                  "GridSubtotalFull",
                                  isBool: false,
                                  isVisible: true,
                                  version: 1,
                                  sortMemberPath: "SubtotalDiscounted")
                                  { FolderTranslationCode = "GridPosition" });

            // The total display column starts hidden and sorts on "Total".
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.TotalDisplayColumn)}",
                                  "GridTotalFull",
                                  isBool: false,
                                  isVisible: false,
                                  version: 1,
                                  sortMemberPath: "Total")
                                  { FolderTranslationCode = "GridPosition" });

            // The discount column starts hidden, sorts on "Discount" and is the last entry in the
            // credit note list.
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCreditNoteArticleViewModel.Position.DiscountColumn)}",
                                  "GridDiscount",
                                  isBool: false,
                                  isVisible: false,
                                  version: 1,
                                  sortMemberPath: "Discount")
                                  { FolderTranslationCode = "GridPosition" });

            // Returns the 58 columns in the order added.
            return retVal;
        }

        /// <summary>
        /// Returns the cancelled invoice set with the same shape as the credit note set: two
        /// quantity columns, the 47 shared columns, then billing type and eight position columns,
        /// 58 entries. Only the two leading columns differ: the wanted quantity under the header
        /// key GridQuantity and CancelledBilledQuantityGridColumn under GridCancelledQuantity.
        /// Everything from the shared block onward matches the credit note builder entry for entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToCancelledInvoiceColumns(string shortDateFormat
                                                                                                 , string longDateFormat
                                                                                                 , string numberFormat)
        {
            // A new list per call.
            var retVal = new List<GridColumnRepresentative>();


            // The wanted quantity appears here under the header key GridQuantity.
            retVal.Add(new GridColumnRepresentative(
                               nameof(ConvertToCancelledInvoiceArticleViewModel.WantedQuantityGridColumn),
                               "GridQuantity",
                               isVisible: true));

            // Cancelled billed quantity, visible, other values at the constructor defaults.
            retVal.Add(new GridColumnRepresentative(
                                   nameof(ConvertToCancelledInvoiceArticleViewModel.CancelledBilledQuantityGridColumn),
                                   "GridCancelledQuantity",
                                   isVisible: true));

            // The shared block follows the two quantity columns; the position columns below come
            // after its date columns.
            AugmentProcessStatusArticleColumns(shortDateFormat, longDateFormat, numberFormat, retVal);

            // Billing type is visible and has no folder key, like in the credit note set.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.BillingType)}",
                                   "GridBillingType",
                                   isVisible: true));

            // Factor binds "Position.DayFactorColumn" and starts hidden in the GridPosition
            // folder.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.DayFactorColumn)}",
                                 "GridFactor",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.Account", hidden.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.Account)}",
                                 "GridAccount",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.CostCenter", hidden.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.CostCenter)}",
                                 "GridCostCenter",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.CounterCostCenter", hidden.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.CounterCostCenter)}",
                                   "GridCounterCostCenter",
                                   isBool: false,
                                   isVisible: false)
                                   { FolderTranslationCode = "GridPosition" });

            // Single price is hidden and sorts on the literal "Total", as in the credit note set.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.SinglePrice)}",
                                   "GridSinglePrice",
                                   isBool: false,
                                   isVisible: false,
                                   version: 1,
                                   sortMemberPath: "Total")
            { FolderTranslationCode = "GridPosition" });

            // Net total is the visible price column and sorts on "SubtotalDiscounted".
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.TotalNetDisplayColumn)}",
                                  "GridSubtotalFull",
                                  isBool: false,
                                  isVisible: true,
                                  version: 1,
                                  sortMemberPath: "SubtotalDiscounted")
                                  { FolderTranslationCode = "GridPosition" });

            // Total is hidden and sorts on "Total".
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.TotalDisplayColumn)}",
                                  "GridTotalFull",
                                  isBool: false,
                                  isVisible: false,
                                  version: 1,
                                  sortMemberPath: "Total")
                                  { FolderTranslationCode = "GridPosition" });

            // Discount is hidden, sorts on "Discount" and closes the list.
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCancelledInvoiceArticleViewModel.Position)}.{nameof(ConvertToCancelledInvoiceArticleViewModel.Position.DiscountColumn)}",
                                  "GridDiscount",
                                  isBool: false,
                                  isVisible: false,
                                  version: 1,
                                  sortMemberPath: "Discount")
                                  { FolderTranslationCode = "GridPosition" });

            // Returns the 58 columns.
            return retVal;
        }
        /// <summary>
        /// Returns the cancelled credit note set, identical to the cancelled invoice set except for
        /// the second column, which binds CancelledCreditedQuantityGridColumn. Both cancellation
        /// sets use the header key GridCancelledQuantity for that column, so the two grids show the
        /// same label for different quantities. The list again holds 2 + 47 + 9 = 58 entries.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessConvertToCancelledCreditNoteColumns(string shortDateFormat
                                                                                                    , string longDateFormat
                                                                                                    , string numberFormat)
        {
            // A new list per call.
            var retVal = new List<GridColumnRepresentative>();

            // Wanted quantity under the header key GridQuantity, as in the cancelled invoice set.
            retVal.Add(new GridColumnRepresentative(
                               nameof(ConvertToCancelledCreditNoteArticleViewModel.WantedQuantityGridColumn),
                               "GridQuantity",
                               isVisible: true));

            // Cancelled credited quantity, visible with the other values at the constructor
            // defaults.
            retVal.Add(new GridColumnRepresentative(
                                   nameof(ConvertToCancelledCreditNoteArticleViewModel.CancelledCreditedQuantityGridColumn),
                                   "GridCancelledQuantity",
                                   isVisible: true));

            // Shared block between the quantity columns and the position columns.
            AugmentProcessStatusArticleColumns(shortDateFormat, longDateFormat, numberFormat, retVal);

            // Billing type, visible and without a folder key.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.BillingType)}",
                                   "GridBillingType",
                                   isVisible: true));

            // Factor binds "Position.DayFactorColumn", hidden in the GridPosition folder.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.DayFactorColumn)}",
                                 "GridFactor",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.Account", hidden.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.Account)}",
                                 "GridAccount",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.CostCenter", hidden.
            retVal.Add(new GridColumnRepresentative(
                                 $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.CostCenter)}",
                                 "GridCostCenter",
                                 isBool: false,
                                 isVisible: false)
                                 { FolderTranslationCode = "GridPosition" });

            // Binds to "Position.CounterCostCenter", hidden.
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.CounterCostCenter)}",
                                   "GridCounterCostCenter",
                                   isBool: false,
                                   isVisible: false)
                                   { FolderTranslationCode = "GridPosition" });

            // Single price, hidden, sorting on the literal "Total".
            retVal.Add(new GridColumnRepresentative(
                                   $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.SinglePrice)}",
                                   "GridSinglePrice",
                                   isBool: false,
                                   isVisible: false,
                                   version: 1,
                                   sortMemberPath: "Total")
                                   { FolderTranslationCode = "GridPosition" });

            // Net total, the visible price column, sorting on "SubtotalDiscounted".
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.TotalNetDisplayColumn)}",
                                  "GridSubtotalFull",
                                  isBool: false,
                                  isVisible: true,
                                  version: 1,
                                  sortMemberPath: "SubtotalDiscounted")
                                  { FolderTranslationCode = "GridPosition" });

            // Total, hidden, sorting on "Total".
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.TotalDisplayColumn)}",
                                  "GridTotalFull",
                                  isBool: false,
                                  isVisible: false,
                                  version: 1,
                                  sortMemberPath: "Total")
                                  { FolderTranslationCode = "GridPosition" });

            // Discount, hidden, sorting on "Discount"; the last entry.
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position)}.{nameof(ConvertToCancelledCreditNoteArticleViewModel.Position.DiscountColumn)}",
                                  "GridDiscount",
                                  isBool: false,
                                  isVisible: false,
                                  version: 1,
                                  sortMemberPath: "Discount")
                                  { FolderTranslationCode = "GridPosition" });

            // Returns the 58 columns.
            return retVal;
        }

        /// <summary>
        /// Returns the columns from GetArticleColumns in the same order, copied into a new list.
        /// The three format strings are passed straight through. AddRange copies references, so the
        /// columns are the same objects GetArticleColumns returned; only the list itself is new.
        /// </summary>
        private static List<GridColumnRepresentative> GetShortArticleColumns(string shortDateFormat
                                                                             , string longDateFormat
                                                                             , string numberFormat)
        {
            // The new list receives the article columns; adding to or removing from it leaves the
            // list GetArticleColumns returned untouched.
            var retVal = new List<GridColumnRepresentative>();

            // Appends every article column in its original order; no column is added, removed or
            // changed here.
            retVal.AddRange(GetArticleColumns(shortDateFormat, longDateFormat, numberFormat));

            // Returns the copied list.
            return retVal;
        }

        /// <summary>
        /// Builds the position disposal grid: a delivered flag and a delivery comment first, then
        /// the article columns with all but six hidden, then whatever AddBindingPrefix returns for
        /// those columns and the member name Article. The visibility pass runs before
        /// AddBindingPrefix is called, so that call already receives the adjusted IsVisible values.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionDisposalArticleColumns(string shortDateFormat
                                                                                        , string longDateFormat
                                                                                        , string numberFormat)
        {
            // A new list per call; the two columns below are placed ahead of all article columns.
            var retVal = new List<GridColumnRepresentative>();

            // The delivered flag is a bool column and starts visible.
            retVal.Add(new GridColumnRepresentative(
                               nameof(PositionDisposalArticleViewModel.ArticleIsDelivered),
                               "GridIsDelivered",
                               isBool: true,
                               isVisible: true));

            // The comment column is bound through LastDeliveryADSH, and it starts visible.
            retVal.Add(new GridColumnRepresentative(
                                  $"{nameof(PositionDisposalArticleViewModel.LastDeliveryADSH)}.{nameof(PositionDisposalArticleViewModel.LastDeliveryADSH.Comment)}",
                                  "GridComment",
                                  isBool: false,
                                  isVisible: true));

            // Fetched once and used twice: as the unprefixed entries added below and as the input
            // to AddBindingPrefix.
            var articleColumns = GetArticleColumns(shortDateFormat, longDateFormat, numberFormat);

            // Every column is hidden first and then shown again only if its binding equals one of
            // six member names. String == is an exact, case-sensitive ordinal comparison of the
            // whole binding, so a column bound to "ArticleNumber" is shown while one bound to a
            // dotted path such as "Summary.ArticleNumber" stays hidden. If no binding matches,
            // every article column ends up hidden.
            foreach (var col in articleColumns)
            {
                // Assigning a property through the foreach variable only compiles because
                // GridColumnRepresentative is a class, so this changes the objects held in
                // articleColumns, the same ones added to retVal below.
                col.IsVisible = false;

                // The names come from ArticleListViewModel through nameof, so only the member name
                // strings matter here, not the type the columns were built from: article number,
                // serial number, scan codes, barcode, available and broken.
                if (col.Binding == nameof(ArticleListViewModel.ArticleNumber)
                   || col.Binding == nameof(ArticleListViewModel.SerialNumber)
                   || col.Binding == nameof(ArticleListViewModel.ScanCodesColumn)
                   || col.Binding == nameof(ArticleListViewModel.Barcode)
                   || col.Binding == nameof(ArticleListViewModel.IsAvailable)
                   || col.Binding == nameof(ArticleListViewModel.IsBroken)
                   )
                {
                    // Re-shows a matching column, overriding the reset above.
                    col.IsVisible = true;
                }
            }

            // The unprefixed article columns follow the delivered flag and comment, with
            // visibility as set by the loop.
            retVal.AddRange(articleColumns);

            // Appended last, after the unprefixed article columns, with the member name Article
            // passed to AddBindingPrefix as its prefix argument.
            retVal.AddRange(AddBindingPrefix(articleColumns, nameof(PositionDisposalArticleViewModel.Article)));

            // Returns the delivered flag, the comment, the article columns and the
            // AddBindingPrefix result, in that order.
            return retVal;
        }
    }
}
