// Stand-in for AvalonDock, written for CyraRex: the layout model (root, document panes, documents).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace AvalonDock.Layout
{
    /// <summary>A node of the layout tree.</summary>
    public abstract class LayoutElement : DependencyObject
    {
        public LayoutElement Parent { get; internal set; }

        internal virtual IEnumerable<LayoutElement> ChildElements => Enumerable.Empty<LayoutElement>();
    }

    /// <summary>The top of the layout: it holds one document pane to begin with.</summary>
    public class LayoutRoot : LayoutElement
    {
        private readonly List<LayoutElement> _children = new List<LayoutElement>();

        public LayoutRoot()
        {
            // Only a document pane here; AvalonDock's LayoutRoot also holds a root panel, side
            // anchor areas and floating windows.
            _children.Add(new LayoutDocumentPane { Parent = this });
        }

        internal override IEnumerable<LayoutElement> ChildElements => _children;
    }

    /// <summary>A pane of tabbed documents.</summary>
    public class LayoutDocumentPane : LayoutElement
    {
        public LayoutDocumentPane()
        {
            Children.CollectionChanged += OnChildrenChanged;
        }

        public ObservableCollection<LayoutContent> Children { get; } = new ObservableCollection<LayoutContent>();

        internal override IEnumerable<LayoutElement> ChildElements => Children;

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (LayoutContent c in e.OldItems)
                    if (c.Parent == this) c.Parent = null;
            if (e.NewItems != null)
                foreach (LayoutContent c in e.NewItems)
                    c.Parent = this;
        }
    }

    /// <summary>A piece of content placed in the layout (a tab).</summary>
    public abstract class LayoutContent : LayoutElement
    {
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(LayoutContent));
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register(nameof(Content), typeof(object), typeof(LayoutContent));
        public static readonly DependencyProperty IconSourceProperty =
            DependencyProperty.Register(nameof(IconSource), typeof(ImageSource), typeof(LayoutContent));
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(LayoutContent), new PropertyMetadata(false, OnIsSelectedChanged));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public object Content
        {
            get => GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        public ImageSource IconSource
        {
            get => (ImageSource)GetValue(IconSourceProperty);
            set => SetValue(IconSourceProperty, value);
        }

        /// <summary>The tab shown in its pane; selecting one unselects its siblings.</summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public string ContentId { get; set; }
        /// <summary>
        /// Plain stored values in this stub, so setting them moves or resizes nothing; AvalonDock
        /// actually floats and maximizes content.
        /// </summary>
        public bool IsFloating { get; set; }
        public bool IsMaximized { get; set; }
        public double FloatingWidth { get; set; }
        public double FloatingHeight { get; set; }
        public double FloatingTop { get; set; }
        public double FloatingLeft { get; set; }

        /// <summary>Raised by Close; a handler may cancel.</summary>
        public event EventHandler<CancelEventArgs> Closing;

        /// <summary>Takes the content out of its pane unless a Closing handler cancels.</summary>
        public void Close()
        {
            // Only Closing is raised here, with no Closed event afterwards, and content outside a
            // document pane stays put; AvalonDock's LayoutContent also raises Closed.
            var args = new CancelEventArgs();
            Closing?.Invoke(this, args);
            if (args.Cancel)
                return;
            (Parent as LayoutDocumentPane)?.Children.Remove(this);
        }

        private static void OnIsSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var content = (LayoutContent)d;
            if ((bool)e.NewValue && content.Parent is LayoutDocumentPane pane)
                foreach (var sibling in pane.Children)
                    if (sibling != content) sibling.IsSelected = false;
        }
    }

    public class LayoutDocument : LayoutContent
    {
    }

    public static class Extensions
    {
        /// <summary>Every element below the given one, depth first.</summary>
        public static IEnumerable<LayoutElement> Descendents(this LayoutElement element)
        {
            foreach (var child in element.ChildElements)
            {
                yield return child;
                foreach (var grandChild in child.Descendents())
                    yield return grandChild;
            }
        }
    }
}
