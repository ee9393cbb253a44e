using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za horizontalny styl tabuliek iba pre prvy riadok
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableHeaderStyleHorizontalLines : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Only row 0 gets a line above and below; with a horizontal body style the line under
            // the header comes only from here, since body lines begin at row 2.
            for (int i = 0; i < table.ColCount; i++)
            {
                table.GetCell(0, i).BorderTopWidth = (0.5F);
                table.GetCell(0, i).BorderTopStyle = RtfBorderStyle.Single;
                table.GetCell(0, i).BorderBottomWidth = (0.5F);
                table.GetCell(0, i).BorderBottomStyle = RtfBorderStyle.Single;
            }
        }
    }
}
