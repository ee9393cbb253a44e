using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za styl tabuliek s lavou vertikalnou ciarou bez prveho riadka
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableStyleVerticalLineLeft : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Starting at 1 skips the header row, so only body rows get a left line, and only on
            // the first column.
            for (int i = 1; i < table.RowCount; i++)
            {
                table.GetCell(i, 0).BorderLeftWidth = (0.5F);
                table.GetCell(i, 0).BorderLeftStyle = RtfBorderStyle.Single;
            }
        }
    }
}
