using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za styl tabuliek so spodnou ciarou iba pre prvy riadok
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableHeaderStyleHorizontalLineBottom : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
            // Only the header's lower edge is drawn, which separates the header from the body
            // without a top rule.
            for (int i = 0; i < table.ColCount; i++)
            {
                table.GetCell(0, i).BorderBottomWidth = (0.5F);
                table.GetCell(0, i).BorderBottomStyle = RtfBorderStyle.Single;
            }
        }
    }
}
