/*
 * Provides an attached bool property that, when set to true on a FrameworkElement, scrolls the
 * first ScrollViewer inside it while something is dragged near its top or bottom edge. Each change
 * of the property removes the PreviewDragOver handler and adds it back only for true, so it is
 * never attached twice. The handler is throttled through one static timestamp shared by every
 * element, and the scroll step grows the closer the pointer gets to the edge.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxriNo.Visuals.Controller
{
    public static class DragDropExtension
    {
        public static readonly DependencyProperty ScrollOnDragDropProperty =
            DependencyProperty.RegisterAttached(
                "ScrollOnDragDrop",
                typeof(bool),
                typeof(DragDropExtension),
                new PropertyMetadata(false, HandleScrollOnDragDropChanged));

        /// <summary>
        /// Shared by every element that uses the property, so drags over different containers share
        /// the same throttle.
        /// </summary>
        private static DateTime s_lastTime = DateTime.MinValue;

        public static bool GetScrollOnDragDrop(DependencyObject element)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            return (bool)element.GetValue(ScrollOnDragDropProperty);
        }

        public static void SetScrollOnDragDrop(DependencyObject element, bool value)
        {
            if (element == null)
                throw new ArgumentNullException("element");

            element.SetValue(ScrollOnDragDropProperty, value);
        }

        private static void HandleScrollOnDragDropChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            // Only FrameworkElements are handled; on other objects the property is stored but has
            // no effect.
            FrameworkElement container = d as FrameworkElement;
            if (container == null)
            {
                return;
            }

            // Removing the handler first keeps a repeated true from adding a second subscription,
            // and false leaves the element unsubscribed.
            Unsubscribe(container);

            if (true.Equals(e.NewValue))
            {
                Subscribe(container);
            }
        }

        private static void Subscribe(FrameworkElement container)
        {
            container.PreviewDragOver += OnContainerPreviewDragOver;
        }

        private static void OnContainerPreviewDragOver(object sender, DragEventArgs e)
        {
            FrameworkElement container = sender as FrameworkElement;
            if (container == null)
                return;

            // With CanContentScroll true, the ScrollViewer scrolls by logical units such as items
            // rather than pixels, so a small step with a 300 ms interval is used; pixel scrolling
            // uses a step of 30 every 20 ms.
            bool isScrolling = (bool)container.GetValue(ScrollViewer.CanContentScrollProperty);

            DateTime now = DateTime.UtcNow;
            TimeSpan span = now - s_lastTime;
            if (span.TotalMilliseconds < (isScrolling ? 300 : 20))
            {
                return;
            }

            // The timestamp is updated even when no ScrollViewer is found below.
            s_lastTime = DateTime.UtcNow;

            ScrollViewer scrollViewer = GetFirstVisualChild<ScrollViewer>(container);
            if (scrollViewer == null)
            {
                return;
            }

            double height = scrollViewer.ActualHeight;
            // The edge zone is a quarter of the height but at most 40; a height of 100 gives 25,
            // and a height of 400 gives 40.
            double margin = Math.Min(40, height * 0.25);
            Point position = e.GetPosition(scrollViewer);
            double offset = isScrolling ? 3.35 : 30;

            if (position.Y < margin)
            {
                // The step is scaled by how deep the pointer is in the top zone; in pixel mode
                // with margin 40 and Y = 10, it moves up 30 × 30/40 = 22.5.
                offset *= (margin - position.Y) / margin;

                scrollViewer.ScrollToVerticalOffset(
                    scrollViewer.VerticalOffset - offset);
            }
            else if (position.Y > height - margin)
            {
                // The same scaling measured from the bottom edge; with height 400, margin 40 and Y
                // = 390, it moves down 22.5.
                offset *= (margin - (height - position.Y)) / margin;

                scrollViewer.ScrollToVerticalOffset(
                    scrollViewer.VerticalOffset + offset);
            }
        }

        private static void Unsubscribe(FrameworkElement container)
        {
            container.PreviewDragOver -= OnContainerPreviewDragOver;
        }

        /// <summary>
        /// Depth-first search that checks each child before that child's subtree; depObj itself is
        /// never returned, and a null or childless object gives null.
        /// </summary>
        public static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        return (T)child;
                    }

                    T childItem = GetFirstVisualChild<T>(child);
                    if (childItem != null) return childItem;
                }
            }
            return null;
        }
    }
}
