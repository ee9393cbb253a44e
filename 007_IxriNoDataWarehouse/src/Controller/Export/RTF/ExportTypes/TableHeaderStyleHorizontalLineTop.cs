using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za styl tabuliek s hornou ciarou iba pre prvy riadok
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableHeaderStyleHorizontalLineTop : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Only the header's upper edge is drawn, so there is a rule above the table and none
            // between header and body.
            for (int i = 0; i < table.ColCount; i++)
            {
                table.GetCell(0, i).BorderTopWidth = (0.5F);
                table.GetCell(0, i).BorderTopStyle = RtfBorderStyle.Single;
            }
        }
    }
}
