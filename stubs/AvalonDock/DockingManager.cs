// Stand-in for AvalonDock, written for CyraRex: the docking control, showing each document pane as a tab control.
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using AvalonDock.Layout;

namespace AvalonDock
{
    public class DockingManager : Control
    {
        private readonly TabControl _tabs = new TabControl();

        public DockingManager()
        {
            var itemStyle = new Style(typeof(TabItem));
            itemStyle.Setters.Add(new Setter(HeaderedContentControl.HeaderProperty, new Binding(nameof(LayoutContent.Title))));
            itemStyle.Setters.Add(new Setter(ContentControl.ContentProperty, new Binding(nameof(LayoutContent.Content))));
            itemStyle.Setters.Add(new Setter(TabItem.IsSelectedProperty, new Binding(nameof(LayoutContent.IsSelected)) { Mode = BindingMode.TwoWay }));
            _tabs.ItemContainerStyle = itemStyle;
            Layout = new LayoutRoot();
            AddVisualChild(_tabs);
            AddLogicalChild(_tabs);
        }

        private LayoutRoot _layout;

        /// <summary>The layout shown; its first document pane fills the control.</summary>
        public LayoutRoot Layout
        {
            get => _layout;
            set
            {
                _layout = value;
                // Only the first document pane is shown, as one TabControl, and only when Layout
                // is set; AvalonDock renders the whole layout tree.
                _tabs.ItemsSource = value?.Descendents().OfType<LayoutDocumentPane>().FirstOrDefault()?.Children;
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _tabs;

        protected override Size MeasureOverride(Size constraint)
        {
            _tabs.Measure(constraint);
            return _tabs.DesiredSize;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            _tabs.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }
    }
}
