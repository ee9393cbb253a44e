/*
 * A WPF window that lists connection configurations in a data grid and lets the user upgrade
 * (register), copy, create, edit and delete them. The constructor builds the controls, stores the
 * configuration collection, error-log path and translations, wires the routed commands, translates
 * the labels and then fills the grid. Upgrade and Copy are routed commands whose availability
 * follows the grid selection; New, Edit, Delete and Close are plain click handlers. Each handler
 * catches its exceptions and writes them to an ExceptionLog at the stored path, and longer steps
 * run behind a splash screen that a finally block stops.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Translation;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Initialize;
using CyraRex.Initialize.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse.Controller.Initialize;
using DatabaseApi.Adapter;
using SqliteApi.Adapter;
using System.Windows.Controls;

namespace CyraRex.Login
{
    /// <summary>
    /// Interaktionslogik für LoginSettingsOverview.xaml
    /// </summary>
    public partial class LoginSettingsOverview : Window
    {
        /// <summary>
        /// Collection bound to the grid. New adds to it and Delete removes from it, while Copy
        /// replaces it with a freshly constructed instance before rebinding.
        /// </summary>
        private ConfigurationCollection _configurationCollection;
        public ConfigurationCollection ConfigurationCollection { get { return _configurationCollection; } }

        /// <summary>
        /// Log path handed to every ExceptionLog created in the handlers' catch blocks.
        /// </summary>
        private string _errorLogPath;

        /// <summary>
        /// Supplies the window texts, the copy-name suffix and the delete prompts; Upgrade takes
        /// its messages from the selected configuration's own TranslationCollection instead.
        /// </summary>
        private TranslationCollection _translationCollection;


        /// <summary>
        /// Bound in HandleCommandBindings to Upgrade_Executed, with CanUpgrade deciding whether the
        /// button is enabled.
        /// </summary>
        public RoutedCommand CommandUpgrade = new RoutedCommand();

        /// <summary>
        /// Shares CanUpgrade with the upgrade command, so copying is also only possible while a row
        /// is selected.
        /// </summary>
        public RoutedCommand CommandCopy = new RoutedCommand();

        public LoginSettingsOverview(ConfigurationCollection configurationCollection, string errorLogPath, TranslationCollection translationCollection)
        {
            // Must run first: InitializeComponent inside it creates DataGridLoginOverview, which
            // RefreshDataGrid needs.
            Initialize(configurationCollection, errorLogPath, translationCollection);

            RefreshDataGrid(configurationCollection);
        }

        private void Initialize(
            ConfigurationCollection configurationCollection,
            string errorLogPath,
            TranslationCollection translationCollection)
        {
            // Has to come before HandleCommandBindings and Translate, because both reference the
            // named XAML controls.
            InitializeComponent();

            _configurationCollection = configurationCollection;
            _errorLogPath = errorLogPath;
            _translationCollection = translationCollection;

            HandleCommandBindings();
            Translate();
        }

        public void HandleCommandBindings()
        {
            CommandBinding cbUpgrade = new CommandBinding(CommandUpgrade, Upgrade_Executed, CanUpgrade);
            this.CommandBindings.Add(cbUpgrade);
            UpgradeButton.Command = CommandUpgrade;

            // CopyButton_Click takes RoutedEventArgs, which the ExecutedRoutedEventHandler
            // delegate accepts through parameter contravariance, so the click handler also serves
            // as the command's execute handler.
            CommandBinding cbCopy = new CommandBinding(CommandCopy, CopyButton_Click, CanUpgrade);
            this.CommandBindings.Add(cbCopy);
            CopyButton.Command = CommandCopy;
        }

        private void Translate()
        {
            Title = _translationCollection.GetTranslation("TitleConnectionOverview");
            // Only the first column gets a translated header; the check keeps a grid without
            // columns from throwing an index error.
            if (DataGridLoginOverview.Columns.Count > 0)
            {
                DataGridLoginOverview.Columns[0].Header = _translationCollection.GetTranslation("GridName");
            }

            UpgradeButton.Text = _translationCollection.GetTranslation("ButtonUpgrade");
            UpgradeButton.ToolTip = _translationCollection.GetTranslation("ToolTipUpgradeDatabase");

            CopyButton.Text = _translationCollection.GetTranslation("ButtonCopy");
            CopyButton.ToolTip = _translationCollection.GetTranslation("ToolTipCopy");

            NewButton.Text = _translationCollection.GetTranslation("ButtonNew");
            NewButton.ToolTip = _translationCollection.GetTranslation("ToolTipNewConnection");

            EditButton.Text = _translationCollection.GetTranslation("ButtonEdit");
            EditButton.ToolTip = _translationCollection.GetTranslation("ToolTipEditConnection");

            DeleteButton.Text = _translationCollection.GetTranslation("ButtonDelete");
            DeleteButton.ToolTip = _translationCollection.GetTranslation("ToolTipDeleteConnection");

            CloseButton.Text = _translationCollection.GetTranslation("ButtonClose");
        }

        private void RefreshDataGrid(ConfigurationCollection configurationCollection)
        {
            // Clearing the source first makes the grid rebind even when the same collection
            // instance is assigned again, so changes made in place, such as an edit, become
            // visible.
            DataGridLoginOverview.ItemsSource = null;
            DataGridLoginOverview.ItemsSource = configurationCollection.Configurations;
        }

        private void CanUpgrade(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is enabled only while a row is selected; WPF re-queries this, so the
            // buttons follow the selection.
            e.CanExecute = DataGridLoginOverview.SelectedItem != null;
        }

        /// <summary>
        /// Asks for a master key, checks the selected configuration's registration, and on approval
        /// opens the database and registers it. Problems are collected in one StringBuilder and
        /// shown together at the end.
        /// </summary>
        private void Upgrade_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                StringBuilder errorMessageBuilder = new StringBuilder();

                Configuration configuration = (Configuration)DataGridLoginOverview.SelectedItem;

                var enterKeyWindow = new CyraRex.Initialize.EnterKey(configuration, true);
                enterKeyWindow.Owner = this;
                enterKeyWindow.ShowDialog();

                // A blank or missing key, for example when the dialog is closed without input,
                // skips everything and reports an invalid master key.
                if (!string.IsNullOrEmpty(enterKeyWindow.MasterKey))
                {
                    bool allowDeployment = false;
                    // Stays null when CheckDatabaseRegistration throws, giving a third outcome
                    // besides true and false.
                    bool? masterKeyValid = null;

                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Empty, null, null, null, null, false);
                        SplashScreenFactory.SetCurrentStateInfo(configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                        KeyManager keyManager = new KeyManager(string.Empty);
                        masterKeyValid = keyManager.CheckDatabaseRegistration(configuration, enterKeyWindow.MasterKey);
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        // Runs whether or not the check threw, so the splash never stays open
                        // before the next dialogs appear.
                        SplashScreenFactory.StopSplashScreen(false);
                    }

                    // Outcomes: true appends DeploymentNotAllowed and stops; false allows
                    // deployment directly; null (check failed) opens EnterRegistrationKey, and
                    // only a saved, non-empty key allows deployment, otherwise InvalidMasterKey is
                    // reported.
                    if (masterKeyValid.HasValue && masterKeyValid.Value)
                    {
                        errorMessageBuilder.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageDeploymentNotAllowed"));
                    }
                    else if (masterKeyValid.HasValue && !masterKeyValid.Value)
                    {
                        allowDeployment = true;
                    }
                    else
                    {
                        var enterRegistrationKeyWindow = new EnterRegistrationKey(configuration, enterKeyWindow.MasterKey);
                        enterRegistrationKeyWindow.Owner = this;
                        enterRegistrationKeyWindow.ShowDialog();

                        if (enterRegistrationKeyWindow.Saved && !string.IsNullOrEmpty(enterRegistrationKeyWindow.Key))
                        {
                            allowDeployment = true;
                        }
                        else
                        {
                            errorMessageBuilder.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidMasterKey"));
                        }
                    }

                    // GetDatabase returns null when no storage flag is set or creation threw; that
                    // result is passed to RegisterDatabase as is, and both calls can add messages
                    // to the builder.
                    if (allowDeployment)
                    {
                        Database database = GetDatabase(configuration, errorMessageBuilder);
                        LoginSettingsHandler.RegisterDatabase(configuration, database, enterKeyWindow.MasterKey, errorMessageBuilder);
                    }
                }
                else
                {
                    errorMessageBuilder.AppendLine(configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidMasterKey"));
                }

                // Any text collected by this point, including messages from GetDatabase or
                // RegisterDatabase, turns the result into an error box; an empty builder shows the
                // success message.
                if (errorMessageBuilder.Length > 0)
                {
                    System.Windows.Forms.MessageBox.Show(errorMessageBuilder.ToString(), configuration.TranslationCollection.GetTranslation("ErrorTitle"),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show(configuration.TranslationCollection.GetTranslation("InfoMessageUpgradeSuccessful"),
                        configuration.TranslationCollection.GetTranslation("ErrorTitle"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            {
                // Exceptions outside the inner try blocks end the upgrade with a log entry and no
                // message box.
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// Creates the database object for the configuration's storage type, checked in the order
        /// MySQL, SQLite, cloud, so the first set flag wins. Exceptions are logged via ex.Log and
        /// yield null, and the splash is closed in every case.
        /// </summary>
        private Database GetDatabase(Configuration configuration, StringBuilder errorMessageBuilder)
        {
            Database database = null;

            try
            {
                SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Empty, null, null, null, null, false);
                SplashScreenFactory.SetCurrentStateInfo(configuration.TranslationCollection.GetTranslation("InfoMessageSave"));

                if (configuration.IsMySql)
                {
                    database = StartUpController.NewMySQLDatabase(configuration.MySql);
                }
                else if (configuration.IsSqlite)
                {
                    // The SQLite database gets both the configured file path and the application's
                    // procedure file path.
                    database = new SQLiteDatabase(configuration.SqliteFilePath, AppDataFiles.PROCEDURE_FILE_PATH);
                }
                else if (configuration.IsCloud)
                {
                    // The cloud login can append its own messages to the caller's builder.
                    database = LoginHandler.GetCloudLogin(configuration, errorMessageBuilder);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(false);
            }

            return database;
        }

        /// <summary>
        /// Changes the selected configuration itself: it renames it, gives it a new identifier,
        /// releases its file stream, optionally binds it to another license, saves it and then
        /// rebinds the grid to a new collection.
        /// </summary>
        private void CopyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works only when exactly one row is selected; multi-selection does nothing.
                if (DataGridLoginOverview.SelectedItem != null
                    && DataGridLoginOverview.SelectedItems.Count == 1)
                {
                    Configuration configuration = (Configuration)DataGridLoginOverview.SelectedItem;
                    // For example "Office" becomes "Office (X)", where X is the translation of
                    // "Copy".
                    configuration.Name = configuration.Name + " (" + _translationCollection.GetTranslation("Copy") + ")";
                    // The "N" format gives 32 hex digits without hyphens.
                    configuration.Identifier = Guid.NewGuid().ToString("N");

                    // The stream is disposed and the reference cleared before the configuration is
                    // saved.
                    if (configuration.FileStream != null)
                    {
                        configuration.FileStream.Dispose();
                        configuration.FileStream = null;
                    }

                    // Hard-coded German prompt asking whether another license should be used; only
                    // Yes leads to key entry.
                    if (System.Windows.Forms.MessageBox.Show("Wollen Sie eine andere Lizenz verwenden?", "Lizenz", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question)
                        == System.Windows.Forms.DialogResult.Yes)
                    {

                        KeyManager keyManager = new KeyManager(string.Empty);

                        var enterKeyWindow = new CyraRex.Initialize.EnterKey(configuration, false);
                        enterKeyWindow.Owner = this;
                        enterKeyWindow.ShowDialog();

                        SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Empty, null, null, null, null, false);

                        string errorMessages = "";
                        // CreateKey is evaluated only when both keys are non-empty; on success the
                        // temporary master key is cleared and the key file path taken from the
                        // KeyManager.
                        if (!string.IsNullOrEmpty(enterKeyWindow.MasterKey) && !string.IsNullOrEmpty(enterKeyWindow.SlaveKey)
                            && keyManager.CreateKey(enterKeyWindow.MasterKey, enterKeyWindow.SlaveKey, ref errorMessages, null))
                        {
                            configuration.TempMasterKey = string.Empty;
                            configuration.KeyFilePath = keyManager.FilePath;
                        }
                    }

                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Empty, null, null, null, null, false);

                    // Saved under the configuration's existing FileName.
                    PopupGateway.SaveConfiguration(this, configuration, configuration.FileName, null, null);

                    _configurationCollection = new ConfigurationCollection();
                    RefreshDataGrid(_configurationCollection);
                }
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
            finally
            {
                // Runs on every path, including when no single row was selected and no splash was
                // shown.
                SplashScreenFactory.StopSplashScreen(true);
            }
        }

        /// <summary>
        /// Opens an empty settings dialog and, if it was saved, appends the new configuration and
        /// rebinds the grid.
        /// </summary>
        private void NewButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                LoginSettingsHandler loginSettings = new LoginSettingsHandler(_errorLogPath, _translationCollection);
                loginSettings.Owner = this;
                loginSettings.ShowDialog();

                if (loginSettings.Saved)
                {
                    // A master key entered in the dialog is kept on the configuration as
                    // TempMasterKey.
                    if (!string.IsNullOrEmpty(loginSettings.MasterKey))
                    {
                        loginSettings.Configuration.TempMasterKey = loginSettings.MasterKey;
                    }

                    _configurationCollection.Configurations.Add(loginSettings.Configuration);
                    RefreshDataGrid(_configurationCollection);
                }
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// The dialog receives the selected configuration object, so a saved edit changes it in
        /// place and only a rebind is needed.
        /// </summary>
        private void EditButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridLoginOverview.SelectedItem != null)
                {
                    LoginSettingsHandler loginSettings = new LoginSettingsHandler(_errorLogPath, _translationCollection,
                        (Configuration)DataGridLoginOverview.SelectedItem);
                    loginSettings.Owner = this;
                    loginSettings.ShowDialog();

                    if (loginSettings.Saved)
                    {
                        RefreshDataGrid(_configurationCollection);
                    }
                }
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        private void DataGridLoginOverview_MouseDoubleClick_1(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Passes nulls because EditButton_Click_1 uses neither argument.
            EditButton_Click_1(null, null);
        }

        private void DeleteButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                // Thanks to short-circuiting, the confirmation box appears only when a row is
                // selected; Cancel leaves everything unchanged.
                if (DataGridLoginOverview.SelectedItem != null
                    && System.Windows.Forms.MessageBox.Show(_translationCollection.GetTranslation("PopupDelete"), _translationCollection.GetTranslation("PopupDeleteHeader"),
                    System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.OK)
                {
                    Configuration configuration = (Configuration)DataGridLoginOverview.SelectedItem;
                    // Only a configuration that belongs to the current collection is removed and
                    // has its file deleted; File.Delete does not throw when the file is already
                    // missing.
                    if (_configurationCollection.Configurations.Contains(configuration))
                    {
                        _configurationCollection.Configurations.Remove(configuration);
                        System.IO.File.Delete(configuration.FileName);
                    }
                    RefreshDataGrid(_configurationCollection);
                }
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }

        /// <summary>
        /// Closing is wrapped so exceptions raised while closing are logged rather than propagated.
        /// </summary>
        private void CloseButton_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                new ExceptionLog(ex.ToString(), _errorLogPath);
            }
        }
    }
}
