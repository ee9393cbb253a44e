/*
 * Shows the three rich-text info fields and the file information of an ArticleSummary inside three
 * expanders, and copies the edited text back into the summary. Initialize must run first: it
 * stores the shared DataCollection, sets the expander headers, initializes the child controls,
 * restores each expander's open state from the configuration and then applies restriction checks.
 * AugmentForm loads an article into the form and Save writes it back. The expander handlers keep
 * the grid row heights and the stored open state in step as the user opens and closes sections.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaktionslogik für ArticleHandlerInfoUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerInfoUserControl: UserControl
    {
        /// <summary>
        /// Kept from Initialize; no member of this class reads it.
        /// </summary>
        private Window _owner;
        /// <summary>
        /// Shared data source for translations, expander state and the child controls; it is null
        /// until Initialize runs.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Stays false while the saved expander states are restored, so the Expanded handler
        /// ignores the events those assignments raise.
        /// </summary>
        private bool _isInitialized = false;

        public ArticleHandlerInfoUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection, ArticleType type, bool isEnabled = true)
        {
            _owner = owner;
            _dataCollection = dataCollection;
            Translate(dataCollection);
            FileInformationUserControl.Initialize(dataCollection);
            TextBoxInfo.Initialize(dataCollection);
            TextBoxInfo2.Initialize(dataCollection);
            TextBoxInfo3.Initialize(dataCollection);

            // Runs before _isInitialized is set, so the restored states are not written back to
            // the configuration by the Expanded handler.
            InitializeExpanderExpandedCollapsed();
            _isInitialized = true;
            // Runs last, after the child controls are initialized, so the restriction settings
            // come after all setup.
            EnableRestrictionChecks();
        }
        
        private void EnableRestrictionChecks()
        {
            // Each expander and its text box are registered under the same key, so one rule covers
            // both.
            RestrictionController.EnableRestrictionChecks(ExpanderContentInfo, OwnerType.ArticleSummary, nameof(StringsUsedInCode.Info));
            RestrictionController.EnableRestrictionChecks(TextBoxInfo, OwnerType.ArticleSummary, nameof(StringsUsedInCode.Info));

            RestrictionController.EnableRestrictionChecks(ExpanderContentInfo2, OwnerType.ArticleSummary, nameof(StringsUsedInCode.Info2));
            RestrictionController.EnableRestrictionChecks(TextBoxInfo2, OwnerType.ArticleSummary, nameof(StringsUsedInCode.Info2));

            RestrictionController.EnableRestrictionChecks(ExpanderContentInfo3, OwnerType.ArticleSummary, nameof(StringsUsedInCode.Info3));
            RestrictionController.EnableRestrictionChecks(TextBoxInfo3, OwnerType.ArticleSummary, nameof(StringsUsedInCode.Info3));

            RestrictionController.EnableRestrictionChecks(FileInformationUserControl, OwnerType.ArticleSummary, nameof(StringsUsedInCode.FileInformationUserControl));
        }

        public bool IsReadOnly { get; private set; }

        public void EnableReadOnlyForm(bool isReadOnly)
        {
            IsReadOnly = isReadOnly;
            TextBoxInfo.IsReadOnly = isReadOnly;
            TextBoxInfo2.IsReadOnly = isReadOnly;
            TextBoxInfo3.IsReadOnly = isReadOnly;
            // Re-applies the restrictions after the read-only flags change, so they are the last
            // settings made to these controls.
            EnableRestrictionChecks();
        }

        private void Translate(DataCollection dataCollection)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);
            // Headers are read directly from the translation collection by key.
            ExpanderContentInfo.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridInfo");
            ExpanderContentInfo2.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridInfo2");
            ExpanderContentInfo3.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("GridInfo3");
        }

        public void AugmentForm(ArticleSummary articleSummary)
        {
            // Only the formatted RTF versions are loaded; the plain-text properties are derived
            // again in Save.
            TextBoxInfo.SetRtfText(articleSummary.FormattedInfoTranslated);
            TextBoxInfo2.SetRtfText(articleSummary.FormattedInfo2Translated);
            TextBoxInfo3.SetRtfText(articleSummary.FormattedInfo3Translated);
            FileInformationUserControl.DisplayFileInformationForStorable(articleSummary);
        }

        /// <summary>
        /// Always returns true; none of these fields is checked.
        /// </summary>
        public new bool IsValid()
        {
            return true;
        }

        public void Save(ArticleSummary summary)
        {
            // Both plain-text and RTF forms of each field are stored, so the summary keeps the
            // text with and without formatting.
            summary.InfoTranslated = TextBoxInfo.GetPlainText();
            summary.Info2Translated = TextBoxInfo2.GetPlainText();
            summary.Info3Translated = TextBoxInfo3.GetPlainText();

            summary.FormattedInfoTranslated = TextBoxInfo.GetRtfText();
            summary.FormattedInfo2Translated = TextBoxInfo2.GetRtfText();
            summary.FormattedInfo3Translated = TextBoxInfo3.GetRtfText();
        }

        private void InitializeExpanderExpandedCollapsed()
        {
            // A failure while reading the configuration is logged, and the expanders keep whatever
            // state they already had.
            try
            {
                ExpanderContentInfo.IsExpanded = _dataCollection.Configuration.ExpanderArticleInfoIsExpanded;
                ExpanderContentInfo2.IsExpanded = _dataCollection.Configuration.ExpanderArticleInfo2IsExpanded;
                ExpanderContentInfo3.IsExpanded = _dataCollection.Configuration.ExpanderArticleInfo3IsExpanded;
            }
            catch (Exception ex)
            {
                ex.Log();
            };
        }

        private void ExpanderContent_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses the element's built-in IsInitialized property rather than the
                // _isInitialized field that the Expanded handler checks.
                if (IsInitialized)
                {
                    int rowIndex = GetRowIndex(e);
                    var converter = new System.Windows.GridLengthConverter();
                    // Auto shrinks the collapsed row to the height of the expander header.
                    GridInfo.RowDefinitions[rowIndex].Height = (GridLength)converter.ConvertFromString("Auto");

                    // Row 0, 1 and 2 map to the first, second and third info expander, as returned
                    // by GetRowIndex.
                    if (rowIndex == 0)
                    {
                        _dataCollection.Configuration.ExpanderArticleInfoIsExpanded = false;
                    }
                    else if (rowIndex == 1)
                    {
                        _dataCollection.Configuration.ExpanderArticleInfo2IsExpanded = false;
                    }
                    else if (rowIndex == 2)
                    {
                        _dataCollection.Configuration.ExpanderArticleInfo3IsExpanded = false;
                    }
                }
            }
            catch { }
        }

        private void ExpanderContent_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    int rowIndex = GetRowIndex(e);
                    var converter = new System.Windows.GridLengthConverter();
                    // A star height lets the opened row share the remaining grid height with the
                    // other opened rows.
                    GridInfo.RowDefinitions[rowIndex].Height = (GridLength)converter.ConvertFromString("*");

                    if (rowIndex == 0)
                    {
                        _dataCollection.Configuration.ExpanderArticleInfoIsExpanded = true;
                    }
                    else if (rowIndex == 1)
                    {
                        _dataCollection.Configuration.ExpanderArticleInfo2IsExpanded = true;
                    }
                    else if (rowIndex == 2)
                    {
                        _dataCollection.Configuration.ExpanderArticleInfo3IsExpanded = true;
                    }
                }
            }
            catch { };
        }

        /// <summary>
        /// Maps the source expander's name to its grid row, for example ExpanderContentInfo2 to 1.
        /// Any other name yields 0. A source that is not an Expander throws, and the callers' empty
        /// catch blocks absorb that.
        /// </summary>
        private static int GetRowIndex(RoutedEventArgs e)
        {
            int rowIndex = 0;

            if (((Expander)e.OriginalSource).Name == nameof(ExpanderContentInfo))
            {
                rowIndex = 0;
            }
            else if (((Expander)e.OriginalSource).Name == nameof(ExpanderContentInfo2))
            {
                rowIndex = 1;
            }
            else if (((Expander)e.OriginalSource).Name == nameof(ExpanderContentInfo3))
            {
                rowIndex = 2;
            }

            return rowIndex;
        }
    }
}
