/*
 * Shows a notice that an update is available, with a link that opens the download address in the
 * default browser and an OK button that closes the window. The constructor sets the culture from
 * the configuration, gets the shared ControlTranslator and translates the controls. If the caller
 * supplies a message, it replaces the default text. When loaded, the window stops the splash
 * screen and brings itself to the front; when closed, it reactivates its owner, if it has one.
 * Exceptions in the event handlers are logged and not rethrown.
 */
using CyraRex.Initialize.Controller;
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Diagnostics;
using System.Windows;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;

namespace CyraRex.Initialize
{
    /// <summary>
    /// Interaction logic for DownloadUpdate.xaml
    /// </summary>
    public partial class DownloadUpdate : Window
    {
        #region [Properties]
        /// <summary>
        /// Address opened by the hyperlink, passed to the shell exactly as the caller supplied it.
        /// </summary>
        private string _downloadLink;
        private ControlTranslator _controlTranslator;
        private Configuration _configuration;
        #endregion [Properties]

        #region [Constructor]
        public DownloadUpdate(Configuration configuration, string downloadLink, string message = null)
        {
            this.InitializeComponent();
            this._configuration = configuration;
            this._downloadLink = downloadLink;
            CultureControls.InitializeCulture(configuration);

            this._controlTranslator = ControlTranslator.Instance(configuration);
            this.TranslateControls(message);
        }
        #endregion [Constructor]

        #region [Methods]
        private void TranslateControls(string message = null)
        {
            this.Title = this._controlTranslator.TranslateCode("TextBlockUpdatesAvailableHeadline");
            // A null or empty message falls back to the translated default text for the headline
            // body.
            if (!string.IsNullOrEmpty(message))
            {
                this.TextBlockUpdatesAvailable.Text = message;
            }
            else
            {
                this._controlTranslator.TranslateTextBlock(this.TextBlockUpdatesAvailable, this._controlTranslator.TranslateCode("TextBlockUpdatesAvailableText"));
            }
            
            this._controlTranslator.TranslateTextBlock(this.TextBlockDownloadLink, "TextBlockDownloadLink");
            this._controlTranslator.TranslateButton(this.ButtonOK, "ButtonOK");
        }
      

       
        #endregion [Methods]

        #region [Form Events]
        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void HyperlinkDownloadLink_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UseShellExecute hands the URL to the shell, which opens it in the default browser.
                Process.Start(new ProcessStartInfo(this._downloadLink) { UseShellExecute = true });
                // Marks the click as handled so the routed event goes no further up the element
                // tree.
                e.Handled = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            finally
            {
                // The window closes whether or not the start succeeded. An exception from
                // Process.Start is logged.
                this.Close();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true, this);
                // Once the splash screen is stopped, the window brings itself to the foreground.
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
                // A window without an owner has nothing to hand focus back to, so this step is
                // skipped.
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


        #endregion [Form Events]
    }
}
