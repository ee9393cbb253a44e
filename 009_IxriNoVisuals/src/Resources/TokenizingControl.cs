using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// A rich text box that shows accepted text as template-rendered tokens inside the paragraph
    /// and reports typing, Enter and the arrow keys through delegate properties.
    /// </summary>
    public class TokenizingControl : RichTextBox
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// Sets the data collection of the <see cref="IxriNo.Visuals.Resources.TokenizingControl"/>.
        /// </summary>
        /// <param name="dataCollection">Data collection.</param>
        public void Initialize(DataCollection dataCollection)
        {
            this._dataCollection = dataCollection;
        }
        /// <summary>
        /// The token template property.
        /// </summary>
        public static readonly DependencyProperty TokenTemplateProperty = DependencyProperty.Register("TokenTemplate", typeof(DataTemplate), typeof(TokenizingControl));

		/// <summary>
		/// Gets or sets the token template.
		/// </summary>
		/// <value>The token template.</value>
        public DataTemplate TokenTemplate
        {
            get { return (DataTemplate)GetValue(TokenTemplateProperty); }
            set { SetValue(TokenTemplateProperty, value); }
        }
        /// <summary>
        /// Gets or sets the token text changed.
        /// </summary>
        /// <value>The token text changed.</value>
        public Func<string, object> TokenTextChanged { get; set; }

        /// <summary>
        /// Gets or sets the enter pressed.
        /// </summary>
        /// <value>The enter pressed.</value>
        public Func<string> EnterPressed { get; set; }
		/// <summary>
		/// Gets or sets the suggestion down.
		/// </summary>
		/// <value>The suggestion down.</value>
        public Func<object> SuggestionDown{ get; set; }
		/// <summary>
		/// Gets or sets the suggestion up.
		/// </summary>
		/// <value>The suggestion up.</value>
        public Func<object> SuggestionUp{ get; set; }
        public Func<object> FocusOut { get; set; }

        public TokenizingControl()
        {
            // PreviewKeyDown is used so Enter and the arrow keys can be marked handled before the
            // rich text box adds a new line or moves the caret.
            PreviewKeyDown += OnTokenText_KeyDown;
            TextChanged += OnTokenText_TextChanged;
            LostFocus += OnTokenText_LostFocus;
        }

        private void OnTokenText_LostFocus(object sender, EventArgs e)
        {
            try
            {
                // Losing focus to a suggestion item must not hide the list, or a mouse click would
                // land on a collapsed list box.
                var lib = Keyboard.FocusedElement as UIElement;
                if (lib.GetType() != typeof(ListBoxItem))
                {
                    FocusOut();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void OnTokenText_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Enter only reaches EnterPressed when TokenTextChanged is also set. A non-null
                // result replaces the text typed before the caret with a token.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    e.Handled = true;
                    var inputText = this.CaretPosition.GetTextInRun(LogicalDirection.Backward);
                    if (TokenTextChanged != null)
                    {

                        var tokenText = EnterPressed();
                        // Replace inputText with tokenText if not null
                        if (tokenText != null)
                        {
                            ReplaceTextWithToken(inputText, tokenText);
                        }
                    }
                }
                if (e.Key == Key.Down)
                {
                    e.Handled = true;
                    SuggestionDown();
                }
                if (e.Key == Key.Up)
                {
                    e.Handled = true;
                    SuggestionUp();
                }
            }
            catch (Exception ex)
            {
                // Exceptions here are logged only after Initialize has supplied a data collection.
                if (_dataCollection != null)
                {
                    ex.Log();
                }
            }
        }

        private void OnTokenText_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Takes the text of the current Run only, so a token earlier in the line is not
                // part of the search text.
                var currentText = this.CaretPosition.GetTextInRun(LogicalDirection.Backward);

                // No text preceding the caret, let's check for text following the caret
                if ( String.IsNullOrEmpty(currentText) ) 
                    currentText = this.CaretPosition.GetTextInRun(LogicalDirection.Forward);

                if ( TokenTextChanged != null)
                TokenTextChanged(currentText);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unhooks TextChanged while editing the inlines, so the replacement does not report text
        /// changes back to the owner. The first Run in the caret's paragraph that ends with
        /// inputText is used.
        /// </summary>
        public  void ReplaceTextWithToken(string inputText, object token)
        {
            try
            {
                TextChanged -= OnTokenText_TextChanged;

                // Find the Paragraph which contains the Run to be replaced. (Could be more than 1)
                var paragraph = this.CaretPosition.Paragraph;

                // Find the Run to be replaced
                // This strategy will also work if a word is tokenized within a single Run
                var replRun = paragraph.Inlines.FirstOrDefault(inline => inline is Run && ((Run)inline).Text.EndsWith(inputText)) as Run;

                if (replRun != null)
                {
                    // Create the InlineUIContainer with the token
                    InlineUIContainer uiContainer = CreateTokenContainer(inputText, token);

                    // Insert the UIContainer in the Paragraph
                    paragraph.Inlines.InsertBefore(replRun, uiContainer);

                    // check if Run still has other text
                    if (replRun.Text == inputText)
                    {
                        // If the Run held nothing but inputText, the token takes its place
                        // entirely.
                        paragraph.Inlines.Remove(replRun);
                    }
                    else
                    {
                        // more text left that we need to insert into a Run
                        var caretIndex = replRun.Text.Length - inputText.Length;
                        // Keeps the text before the match at the end of the Run. For a Run "abcab"
                        // with inputText "ab", the new Run holds "abc" and sits before the token.
                        var otherRun = new Run(replRun.Text.Substring(0, caretIndex));
                        paragraph.Inlines.InsertBefore(uiContainer, otherRun);
                        paragraph.Inlines.Remove(replRun);
                    }
                }
                // Sits inside the try, so an exception in the middle leaves the handler unhooked.
                TextChanged += OnTokenText_TextChanged;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private InlineUIContainer CreateTokenContainer(string inputText, object token)
        {
            // Put the token inside a ContentPresenter with a DataTemplate to control how it looks
            InlineUIContainer uiContainer = new InlineUIContainer(
                new ContentPresenter
                {
                    Content = token,
                    ContentTemplate = this.TokenTemplate
                });

            // Let us assume that the Vertical position of the caret will always be at the bottom
            // We need this to pin the useful portion of the Token into the input area, to avoid appearing one line down from it
            uiContainer.BaselineAlignment = BaselineAlignment.TextBottom;
            return uiContainer;
        }

        /// <summary>
        /// Returns the Content of every token as a string, in document order. Plain text that was
        /// never turned into a token is not included.
        /// </summary>
        public List<string> GetSelectedStrings()
        {
            List<string> selectedStrings = new List<string>();
            try
            {
                foreach (var item in this.Document.Blocks)
                {
                    if (item is Paragraph)
                    {
                        var paragraph = item as Paragraph;
                        foreach (var inline in paragraph.Inlines)
                        {
                            if (inline is InlineUIContainer && (inline as InlineUIContainer).Child is ContentPresenter)
                            {
                                selectedStrings.Add((((inline as InlineUIContainer).Child as ContentPresenter).Content).ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            return selectedStrings;
        }
    }
}
