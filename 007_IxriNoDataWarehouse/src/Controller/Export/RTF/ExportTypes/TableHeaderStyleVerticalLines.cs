using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za vertikalny styl tabuliek iba pre prvy riadok
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableHeaderStyleVerticalLines : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Only row 0 gets left and right lines, which separate the header cells; the body
            // keeps whatever its own style sets.
            for (int i = 0; i < table.ColCount; i++)
            {
                table.GetCell(0, i).BorderLeftWidth = (0.5F);
                table.GetCell(0, i).BorderLeftStyle = RtfBorderStyle.Single;
                table.GetCell(0, i).BorderRightWidth = (0.5F);
                table.GetCell(0, i).BorderRightStyle = RtfBorderStyle.Single;
            }
        }
    }
}
