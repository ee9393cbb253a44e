/*
 * An editor panel for position export settings that copies an IPositionExportSettings object into
 * its controls and writes them back. Initialize must run first: it translates the labels, gives
 * the data collection to four formatting toolbars and trims each toolbar down to its colour picker
 * and the controls that are not hidden here. AugmentForm fills the controls from a settings
 * object: one check box for automatic formatting, an indentation width, three indent options and
 * four nested formatting settings, one per toolbar. Save writes the same values back into a given
 * object, or into CurrentStorable when no object is given. Validate accepts every state, so this
 * panel never blocks a save.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// PositionExportSettingsUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PositionExportSettingsUserControl : UserControl, IStorableHandlerUserControl<IPositionExportSettings>
    {
        /// <summary>
        /// Kept only to pass on to the translator and the four toolbars in Initialize.
        /// </summary>
        private DataCollection _dataCollection;

        public PositionExportSettingsUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All four toolbars get the same data collection before their controls are hidden. This
        /// leaves title and content formatting for both groups of positions with the same reduced
        /// set of options.
        /// </summary>
        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            Translate(_dataCollection);

            TitleSettingsToolbar.Initialize(_dataCollection);
            ContentSettingsToolbar.Initialize(_dataCollection);
            ChildTitleSettingsToolbar.Initialize(_dataCollection);
            ChildContentSettingsToolbar.Initialize(_dataCollection);

            // For each toolbar, underline, italic, all four alignment buttons and the font family
            // box are collapsed.
            TitleSettingsToolbar.ButtonUnderlined.Visibility = System.Windows.Visibility.Collapsed;
            TitleSettingsToolbar.ButtonItalic.Visibility = System.Windows.Visibility.Collapsed;
            TitleSettingsToolbar.ButtonAlignmentCenter.Visibility = System.Windows.Visibility.Collapsed;
            TitleSettingsToolbar.ButtonAlignmentJustify.Visibility = System.Windows.Visibility.Collapsed;
            TitleSettingsToolbar.ButtonAlignmentLeft.Visibility = System.Windows.Visibility.Collapsed;
            TitleSettingsToolbar.ButtonAlignmentRight.Visibility = System.Windows.Visibility.Collapsed;
            TitleSettingsToolbar.ComboBoxFontFamily.Visibility = System.Windows.Visibility.Collapsed;

            ContentSettingsToolbar.ButtonUnderlined.Visibility = System.Windows.Visibility.Collapsed;
            ContentSettingsToolbar.ButtonItalic.Visibility = System.Windows.Visibility.Collapsed;
            ContentSettingsToolbar.ButtonAlignmentCenter.Visibility = System.Windows.Visibility.Collapsed;
            ContentSettingsToolbar.ButtonAlignmentJustify.Visibility = System.Windows.Visibility.Collapsed;
            ContentSettingsToolbar.ButtonAlignmentLeft.Visibility = System.Windows.Visibility.Collapsed;
            ContentSettingsToolbar.ButtonAlignmentRight.Visibility = System.Windows.Visibility.Collapsed;
            ContentSettingsToolbar.ComboBoxFontFamily.Visibility = System.Windows.Visibility.Collapsed;

            ChildTitleSettingsToolbar.ButtonUnderlined.Visibility = System.Windows.Visibility.Collapsed;
            ChildTitleSettingsToolbar.ButtonItalic.Visibility = System.Windows.Visibility.Collapsed;
            ChildTitleSettingsToolbar.ButtonAlignmentCenter.Visibility = System.Windows.Visibility.Collapsed;
            ChildTitleSettingsToolbar.ButtonAlignmentJustify.Visibility = System.Windows.Visibility.Collapsed;
            ChildTitleSettingsToolbar.ButtonAlignmentLeft.Visibility = System.Windows.Visibility.Collapsed;
            ChildTitleSettingsToolbar.ButtonAlignmentRight.Visibility = System.Windows.Visibility.Collapsed;
            ChildTitleSettingsToolbar.ComboBoxFontFamily.Visibility = System.Windows.Visibility.Collapsed;

            ChildContentSettingsToolbar.ButtonUnderlined.Visibility = System.Windows.Visibility.Collapsed;
            ChildContentSettingsToolbar.ButtonItalic.Visibility = System.Windows.Visibility.Collapsed;
            ChildContentSettingsToolbar.ButtonAlignmentCenter.Visibility = System.Windows.Visibility.Collapsed;
            ChildContentSettingsToolbar.ButtonAlignmentJustify.Visibility = System.Windows.Visibility.Collapsed;
            ChildContentSettingsToolbar.ButtonAlignmentLeft.Visibility = System.Windows.Visibility.Collapsed;
            ChildContentSettingsToolbar.ButtonAlignmentRight.Visibility = System.Windows.Visibility.Collapsed;
            ChildContentSettingsToolbar.ComboBoxFontFamily.Visibility = System.Windows.Visibility.Collapsed;

            // The colour picker is made visible explicitly on all four toolbars.
            TitleSettingsToolbar.ColorPicker.Visibility = System.Windows.Visibility.Visible;
            ContentSettingsToolbar.ColorPicker.Visibility = System.Windows.Visibility.Visible;
            ChildTitleSettingsToolbar.ColorPicker.Visibility = System.Windows.Visibility.Visible;
            ChildContentSettingsToolbar.ColorPicker.Visibility = System.Windows.Visibility.Visible;
        }

        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Target of the parameterless Save, so it must be set before Save() is called.
        /// </summary>
        public IPositionExportSettings CurrentStorable { get; set; }

        public bool Saved { get; set; }

        public object TabToOpen { get; set; }
        public object ObjectToSelect { get; set; }

        /// <summary>
        /// Records the flag for IsReadOnly only; the controls' enabled state is not changed here.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string message)
        {
            IsReadOnly = isReadOnly;
        }

        void Translate(DataCollection dataCollection)
        {
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateTextBlock(TextBlockHeadlinePositionFormatting, "HeadlinePositionFormatting");
            translator.TranslateTextBlock(TextBlockHeadlineDefaultPositions, "HeadlineDefaultPositions");
            translator.TranslateTextBlock(TextBlockHeadlineSecondaryPositions, "HeadlineSecondaryPositions");

            translator.TranslateLabel(LabelIndentationWidth, "FormIndentationWidth");
            translator.TranslateLabel(LabelTitleSettings, "FormPositionExportTitleSettings");
            translator.TranslateLabel(LabelContentSettings, "FormPositionExportContentSettings");
            // The child labels reuse the same keys as the parent labels, so both groups read the
            // same. Only the headlines tell the two groups apart.
            translator.TranslateLabel(LabelChildTitleSettings, "FormPositionExportTitleSettings");
            translator.TranslateLabel(LabelChildContentSettings, "FormPositionExportContentSettings");
            translator.TranslateLabel(LabelIndentInfo, "FormIndentInfo");
            translator.TranslateLabel(LabelIndentContainerChildren, "FormIndentContainerChildren");
            translator.TranslateLabel(LabelIndentReferenceArticles, "FormIndentReferenceArticles");
            translator.TranslateLabel(LabelUseAutomaticFormatting, "FormUseAutomaticFormatting");
        }

        public void AugmentForm(IPositionExportSettings storable)
        {
            // The box is checked only for Automatic. Any other style shows unchecked, and saving
            // would then write Individual.
            CheckBoxUseAutomaticFormatting.IsChecked = storable.PositionFormattingStyle == PositionFormattingStyle.Automatic;
            NumericUpDownIndentationWidth.NumValue = storable.IndentationWidth;
            CheckBoxIndentContainerChildren.IsChecked = storable.IndentContainerChildren;
            CheckBoxIndentReferenceArticles.IsChecked = storable.IndentReferenceArticles;
            CheckBoxIndentInfo.IsChecked = storable.IndentInfo;

            // Each toolbar loads the nested settings object that matches it; Save writes to the
            // same four objects.
            TitleSettingsToolbar.AugmentForm(storable.TitleSettings);
            ContentSettingsToolbar.AugmentForm(storable.ContentSettings);
            ChildTitleSettingsToolbar.AugmentForm(storable.ChildTitleSettings);
            ChildContentSettingsToolbar.AugmentForm(storable.ChildContentSettings);
        }

        /// <summary>
        /// Always succeeds, so callers that validate before saving are never stopped by this panel.
        /// </summary>
        public bool Validate()
        {
            return true;
        }

        public bool Save()
        {
            // Writes into CurrentStorable, so a null CurrentStorable fails at the first
            // assignment.
            return Save(CurrentStorable);
        }

        /// <summary>
        /// Changes the given object in place, including its four nested settings, and always
        /// returns true. Each IsChecked.Value needs its check box to be true or false; an
        /// indeterminate null throws InvalidOperationException.
        /// </summary>
        public bool Save(IPositionExportSettings template)
        {
            // A checked box gives Automatic and an unchecked one gives Individual, so only these
            // two styles can come out of this form.
            template.PositionFormattingStyle = CheckBoxUseAutomaticFormatting.IsChecked.Value ? PositionFormattingStyle.Automatic : PositionFormattingStyle.Individual;
            template.IndentationWidth = NumericUpDownIndentationWidth.NumValue;
            template.IndentContainerChildren = CheckBoxIndentContainerChildren.IsChecked.Value;
            template.IndentReferenceArticles = CheckBoxIndentReferenceArticles.IsChecked.Value;
            template.IndentInfo = CheckBoxIndentInfo.IsChecked.Value;
            // The toolbars write into the template's existing nested objects rather than replacing
            // them.
            TitleSettingsToolbar.Save(template.TitleSettings);
            ContentSettingsToolbar.Save(template.ContentSettings);
            ChildTitleSettingsToolbar.Save(template.ChildTitleSettings);
            ChildContentSettingsToolbar.Save(template.ChildContentSettings);

            return true;
        }
    }
}
