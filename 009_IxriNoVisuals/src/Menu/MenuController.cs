/*
 * Builds the localized Help submenu for the main menu and handles the clicks on its items. The
 * constructor stores the data collection, the owner window and the product and version strings.
 * HandleMenuItemHelp reads translations and the log path from the collection's configuration and
 * wires each new item to one of the private click handlers. A handler either opens a distributor
 * web target through the shell, copies the log file to a place the user picks, or opens a handler
 * window owned by the stored window. Every handler catches any exception and passes it to Log, so
 * a failed action never leaves the click event.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Handler;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace IxriNo.Visuals.Menu
{
    public class MenuController
    {
        #region Private Fields

        /// <summary>
        /// Supplies the translations and the configured log path, and is handed to every handler
        /// window that the menu opens.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Set as Owner on each window that the menu opens, so those windows stay in front of it.
        /// </summary>
        private Window _owner;

        /// <summary>
        /// These three strings are passed unchanged to AboutHandler, which is the only place this
        /// class uses them.
        /// </summary>
        private String _productName;
        private String _versionName;
        private String _versionDate;

        #endregion Private Fields

        #region Public Constructors

        public MenuController(DataCollection dataCollection, Window owner, String productName, String versionName, String versionDate)
        {
            _dataCollection = dataCollection;
            _owner = owner;

            _productName = productName;
            _versionName = versionName;
            _versionDate = versionDate;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Create help menu items
        /// </summary>
        /// <param name="menuItemHelp">Menu item</param>
        public void HandleMenuItemHelp(MenuItem menuItemHelp)
        {
            // The method overwrites the parent's header but only appends children, so calling it
            // twice on the same item adds a second full set of entries.
            menuItemHelp.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Help");

            MenuItem menuItemManual = new MenuItem();
            // Each child gets an explicit black foreground instead of inheriting the parent menu
            // item's foreground.
            menuItemManual.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemManual.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Manual");
            menuItemManual.Click += this.MenuItemManual_Click;

            MenuItem menuItemOnlineSupport = new MenuItem();
            menuItemOnlineSupport.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemOnlineSupport.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Online Support");
            menuItemOnlineSupport.Click += this.MenuItemSupport_Click;

            MenuItem menuItemOpenSupportTicket = new MenuItem();
            menuItemOpenSupportTicket.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemOpenSupportTicket.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("OpenSupportTicket");
            menuItemOpenSupportTicket.Click += this.MenuItemOpenSupportTicket_Click;

            MenuItem menuItemCopyLogFile = new MenuItem();
            menuItemCopyLogFile.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemCopyLogFile.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("ExportLogFile");
            // The tooltip shows the source path that the export copies from.
            menuItemCopyLogFile.ToolTip = _dataCollection.Configuration.LogPath;
            menuItemCopyLogFile.Click += this.MenuItemCopyLogFile_Click;

            MenuItem menuItemChangelog = new MenuItem();
            menuItemChangelog.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemChangelog.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("Changelog");
            menuItemChangelog.Click += this.MenuItemChangelog_Click;

            MenuItem menuItemAbout = new MenuItem();
            menuItemAbout.Foreground = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            menuItemAbout.Header = _dataCollection.Configuration.TranslationCollection.GetTranslation("About");
            menuItemAbout.Click += this.MenuItemAbout_Click;

            // The final order is Manual, Online Support, support ticket, log export, a separator,
            // then Changelog and About.
            menuItemHelp.Items.Add(menuItemManual);
            menuItemHelp.Items.Add(menuItemOnlineSupport);
            menuItemHelp.Items.Add(menuItemOpenSupportTicket);
            menuItemHelp.Items.Add(menuItemCopyLogFile);
            menuItemHelp.Items.Add(new Separator());
            menuItemHelp.Items.Add(menuItemChangelog);
            menuItemHelp.Items.Add(menuItemAbout);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Item support clicked
        /// Start web browser with ixrino distributor support url
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">routed event args</param>
        private void MenuItemSupport_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute = true lets the operating system open the target with its
                // registered application, such as the default browser for a web address; with it
                // false, Process.Start would try to run the string as an executable.
                Process.Start(new ProcessStartInfo(AppDataFiles.DISTRIBUTOR_WEB_HELP) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemOpenSupportTicket_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SupportTicketHandler supportHandler = new SupportTicketHandler(_dataCollection)
                {
                    Owner = _owner
                };
                // The dialog is modal, so this handler blocks here until it closes.
                supportHandler.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        private void MenuItemCopyLogFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The default name Log.txt, the .txt default extension and the filter steer the
                // export toward a .txt file.
                Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();

                saveFileDialog.FileName = "Log.txt";
                saveFileDialog.DefaultExt = ".txt";
                saveFileDialog.Filter = "Log (*.txt)|*.txt";
                saveFileDialog.AddExtension = true;
                saveFileDialog.OverwritePrompt = true;

                // ShowDialog returns a nullable bool, and cancelling yields false, so nothing is
                // copied in that case.
                if (saveFileDialog.ShowDialog().Value)
                {
                    String filePath = saveFileDialog.FileName;
                    // Overwrite is true because OverwritePrompt has already made the user confirm
                    // replacing an existing file; a missing source log throws and is caught below.
                    File.Copy(_dataCollection.Configuration.LogPath, filePath, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemManual_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(new ProcessStartInfo(AppDataFiles.DISTRIBUTOR_WEB_MANUAL) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemChangelog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                ChangelogNotificationHandler changeHandler = new ChangelogNotificationHandler(_dataCollection, false)
                {
                    Owner = _owner
                };
                // Show rather than ShowDialog makes the changelog window modeless, so this handler
                // returns at once while the window stays open.
                changeHandler.Show();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The product and version strings given to the constructor are forwarded here.
                AboutHandler aboutHandler = new AboutHandler(_dataCollection, _productName, _versionName, _versionDate)
                {
                    Owner = _owner
                };
                aboutHandler.ShowDialog();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #endregion Private Methods
    }
}
