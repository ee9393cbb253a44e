/*
 * Builds a three-row carry-over table whose columns run left to right: the process discount (only
 * when it is non-zero), the discounted net subtotal, one column per tax group, and the gross total
 * last. Row 0 gets widths but no text, row 1 holds translated labels or tax keys, and row 2 holds
 * the amounts formatted with N2. The number of columns is counted first from the discount and the
 * tax groups, because the table is created with a fixed size and every column index below depends
 * on that count.
 */
using System.Linq;
using System.Windows;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda zabezpecujuca generovanie preklopnej tabulky
    /// </summary>
    public class CarryOverTableDefault : ICarryOverTable
    {
        /// <summary>
        /// Metoda zabezpecujuca generovanie preklopnej tabulky vo vodorovnej orientacii
        /// </summary>
        /// <param name="configuration"></param>
        /// <param name="process"></param>
        /// <param name="positions"></param>
        /// <param name="pageWidth"></param>
        /// <param name="font"></param>
        /// <param name="fontSize"></param>
        /// <param name="ownerDocument"></param>
        /// <returns></returns>
        public RtfTable GetCarryOverTable(Configuration configuration, Process process,
            System.Collections.Generic.List<Position> positions,
            int pageWidth, string font, double fontSize, RtfDocument ownerDocument)
        {
            // default polozky
            var cols = 2;
            // Each column has exactly three rows: an empty top row, a label row and a value row.
            int rows = 3; // vsetky rovnake
            bool isDiscount = false;
            decimal dis = process.ProcessDiscount;
            if (dis != 0)
            {
                cols += 1;
                isDiscount = true;
            }
            // Only positions with both a PositionType and a Tax, and of one of the six listed
            // types, are kept. They are grouped by the tax's string form, so positions whose taxes
            // print the same share one column.
            var taxes = positions
                .Where(p => p.PositionType != null && p.Tax != null && p.PositionType.In(PositionType.Fee, PositionType.LatePaymentInterest,
                PositionType.Article, PositionType.SupplyArticle, PositionType.Service, PositionType.Discount)).GroupBy(p => p.Tax.ToString())
                .ToList();
            // Example: a 5% discount and two tax groups give 2 + 1 + 2 = 5 columns. No discount
            // and no taxes give just the net and gross columns.
            cols += taxes.Count();
            // ok, takze riadkov mam vzdy len stlpcov -> cols
            var table = new RtfTable(rows, cols, pageWidth, (float)fontSize, ownerDocument);
            // skusim nastavit stlpce
            table.FontName = font;
            table.FontSize = (float)fontSize;
            table.HorizontalAlignment = HorizontalAlignment.Left;
            int r = 1;
            // pageWidth / cols is integer division, done before the cast to float. For example,
            // 10000 over 3 columns gives 3333 per column.
            float w = pageWidth / cols;
            // Widths are set only on row 0 and row r, which is 1.
            for (int i = 0; i < cols; i++)
            {
                table.GetCell(0, i).Width = (w);
                table.GetCell(r, i).Width = (w);
            }
            // hodnoty pre prveho bunku
            for (int i = 0; i < cols; i++)
            {
                // Branches are tested in column order. With a discount, column 0 is the discount
                // and column 1 is the net. Without one, column 0 is the net. The net test comes
                // before the last-column test, so with two columns the net still takes column 0
                // and the gross takes column 1.
                if (i == 0 & isDiscount)
                {
                    var name = table.GetCell(1, i).addParagraph();
                    name.HorizontalAlignment = HorizontalAlignment.Left;
                    name.SetText(Property.CurrentTranslationCollection.GetTranslation("ConclusionTableProcessDiscount"));
                    var value = table.GetCell(2, i).addParagraph();
                    value.HorizontalAlignment = HorizontalAlignment.Left;
                    value.SetText($"{dis.ToString("N2")}%");
                }
                else if ((i == 0 && !isDiscount) || (i == 1 & isDiscount))
                {
                    var name = table.GetCell(1, i).addParagraph();
                    // The net cell is left-aligned when it is the first column and centred when
                    // the discount column is to its left.
                    name.HorizontalAlignment = isDiscount ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                    name.SetText(Property.CurrentTranslationCollection.GetTranslation("CarryOverTableTotalNet"));
                    var value = table.GetCell(2, i).addParagraph();
                    value.HorizontalAlignment = isDiscount ? HorizontalAlignment.Center : HorizontalAlignment.Left;
                    value.SetText($"{Process.CalculateSubtotalDiscounted(positions, dis).ToString("N2")} {string.Empty}");

                }
                else if (i == cols - 1) // caka nas posledny
                {
                    var name = table.GetCell(1, i).addParagraph();
                    name.HorizontalAlignment = HorizontalAlignment.Right;
                    name.SetText(Property.CurrentTranslationCollection.GetTranslation("CarryOverTableTotalGross"));
                    name.Bold = true;
                    var value = table.GetCell(2, i).addParagraph();
                    value.HorizontalAlignment = HorizontalAlignment.Right;
                    value.SetText($"{Process.CalculateTotalValue(positions, dis).ToString("N2")} {string.Empty}");
                    value.Bold = true;
                }
                else
                {
                    // Tax columns start after the leading columns. Example: with a discount and
                    // two taxes, i = 2 and i = 3 map to taxes[0] and taxes[1] via h = i - 2.
                    int h = i - 1; // -1 lebo hlava
                    if (isDiscount)
                        h = i - 2;
                    var name = table.GetCell(1, i).addParagraph();
                    name.HorizontalAlignment = HorizontalAlignment.Center;
                    name.SetText(taxes[h].Key);
                    var value = table.GetCell(2, i).addParagraph();
                    value.HorizontalAlignment = HorizontalAlignment.Center;
                    value.SetText($"{Process.CalculateTaxValue(taxes[h].ToList(), dis).ToString("N2")} {string.Empty}");
                }
            }
            return table;
        }
    }
}
