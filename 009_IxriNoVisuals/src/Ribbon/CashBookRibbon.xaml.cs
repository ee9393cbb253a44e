/*
 * Gives the cash-book ribbon its localized captions and tooltips. The constructor builds the
 * XAML-declared controls and gathers five of its buttons into a list. TranslateControls takes a
 * DataCollection, initializes culture from it, gets a ControlTranslator for it and writes
 * translated strings into the buttons, the embedded search control and the two group header text
 * blocks. It depends on the constructor having run, since it touches the named XAML elements.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for CashBookRibbon.xaml
    /// </summary>
    public partial class CashBookRibbon : UserControl
    {
        // List with all buttons
        private List<IButton> _unlockButtonList;

        public CashBookRibbon()
        {
            // Must run first: it creates the named XAML elements, so the buttons added below would
            // still be null before this call.
            InitializeComponent();

            // Holds New, Edit, Delete, CSV export and Reset; the Search and Excel export buttons
            // are not added.
            _unlockButtonList = new List<IButton>();

            _unlockButtonList.Add(NewButton);
            _unlockButtonList.Add(EditButton);
            _unlockButtonList.Add(DeleteButton);
            _unlockButtonList.Add(ExportCSVButton);
            _unlockButtonList.Add(ResetButton);
        }

        public void TranslateControls(DataCollection dataCollection)
        {
            // Culture is initialized from the same data collection before the translator is
            // fetched and any code is translated.
            CultureControls.InitializeCulture(dataCollection);

            var translator = ControlTranslator.Instance(dataCollection);

            NewButton.Text = translator.TranslateCode("RibbonLargeNew");
            NewButton.ToolTip = translator.TranslateCode("ToolTipCashBookNewButton");
            EditButton.Text = translator.TranslateCode("RibbonMediumEdit");
            EditButton.ToolTip = translator.TranslateCode("ToolTipCashBookEditButton");
            DeleteButton.Text = translator.TranslateCode("RibbonMediumDelete");
            DeleteButton.ToolTip = translator.TranslateCode("ToolTipCashBookDeleteButton");

            ExportCSVButton.Text = translator.TranslateCode("RibbonLargeCSV");
            // Both export buttons get their tooltips through the translator's helper instead of a
            // direct ToolTip assignment.
            translator.TranslateToolTipOfButton(ExportCSVButton, "ToolTipCashBookExportCSVButton");
            translator.TranslateToolTipOfButton(ExportExcelButton, "ToolTipCashBookExportExcelButton");

            ResetButton.Text = translator.TranslateCode("RibbonLargeReset");
            ResetButton.ToolTip = translator.TranslateCode("ToolTipFilterResetButton");

            SearchButton.Text = translator.TranslateCode("RibbonLargeSearch");
            translator.TranslateToolTipOfButton(SearchButton, "ToolTipFilterSearchButton");

            // The search control is translated first; the cash-book tooltip is then written onto
            // its inner TextBox, so it is the last value set there.
            TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            TextBoxSearchUserControl.TextBoxSearch.ToolTip = translator.TranslateCode("ToolTipCashBookFilterTextBox");

            translator.TranslateTextBlock(HandleItemTextBlock, "RibbonHandleCashBook");
            translator.TranslateTextBlock(HandleExportTextBlock, "RibbonHandleExport");
        }
    }
}
