/*
 * Builds the settings window and fills every settings page from the given DataCollection. Both
 * constructors call Initialize, which reloads the stored settings, hides every page grid,
 * translates the controls and binds the commands, then initializes and renders each page in a
 * fixed order. The first constructor opens on the general settings page and wires the search box.
 * When the current user lacks the READ right, it hides the navigation buttons and runs the
 * telephony page handler. The second constructor picks a UI language by ISO code, opens on the
 * welcome page, hides the save area and sets _disableChangeContent.
 */
#region Using-Directives

using IxriNo;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Ribbon.Resources;
using Microsoft.Extensions.DependencyInjection;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

#endregion

namespace CyraRex.Handler
{
    public partial class SettingsHandler : Window
    {
        #region Properties

        /// <summary>
        /// Read-only view of _tapiEnabledStatusChanged; there is no setter, so only code inside
        /// this class can change the value.
        /// </summary>
        public bool TapiEnabledStatusChanged
        {
            get { return _tapiEnabledStatusChanged; }
        }

        //WelcomeSettingsCommands
        public RoutedCommand CommandChangeContentWelcome = new RoutedCommand();

        //LocalizationSettingsCommands
        public RoutedCommand CommandChangeContentLocalization = new RoutedCommand();

        //CompanySettingsCommands
        public RoutedCommand CommandChangeContentCompany = new RoutedCommand();

        //ClientSettingsCommands
        public RoutedCommand CommandChangeContentClients = new RoutedCommand();

        //BankAccountsSettingsCommands
        public RoutedCommand CommandChangeContentBankAccounts = new RoutedCommand();

        //GenericNumbersSettingsCommands
        public RoutedCommand CommandChangeContentGenericNumbers = new RoutedCommand();

        //ExportValidationSettingsCommands
        public RoutedCommand CommandChangeContentExportValidation = new RoutedCommand();

        //RequiredFieldsSettingsCommands
        public RoutedCommand CommandChangeContentRequiredFields = new RoutedCommand();

        //RemindersSettingsCommands
        public RoutedCommand CommandChangeContentReminders = new RoutedCommand();

        //FileExportSettingsCommands
        public RoutedCommand CommandChangeContentExportSettings = new RoutedCommand();
        /// <summary>
        /// Grouped with the file export command but switches to its own network path page.
        /// </summary>
        public RoutedCommand CommandChangeContentNetworkPathSettings = new RoutedCommand();

        //TimeRequestsSettingsCommands
        public RoutedCommand CommandChangeContentTimeRequests = new RoutedCommand();

        //SharepointSettingsCommands
        public RoutedCommand CommandChangeContentSharepoint = new RoutedCommand();

        //TemplateSettingsCommands
        public RoutedCommand CommandChangeContentTemplate = new RoutedCommand();
        /// <summary>
        /// The template page has one page-switch command plus these six item actions, each a
        /// separate RoutedCommand instance.
        /// </summary>
        public RoutedCommand CommandTemplateUnArchive = new RoutedCommand();
        public RoutedCommand CommandTemplateArchive = new RoutedCommand();
        public RoutedCommand CommandTemplateEdit = new RoutedCommand();
        public RoutedCommand CommandTemplateNew = new RoutedCommand();
        public RoutedCommand CommandTemplateDelete = new RoutedCommand();
        public RoutedCommand CommandTemplateCopy = new RoutedCommand();

        //TelephonySettingsCommands
        public RoutedCommand CommandChangeContentTelephony = new RoutedCommand();

        //STMSettingsCommands
        public RoutedCommand CommandChangeContentSTM = new RoutedCommand();

        //CashRegisterSettingsCommands
        public RoutedCommand CommandChangeContentCashRegister = new RoutedCommand();

        //ProcessScreensCommands
        public RoutedCommand CommandChangeContentProcessScreens = new RoutedCommand();

        //OfficeScreensCommands
        public RoutedCommand CommandChangeContentOfficeScreens = new RoutedCommand();

        //ToolScreensCommands
        public RoutedCommand CommandChangeContentScreenAutomation = new RoutedCommand();

        //InterfacesSettingsCommands
        public RoutedCommand CommandChangeContentInterfaces = new RoutedCommand();

        /// <summary>
        /// Save and cancel apply to the window as a whole rather than to one page.
        /// </summary>
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandDefaultExportValidationProperties = new RoutedCommand();

        /// <summary>
        /// Created by a field initializer, so it already exists before Initialize runs in either
        /// constructor.
        /// </summary>
        private SettingsStorableSyncHelper _settingsStorableSyncHelper = new SettingsStorableSyncHelper();

