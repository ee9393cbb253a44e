using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za vertikalny styl tabuliek bez prveho riadka
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableStyleVerticalLines : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // From row 1 on, both side borders of every cell give the vertical lines; no top or
            // bottom borders are set, so rows are not separated.
            for (int j = 1; j < table.RowCount; j++)
            {
                for (int i = 0; i < table.ColCount; i++)
                {
                    table.GetCell(j, i).BorderLeftWidth = (0.5F);
                    table.GetCell(j, i).BorderLeftStyle = RtfBorderStyle.Single;
                    table.GetCell(j, i).BorderRightWidth = (0.5F);
                    table.GetCell(j, i).BorderRightStyle = RtfBorderStyle.Single;
                }
            }
        }
    }
}
