/*
 * Attached behaviours for WPF ComboBoxes. AllowNull lets the Delete command clear the selection,
 * and CreateNullableSource with GetSelectedComboBoxItem supplies and reads back an empty first
 * entry. IsFilterOnAutocompleteEnabled finds the inner TextBox of an editable ComboBox, narrows
 * its Items to entries starting with the text typed before the caret, and lets Up/Down step
 * through the narrowed list. The three static maps and the navigation flag are shared by every
 * ComboBox that uses the filter, so they are read and written on the UI thread through the
 * dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace IxriNo.Visuals.Controller
{
    public static class ComboBoxController
    {
        private static readonly Dictionary<TextBox, ComboBox> TextBoxComboBoxMap = new Dictionary<TextBox, ComboBox>();
        /// <summary>
        /// Caret position at the last filter run, i.e. the length of the typed prefix, so it can be
        /// restored after an arrow key replaces the text.
        /// </summary>
        private static readonly Dictionary<TextBox, int> TextBoxSelectionStartMap = new Dictionary<TextBox, int>();
        private static readonly Dictionary<ComboBox, TextBox> ComboBoxTextBoxMap = new Dictionary<ComboBox, TextBox>();
        /// <summary>
        /// True while an arrow-key selection is pending, so the TextChanged it triggers does not
        /// filter again on the whole completed text.
        /// </summary>
        private static bool IsNavigationKeyPressed { get; set; } = false;
        /// <summary>
        /// One shared instance, so Contains and Remove can find the same binding by reference on
        /// any ComboBox.
        /// </summary>
        private static readonly CommandBinding DeleteCommandBinding = new CommandBinding(ApplicationCommands.Delete, HandleExecuteDeleteCommand);

        public static readonly DependencyProperty AllowNullProperty = DependencyProperty.RegisterAttached(
            "AllowNull", typeof(bool), typeof(ComboBoxController), new UIPropertyMetadata(HandleAllowNullPropertyChanged));

        public static readonly DependencyProperty IsFilterOnAutocompleteEnabledProperty = DependencyProperty.RegisterAttached(
            "IsFilterOnAutocompleteEnabled", typeof(bool), typeof(ComboBoxController), new UIPropertyMetadata(false, OnIsFilterOnAutocompleteEnabledChanged));

        private static void HandleExecuteDeleteCommand(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Source is ComboBox source) source.SelectedIndex = -1;
        }

        public static bool GetAllowNull(ComboBox comboBox)
        {
            if (comboBox == null) throw new ArgumentNullException(nameof(ComboBox));
            return (bool)comboBox.GetValue(AllowNullProperty);
        }

        public static void SetAllowNull(ComboBox combo, bool value)
        {
            if (combo == null) throw new ArgumentNullException(nameof(ComboBox));
            combo.SetValue(AllowNullProperty, value);
        }

        private static void HandleAllowNullPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var comboBox = (ComboBox)o;

            // Only a boxed true adds the binding; false, and any other value, removes it.
            if(true.Equals(e.NewValue))
            {
                // Prevents a second copy of the binding when the property is set to true again.
                if (!comboBox.CommandBindings.Contains(DeleteCommandBinding))
                {
                    comboBox.CommandBindings.Add(DeleteCommandBinding);
                }
            }
            else
            {
                comboBox.CommandBindings.Remove(DeleteCommandBinding);
            }
        }

        public static IEnumerable CreateNullableSource(this IEnumerable list)
        {
            // The blank item comes first, followed by the items of list; the CollectionContainer
            // wraps list itself rather than a snapshot.
            return new CompositeCollection()
            {
                ComboBoxNullItem,
                new CollectionContainer() { Collection = list }
            };
        }

        public static ComboBoxItem ComboBoxNullItem
        {
            // Creates a new item on each access, so no two sources share the same element.
            get { return new ComboBoxItem() { Name = "", Height = 20, DataContext = null }; }
        }

        public static object GetSelectedComboBoxItem(this ComboBox comboBox)
        {
            // Only an item of exactly type ComboBoxItem, such as the blank entry, reads as null.
            // Otherwise the data item is returned, or null when nothing is selected.
            if (comboBox.SelectedItem?.GetType() == typeof(ComboBoxItem))
            {
                return null;
            }
            else
            {
                return comboBox.SelectedItem;
            }
        }

        // Sets up everything for the filtering of the content of a ComboBox by the text typed in the TextBox.
        public static void SetIsFilterOnAutocompleteEnabled(DependencyObject attachingElement, bool value) => attachingElement.SetValue(IsFilterOnAutocompleteEnabledProperty, value);
        public static bool GetIsFilterOnAutocompleteEnabled(DependencyObject attachingElement) => (bool)attachingElement.GetValue(IsFilterOnAutocompleteEnabledProperty);

        // Sets up everything for the filtering of the content of a ComboBox by the text typed in the TextBox.
        private static void OnIsFilterOnAutocompleteEnabledChanged(DependencyObject attachingElement, DependencyPropertyChangedEventArgs e)
        {
            // This property can only be enabled for editable ComboBoxes. For other ComboBoxes, there is no TextBox from which to get a search argument.
            if (!(attachingElement is ComboBox comboBox) || !comboBox.IsEditable) return;

            // When turning off, also drops a Loaded subscription still waiting, so the filter is
            // not enabled after it was disabled.
            if (!(bool)e.NewValue)
            {
                comboBox.Loaded -= EnableAutocompleteFilterOnComboBoxLoaded;
                DisableAutocompleteFilter(comboBox);
                return;
            }
			
            // From this point on, we know, that IsFilterOnAutocompleteEnabled was set to true.
            if (!comboBox.IsLoaded)
            {
                // If the ComboBox isn't loaded, the filter part will be applied later.
                comboBox.Loaded += EnableAutocompleteFilterOnComboBoxLoaded;
                return;
            }

            EnableAutocompleteFilter(comboBox);
        }

        private static async void FilterOnTextInput(object sender, TextChangedEventArgs e)
        {
            // In WPF, invoking the event handlers synchronously works in most cases, but there are some rare occurrences, 
            // in which the UI isn't updated. The following line of code fixes this issue.
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // Skips the filter while an arrow-key selection is pending.
                if (IsNavigationKeyPressed) return;

                var textBox = sender as TextBox;
                // The text after the caret is treated as the autocompleted part. For "apple" with
                // the caret at 2, the prefix is "ap".
                var selectionStart = textBox.SelectionStart;
                TextBoxSelectionStartMap[textBox] = selectionStart;

                var changedTextOnAutocomplete = textBox.Text.Substring(0, selectionStart);

                if (TextBoxComboBoxMap.TryGetValue(textBox, out var comboBox))
                {
                    // A case-insensitive prefix match on ToString(). An empty prefix (caret at 0)
                    // lets every item through.
                    comboBox.Items.Filter = item => item.ToString().StartsWith(changedTextOnAutocomplete, StringComparison.OrdinalIgnoreCase);
                }
            }, DispatcherPriority.Background);
        }

        private static async void HandleKeyDownWhileFiltering(object sender, KeyEventArgs e)
        {
            if (!(sender is ComboBox comboBox)) return;
            // Only ComboBoxes that have a filter enabled are handled.
            if (!ComboBoxTextBoxMap.TryGetValue(comboBox, out var textBox)) return;

            switch (e.Key)
            {
                // The move happens inside the guard, so the current item changes before the
                // selection. At the first or last item, or for any other key, nothing is done and
                // the ComboBox's own handling applies.
                case Key.Down when comboBox.Items.CurrentPosition < (comboBox.Items.Count - 1) && comboBox.Items.MoveCurrentToNext():
                case Key.Up when comboBox.Items.CurrentPosition > 0 && comboBox.Items.MoveCurrentToPrevious():
                    IsNavigationKeyPressed = true;
                    // ContextIdle is a lower priority than the Background filter callbacks, so
                    // those run, and skip, while the flag is still set. The flag is cleared only
                    // after that.
                    await Application.Current.Dispatcher.InvokeAsync(() =>
                    {
                        SelectCurrentItem(textBox, comboBox);
                        IsNavigationKeyPressed = false;
                    }, DispatcherPriority.ContextIdle);
                    break;
            }
        }

        private static void SelectCurrentItem(TextBox textBox, ComboBox comboBox)
        {
            // Setting SelectedItem rewrites the text; the caret then goes back to where the typed
            // prefix ended.
            comboBox.SelectedItem = comboBox.Items.CurrentItem;
            if (TextBoxSelectionStartMap.TryGetValue(textBox, out var selectionStart))
            {
                textBox.SelectionStart = selectionStart;
            }
        }

        // Only necessary if the filter text is set before all controls (including inner controls inside the ComboBox, e.g. the filter TextBox) are initialized.
        private static void EnableAutocompleteFilterOnComboBoxLoaded(object sender, RoutedEventArgs e)
        {
            var comboBox = sender as ComboBox;
            // Unsubscribes so the filter is enabled only on the first Loaded.
            if (comboBox != null) comboBox.Loaded -= EnableAutocompleteFilterOnComboBoxLoaded;
            EnableAutocompleteFilter(comboBox);
        }

        // Sets up the required handlers (e.g. for TextChanged and KeyDown)
        private static void EnableAutocompleteFilter(ComboBox comboBox)
        {
            // Uses the first TextBox found in the template. If the template has no TextBox yet,
            // the filter is not wired up and no error is raised.
            if (TryFindVisualChildElement(comboBox, out TextBox autocompleteTextBox))
            {
                // Dictionary.Add throws on a key already present, so enabling must not run twice
                // for one ComboBox without a disable in between.
                TextBoxComboBoxMap.Add(autocompleteTextBox, comboBox);
                ComboBoxTextBoxMap.Add(comboBox, autocompleteTextBox);
                autocompleteTextBox.TextChanged += FilterOnTextInput;
                // handledEventsToo is true, so arrow keys reach the handler even when an inner
                // element has already handled them.
                comboBox.AddHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(HandleKeyDownWhileFiltering), true);
            }
        }

        // Removes the required handlers (e.g. for TextChanged and KeyDown)
        private static void DisableAutocompleteFilter(ComboBox comboBox)
        {
            if (TryFindVisualChildElement(comboBox, out TextBox autocompleteTextBox))
            {
                TextBoxComboBoxMap.Remove(autocompleteTextBox);
                ComboBoxTextBoxMap.Remove(comboBox);
                autocompleteTextBox.TextChanged -= FilterOnTextInput;
                // A new delegate to the same static method compares equal, so it removes the
                // handler added earlier.
                comboBox.RemoveHandler(UIElement.PreviewKeyDownEvent, new KeyEventHandler(HandleKeyDownWhileFiltering));
            }
        }

        public static bool TryFindVisualChildElement<TChild>(DependencyObject parent, out TChild resultElement) where TChild : DependencyObject
        {
            resultElement = null;

            // A Popup's content is reached through its Child rather than as a visual child, so the
            // search continues from there.
            if (parent is Popup popup)
            {
                parent = popup.Child;
                if (parent == null) return false;
            }

            // A depth-first search: each child is tested, then its subtree, before the next
            // sibling. The first match is returned, and resultElement stays null when there is
            // none.
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);

                if (child is TChild result)
                {
                    resultElement = result;
                    return true;
                }

                if (TryFindVisualChildElement(child, out resultElement))
                    return true;
            }

            return false;
        }
    }
}
