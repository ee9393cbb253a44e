/*
 * Table node holding a RowCount × ColCount grid of cells created up front, kept in a private array
 * rather than in Elements. Because the owner cascade does not reach cells outside Elements,
 * GetCell assigns the table's OwnerDocument to a cell on each access. Render serializes the table
 * alone into a new RtfWriter and returns its text.
 */
namespace IxriNo.DataWarehouse.Controller.Export.RTF
{
    public class RtfTable : RtfParagraph
    {
        public RtfTable(int rows, int cols, float width, float fontSize, RtfDocument ownerDocument)
        {
            RowCount = rows;
            ColCount = cols;
            _cells = new RtfTableCell[rows, cols];
            for (int i = 0; i < rows; i++)
                for (int j = 0; j < cols; j++)
                    _cells[i, j] = new RtfTableCell();
            OwnerDocument = ownerDocument;
        }

        public int TitleRowCount;

        public int RowCount;

        public int ColCount;
        public int Width;

        private RtfTableCell[,] _cells;

        /// <summary>
        /// A row or col outside the grid throws IndexOutOfRangeException from the array.
        /// </summary>
        public RtfTableCell GetCell(int row, int col)
        {
            _cells[row, col].OwnerDocument = OwnerDocument;// set only when required
            return _cells[row, col];
        }

        public string Render()
        {
            RtfWriter writer = new RtfWriter();
            RtfTableSerializer serializer = new RtfTableSerializer { Element = this, Writer = writer };
            serializer.Serialize();
            return writer.GetRtfContent();
        }
    }
}
