/*
 * Backs the scheduled-task ribbon, whose controls come from its XAML. The constructor first builds
 * those controls and then registers thirteen of them with RestrictionController under
 * OwnerType.ScheduledTaskRibbon, each keyed by its field name. TranslateControls, called
 * afterwards with a data collection, prepares culture, obtains the translator and assigns captions
 * and tooltips to the item, task, search and filter controls, including the nested search user
 * control. Both steps depend on InitializeComponent having run, as each reads the generated
 * control fields.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Ribbon
{
    /// <summary>
    /// Interaction logic for ScheduledTaskRibbon.xaml.
    /// </summary>
    public partial class ScheduledTaskRibbon : System.Windows.Controls.UserControl
    {
        #region Constructors

        /// <summary>Initializes a new instance of the <see cref="ScheduledTaskRibbon"/> class.</summary>
        public ScheduledTaskRibbon() {
            this.InitializeComponent();
            // Must follow InitializeComponent: the registration passes the control fields
            // themselves, which are still null before the XAML is loaded.
            this.EnableRestrictionChecks();
        }

        #endregion Constructors

        #region Methods

        /// <summary>The translate controls.</summary>
        /// <param name="dataCollection">The data collection.</param>
        public void TranslateControls(DataWarehouse.DataCollection dataCollection) {
            // Every lookup below comes after this culture setup; moving it below the translations
            // would let them run before it.
            CultureControls.InitializeCulture(dataCollection);
            // The translator is requested once and reused for every caption and tooltip in this
            // method.
            var controlTranslator = ControlTranslator.Instance(dataCollection);

            this.ButtonNew.Text = controlTranslator.TranslateCode("RibbonLargeNew");
            controlTranslator.TranslateToolTipOfButton(this.ButtonNew, "ToolTipNewButton");
            this.ButtonEdit.Text = controlTranslator.TranslateCode("RibbonMediumEdit");
            controlTranslator.TranslateToolTipOfButton(this.ButtonEdit, "ToolTipEditButton");
            this.ButtonCopy.Text = controlTranslator.TranslateCode("RibbonMediumCopy");
            controlTranslator.TranslateToolTipOfButton(this.ButtonCopy, "ToolTipCopyButton");
            this.ButtonDelete.Text = controlTranslator.TranslateCode("RibbonMediumDelete");
            controlTranslator.TranslateToolTipOfButton(this.ButtonDelete, "ToolTipDeleteButton");

            // The calculate and run buttons follow the same pattern as the item buttons: Text from
            // a "RibbonMedium..." code, tooltip from a matching "ToolTip..." code.
            this.ButtonCalculate.Text = controlTranslator.TranslateCode("RibbonMediumCalculateTask");
            controlTranslator.TranslateToolTipOfButton(this.ButtonCalculate, "ToolTipCalculateTask");
            this.ButtonRun.Text = controlTranslator.TranslateCode("RibbonMediumRunTask");
            controlTranslator.TranslateToolTipOfButton(this.ButtonRun, "ToolTipRunTask");

            this.ButtonSearch.Text = controlTranslator.TranslateCode("RibbonLargeSearch");
            controlTranslator.TranslateToolTipOfButton(this.ButtonSearch, "ToolTipFilterSearchButton");
            // The nested search control translates its own parts first; the ribbon then sets the
            // inner TextBoxSearch tooltip, so this assignment is applied after the control's own
            // translation.
            this.TextBoxSearchUserControl.TranslateControls(dataCollection, null);
            this.TextBoxSearchUserControl.TextBoxSearch.ToolTip = controlTranslator.TranslateCode("ToolTipFilterTextBox");
            this.ButtonReset.Text = controlTranslator.TranslateCode("RibbonLargeReset");
            controlTranslator.TranslateToolTipOfButton(this.ButtonReset, "ToolTipFilterResetButton");

            // ForceItemTextBlock shows the "RibbonMediumTask" text and HandleItemTextBlock the
            // "ScheduledTask" text; both are also registered in EnableRestrictionChecks.
            this.ForceItemTextBlock.Text = controlTranslator.TranslateCode("RibbonMediumTask");
            this.HandleItemTextBlock.Text = controlTranslator.TranslateCode("ScheduledTask");
            this.ButtonEditNextExecutionTime.Text = controlTranslator.TranslateCode("ButtonEditNextExecutionTime");
        }

        /// <summary>
        /// Registers each listed control with RestrictionController, passing the control, the owner
        /// type ScheduledTaskRibbon and a key string. Each key is written out by hand and matches
        /// the field name, so renaming a control in XAML leaves its key unchanged unless it is
        /// edited here too. A control not listed here gets no call from this method.
        /// </summary>
        protected void EnableRestrictionChecks()
        {
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonNew, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonNew");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonEdit, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonEdit");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonDelete, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonDelete");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonCopy, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonCopy");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.HandleItemTextBlock, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "HandleItemTextBlock");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonCalculate, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonCalculate");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonRun, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonRun");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ForceItemTextBlock, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ForceItemTextBlock");
            // The search user control is registered as a whole, not through its inner
            // TextBoxSearch.
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.TextBoxSearchUserControl, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "TextBoxSearchUserControl");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonSearch, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonSearch");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonReset, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonReset");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.HandleFilterTextBlock, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "HandleFilterTextBlock");
            DataWarehouse.Controller.RestrictionController.EnableRestrictionChecks(
                this.ButtonEditNextExecutionTime, DataWarehouse.Models.Enum.OwnerType.ScheduledTaskRibbon, "ButtonEditNextExecutionTime");

        }

        #endregion Methods
    }
}
