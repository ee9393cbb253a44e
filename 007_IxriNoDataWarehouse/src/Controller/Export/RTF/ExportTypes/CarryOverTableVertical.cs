/*
 * Builds a two-column carry-over table that stacks its entries top to bottom: an optional discount
 * row, the discounted net subtotal, one row per tax group, and the gross total last. Labels go in
 * the wide left column and amounts in a fixed-width right column, all right-aligned. The row count
 * is computed up front from the discount and the tax groups. A running row index r then fills the
 * rows in order, so the gross row ends up in the final row.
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
    public class CarryOverTableVertical : ICarryOverTable
    {
        /// <summary>
        /// Metoda zabezpecujuca generovanie preklopnej tabulky vo zvislej orientacii a zarovnanim hodnot do prava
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
            var rows = 3; // netto a brutto su defaultne
            // Example: a non-zero discount and two tax groups give 3 + 1 + 2 = 6 rows. Row 0 is
            // empty, then come the discount in row 1, the net in row 2, taxes in rows 3 and 4, and
            // the gross in row 5.
            decimal dis = process.ProcessDiscount;
            if (dis != 0)
            {
                rows += 1;
            }
            // This is the same filter and grouping as the horizontal layout: positions with a
            // non-null type and tax of the listed types, grouped by the tax's string form.
            var taxes = positions
                .Where(p => p.PositionType != null && p.Tax != null && p.PositionType.In(PositionType.Fee, PositionType.LatePaymentInterest,
                PositionType.Article, PositionType.SupplyArticle, PositionType.Service, PositionType.Discount)).GroupBy(p => p.Tax.ToString())
                .ToList();
            rows += taxes.Count();
            var table = new RtfTable(rows, 2, pageWidth, (float)fontSize, ownerDocument);
            // skusim nastavit stlpce
            table.FontName = font;
            table.FontSize = (float)fontSize;
            table.HorizontalAlignment = HorizontalAlignment.Left;
            var r = 1;
            // The value column is fixed at 3000 and the label column takes the rest of the page.
            // For example, a page width of 10000 gives a label width of 7000.
            int w1 = 3000;
            int w2 = pageWidth - w1;
            // Row 0 receives widths but no text.
            table.GetCell(0, 0).Width = (w2);
            table.GetCell(0, 1).Width = (w1);
            // hodnoty pre prveho bunku
            if (dis != 0)
            {
                // The discount row is written only when the discount is non-zero, which matches
                // the extra row added to the count.
                table.GetCell(r, 0).Width = (w2);
                table.GetCell(r, 1).Width = (w1);
                var name = table.GetCell(r, 0).addParagraph();
                name.HorizontalAlignment = HorizontalAlignment.Right;
                name.SetText(Property.CurrentTranslationCollection.GetTranslation("ConclusionTableProcessDiscount"));
                var value = table.GetCell(r, 1).addParagraph();
                value.HorizontalAlignment = HorizontalAlignment.Right;
                value.SetText($"{dis.ToString("N2")}%");
                r++;
            }
            // netto
            table.GetCell(r, 0).Width = (w2);
            table.GetCell(r, 1).Width = (w1);
            var nameNt = table.GetCell(r, 0).addParagraph();
            nameNt.HorizontalAlignment = HorizontalAlignment.Right;
            nameNt.SetText(Property.CurrentTranslationCollection.GetTranslation("CarryOverTableTotalNet"));
            var valueNt = table.GetCell(r, 1).addParagraph();
            valueNt.HorizontalAlignment = HorizontalAlignment.Right;
            valueNt.SetText($"{Process.CalculateSubtotalDiscounted(positions, dis).ToString("N2")} {string.Empty}");
            // r must advance after every filled row. Otherwise the next entry would overwrite this
            // one and the gross would not reach the last row.
            r++;

            // vlastne dane
            for (int i = 0; i < taxes.Count; i++)
            {
                // Tax rows keep the grouping order, with the group key as the label and that
                // group's tax amount as the value.
                table.GetCell(r, 0).Width = (w2);
                table.GetCell(r, 1).Width = (w1);
                var name = table.GetCell(r, 0).addParagraph();
                name.HorizontalAlignment = HorizontalAlignment.Right;
                name.SetText(taxes[i].Key);
                var value = table.GetCell(r, 1).addParagraph();
                value.HorizontalAlignment = HorizontalAlignment.Right;
                value.SetText($"{Process.CalculateTaxValue(taxes[i].ToList(), dis).ToString("N2")} {string.Empty}");
                r++;
            }
            // brutto posledny
            table.GetCell(r, 0).Width = (w2);
            // After the tax loop, r equals rows - 1, so the gross fills the final row. Only its
            // value is bold.
            table.GetCell(r, 1).Width = (w1);
            var nameGr = table.GetCell(r, 0).addParagraph();
            nameGr.HorizontalAlignment = HorizontalAlignment.Right;
            nameGr.SetText(Property.CurrentTranslationCollection.GetTranslation("CarryOverTableTotalGross"));
            var valueGr = table.GetCell(r, 1).addParagraph();
            valueGr.HorizontalAlignment = HorizontalAlignment.Right;
            valueGr.SetText($"{Process.CalculateTotalValue(positions, dis).ToString("N2")} {string.Empty}");
            valueGr.Bold = true;
            return table;
        }
    }
}
