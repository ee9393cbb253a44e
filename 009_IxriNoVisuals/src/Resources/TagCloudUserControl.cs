/*
 * Shows the chosen strings as tokens inside Tokenizer and offers matching entries from Suggestions
 * in ListBoxSuggestion. Typing calls back through TokenTextChanged. That callback reads the
 * current tokens into AlreadySelected and filters the suggestions by the typed text, leaving out
 * strings already chosen. Picking a suggestion by Enter or mouse rebuilds the whole token document
 * from AlreadySelected. _useFilter is turned off during each rebuild so the control's own edits do
 * not re-run filtering. Initialize must precede use, since it creates AlreadySelected and passes
 * the data collection to Tokenizer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für TagCloudUserControl.xaml
    /// </summary>

    public partial class TagCloudUserControl : UserControl
    {
        public DataCollection DataCollection { get; set; }
        public List<string> Suggestions { get; set; }
        public List<string> AlreadySelected { get; set; }
        /// <summary>
        /// False while this control writes into Tokenizer itself. The text-changed callback then
        /// skips reading tokens and filtering.
        /// </summary>
        private bool _useFilter = true;
        public TagCloudUserControl()
        {
            InitializeComponent();
            TokenizerEvents();
        }

        /// <summary>
        /// Suggestions keeps the caller's list, and Sort orders it in place. The caller therefore
        /// sees its list reordered, and the list box shows matches alphabetically.
        /// </summary>
        public void Initialize(DataCollection dataCollection, List<string> suggestions = null)
        {
            DataCollection = dataCollection;
            Suggestions = suggestions;
            Tokenizer.Initialize(dataCollection);
            if (Suggestions != null)
            {
                Suggestions.Sort();
            }
            AlreadySelected = new List<string>();
        }

        /// <summary>
        /// This replaces all tokens with preSelected, or with none when it is null. The list is
        /// kept by reference, so later selections are appended to it.
        /// </summary>
        public void AugmentControl(List<string> preSelected = null)
        {
            try
            {
                _useFilter = false;
                Tokenizer.Document.Blocks.Clear();
                AlreadySelected = preSelected;
                if (AlreadySelected == null)
                {
                    AlreadySelected = new List<string>();
                }
                if (AlreadySelected.Count > 0)
                {
                    foreach (var item in AlreadySelected)
                    {
                        Tokenizer.AppendText(item.ToString());
                        // Each string is appended as text and then turned into a token whose
                        // content is the string itself.
                        Tokenizer.ReplaceTextWithToken(item, item);
                    }
                    
                }
                ListBoxSuggestion.Visibility = Visibility.Collapsed;
                _useFilter = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void FilterSuggestions(string searchText)
        {
            try
            {
                if (Suggestions != null && Suggestions.Count > 0)
                {
                    // The selection is reset before refilling, so Up/Down navigation restarts from
                    // no selection.
                    ListBoxSuggestion.SelectedIndex = -1;
                    ListBoxSuggestion.Items.Clear();
                    foreach (var item in Suggestions)
                    {
                        // Matching is a case-insensitive substring test. Typing "ta" lists "Data"
                        // and "Tag" but not strings already in AlreadySelected.
                        if (item.ToString().ToLower().Contains(searchText.ToLower()))
                        {
                            if (!AlreadySelected.Contains(item.ToString()))
                            {
                                ListBoxSuggestion.Items.Add(item); 
                            }
                        }
                    }
                    if (ListBoxSuggestion.Items.Count > 0 )
                    {
                        ListBoxSuggestion.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        ListBoxSuggestion.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ListBoxSuggestion_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (ListBoxSuggestion.SelectedIndex >= 0)
                {
                    AcceptInput();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The whole document is cleared and rebuilt from AlreadySelected plus the chosen
        /// suggestion. Any half-typed search text disappears and the tokens stay in selection
        /// order.
        /// </summary>
        private void AcceptInput()
        {
            _useFilter = false;
            Tokenizer.Document.Blocks.Clear();
            var selectedSuggestion = ListBoxSuggestion.SelectedItem.ToString();            

            AlreadySelected.Add(selectedSuggestion);
            foreach (var item in AlreadySelected)
            {
                Tokenizer.AppendText(item.ToString());
                Tokenizer.ReplaceTextWithToken(item, item);
            }
            ListBoxSuggestion.SelectedIndex = -1;
            ListBoxSuggestion.Visibility = Visibility.Collapsed;
            Tokenizer.Focus();
            _useFilter = true;
        }

        private void TokenizerEvents()
        {
            Tokenizer.TokenTextChanged = (string text) =>
            {
                if (_useFilter)
                {
                    // AlreadySelected is re-read from the tokens on every edit, so deleting a
                    // token makes its string eligible as a suggestion again.
                    AlreadySelected = Tokenizer.GetSelectedStrings();
                    if (string.IsNullOrWhiteSpace(text))
                    {
                        // Blank input hides the list and returns null.
                        ListBoxSuggestion.Visibility = Visibility.Hidden;
                        return null;
                    }
                    FilterSuggestions(text);
                }
                return text;
            };
            Tokenizer.EnterPressed = () =>
            {
                if (ListBoxSuggestion.SelectedIndex >= 0)
                {
                    AcceptInput();
                }
                // Returning null tells Tokenizer not to insert a token for the raw typed text.
                // Only a highlighted suggestion is accepted.
                return null;
            };
            Tokenizer.SuggestionDown = () =>
            {
                // Down moves from no selection (-1) to the first item and stops at the last. Up
                // stops at the first item and never returns to -1.
                if (ListBoxSuggestion.SelectedIndex < ListBoxSuggestion.Items.Count - 1)
                {
                    ListBoxSuggestion.SelectedIndex = ListBoxSuggestion.SelectedIndex + 1;
                }
                return null;
            };
            Tokenizer.SuggestionUp = () =>
            {
                if (ListBoxSuggestion.SelectedIndex > 0)
                {
                    ListBoxSuggestion.SelectedIndex = ListBoxSuggestion.SelectedIndex - 1;
                }
                return null;
            };
            Tokenizer.FocusOut = () =>
            {
                // Tokenizer calls this on focus loss unless focus moved to a ListBoxItem, so
                // clicking a suggestion keeps the list open.
                ListBoxSuggestion.Visibility = Visibility.Collapsed;
                return null;
            };
        }
    }
}
