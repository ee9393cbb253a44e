/*
 * Fills a drop-down filter button and its labelled filter fields with translated text. Initialize
 * stores the DataCollection and translates at once. HandleTranslations reads that stored
 * collection, so it works only after Initialize and can be called again to reapply the texts. The
 * IButton members forward to the inner Button, to the grid inside it and to the user control
 * itself.
 */
using IxriNo.DataWarehouse;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Windows.Controls;
using System.Windows.Input;
using Xceed.Wpf.Toolkit;

namespace CyraRex.Buttons
{
    public partial class DropDownButtonAdditionalFilter : UserControl, IButton
    {
        public DropDownButtonAdditionalFilter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set only by Initialize; HandleTranslations depends on it being assigned.
        /// </summary>
        private DataCollection _dataCollection;

        #region Properties in IButton
        public string Text
        {
            // The caption is the second child of the Grid used as the Button's content; changing
            // that layout in the XAML makes these casts or the index fail at runtime.
            get { return ((TextBlock)((Grid)Button.Content).Children[1]).Text; }
            set { ((TextBlock)((Grid)Button.Content).Children[1]).Text = value; }
        }
        public ICommand Command
        {
            get { return Button.Command; }
            set { Button.Command = value; }
        }
        public string ToolTip
        {
            get { return (string)Button.ToolTip; }
            set { Button.ToolTip = value; }
        }
        #endregion

        #region IButton Members

        bool IButton.IsEnabled
        {
            get => IsEnabled;
            set { IsEnabled = value; }
        }

        double IButton.Opacity
        {
            get
            {
                return Opacity;
            }
            set
            {
                Opacity = value;
            }
        }

        #endregion

        public void Initialize(DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            HandleTranslations();
        }

        public void HandleTranslations()
        {
            // Culture initialisation runs first, before the translator instance is fetched and
            // used.
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);

            // Each call looks up one translation code; the caption goes through Text, so it lands
            // in the TextBlock inside the button's grid.
            Text = controlTranslator.TranslateCode("AdditionalFilter");

            LabelEventProductionType.Content = controlTranslator.TranslateCode("FormProductionType");
            LabelPriority.Content = controlTranslator.TranslateCode("FormPriority");
            LabelProcessContainsArticleTypeStatus.Content = controlTranslator.TranslateCode("FormArticleTypes");
            LabelProcessProbability.Content = controlTranslator.TranslateCode("FormProbability");
            LabelSearchForProjectUserControl.Content = controlTranslator.TranslateCode("FormProject");
            LabelCustomerName.Content = controlTranslator.TranslateCode("FormCustomerName");
            LabelCustomerGroup.Content = controlTranslator.TranslateCode("FormCustomerGroup");
            LabelRegion.Content = controlTranslator.TranslateCode("FormAssignment");


            // These tooltips belong to the individual filter fields and are separate from the
            // button's own ToolTip.
            ComboBoxEventProductionType.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterEventProductionType");
            ComboBoxFilterProcessContainsArticleTypeStatus.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterDeviceAssignmentStatusComboBox");
            ComboBoxPriority.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterPriority");
            ProcessProbability.ToolTip = controlTranslator.TranslateCode("ToolTipProcessFilterProbability");
        }
    }
}
