/*
 * Builds the column descriptions for the logistics grids and the selection lists that go with
 * them, as lists of GridColumnRepresentative, with one private static factory per grid inside the
 * partial ConfigurationHandler class. Every call builds a new list and new entries, so a caller
 * can change what it gets back without affecting later calls. Each entry pairs a property path on
 * the row object with a code such as GridName, and can add a column type, a template name, a
 * format, visibility, a sort path or a version. The caller passes in the date and number format
 * strings. GetSelectableArticleColumns is the only factory that builds on others: it composes
 * GetArticleColumns, AddBindingPrefix and GenerateGenericPropertyColumns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;

namespace IxriNo.DataWarehouse.Models.Config
{
    public partial class ConfigurationHandler
    {
        #region Grids

        #region Logistic

        #region Transport

        #region TransportPackage

        /// <summary>
        /// Columns for the transport package grid, sixteen entries in the order written. Identity
        /// and measurement columns come first, then the owning process identifier through the
        /// nested path SourceProcess.Identifier. Status appears both as a text column and as two
        /// template columns. The volume and weight check templates follow, and the four audit
        /// columns Created, CreatedBy, Changed and LastModifiedBy close the list. Each audit entry
        /// uses the five-argument form with false, false, 1, the same shape the other grids here
        /// use for those columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportPackageColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // Two entries carry the code GridTaskState: the Status text column and the template
            // column bound to ".". A code alone therefore does not pick out a single column in
            // this list. In WPF binding syntax "." names the source object itself, so if the path
            // is used as a binding, the two generic status templates get the whole package rather
            // than one property. VolumeIsOK and WeightIsOK share DataGridTemplateColumnBoundStatus
            // and differ only in path and code. This shows that one template serves any bound
            // flag.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Identifier", "GridIdentifier"),

                new GridColumnRepresentative
                (
                    "Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "Description",
                    "GridDescription"
                ),

                new GridColumnRepresentative
                (
                    "PackageNumber",
                    "GridTransportPackageNumber"
                ),

                new GridColumnRepresentative
                (
                    "Weight",
                    "GridWeight"
                ),

                new GridColumnRepresentative
                (
                    "Volume",
                    "GridVolume"
                ),

                new GridColumnRepresentative
                (
                    "SourceProcess.Identifier",
                    "GridProcess"
                ),

                new GridColumnRepresentative
                (
                    "Status",
                    "GridTaskState"
                ),

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridTaskState"
                )
                {
                    TemplateName = "DataGridTemplateColumnGenericStatus"
                },

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridTaskTransportState"
                )
                {
                    TemplateName = "DataGridTemplateColumnGenericTransportStatus"
                },

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    "VolumeIsOK",
                    "GridVolumeStatus"
                )
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus"
                },

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    "WeightIsOK",
                    "GridWeightStatus"
                )
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus"
                },

                new GridColumnRepresentative
                (
                    "Created",
                    "GridCreated",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "CreatedBy",
                    "GridCreatedBy",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Changed",
                    "GridChanged",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "LastModifiedBy",
                    "GridLastModifiedBy",
                    false,
                    false,
                    1
                )
            };
        }

        #endregion TransportPackage

        #region TransportPackageTemplate

        /// <summary>
        /// Columns for the transport package template grid: name, info, the three dimensions Width,
        /// Height and Length, and weight. These are followed by the same four audit entries as the
        /// package grid, each built with false, false, 1. Unlike the package grid, it has no
        /// identifier, status, process or template columns, so every entry here is a plain text
        /// entry.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportPackageTemplateColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // Apart from the audit block, every entry uses the two-argument form with just a path
            // and a code. A template column added here would need the three-argument form with
            // BoundTemplateColumn plus a TemplateName set in an object initializer, as the package
            // grid above does. Keeping Width, Height and Length next to each other matches the
            // order used in the warehouse entry grid further down.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "Info",
                    "GridInfo"
                ),

                new GridColumnRepresentative
                (
                    "Width",
                    "GridWidth"
                ),

                new GridColumnRepresentative
                (
                    "Height",
                    "GridHeight"
                ),

                new GridColumnRepresentative
                (
                    "Length",
                    "GridLength"
                ),

                new GridColumnRepresentative
                (
                    "Weight",
                    "GridWeight"
                ),

                new GridColumnRepresentative
                (
                    "Created",
                    "GridCreated",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "CreatedBy",
                    "GridCreatedBy",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Changed",
                    "GridChanged",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "LastModifiedBy",
                    "GridLastModifiedBy",
                    false,
                    false,
                    1
                )
            };
        }

        #endregion TransportPackageTemplate

        #region TransportPosition

        /// <summary>
        /// Columns for the transport position grid. Two status templates bound to the whole row
        /// come first. Article data is then read through Article, followed by the charged amount
        /// and serials. Next come the nested identifiers of the related transport process, shipment
        /// and package, each reached through its own object with .Identifier. The audit block
        /// closes the list.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportPositionColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // Article.Name and ChargedAmount pass false, true, 2, while Article.Shortname passes
            // false, false, 2. The second boolean is the only difference between them.
            // SerialsColumn, SourcePosition.PlannedInstallationDate and the three related-object
            // identifiers use the three-argument form ending in true. The planned installation
            // date here has no explicit format, unlike the source position grid, which passes
            // shortDateFormat for the same kind of date.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridTaskState"
                )
                {
                    // The same template name is used for the status column in the package and
                    // source position grids as well. Whatever this name resolves to therefore
                    // renders status in all three grids, and changing or renaming it affects each
                    // of them.
                    TemplateName = "DataGridTemplateColumnGenericStatus"
                },

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridTaskTransportState"
                )
                {
                    TemplateName = "DataGridTemplateColumnGenericTransportStatus"
                },

                new GridColumnRepresentative
                (
                    "Article.Name",
                    "GridName",
                    false,
                    true,
                    2
                ),

                new GridColumnRepresentative
                (
                    "Article.Shortname",
                    "GridShortname",
                    false,
                    false,
                    2
                ),

                new GridColumnRepresentative
                (
                    "ChargedAmount",
                    "GridQuantity",
                    false,
                    true,
                    2
                ),

                new GridColumnRepresentative
                (
                    "SerialsColumn",
                    "GridSerials",
                    true
                ),

                new GridColumnRepresentative
                (
                    "SourcePosition.PlannedInstallationDate",
                    "GridPlannedInstallationDate",
                    true
                ),

                new GridColumnRepresentative
                (
                    "TransportProcess.Identifier",
                    "GridTransportProcess",
                    true
                ),

                new GridColumnRepresentative
                (
                    "TransportShipment.Identifier",
                    "GridTransportShipment",
                    true
                ),

                new GridColumnRepresentative
                (
                    "TransportPackage.Identifier",
                    "GridTransportPackage",
                    true
                ),

                new GridColumnRepresentative
                (
                    "Created",
                    "GridCreated",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "CreatedBy",
                    "GridCreatedBy",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Changed",
                    "GridChanged",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "LastModifiedBy",
                    "GridLastModifiedBy",
                    false,
                    false,
                    1
                )
            };
        }

        #endregion TransportPosition

        #region TransportSourcePosition

        /// <summary>
        /// Columns for the transport source position grid. It has one status template, the content
        /// name and charged amount, article, manufacturer and info columns read from Content, unit,
        /// subgroup, translated name and revision, then two planned installation dates and the
        /// audit block. Paths go one level deep into Content. The selectable variant below goes two
        /// levels, to Content.Content, because its rows wrap a source position in turn.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportSourcePositionColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // Content.PlannedInstallationDate is an explicit TextColumn whose Format comes from
            // the caller's shortDateFormat, so dates follow whatever pattern the caller passes in.
            // SuggestedPlannedInstallationDate instead uses the four-argument form, which takes
            // the format string directly together with true. The code GridName is used twice, once
            // for Content.Name and once for Content.NameTranslated.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridTaskState"
                )
                {
                    // The status template is the first entry, ahead of every text column, as in
                    // the transport position grid, which also opens with its status templates.
                    // Unlike that grid, only the task status template is present here, with no
                    // transport status template.
                    TemplateName = "DataGridTemplateColumnGenericStatus"
                },

                new GridColumnRepresentative
                (
                    "Content.Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "ChargedAmount",
                    "GridQuantity"
                ),

                new GridColumnRepresentative
                (
                    "Content.ArticleNumberColumn",
                    "GridArticleNumber",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Info3Translated",
                    "GridInfo3",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.UnitColumn",
                    "GridUnit",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "SubGroup",
                    "GridPositionSubGroupName",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Content.NameTranslated",
                    "GridName",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Content.RevisionColumn",
                    "GridRevision",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.PlannedInstallationDate", "GridPlannedInstallationDate")
                {
                    Format = shortDateFormat
                },

                new GridColumnRepresentative
                (
                    "SuggestedPlannedInstallationDate",
                    "GridSuggestedPlannedInstallationDate",
                    shortDateFormat,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Created",
                    "GridCreated",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "CreatedBy",
                    "GridCreatedBy",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Changed",
                    "GridChanged",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "LastModifiedBy",
                    "GridLastModifiedBy",
                    false,
                    false,
                    1
                )
            };
        }

        /// <summary>
        /// Selectable variant of the source position grid. The parameters come in the order long
        /// date, short date, number. The first column binds SelectedQuantity on the row itself.
        /// Item data is read two levels deep at Content.Content, while the wrapped position's own
        /// charged amount sits one level down at Content.ChargedAmount. Besides the text data, it
        /// shows installed and stored amounts, ordered and inquired quantities, connected cost,
        /// subgroup path and a set of status flags.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableTransportSourcePositionColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // The editable SelectedQuantity text box is the only column bound to the wrapper
            // itself; everything else reads through Content. OrderedQuantity and InquiredQuantity
            // use the standard .NET numeric format N2, which gives two decimals with group
            // separators. For example, 1234.5 shows as 1,234.50 under an English culture and as
            // 1.234,50 under a German one. The five status flags at the end, from OfferRequested
            // to HasConnectedOffer, use the bound status template, start hidden through IsVisible
            // = false and carry Version = 2.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.TextBoxColumn,
                    "SelectedQuantity",
                    "GridSelected"
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "Content.ChargedAmount",
                    "GridQuantity"
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.ArticleNumberColumn",
                    "GridArticleNumber",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.Info3Translated",
                    "GridInfo3",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.AmountInstalled",
                    "GridAmountInstalled",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.AmountInTargetStorage",
                    "GridAmountInTargetStorage",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.AmountOrderedForSite",
                    "GridAmountOrderedForSite",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.AmountInSiteSourceWarehouse",
                    "GridAmountInSiteSourceWarehouse",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.UnitColumn",
                    "GridUnit",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.RevisionColumn",
                    "GridRevision",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.PlannedInstallationDate",
                    "GridPlannedInstallationDate",
                    false,
                    false,
                    2
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.OrderedQuantity",
                    "GridOrderedQuantityConnectedPosition",
                    false,
                    false,
                    2
                )
                {
                    Format = "N2"
                },

                new GridColumnRepresentative
                (
                    "Content.Content.InquiredQuantity",
                    "GridInquiredQuantityConnectedPosition",
                    false,
                    false,
                    1
                )
                {
                    Format = "N2"
                },

                new GridColumnRepresentative
                (
                    "Content.Content.ConnectedCost",
                    "GridOrderedCostConnectedPosition",
                    false,
                    false,
                    2
                ),

                new GridColumnRepresentative
                (
                    "Content.Content.PositionSubGroupPath",
                    "GridPositionSubGroupName",
                    false,
                    false,
                    2
                ),

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "Content.Content.PlannedInstallationDate", "GridPlannedInstallationDate")
                {
                    Format = shortDateFormat
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.Content.OfferRequested", "GridOfferRequested")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = false,
                    Version = 2
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.Content.IsCheckedTechnicallyBool", "GridIsCheckedTechnically")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = false,
                    Version = 2
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.Content.IsCheckedFinanciallyBool", "GridIsCheckedFinancially")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = false,
                    Version = 2
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.Content.IsFullyOrdered", "GridIsFullyOrdered")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = false,
                    Version = 2
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.BoundTemplateColumn, "Content.Content.HasConnectedOffer", "GridHasOffer")
                {
                    TemplateName = "DataGridTemplateColumnBoundStatus",
                    IsVisible = false,
                    Version = 2
                }
            };
        }

        #endregion TransportSourcePosition

        #endregion Transport

        #endregion Logistic

        #region Selectable Lists

        /// <summary>
        /// Builds the selectable article list from the regular article columns rather than
        /// repeating them. It starts with an IsSelected check box, then adds every column
        /// GetArticleColumns returns, then passes the combined list to
        /// GenerateGenericPropertyColumns for the article summary. The parameter order here is
        /// short date, long date, number, which differs from several factories in this file. The
        /// arguments are passed on in that same order.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableArticleColumns
        (
            string shortDateFormat,
            string longDateFormat,
            string numberFormat
        )
        {
            // The list starts with one element, the check box under GridSelect. The article
            // columns added later therefore begin at index 1, and the check box stays the first
            // entry whatever GetArticleColumns returns.
            List<GridColumnRepresentative> result = new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridSelect")
            };
            // The article columns are requested with shortDateFormat, longDateFormat, numberFormat
            // in that order. Both date arguments are strings, so swapping them would still compile
            // and only the output would change.
            List<GridColumnRepresentative> articleColumns = GetArticleColumns(shortDateFormat, longDateFormat, numberFormat);
            // This call runs before AddRange, so the prefix applies only to the list
            // GetArticleColumns returned and never reaches the IsSelected check box, which binds
            // to the wrapper directly. The prefix Content matches the Content-rooted paths that
            // the other selectable factories here write out by hand.
            AddBindingPrefix(articleColumns, "Content");
            // Appends the article columns after the check box, in the order GetArticleColumns
            // returned them.
            result.AddRange(articleColumns);
            // Called last, with the whole result list, so it receives the check box and the
            // prefixed article columns together. The path Content.Summary spells out the Content
            // prefix itself, because AddBindingPrefix was applied only to articleColumns and not
            // to anything added after it.
            GenerateGenericPropertyColumns(result, Enum.OwnerType.ArticleSummary, "Content.Summary", 2, "GridGenericProperties");
            // The composed list is returned; the outer list object is new on each call.
            return result;
        }

        /// <summary>
        /// Columns for the selectable serial list: an IsSelected check box, then serial number,
        /// comment, reserved and offered quantities, billed and delivered flags, and the storage
        /// place. Every data path goes through Content, so rows are expected to expose IsSelected
        /// alongside a Content object holding the serial.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableSerialColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // The two flag entries, IsBilled and IsDelivered, pass true, true. The reserved and
            // offered quantities and the storage place pass false, true. Serial number and comment
            // use the plain two-argument form. The check box uses the three-argument form with an
            // explicit CheckBoxColumn type and the code GridSelect, the same code the selectable
            // article list uses.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridSelect"),
                new GridColumnRepresentative
                (
                    "Content.SerialNumber",
                    "GridSerialNumber"
                ),

                new GridColumnRepresentative
                (
                    "Content.CommentColumn",
                    "GridComment"
                ),

                new GridColumnRepresentative
                (
                    "Content.ReservedQuantity",
                    "GridReservedQuantity",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.OfferedQuantity",
                    "GridOfferedQuantity",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.IsBilled",
                    "GridIsSold",
                    true,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.IsDelivered",
                    "GridIsDelivered",
                    true,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.WarehouseStoragePlace",
                    "GridWarehouseStoragePlace",
                    false,
                    true
                )
            };
        }

        /// <summary>
        /// Columns for choosing quantities from storage places: an editable quantity box, the
        /// amount the storage place holds, and the storage place itself. It is the only factory
        /// here that sets an update trigger on its input column.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableWarehouseStoragePlaceArticleColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // SelectedQuantity is a TextBoxColumn, so the user types a number per row instead of
            // ticking a box. Content.Amount beside it shows the available amount for comparison.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.TextBoxColumn,
                    "SelectedQuantity",
                    "GridSelect"
                )
                {
                    // With UpdateSourceTrigger.PropertyChanged, each edit is written to
                    // SelectedQuantity immediately instead of when the cell loses focus, which is
                    // the WPF default for text boxes. Anything that reacts to the selection
                    // therefore sees the new value while the user is still typing. Removing this
                    // line would delay those updates until the user leaves the cell.
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },

                new GridColumnRepresentative
                (
                    "Content.Amount",
                    "GridQuantity"
                ),

                new GridColumnRepresentative
                (
                    "Content.WarehouseStoragePlace",
                    "GridWarehouseStoragePlace"
                )
            };
        }

        #endregion Selectable Lists

        #region PositionWorkUnit

        /// <summary>
        /// Serial list of a position work unit: article name, serial number and article number as
        /// text, then four check boxes for Power, Signal, InOperation and SetupAndProgrammed.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionWorkUnitSerialsColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // Each check box names a second row property through IsEnabledBinding, following the
            // pattern X paired with XIsEnabled, for example Power with PowerIsEnabled. Each step
            // can therefore be enabled separately per row. Adding a step means adding a check box
            // entry here and supplying both the value property and its IsEnabled counterpart on
            // the row type.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "ArticleName",
                    "GridArticle"
                ),

                new GridColumnRepresentative
                (
                    "SerialNumber",
                    "GridSerial"
                ),

                new GridColumnRepresentative
                (
                    "ArticleNumber",
                    "GridArticleNumber"
                ),

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "Power", "GridPower")
                {
                    IsEnabledBinding = "PowerIsEnabled"
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "Signal", "GridSignal")
                {
                    IsEnabledBinding = "SignalIsEnabled"
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "InOperation", "GridInOperation")
                {
                    IsEnabledBinding = "InOperationIsEnabled"
                },

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "SetupAndProgrammed", "GridSetupAndProgrammed")
                {
                    IsEnabledBinding = "SetupAndProgrammedIsEnabled"
                }
            };
        }

        /// <summary>
        /// Switch list of a position work unit: the same three identification columns as the serial
        /// list, plus a Position text column, and no check boxes.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionWorkUnitSwitchColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // The list ends with a trailing comma after its last entry, which C# collection
            // initializers allow. The grid has four entries.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "ArticleName",
                    "GridArticle"
                ),

                new GridColumnRepresentative
                (
                    "SerialNumber",
                    "GridSerial"
                ),

                new GridColumnRepresentative
                (
                    "ArticleNumber",
                    "GridArticleNumber"
                ),

                new GridColumnRepresentative
                (
                    "Position",
                    "GridPosition"
                ),
            };
        }

        #endregion PositionWorkUnit

        #region TransportProcessType

        #region WizardForm

        /// <summary>
        /// Columns for transport process types in the wizard form: the name plus the created and
        /// changed columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportProcessTypeColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // Created and Changed use false, false, 1, like the audit entries in the larger grids.
            // CreatedBy and LastModifiedBy are not part of this shorter list.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        #endregion WizardForm

        #endregion TransportProcessType

        #region TransportShippingType

        #region WizardForm

        /// <summary>
        /// Columns for transport shipping types in the wizard form. They match the process type
        /// columns entry for entry, so a change meant for both lists has to be made in both
        /// factories.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportShippingTypeColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // The three entries share the same codes as the process type list: GridName,
            // GridCreated and GridChanged.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        #endregion WizardForm

        #endregion TransportShippingType

        #region TransportShipmentDuration

        #region WizardForm

        /// <summary>
        /// Columns for transport shipment durations in the wizard form: name, shipping type, source
        /// and target warehouse, number of shipping days, and the created and changed columns.
        /// </summary>
        private static List<GridColumnRepresentative> GetTransportShipmentDurationColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // TransportShippingType, SourceWarehouse and TargetWarehouse bind directly to the
            // related objects rather than to a nested path such as .Name. ShippingDays binds the
            // plain value with no format given.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative("Name", "GridName"),
                new GridColumnRepresentative("TransportShippingType", "GridTransportShippingType"),
                new GridColumnRepresentative("SourceWarehouse", "GridSourceWarehouse"),
                new GridColumnRepresentative("TargetWarehouse", "GridTargetWarehouse"),
                new GridColumnRepresentative("ShippingDays", "GridShippingDays"),
                new GridColumnRepresentative("Created", "GridCreated", false, false, 1),
                new GridColumnRepresentative("Changed", "GridChanged", false, false, 1)
            };
        }

        #endregion WizardForm

        #endregion TransportShipmentDuration

        #region PositionStoragePlace

        /// <summary>
        /// Columns for position storage places: position index, position name, charged amount, the
        /// target storage place as text, and the planned and suggested installation dates, both
        /// formatted with the caller's short date format.
        /// </summary>
        private static List<GridColumnRepresentative> GetPositionStoragePlaceColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // ChargedAmountColumn is the displayed path, and the sixth argument ChargedAmount
            // repeats it without the Column suffix. The unplanned position and installation grids
            // use the same pairing. The storage place is read through
            // TargetWarehouseStoragePlace.WarehouseStoragePlaceString, one level down. Both dates
            // use the four-argument form with shortDateFormat and true.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "PosColumn",
                    "GridPositionIndex"
                ),

                new GridColumnRepresentative
                (
                    "Name",
                    "GridPositionName"
                ),

                new GridColumnRepresentative
                (
                    "ChargedAmountColumn",
                    "GridAmount",
                    false,
                    true,
                    1,
                    "ChargedAmount"
                ),

                new GridColumnRepresentative
                (
                    "TargetWarehouseStoragePlace.WarehouseStoragePlaceString",
                    "GridTargetStoragePlace"
                ),

                new GridColumnRepresentative
                (
                    "PlannedInstallationDate",
                    "GridPlannedInstallationDate",
                    shortDateFormat,
                    true
                ),

                new GridColumnRepresentative
                (
                    "SuggestedPlannedInstallationDate",
                    "GridSuggestedPlannedInstallationDate",
                    shortDateFormat,
                    true
                )
            };
        }

        #endregion PositionStoragePlace

        #region TransportUnplannedPositions

        /// <summary>
        /// Columns for positions not yet planned for transport. A selection check box comes first,
        /// followed by name, description, article number, manufacturer data, the three info
        /// columns, performance period, price group, single price, exchange price and charged
        /// amount. All data is read through Content.
        /// </summary>
        private static List<GridColumnRepresentative> GetUnplannedPositionsForTransportColumns
        (
            string shortDateFormat,
            string numberFormat
        )
        {
            // The check box passes an empty string as its code, unlike the selectable article and
            // serial lists, which use GridSelect. The article number is shown under GridBarcode.
            // Three entries use the six-argument form: single price with Content.SinglePrice,
            // exchange price with Content.ExchangePrice and integer 3, and amount with
            // ChargedAmount.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", ""),

                new GridColumnRepresentative
                (
                    "Content.Name",
                    "GridName",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.Description",
                    "GridDescription",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.ArticleNumberColumn",
                    "GridBarcode",
                    false,
                    true,
                    2
                ),

                new GridColumnRepresentative
                (
                    "Content.ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Info3Translated",
                    "GridInfo3",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.PerformancePeriodColumn",
                    "GridPerfomancePeriod",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.PriceGroupColumn",
                    "GridPriceGroup",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.SinglePriceDisplayColumn",
                    "GridSinglePrice",
                    false,
                    true,
                    2,
                    "Content.SinglePrice"
                ),

                new GridColumnRepresentative
                (
                    "Content.ExchangePriceColumn",
                    "GridExchangePriceProcessCurrency",
                    false,
                    false,
                    3,
                    "Content.ExchangePrice"
                ),

                new GridColumnRepresentative
                (
                    "Content.ChargedAmountColumn",
                    "GridAmount",
                    false,
                    true,
                    2,
                    "ChargedAmount"
                )
            };
        }

        #endregion TransportUnplannedPositions

        #region ProcessWarehouse

        /// <summary>
        /// Columns for the warehouse connections of a process: source warehouse, target warehouse
        /// and an IsSiteConnection check box.
        /// </summary>
        private static List<GridColumnRepresentative> GetProcessWarehouseColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // The check box uses the three-argument form with an explicit CheckBoxColumn type. The
            // two warehouse entries use the two-argument form with no type argument and bind the
            // warehouse objects directly.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "SourceWarehouse",
                    "GridSourceWarehouse"
                ),

                new GridColumnRepresentative
                (
                    "TargetWarehouse",
                    "GridTargetWarehouse"
                ),

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.CheckBoxColumn,
                    "IsSiteConnection",
                    "GridIsSiteConnection"
                )
            };
        }

        #endregion ProcessWarehouse

        #region SiteOrderPosition

        /// <summary>
        /// Columns for site order positions: an editable SelectedQuantity box, then name,
        /// description, article number, manufacturer data and the three info columns, all read
        /// through Content.
        /// </summary>
        private static List<GridColumnRepresentative> GetSiteOrderPositionColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // SelectedQuantity here sets no UpdateSourceTrigger, unlike the storage place
            // selection list, so it keeps whatever trigger the column type applies by default. The
            // article number uses GridBarcode, as in the unplanned positions list. Name,
            // description and article number pass false, true, while the manufacturer and info
            // entries pass only false.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextBoxColumn, "SelectedQuantity", "GridSelectedQuantity"),
                new GridColumnRepresentative
                (
                    "Content.Name",
                    "GridName",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.Description",
                    "GridDescription",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.ArticleNumberColumn",
                    "GridBarcode",
                    false,
                    true
                ),

                new GridColumnRepresentative
                (
                    "Content.ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Content.Info3Translated",
                    "GridInfo3",
                    false
                )
            };
        }

        #endregion SiteOrderPosition

        #region SiteOrderEntry

        /// <summary>
        /// Read-only columns for site order entries: quantity, order date, target date and comment,
        /// then name, description, article number, manufacturer and info data of the related
        /// Position.
        /// </summary>
        private static List<GridColumnRepresentative> GetSiteOrderEntryColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // OrderDate and TargetDate have no Format, unlike the arrival date in the warehouse
            // entry list, which takes shortDateFormat. Position data goes through Position. rather
            // than Content., because each row here points to a position instead of wrapping it for
            // selection.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "Quantity",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "OrderDate",
                    "GridOrderDate"
                ),

                new GridColumnRepresentative
                (
                    "TargetDate",
                    "GridTargetDate"
                ),

                new GridColumnRepresentative
                (
                    "Comment",
                    "GridComment"
                ),

                new GridColumnRepresentative
                (
                    "Position.Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "Position.Description",
                    "GridDescription"
                ),

                new GridColumnRepresentative
                (
                    "Position.ArticleNumberColumn",
                    "GridBarcode"
                ),

                new GridColumnRepresentative
                (
                    "Position.ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.Info3Translated",
                    "GridInfo3",
                    false
                )
            };
        }

        /// <summary>
        /// Editable variant of the site order entry columns. It is identical to
        /// GetSiteOrderEntryColumns entry for entry, except that Comment is a TextBoxColumn.
        /// </summary>
        private static List<GridColumnRepresentative> GetSiteOrderEntryEditableColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // Because the two lists are otherwise the same, adding, removing or reordering a
            // column in only one of them makes the read-only and editable views differ.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "Quantity",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "OrderDate",
                    "GridOrderDate"
                ),

                new GridColumnRepresentative
                (
                    "TargetDate",
                    "GridTargetDate"
                ),

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.TextBoxColumn,
                    "Comment",
                    "GridComment"
                ),

                new GridColumnRepresentative
                (
                    "Position.Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "Position.Description",
                    "GridDescription"
                ),

                new GridColumnRepresentative
                (
                    "Position.ArticleNumberColumn",
                    "GridBarcode"
                ),

                new GridColumnRepresentative
                (
                    "Position.ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Position.Info3Translated",
                    "GridInfo3",
                    false
                )
            };
        }

        #endregion SiteOrderEntry

        #region InstallationHandlerPosition

        /// <summary>
        /// Position columns for the installation handler, the longest list here. It covers the
        /// index and name template, icon columns for IgnoreForDispo and OptionalPosition, article
        /// and manufacturer data, pricing, amount and stock, unit, discount, account and tax,
        /// totals, last checkup, flags, ordered quantity and cost, subgroup path, revision,
        /// connected order dates and installation dates. The two icon columns pass an empty code
        /// and put their text in ContextMenuTranslationCode and ToolTipTranslationCode instead.
        /// Both are visible and carry Version = 2.
        /// </summary>
        private static List<GridColumnRepresentative> GetInstallationHandlerPositionColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // The name template binds "." and sets SortMemberPath to NameTranslated, because the
            // binding path names no single property to sort by. Most six-argument entries pair a
            // displayed XColumn or XDisplayColumn path with the plain property, such as
            // DiscountColumn with Discount. The exceptions are TotalNetDisplayColumn, paired with
            // SubtotalDiscounted, and PosColumn, paired with Pos. OrderedQuantity uses N2, so 3
            // shows as 3.00. Both installation dates use shortDateFormat.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.TextColumn,
                    "Pos",
                    "GridPosition"
                ),

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridDescription"
                )
                {
                    TemplateName = "DataGridTemplateColumnPositionName",
                    IsVisible = true,
                    SortMemberPath = "NameTranslated"
                },

                new GridColumnRepresentative
                (
                    "PosColumn",
                    "GridPositionIndex2",
                    false,
                    false,
                    2,
                    "Pos"
                ),

                new GridColumnRepresentative
                (
                    "OptionalPositionColumn",
                    "GridPositionType",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "ArticleNumberColumn",
                    "GridArticleNumber",
                    false
                ),

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    "IgnoreForDispo",
                    ""
                )
                {
                    TemplateName = "DataGridTemplateColumnPositionIgnoreDispo",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridIgnoreDispo",
                    ToolTipTranslationCode = "GridIgnoreDispo",
                    Version = 2
                },

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    "OptionalPosition",
                    ""
                )
                {
                    TemplateName = "DataGridTemplateColumnPositionOptionalPosition",
                    IsVisible = true,
                    ContextMenuTranslationCode = "GridOptionalPosition",
                    ToolTipTranslationCode = "GridOptionalPosition",
                    Version = 2
                },

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.TextColumn,
                    "PositionColumn",
                    "GridPosition"
                ),

                new GridColumnRepresentative
                (
                    GridColumnRepresentative.GridColumnType.BoundTemplateColumn,
                    ".",
                    "GridDescription"
                )
                {
                    TemplateName = "DataGridTemplateColumnPositionName",
                    IsVisible = true,
                    SortMemberPath = "NameTranslated"
                },

                new GridColumnRepresentative
                (
                    "PosColumn",
                    "GridPositionIndex2",
                    false,
                    false,
                    2,
                    "Pos"
                ),

                new GridColumnRepresentative
                (
                    "OptionalPositionColumn",
                    "GridPositionType",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "ArticleNumberColumn",
                    "GridBarcode",
                    false,
                    true,
                    2
                ),

                new GridColumnRepresentative
                (
                    "ManufacturerColumn",
                    "GridManufacturer",
                    false
                ),

                new GridColumnRepresentative
                (
                    "ManufacturerNameColumn",
                    "GridManufacturerName",
                    false
                ),

                new GridColumnRepresentative
                (
                    "InfoTranslated",
                    "GridInfo",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Info2Translated",
                    "GridInfo2",
                    false
                ),

                new GridColumnRepresentative
                (
                    "Info3Translated",
                    "GridInfo3",
                    false
                ),

                new GridColumnRepresentative
                (
                    "PerformancePeriodColumn",
                    "GridPerfomancePeriod",
                    false
                ),

                new GridColumnRepresentative
                (
                    "PriceGroupColumn",
                    "GridPriceGroup",
                    false
                ),

                new GridColumnRepresentative
                (
                    "SinglePriceDisplayColumn",
                    "GridSinglePrice",
                    false,
                    true,
                    2,
                    "SinglePrice"
                ),

                new GridColumnRepresentative
                (
                    "ExchangePriceColumn",
                    "GridExchangePriceProcessCurrency",
                    false,
                    false,
                    3,
                    "ExchangePrice"
                ),

                new GridColumnRepresentative
                (
                    "ListPriceDisplayColumn",
                    "GridListPrice",
                    false,
                    false,
                    2
                ),

                new GridColumnRepresentative
                (
                    "ChargedAmountColumn",
                    "GridAmount",
                    false,
                    true,
                    2,
                    "ChargedAmount"
                ),

                new GridColumnRepresentative
                (
                    "Stock",
                    "GridArticleStock",
                    false,
                    true,
                    1
                ),

                new GridColumnRepresentative
                (
                    "UnitColumn",
                    "GridUnit",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "DiscountColumn",
                    "GridDiscount",
                    false,
                    false,
                    3,
                    "Discount"
                ),

                new GridColumnRepresentative
                (
                    "AccountColumn",
                    "GridAccount",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "TaxColumn",
                    "GridTax",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "TaxValueColumn",
                    "GridTaxValue",
                    false,
                    false,
                    2,
                    "TaxValue"
                ),

                new GridColumnRepresentative
                (
                    "TotalNetDisplayColumn",
                    "GridSubtotalFull",
                    false,
                    true,
                    5,
                    "SubtotalDiscounted"
                ),

                new GridColumnRepresentative
                (
                    "TotalDisplayColumn",
                    "GridTotalFull",
                    false,
                    false,
                    5,
                    "Total"
                ),

                new GridColumnRepresentative
                (
                    "LastCheckupColumn",
                    "GridLastCheckUp",
                    false,
                    false,
                    1,
                    "LastCheckup"
                ),

                new GridColumnRepresentative
                (
                    "Skonto",
                    "GridSkonto",
                    true,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "IsDirectDelivery",
                    "GridIsDirectDelivery",
                    true,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "OrderedQuantity",
                    "GridOrderedQuantityConnectedPosition",
                    false,
                    false,
                    1
                )
                {
                    Format = "N2"
                },

                new GridColumnRepresentative
                (
                    "ConnectedCost",
                    "GridOrderedCostConnectedPosition",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "PositionSubGroupPath",
                    "GridPositionSubGroupName",
                    false,
                    false,
                    2
                ),

                new GridColumnRepresentative
                (
                    "NameTranslated",
                    "GridName",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "RevisionColumn",
                    "GridRevision",
                    false,
                    false,
                    1
                ),

                new GridColumnRepresentative
                (
                    "AllConnectedOrderDatesColumn",
                    "GridConnectedOrderDates",
                    false
                ),

                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.TextColumn, "PlannedInstallationDate", "GridPlannedInstallationDate")
                {
                    Format = shortDateFormat
                },

                new GridColumnRepresentative
                (
                    "SuggestedPlannedInstallationDate",
                    "GridSuggestedPlannedInstallationDate",
                    shortDateFormat,
                    true
                )
            };
        }

        #endregion InstallationHandlerPosition

        #region WarehouseUserControlEntry

        /// <summary>
        /// Columns for warehouse user control entries: identifier, name, type, arrival date,
        /// charged amount, the three dimensions, weight, source and target warehouse, and status.
        /// </summary>
        private static List<GridColumnRepresentative> GetWarehouseUserControlEntryColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // ArrivalDate takes shortDateFormat, and ChargedAmount takes numberFormat, each
            // through an object initializer on the two-argument form. ChargedAmount also sets
            // Version = 2. With a numberFormat of N2, an amount of 12.5 shows as 12.50. The other
            // entries carry no format and show their raw values.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "Identifier",
                    "GridIdentifier"
                ),

                new GridColumnRepresentative
                (
                    "Name",
                    "GridName"
                ),

                new GridColumnRepresentative
                (
                    "Type",
                    "GridType"
                ),

                new GridColumnRepresentative
                (
                    "ArrivalDate",
                    "GridArrivalDate"
                )
                {
                    Format = shortDateFormat
                },

                new GridColumnRepresentative
                (
                    "ChargedAmount",
                    "GridAmount"
                )
                {
                    Format = numberFormat,
                    Version = 2
                },

                new GridColumnRepresentative
                (
                    "Length",
                    "GridLength"
                ),

                new GridColumnRepresentative
                (
                    "Width",
                    "GridWidth"
                ),

                new GridColumnRepresentative
                (
                    "Height",
                    "GridHeight"
                ),

                new GridColumnRepresentative
                (
                    "Weight",
                    "GridWeight"
                ),

                new GridColumnRepresentative
                (
                    "SourceWarehouse",
                    "GridSourceWarehouse"
                ),

                new GridColumnRepresentative
                (
                    "TargetWarehouse",
                    "GridTargetWarehouse"
                ),

                new GridColumnRepresentative
                (
                    "Status",
                    "Status"
                )
            };
        }

        #endregion WarehouseUserControlEntry

        #region SelectableTransportProcess

        /// <summary>
        /// Selection list for copying transport processes: an IsSelected check box under GridCopy,
        /// then identifier and name.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableTransportProcessCopyColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // There is no Content wrapper here: the check box, identifier and name all bind
            // directly on the row, which is expected to expose IsSelected next to the process
            // fields.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", "GridCopy"),
                new GridColumnRepresentative
                (
                    "Identifier",
                    "GridIdentifier"
                ),

                new GridColumnRepresentative
                (
                    "Name",
                    "GridName"
                )
            };
        }

        #endregion SelectableTransportProcess

        #region InstallationProperty

        /// <summary>
        /// Installation property columns, with only the Name column.
        /// </summary>
        private static List<GridColumnRepresentative> GetInstallationPropertyColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // The list holds exactly one entry, bound to Name on the row.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative
                (
                    "Name",
                    "GridName"
                )
            };
        }

        #endregion InstallationProperty

        #region InstallationProperty

        /// <summary>
        /// Selectable installation properties: an IsSelected check box with an empty code, then the
        /// property name read through Content.
        /// </summary>
        private static List<GridColumnRepresentative> GetSelectableInstallationPropertyColumns
        (
            string longDateFormat,
            string shortDateFormat,
            string numberFormat
        )
        {
            // The empty code on the check box matches the unplanned positions list. The name path
            // goes through Content, while GetInstallationPropertyColumns binds Name directly on
            // the row, so the two factories expect differently shaped rows.
            return new List<GridColumnRepresentative>
            {
                new GridColumnRepresentative(GridColumnRepresentative.GridColumnType.CheckBoxColumn, "IsSelected", ""),

                new GridColumnRepresentative
                (
                    "Content.Name",
                    "GridName"
                )
            };
        }

        #endregion InstallationProperty
        #endregion Grids
    }
}
