/*
 * Adds input filtering and normalisation to WPF text boxes and combo boxes, along with an e-mail
 * format check and a type-ahead suggestion popup. Each Enable…Validation method wires three
 * handlers. PreviewTextInput rejects typed characters outside an allowed set, LostFocus parses the
 * whole text and rewrites it in a canonical form, and KeyUp runs the same rewrite when Enter is
 * released. The rewrite falls back to a per-control default text and, for decimals, clamps to
 * per-control bounds. Both live in static maps keyed by the control and are dropped when it
 * unloads. The suggestion search hosts a list box in a popup under a text box and refilters it on
 * each key release.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller
{
    public static partial class ValidationController
    {
        /// <summary>
        /// Matches the whole string against one pattern, so leading or trailing spaces fail; a null
        /// argument makes Regex.IsMatch throw rather than return false.
        /// </summary>
        public static Boolean IsEmailValid(String email)
        {
            // The local part is either dot-separated runs of characters other than brackets,
            // separators, whitespace, '@' and quotes, or a quoted string. A local part with two
            // consecutive dots fails because every dot must be followed by at least one allowed
            // character. The domain is either a bracketed four-part numeric literal, with one to
            // three digits per part and no range check, or dotted labels ending in at least two
            // letters.
            return Regex.IsMatch(email,
                @"^(([^<>()[\]\\.,;:\s@\""]+(\.[^<>()[\]\\.,;:\s@\""]+)*)|(\"".+\""))@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\])|(([a-zA-Z\-0-9]+\.)+[a-zA-Z]{2,}))$");
        }

        #region ComboBox Validation

        /// <summary>
        /// The bounds and format reach the handlers through the lambdas' captured variables rather
        /// than through the static min/max maps used by the text box handlers.
        /// </summary>
        public static void EnableComboBoxValidationPositiveNumeric(ComboBox comboBox, int minValue = 0, int maxValue = Int32.MaxValue, String format = "")
        {
            comboBox.PreviewTextInput += (s, eArgs) => { ComboBoxValidationPositiveNumeric(s, eArgs, minValue, maxValue, format); };
            comboBox.LostFocus += (s, eArgs) => { ComboBoxValidationNumericLostFocus(s, eArgs, minValue, maxValue, format); };
            comboBox.KeyUp += (s, eArgs) => { ComboBoxLostFocusOnEnterNumeric(s, eArgs, minValue, maxValue, format); };
            // Whatever the combo box shows at enable time becomes the text used when it is later
            // left empty.
            SetDefaultValueForTextBoxValidation(comboBox, comboBox.Text);
        }

        public static void ComboBoxValidationPositiveNumeric(object sender, TextCompositionEventArgs e, int minValue, int maxValue, String format)
        {
            Regex regex = new Regex("[^0-9]+");

            // Setting Handled stops the typed text from being inserted, so only digits get through
            // and a minus sign cannot be typed.
            e.Handled = regex.IsMatch(e.Text);
        }

        private static void ComboBoxLostFocusOnEnterNumeric(object sender, KeyEventArgs e, int minValue, int maxValue, string format)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                ComboBoxValidationNumericLostFocus(sender, e, minValue, maxValue, format);
            }
        }

        /// <summary>
        /// Example with bounds 1..12 and format "00": empty text with default "3" gives "03", "40"
        /// is clamped to "12", and "0" is raised to "01".
        /// </summary>
        private static void ComboBoxValidationNumericLostFocus(object sender, RoutedEventArgs e, int minValue, int maxValue, String format)
        {
            ComboBox comboBox = (ComboBox)sender;
            String cellValue = comboBox.Text;

            if (String.IsNullOrEmpty(cellValue))
            {
                if (_defaultValues.ContainsKey(sender))
                {
                    cellValue = _defaultValues[sender];
                }
            }

            Int32 value = 0;
            // A failed parse leaves value at 0, so text that is not a number, or one beyond
            // Int32's range, ends up at minValue once clamped (when minValue is positive).
            Int32.TryParse(cellValue, out value);

            if (value < minValue) value = minValue;
            if (value > maxValue) value = maxValue;
            comboBox.Text = value.ToString(format); ;
        }

        /// <summary>
        /// Stores the text used as a fallback when the control is left empty, overwriting any
        /// earlier default for the same control.
        /// </summary>
        public static void SetDefaultValueForTextBoxValidation(FrameworkElement textBox, String defaultValue)
        {
            // Removing before adding keeps exactly one cleanup subscription however many times a
            // default is set for the same control.
            textBox.Unloaded -= RemoveDefaultValuesForObject;
            textBox.Unloaded += RemoveDefaultValuesForObject;

            if (_defaultValues.ContainsKey(textBox))
            {
                _defaultValues[textBox] = defaultValue;
            }
            else
            {
                _defaultValues.Add(textBox, defaultValue);
            }
        }

        /// <summary>
        /// Runs on Unloaded so the static map stops holding the element. It then unsubscribes
        /// itself, so a control that loads again has no default until one is set anew.
        /// </summary>
        private static void RemoveDefaultValuesForObject(object sender, RoutedEventArgs e)
        {
            if (_defaultValues.ContainsKey(sender))
            {
                _defaultValues.Remove(sender);
            }

            if (sender is FrameworkElement)
            {
                (sender as FrameworkElement).Unloaded -= RemoveDefaultValuesForObject;
            }
        }

        /// <summary>
        /// Stores inclusive decimal bounds that both decimal LostFocus handlers read; controls with
        /// no entry are limited only by Decimal.MinValue and Decimal.MaxValue.
        /// </summary>
        public static void SetMinMaxValueForTextBoxValidation(FrameworkElement textBox, Decimal minValue, Decimal maxValue)
        {
            // Same single-subscription pattern as the default-value cleanup, with a separate
            // handler so each map is cleared independently.
            textBox.Unloaded -= RemoveMinMaxValuesForObject;
            textBox.Unloaded += RemoveMinMaxValuesForObject;

            if (_minValues.ContainsKey(textBox))
            {
                _minValues[textBox] = minValue;
            }
            else
            {
                _minValues.Add(textBox, minValue);
            }

            if (_maxValues.ContainsKey(textBox))
            {
                _maxValues[textBox] = maxValue;
            }
            else
            {
                _maxValues.Add(textBox, maxValue);
            }
        }

        private static void RemoveMinMaxValuesForObject(object sender, RoutedEventArgs e)
        {
            if (_minValues.ContainsKey(sender))
            {
                _minValues.Remove(sender);
            }

            if (_maxValues.ContainsKey(sender))
            {
                _maxValues.Remove(sender);
            }

            if (sender is FrameworkElement)
            {
                (sender as FrameworkElement).Unloaded -= RemoveMinMaxValuesForObject;
            }
        }

        #endregion

        #region TextBoxValidation

        /// <summary>
        /// Filters with Path.GetInvalidFileNameChars, which includes directory separators on
        /// Windows, so the box accepts a single file name rather than a path with folders.
        /// </summary>
        public static void EnableTextBoxValidationFilePathValid(TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationFilePathValid;
            textBox.LostFocus += TextBoxValidationFilePathLostFocus;
            textBox.KeyUp += TextBoxLostFocusOnEnterFilePath;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
        }

        /// <summary>
        /// Declared with this, so it can also be called as
        /// textBox.EnableTextBoxValidationPositiveNumeric().
        /// </summary>
        public static void EnableTextBoxValidationPositiveNumeric(this TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationPositiveNumeric;
            textBox.LostFocus += TextBoxValidationNumericLostFocus;
            textBox.KeyUp += TextBoxLostFocusOnEnterNumeric;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
        }

        /// <summary>
        /// Only unsubscribes the handlers; the stored default stays in the map until the control
        /// unloads.
        /// </summary>
        public static void DisableTextBoxValidationPositiveNumeric(TextBox textBox)
        {
            textBox.PreviewTextInput -= TextBoxValidationPositiveNumeric;
            textBox.LostFocus -= TextBoxValidationNumericLostFocus;
            textBox.KeyUp -= TextBoxLostFocusOnEnterNumeric;
        }

        /// <summary>
        /// Like the positive variant except that the input filter also lets '-' through; the same
        /// integer LostFocus rewrite is used.
        /// </summary>
        public static void EnableTextBoxValidationNumeric(TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationNumeric;
            textBox.LostFocus += TextBoxValidationNumericLostFocus;
            textBox.KeyUp += TextBoxLostFocusOnEnterNumeric;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
        }

        public static void DisableTextBoxValidationNumeric(TextBox textBox)
        {
            textBox.PreviewTextInput -= TextBoxValidationNumeric;
            textBox.LostFocus -= TextBoxValidationNumericLostFocus;
            textBox.KeyUp -= TextBoxLostFocusOnEnterNumeric;
        }


        public static void EnableTextBoxValidationPositiveDecimal(TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationPositiveDecimal;
            textBox.LostFocus += TextBoxValidationDecimalLostFocus;
            textBox.KeyUp += TextBoxLostFocusOnEnterDecimal;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
        }

        public static void DisableTextBoxValidationPositiveDecimal(TextBox textBox)
        {
            textBox.PreviewTextInput -= TextBoxValidationPositiveDecimal;
            textBox.LostFocus -= TextBoxValidationDecimalLostFocus;
            textBox.KeyUp -= TextBoxLostFocusOnEnterDecimal;
        }

        /// <summary>
        /// No default is recorded here, and the nullable handlers return early on empty text, so an
        /// emptied box stays empty instead of becoming zero.
        /// </summary>
        public static void EnableTextBoxValidationNullablePositiveDecimal(TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationPositiveDecimal;
            textBox.LostFocus += TextBoxValidationNullableDecimalLostFocus;
            textBox.KeyUp += TextBoxLostFocusOnEnterNullableDecimal;
        }

        public static void DisableTextBoxValidationNullablePositiveDecimal(TextBox textBox)
        {
            textBox.PreviewTextInput -= TextBoxValidationPositiveDecimal;
            textBox.LostFocus -= TextBoxValidationNullableDecimalLostFocus;
            textBox.KeyUp -= TextBoxLostFocusOnEnterNullableDecimal;
        }

        /// <summary>
        /// Accepts positive decimal input but formats on leaving the box with two to seven fraction
        /// digits instead of N2.
        /// </summary>
        public static void EnableTextBoxValidationPositiveDecimalN5(TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationPositiveDecimal;
            textBox.LostFocus += TextBoxValidationDecimalLostFocusN5;
            textBox.KeyUp += TextBoxLostFocusOnEnterDecimalN5;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
        }

        public static void DisableTextBoxValidationPositiveDecimalN5(TextBox textBox)
        {
            textBox.PreviewTextInput -= TextBoxValidationPositiveDecimal;
            textBox.LostFocus -= TextBoxValidationDecimalLostFocusN5;
            textBox.KeyUp -= TextBoxLostFocusOnEnterDecimalN5;
        }

        public static void TextBoxValidationPositiveNumeric(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");

            // The pattern matches any non-digit, so a composition holding even one other character
            // is rejected whole.
            e.Handled = regex.IsMatch(e.Text);
        }

        public static void TextBoxValidationPositiveDecimal(object sender, TextCompositionEventArgs e)
        {
            // Both '.' and ',' may be typed, leaving the choice of decimal separator to
            // Decimal.TryParse under the current culture.
            Regex regex = new Regex("[^0-9.,]+");

            e.Handled = regex.IsMatch(e.Text);
        }


        /// <summary>
        /// The default bounds are the extremes of decimal, which in effect disables clamping unless
        /// narrower limits are passed.
        /// </summary>
        public static void EnableTextBoxValidationDecimal(TextBox textBox, decimal minValue = decimal.MinValue, decimal maxValue = decimal.MaxValue)
        {
            textBox.PreviewTextInput += TextBoxValidationDecimal;
            textBox.LostFocus += TextBoxValidationDecimalLostFocus;
            textBox.KeyUp += TextBoxLostFocusOnEnterDecimal;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
            SetMinMaxValueForTextBoxValidation(textBox, minValue, maxValue);
        }

        /// <summary>
        /// Also usable as an extension method on TextBox.
        /// </summary>
        public static void EnableTextBoxValidationDecimalN5(this TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationDecimal;
            textBox.LostFocus += TextBoxValidationDecimalLostFocusN5;
            textBox.KeyUp += TextBoxLostFocusOnEnterDecimal;

            SetDefaultValueForTextBoxValidation(textBox, textBox.Text);
        }

        public static void EnableTextBoxValidationNullableDecimalN5(TextBox textBox)
        {
            textBox.PreviewTextInput += TextBoxValidationDecimal;
            textBox.LostFocus += TextBoxValidationNullableDecimalLostFocusN5;
            textBox.KeyUp += TextBoxLostFocusOnEnterNullableDecimal;
        }

        public static void DisableTextBoxValidationDecimalN5(TextBox textBox)
        {
            textBox.PreviewTextInput -= TextBoxValidationDecimal;
            textBox.LostFocus -= TextBoxValidationDecimalLostFocusN5;
            textBox.KeyUp -= TextBoxLostFocusOnEnterDecimal;
        }

        public static void TextBoxLostFocusOnEnterDecimal(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                TextBoxValidationDecimalLostFocus(sender, e);
            }
        }

        public static void TextBoxLostFocusOnEnterNullableDecimal(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                TextBoxValidationNullableDecimalLostFocus(sender, e);
            }
        }

        public static void TextBoxLostFocusOnEnterDecimalN5(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                TextBoxValidationDecimalLostFocusN5(sender, e);
            }
        }

        public static void TextBoxLostFocusOnEnterNumeric(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                TextBoxValidationNumericLostFocus(sender, e);
            }
        }

        public static void TextBoxLostFocusOnEnterFilePath(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                TextBoxValidationFilePathLostFocus(sender, e);
            }
        }

        public static void TextBoxValidationNumeric(object sender, TextCompositionEventArgs e)
        {
            // '-' is accepted at any position, so "5-5" gets past this filter and becomes "0" on
            // LostFocus when TryParse fails.
            Regex regex = new Regex("[^0-9-]+");

            e.Handled = regex.IsMatch(e.Text);
        }

        public static void TextBoxValidationDecimal(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex(@"[^0-9.,-]+");

            e.Handled = regex.IsMatch(e.Text);
        }

        public static void TextBoxValidationFilePathValid(object sender, TextCompositionEventArgs e)
        {
            // GetInvalidFileNameChars is evaluated for each character checked; any single invalid
            // character rejects the whole composition.
            e.Handled = e.Text.Any(c => Path.GetInvalidFileNameChars().Contains(c));
        }

        public static void TextBoxValidationFilePathLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Text that still holds an invalid character on leaving is cleared completely, not
            // stripped character by character.
            if (textBox.Text.Any(c => Path.GetInvalidFileNameChars().Contains(c))) textBox.Text = String.Empty;
        }

        /// <summary>
        /// Unlike the combo box version, no bounds apply here; empty text uses the stored default,
        /// and unparsable text becomes "0".
        /// </summary>
        public static void TextBoxValidationNumericLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            String cellValue = textBox.Text;

            if (String.IsNullOrEmpty(cellValue))
            {
                if (_defaultValues.ContainsKey(sender))
                {
                    cellValue = _defaultValues[sender];
                }
            }

            Int32 value = 0;
            Int32.TryParse(cellValue, out value);

            // Computed before Text is reassigned, since assigning Text resets the selection; a
            // fully selected box is reselected so its whole content stays selected.
            Boolean allSelected = textBox.SelectedText.Length > 0 && textBox.SelectedText.Length == textBox.Text.Length;
            
            textBox.Text = value.ToString();
            if (allSelected) textBox.Select(0, textBox.Text.Length); 
        }

        /// <summary>
        /// Example with bounds 0..100 under a culture using '.' for decimals: "150" becomes
        /// "100.00", and empty text with no stored default becomes "0.00".
        /// </summary>
        public static void TextBoxValidationDecimalLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            String cellValue = textBox.Text;
            Decimal minValue = Decimal.MinValue;
            Decimal maxValue = Decimal.MaxValue;

            if (String.IsNullOrEmpty(cellValue))
            {
                if (_defaultValues.ContainsKey(sender))
                {
                    cellValue = _defaultValues[sender];
                }
            }

            if (_minValues.ContainsKey(sender))
            {
                minValue = _minValues[sender];
            }

            if (_maxValues.ContainsKey(sender))
            {
                maxValue = _maxValues[sender];
            }

            decimal value = 0;
            // Decimal.TryParse with no style argument allows group separators, so text already
            // formatted as N2 such as "1,234.50" parses back and the rewrite is stable across
            // repeated focus changes.
            Decimal.TryParse(cellValue, out value);

            if (value < minValue) value = minValue;
            if (value > maxValue) value = maxValue;

            Boolean allSelected = textBox.SelectedText.Length > 0 && textBox.SelectedText.Length == textBox.Text.Length;
            
            // N2 rounds to two fraction digits and inserts group separators for the current
            // culture.
            textBox.Text = value.ToString("N2");
            if (allSelected) textBox.Select(0, textBox.Text.Length); 
        }

        /// <summary>
        /// No clamping here. Empty text uses the stored default, and a failed parse gives 0.
        /// </summary>
        public static void TextBoxValidationDecimalLostFocusN5(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            String cellValue = textBox.Text;

            if (String.IsNullOrEmpty(cellValue))
            {
                if (_defaultValues.ContainsKey(sender))
                {
                    cellValue = _defaultValues[sender];
                }
            }

            decimal value = 0;
            Decimal.TryParse(cellValue, out value);

            // The pattern keeps at least two fraction digits and at most seven, rounding beyond
            // that: 3.1234567891 becomes "3.1234568" and 2 becomes "2.00", with the current
            // culture's decimal separator.
            String stringValue = value.ToString("0.00#####");

            Int32 kommaPosition = stringValue.IndexOf(',');

            // When the output uses ',' as decimal separator and fewer than two digits follow it,
            // zeros are appended until two do.
            if (kommaPosition != -1 && stringValue.Length - kommaPosition - 1 < 2)
            {
                stringValue = stringValue.PadRight(kommaPosition + 3, '0');
            }

            textBox.Text = stringValue;
        }

        public static void TextBoxValidationNullableDecimalLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            String cellValue = textBox.Text;

            // Empty text is left untouched, so the field can stay blank; non-empty text is clamped
            // and formatted as N2 like the non-nullable variant.
            if (String.IsNullOrEmpty(cellValue)) return;

            Decimal minValue = Decimal.MinValue;
            Decimal maxValue = Decimal.MaxValue;

            if (_minValues.ContainsKey(sender))
            {
                minValue = _minValues[sender];
            }

            if (_maxValues.ContainsKey(sender))
            {
                maxValue = _maxValues[sender];
            }

            decimal value = 0;
            Decimal.TryParse(cellValue, out value);

            if (value < minValue) value = minValue;
            if (value > maxValue) value = maxValue;

            Boolean allSelected = textBox.SelectedText.Length > 0 && textBox.SelectedText.Length == textBox.Text.Length;
            
            textBox.Text = value.ToString("N2");
            if (allSelected) textBox.Select(0, textBox.Text.Length); 
        }

        private static void TextBoxValidationNullableDecimalLostFocusN5(object sender, RoutedEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            String cellValue = textBox.Text;

            // Blank stays blank; any other text becomes exactly five fraction digits with group
            // separators, and unparsable text becomes zero.
            if (String.IsNullOrEmpty(cellValue)) return;

            decimal value = 0;
            Decimal.TryParse(cellValue, out value);

            textBox.Text = value.ToString("N5");
        }


        #endregion

        /// <summary>
        /// Creates a list box inside a popup placed under the search text box and wires focus, key
        /// and mouse handlers so the popup opens, closes and reports picks. The suggestions map is
        /// read on every search key release, so changes to it show on the next search. Only the
        /// chosen item's property named by displayMemberPath is copied into the text box.
        /// </summary>
        public static void EnableSuggestionPopUpSearch<T>(TextBox searchTextBox, Dictionary<T, List<PopUpSuggestionEntry>> suggestions, String displayMemberPath, GenericSelectionChanged<PopUpSuggestionListItem<T>> selectionChanged = null, DataTemplate itemTemplate = null)
        {
            ListBox listBox = new ListBox();

            if (itemTemplate != null)
            {
                listBox.ItemTemplate = itemTemplate;
            }
            else
            {
                // FindResource searches the text box's resource scope upward and throws when no
                // "PopupSuggestion" template is found.
                listBox.ItemTemplate = (DataTemplate)searchTextBox.FindResource("PopupSuggestion");
            }

            System.Windows.Controls.Primitives.Popup p = new System.Windows.Controls.Primitives.Popup();
            p.PlacementTarget = searchTextBox;
            p.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            // StaysOpen is true, so the popup never closes by itself on outside clicks; closing is
            // left to the focus handlers below.
            p.StaysOpen = true;

            p.Child = listBox;

            SelectionChangedEventHandler handlerSelectionChanged = (sender, args) =>
            {
                // Acts only while the list box has no focus, or for a mouse pick. Arrow-key moves
                // inside the list then do not overwrite the search text or raise selectionChanged,
                // but a pick made from the search box (Enter) does.
                if ((!listBox.IsFocused && !listBox.IsKeyboardFocusWithin) || InputManager.Current.MostRecentInputDevice is MouseDevice)
                {
                    PopUpSuggestionListItem<T> selectedItem = listBox.SelectedItem as PopUpSuggestionListItem<T>;

                    if (selectedItem != null)
                    {
                        // Writing the search text raises TextChanged, which leaves the selection
                        // intact because the text is not empty.
                        searchTextBox.Text = selectedItem.Content.GetPropertyByPath(displayMemberPath).ToString();
                    }

                    if (selectionChanged != null)
                    {
                        selectionChanged(sender, selectedItem);
                    }
                }
            };
            listBox.SelectionChanged += handlerSelectionChanged;

            // Enter inside the list returns focus to the search box; the SelectionChanged
            // handler's focus check then lets the next selection change through.
            KeyEventHandler handlerKeyUp = (sender, e) =>
            {
                if (e.Key == Key.Enter || e.Key == Key.Enter)
                {
                    searchTextBox.Focus();
                }
            };
            listBox.KeyUp += handlerKeyUp;

            listBox.MouseUp += (sender, e) =>
            {
                searchTextBox.Focus();
            };

            // Attached to all three elements because focus moves among them; the popup closes only
            // when none of them holds focus.
            RoutedEventHandler handlerLostFocus = (sender, args) =>
            {
                if (!searchTextBox.IsFocused && !p.IsFocused && !listBox.IsFocused && !listBox.IsKeyboardFocusWithin)
                {
                    p.IsOpen = false;
                }
            };
            searchTextBox.LostFocus += handlerLostFocus;
            p.LostFocus += handlerLostFocus;
            listBox.LostFocus += handlerLostFocus;

            // Keyboard-focus counterpart of the handler above, since logical focus and keyboard
            // focus can change separately.
            KeyboardFocusChangedEventHandler handlerLostKeyboardFocus = (sender, args) =>
            {
                if (!searchTextBox.IsKeyboardFocused && !p.IsKeyboardFocused && !listBox.IsKeyboardFocused && !listBox.IsKeyboardFocusWithin)
                {
                    p.IsOpen = false;
                }
            };
            searchTextBox.LostKeyboardFocus += handlerLostKeyboardFocus;
            p.LostKeyboardFocus += handlerLostKeyboardFocus;
            listBox.LostKeyboardFocus += handlerLostKeyboardFocus;

            // Clearing the box drops the selection so the next key release rebuilds the list
            // instead of returning early.
            searchTextBox.TextChanged += (sender, e) =>
            {
                if (String.IsNullOrEmpty(searchTextBox.Text))
                {
                    listBox.SelectedItem = null;
                }
            };
            
            searchTextBox.KeyUp += (sender, args) =>
            {
                TextBoxSearch_KeyUp(sender, args, suggestions, listBox, p);
            };
        }

        /// <summary>
        /// Rebuilds the suggestion list from the current search text, optionally picks the first
        /// entry on Enter, and opens or closes the popup.
        /// </summary>
        private static void TextBoxSearch_KeyUp<T>(object sender, KeyEventArgs e, Dictionary<T, List<PopUpSuggestionEntry>> suggestions, ListBox listBox, System.Windows.Controls.Primitives.Popup p)
        {
            String textBoxSearchText = (sender as TextBox).Text;

            // Editing keys or an empty box clear a previous pick so the search runs again.
            if (e.Key == Key.Back || e.Key == Key.Delete || textBoxSearchText.Length == 0)
            {
                if (listBox.SelectedItem != null)
                {
                    listBox.SelectedItem = null;
                }
            }

            // While a pick stands, the list and popup are left as they are, so arrow or other keys
            // in the search box do not refilter.
            if (listBox.SelectedItem != null)
            {
                return;
            }

            List<PopUpSuggestionListItem<T>> listBoxSource = new List<PopUpSuggestionListItem<T>>();

            // Fewer than three characters yields an empty list, which closes the popup; "ab" shows
            // nothing, while "abc" searches.
            if (textBoxSearchText.Length > 2)
            {
                // Only the search text is lower-cased before being handed to Wildcard; the
                // suggestion values are passed unchanged.
                Wildcard search = new Wildcard(textBoxSearchText.ToLowerInvariant());

                foreach (KeyValuePair<T, List<PopUpSuggestionEntry>> kvp in suggestions)
                {
                    List<PopUpSuggestionEntry> filters = new List<PopUpSuggestionEntry>();

                    foreach (PopUpSuggestionEntry filter in kvp.Value)
                    {
                        Boolean filterContainsSearch = false;

                        foreach (PopUpSuggestionValue kvp2 in filter.Values)
                        {
                            // A matching value is flagged for highlighting and the reset below is
                            // skipped. These flags are written on the shared suggestion objects
                            // and persist until the next search overwrites them.
                            if (!String.IsNullOrEmpty(kvp2?.Value) && search.IsMatch(kvp2.Value))
                            {
                                kvp2.HighlightValue = true;
                                filterContainsSearch = true;
                                continue;
                            }

                            if (kvp2 != null) kvp2.HighlightValue = false;
                        }

                        if (filterContainsSearch)
                        {
                            filters.Add(filter);
                        }
                    }

                    if (filters.Any())
                    {
                        // A key is listed when any of its entries matched, but ValidSuggestions
                        // keeps only the non-primary matches, so a key matched only through a
                        // primary entry is listed with an empty ValidSuggestions.
                        listBoxSource.Add(new PopUpSuggestionListItem<T>() { Content = kvp.Key, ValidSuggestions = filters.Where(v => v.IsPrimary == false).ToList() });
                    }
                }

                // Sorting by the key's ToString gives the list a stable order independent of
                // dictionary enumeration.
                listBoxSource = listBoxSource.OrderBy(lvs => lvs.Content.ToString()).ToList();
            }

            // ItemsSource is replaced on every key release that reaches this point, including
            // arrow keys.
            listBox.ItemsSource = listBoxSource;

            if (e.Key == Key.Enter || e.Key == Key.Enter)
            {
                if (listBoxSource.Count > 0 && listBox.SelectedItem == null)
                {
                    // Selecting the first entry raises SelectionChanged while the search box holds
                    // focus, so the pick is written into the box and reported to the caller.
                    listBox.SelectedItem = listBoxSource.First();
                }
            }

            // The popup shows only when there are results and the first one is not already picked,
            // so an Enter pick of the first entry closes it.
            p.IsOpen = listBoxSource.Count > 0 && !listBoxSource.First().Equals(listBox.SelectedItem);

            if (p.IsOpen)
            {
                if (e.Key == Key.Down)
                {
                    // The container for row 0 can still be null right after ItemsSource is
                    // replaced; focusing the list box itself is the fallback so Down still moves
                    // focus into the popup.
                    ListBoxItem listBoxElement = listBox.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem;
                    if (listBoxElement != null)
                    {
                        listBoxElement.Focus();
                    }
                    else
                    {
                        listBox.Focus();
                    }
                }
            }
        }

        
    }
}
