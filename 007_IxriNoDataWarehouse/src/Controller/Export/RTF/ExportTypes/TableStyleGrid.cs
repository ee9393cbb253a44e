using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za grid styl tabuliek bez prveho riadka
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableStyleGrid : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Row 0 is skipped so the header's own style decides its borders; body cells get all
            // four sides, so shared edges are drawn by both neighbours.
            for (int j = 1; j < table.RowCount; j++)
            {
                for (int i = 0; i < table.ColCount; i++)
                {
                    table.GetCell(j, i).BorderLeftWidth = (0.5F);
                    table.GetCell(j, i).BorderLeftStyle = RtfBorderStyle.Single;
                    table.GetCell(j, i).BorderRightWidth = (0.5F);
                    table.GetCell(j, i).BorderRightStyle = RtfBorderStyle.Single;
                    table.GetCell(j, i).BorderTopWidth = (0.5F);
                    table.GetCell(j, i).BorderTopStyle = RtfBorderStyle.Single;
                    table.GetCell(j, i).BorderBottomWidth = (0.5F);
                    table.GetCell(j, i).BorderBottomStyle = RtfBorderStyle.Single;
                }
            }
        }
    }
}
