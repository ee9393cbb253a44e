using System.Diagnostics.CodeAnalysis;

namespace IxriNo.DataWarehouse.Controller.Export.RTF.ExportTypes
{
    /// <summary>
    /// Trieda odpovedajuca za styl bez ciar pre prvy riadok tabuliek
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class TableHeaderStyleNone : ITableBorderStyle
    {
        /// <summary>
        /// Metoda vykosmetizuje RtfTable podla mojho stylu - pozrime obrazok v prilohe
        /// </summary>
        /// <param name="table"></param>
        public void StyleTable(RtfTable table)
        {
        }
    }
}
