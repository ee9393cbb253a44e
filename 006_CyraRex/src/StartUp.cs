/*
 * Takes the program from launch to its main window, one step after another, with any failing step
 * ending the start through Shutdown. After the login a single DataCollection is built, and from
 * then on every step uses it: the key check, the database version check, the data processors, the
 * window manager and the reminders. The same ThreadUtilities instance goes to every component that
 * is started after it. Shutdown closes the login session only when it is given that
 * DataCollection.
 */
using CyraRex.Controller;
using CyraRex.Handler;
using CyraRex.Initialize;
using CyraRex.Initialize.Controller;
using CyraRex.Login;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Initialize;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;

namespace CyraRex
{
    /// <summary>
    /// Runs the start in its constructor: application data, language, login, data collection,
    /// key, trial and registration, update check, data processors and initial data, then the main
    /// window and the reminders. A step that ends the start (cancel, refusal, expired trial) shuts
    /// the program down.
    /// </summary>
    public class StartUp
    {
        /// <summary>
        /// The variant this program registers as (see KeyManager.SetOnlineRegistration).
        /// </summary>
        private const string BRANCH = "ENTERPRISE";

        public StartUp(StartupEventArgs e)
        {
            // Dialogs open and close before the main window exists; only the main window ends
            // the program by closing.
            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            // On failure InstallAppData has already shut the program down.
            StartUpController.InstallAppData();
            // Application.Shutdown does not stop this constructor, so the return is needed to skip
            // every later step.
            if (!AppDataInstaller.IsInstalled())
            {
                return;
            }

            // All available translations are loaded first, both for the lookup by stored code and
            // for the language dialog.
            List<TranslationCollection> translationCollections = ConfigurationHandler.InitializeTranslations(AppDataFiles.LOG_FILE_PATH);
            TranslationCollection translationCollection = null;
            if (ConfigurationHandler.LanguageFileExists())
            {
                string isoCode = ConfigurationHandler.ReadLanguageFile();
                // A stored code that matches no collection leaves this null, just as a missing
                // language file does, so the user is asked again.
                translationCollection = translationCollections.FirstOrDefault(t => t != null && t.IsoCode == isoCode);
            }
            if (translationCollection == null)
            {
                ChooseLanguage chooseLanguage = new ChooseLanguage(AppDataFiles.LOG_FILE_PATH, translationCollections);
                chooseLanguage.ShowDialog();
                translationCollection = chooseLanguage.TranslationCollection;
                if (translationCollection == null)
                {
                    // No session exists yet, so null is passed and only the splash screen and the
                    // program are closed.
                    Shutdown(null);
                    return;
                }
                // The choice is stored, so the next start finds it and skips the dialog.
                ConfigurationHandler.WriteLanguageFile(translationCollection.IsoCode);
            }

            SplashScreenFactory.ShowSplashScreen(productName: AppDataFiles.PRODUCT_DISPLAY_NAME, versionName: AppDataFiles.VERSION_NAME, versionDate: AppDataFiles.VERSION_DATE);

            // Without a session file the login starts with a null session.
            Session session = File.Exists(AppDataFiles.SESSION_FILE_PATH) ? SessionController.DeserializeSession(AppDataFiles.SESSION_FILE_PATH) : null;
            // An automatic login (/AUTOLOGIN=1) closes the window from its constructor.
            LoginHandler loginHandler = new LoginHandler(AppDataFiles.LOG_FILE_PATH, translationCollection, session, e);
            if (!loginHandler.IsClosing)
            {
                loginHandler.ShowDialog();
            }
            // IsClosing set, either by the automatic login or by the dialog, counts as a completed
            // login; if it is still false after the dialog, the start ends.
            if (!loginHandler.IsClosing)
            {
                Shutdown(null);
                return;
            }

            SplashScreenFactory.ShowSplashScreen();

            Configuration configuration = loginHandler.Configuration;
            DataCollection dataCollection;
            // The database, read replica, user and session all come from the finished login, so
            // this cannot happen before it.
            StartUpController.InitializeDataCollection(configuration, loginHandler.Database, loginHandler.DatabaseReadReplica, loginHandler.User, loginHandler.Session, out dataCollection);
            StartUpController.InitializeConfigurationInModel(configuration, dataCollection.IxriNoSettings);

            // From here on Shutdown receives the DataCollection, so the session the login opened
            // is destroyed.
            if (!CheckKey(configuration, dataCollection, out KeyManager keyManager))
            {
                Shutdown(dataCollection);
                return;
            }

            string masterKey = keyManager.GetMasterKey();
            // The master key and the identifier go with both webservice queries below.
            string identifier = keyManager.GetKeyAsIdentifier12Chars();
            UpdateWebserviceManager updateWebserviceManager = new UpdateWebserviceManager(configuration);
            string downloadLink = string.Empty;
            Settings settings = dataCollection.IxriNoSettings;
            // The update dialog appears only when the client is not the latest version and the
            // service also returned a link. Without a link the start goes on silently.
            if (!updateWebserviceManager.CheckIfClientIsLatestVersion(BRANCH, AppDataFiles.PRODUCT_NAME, AppDataFiles.VERSION_NAME, identifier, masterKey, ref downloadLink, ref settings) && !string.IsNullOrEmpty(downloadLink))
            {
                // Once the download dialog closes, the start continues either way.
                new DownloadUpdate(configuration, downloadLink).ShowDialog();
            }
            // Exits the program itself where the database cannot be brought to this version.
            StartUpDatabaseController.CheckDatabaseVersionAndUpdate(dataCollection, updateWebserviceManager.GetMaxAllowedDatabaseVersion(identifier, masterKey));

            // This one instance is shared by the data processors, the window manager, the
            // synchronizing processor and the reminder controller.
            ThreadUtilities threadUtilities = new ThreadUtilities();
            StartUpController.InitializeDataProcessors(threadUtilities, dataCollection);
            // The handler is subscribed before LoadInitialData, so any LoadingProgress raised
            // during the initial load reaches it.
            StoringProcessor.LoadingProgress += MainHeaderUserControl.StoringProcessor_LoadingProgress;
            StartUpController.LoadInitialData(dataCollection);

            // The managers and handlers that 006, 009 and 007 fetch through Di.Get (TabManager
            // binds ITabManager and IArticleChooseManager itself).
            Di.BindAsSingleton<IProcessHandlerManager>(ProcessHandlerManager.Instance);
            Di.BindAsSingleton<IPersonChooseManager>(PersonChooseManager.Instance);
            Di.BindAsSingleton<IPersonHandlerManager>(PersonHandlerManager.Instance);
            Di.BindAsSingleton<IArticleHandlerManager>(ArticleHandlerManager.Instance);
            Di.BindAsSingleton<ICallingHandlerManager>(CallingHandlerManager.Instance);
            Di.BindAsSingleton<IDeviceCheckProtocolManager>(DeviceCheckProtocolManager.Instance);
            // The singleton bindings above hand out the existing Instance objects; these bindings
            // are made by type instead.
            Di.BindAsPrototype<IProcessChooseHandler>(typeof(ProcessChooseHandler));
            Di.BindAsPrototype<IInstanceChooseHandler>(typeof(InstanceChooseHandler));
            Di.BindAsPrototype<ISupplyHandler>(typeof(SupplyHandler));
            Di.BindAsPrototype<IFastReceiptNoteHandler>(typeof(TransportPackageFastReceiptNoteHandler));
            Di.BindAsPrototype<IReminderConverterHandler>(typeof(ReminderConverterHandler));
            Di.BindAsPrototype<IWizardHandler<TransportProcess>>(typeof(TransportProcessPlanningWizardHandler));
            Di.BindAsPrototype<IStorableHandler<TransportProcess>>(typeof(TransportProcessHandler));
            // The editors ScheduledTaskHandler shows for each task and scheduler setting.
            STMUIController.RegisterUIs();

            // The window manager must be set up with the data collection before GetMain can return
            // the main window.
            WindowManager.Instance(dataCollection, threadUtilities);
            Main main = WindowManager.GetMain();
            // The synchronizing processor gets the main window before that window is shown.
            SynchronizingProcessor.Instance(dataCollection, threadUtilities).MainWindow = main;
            Application.Current.MainWindow = main;
            // Only from here does closing the main window end the program.
            Application.Current.ShutdownMode = ShutdownMode.OnMainWindowClose;
            main.Show();
            // Reminders start after the main window is shown and are tied to it.
            ReminderUIController.Instance(threadUtilities, dataCollection, main);
            // The splash screen is stopped last, and the main window is passed to it.
            SplashScreenFactory.StopSplashScreen(true, main);
        }

