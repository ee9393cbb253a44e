/*
 * Builds a nine-row, two-column detail table at half the page width. It places the project, event
 * name, identifier, date and discounted net total with currency at fixed row indexes. Rows 2, 5, 7
 * and 8 receive no text. Cells are addressed by index, so the order in which they are filled does
 * not affect the layout.
 */
using System.Windows;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda zabezpecujuca generovanie preklopnej tabulky
    /// </summary>
    public class CarryOverTableVerticalDetailed : ICarryOverTable
    {
        /// <summary>
        /// Metoda zabezpecujuca generovanie detailnej preklopnej tabulky vo zvislej orientacii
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
            // default polozky = fixny pocet - projekt, nazov, identifikator, dodaci list, oznacenie, datum, moja firma, zakaznicka firma
            int rows = 9;
            // pageWidth / 2 is integer division. The result is used both as the table width and as
            // the base for the column widths. For example, a page width of 10000 gives 5000.
            float w = pageWidth / 2;
            var table = new RtfTable(rows, 2, w, (float)fontSize, ownerDocument);
            // skusim nastavit stlpce
            table.FontName = font;
            table.FontSize = (float)fontSize;
            table.HorizontalAlignment = HorizontalAlignment.Left;
            // netto
            var name = table.GetCell(6, 0).addParagraph();
            // The net total goes in row 6, and its value cell appends the currency display name
            // after the N2 amount.
            name.SetText(Property.CurrentTranslationCollection.GetTranslation("FormTotalNet"));
            name = table.GetCell(6, 1).addParagraph();
            // The currency display name follows the amount.
            name.SetText($"{Process.CalculateSubtotalDiscounted(positions, process.ProcessDiscount).ToString("N2")} {process.Currency.DisplayName}");
            // project
            name = table.GetCell(0, 0).addParagraph();
            name.SetText(Property.CurrentTranslationCollection.GetTranslation("FormProject"));
            // The project value paragraph is added only when a project exists. The event name and
            // identifier paragraphs are always added, even with empty values.
            if (process.Project != null)
            {
                name = table.GetCell(0, 1).addParagraph();
                name.SetText(process.Project.ToString());
            }
            // event name
            name = table.GetCell(1, 0).addParagraph();
            name.SetText(Property.CurrentTranslationCollection.GetTranslation("FormEventName"));
            name = table.GetCell(1, 1).addParagraph();
            name.SetText(process.EventName);
            // identifier
            name = table.GetCell(3, 0).addParagraph();
            name.SetText(Property.CurrentTranslationCollection.GetTranslation("FormIdentifier"));
            name = table.GetCell(3, 1).addParagraph();
            name.SetText(process.Identifier);
            // datum
            name = table.GetCell(4, 0).addParagraph();
            name.SetText(Property.CurrentTranslationCollection.GetTranslation("FormDate"));
            name = table.GetCell(4, 1).addParagraph();
            // The date paragraph is always created but gets text only when a date is set,
            // formatted with the configured date format.
            if (process.Date.HasValue)
                name.SetText(process.Date.Value.ToString(configuration.DateFormat.DateFormat));
            // Rows 0 to 6 are split 40/60 of the half-page width and get a single 0.5 left border
            // on the label cell. For example, a width of 5000 gives 2000 and 3000. Rows 7 and 8
            // are not touched.
            for (int i = 0; i < 7; i++)
            {
                table.GetCell(i, 0).Width = (w * 0.4f);
                table.GetCell(i, 1).Width = (w * 0.6f);
                table.GetCell(i, 0).BorderLeftWidth = (0.5F);
                table.GetCell(i, 0).BorderLeftStyle = RtfBorderStyle.Single;
            }
            return table;
        }
    }
}
