/*
 * Shows the patch notes in an embedded web browser and picks the German or English file from the
 * configured language. The close button and Escape both go through one routed command. When the
 * window opens after a fresh installation, it cannot be closed until the read checkbox is ticked,
 * and closing then stores a CONFIRMED history entry for the current user. The button path and the
 * window's own close path both check the same checkbox. They share the _confirmationStored flag,
 * so the confirmation is written only once.
 */
using System;

using System.Windows;
using System.Windows.Controls;


using System.Windows.Input;

using System.Linq.Expressions;
using System.ComponentModel;


using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Windows.Threading;
using IxriNo.Visuals.Buttons;
using IxriNo.DataWarehouse.Models.Enum;
using System.IO;


namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für ChangelogNotificationHandler.xaml
    /// </summary>
    public partial class ChangelogNotificationHandler : Window
    {
        #region Members
        private DataCollection _dataCollection;

        /// <summary>
        /// When false, the window only informs: the checkbox is hidden, and closing is never
        /// blocked and stores nothing.
        /// </summary>
        private bool _isShownAfterFreshInstallation;

        /// <summary>
        /// Set by StoreConfirmation. Window_Closing also runs after ButtonClose_Click calls Close,
        /// and this flag stops it from writing a second history entry.
        /// </summary>
        private bool _confirmationStored;
        #endregion


        #region Constructors


        public RoutedCommand CommandClose = new RoutedCommand();

        public ChangelogNotificationHandler(DataCollection dataCollection, bool isShownAfterFreshInstallation)
        {

            InitializeComponent();

            this._dataCollection = dataCollection;
            this._isShownAfterFreshInstallation = isShownAfterFreshInstallation;
            if (!this._isShownAfterFreshInstallation)
            {
                this.CheckBoxContentsRead.Visibility = Visibility.Collapsed;
            }

            this.TranslateControls();
            this.HandleCommandBindings();
            this.NavigateToFile();

        }

        public void HandleCommandBindings()
        {
            CommandBinding commandBindingClose = new CommandBinding(CommandClose, ButtonClose_Click);
            this.CommandBindings.Add(commandBindingClose);
            // The button runs through this command, so a click and the Escape key both reach the
            // same ButtonClose_Click logic.
            ButtonClose.Command = CommandClose;



            // Wire Shortcut Keys
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);

        }


        #endregion

        private void NavigateToFile()
        {
            try
            {
                // Only the exact value "Deutsch" selects the German file; every other language
                // setting gets the English one.
                var patchNotesFilePath = DataCollection.CurrentInstance.Configuration.Language == "Deutsch" ?
                    AppDataFiles.PATCHNOTES_FILE_PATH_DE :
                    AppDataFiles.PATCHNOTES_FILE_PATH_EN;
                string encodedURI = FileController.GetHttpEncodedPreviewFileName(Path.GetTempPath(), patchNotesFilePath);
                this.WebBrowser.Navigate(encodedURI);
            }
            catch (Exception ex)
            {
                // A failure while building the URI or navigating is only logged, so the window
                // still opens, with an empty browser.
                ex.Log();
            }
        }


        private void TranslateControls()
        {
            CultureControls.InitializeCulture(DataCollection.CurrentInstance.Configuration);
            ControlTranslator CT = ControlTranslator.Instance(DataCollection.CurrentInstance.Configuration);
            this.Title = CT.TranslateCode("TitlePatchNotes");
            this.CheckBoxContentsRead.Content = CT.TranslateCode("ButtonCircumstancesConfirm");
            CT.TranslateButton(ButtonClose, "ButtonClose");
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing goes ahead by default. Only a fresh-installation window with the
                // checkbox unticked stays open, and in that case nothing is stored.
                bool shutdown = true;
                if (this._isShownAfterFreshInstallation)
                {
                    if (!this.CheckBoxContentsRead.IsChecked.Value)
                    {
                        shutdown = false;
                    }
                    if (shutdown)
                    {
                        // Stored before Close, so Window_Closing finds _confirmationStored set and
                        // skips its own store.
                        StoreConfirmation();
                    }
                }
                if (shutdown)
                {
                    this.Close();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void StoreConfirmation()
        {
            StoringProcessor.HandleStorable(new History(_dataCollection.Configuration, _dataCollection.Client, true)
            {
                IsLoaded = true,
                DateTime = System.DateTime.Now,
                PersonUser = _dataCollection.CurrentUser,
                Action = HistoryAction.GetAction(_dataCollection.Configuration, "CONFIRMED"),
                Source = new HistoryParticipator(_dataCollection.Configuration)
                {
                    OverrideName = "Changelog",
                    Type = HistoryParticipatorType.Changelog
                }
            });
            this._confirmationStored = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any running splash screen and brings this window to the front once it has
                // loaded.
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {

                // Blanks the page, detaches the source and disposes the browser control once the
                // window has closed.
                this.WebBrowser.Navigate("about:blank");
                this.WebBrowser.Source = null;
                this.WebBrowser.Dispose();

                // Hands focus back to the owning window, if one was set.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Covers a close from the title bar or Alt+F4 as well as from the button. An
                // unticked checkbox cancels the close, and a ticked one stores the confirmation
                // unless the button path already did.
                if (this._isShownAfterFreshInstallation)
                {
                    if (!this.CheckBoxContentsRead.IsChecked.Value)
                    {
                        e.Cancel = true;
                    }
                    else if (!this._confirmationStored)
                    {
                        StoreConfirmation();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }

        }

    }
}
