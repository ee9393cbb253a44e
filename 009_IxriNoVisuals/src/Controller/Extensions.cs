using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace IxriNo.Visuals.Controller
{
    /// <summary>
    /// Extension methods on WPF elements: searching the element tree, filling combo boxes,
    /// animating progress bars, key gestures, window chrome and work on the UI thread.
    /// </summary>
    public static class Extensions
    {
        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// Walks up from the element's parent and returns the first ancestor of type T, or null.
        /// Elements outside the visual tree (for example a Run) are followed through their logical
        /// parent.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject element) where T : class
        {
            var current = GetParent(element);
            while (current != null)
            {
                if (current is T result)
                {
                    return result;
                }
                current = GetParent(current);
            }
            return null;
        }

        /// <summary>
        /// The first ancestor of type T, as FindAncestor.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : class
        {
            return element.FindAncestor<T>();
        }

        /// <summary>
        /// Walks up the logical tree (for example from a tab's content to its TabItem) and returns
        /// the first ancestor of type T, or null.
        /// </summary>
        public static T FindLogicalParent<T>(this DependencyObject element) where T : class
        {
            var current = LogicalTreeHelper.GetParent(element);
            while (current != null && !(current is T))
            {
                current = LogicalTreeHelper.GetParent(current);
            }
            return current as T;
        }

        /// <summary>
        /// Depth-first search of the visual children for the first element of type T, which must
        /// also have the given name when one is given. Returns null when nothing matches.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName = null) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is T result && (childName == null || (child as FrameworkElement)?.Name == childName))
                {
                    return result;
                }

                var found = FindChild<T>(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search of the visual children for the first element with the given Uid.
        /// </summary>
        public static UIElement FindByUid(this DependencyObject parent, string uid)
        {
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child is UIElement element && element.Uid == uid)
                {
                    return element;
                }

                var found = FindByUid(child, uid);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The row shown for the item at the index. A row scrolled out of a virtualizing grid is
        /// made by scrolling it into view; null when the index is outside the items.
        /// </summary>
        public static DataGridRow GetRow(this DataGrid dataGrid, int index)
        {
            var row = dataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            if (row == null && index >= 0 && index < dataGrid.Items.Count)
            {
                dataGrid.UpdateLayout();
                dataGrid.ScrollIntoView(dataGrid.Items[index]);
                row = dataGrid.ItemContainerGenerator.ContainerFromIndex(index) as DataGridRow;
            }
            return row;
        }

        /// <summary>
        /// Replaces the items of the combo box, in the given order. With allowEmpty an empty entry
        /// comes first, so the user can choose "nothing" (its SelectedItem is then no T).
        /// </summary>
        public static void SetItems<T>(this ComboBox comboBox, IEnumerable<T> items, bool allowEmpty = false)
        {
            comboBox.ItemsSource = null;
            comboBox.Items.Clear();
            if (allowEmpty)
            {
                comboBox.Items.Add("");
            }
            foreach (var item in items)
            {
                comboBox.Items.Add(item);
            }
        }

        /// <summary>
        /// Moves the bar to the value within animationSpeed milliseconds. Without a value the bar
        /// goes back to its minimum.
        /// </summary>
        public static void SetValueAnimated(this ProgressBar progressBar, double? value, int animationSpeed = 200)
        {
            var animation = new DoubleAnimation(value ?? progressBar.Minimum, TimeSpan.FromMilliseconds(animationSpeed));
            progressBar.BeginAnimation(RangeBase.ValueProperty, animation);
        }

        /// <summary>
        /// Sets the picker to the colour given as a hex code ("#AARRGGBB"); the forms use
        /// transparent white for "no colour".
        /// </summary>
        public static void Reset(this Xceed.Wpf.Toolkit.ColorPicker colorPicker, string colorCode)
        {
            colorPicker.SelectedColor = (Color)ColorConverter.ConvertFromString(colorCode);
        }

        /// <summary>
        /// Binds the command to the key with the modifier on the element (as
        /// Auxiliaries.AddKeyGesture does).
        /// </summary>
        public static void AddKeyGesture(this FrameworkElement element, Key key, ModifierKeys modifier, RoutedCommand command)
        {
            Auxiliaries.AddKeyGesture(element, key, modifier, command);
        }

        /// <summary>
        /// Binds the command to Ctrl+key on the element (as Auxiliaries.AddKeyGesture does for
        /// user controls and windows).
        /// </summary>
        public static void AddKeyGesture(this FrameworkElement element, Key key, RoutedCommand command)
        {
            Auxiliaries.AddKeyGesture(element, key, ModifierKeys.Control, command);
        }

        /// <summary>
        /// True once the window has been closed (it then has no window handle any more); a window
        /// whose closing was cancelled is not closed.
        /// </summary>
        public static bool IsClosed(this Window window)
        {
            return PresentationSource.FromVisual(window) == null;
        }

        /// <summary>
        /// Removes the minimize button from the window's title bar. Before the window has a handle,
        /// this happens as soon as it gets one.
        /// </summary>
        public static void HideMinimizeButton(this Window window)
        {
            var handle = new WindowInteropHelper(window).Handle;
            if (handle == IntPtr.Zero)
            {
                window.SourceInitialized += (sender, e) => HideMinimizeButton(window);
                return;
            }
            SetWindowLong(handle, GWL_STYLE, GetWindowLong(handle, GWL_STYLE) & ~WS_MINIMIZEBOX);
        }

        /// <summary>
        /// Runs the action on the dispatcher's thread: at once when called there, otherwise
        /// waiting until the dispatcher has run it.
        /// </summary>
        public static void CheckUIThread(this DispatcherObject element, Dispatcher dispatcher, Action action)
        {
            if (dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                dispatcher.Invoke(action);
            }
        }

        /// <summary>
        /// Lets the dispatcher of the calling thread do its pending work (layout, rendering) down
        /// to background priority, so changes made during a long loop on the UI thread show.
        /// </summary>
        public static void ForceUIUpdate()
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
            Dispatcher.PushFrame(frame);
        }

        private static DependencyObject GetParent(DependencyObject element)
        {
            if (element is Visual || element is System.Windows.Media.Media3D.Visual3D)
            {
                return VisualTreeHelper.GetParent(element) ?? LogicalTreeHelper.GetParent(element);
            }
            return element == null ? null : LogicalTreeHelper.GetParent(element);
        }
    }
}
