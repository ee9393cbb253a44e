/*
 * Supplies the code side of the history ribbon. The constructor builds the XAML controls and
 * records the reset button in a private list. TranslateControls later fills the filter combo
 * boxes, date picker, buttons and captions with text looked up from the given data collection.
 * Translation has to come after construction, because every control it touches is created by
 * InitializeComponent.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for HistoryRibbon.xaml.
    /// </summary>
    public partial class HistoryRibbon : System.Windows.Controls.UserControl
    {
        #region Fields

        /// <summary>
        /// Buttons collected at construction; in this class only ResetButton is added, and each
        /// ribbon instance gets its own list.
        /// </summary>
        private System.Collections.Generic.List<IButton> _unlockButtonList;

        #endregion Fields

        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="HistoryRibbon"/> class.</summary>
        public HistoryRibbon() {
            this.InitializeComponent();
            // Runs after InitializeComponent, since ResetButton is null until the XAML has been
            // loaded.
            this._unlockButtonList = new System.Collections.Generic.List<IButton>();
            this._unlockButtonList.Add(this.ResetButton);
        }

        #endregion Constructors

        #region Methods

        /// <summary>The translate controls.</summary>
        /// <param name="dataCollection">The data collection.</param>
        public void TranslateControls(DataWarehouse.DataCollection dataCollection) {
            CultureControls.InitializeCulture(dataCollection);
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            this.ComboBoxFilterAgent.ToolTip = controlTranslator.TranslateCode("ToolTipHistoryFilterAgentComboBox");
            this.ComboBoxFilterParticipatorType.ToolTip = controlTranslator.TranslateCode("ToolTipHistoryFilterParticipatorTypeComboBox");
            this.ComboBoxFilterAction.ToolTip = controlTranslator.TranslateCode("ToolTipHistoryFilterActionComboBox");
            this.DatePickerFilterAvailable.ToolTip = controlTranslator.TranslateCode("ToolTipHistoryFilterDatePicker");

            controlTranslator.TranslateToolTipOfButton(this.ResetButton, "ToolTipFilterResetButton");
            this.ResetButton.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            this.LoadMoreButton.Text = controlTranslator.TranslateCode("RibbonHistoryLoadMore");
            this.HandleFilterTextBlock.Text = controlTranslator.TranslateCode("RibbonFilter");
            this.HandleAdditionalDataTextBlock.Text = controlTranslator.TranslateCode("RibbonHandleView");

            // Runs after the Text assignment a few lines up, so if TranslateTextBlock sets Text,
            // the "RibbonHandleFilter" result is what remains on screen.
            controlTranslator.TranslateTextBlock(this.HandleFilterTextBlock, "RibbonHandleFilter");
        }

        #endregion Methods
    }
}