        public RoutedCommand CommandClearLock = new RoutedCommand();

        #endregion

        #region Constructors

        /// <summary>
        /// Standard entry point; the page shown and the visible buttons depend on the current
        /// user's rights.
        /// </summary>
        public SettingsHandler(DataCollection dataCollection)
        {
            Initialize(dataCollection);

            // Subscribed after Initialize, because the search text box only exists once
            // InitializeComponent has run inside it.
            TextBoxSearchUserControl.TextBoxSearch.TextChanged += TextBoxSearchUserControl_TextChanged;

            ButtonWelcome.Visibility = Visibility.Collapsed;
            GridPrevNext.Visibility = Visibility.Collapsed;

            // Runs after every page has been rendered, so the general page opens with its data
            // already filled in.
            SetContent(BUTTON_GENERAL_SETTINGS);

            // Checks the READ right on UserRightContainer.Self against the user's combined rights
            // bit mask; only a denied check changes the window.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                   _dataCollection.CurrentUser.CombinedRightsBitMask,
                   UserRightContainer.Self,
                   "READ"))
            {
                CollapseSettings();
            }
        }

        private void CollapseSettings()
        {
            ButtonWelcome.Visibility = Visibility.Collapsed;
            ButtonGeneralSettings.Visibility = Visibility.Collapsed;
            ButtonClients.Visibility = Visibility.Collapsed;
            ButtonBankAccounts.Visibility = Visibility.Collapsed;
            ButtonGenericNumbers.Visibility = Visibility.Collapsed;
            ButtonWorkflow.Visibility = Visibility.Collapsed;
            ButtonRequiredFields.Visibility = Visibility.Collapsed;
            ButtonReminders.Visibility = Visibility.Collapsed;
            ButtonExportSettings.Visibility = Visibility.Collapsed;
            ButtonNetworkPathSettings.Visibility = Visibility.Collapsed;
            ButtonSharepoint.Visibility = Visibility.Collapsed;
            ButtonTimeRequests.Visibility = Visibility.Collapsed;
            ButtonTemplates.Visibility = Visibility.Collapsed;
            ButtonSTM.Visibility = Visibility.Collapsed;
            ButtonCashRegister.Visibility = Visibility.Collapsed;
            ButtonInterfaces.Visibility = Visibility.Collapsed;
            // Passes null for both sender and arguments, so that handler must tolerate nulls when
            // called this way.
            CommandChangeContentTelephonyExecuted(null, null);
        }

        /// <summary>
        /// Language-selection variant: it opens on the welcome page and turns off page switching.
        /// </summary>
        public SettingsHandler(DataCollection dataCollection, string language)
        {
            Initialize(dataCollection);

            // Linear search over the combo box items; each item is cast to TranslationCollection,
            // so an item of another type would throw InvalidCastException. With no match nothing
            // is selected and the configured language stays as it was.
            for (int i = 0; i < ComboBoxLanguage.Items.Count; i++)
            {
                if (((TranslationCollection)ComboBoxLanguage.Items[i]).IsoCode == language)
                {
                    ComboBoxLanguage.SelectedItem = ComboBoxLanguage.Items[i];
                    // Cleared after SelectedItem is assigned, so the flag ends false whatever that
                    // assignment triggered.
                    _localizationRestartRequired = false;
                    // Stores the DisplayName, not the ISO code. For example, language "de" matches
                    // the item whose IsoCode is "de", and that item's DisplayName is written to
                    // the configuration.
                    dataCollection.Configuration.Language = ((TranslationCollection)ComboBoxLanguage.Items[i]).DisplayName;
                    TranslateControls();
                    break;
                }
            }

            SetContent(BUTTON_WELCOME);
            // The save area stays hidden in this mode.
            GridSave.Visibility = Visibility.Collapsed;
            // Set last, after SetContent has already shown the welcome page.
            _disableChangeContent = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Shared setup for both constructors; every step after InitializeComponent depends on the
        /// named controls it creates.
        /// </summary>
        private void Initialize(DataCollection dataCollection)
        {
            InitializeComponent();
            // The splash screen is shown here with a translated load message but is not closed in
            // this method.
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.NETWORK);
            SplashScreenFactory.SetCurrentStateInfo(dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
            _dataCollection = dataCollection;            
            // Settings are reloaded from storage each time the window opens, before any page reads
            // IxriNoSettings.
            _dataCollection.IxriNoSettings.Load();
            TranslationController.ResetDefaultUILanguage();
            // Tracked as the current grid even though it is collapsed just below; the
            // constructors' SetContent call decides which page actually shows.
            _currentShownGrid = GridWelcome;

            // Reads the keyboard state only at construction time; _proMode is set only if a Ctrl
            // key is held at that moment.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                _proMode = true;

            // Every page grid starts hidden so that only the page later chosen by SetContent is
            // visible.
            GridWelcome.Visibility = Visibility.Collapsed;
            GridLocalization.Visibility = Visibility.Collapsed;
            GridClients.Visibility = Visibility.Collapsed;
            GridBankAccounts.Visibility = Visibility.Collapsed;
            GridGenericNumbers.Visibility = Visibility.Collapsed;
            GridWorkflow.Visibility = Visibility.Collapsed;
            GridRequiredFields.Visibility = Visibility.Collapsed;
            GridReminders.Visibility = Visibility.Collapsed;
            GridExportSettings.Visibility = Visibility.Collapsed;
            GridNetworkPathSettings.Visibility = Visibility.Collapsed;            
            GridTimeRequests.Visibility = Visibility.Collapsed;
            GridSharepoint.Visibility = Visibility.Collapsed;
            GridTemplates.Visibility = Visibility.Collapsed;
            GridTelephony.Visibility = Visibility.Collapsed;
            GridSTM.Visibility = Visibility.Collapsed;
            GridCashRegister.Visibility = Visibility.Collapsed;
            GridProcessScreens.Visibility = Visibility.Collapsed;
            GridOfficeScreens.Visibility = Visibility.Collapsed;
            GridScreenAutomation.Visibility = Visibility.Collapsed;
            GridInterfaces.Visibility = Visibility.Collapsed;

            // Translation and command bindings come before the page initializers.
            TranslateControls();
            HandleCommandBindings();
            InitializeWindowLock();

            InitializeLocalizationSettings();
            InitializeClientSettings();
            InitializeBankAccountSettings();
            // Only generic numbers without a client are passed, as a list snapshot taken at this
            // point.
            InitializeGenericNumberSettings(_dataCollection.GenericNumbers.Where(c => c.Client == null).ToList());
            InitializeExportValidationSettings();
            InitializeWorkflowSettings();
            InitializeRemindersSettings();
            // These user controls receive the window and the data collection and handle their own
            // setup.
            FileExportSettingsUserControl.Initialize(this, _dataCollection);
            ProcessTermsExportSettingsUserControl.Initialize(this, _dataCollection);
            NetworkPathSettingsUserControl.Initialize(this, _dataCollection);
            TimeRequestsSettingsUserControl.Initialize(this, _dataCollection);
            WebServiceSettingsUserControl.Initialize(this, _dataCollection);
            InitializeSharepointSettings();
            InitializeTemplates();
            InitializeTelephonySettings();
            InitializeSTMSettings();
            InitializeProcessScreensSettings();
            InitializeOfficeScreensSettings();
            InitializeInterfacesSettings();
            RequiredObjectPropertiesUserControl.Initialize(_dataCollection);

            // Rendering follows all initialization, so the forms are filled after their controls
            // have been prepared. The localization form gets both the configuration and the
            // settings.
            RenderFormLocalization(_dataCollection.Configuration, _dataCollection.IxriNoSettings);
            RenderFormBankAccounts(_dataCollection.BankAccounts.ToList());
            RenderFormGenericNumbers(_dataCollection.IxriNoSettings);
            RenderFormExportValidation(_dataCollection.IxriNoSettings);
            RenderFormCostCenterStandards(_dataCollection.IxriNoSettings);
            RenderFormAccountStandards(_dataCollection.IxriNoSettings);
            
            // These user controls get the loaded settings through AugmentForm rather than a
            // RenderForm method on the window.
            NetworkPathSettingsUserControl.AugmentForm(_dataCollection.IxriNoSettings);
            TimeRequestsSettingsUserControl.AugmentForm(_dataCollection.IxriNoSettings);
            WebServiceSettingsUserControl.AugmentForm(_dataCollection.IxriNoSettings);
            RenderFormTemplateSettings(_dataCollection.IxriNoSettings);

            RenderFormSTMSettings(_dataCollection.IxriNoSettings, _dataCollection.Configuration);
            RenderFormCashRegisterSettings(_dataCollection.IxriNoSettings, _dataCollection.Configuration);
            RenderFormProcessScreensSettings(_dataCollection.Configuration);
            RenderFormOfficeScreensSettings(_dataCollection.Configuration);
            RenderFormScreenAutomationSettings(_dataCollection.Configuration);

            // Set last, so it stays false during every initialize and render call above.
            _isInitialized = true;
        }

        #endregion
    }
}
