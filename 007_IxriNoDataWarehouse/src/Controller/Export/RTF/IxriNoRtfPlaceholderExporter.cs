/*
 * Fills an RTF template with data from exportable objects and writes the finished RTF to a file.
 * Export loads the template text and parses it once into _rtfDocument, which supplies the
 * printable width and the shared font and color tables. It then replaces placeholders: scalar
 * values through ReplaceMetaExportables, collection properties or the Multi template's $Table
 * through GenerateTables and GenerateMultiItemTable, and list-string values through
 * ReplaceListProperties. Preformatted RTF fragments are kept in rtfData and stand in the text as
 * RTFPUREDATA<n>RTFPUREDATAEND markers until they are spliced back in, with their font and color
 * indices remapped into _rtfDocument. GetPageStarts chooses table splits by re-rendering ever
 * longer row prefixes and counting pages, and conclusion and carry-over tables are added after
 * position tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using Point = System.Drawing.Point;

namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    /// <summary>
    /// Holds the state of one export. rtfData, _templateColumns and the font and color tables of
    /// _rtfDocument all change while Export runs, and nothing resets them afterwards, so a second
    /// Export on the same instance starts from the state the first one left behind.
    /// </summary>
    public class IxriNoRtfPlaceholderExporter
    {
        public const string UNICODE_CHECK_MARK = "✓";
        public const string UNICODE_X_MARK = "✗";
        private Template _documentTemplate;
        private string _filename;

        /// <summary>
        /// Catalog of every known property, filtered by OwnerType.NumericValue and ContentType to
        /// find the placeholders to replace. The constructor leaves it empty, so the caller has to
        /// fill it before Export; while it is empty no property placeholder is found and only the
        /// fixed placeholders are touched.
        /// </summary>
        public List<Property> AllExportableProperties;
        private List<IExportable> _listExportables;
        /// <summary>
        /// Columns of the item tables. PrepareTemplateColumns re-sorts this list by ColumnOrder
        /// and, for some owner types, clears or replaces it, so its contents after one table depend
        /// on the owner type of the template.
        /// </summary>
        private List<TemplateColumn> _templateColumns;
        private Configuration _configuration;
        /// <summary>
        /// Store of preformatted RTF fragments. The index of an entry in this list is the number in
        /// its RTFPUREDATA&lt;n&gt;RTFPUREDATAEND marker. PreparePreformattedData appends entries,
        /// while ReplaceMetaExportables and GenerateMultiItemTable swap the markers back for the
        /// fragments. GetPageStarts takes a snapshot of the list and restores it between its trial
        /// renders.
        /// </summary>
        private List<string> rtfData = new List<string>();

        public int EmploymentDataRowFirstIndex;
        /// <summary>
        /// Parsed form of the template, created at the start of Export. Every table and image is
        /// built against it, and MatchFontIds and GetColorId add entries to its font and color
        /// tables. Those tables are injected into the output only at the end, so they must already
        /// hold everything the generated tables refer to.
        /// </summary>
        private RtfDocument _rtfDocument;

        /// <summary>
        /// Only stores the references it is given. The lists are neither copied nor checked, so any
        /// later change the caller makes to them is visible to this exporter, and so is any change
        /// this exporter makes.
        /// </summary>
        public IxriNoRtfPlaceholderExporter( Configuration configuration, Template documentTemplate, List<IExportable> listExportables, List<TemplateColumn> templateColumns, string filename )
        {
            _configuration = configuration;
            _documentTemplate = documentTemplate;
            _listExportables = listExportables;
            _filename = filename;
            _templateColumns = templateColumns;
            this.AllExportableProperties = new List<Property>();
        }

        /// <summary>
        /// The order of the steps matters. The template is parsed before anything else because the
        /// page width and the font and color tables come from it. The table placeholders are filled
        /// after the scalar ones. Fonts and colors are injected only after every fragment has been
        /// remapped, because remapping can add new entries to those tables.
        /// </summary>
        public void Export()
        {
            var content = GetTemplateContent();

            _rtfDocument = new RtfDocument();
            using( var rtfReader = new RtfReader() )
            {
                rtfReader.LoadRtfText( content );
                this._rtfDocument.Load( rtfReader );
            }

            // Printable width in the template's own RTF units (twips), used for every table on the
            // page. For example, a paper width of 11906 with margins of 1417 on each side gives
            // 11906 - 1417 - 1417 = 9072.
            var documentWidth = _rtfDocument.PaperWidth - _rtfDocument.MarginLeft - _rtfDocument.MarginRight;

            // Every branch of ReplaceLegacyTable rewrites $Items, so from this step on the content
            // holds the owner-specific collection placeholder instead.
            content = this.ReplaceLegacyTable( content );

            // With no exportables no table is built, and ReplaceListProperties skips its work as
            // well, so only the font, color and special-property steps run before the file is
            // stored.
            if( this._listExportables.Count == 0 )
            {
                content = content.Replace( "$Items", string.Empty );
            }
            else if( _documentTemplate.TemplateType == TemplateType.Single )
            {
                // In a Single template the scalar placeholders are filled first from the first
                // exportable alone. The preformatted markers are resolved at the same point, so
                // the table placeholders are still plain text when the loop below looks for them.
                content = ReplaceMetaExportables( content, this._listExportables[0] );
                // Collects the collection-valued properties of this owner type. They are sorted by
                // placeholder length, longest first, so that a shorter placeholder that is the
                // start of a longer one cannot be replaced first and break the longer one.
                var type = OwnerType.GetTypeForObject( _configuration, this._listExportables[0] );
                var list = AllExportableProperties.Where( p =>
                {
                    return p.OwnerType != null && p.OwnerType.NumericValue == type.NumericValue &&
                           p.ContentType == Property.PropertyContentType.Storables;
                } ).OrderByDescending( p => p.RtfPlaceholder?.Length ).ToList();

                // Applies only when the object's direct base class is exactly Process. The
                // properties of the owner type that GetTypeForObject returns with false are
                // appended as a second block, which is sorted within itself, so the combined list
                // is ordered block by block.
                if( this._listExportables[0].GetType().BaseType == typeof( Process ) )
                {
                    var tmpType = OwnerType.GetTypeForObject( _configuration, this._listExportables[0], false );
                    list.AddRange( AllExportableProperties.Where( p =>
                    {
                        return p.OwnerType != null && p.OwnerType.NumericValue == tmpType.NumericValue &&
                               p.ContentType == Property.PropertyContentType.Storables;
                    } ).OrderByDescending( p => p.RtfPlaceholder?.Length ).ToList() );
                }

                foreach( var property in list )
                {
                    // A value that is missing or is not a sequence of IExportable leaves
                    // positionsString empty. The placeholder is then replaced with nothing, and no
                    // table is produced for it.
                    var tableDataSource =
                        this._listExportables[0].GetProperty( property.PropertyName ) as IEnumerable<IExportable>;
                    var positionsString = "";
                    if( tableDataSource != null && tableDataSource.Count() > 0 )
                    {
                        // The page starts have to be computed before the final tables are
                        // generated, because GenerateTables splits the rows at exactly these
                        // indices.
                        var pageStarts = this.GetPageStarts( content, documentWidth, tableDataSource.ToList(),
                            property );
                        positionsString = this.GenerateTables( tableDataSource.ToList(), pageStarts, documentWidth,
                            false, property.PropertyName );
                        // For a Process template the conclusion table goes directly after the
                        // positions table, unless the print type is missing or "NONE".
                        if( _documentTemplate.OwnerType == OwnerType.Process && property.PropertyName == "Positions" &&
                            _documentTemplate.ConclusionTablePrintType != null &&
                            _documentTemplate.ConclusionTablePrintType.Value != "NONE" )
                            {
                                positionsString += this.CreateConclusionTable(
                                    this._configuration,
                                    (Process)this._listExportables[0],
                                    _documentTemplate.ConclusionTablePrintType,
                                    _documentTemplate.ConclusionTableHideZeroTax,
                                    _documentTemplate.ConclusionTableHideDiscountBlock,
                                    documentWidth,
                                    _documentTemplate.ConclusionTableFontName,
                                    _documentTemplate.ConclusionTableFontSize,
                                    _documentTemplate.DrawHorizontalLine );
                            }

                        // The down-payments table gets its own conclusion table. Passing
                        // PositionType.DownPayment makes GetVerticalConclusionTable work on a
                        // clone that holds only the down-payment positions.
                        if( _documentTemplate.OwnerType == OwnerType.Process && property.PropertyName == "DownPayments" &&
                            _documentTemplate.ConclusionTablePrintType != null &&
                            _documentTemplate.ConclusionTablePrintType.Value != "NONE" )
                        {
                            positionsString += this.CreateConclusionTable(
                                this._configuration,
                                (Process)this._listExportables[0],
                                _documentTemplate.ConclusionTablePrintType,
                                _documentTemplate.ConclusionTableHideZeroTax,
                                _documentTemplate.ConclusionTableHideDiscountBlock,
                                documentWidth,
                                _documentTemplate.ConclusionTableFontName,
                                _documentTemplate.ConclusionTableFontSize,
                                _documentTemplate.DrawHorizontalLine,
                                PositionType.DownPayment );
                        }


                    }

                    // RtfPlaceholder must not be null here, because string.Replace throws
                    // ArgumentNullException when the value to find is null.
                    content = content.Replace( property.RtfPlaceholder, positionsString );
                }
            }
            else if( _documentTemplate.TemplateType == TemplateType.Multi )
            {
                // A Multi template renders the whole list of exportables as one table, split into
                // pages, at $Table.
                var pageStarts = this.GetPageStarts( content, documentWidth, this._listExportables );
                var positionsString =
                    this.GenerateTables( this._listExportables, pageStarts, documentWidth, false );
                content = content.Replace( "$Table", positionsString );
            }

            // List-string placeholders are replaced after the tables, so a list-string placeholder
            // that sits inside table cells is also filled.
            content = this.ReplaceListProperties( content, this._listExportables );

            // Injection has to run last among the RTF steps. MatchFontIds and GetColorId extend
            // _rtfDocument's tables while the tables are built, and the generated \f and \cf
            // indices only resolve once the extended tables are written into the header.
            content = RtfController.InjectDocumentFonts( _rtfDocument.FontTable, content );
            content = RtfController.InjectDocumentColors( _rtfDocument.ColorTable, content );
            content = ExportableController.ReplaceSpecialProperties( content, _listExportables != null ? _listExportables.Count : 0 );
            // The final content is written through FileController.StoreFile to the file name given
            // to the constructor.
            FileController.StoreFile( content, this._filename, false );
        }

        /// <summary>
        /// Rewrites the generic $Items placeholder to the collection placeholder of the template's
        /// owner type: Process becomes $Positions, Inventory becomes $InventoryArticles, and so on,
        /// while any other owner type becomes $Table. Each branch replaces every occurrence.
        /// </summary>
        private string ReplaceLegacyTable( string content )
        {
            if( _documentTemplate.OwnerType == OwnerType.Process )
            {
                content = content.Replace( "$Items", "$Positions" );
            }
            else if( _documentTemplate.OwnerType == OwnerType.Inventory )
            {
                content = content.Replace( "$Items", "$InventoryArticles" );
            }
            else if( _documentTemplate.OwnerType == OwnerType.PackList )
            {
                content = content.Replace( "$Items", "$PacklistArticles" );
            }
            else if( _documentTemplate.OwnerType == OwnerType.Tour )
            {
                content = content.Replace( "$Items", "$TourDestinations" );
            }
            else
            {
                content = content.Replace( "$Items", "$Table" );
            }

            return content;
        }

        /// <summary>
        /// Splits the exportables into one table per page at the indices in pageStarts, and puts a
        /// page break after each table except possibly the last. For example, 10 items with page
        /// starts [4, 8] become tables of items 0–3, 4–7 and 8–9. A start index of 0 produces an
        /// empty first chunk. Carry-over tables are added only when the first item is a Position
        /// and a carry-over type is set.
        /// </summary>
        private string GenerateTables( List<IExportable> exportables, List<int> pageStarts, int pageWidth, bool CarryOverTableOnEnd = false, string subObject = null )
        {
            var tableString = string.Empty;
            var lastStart = 0;
            for( var i = 0; i < exportables.Count; i++ )
            {
                if( pageStarts.Contains( i ) )
                {
                    // With no carry-over configured, or when the rows are not positions, each
                    // chunk is just a table followed by a page break.
                    if( _documentTemplate.CarryOverTableType == ProcessCarryOverTablePrintType.None || ( exportables.Count > 0 && !( exportables[0] is Position ) )  )
                    {
                        tableString += this.GenerateMultiItemTable( exportables.GetRange( lastStart, i - lastStart ),
                            pageWidth, _documentTemplate.ConclusionTableFontSize, true, subObject );
                    }
                    else
                    {
                        // PageStart: the chunk ends with a page break, and the carry-over table
                        // follows without one, so it lands at the top of the next page. The
                        // carry-over always sums positions 0 through i-1, which is every row
                        // before the split and not only the current chunk.
                        if( _documentTemplate.CarryOverTablePosition == ProcessCarryOverTablePrintPosition.PageStart )
                        {
                            tableString += this.GenerateMultiItemTable(
                                exportables.GetRange( lastStart, i - lastStart ), pageWidth, _documentTemplate.ConclusionTableFontSize, true, subObject );
                            tableString += this.GenerateCarryOverTable( this._configuration, this._listExportables[0],
                                exportables.GetRange( 0, i ).Cast<Position>().ToList(), pageWidth,
                                _documentTemplate.ConclusionTableFontName, _documentTemplate.ConclusionTableFontSize,
                                _documentTemplate.DrawHorizontalLine, false );
                        }

                        // PageEnd: the chunk has no page break of its own. The carry-over table
                        // comes directly after it and carries the break, so it closes the current
                        // page.
                        if( _documentTemplate.CarryOverTablePosition == ProcessCarryOverTablePrintPosition.PageEnd )
                        {
                            tableString += this.GenerateMultiItemTable(
                                exportables.GetRange( lastStart, i - lastStart ), pageWidth, _documentTemplate.ConclusionTableFontSize, false, subObject );
                            tableString += this.GenerateCarryOverTable( this._configuration, this._listExportables[0],
                                exportables.GetRange( 0, i ).Cast<Position>().ToList(), pageWidth,
                                _documentTemplate.ConclusionTableFontName, _documentTemplate.ConclusionTableFontSize,
                                _documentTemplate.DrawHorizontalLine, true );
                        }

                        // PageStartAndEnd: the carry-over table is written twice. The first copy
                        // carries the page break and closes the current page, and the second,
                        // without a break, opens the next page.
                        if( _documentTemplate.CarryOverTablePosition == ProcessCarryOverTablePrintPosition.PageStartAndEnd )
                        {
                            tableString += this.GenerateMultiItemTable(
                                exportables.GetRange( lastStart, i - lastStart ), pageWidth, _documentTemplate.ConclusionTableFontSize, false, subObject );

                            tableString += this.GenerateCarryOverTable( this._configuration, this._listExportables[0],
                                exportables.GetRange( 0, i ).Cast<Position>().ToList(), pageWidth,
                                _documentTemplate.ConclusionTableFontName, _documentTemplate.ConclusionTableFontSize,
                                _documentTemplate.DrawHorizontalLine, true );

                            tableString += this.GenerateCarryOverTable( this._configuration, this._listExportables[0],
                                exportables.GetRange( 0, i ).Cast<Position>().ToList(), pageWidth,
                                _documentTemplate.ConclusionTableFontName, _documentTemplate.ConclusionTableFontSize,
                                _documentTemplate.DrawHorizontalLine, false );
                        }
                    }

                    // The next chunk starts at the row that triggered the split, so that row
                    // becomes the first row of the new page.
                    lastStart = i;
                }
            }

            // The last chunk gets a page break only when the final item is a Wrap position.
            var lastpos = exportables.LastOrDefault() as Position;
            var noPageBreakAfterTable = lastpos != null && lastpos.PositionType == PositionType.Wrap;

            tableString += this.GenerateMultiItemTable( exportables.GetRange( lastStart, exportables.Count - lastStart ),
                pageWidth, _documentTemplate.ConclusionTableFontSize, noPageBreakAfterTable, subObject );
            // Only GetPageStarts sets this flag. It makes each trial render include the
            // end-of-page carry-over table for all rows, so the measured page count accounts for
            // it.
            if( CarryOverTableOnEnd )

            {
                if ( exportables.Count > 0 && exportables[0] is Position )
                {
                    if ( _documentTemplate.CarryOverTablePosition == ProcessCarryOverTablePrintPosition.PageEnd ||
                         _documentTemplate.CarryOverTablePosition == ProcessCarryOverTablePrintPosition.PageStartAndEnd )
                    {
                        tableString += this.GenerateCarryOverTable( this._configuration, this._listExportables[0],
                            exportables.Cast<Position>().ToList(), pageWidth,
                            _documentTemplate.ConclusionTableFontName, _documentTemplate.ConclusionTableFontSize,
                            _documentTemplate.DrawHorizontalLine, true );
                    }
                }
            }

            return tableString;
        }


        /// <summary>
        /// Returns an empty string when no carry-over type is set. Otherwise the converter of the
        /// carry-over type builds the table for the given positions. A RapportExportable
        /// contributes the Process it holds, and that is passed to the converter in its place.
        /// </summary>
        private string GenerateCarryOverTable( Configuration configuration, IExportable exportable, List<Position> positions, int pageWidth, string fontName, double fontSize, bool setHorizontalLines, bool createPageBreakAfterTable )
        {
            var carryOverTable = string.Empty;
            if(_documentTemplate.CarryOverTableType != ProcessCarryOverTablePrintType.None)
            {
                RtfTable table = null;

                var process = exportable as Process;
                if( process != null )
                {
                    table = _documentTemplate.CarryOverTableType.Converter.GetCarryOverTable( configuration, process,
                    positions, pageWidth, fontName, fontSize, _rtfDocument );

                }
                else
                {
                    var rapportExportable = exportable as RapportExportable;
                    if (rapportExportable != null)
                    {
                        table = _documentTemplate.CarryOverTableType.Converter.GetCarryOverTable( configuration,
                        rapportExportable.Process, positions, pageWidth, fontName, fontSize, _rtfDocument );
                    }
                }

                var pageBreak = new RtfParagraph();

                // table stays null when the exportable is neither Process nor RapportExportable;
                // then only the page break, if requested, is written.
                carryOverTable = table != null ? table.Render() : string.Empty;
                if( createPageBreakAfterTable )
                {
                    carryOverTable += RtfController.RtfPageBreak;
                }
            }


            return carryOverTable;
        }

        /// <summary>
        /// Loads the template bytes and decodes them with Encoding.Default. That encoding depends
        /// on the runtime: the ANSI code page on .NET Framework and UTF-8 on .NET Core and later,
        /// so bytes above 127 can decode differently.
        /// </summary>
        private string GetTemplateContent()
        {
            _documentTemplate.RtfFile.LoadFile();
            return Encoding.Default.GetString( _documentTemplate.RtfFile.File );
        }

        /// <summary>
        /// Fills the list-string placeholders. Each value is built by GetUniqueListStringProperty
        /// on the first exportable, which is handed the whole list, and it is RTF-escaped before
        /// the replacement. The longest placeholders are replaced first, so a shorter prefix cannot
        /// break a longer one. With a null or empty list the content comes back unchanged.
        /// </summary>
        private string ReplaceListProperties( string content, List<IExportable> exportables )
        {
            var outputContent = content;
            if( exportables != null && exportables.Count > 0 )
            {
                var type = OwnerType.GetTypeForObject( _configuration, this._listExportables[0] );
                var listStringProperties = AllExportableProperties.Where( p =>
                {
                    return p.OwnerType != null && p.OwnerType.NumericValue == type.NumericValue &&
                           p.ContentType == Property.PropertyContentType.ListString;
                } ).OrderByDescending( p => p.RtfPlaceholder?.Length ).ToList();

                foreach( var p in listStringProperties )
                {
                    var propertyName = p.PropertyName;
                    var propertyValue = exportables[0].GetUniqueListStringProperty( propertyName, exportables );

                    var convertedData = ExportFileController.GetRtfUnicodeEscapedString( propertyValue.ToString() );

                    outputContent = outputContent.Replace( p.RtfPlaceholder, convertedData );
                }
            }

            return outputContent;
        }




        /// <summary>
        /// Returns the list indices at which GenerateTables starts a new table. Wrap positions and
        /// page-break packlist articles always split. When AutoPageBreak is on, more splits are
        /// found by rendering growing row prefixes and comparing page counts.
        /// </summary>
        private List<int> GetPageStarts( string content, int pageWidth, List<IExportable> tableDataSource, Property subObject = null )
        {
            List<int> allPageStarts = new List<int>();

            // GenerateTables compares these values with list indices. A split therefore lands at
            // the intended row only when Pos or SortIndex equals that item's index in
            // tableDataSource.
            List<int> specificPageStarts = tableDataSource.Where(i => i is Position && ((Position)i).PositionType == PositionType.Wrap).Select(p => ((Position)p).Pos).ToList();
            if( specificPageStarts.Count > 0 )
            {
                allPageStarts.AddRange( specificPageStarts );
            }

            List<int> packlistPageBreakPageStarts = tableDataSource.Where( i => i is PacklistArticle&& ((PacklistArticle)i).IsPageBreak ).Select( p => ((PacklistArticle)p).SortIndex ).ToList();
            if( packlistPageBreakPageStarts.Count > 0 )
            {
                allPageStarts.AddRange( packlistPageBreakPageStarts );
            }

            // With automatic page breaks turned off, only the explicit Wrap and page-break rows
            // split the table.
            if( !this._documentTemplate.AutoPageBreak )
            {
                return allPageStarts;
            }

            // Without a subObject, as in the Multi call, the $Table placeholder is used.
            var placeholder = subObject != null ? subObject.RtfPlaceholder : "$Table";
            // Only the template text up to the first occurrence of the placeholder is measured, so
            // content after the table does not count. If the placeholder is missing, Split returns
            // the whole content and the placeholder is appended to it.
            string firstSubstring = content.Split(new string[] { placeholder }, StringSplitOptions.None)[0] + placeholder;
            int lastRepetitionCountFirst = 1;
            // The trial renders call PreparePreformattedData, which appends to rtfData, so a
            // snapshot is taken and restored at the start of each pass. The entries added by the
            // last pass stay in the list after the loop ends.
            var currentrtfData = this.rtfData.ToList();

            // Runs n + 1 trial renders, for prefixes of 0 through n rows, so this step costs one
            // full render per row. allPageStarts is passed by reference to each trial, so a split
            // added in one pass already shapes the next pass.
            for ( int i = 0; i <= tableDataSource.Count; i++ )
            {
                // to get rid of added headers
                this.rtfData = currentrtfData.ToList();

                List<IExportable> newTableDataSource = tableDataSource.GetRange( 0, i );

                var tableContent = firstSubstring.Replace( placeholder, GenerateTables( newTableDataSource, allPageStarts, pageWidth, true, subObject?.PropertyName ) );
                tableContent = RtfController.InjectDocumentFonts( this._rtfDocument.FontTable, tableContent );
                tableContent = RtfController.InjectDocumentColors( this._rtfDocument.ColorTable, tableContent );
                int currentRepetitionPageNumber = RtfController.CountPDFPagesFromRTFFile( tableContent );

                // Page count rises above the expected value, so index i-1 becomes a split and the
                // row that caused the overflow moves to a new page. For example, if 5 rows fit on
                // 1 page but 6 rows need 2, then 5 is added and the expected value becomes 3. If
                // the text before the table alone already needs 2 pages, the first pass adds -1,
                // which matches no list index.
                if( currentRepetitionPageNumber > lastRepetitionCountFirst )
                {
                    // Add a page break after the last row of the last page
                    allPageStarts.Add( i - 1 );
                    lastRepetitionCountFirst = currentRepetitionPageNumber + 1;
                } else
                {
                    lastRepetitionCountFirst = currentRepetitionPageNumber;
                }
            }
            return allPageStarts;
        }

        /// <summary>
        /// Builds a replacement list from the exportable's scalar properties and applies it again
        /// while the text still contains "$". This lets replacement values that contain
        /// placeholders themselves be resolved too. A pass that replaces nothing ends the loop, and
        /// there are at most four passes, with count going 0, 1, 2, 3.
        /// </summary>
        private string ReplaceMetaExportables( string content, IExportable exportable )
        {
            var textReplacementList = new TextReplacementList();
            this.PrepareTextReplacements( exportable, textReplacementList, content );


            var count = 0;
            do
            {

                content = textReplacementList.Replace( content, out bool replaced );


                if( !replaced )
                {
                    // Setting count to 1000 and then adding 1 makes the loop condition false, so a
                    // pass without any replacement ends the loop at once.
                    count = 1000;
                }
                count++;
            } while( content.Contains( "$" ) && count <= 3 );


            // The markers are swapped for their fragments only after all replacement passes. A "$"
            // inside a preformatted fragment therefore never goes through the placeholder
            // replacement.
            for( var i = 0; i < rtfData.Count; i++ )
            {
                content = content.Replace( "RTFPUREDATA" + i + "RTFPUREDATAEND", rtfData[i] );
            }

            return content;
        }

        /// <summary>
        /// Builds one RTF table: a header row, then one row per visible item. Wrap positions,
        /// hidden positions, page-break packlist articles and hidden subgroups get no row. For
        /// example, 5 items that include one Wrap and one hidden position give 3 data rows plus the
        /// header, so 4 rows.
        /// </summary>
        private string GenerateMultiItemTable( IEnumerable<IExportable> tableDataSource, int pageWidth, int fontSize, bool createPageBreakAfterTable = false, string subObject = null )
        {
            var exportableProperties = new List<Property>();
            var widthMultiplier = this.PrepareTemplateColumns( tableDataSource, ref exportableProperties, subObject );
            // With no columns selected there is nothing to render, so the whole table, including
            // any page break it would have had, becomes an empty string.
            if( exportableProperties.Count == 0 )
            {
                return string.Empty;
            }
            // Width per unit of ColumnWidth. The division is done in float because the multiplier
            // is a float. For example, a width of 9072 and column widths 1, 2 and 3 give a
            // multiplier of 6, so one unit is 1512 and the columns are 1512, 3024 and 4536 wide.
            var width = pageWidth / widthMultiplier;

            var itemTable = new RtfTable( tableDataSource.Count( i => !( i is Position || i is PacklistArticle || i is PositionSubGroup ) || ( ( i is Position ) && ( ( Position ) i ).PositionType != PositionType.Wrap && !( ( Position ) i ).IsHidden ) || ( ( i is PacklistArticle ) && !( ( PacklistArticle ) i ).IsPageBreak ) || ( ( i is PositionSubGroup ) && !( ( PositionSubGroup ) i ).IsHidden ) ) + 1, exportableProperties.Count, pageWidth, fontSize, _rtfDocument);
            this.CreateHeadlines( this._templateColumns, exportableProperties, width, itemTable );

            List<int> horizontalLineRowIndexes = new List<int>();

            // Row 0 is the header. The counter goes up only for items that get a row, which keeps
            // the data rows contiguous.
            var exportableIndex = 1;
            foreach( var exportable in tableDataSource )
            {
                // && binds tighter than ||, so any item that is not a Position passes. A Position
                // passes only when it is neither Wrap nor hidden.
                if( !( exportable is Position ) || ( ( Position ) exportable ).PositionType != PositionType.Wrap && !( ( Position ) exportable ).IsHidden )
                {
                    if( !( exportable is PacklistArticle ) || !( ( PacklistArticle ) exportable ).IsPageBreak )
                    {
                        if( !( exportable is PositionSubGroup ) || !( ( PositionSubGroup ) exportable ).IsHidden )
                        {
                            // A Line position renders as a row of blank cells. Its index is
                            // remembered so that a top border can be drawn across that row after
                            // styling.
                            if( exportable is Position && ( ( Position ) exportable ).PositionType != null &&
                                ( ( Position ) exportable ).PositionType == PositionType.Line )
                            {
                                horizontalLineRowIndexes.Add( exportableIndex );
                                for( var dataColIndex = 0; dataColIndex < exportableProperties.Count; dataColIndex++ )
                                {
                                    this.AddEmptyCell( itemTable, exportableIndex, dataColIndex );
                                }
                            }
                            else
                            {
                                var tableColumnIndex = 0;
                                while( tableColumnIndex < exportableProperties.Count )
                                {
                                    // First throws when no template column references the
                                    // property. Both lists are filled by PrepareTemplateColumns
                                    // from the same columns, so a match is expected.
                                    var currentColumn = this._templateColumns.First( t => t.ExportableProperty == exportableProperties[tableColumnIndex] );
                                    var currentProperty = exportableProperties[tableColumnIndex];
                                    // The cell width is set before the content is added, so image
                                    // cells can size their pictures from it.
                                    itemTable.GetCell( exportableIndex, tableColumnIndex ).Width = currentColumn.ColumnWidth * width;

                                    switch( currentProperty.ContentType )
                                    {
                                        case Property.PropertyContentType.Image:
                                            AddImageCell(exportable, itemTable, currentProperty, exportableIndex, tableColumnIndex);
                                            break;
                                        case Property.PropertyContentType.ImagePreview:
                                            AddImagePreviewCell(exportable, itemTable, currentProperty, exportableIndex, tableColumnIndex);
                                            break;
                                        case Property.PropertyContentType.DataMatrix:
                                            AddImageCell(exportable, itemTable, currentProperty, exportableIndex, tableColumnIndex);
                                            break;
                                        case Property.PropertyContentType.Code39Barcode:
                                            AddImageCell(exportable, itemTable, currentProperty, exportableIndex, tableColumnIndex);
                                            break;
                                        case Property.PropertyContentType.RtfString:
                                            AddPreformattedCell(exportable, itemTable, currentProperty, currentColumn, exportableIndex, tableColumnIndex);
                                            break;
                                        case Property.PropertyContentType.String:
                                        default:
                                            this.AddStandardCell( exportable, itemTable, currentProperty, currentColumn, exportableIndex, tableColumnIndex );
                                            break;
                                    }

                                    // Highlighting is decided per cell. In Row mode every cell of
                                    // the item is colored, and in FirstColumn mode only column 0
                                    // is, since && binds tighter than ||. A field-highlightable
                                    // item can mark single properties.
                                    if( ( exportable is ISimpleHighlightable && ( ( ISimpleHighlightable ) exportable ).IsHighlighted ) ||
                                        ( exportable is IFieldHighlightable && ( ( IFieldHighlightable ) exportable ).FieldIsHighlighted(
                                            currentProperty.PropertyName ) ) )
                                    {
                                        if( DataCollection.CurrentInstance.IxriNoSettings.ExportHighlightMode == ExportHighlightMode.Row ||
                                            DataCollection.CurrentInstance.IxriNoSettings.ExportHighlightMode == ExportHighlightMode.FirstColumn && tableColumnIndex == 0 )
                                        {
                                            itemTable.GetCell( exportableIndex, tableColumnIndex ).BackColor = System.Drawing.Color.Yellow;
                                        }
                                    }


                                    tableColumnIndex++;
                                }
                            }
                            exportableIndex++;
                        }
                    }
                }
            }

            // The header styling converter runs first and the table-type converter second, so
            // where both set the same cell attribute, the value from the table type is the one
            // assigned last.
            if( _documentTemplate.TableHeaderType != null && _documentTemplate.TableHeaderType.Converter != null )
            {
                _documentTemplate.TableHeaderType.Converter.StyleTable( itemTable );
            }

            if( _documentTemplate.TableType != null && _documentTemplate.TableType.Converter != null )
            {
                _documentTemplate.TableType.Converter.StyleTable( itemTable );
            }

            // The top borders of Line rows are set after both converters have run, so they are the
            // last values assigned to those cells.
            for( int i = 0; i < horizontalLineRowIndexes.Count; i++ )
            {
                for( int j = 0; j < exportableProperties.Count; j++ )
                {
                    this.SetHorizontalLinesTop( itemTable.GetCell( horizontalLineRowIndexes[i], j ) );
                }
            }

            // RtfTable renders the cells, which still hold only the marker text; the raw fragments
            // are spliced into the rendered RTF afterwards. A marker whose number lies outside
            // rtfData is removed instead of being replaced.
            var rtfString = itemTable.Render();

            rtfString = Regex.Replace(rtfString, "RTFPUREDATA([0-9]*)RTFPUREDATAEND", match =>
            {
                int i = Convert.ToInt32(match.Groups[1].Value);

                if( i > rtfData.Count - 1 || i < 0 )
                {
                    return string.Empty;
                }
                else
                {
                    return rtfData[i];
                }
            });


            // The page break goes after the closing of the table, so the next table or carry-over
            // table starts on a new page.
            if( createPageBreakAfterTable )
            {
                rtfString += RtfController.RtfPageBreak;
            }

            return rtfString;

        }

        /// <summary>
        /// Draws a thin single line along the top edge of a cell, used to render Line positions as
        /// separators.
        /// </summary>
        private void SetHorizontalLinesTop( RtfTableCell cell )
        {
            cell.BorderTopWidth = 0.5f;
            cell.BorderTopStyle = RtfBorderStyle.Single;
        }

        /// <summary>
        /// Fills exportableProperties with the table's columns, ordered by ColumnOrder, and returns
        /// the sum of their ColumnWidth values, which the caller uses to turn relative widths into
        /// page units. Some owner types rewrite the column set first.
        /// </summary>
        private float PrepareTemplateColumns( IEnumerable<IExportable> tableDataSource, ref List<Property> exportableProperties, string subObject = null )
        {
            // Reassigns the field to a sorted copy, so the new order persists for later tables.
            _templateColumns = _templateColumns.OrderBy( t => t.ColumnOrder ).ToList();

            float widthMultiplier = 0;

            // For article-count comparisons the first row decides the columns. Article takes
            // DisplayOrderList[0] and CountInventory{i} takes DisplayOrderList[i+1], while
            // Difference is shown only for exactly two inventories, at the last order. Any of
            // CountInventory0 through CountInventory7 above the inventory count are deselected.
            // The new ColumnOrder values are assigned after the sort, so they take effect at the
            // next call's sort, not in this one.
            if( _documentTemplate.OwnerType == OwnerType.ComparisonArticleCount )
            {
                var comparedInventories =
                    (ComparisonArticleCount)tableDataSource.First();
                _templateColumns.First( tc => tc.ExportableProperty.PropertyName == "Article" ).IsSelected = true;
                _templateColumns.First( tc => tc.ExportableProperty.PropertyName == "Article" ).ColumnOrder =
                    comparedInventories.DisplayOrderList[0];

                if( comparedInventories.ComparedInventoriesCount == 2 )
                {
                    _templateColumns
                        .First( tc => tc.ExportableProperty.PropertyName == "Difference" ).IsSelected = true;
                    _templateColumns
                            .First( tc => tc.ExportableProperty.PropertyName == "Difference" )
                            .ColumnOrder =
                        comparedInventories.DisplayOrderList.Last();
                }

                for( int i = 0; i < comparedInventories.ComparedInventoriesCount; i++ )
                {
                    _templateColumns
                        .First( tc => tc.ExportableProperty.PropertyName == string.Format( "CountInventory{0}", i ) )
                        .IsSelected = true;
                    _templateColumns
                            .First( tc => tc.ExportableProperty.PropertyName == string.Format( "CountInventory{0}", i ) )
                            .ColumnOrder
                        = comparedInventories.DisplayOrderList[i + 1];
                }

                for( int i = comparedInventories.ComparedInventoriesCount; i < 8; i++ )
                {
                    _templateColumns
                            .First( tc => tc.ExportableProperty.PropertyName == string.Format( "CountInventory{0}", i ) )
                            .IsSelected =
                        false;
                }

                foreach( TemplateColumn tc in _templateColumns )
                {
                    if( tc.IsSelected && tc.ExportableProperty != null )
                    {
                        exportableProperties.Add( tc.ExportableProperty );
                        widthMultiplier += tc.ColumnWidth;
                    }
                }
            }
            else if( _documentTemplate.OwnerType == OwnerType.EmploymentWeek )
            {
                widthMultiplier = 1;

                var rowIndex = 1;
                var colIndex = 1;
                var column = EmploymentDataRow.GetEmploymentTemplateColumn( this._documentTemplate, rowIndex, colIndex );
                exportableProperties.Add( column.ExportableProperty );
                _documentTemplate.TemplateColumns.Clear();
                _documentTemplate.TemplateColumns.Add( column );
                _templateColumns.Clear();
                _templateColumns.Add( column );
            }
            else if( _documentTemplate.OwnerType == OwnerType.Report && _documentTemplate.TemplateType == TemplateType.Single )
            {
                var templateColumns = new List<TemplateColumn>();
                this._templateColumns = new List<TemplateColumn>();
                this._templateColumns.AddRange( this._documentTemplate.TemplateColumns );
                var report = this._listExportables[0] as Report;
                foreach( var p in report.GetExportableProperties() )
                {
                    var column = new TemplateColumn
                    {
                        ColumnWidth = 100,
                    };
                    widthMultiplier += column.ColumnWidth;
                    column.ExportableProperty = p;
                    exportableProperties.Add( p );
                    column.IsSelected = true;
                    column.IsSelectable = false;
                    templateColumns.Add( column );
                }

                this._templateColumns = templateColumns;
            }
            else
            {
                foreach( var tc in _templateColumns )
                {
                    // A column stored only with a hash has its property resolved from the global
                    // catalog. The column object is updated in place, so the lookup happens once.
                    if( tc.ExportableProperty == null && tc.ExportablePropertyHashcode != null && DataCollection.CurrentInstance != null )
                    {
                        tc.ExportableProperty = DataCollection.CurrentInstance.ExportableProperties.FirstOrDefault( ep => ep != null && ep.Hashcode == tc.ExportablePropertyHashcode );
                    }
                    // Without a subObject, only properties that have no SubObject are taken, which
                    // covers the top-level table. With one, only properties whose SubObject equals
                    // the given property name are taken, such as the columns of the Positions
                    // table.
                    var subObjectMatches = subObject == null ? string.IsNullOrEmpty( tc.ExportableProperty?.SubObject ) : tc.ExportableProperty?.SubObject == subObject;
						// Columns that cannot be deselected are always included, whether or not
						// they are selected.
						if( ( tc.IsSelected || !tc.IsSelectable ) && tc.ExportableProperty != null && subObjectMatches )
						{
							exportableProperties.Add( tc.ExportableProperty );
							widthMultiplier += tc.ColumnWidth;
						}
                }
            }

            return widthMultiplier;
        }

        /// <summary>
        /// Parses the fragment on its own and adds each of its fonts to the document by name when
        /// that name is missing. Every \fN in the fragment is then rewritten to the document's
        /// index for that name. For example, if the fragment's font 0 is a font that sits at index
        /// 3 in the document, "\f0 " becomes "\f3 ". Matching the space or backslash after the
        /// number keeps \f1 from matching inside \f10.
        /// </summary>
        private string MatchFontIds( string content )
        {
            var dummyDocument = new RtfDocument();
            var reader = new RtfReader( content );
            dummyDocument.Load( reader );
            var fontTextVariableList = new TextReplacementList();

            foreach( var font in dummyDocument.FontTable )
            {
                if( !_rtfDocument.FontTable.Any( f => f.Name == font.Name ) )
                {
                    _rtfDocument.FontTable.AddDocumentFont( font );
                }

                var fontId = _rtfDocument.FontTable.FirstOrDefault( f => f.Name == font.Name ).Index;
                fontTextVariableList.Add( "\\f" + font.Index + " ", "\\f" + fontId + " " );
                fontTextVariableList.Add( "\\f" + font.Index + "\\", "\\f" + fontId + "\\" );
            }

            content = fontTextVariableList.Replace( content );

            return content;
        }

        /// <summary>
        /// Does the same as MatchFontIds for colors. Each fragment color is mapped through
        /// GetColorId to a document color index, and both the \cfN (text color) and \highlightN
        /// (highlight) control words are rewritten.
        /// </summary>
        private string MatchColorIds(string content)
        {
            var dummyDocument = new RtfDocument();
            var reader = new RtfReader();
            reader.LoadRtfText( content );
            dummyDocument.Load( reader );
            var colorTextVariableList = new TextReplacementList();
            var highlightColorTextVariableList = new TextReplacementList();

            foreach( var color in dummyDocument.ColorTable )
            {
                int colorId = this.GetColorId( color.Color );
                colorTextVariableList.Add( "\\cf" + color.Index + " ", "\\cf" + colorId + " " );
                colorTextVariableList.Add( "\\cf" + color.Index + "\\", "\\cf" + colorId + "\\" );
                highlightColorTextVariableList.Add( "\\highlight" + color.Index + " ", "\\highlight" + colorId + " " );
                highlightColorTextVariableList.Add( "\\highlight" + color.Index + "\\", "\\highlight" + colorId + "\\" );
            }

            content = colorTextVariableList.Replace( content );
            content = highlightColorTextVariableList.Replace( content );

            return content;
        }

        /// <summary>
        /// Returns the index of an equal color already in the document table, or appends the color
        /// at the highest index plus 1, or 0 when the table is empty. For example, indices 0, 1 and
        /// 2 give a new color index 3. Color's == also compares whether a color is named, so a
        /// named color and the same ARGB value get separate entries.
        /// </summary>
        private int GetColorId( System.Drawing.Color color)
        {
            foreach( RtfColor c in _rtfDocument.ColorTable )
            {
                if( c.Color == color )
                {
                    return c.Index;
                }
            }

            int index = 0;
            if( _rtfDocument.ColorTable.Count > 0 )
            {
                index = _rtfDocument.ColorTable.Select( c => c.Index ).Max() + 1;
            }

            _rtfDocument.ColorTable.Add( new RtfColor( index, color) );
            return index;

        }

        /// <summary>
        /// Turns RTF text into one rtfData entry and returns its marker. The marker number is the
        /// list count before the add; for example, with 2 entries the marker is
        /// RTFPUREDATA2RTFPUREDATAEND and the fragment goes to index 2. Empty input returns an
        /// empty string and adds nothing. Concatenated RTF documents are split at "{\rtf" and each
        /// piece is remapped, then has its font table, color table and header removed, so the
        /// pieces join into one body.
        /// </summary>
        private string PreparePreformattedData( string sourceData)
        {
            var preFormattedData = string.Empty;
            if( !string.IsNullOrEmpty( sourceData ) )
            {
                preFormattedData = "RTFPUREDATA" + rtfData.Count + "RTFPUREDATAEND";
                var preSplit = sourceData.Split( new string[] { @"{\rtf" }, StringSplitOptions.None );
                var tmpData = string.Empty;

                // The first piece is whatever came before the first "{\rtf" and gets no prefix
                // back. For an input that starts with "{\rtf1…", the first piece is empty and
                // skipped, and the next piece becomes "{\rtf1…" again.
                bool first = false;
                foreach( var p in preSplit )
                {
                    if( !string.IsNullOrEmpty( p ) )
                    {
                        // Fonts and colors are remapped before the tables are stripped, because
                        // the remapping parses the piece's own font and color tables.
                        var tmp = this.MatchFontIds( ( first ? @"{\rtf" : "" ) + p );
                        tmp = this.MatchColorIds( tmp );
                        tmp = RtfController.StripRTFFontTable( tmp );
                        tmp = RtfController.StripRtfColorTable( tmp );
                        tmp = RtfController.StripRTFHeader( tmp );
                        tmpData += tmp;
                    }
                    first = true;
                }

                rtfData.Add( tmpData );
            }

            return preFormattedData;
        }

        /// <summary>
        /// Fills the replacement list with the object's scalar properties, longest placeholder
        /// first, skipping collections and properties that belong to a SubObject. Employment data
        /// rows contribute nothing. Each value is converted according to its content type, and an
        /// empty barcode value clears its placeholder.
        /// </summary>
        private void PrepareTextReplacements( IExportable exportable, TextReplacementList textReplacementList, string content )
        {
            if( exportable is EmploymentDataRow )
            {
                return;
            }

            var type = OwnerType.GetTypeForObject( _configuration, exportable );
            var variables = AllExportableProperties.Where( p =>
            {
                return p.OwnerType != null && p.OwnerType.NumericValue == type.NumericValue &&
                       p.ContentType != Property.PropertyContentType.Storables && string.IsNullOrEmpty( p.SubObject );
            } ).OrderByDescending( p => p.RtfPlaceholder?.Length ).ToList();

            // Packlists and rapports also take Process placeholders that their own type does not
            // define. These are appended after the type's own properties, so they come after them
            // in the replacement order.
            if( type == OwnerType.PackList || type == OwnerType.Rapport )
            {
                foreach( var additionalProp in AllExportableProperties.Where(p =>
                {
                    return p.OwnerType != null && p.OwnerType.NumericValue == OwnerType.Process.NumericValue &&
                           p.ContentType != Property.PropertyContentType.Storables && string.IsNullOrEmpty( p.SubObject );
                } ).OrderByDescending( p => p.RtfPlaceholder?.Length ).ToList() )
                {
                    if( !variables.Any( e => e.RtfPlaceholder == additionalProp.RtfPlaceholder ) )
                    {
                        variables.Add( additionalProp );
                    }
                }
            }

            for( var i = 0; i < variables.Count; i++ )
            {
                var property = variables[i];
                if( string.IsNullOrEmpty( property.PropertyName ) )
                {
                    continue;
                }

                // A null property value becomes an empty string, so its placeholder is cleared
                // rather than left in place.
                var pValue = exportable.GetProperty( property.PropertyName );
                var convertedData = pValue != null ? pValue.ToString() : string.Empty;
                switch( property.ContentType )
                {
                    case Property.PropertyContentType.Code39Barcode:
                        var code39BarCodeString = pValue as string;
                        if( !string.IsNullOrEmpty( code39BarCodeString ) )
                        {
	                        System.Drawing.Color foreground = System.Drawing.Color.Black;
	                        System.Drawing.Color background = System.Drawing.Color.White;
	                        // InvertBarcode swaps the colors so the barcode is printed white on
	                        // black.
	                        if( this._documentTemplate.InvertBarcode )
	                        {
		                        foreground = System.Drawing.Color.White;
		                        background = System.Drawing.Color.Black;
	                        }

	                        var barcode = BarcodeController.GetBarcodeAsJtImg( code39BarCodeString,
		                        ZXing.BarcodeFormat.CODE_39, foreground, background, this._documentTemplate.BarcodeWidth,
		                        this._documentTemplate.BarcodeHeight, this._documentTemplate.BarcodeMargin );
	                        if( barcode != null )
	                        {
		                        // A width or height of 0 keeps the size that the barcode generator
		                        // chose, while a non-zero value overrides it.
		                        if( this._documentTemplate.BarcodeWidth != 0 )
		                        {
			                        barcode.RtfWidth = this._documentTemplate.BarcodeWidth;
		                        }

		                        if( this._documentTemplate.BarcodeHeight != 0 )
		                        {
			                        barcode.RtfHeight = this._documentTemplate.BarcodeHeight;
		                        }
	                        }

	                        textReplacementList.Add( property.RtfPlaceholder,
		                        RtfController.PrepareImage( barcode, this._rtfDocument ) );
                        }
                        else
                        {
                            textReplacementList.Add( property.RtfPlaceholder, string.Empty );
                        }
                        break;
                    case Property.PropertyContentType.DataMatrix:
                        var dataMatrixString = pValue as string;
                        if( !string.IsNullOrEmpty( dataMatrixString ) )
                        {
	                        System.Drawing.Color foreground = System.Drawing.Color.Black;
	                        System.Drawing.Color background = System.Drawing.Color.White;
	                        if( this._documentTemplate.InvertBarcode )
	                        {
		                        foreground = System.Drawing.Color.White;
		                        background = System.Drawing.Color.Black;
	                        }

	                        // DataMatrix codes are created with a margin of 0, while Code 39
	                        // barcodes use the template's BarcodeMargin.
	                        var barcode = BarcodeController.GetBarcodeAsJtImg( dataMatrixString,
		                        ZXing.BarcodeFormat.DATA_MATRIX, foreground, background
		                        , this._documentTemplate.BarcodeWidth, this._documentTemplate.BarcodeHeight, 0 );
	                        if( barcode != null )
	                        {
		                        if( this._documentTemplate.BarcodeWidth != 0 )
		                        {
			                        barcode.RtfWidth = this._documentTemplate.BarcodeWidth;
		                        }

		                        if( this._documentTemplate.BarcodeHeight != 0 )
		                        {
			                        barcode.RtfHeight = this._documentTemplate.BarcodeHeight;
		                        }
	                        }

	                        textReplacementList.Add( property.RtfPlaceholder,
		                        RtfController.PrepareImage( barcode, this._rtfDocument ) );
                        }
                        else
                        {
                            textReplacementList.Add( property.RtfPlaceholder, string.Empty );
                        }
                        break;
                    case Property.PropertyContentType.Image:
                        textReplacementList.Add( property.RtfPlaceholder,
                            RtfController.PrepareImage( pValue as Image, this._rtfDocument ) );
                        break;
                    case Property.PropertyContentType.RtfString:

                        // RTF property values are escaped with false and stored as a fragment. The
                        // placeholder receives only the marker, which ReplaceMetaExportables
                        // resolves after its replacement passes.
                        string preformattedData = PreparePreformattedData( ExportFileController.GetRtfUnicodeEscapedString( convertedData, false ) );
                        textReplacementList.Add( property.RtfPlaceholder, preformattedData );
                        break;
                    case Property.PropertyContentType.String:
                        // When no generic text variable is found, no entry is added, so this
                        // placeholder stays in the content unreplaced.
                        if( property.IsGenericTextVariable )
                        {
                            var genericTextVariable =
                                GenericTextVariableController.GetGenericTextVariableForExportableProperty( property, exportable, variables );

                            if( genericTextVariable == null )
                            {
                                continue;
                            }

                            // Only CRLF pairs become RTF \line breaks. A lone \n is left as it is.
                            textReplacementList.Add( property.RtfPlaceholder,
                                ExportFileController.GetRtfUnicodeEscapedString( genericTextVariable.ValueForExport ).Replace( "\r\n", " \\line " ) );
                        }
                        else
                        {
                            textReplacementList.Add( property.RtfPlaceholder,
                                ExportFileController.GetRtfUnicodeEscapedString( convertedData ).Replace( "\r\n", " \\line " ) );
                        }
                        break;
                    default:
                        textReplacementList.Add( property.RtfPlaceholder,
                            ExportFileController.GetRtfUnicodeEscapedString( convertedData ).Replace( "\r\n", " \\line " ) );
                        break;
                }
            }


        }

        /// <summary>
        /// Fills row 0 with the column headings and marks that row as the title row. Despite its
        /// name, widthMultiplier receives the width of one column unit, so each header cell is
        /// ColumnWidth times that value. Each column is wrapped in its own try block, so a failing
        /// column is logged and the remaining ones continue.
        /// </summary>
        private void CreateHeadlines( List<TemplateColumn> templateColumns, List<Property> exportableProperties, float widthMultiplier, RtfTable itemTable )
        {
	        var logPath = DataCollection.CurrentInstance.Configuration.LogPath;

            try
            {
                // A null found by these checks is only logged and the method goes on. The next use
                // of that value throws, and the catch at the end logs that failure as well.
                if(templateColumns == null)
                {
                    new ExceptionLog( "templateColumns == null", logPath );
                }

                if(exportableProperties == null)
                {
                    new ExceptionLog( "exportableProperties == null", logPath );
                }

                if(itemTable == null)
                {
                    new ExceptionLog( "itemTable == null", logPath );
                }
				itemTable.TitleRowCount = 1;
				for( var headerColIndex = 0; headerColIndex < exportableProperties.Count; headerColIndex++ )
				{
                    try
                    {
                        if(exportableProperties[ headerColIndex ] == null)
                        {
                            new ExceptionLog( "exportableProperties[ headerColIndex ]" + headerColIndex, logPath );
                        }
                       

                        // Finds the column by comparing with ==, the same test
                        // GenerateMultiItemTable uses, so header and data cells use the same
                        // column settings.
                        TemplateColumn currentColumn = null;
                        foreach( var column in templateColumns )
                        {
                            if( column == null )
                            {
                                new ExceptionLog( "column == null", logPath );

                            }
                            else if( column.ExportableProperty ==
                                exportableProperties[headerColIndex] )
                            {
                                currentColumn = column;
                                break;
                            }
                        }
                        if (currentColumn == null)
                        {
                            new ExceptionLog("currentColumn == null", logPath);
                        }
                        var width = currentColumn.ColumnWidth;
                        var tableCell = itemTable.GetCell( 0, headerColIndex );
                        if (tableCell == null)
                        {
                            new ExceptionLog("tableCell == null", logPath);
                        }
                        tableCell.Width = width * widthMultiplier;
                        tableCell.HorizontalAlignment = RtfController.GetAlignFromAlignment( currentColumn.HeaderAlignment );
                        var paragraph = tableCell.addParagraph();
                        if (paragraph == null)
                        {
                            new ExceptionLog("paragraph == null", logPath);
                        }
                        paragraph.HorizontalAlignment = RtfController.GetAlignFromAlignment( currentColumn.HeaderAlignment );

                        string translation = null;
                        if (Property.CurrentTranslationCollection == null)
                        {
                            new ExceptionLog("Property.CurrentTranslationCollection == null", logPath);
                        }
                        // A heading with an RTF translation code becomes a preformatted fragment.
                        // The cell text is then its marker, which GenerateMultiItemTable replaces
                        // after rendering; otherwise the plain translation is used.
                        if (!string.IsNullOrEmpty(exportableProperties[headerColIndex].PropertyTranslationRtfCode))
                        {
                            translation = this.PreparePreformattedData( Property.CurrentTranslationCollection.GetTranslation(exportableProperties[headerColIndex].PropertyTranslationRtfCode) );
                        }
                        else
                        {
                            translation = Property.CurrentTranslationCollection.GetTranslation(exportableProperties[headerColIndex].PropertyTranslationCode);
                        }


                        if (paragraph.Elements == null)
                        {
                            new ExceptionLog("paragraph.Elements", logPath);
                        }
                        paragraph.Elements.Add(new RtfText
                        {
                            Text = translation
                        });
                        paragraph.FontSize = currentColumn.HeaderFontSize;
                        paragraph.Bold = currentColumn.HeaderIsBold;
                        paragraph.Italic = currentColumn.HeaderIsItalic;
                        paragraph.Underlined = currentColumn.HeaderIsUnderlined;
                        paragraph.FontName = currentColumn.HeaderFontName;
                    }
                    catch (Exception e)
                    {
	                   new ExceptionLog( "for Absturz: " + e.Message, logPath );
                    }
				}
			}
            catch (Exception e1)
            {
	           new ExceptionLog( "Generalabsturz: " + e1.Message, logPath );

            }
		}

        /// <summary>
        /// Builds the totals block of a process. LETTER processes get none. VERTICAL produces one
        /// stacked table. HORIZONTAL produces a row of totals, plus a second skonto table when a
        /// precalculated skonto is non-zero. Any other print type value returns an empty string.
        /// </summary>
        private string CreateConclusionTable( Configuration configuration, Process process, ProcessConclusionTablePrintType type, bool hideZeroTax,  bool hideDiscountBlock, int width, string fontName, double fontSize, bool setHorizontalLines, PositionType positionType = null)
        {
            var rtfString = string.Empty;
            if( process.ProcessVariation.Value != "LETTER" )
            {
                RtfTable conclusionTable = null;
                if( type.Value == "VERTICAL" )
                {
                    conclusionTable = this.GetVerticalConclusionTable( configuration, process, width, fontName, fontSize, setHorizontalLines, positionType, hideZeroTax, hideDiscountBlock );
                    rtfString = conclusionTable.Render();
                }

                if( type.Value == "HORIZONTAL" )
                {
                    rtfString = string.Empty;
                    conclusionTable = this.GetHorizontalConclusionTable( configuration, process, width, fontName, fontSize, setHorizontalLines );
                    rtfString = conclusionTable.Render();

                    if( process.SkontoPrecalculated != 0m )
                    {
                        conclusionTable = this.GetHorizontalSkontoTable( configuration, process, width, fontName, fontSize, setHorizontalLines );
                        rtfString += conclusionTable.Render();
                    }
                }
            }

            return rtfString;
        }

        /// <summary>
        /// Builds the two-column totals table. The rows for flat rates, discounts, net, taxes,
        /// gross, skonto, down payments, security deposit and remaining amount are counted first
        /// and then written in that order. Row 0 only receives widths and no text, and the table
        /// keeps the row count from the counting phase.
        /// </summary>
        private RtfTable GetVerticalConclusionTable( Configuration configuration, Process process, int width, string fontName, double fontSize, bool setHorizontalLines, PositionType positionType, bool hideZeroTax, bool hideDiscountBlock)
        {
	        // Divisor that turns a percentage into a fraction: a deposit rate of 5 becomes 5 / 100
	        // = 0.05.
	        var differentTaxPercentage = 100;
	        var positions = process.Positions.ToList();
            // For progress billing, the positions of earlier invoices and delivery notes in the
            // same chain are added, as long as they are not cancelled and were created before this
            // process, so the totals cover all partial bills.
            if( process.ProgressBillingInvoiceCount > 0 )
            {
                positions.AddRange( process.RootConnectedFinancialProcessesBeforeSelf.Where( pr =>
                        pr.ProcessVariation.In( ProcessVariation.Invoice,
                            ProcessVariation.DeliveryNote ) && !pr.IsCancelled && pr.Created < process.Created )
                    .SelectMany( pr => pr.Positions ) );
            }

            // Copy of the combined position list, restored further down when the down-payment
            // branch runs only for the row count and not for a down-payment table.
            var downPaymentPositions = positions.ToList();
            

            var currentProcess = process;
            var singleDiscount = process.ProcessDiscount;
            var skontoIsCalculated = process.SkontoPrecalculated != 0m;
            // Tax rows are shown when there is a precalculated tax or when zero-tax rows are not
            // hidden.
            var taxCalculated = process.TaxValuePrecalculated != 0m || !hideZeroTax;
            
            var totalValue = Process.CalculateTotalValue( positions, singleDiscount,null );

            string totalGross;
            // Without the right to read prices, the gross total shows 0 formatted as "N2", which
            // is 0.00 in the current culture's notation.
            if( !UserRightsController.ProoveUserRight( this._configuration,
                DataCollection.CurrentInstance.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES" ) )
            {
                totalGross = 0.ToString( "N2" );
            }
            else
            {
                totalGross = totalValue.ToString( "N2" );
            }

            var positionsSubtotal = Process.CalculateSubtotal( positions );
            var positionsSubtotalDiscounted = Process.CalculateSubtotalDiscounted( positions, singleDiscount );
            var downPaymentValue = 0m;
            var sureToSecurityDepositRate = 0m;

            decimal? securityDepositRateInPercent = process.SecurityDepositRate?.Value;

            if( securityDepositRateInPercent != null )
            {
	            sureToSecurityDepositRate = securityDepositRateInPercent.GetValueOrDefault() / differentTaxPercentage;
            }

            // Deposit held back from the total after skonto. For example, 1000 at a rate of 0.05
            // gives 50.
            var securityDepositValue = currentProcess.TotalSkontoPrecalculated * sureToSecurityDepositRate;

            var allPositionsSubtotalDiscountedProcessDiscountDiff = Process.CalculateSubtotalDiscountedProcessDiscountDiff( positions, singleDiscount );
            // Discount from the individual positions only: the whole discount taken as a negative
            // number, minus the part caused by the process discount. For example, a subtotal of
            // 1000, a discounted subtotal of 900 and a process-discount part of -20 give -100 -
            // (-20) = -80.
            var individualPositionsSubtotalDiscountedProcessDiscountDiff = ( positionsSubtotal - positionsSubtotalDiscounted ) * -1 - allPositionsSubtotalDiscountedProcessDiscountDiff;

            // The base count of 3 covers the empty row 0, the total net row and the total gross
            // row. When taxes are hidden the gross row stays empty, because the row counter
            // advances after the tax block either way.
            var rows = 3;
            // The discount block, made of the net-before-discount row and the total-discount row,
            // appears only when there is a discount, the discounted subtotal is not zero and the
            // template does not hide the block.
            var showDiscountBlock = ( positionsSubtotal - positionsSubtotalDiscounted ) * -1 != 0m && positionsSubtotalDiscounted != 0 && !hideDiscountBlock;
            if( showDiscountBlock )
            {
                rows += 2;
            }

            var showFlatRatePositions = false;
            // Runs for the down-payments table and for any process that has down-payment
            // positions. It clones the process with only its down-payment positions, with a
            // process discount of 0 and with every position charged in full. Offers and
            // confirmations also get invoice positions created from their DownPayments. The
            // clone's total becomes downPaymentValue unless the setting says down payments reduce
            // the invoice amount.
            if( positionType != null || positions.Any( p => p.PositionType == PositionType.DownPayment ) )
            {
                positions = positions.Where( p => p.PositionType == PositionType.DownPayment ).ToList();

                var cloneOrphans = true;
                if( positions.Count == 0 )
                {
                    cloneOrphans = false;
                }

                currentProcess = new Process();
                process.Clone( ref currentProcess, cloneImages: false, cloneDocuments: false, cloneNotices: false, clonePositions: cloneOrphans, 
                    positionsToCopy: positions );
                currentProcess.ProcessDiscount = 0m;

               

                if( process.ProcessVariation.In( ProcessVariation.Offer, ProcessVariation.Confirmation ) )
                {
                    foreach( var downPayment in process.DownPayments )
                    {
                        currentProcess.Positions.Add(DownPaymentController.CreateInvoicePosition( DataCollection.CurrentInstance ,currentProcess, downPayment ));
                    }
                }

                currentProcess.Positions.ForEach( p =>
                {
                    p.IsCharged = true;
                    p.ChargedAmount = 1m;
                } );

                if( !DataCollection.CurrentInstance.IxriNoSettings.DownPaymentsReduceInvoiceAmount )
                {
                    downPaymentValue = currentProcess.TotalPrecalculated;
                }

                // For the main positions table the clone only supplied downPaymentValue. The
                // original process and the full position list come back, and 2 rows are reserved
                // for the down-payment and remaining-amount lines.
                if( positionType == null )
                {
                    currentProcess = process;
                    positions = downPaymentPositions;
                    rows += 2;
                }
                else
                {
                    // For the down-payments table, negative prices on the clone are turned
                    // positive and process discount and skonto are turned off, so the table lists
                    // the payments as plain positive amounts.
                    var compensateDownPayments = currentProcess.Positions.Where( p => p.SinglePrice < 0m ).ToList();
                    compensateDownPayments.ForEach( p =>
                    {
                        p.SinglePrice *= -1m;
                    } );
                    singleDiscount = 0m;
                    skontoIsCalculated = false;
                }
            }

            if( singleDiscount != 0m )
            {
                rows += 2;
            }

            if( skontoIsCalculated )
            {
                rows += 2;
            }

            // A security deposit adds its own row. The check that follows adds one more row when
            // skonto or a deposit applies, for the remaining-amount line.
            if( sureToSecurityDepositRate != 0m )
            {
                rows++;
            }

            if( skontoIsCalculated || sureToSecurityDepositRate != 0m )
            {
                rows++;
            }


            // Separate flat-rate and normal subtotals are shown only when both billing types
            // occur.
            if( positions.Any( p => p.BillingType == BillingType.FlatRate ) )
                if( positions.Any( p => p.BillingType == BillingType.Normal ) )   { rows += 2; }

            var positionsGroupedByTaxesQuery = GetPositionsGroupedByTaxes( positions );

            // Groups whose total tax is zero or less are dropped, so only taxes that actually
            // apply are listed.
            if( hideZeroTax )
            {
                positionsGroupedByTaxesQuery = positionsGroupedByTaxesQuery.Where( t => t.Sum( p => p.TaxValue ) > 0m ).ToList();
            }

            if( taxCalculated )
            
            {
                rows += positionsGroupedByTaxesQuery.Count();
            }
            
            
            // The table has two columns. The right one is fixed at 3000 and the left one takes the
            // rest, so 9072 becomes 6072 plus 3000.
            var conclusionTable = new RtfTable( rows, 2, width, fontSize: (float)fontSize, _rtfDocument );
            conclusionTable.FontName = fontName;
            conclusionTable.FontSize = (float)fontSize;
            conclusionTable.HorizontalAlignment = HorizontalAlignment.Left;

            var currentRow = 1;
            var secondColumnWidth = 3000;
            var firstColumnWidth = width - secondColumnWidth;
            RtfParagraph paragraph = null;
            
            if( positions.Any( p => p.BillingType == BillingType.FlatRate ) )
            {
                if( positions.Any( p => p.BillingType == BillingType.Normal ) )
                {
                    conclusionTable.GetCell( 0, 0 ).Width = firstColumnWidth;
                    conclusionTable.GetCell( 0, 1 ).Width = secondColumnWidth;
                    paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                    paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation(
                        "ConclusionTableFlatRateWithoutProcessDiscount" ) );
                    paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                    paragraph.SetText(
                        $"{Process.CalculateSubtotalByBillingType( positions, BillingType.FlatRate, null ).ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                    currentRow++;
                    conclusionTable.GetCell( 0, 0 ).Width = firstColumnWidth;
                    conclusionTable.GetCell( 0, 1 ).Width = secondColumnWidth;
                    paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                    paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation(
                        "ConclusionTableNormalWithoutProcessDiscount" ) );
                    paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                    paragraph.SetText(
                        $"{Process.CalculateSubtotalByBillingType( positions, BillingType.Normal, null ).ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                    currentRow++;
                }
            }

            if( showDiscountBlock )
            {
                conclusionTable.GetCell( 0, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( 0, 1 ).Width = secondColumnWidth;
                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation(
                    "ConclusionTableTotalNetWithoutDiscount" ) );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{positionsSubtotal.ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;

                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;

                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation(
                    "ConclusionTableTotalDiscount" ) );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{individualPositionsSubtotalDiscountedProcessDiscountDiff.ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;
            }

            if( singleDiscount != 0m )
            {
                conclusionTable.GetCell( 0, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( 0, 1 ).Width = secondColumnWidth;

                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation(
                    "ConclusionTableTotalNetWithoutProcessDiscount" ) );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                // Called without a discount argument, so this is the subtotal after position
                // discounts but before the process discount.
                paragraph.SetText(
                    $"{Process.CalculateSubtotalDiscounted( positions ).ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;

                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;
                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                // The process discount label shows the rate with two decimals; for example, 3
                // becomes "(3.00%)".
                paragraph.SetText( $"{Property.CurrentTranslationCollection.GetTranslation("ConclusionTableProcessDiscount")} ({singleDiscount.ToString( "N2" )}%)" );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{allPositionsSubtotalDiscountedProcessDiscountDiff.ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;
            }

            conclusionTable.GetCell( 0, 0 ).Width = firstColumnWidth;
            conclusionTable.GetCell( 0, 1 ).Width = secondColumnWidth;
            paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Right;
            paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableTotalNet" ) );
            paragraph.Bold = true;
            paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Right;
            paragraph.SetText(
                $"{positionsSubtotalDiscounted.ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
            paragraph.Bold = true;
            currentRow++;

            if( taxCalculated )
            {
	            for( var taxGroupIndex = 0; taxGroupIndex < positionsGroupedByTaxesQuery.Count; taxGroupIndex++ )
	            {
		            conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
		            conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;
		            paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
		            paragraph.HorizontalAlignment = HorizontalAlignment.Right;
		            paragraph.SetText( positionsGroupedByTaxesQuery[taxGroupIndex].Key.ToString() );
		            paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
		            paragraph.HorizontalAlignment = HorizontalAlignment.Right;
		            paragraph.SetText(
			            $"{Process.CalculateTaxValue(positionsGroupedByTaxesQuery[taxGroupIndex].ToList(), singleDiscount).ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
		            currentRow++;
	            }
	            conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;
                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation("ConclusionTableTotalGross") );
                paragraph.Bold = true;
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( $"{totalGross} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                paragraph.Bold = true;
            }
            // Advances even when no tax block was written, which leaves the reserved gross row
            // empty.
            currentRow++;

            if( skontoIsCalculated )
            {
                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;

                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableSkontoBase" ) );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{currentProcess.SkontoableColumn} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;

                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;
                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                // The skonto deadline appears in the label only when a validity date exists and
                // the process is an invoice, ReLi or credit note. The translation is a format
                // string with {0} for the discount and {1} for the date, and a missing Payment
                // gives a discount of 0.
                if( ( currentProcess.SkontoValidity.HasValue ) && ( currentProcess.ProcessVariation.In( ProcessVariation.Invoice, ProcessVariation.ReLi, ProcessVariation.CreditNote ) ) )
                {
                    paragraph.SetText( string.Format( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableSkonto" ), currentProcess.Payment != null ? currentProcess.Payment.Discount : 0, currentProcess.SkontoValidity.Value.ToString( configuration.DateFormat.ShortDateFormat ) ) );
                }
                else
                {
                    paragraph.SetText( string.Format( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableSkontoWithoutDate" ), currentProcess.Payment != null ? currentProcess.Payment.Discount : 0, string.Empty ) );
                }
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{currentProcess.SkontoPrecalculatedColumn} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;

                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;
                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableTotalSkonto" ) );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{currentProcess.TotalSkontoPrecalculatedColumn} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;
            }

            // The down-payment row appears only for the main table and only when downPaymentValue
            // is negative. It stays 0 when the setting says down payments reduce the invoice
            // amount.
            if( downPaymentValue < 0 && positionType == null )
            {
                conclusionTable.GetCell(currentRow, 0).Width = firstColumnWidth;
                conclusionTable.GetCell(currentRow, 1).Width = secondColumnWidth;

                paragraph = conclusionTable.GetCell(currentRow, 0).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(Property.CurrentTranslationCollection.GetTranslation("DownPayments"));

                paragraph = conclusionTable.GetCell(currentRow, 1).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( $"{downPaymentValue} {(currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty)}" );

                currentRow++;
            }

            if( securityDepositValue != 0m )
            {
                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;

                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{Property.CurrentTranslationCollection.GetTranslation( "SecurityDepositRate" )} ({( sureToSecurityDepositRate * 100 ).ToString( "G2" )}%)" );
                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();

                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText(
                    $"{securityDepositValue.ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}" );
                currentRow++;
            }

            if( ( downPaymentValue < 0 && positionType == null ) || sureToSecurityDepositRate != 0m )
            {
                conclusionTable.GetCell( currentRow, 0 ).Width = firstColumnWidth;
                conclusionTable.GetCell( currentRow, 1 ).Width = secondColumnWidth;
                paragraph = conclusionTable.GetCell( currentRow, 0 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation( "RemainingAmount" ) );
                paragraph.Bold = true;

                paragraph = conclusionTable.GetCell( currentRow, 1 ).addParagraph();
                paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                // Remaining amount equals the total after skonto, minus the deposit, plus the
                // negative down-payment value. For example, 1000 - 50 + (-200) = 750.
                paragraph.SetText(
                    $"{( currentProcess.TotalSkontoPrecalculated - securityDepositValue + downPaymentValue ).ToString( "N2" )} {( currentProcess.Currency != null ? currentProcess.Currency.IsoCode : string.Empty )}");
                paragraph.Bold = true;

                currentRow++;
            }

            return conclusionTable;
        }

        /// <summary>
        /// Builds a three-row table: row 0 gets widths only, row 1 the labels and row 2 the
        /// amounts. The columns, from left to right, are an optional process discount, net total,
        /// one column per tax group and gross total. For example, a discount and two tax groups
        /// give 5 columns: discount, net, tax 0, tax 1 and gross. The tax index is then the column
        /// minus 2, or minus 1 without a discount.
        /// </summary>
        private RtfTable GetHorizontalConclusionTable( Configuration configuration, Process process, int width, string fontName, double fontSize, bool setHorizontalLines )
        {
            var positions = process.Positions.ToList();

            var cols = 2;
            var rows = 3;
            var showDiscount = false;
            var singleDiscount = process.ProcessDiscount;
            if( singleDiscount != 0m )
            {
                cols++;
                showDiscount = true;
            }

            // Tax groups come from the process's own positions and are not filtered by
            // hideZeroTax, unlike in the vertical table.
            var positionsGroupedByTaxesQuery = GetPositionsGroupedByTaxes( process.Positions );
            cols += positionsGroupedByTaxesQuery.Count;
            var conclusionTable = new RtfTable( rows, cols, width, fontSize: (float)fontSize, _rtfDocument );
            conclusionTable.FontName = fontName;
            conclusionTable.FontSize = (float)fontSize;
            conclusionTable.HorizontalAlignment = HorizontalAlignment.Left;

            var currentRow = 1;
            // Equal column widths. The integer division happens before the float cast, so 9072 / 5
            // gives 1814 and the remainder is dropped.
            var cellWidth = (float)( width / cols );

            for( var currentColumn = 0; currentColumn < cols; currentColumn++ )
            {
                conclusionTable.GetCell( 0, currentColumn ).Width = cellWidth;
                conclusionTable.GetCell( currentRow, currentColumn ).Width = cellWidth;

                // & on two bools evaluates both sides but gives the same result as &&. On the next
                // test, & binds tighter than ||, so it means (column 0 without a discount) or
                // (column 1 with a discount).
                if( currentColumn == 0 & showDiscount )
                {
                    var paragraph = conclusionTable.GetCell( 1, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Left;
                    paragraph.SetText( $"{Property.CurrentTranslationCollection.GetTranslation("ConclusionTableProcessDiscount")} ({singleDiscount.ToString( "N2" )}%)" );

                    paragraph = conclusionTable.GetCell( 2, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Left;

                    paragraph.SetText(
                        $"{Process.CalculateSubtotalDiscountedProcessDiscountDiff( positions, singleDiscount ).ToString( "N2" )} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );
                }
                else if( ( currentColumn == 0 && !showDiscount ) || currentColumn == 1 & showDiscount )
                {
                    var paragraph = conclusionTable.GetCell( 1, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = !showDiscount ? HorizontalAlignment.Left : HorizontalAlignment.Center;
                    paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableTotalNet" ) );

                    paragraph = conclusionTable.GetCell( 2, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = !showDiscount ? HorizontalAlignment.Left : HorizontalAlignment.Center;
                    paragraph.SetText(
                        $"{Process.CalculateSubtotalDiscounted( positions, singleDiscount ).ToString( "N2" )} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );
                }
                else if( currentColumn == cols - 1 )
                {
                    var paragraph = conclusionTable.GetCell( 1, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                    paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation("ConclusionTableTotalGross") );
                    paragraph.Bold = true;

                    paragraph = conclusionTable.GetCell( 2, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Right;
                    paragraph.SetText( $"{process.TotalPrecalculatedColumn} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );
                    paragraph.Bold = true;
                }
                else
                {
                    var taxPositionColumnIndex = currentColumn - 1;
                    if( showDiscount )
                    {
                        taxPositionColumnIndex = currentColumn - 2;
                    }

                    var paragraph = conclusionTable.GetCell( 1, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Center;
                    paragraph.SetText( $"{positionsGroupedByTaxesQuery[taxPositionColumnIndex].Key.ToString()}" );

                    paragraph = conclusionTable.GetCell( 2, currentColumn ).addParagraph();
                    paragraph.HorizontalAlignment = HorizontalAlignment.Center;
                    paragraph.SetText(
                        $"{Process.CalculateTaxValue( positionsGroupedByTaxesQuery[taxPositionColumnIndex].ToList(), singleDiscount ).ToString( "N2" )} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );
                }
            }

            return conclusionTable;
        }

        /// <summary>
        /// A 3×3 table of skonto base, skonto amount and total after skonto, with labels in row 1
        /// and values in row 2. Unlike the vertical table, the deadline is formatted into the label
        /// whenever a validity date exists, whatever the process variation.
        /// </summary>
        private RtfTable GetHorizontalSkontoTable( Configuration configuration, Process process, int width, string fontName, double fontSize, bool setHorizontalLines )
        {
            var rows = 3;
            var cols = 3;

            var conclusionTable = new RtfTable( rows, cols, width, fontSize: (float)fontSize, _rtfDocument )
            {
                FontName = fontName,
                FontSize = (float)fontSize,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            var cellWidth = (float)( width / cols );
            conclusionTable.GetCell( 0, 0 ).Width = cellWidth;
            conclusionTable.GetCell( 0, 1 ).Width = cellWidth;
            conclusionTable.GetCell( 0, 2 ).Width = cellWidth;

            var paragraph = conclusionTable.GetCell( 1, 0 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Left;
            paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation( "ConclusionTableSkontoBase" ) );

            paragraph = conclusionTable.GetCell( 2, 0 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Left;
            paragraph.SetText(
                $"{process.SkontoableColumn} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );

            paragraph = conclusionTable.GetCell( 1, 1 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Center;
            paragraph.SetText( string.Format( Property.CurrentTranslationCollection.GetTranslation("ConclusionTableSkonto"),
                process.Payment != null ? process.Payment.Discount : 0,
                process.SkontoValidity.HasValue
                    ? process.SkontoValidity.Value.ToString( configuration.DateFormat.ShortDateFormat )
                    : string.Empty ) );

            paragraph = conclusionTable.GetCell( 2, 1 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Center;
            paragraph.SetText(
                $"{process.SkontoPrecalculatedColumn} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );

            paragraph = conclusionTable.GetCell( 1, 2 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Right;
            paragraph.SetText( Property.CurrentTranslationCollection.GetTranslation(
                "ConclusionTableTotalSkontoHorizontal" ) );

            paragraph = conclusionTable.GetCell( 2, 2 ).addParagraph();
            paragraph.HorizontalAlignment = HorizontalAlignment.Right;
            paragraph.SetText( $"{process.TotalSkontoPrecalculatedColumn} {( process.Currency != null ? process.Currency.IsoCode : string.Empty )}" );

            return conclusionTable;
        }


        /// <summary>
        /// Groups the taxable positions by tax. Hidden positions count only when they add their
        /// price to a parent position. The tax must have a name or a positive value, and the
        /// position type must be a valuable type. LINQ GroupBy keeps the groups in the order their
        /// first position appears, so the tax rows follow the position order.
        /// </summary>
        public static List<IGrouping<Tax, Position>> GetPositionsGroupedByTaxes( IEnumerable<Position> positions )
        {
            return new List<IGrouping<Tax, Position>>( positions.Where( p =>
                p.PositionType != null && !( p.IsHidden && !( p.AddPriceToBasePosition &&
                                                              !string.IsNullOrEmpty( p.ParentPositionHashcode ) ) ) &&
                p.Tax != null && ( !String.IsNullOrEmpty( p.Tax.Name ) || p.Tax.Value > 0 )
                              && PositionType.IsValueableType( p.PositionType ) ).GroupBy( p => p.Tax,
                new TaxEqualityComparer() ) );
        }
        /// <summary>
        /// A single space gives the blank cell a paragraph, so it still renders with the row height
        /// of a text line.
        /// </summary>
        private void AddEmptyCell( RtfTable itemTable, int exportableIndex, int dataColIndex )
        {
            itemTable.GetCell( exportableIndex, dataColIndex ).addParagraph().SetText( " " );
        }


        /// <summary>
        /// Writes the property's ToString value as cell text, or an empty string for null.
        /// </summary>
        private void AddStandardCell( IExportable exportable, RtfTable itemTable, Property currentProperty, TemplateColumn currentColumn,
            int exportableIndex, int dataColIndex )
        {
            var pValue = exportable.GetProperty( currentProperty.PropertyName );
            var convertedData = string.Empty;
            if( pValue != null )
            {
                convertedData = pValue.ToString();
            }

            this.AddTextCell( itemTable, dataColIndex, exportableIndex, currentColumn, convertedData );
        }


        /// <summary>
        /// Applies the column's cell alignment to both the cell and its paragraph, and the column's
        /// font settings to the paragraph. CRLF pairs become RTF \line breaks, and null data stays
        /// null.
        /// </summary>
        private void AddTextCell( RtfTable itemTable, int dataColIndex, int exportableIndex, TemplateColumn currentColumn, string data, bool noFont = false )
        {
            data = data?.Replace( "\r\n", " \\line " );
            itemTable.GetCell( exportableIndex, dataColIndex ).HorizontalAlignment = RtfController.GetAlignFromAlignment( currentColumn.CellAlignment );
            itemTable.GetCell( exportableIndex, dataColIndex ).VerticalAlignment = RtfController.GetVerticalAlignFromAlignment( currentColumn.CellVerticalAlignment );
            var paragraph = itemTable.GetCell( exportableIndex, dataColIndex ).addParagraph();
            paragraph.HorizontalAlignment = RtfController.GetAlignFromAlignment( currentColumn.CellAlignment );
            paragraph.VerticalAlignment = RtfController.GetVerticalAlignFromAlignment( currentColumn.CellVerticalAlignment );
            paragraph.SetText( data );
            paragraph.FontSize = currentColumn.CellFontSize;
            paragraph.Bold = currentColumn.CellIsBold;
            paragraph.Italic = currentColumn.CellIsItalic;
            paragraph.Underlined = currentColumn.CellIsUnderlined;
            paragraph.FontName = currentColumn.CellFontName;
        }

        /// <summary>
        /// Removes a final paragraph mark before three closing braces so the cell does not end with
        /// an extra paragraph break. For example, "…{\par}}}}" becomes "…}}}" and "…\par}}}"
        /// becomes "…}}}". The result is escaped and stored as a fragment, and the cell holds only
        /// its marker.
        /// </summary>
        private void AddPreformattedCell( IExportable exportable, RtfTable itemTable, Property currentProperty, TemplateColumn currentColumn,
            int exportableIndex, int dataColIndex )
        {
            var pValue = exportable.GetProperty( currentProperty.PropertyName );
            var convertedData = string.Empty;
            if( pValue != null )
            {
                convertedData = pValue.ToString();
            }

            if( Regex.IsMatch(convertedData, @"{\\par}\s*}\s*}\s*}$") )
            {
                convertedData = Regex.Replace( convertedData, @"{\\par}\s*}\s*}\s*}$", @"}}}" );
            }
            if (Regex.IsMatch(convertedData, @"\\par}\s*}\s*}$"))
            {
                convertedData = Regex.Replace(convertedData, @"\\par}\s*}\s*}$", @"}}}");
            }

            convertedData = ExportFileController.GetRtfUnicodeEscapedString( convertedData, false );

            convertedData = this.PreparePreformattedData( convertedData );

            this.AddTextCell( itemTable, dataColIndex, exportableIndex, currentColumn, convertedData );
        }

        /// <summary>
        /// Places the image from a temporary file, 4 units narrower than the cell, whose width was
        /// set before this call. A value that is not an Image leaves the cell empty.
        /// </summary>
        private void AddImageCell( IExportable exportable, RtfTable itemTable, Property currentProperty, int exportableIndex,
            int currentTableColumnIndex )
        {
            var img = exportable.GetProperty( currentProperty.PropertyName ) as Image;
            if( img != null )
            {
                itemTable.GetCell( exportableIndex, currentTableColumnIndex )
                    .addImage( img.CreateTempFile() ).Width = itemTable.GetCell( exportableIndex, currentTableColumnIndex ).Width - 4;
            }

        }
        /// <summary>
        /// Same as AddImageCell but uses the preview file of the image.
        /// </summary>
        private void AddImagePreviewCell(IExportable exportable, RtfTable itemTable, Property currentProperty, int exportableIndex,
            int currentTableColumnIndex)
        {
            var img = exportable.GetProperty(currentProperty.PropertyName) as Image;
            if (img != null)
            {
                itemTable.GetCell(exportableIndex, currentTableColumnIndex)
                    .addImage(img.CreatePreviewTempFile()).Width = itemTable.GetCell(exportableIndex, currentTableColumnIndex).Width - 4;
            }

        }
    }
}
