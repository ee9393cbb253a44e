/*
 * Provides a ListView that starts with a GridView and exposes that view's columns, plus parts for
 * header sorting. An adorner draws a small ascending or descending triangle near a header's right
 * edge. A separate holder keeps one column's sort state: member path, target items, columns,
 * adorner, active flag and direction. The three classes don't reference each other, and the
 * holder's SortAdorner property is typed only as Adorner.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace IxriNo.Visuals.Controls
{
    public class JTDataGrid : ListView
    {
        static JTDataGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(JTDataGrid),
                                                     new FrameworkPropertyMetadata(typeof(JTDataGrid)));
        }

        public JTDataGrid()
            : base()
        {
            // Columns casts View to GridView, so View has to stay a GridView for Columns to work.
            View = new GridView();
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be the target of a
        /// binding.
        /// </summary>
        public bool IsReadOnly { get; set; }

        public GridViewColumnCollection Columns
        {
            get { return (View as GridView).Columns; }
        }

        public bool IsEmpty
        {
            // True when Items is null or has no entries.
            get { return Items?.IsEmpty ?? true; }
        }
    }

    public class SortAdorner : Adorner
    {
        /// <summary>
        /// Both triangles are 10 wide and 5 high; the ascending one has its apex at the top and the
        /// descending one at the bottom.
        /// </summary>
        private static Geometry _ascArrow = Geometry.Parse("M 0,5 L 10,5 L 5,0 Z");
        private static Geometry _descArrow = Geometry.Parse("M 0,0 L 10,0 L 5,5 Z");

        public ListSortDirection Direction { get; private set; }

        public SortAdorner(UIElement element, ListSortDirection dir)
            : base(element)
        {
            this.Direction = dir;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);

            // Headers narrower than 20 get no arrow, because the arrow sits 15 in from the right
            // edge and is 10 wide.
            if (AdornedElement.RenderSize.Width < 20)
                return;

            // Example: for a 100 by 25 header the arrow's top-left corner lands at (85, 10), so
            // the 5-high triangle is centred vertically and ends 5 short of the right edge.
            drawingContext.PushTransform(
              new TranslateTransform(
                 AdornedElement.RenderSize.Width - 15,
                 (AdornedElement.RenderSize.Height - 5) / 2));

            drawingContext.DrawGeometry(Brushes.Black, null,
              this.Direction == ListSortDirection.Ascending ?
                                  _ascArrow : _descArrow);

            // Pop removes the pushed transform so that later drawing in this context is not
            // shifted.
            drawingContext.Pop();
        }
    }

    public class JTDataGridHeaderSortInformation
    {
        public string SortMemberPath { get; set; }
        public ItemCollection TargetCollection { get; set; }
        public GridViewColumnCollection ColumnCollection { get; set; }
        public Adorner SortAdorner { get; set; }
        public bool IsActive { get; set; }
        public ListSortDirection Direction { get; set; }

        public JTDataGridHeaderSortInformation()
        {

        }

        public JTDataGridHeaderSortInformation(
            GridViewColumnCollection columnCollection,
            ItemCollection targetCollection,
            string sortMemberPath)
        {
            this.ColumnCollection = columnCollection;
            this.TargetCollection = targetCollection;
            this.SortMemberPath = sortMemberPath;
        }
    }
}
