/*
 * Holds the code-behind of a ribbon user control that exposes its main buttons and search box
 * through read-only properties and translates its captions and tooltips on request. The
 * constructor loads the XAML, groups five buttons in a list and sets the limit control's maximum
 * length. TranslateControls then sets up culture from a DataCollection, obtains one
 * ControlTranslator and writes text onto the buttons, the search box, the limit control's tooltip
 * and the header, which takes the caller's resourceName as is.
 */
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using System.Collections.Generic;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Ribbon.Resources;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for UserInterfacePersonUserGroupRestrictionRibbon.xaml
    /// </summary>
    public partial class UserInterfacePersonUserGroupRestrictionRibbon : UserControl
    {
        //Feld: Liste der Buttons welche zu jedem Zeitpunkt freigeschaltet werden
        private List<IButton> _unlockButtonList;

        //Property: NewButton
        public IButton NewButton => Visuals_NewButton;

        //Property: EditButton
        public IButton EditButton => Visuals_EditButton;

        //Property: DeleteButton
        public IButton DeleteButton => Visuals_DeleteButton;

        //Property: CopyButton
        public IButton CopyButton => Visuals_CopyButton;

        //Property: SearchButton
        public IButton SearchButton => Visuals_SearchButton;

        //Property: ResetButton
        public IButton ResetButton => Visuals_ResetButton;

        /// <summary>
        /// Property: TextBoxSearchUserControl
        /// </summary>
        public SearchTextBoxUserControl TextBoxSearchUserControl => Visuals_TextBoxSearchUserControl;

        /// <summary>
        /// Konstruktor
        /// </summary>
        public UserInterfacePersonUserGroupRestrictionRibbon()
        {
            InitializeComponent();

            // Reads the properties, which return the Visuals_ elements; those are set only by
            // InitializeComponent, so moving this line above it would fill the list with nulls.
            _unlockButtonList = new List<IButton> { NewButton, EditButton, DeleteButton, CopyButton, ResetButton };

            // Set once here after the XAML has loaded; TranslateControls later changes only this
            // control's tooltip and leaves the maximum length of six in place.
            NumericUpDownLimit.MaxLength = 6;

        }

        #region Public Methods

        /// <summary>
        /// Writes translated text onto the ribbon from one ControlTranslator built for
        /// dataCollection; resourceName is shown in the header without translation.
        /// </summary>
        public void TranslateControls(DataCollection dataCollection, string resourceName)
        {
            CultureControls.InitializeCulture(dataCollection);

            ControlTranslator controlTranslator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(NewButton,"ToolTipNewButton");

            EditButton.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(EditButton, "ToolTipEditButton");

            CopyButton.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(CopyButton, "ToolTipCopyButton");

            DeleteButton.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(DeleteButton, "ToolTipDeleteButton");


            // The same key is passed twice here, whereas the export buttons below each pass a
            // separate tooltip key.
            controlTranslator.TranslateButton(ImportCSVButton,"RibbonMediumImport","RibbonMediumImport");

            controlTranslator.TranslateButton(ExportCSVButton,"RibbonMediumExportCSV","ToolTipExportButtonCSV");
            controlTranslator.TranslateButton(ExportExcelButton, "RibbonMediumExportExcel","ToolTipExportButtonExcel");

            // The main and numeric search and reset buttons take their captions from the same
            // keys, so each pair shows identical text.
            SearchButton.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The nested search box translates its own parts first; the tooltip set next is
            // assigned afterwards, so it is the value left on the text box.
            TextBoxSearchUserControl.TranslateControls(dataCollection);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipFilterTextBox");

            ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButton, "ToolTipFilterResetButton");

            NumericUpDownLimit.ToolTip= controlTranslator.TranslateCode("ToolTipLimit");
            SearchButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(SearchButtonNum, "ToolTipFilterSearchButton");
            ResetButtonNum.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(ResetButtonNum, "ToolTipFilterResetButton");


            HandleItemTextBlock.Text = resourceName;
        }

        #endregion

        


    }
}
