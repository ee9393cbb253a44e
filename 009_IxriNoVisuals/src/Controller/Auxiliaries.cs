/*
 * Holds small WPF helpers for views: shortening headlines, binding keyboard shortcuts to routed
 * commands, keeping a single expander section shown, and removing commands from menu items and
 * buttons.
 */
using IxriNo.Visuals.Buttons;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace IxriNo.Visuals.Controller
{
    public static class Auxiliaries
    {
        /// <summary>
        /// Null or empty input gives an empty string. A headline over 30 characters keeps its first
        /// 28 plus "..", so a 35-character headline comes back 30 long, while one of exactly 30 is
        /// unchanged.
        /// </summary>
        public static string CutHeadLineIfTooLong(string headline)
        {
            var headlineCut = string.Empty;
            if (!string.IsNullOrEmpty(headline))
                if (headline.Length > 30)
                    headlineCut = headline.Substring(0, 28) + "..";
                else
                    headlineCut = headline;
            return headlineCut;
        }

        /// <summary>
        /// This overload and the Window one always use Ctrl as the modifier.
        /// </summary>
        public static void AddKeyGesture(UserControl userControl, Key key, RoutedCommand command)
        {
            var keyGesture = new KeyGesture(key, ModifierKeys.Control);
            var inputBinding = new InputBinding(command, keyGesture);
            userControl.InputBindings.Add(inputBinding);
        }

        public static void AddKeyGesture(Window window, Key key, RoutedCommand command)
        {
            var keyGesture = new KeyGesture(key, ModifierKeys.Control);
            var inputBinding = new InputBinding(command, keyGesture);
            window.InputBindings.Add(inputBinding);
        }

        public static void AddKeyGesture(FrameworkElement window, Key key, ModifierKeys modifier, RoutedCommand command)
        {
            var keyGesture = new KeyGesture(key, modifier);
            var inputBinding = new InputBinding(command, keyGesture);
            window.InputBindings.Add(inputBinding);
        }

        /// <summary>
        /// The two modifiers are OR-combined, so Control and Shift give a Ctrl+Shift gesture.
        /// </summary>
        public static void AddKeyGesture(FrameworkElement window, Key key, ModifierKeys modifier, ModifierKeys modifier2, RoutedCommand command)
        {
            var keyGesture = new KeyGesture(key, modifier | modifier2);
            var inputBinding = new InputBinding(command, keyGesture);
            window.InputBindings.Add(inputBinding);
        }

        /// <summary>
        /// The caller keeps the open button and content in the ref arguments. When another button
        /// is clicked, the previous content is hidden and its button deactivated. The clicked
        /// button's content is then shown only if that button is active, so toggling the same
        /// button off hides it.
        /// </summary>
        public static void HandleExpanderContentVisibility(ExpanderButton expanderButton, ref ExpanderButton currentExpanderButton, ref Border currentContent)
        {
            var content = expanderButton.Content;
            if (currentContent != null && currentContent != content)
                currentContent.Visibility = Visibility.Hidden;
            if (currentExpanderButton != null && currentExpanderButton != expanderButton) currentExpanderButton.IsActive = false;
            currentExpanderButton = expanderButton;
            currentContent = currentExpanderButton.Content;
            if (expanderButton.IsActive) currentContent.Visibility = Visibility.Visible;
            else currentContent.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Walks every MenuItem at any depth; items of other types are skipped along with anything
        /// beneath them.
        /// </summary>
        public static void ClearCommandsForItemCollectionRecursive(this ItemCollection collection)
        {
            foreach (var item in collection)
            {
                if (item is MenuItem) ClearCommandsForMenuItemRecursive(item as MenuItem);
            }
        }

        private static void ClearCommandsForMenuItemRecursive(MenuItem item)
        {
            // Bindings, target and command are all cleared, so the item keeps no reference to a
            // command.
            item.CommandBindings.Clear();
            item.CommandTarget = null;
            item.Command = null;
            foreach (var submenuItem in item.Items)
            {
                if (submenuItem is MenuItem) ClearCommandsForMenuItemRecursive(submenuItem as MenuItem);
            }
        }

        public static void ClearCommandsForButton(this IButton button)
        {
            button.Command = null;
        }
    }
}
