using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za grid styl tabuliek
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableHeaderStyleGrid : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Only row 0 is styled, so the body keeps whatever border the body style gives it;
            // every header cell gets a full 0.5 box on all four sides, which doubles up with a
            // neighbour's left and right edges.
            for (int col = 0; col < table.ColCount; col++)
            {
                table.GetCell(0, col).BorderLeftWidth = (0.5F);
                table.GetCell(0, col).BorderLeftStyle = RtfBorderStyle.Single;
                table.GetCell(0, col).BorderRightWidth = (0.5F);
                table.GetCell(0, col).BorderRightStyle = RtfBorderStyle.Single;
                table.GetCell(0, col).BorderTopWidth = (0.5F);
                table.GetCell(0, col).BorderTopStyle = RtfBorderStyle.Single;
                table.GetCell(0, col).BorderBottomWidth = (0.5F);
                table.GetCell(0, col).BorderBottomStyle = RtfBorderStyle.Single;
            }
        }
    }
}
