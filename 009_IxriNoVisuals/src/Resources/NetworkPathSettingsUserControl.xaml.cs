/*
 * Lets a user edit default directory paths for processes, parties, articles and transport, plus
 * two switches, and copies them to and from an INetworkPathSettings object. A host must call
 * Initialize first: it stores the owner window and data collection, binds the routed commands to
 * this control and translates the labels, and both translation and Validate read that stored data
 * collection. After that, AugmentForm loads settings into the controls, Validate checks the form
 * and appends any error to the caller's message, and Save writes the control values back. Select
 * buttons open a folder dialog seeded by GetPath and store the choice through SetPath, and both
 * map a button name to its text box.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;

namespace IxriNo.Visuals.Resources
{
    /// <summary>
    /// Interaktionslogik für NetworkPathSettingsUserControl.xaml
    /// </summary>
    public partial class NetworkPathSettingsUserControl : UserControl
    {
        /// <summary>
        /// Window passed to Initialize and used only as the Owner of the placeholder help dialog;
        /// it stays null until Initialize runs.
        /// </summary>
        private Window _owner = null;
        /// <summary>
        /// Source of translations for TranslateControls and Validate. Both dereference it, so
        /// neither may run before Initialize has stored a value here.
        /// </summary>
        private DataCollection _dataCollection = null;

        /// <summary>
        /// Per-instance command shared by all twenty-two select buttons. The handler works out
        /// which path is meant from the clicked button's Name, not from a command parameter.
        /// </summary>
        public RoutedCommand CommandSelectPath = new RoutedCommand();
        /// <summary>
        /// Shared in the same way by the twenty-two reset buttons; their handler also keys on Name.
        /// </summary>
        public RoutedCommand CommandResetPath = new RoutedCommand();
        /// <summary>
        /// Bound only to ButtonHelpPlaceholder.
        /// </summary>
        public RoutedCommand CommandShowHelpPlaceholder = new RoutedCommand();

        // public Constructor
        public NetworkPathSettingsUserControl()
        {
            // Builds the XAML-defined controls only; no command is bound and nothing is translated
            // until Initialize is called.
            InitializeComponent();
        }

        // public Methods
        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _owner = owner;
            _dataCollection = dataCollection;

            // Each call adds another set of CommandBindings to this control, so calling Initialize
            // twice leaves duplicate bindings in place.
            HandleCommandBindings();

            // Translate Controls
            TranslateControls();
        }

        // private Methods
        private void HandleCommandBindings()
        {
            // The binding is registered on this control, so an Executed event raised for any
            // button inside it bubbles up and reaches CommandSelectPath_Executed.
            CommandBinding commandBindingSelectPath = new CommandBinding(CommandSelectPath, CommandSelectPath_Executed);
            this.CommandBindings.Add(commandBindingSelectPath);

            // One command serves every select button. Each button's Name must therefore match a
            // case in both GetPath and SetPath, or a click does nothing useful.
            ButtonSelectFilePathProcessProject.Command = CommandSelectPath;
            ButtonSelectFilePathProcessRental.Command = CommandSelectPath;
            ButtonSelectFilePathProcessManufacturing.Command = CommandSelectPath;
            ButtonSelectFilePathProcessInstallation.Command = CommandSelectPath;
            ButtonSelectFilePathProcessSelling.Command = CommandSelectPath;
            ButtonSelectFilePathProcessPurchase.Command = CommandSelectPath;
            ButtonSelectFilePathProcessCharter.Command = CommandSelectPath;
            ButtonSelectFilePathProcessService.Command = CommandSelectPath;
            ButtonSelectFilePathProcessCancelledInvoice.Command = CommandSelectPath;
            ButtonSelectFilePathCustomer.Command = CommandSelectPath;
            ButtonSelectFilePathSupplier.Command = CommandSelectPath;
            ButtonSelectFilePathCrew.Command = CommandSelectPath;
            ButtonSelectFilePathUser.Command = CommandSelectPath;
            ButtonSelectFilePathArticleRental.Command = CommandSelectPath;
            ButtonSelectFilePathArticleSelling.Command = CommandSelectPath;
            ButtonSelectFilePathArticleCrew.Command = CommandSelectPath;
            ButtonSelectFilePathArticleTransport.Command = CommandSelectPath;
            ButtonSelectFilePathArticleConsumable.Command = CommandSelectPath;
            ButtonSelectFilePathArticleInventory.Command = CommandSelectPath;
            ButtonSelectFilePathArticleStockless.Command = CommandSelectPath;
            ButtonSelectFilePathArticleService.Command = CommandSelectPath;
            ButtonSelectFilePathTransport.Command = CommandSelectPath;

            CommandBinding commandBindingResetPath = new CommandBinding(CommandResetPath, CommandResetPath_Executed);
            this.CommandBindings.Add(commandBindingResetPath);

            // Reset buttons likewise share a single command and are told apart only by their Name
            // in the handler.
            ButtonResetFilePathProcessProject.Command = CommandResetPath;
            ButtonResetFilePathProcessRental.Command = CommandResetPath;
            ButtonResetFilePathProcessManufacturing.Command = CommandResetPath;
            ButtonResetFilePathProcessInstallation.Command = CommandResetPath;
            ButtonResetFilePathProcessSelling.Command = CommandResetPath;
            ButtonResetFilePathProcessPurchase.Command = CommandResetPath;
            ButtonResetFilePathProcessCharter.Command = CommandResetPath;
            ButtonResetFilePathProcessService.Command = CommandResetPath;
            ButtonResetFilePathProcessCancelledInvoice.Command = CommandResetPath;
            ButtonResetFilePathCustomer.Command = CommandResetPath;
            ButtonResetFilePathSupplier.Command = CommandResetPath;
            ButtonResetFilePathCrew.Command = CommandResetPath;
            ButtonResetFilePathUser.Command = CommandResetPath;
            ButtonResetFilePathArticleRental.Command = CommandResetPath;
            ButtonResetFilePathArticleSelling.Command = CommandResetPath;
            ButtonResetFilePathArticleCrew.Command = CommandResetPath;
            ButtonResetFilePathArticleTransport.Command = CommandResetPath;
            ButtonResetFilePathArticleConsumable.Command = CommandResetPath;
            ButtonResetFilePathArticleInventory.Command = CommandResetPath;
            ButtonResetFilePathArticleStockless.Command = CommandResetPath;
            ButtonResetFilePathArticleService.Command = CommandResetPath;
            ButtonResetFilePathTransport.Command = CommandResetPath;

            // Each select button's CustomUid is set to its own field name. The handlers in this
            // class read Button.Name and never read CustomUid.
            ButtonSelectFilePathProcessProject.CustomUid = "ButtonSelectFilePathProcessProject";
            ButtonSelectFilePathProcessRental.CustomUid = "ButtonSelectFilePathProcessRental";
            ButtonSelectFilePathProcessManufacturing.CustomUid = "ButtonSelectFilePathProcessManufacturing";
            ButtonSelectFilePathProcessInstallation.CustomUid = "ButtonSelectFilePathProcessInstallation";
            ButtonSelectFilePathProcessSelling.CustomUid = "ButtonSelectFilePathProcessSelling";
            ButtonSelectFilePathProcessPurchase.CustomUid = "ButtonSelectFilePathProcessPurchase";
            ButtonSelectFilePathProcessCharter.CustomUid = "ButtonSelectFilePathProcessCharter";
            ButtonSelectFilePathProcessService.CustomUid = "ButtonSelectFilePathProcessService";
            ButtonSelectFilePathProcessCancelledInvoice.CustomUid = "ButtonSelectFilePathProcessCancelledInvoice";
            ButtonSelectFilePathCustomer.CustomUid = "ButtonSelectFilePathCustomer";
            ButtonSelectFilePathSupplier.CustomUid = "ButtonSelectFilePathSupplier";
            ButtonSelectFilePathCrew.CustomUid = "ButtonSelectFilePathCrew";
            ButtonSelectFilePathUser.CustomUid = "ButtonSelectFilePathUser";
            ButtonSelectFilePathArticleRental.CustomUid = "ButtonSelectFilePathArticleRental";
            ButtonSelectFilePathArticleSelling.CustomUid = "ButtonSelectFilePathArticleSelling";
            ButtonSelectFilePathArticleCrew.CustomUid = "ButtonSelectFilePathArticleCrew";
            ButtonSelectFilePathArticleTransport.CustomUid = "ButtonSelectFilePathArticleTransport";
            ButtonSelectFilePathArticleConsumable.CustomUid = "ButtonSelectFilePathArticleConsumable";
            ButtonSelectFilePathArticleInventory.CustomUid = "ButtonSelectFilePathArticleInventory";
            ButtonSelectFilePathArticleStockless.CustomUid = "ButtonSelectFilePathArticleStockless";
            ButtonSelectFilePathArticleService.CustomUid = "ButtonSelectFilePathArticleService";
            ButtonSelectFilePathTransport.CustomUid = "ButtonSelectFilePathTransport";

            // Each reset button gets the CustomUid of its paired select button, so both buttons in
            // a pair carry the same value. For example, ButtonResetFilePathCrew and
            // ButtonSelectFilePathCrew both get "ButtonSelectFilePathCrew".
            ButtonResetFilePathProcessProject.CustomUid = "ButtonSelectFilePathProcessProject";
            ButtonResetFilePathProcessRental.CustomUid = "ButtonSelectFilePathProcessRental";
            ButtonResetFilePathProcessManufacturing.CustomUid = "ButtonSelectFilePathProcessManufacturing";
            ButtonResetFilePathProcessInstallation.CustomUid = "ButtonSelectFilePathProcessInstallation";
            ButtonResetFilePathProcessSelling.CustomUid = "ButtonSelectFilePathProcessSelling";
            ButtonResetFilePathProcessPurchase.CustomUid = "ButtonSelectFilePathProcessPurchase";
            ButtonResetFilePathProcessCharter.CustomUid = "ButtonSelectFilePathProcessCharter";
            ButtonResetFilePathProcessService.CustomUid = "ButtonSelectFilePathProcessService";
            ButtonResetFilePathProcessCancelledInvoice.CustomUid = "ButtonSelectFilePathProcessCancelledInvoice";
            ButtonResetFilePathCustomer.CustomUid = "ButtonSelectFilePathCustomer";
            ButtonResetFilePathSupplier.CustomUid = "ButtonSelectFilePathSupplier";
            ButtonResetFilePathCrew.CustomUid = "ButtonSelectFilePathCrew";
            ButtonResetFilePathUser.CustomUid = "ButtonSelectFilePathUser";
            ButtonResetFilePathArticleRental.CustomUid = "ButtonSelectFilePathArticleRental";
            ButtonResetFilePathArticleSelling.CustomUid = "ButtonSelectFilePathArticleSelling";
            ButtonResetFilePathArticleCrew.CustomUid = "ButtonSelectFilePathArticleCrew";
            ButtonResetFilePathArticleTransport.CustomUid = "ButtonSelectFilePathArticleTransport";
            ButtonResetFilePathArticleConsumable.CustomUid = "ButtonSelectFilePathArticleConsumable";
            ButtonResetFilePathArticleInventory.CustomUid = "ButtonSelectFilePathArticleInventory";
            ButtonResetFilePathArticleStockless.CustomUid = "ButtonSelectFilePathArticleStockless";
            ButtonResetFilePathArticleService.CustomUid = "ButtonSelectFilePathArticleService";
            ButtonResetFilePathTransport.CustomUid = "ButtonSelectFilePathTransport";

            CommandBinding commandBindingShowHelpPlaceholder = new CommandBinding(CommandShowHelpPlaceholder, CommandShowHelpPlaceholder_Executed);
            this.CommandBindings.Add(commandBindingShowHelpPlaceholder);
            // The help button has its own command and binding, separate from the two shared path
            // commands.
            ButtonHelpPlaceholder.Command = CommandShowHelpPlaceholder;
        }

        /// <summary>
        /// Declared with RoutedEventArgs, which the ExecutedRoutedEventHandler delegate accepts
        /// through parameter contravariance. OriginalSource is the only link back to the clicked
        /// button.
        /// </summary>
        private void CommandSelectPath_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                // Any source that is not a WPF Button or a subclass of it is ignored without a
                // message.
                if (e != null && e.OriginalSource != null
                    && e.OriginalSource is System.Windows.Controls.Button)
                {
                    // Seeds the dialog with the current text of the matching box. A name with no
                    // case in GetPath yields an empty string as the start folder.
                    string path = GetPath(((System.Windows.Controls.Button) e.OriginalSource).Name);

                    // A Windows Forms folder picker, created anew for each click and shown modally
                    // without an owner window.
                    System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
                    dialog.SelectedPath = path;

                    // Only OK writes back; Cancel leaves the box as it was. For example, if
                    // TextBoxCrew holds C:\Data and the user picks C:\Data\Crew and clicks OK,
                    // SetPath puts C:\Data\Crew into TextBoxCrew.
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        SetPath(((System.Windows.Controls.Button) e.OriginalSource).Name, dialog.SelectedPath);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookup or the dialog is passed to the Log extension and
                // is not rethrown, so the command never propagates a failure to WPF.
                ex.Log();
            }
        }

        /// <summary>
        /// Maps a select-button name to its path box by exact, case-sensitive comparison. It covers
        /// the process, party, article and transport boxes but none of the relative-path boxes.
        /// Every name is distinct, so the order of the chain does not affect the result.
        /// </summary>
        private string GetPath(string buttonName)
        {
            // Any name that matches no case, null included, falls through and returns this empty
            // string.
            string path = string.Empty;

            if (buttonName == "ButtonSelectFilePathProcessProject")
            {
                // Returns the text as typed; no trimming or path checks happen here.
                path = TextBoxProcessProject.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessRental")
            {
                path = TextBoxProcessRental.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessManufacturing")
            {
                path = TextBoxProcessManufacturing.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessInstallation")
            {
                path = TextBoxProcessInstallation.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessSelling")
            {
                path = TextBoxProcessSelling.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessPurchase")
            {
                path = TextBoxProcessPurchase.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessCharter")
            {
                path = TextBoxProcessCharter.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessService")
            {
                path = TextBoxProcessService.Text;
            }
            else if (buttonName == "ButtonSelectFilePathProcessCancelledInvoice")
            {
                path = TextBoxProcessCancelledInvoice.Text;
            }
            else if (buttonName == "ButtonSelectFilePathCustomer")
            {
                path = TextBoxCustomer.Text;
            }
            else if (buttonName == "ButtonSelectFilePathSupplier")
            {
                path = TextBoxSupplier.Text;
            }
            else if (buttonName == "ButtonSelectFilePathCrew")
            {
                path = TextBoxCrew.Text;
            }
            else if (buttonName == "ButtonSelectFilePathUser")
            {
                path = TextBoxUser.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleRental")
            {
                path = TextBoxArticleRental.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleSelling")
            {
                path = TextBoxArticleSelling.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleCrew")
            {
                path = TextBoxArticleCrew.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleTransport")
            {
                path = TextBoxArticleTransport.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleConsumable")
            {
                path = TextBoxArticleConsumable.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleInventory")
            {
                path = TextBoxArticleInventory.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleStockless")
            {
                path = TextBoxArticleStockless.Text;
            }
            else if (buttonName == "ButtonSelectFilePathArticleService")
            {
                path = TextBoxArticleService.Text;
            }
            else if (buttonName == "ButtonSelectFilePathTransport")
            {
                path = TextBoxTransport.Text;
            }

            return path;
        }

        /// <summary>
        /// Mirror of GetPath, with the same names and the same boxes. A case added to one must be
        /// added to the other, or the picked folder is not written back. An unmatched name changes
        /// nothing, and path is assigned exactly as given, null included.
        /// </summary>
        private void SetPath(string buttonName, string path)
        {
            if (buttonName == "ButtonSelectFilePathProcessProject")
            {
                TextBoxProcessProject.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessRental")
            {
                TextBoxProcessRental.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessManufacturing")
            {
                TextBoxProcessManufacturing.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessInstallation")
            {
                TextBoxProcessInstallation.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessSelling")
            {
                TextBoxProcessSelling.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessPurchase")
            {
                TextBoxProcessPurchase.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessCharter")
            {
                TextBoxProcessCharter.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessService")
            {
                TextBoxProcessService.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathProcessCancelledInvoice")
            {
                TextBoxProcessCancelledInvoice.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathCustomer")
            {
                TextBoxCustomer.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathSupplier")
            {
                TextBoxSupplier.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathCrew")
            {
                TextBoxCrew.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathUser")
            {
                TextBoxUser.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleRental")
            {
                TextBoxArticleRental.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleSelling")
            {
                TextBoxArticleSelling.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleCrew")
            {
                TextBoxArticleCrew.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleTransport")
            {
                TextBoxArticleTransport.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleConsumable")
            {
                TextBoxArticleConsumable.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleInventory")
            {
                TextBoxArticleInventory.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleStockless")
            {
                TextBoxArticleStockless.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathArticleService")
            {
                TextBoxArticleService.Text = path;
            }
            else if (buttonName == "ButtonSelectFilePathTransport")
            {
                TextBoxTransport.Text = path;
            }
        }

        /// <summary>
        /// Writes null into whichever box SetPath maps from the clicked button's Name. As with
        /// selecting, a Name with no case in SetPath leaves every box untouched.
        /// </summary>
        private void CommandResetPath_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                if (e != null && e.OriginalSource != null
                    && e.OriginalSource is System.Windows.Controls.Button)
                {
                    // Unlike selecting, no dialog and no confirmation step come before the value
                    // is replaced.
                    SetPath(((System.Windows.Controls.Button) e.OriginalSource).Name, null);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Creates a new help dialog on every invocation and opens it with Show, which returns at
        /// once. The settings form stays usable, and repeated clicks can open several dialogs side
        /// by side.
        /// </summary>
        private void CommandShowHelpPlaceholder_Executed(Object sender, RoutedEventArgs e)
        {
            try
            {
                // Owner is _owner, which is still null if Initialize has not run.
                var dialog = new DirectoryPathPlaceholderInfoHandler()
                {
                    Owner = _owner
                };
                dialog.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gets the translator for the stored data collection and applies translation keys to
        /// labels, tool tips and the placeholder text block. It depends on _dataCollection, so it
        /// runs from Initialize after that field is set.
        /// </summary>
        private void TranslateControls()
        {
            // Instance is handed the data collection on each call. This method holds the result
            // only in a local variable.
            IxriNo.Visuals.Controller.ControlTranslator controlTranslator = Controller.ControlTranslator.Instance(_dataCollection);

            // Tab EnableAutomaticDirectoryCreation
            controlTranslator.TranslateLabel(
                LabelEnableAutomaticDirectoryCreation,
                "FormEnableAutomaticDirectoryCreation"
            );
            // Tool tips receive the string returned by TranslateCode directly, while labels are
            // passed to TranslateLabel to be updated in place.
            this.ImageInfoNoticeEnableAutomaticDirectoryCreation.ToolTip = controlTranslator.TranslateCode("ToolTipEnableAutomaticDirectoryCreation");

            // Tab EnableRelativeToProcessProjectPath
            controlTranslator.TranslateLabel(
                LabelProcessProject,
                "FormProcessProject"
            );
            controlTranslator.TranslateLabel(
                LabelEnableRelativeToProcessProjectPaths,
                "FormEnableRelativeToProcessProjectPaths"
            );
            this.ImageInfoNoticeEnableRelativeToProcessProjectPaths.ToolTip = controlTranslator.TranslateCode("ToolTipImageInfoNoticeEnableRelativeToProcessProjectPaths");
            controlTranslator.TranslateLabel(
                LabelProcessRental,
                "FormProcessRental"
            );
            controlTranslator.TranslateLabel(
                LabelProcessManufacturing,
                "FormProcessManufacturing"
            );
            controlTranslator.TranslateLabel(
                LabelProcessInstallation,
                "FormProcessInstallation"
            );
            controlTranslator.TranslateLabel(
                LabelProcessSelling,
                "FormProcessSelling"
            );
            controlTranslator.TranslateLabel(
                LabelProcessPurchase,
                "FormProcessPurchase"
            );
            controlTranslator.TranslateLabel(
                LabelProcessCharter,
                "FormProcessCharter"
            );
            controlTranslator.TranslateLabel(
                LabelProcessService,
                "FormProcessService"
            );
            controlTranslator.TranslateLabel(
                LabelProcessCancelledInvoice,
                "FormProcessCancelledInvoice"
            );
            // All of these relative-path boxes use the same tool-tip key, so they show identical
            // text.
            this.TextBoxRelativeProcessRental.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");
            this.TextBoxRelativeProcessManufacturing.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");
            this.TextBoxRelativeProcessInstallation.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");
            this.TextBoxRelativeProcessSelling.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");
            this.TextBoxRelativeProcessPurchase.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");
            this.TextBoxRelativeProcessCharter.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");
            this.TextBoxRelativeProcessService.ToolTip = controlTranslator.TranslateCode("ToolTipRelativePathToProcessProject");

            // Tab NetworkPaths
            controlTranslator.TranslateLabel(
                LabelCustomer,
                "FormCustomer"
            );
            controlTranslator.TranslateLabel(
                LabelSupplier,
                "FormSupplier"
            );
            controlTranslator.TranslateLabel(
                LabelCrew,
                "FormCrew"
            );
            controlTranslator.TranslateLabel(
                LabelUser,
                "FormUser"
            );
            controlTranslator.TranslateLabel(
                LabelArticleRental,
                "FormArticleRental"
            );
            controlTranslator.TranslateLabel(
                LabelArticleSelling,
                "FormArticleSelling"
            );
            controlTranslator.TranslateLabel(
                LabelArticleCrew,
                "FormArticleCrew"
            );
            controlTranslator.TranslateLabel(
                LabelArticleTransport,
                "FormArticleTransport"
            );
            controlTranslator.TranslateLabel(
                LabelArticleConsumable,
                "FormArticleConsumable"
            );
            controlTranslator.TranslateLabel(
                LabelArticleInventory,
                "FormArticleInventory"
            );
            controlTranslator.TranslateLabel(
                LabelArticleStockless,
                "FormArticleStockless"
            );
            controlTranslator.TranslateLabel(
                LabelArticleService,
                "FormArticleService"
            );
            controlTranslator.TranslateLabel(
                LabelTransport,
                "FormTransport"
            );
            // The placeholder text block uses TranslateTextBlock, not TranslateLabel, because it
            // is a different control type.
            controlTranslator.TranslateTextBlock(TextBlockNetworkPathPlaceholders, "FormPlaceholder");
        }

        // public Methods
        public void AugmentForm(INetworkPathSettings settings)
        {
            // Tab EnableAutomaticDirectoryCreation
            CheckBoxEnableAutomaticDirectoryCreation.IsChecked = settings.EnableAutomaticDirectoryCreation;

            // Tab DefaultNetworkPathProcessProject
            TextBoxProcessProject.Text = settings.DefaultNetworkPathProcessProject;

            // Tab EnableRelativeToProcessProjectPath
            CheckBoxEnableRelativeToProcessProjectPaths.IsChecked = settings.EnableRelativeToProcessProjectPath;
            // AugmentForm copies each stored value into its control, the reverse of Save. Values
            // are shown as stored, with no trimming. Setting the relative-path check box just
            // above can raise its Checked or Unchecked event; if those are wired to the handlers
            // at the end of the class, the relative boxes are shown or hidden to match.
            TextBoxProcessRental.Text = settings.DefaultNetworkPathProcessRental;
            TextBoxProcessInstallation.Text = settings.DefaultNetworkPathProcessInstallation;
            TextBoxProcessManufacturing.Text = settings.DefaultNetworkPathProcessManufacturing;
            TextBoxProcessSelling.Text = settings.DefaultNetworkPathProcessSelling;
            TextBoxProcessPurchase.Text = settings.DefaultNetworkPathProcessPurchase;
            TextBoxProcessCharter.Text = settings.DefaultNetworkPathProcessCharter;
            TextBoxProcessService.Text = settings.DefaultNetworkPathProcessService;
            TextBoxProcessCancelledInvoice.Text = settings.DefaultNetworkPathProcessCancelledInvoice;
            // Relative boxes are filled whatever the switch state, so their stored values survive
            // switching it off and on again.
            TextBoxRelativeProcessRental.Text = settings.DefaultNetworkRelativePathProcessRental;
            TextBoxRelativeProcessManufacturing.Text = settings.DefaultNetworkRelativePathProcessManufacturing;
            TextBoxRelativeProcessInstallation.Text = settings.DefaultNetworkRelativePathProcessInstallation;
            TextBoxRelativeProcessSelling.Text = settings.DefaultNetworkRelativePathProcessSelling;
            TextBoxRelativeProcessPurchase.Text = settings.DefaultNetworkRelativePathProcessPurchase;
            TextBoxRelativeProcessCharter.Text = settings.DefaultNetworkRelativePathProcessCharter;
            TextBoxRelativeProcessService.Text = settings.DefaultNetworkRelativePathProcessService;
            TextBoxRelativeProcessCancelledInvoice.Text = settings.DefaultNetworkRelativePathProcessCancelledInvoice;

            // Tab NetworkPaths
            TextBoxCustomer.Text = settings.DefaultNetworkPathCustomer;
            TextBoxSupplier.Text = settings.DefaultNetworkPathSupplier;
            TextBoxCrew.Text = settings.DefaultNetworkPathCrew;
            TextBoxUser.Text = settings.DefaultNetworkPathUser;
            TextBoxArticleRental.Text = settings.DefaultNetworkPathArticleRental;
            TextBoxArticleSelling.Text = settings.DefaultNetworkPathArticleSelling;
            TextBoxArticleCrew.Text = settings.DefaultNetworkPathArticleCrew;
            TextBoxArticleTransport.Text = settings.DefaultNetworkPathArticleTransport;
            TextBoxArticleConsumable.Text = settings.DefaultNetworkPathArticleConsumable;
            TextBoxArticleInventory.Text = settings.DefaultNetworkPathArticleInventory;
            TextBoxArticleStockless.Text = settings.DefaultNetworkPathArticleStockless;
            TextBoxArticleService.Text = settings.DefaultNetworkPathArticleService;
            TextBoxTransport.Text = settings.DefaultNetworkPathTransport;
        }

        /// <summary>
        /// Adds to the caller's message rather than replacing it. The builder starts from
        /// errorMessage (a null start behaves as empty), and the combined text is written back even
        /// when nothing was added.
        /// </summary>
        public bool Validate(ref string errorMessage)
        {
            // Only one rule is checked. With relative paths on and TextBoxProcessProject empty,
            // the result is false and one translated line ending in a newline is appended. With
            // the switch off, the result is true and the message is unchanged.
            var isValid = true;
            var stringBuilderErrorMessage = new StringBuilder(errorMessage);

            // IsChecked is a nullable bool, and .Value throws if the check box is ever in the
            // indeterminate state.
            if (CheckBoxEnableRelativeToProcessProjectPaths.IsChecked.Value)
            {
                // Validate ProcessProject
                if (string.IsNullOrEmpty(TextBoxProcessProject.Text))
                {
                    // Whitespace-only text counts as present, because only null or empty text is
                    // rejected.
                    isValid = false;
                    // Reads the translation through _dataCollection, which is null until
                    // Initialize has run.
                    stringBuilderErrorMessage.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidProcessProjectPath"));
                }
            }
            // The ref parameter is assigned on every path, so the caller always gets back the
            // original text plus any new line.
            errorMessage = stringBuilderErrorMessage.ToString();
            return isValid;
        }

        public void Save(INetworkPathSettings settings)
        {
            // Tab EnableAutomaticDirectoryCreation
            settings.EnableAutomaticDirectoryCreation = CheckBoxEnableAutomaticDirectoryCreation.IsChecked.Value;

            // Tab DefaultNetworkPathProcessProject
            settings.DefaultNetworkPathProcessProject = TextBoxProcessProject.Text;

            // Tab EnableRelativeToProcessProjectPath
            settings.EnableRelativeToProcessProjectPath = CheckBoxEnableRelativeToProcessProjectPaths.IsChecked.Value;
            // Absolute process paths are stored exactly as typed, including any trailing
            // separator.
            settings.DefaultNetworkPathProcessRental = TextBoxProcessRental.Text;
            settings.DefaultNetworkPathProcessManufacturing = TextBoxProcessManufacturing.Text;
            settings.DefaultNetworkPathProcessInstallation = TextBoxProcessInstallation.Text;
            settings.DefaultNetworkPathProcessSelling = TextBoxProcessSelling.Text;
            settings.DefaultNetworkPathProcessPurchase = TextBoxProcessPurchase.Text;
            settings.DefaultNetworkPathProcessCharter = TextBoxProcessCharter.Text;
            settings.DefaultNetworkPathProcessService = TextBoxProcessService.Text;
            settings.DefaultNetworkPathProcessCancelledInvoice = TextBoxProcessCancelledInvoice.Text;
            // Relative paths lose every leading and trailing slash or backslash, while inner
            // separators stay. For example, "\Rental\Offers/" is stored as "Rental\Offers", and a
            // value made only of separators becomes empty.
            settings.DefaultNetworkRelativePathProcessRental = TextBoxRelativeProcessRental.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessManufacturing = TextBoxRelativeProcessManufacturing.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessInstallation = TextBoxRelativeProcessInstallation.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessSelling = TextBoxRelativeProcessSelling.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessPurchase = TextBoxRelativeProcessPurchase.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessCharter = TextBoxRelativeProcessCharter.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessService = TextBoxRelativeProcessService.Text.Trim(new char[] { '/', '\\' });
            settings.DefaultNetworkRelativePathProcessCancelledInvoice = TextBoxRelativeProcessCancelledInvoice.Text.Trim(new char[] { '/', '\\' });

            // Tab NetworkPaths
            settings.DefaultNetworkPathCustomer = TextBoxCustomer.Text;
            settings.DefaultNetworkPathSupplier = TextBoxSupplier.Text;
            settings.DefaultNetworkPathCrew = TextBoxCrew.Text;
            settings.DefaultNetworkPathUser = TextBoxUser.Text;
            settings.DefaultNetworkPathArticleRental = TextBoxArticleRental.Text;
            settings.DefaultNetworkPathArticleSelling = TextBoxArticleSelling.Text;
            settings.DefaultNetworkPathArticleCrew = TextBoxArticleCrew.Text;
            settings.DefaultNetworkPathArticleTransport = TextBoxArticleTransport.Text;
            settings.DefaultNetworkPathArticleConsumable = TextBoxArticleConsumable.Text;
            settings.DefaultNetworkPathArticleInventory = TextBoxArticleInventory.Text;
            settings.DefaultNetworkPathArticleStockless = TextBoxArticleStockless.Text;
            settings.DefaultNetworkPathArticleService = TextBoxArticleService.Text;
            settings.DefaultNetworkPathTransport = TextBoxTransport.Text;
        }

        // UserControl Event Handlers
        private void CheckBoxEnableRelativeToProcessProjectPaths_Checked(object sender, RoutedEventArgs e)
        {
            // Makes all eight relative-path boxes visible when the relative switch is turned on.
            try
            {
                TextBoxRelativeProcessRental.Visibility = Visibility.Visible;
                TextBoxRelativeProcessManufacturing.Visibility = Visibility.Visible;
                TextBoxRelativeProcessInstallation.Visibility = Visibility.Visible;
                TextBoxRelativeProcessSelling.Visibility = Visibility.Visible;
                TextBoxRelativeProcessPurchase.Visibility = Visibility.Visible;
                TextBoxRelativeProcessCharter.Visibility = Visibility.Visible;
                TextBoxRelativeProcessService.Visibility = Visibility.Visible;
                TextBoxRelativeProcessCancelledInvoice.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed here, as in the command handlers.
                ex.Log();
            }
        }

        private void CheckBoxEnableRelativeToProcessProjectPaths_Unchecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Hidden, not Collapsed: the boxes keep their layout space, so surrounding
                // controls do not move. Their text is kept, and Save still writes it.
                TextBoxRelativeProcessRental.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessManufacturing.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessInstallation.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessSelling.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessPurchase.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessCharter.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessService.Visibility = Visibility.Hidden;
                TextBoxRelativeProcessCancelledInvoice.Visibility = Visibility.Hidden;
            }
            catch (Exception ex)
            {
                // Logged and swallowed; a failure partway can leave some boxes hidden and others
                // visible.
                ex.Log();
            }
        }
    }
}