        /// <summary>
        /// A key made on this machine is needed: without one the installation keys are asked for
        /// and a key is made. Without registration the product is registered online (with the
        /// customer, if the master key is not activated yet) or offline; this may wait while the
        /// test period lasts. False ends the start.
        /// </summary>
        private static bool CheckKey(Configuration configuration, DataCollection dataCollection, out KeyManager keyManager)
        {
            string errorMessage = string.Empty;
            // The key file path comes from the configuration; after a new key is made it is
            // written back below.
            keyManager = new KeyManager(configuration.KeyFilePath);
            if (!keyManager.KeyExistsAndIsValid(ref errorMessage))
            {
                EnterKey enterKey = new EnterKey(configuration);
                enterKey.ShowDialog();
                // An empty master or slave key, or a failed CreateKey, is logged with whatever
                // message CreateKey left and ends the start.
                if (string.IsNullOrEmpty(enterKey.MasterKey) || string.IsNullOrEmpty(enterKey.SlaveKey)
                    || !keyManager.CreateKey(enterKey.MasterKey, enterKey.SlaveKey, ref errorMessage))
                {
                    new ExceptionLog(errorMessage, configuration.LogPath);
                    return false;
                }
                // The temporary master key is cleared and the new key path is saved to the
                // configuration file, so the next start finds the key.
                configuration.TempMasterKey = string.Empty;
                configuration.KeyFilePath = keyManager.FilePath;
                ConfigurationHandler.Save(configuration, configuration.FileName);
            }

            // A registered key returns at once, so no registration dialog is shown.
            if (keyManager.CheckRegistration(ref errorMessage))
            {
                return true;
            }

            bool registered = false;
            // DaysLeft is passed so the dialog can show the remaining test period.
            RegisterProduct registerProduct = new RegisterProduct(configuration, keyManager.DaysLeft);
            registerProduct.ShowDialog();
            if (registerProduct.RegisterOnline)
            {
                if (keyManager.CheckMasterKeyActivation(configuration, ref errorMessage) == false)
                {
                    RegisterCustomer registerCustomer = new RegisterCustomer(dataCollection);
                    registerCustomer.ShowDialog();
                    if (registerCustomer.Saved)
                    {
                        // The result of RegisterCustomer is not checked; SetOnlineRegistration
                        // alone decides whether registration succeeded.
                        keyManager.RegisterCustomer(configuration, registerCustomer.RegistrationCustomer, ref errorMessage);
                    }
                }
                registered = keyManager.SetOnlineRegistration(configuration, ref errorMessage);
            }
            else if (registerProduct.RegisterOffline)
            {
                EnterRegistrationKey enterRegistrationKey = new EnterRegistrationKey(configuration);
                enterRegistrationKey.ShowDialog();
                // SetOfflineRegistration runs only when the dialog reports Saved, because the &&
                // stops at false.
                registered = enterRegistrationKey.Saved && keyManager.SetOfflineRegistration(enterRegistrationKey.Key, ref errorMessage);
            }

            // Choosing neither online nor offline leaves registered false. For example, an
            // unregistered product still inside its test period returns true and starts normally.
            if (!registered && !keyManager.InsideTestPeriod)
            {
                // The message is appended to any errors already collected by the earlier calls.
                errorMessage += "Error: The test period is over and the product is not registered.";
                new ExceptionLog(errorMessage, configuration.LogPath);
                System.Windows.Forms.MessageBox.Show(errorMessage, AppDataFiles.PRODUCT_DISPLAY_NAME, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Ends the start: the session opened by the login is closed, then the program.
        /// </summary>
        private static void Shutdown(DataCollection dataCollection)
        {
            // The splash screen is stopped first, so it does not stay open after the program ends.
            SplashScreenFactory.StopSplashScreen(true);
            if (dataCollection != null)
            {
                // The session is destroyed only when a data collection exists, which is the case
                // only for calls made after the login.
                SessionController.DestroySession(dataCollection.Client, dataCollection.Session);
            }
            // Every path that ends the start exits with code 0.
            Application.Current.Shutdown(0);
        }
    }
}
