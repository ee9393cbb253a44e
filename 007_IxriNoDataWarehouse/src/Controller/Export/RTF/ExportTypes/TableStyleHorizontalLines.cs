using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za horizontalny styl tabuliek od tretieho riadka
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableStyleHorizontalLines : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Starting at row 2 puts a top line above each row after the first body row, so no
            // line is drawn between the header and the first body row.
            for (int j = 2; j < table.RowCount; j++)
            {
                for (int i = 0; i < table.ColCount; i++)
                {
                    table.GetCell(j, i).BorderTopWidth = (0.5F);
                    table.GetCell(j, i).BorderTopStyle = RtfBorderStyle.Single;
                }
            }
        }
    }
}
