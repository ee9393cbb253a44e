using System.Windows;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda zabezpecujuca generovanie preklopnej tabulky
    /// </summary>
    public class CarryOverTableMinimal : ICarryOverTable
    {
        /// <summary>
        /// Metoda zabezpecujuca generovanie preklopnej tabulky vo minimalistickej orientacii a horizontalnym zarovnanim do prava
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
            // sirka table bude width naozaj
            var table = new RtfTable(1, 1, pageWidth, (float)fontSize, ownerDocument);
            // skusim nastavit stlpce
            table.FontName = font;
            table.FontSize = (float)fontSize;
            // A single cell across the whole pageWidth holds one right-aligned line.
            table.HorizontalAlignment = HorizontalAlignment.Right;
            table.GetCell(0, 0).Width = (pageWidth);
            // hodnoty pre prveho bunku
            var name = table.GetCell(0, 0).addParagraph();
            name.HorizontalAlignment = HorizontalAlignment.Right;
            // The label and the net total share one paragraph separated by a space; no currency
            // is shown.
            name.SetText($"{Property.CurrentTranslationCollection.GetTranslation("CarryOverTableTotalNet")} {Process.CalculateSubtotalDiscounted(positions, process.ProcessDiscount).ToString("N2")}");
            return table;
        }
    }
}
