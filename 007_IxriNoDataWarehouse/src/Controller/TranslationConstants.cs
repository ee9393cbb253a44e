/*
 * Holds the lookup keys for user interface texts as compile-time string constants: one per label,
 * button, check box, combo box item, tool tip or tab that code translates.
 */
namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Translation keys used from code; each constant holds its own name, so the key can be
    /// written without a string literal.
    /// </summary>
    public static class TranslationConstants
    {
        /// <summary>
        /// Because nameof yields the identifier, renaming a constant also changes the key it stands
        /// for, so the matching translation entry has to be renamed with it; e.g. ButtonExport
        /// holds exactly the text ButtonExport.
        /// </summary>
        public const string AttachDocumentsTabItem = nameof(AttachDocumentsTabItem);
        public const string BasePosition = nameof(BasePosition);
        public const string ButtonExport = nameof(ButtonExport);
        public const string ButtonRefreshPreview = nameof(ButtonRefreshPreview);
        public const string ButtonSignExport = nameof(ButtonSignExport);
        public const string CancellationReasons = nameof(CancellationReasons);
        public const string CheckBoxAttachedDocumentsAsSingleFile = nameof(CheckBoxAttachedDocumentsAsSingleFile);
        public const string CheckBoxAutoPageBreak = nameof(CheckBoxAutoPageBreak);
        public const string CheckBoxComment = nameof(CheckBoxComment);
        /// <summary>
        /// A key separate from CheckBoxComment; the digit is part of the key text, so each numbered
        /// variant needs its own translation entry.
        /// </summary>
        public const string CheckBoxComment2 = nameof(CheckBoxComment2);
        public const string CheckBoxContainerChildren = nameof(CheckBoxContainerChildren);
        public const string CheckBoxDayFactor = nameof(CheckBoxDayFactor);
        public const string CheckBoxDayFactorDiscount = nameof(CheckBoxDayFactorDiscount);
        public const string CheckBoxDifferentWorkingDays = nameof(CheckBoxDifferentWorkingDays);
        public const string CheckBoxDiscount = nameof(CheckBoxDiscount);
        public const string CheckBoxDynamicUnit = nameof(CheckBoxDynamicUnit);
        public const string CheckBoxHideHelperPositions = nameof(CheckBoxHideHelperPositions);
        public const string CheckBoxInfo = nameof(CheckBoxInfo);
        /// <summary>
        /// CheckBoxInfo and CheckBoxInfo1 to CheckBoxInfo3 are four distinct keys; the one without
        /// a number is not another name for the first.
        /// </summary>
        public const string CheckBoxInfo1 = nameof(CheckBoxInfo1);
        public const string CheckBoxInfo2 = nameof(CheckBoxInfo2);
        public const string CheckBoxInfo3 = nameof(CheckBoxInfo3);
        public const string CheckBoxManufacturer = nameof(CheckBoxManufacturer);
        public const string CheckBoxManufacturerName = nameof(CheckBoxManufacturerName);
        public const string CheckBoxPackinglistCumulateQuantities = nameof(CheckBoxPackinglistCumulateQuantities);
        public const string CheckBoxPerformancePeriod = nameof(CheckBoxPerformancePeriod);
        public const string CheckBoxPrintBackground = nameof(CheckBoxPrintBackground);
        public const string CheckBoxProjectNumber = nameof(CheckBoxProjectNumber);
        public const string CheckBoxSerialNumber = nameof(CheckBoxSerialNumber);
        public const string CheckBoxWorkingDays = nameof(CheckBoxWorkingDays);
        public const string ComboBoxForceLivePreview = nameof(ComboBoxForceLivePreview);
        public const string ComboBoxItemPdf = nameof(ComboBoxItemPdf);
        public const string ComboBoxItemPrint = nameof(ComboBoxItemPrint);
        public const string Competitors = nameof(Competitors);
        public const string DownPayments = nameof(DownPayments);
        public const string ExpanderSettings = nameof(ExpanderSettings);
        /// <summary>
        /// Being const, these values are copied into each caller when it is built, so a changed
        /// value reaches other assemblies only after they are rebuilt.
        /// </summary>
        public const string FormPrintOverrideType = nameof(FormPrintOverrideType);
        public const string GridAvailableIn = nameof(GridAvailableIn);
        public const string GridBarcode = nameof(GridBarcode);
        public const string OptionalPosition = nameof(OptionalPosition);
        /// <summary>
        /// Tool tip keys repeat the name of the control key they belong to after the ToolTip
        /// prefix; this one pairs with CheckBoxPackinglistCumulateQuantities only by name, and no
        /// code links the two.
        /// </summary>
        public const string ToolTipCheckBoxPackinglistCumulateQuantities = nameof(ToolTipCheckBoxPackinglistCumulateQuantities);
        public const string ToolTipDocumentTemplateSelector = nameof(ToolTipDocumentTemplateSelector);
        public const string ToolTipLanguageSelector = nameof(ToolTipLanguageSelector);
        public const string ToolTipNoRightOrderRelease = nameof(ToolTipNoRightOrderRelease);
        public const string ToolTipPackinglistSortingComboBox = nameof(ToolTipPackinglistSortingComboBox);
    }
}
