using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Buttons;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für AboutHandler.xaml
    /// </summary>
    public partial class AboutHandler : Window
    {
        private DataCollection _dataCollection;

        /// <summary>
        /// Fenster zum Anzeigen der aktuellen Softwarekomponentenversionen und weiteren Häusdaten
        /// </summary>
        public AboutHandler(DataCollection dataCollection, string productName, string versionName, string versionDate)
        {
            // InitializeComponent must run first, because every later step writes into named XAML
            // elements that exist only after it.
            InitializeComponent();
            _dataCollection = dataCollection;

            Title = dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAbout");
            // With arguments A, B and C the label reads "A B (C)".
            this.LabelVersion.Content = string.Format("{0} {1} ({2})", productName, versionName, versionDate);
            // The year comes from the local clock at the moment the window is built, not from the
            // version date.
            this.LabelCopyright.Content = $"© {DateTime.Now.Year} {AppDataFiles.DISTRIBUTOR}";
            this.TabItemImprint.Header = dataCollection.Configuration.TranslationCollection.GetTranslation("GridImprint");
            this.TabItemThirdParty.Header = dataCollection.Configuration.TranslationCollection.GetTranslation("GridThirdParty");

            // Each AppendLine ends its line with a newline, and the lines holding a single space
            // act as blank separators between the address, representative, register and contact
            // blocks.
            StringBuilder sbContent = new StringBuilder();
            sbContent.AppendLine($"{AppDataFiles.DISTRIBUTOR}");
            sbContent.AppendLine($"{AppDataFiles.DISTRIBUTOR_STREET}");
            sbContent.AppendLine($"{AppDataFiles.DISTRIBUTOR_ZIP} {AppDataFiles.DISTRIBUTOR_CITY}");
            sbContent.AppendLine($" ");
            sbContent.AppendLine($"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormRepresentedBy")} {AppDataFiles.DISTRIBUTOR_MANAGER}");
            sbContent.AppendLine($" ");
            sbContent.AppendLine($"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormTaxId")} {AppDataFiles.DISTRIBUTOR_TAXID}");
            sbContent.AppendLine($"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormRegisterId")} {AppDataFiles.DISTRIBUTOR_REGISTER} ({AppDataFiles.DISTRIBUTOR_REGISTER_PLACEMENT})");
            sbContent.AppendLine($" ");
            sbContent.AppendLine($"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormTel")} {AppDataFiles.DISTRIBUTOR_PHONENUMBER}");
            sbContent.AppendLine($"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormEmail")} {AppDataFiles.DISTRIBUTOR_EMAIL}");
            sbContent.AppendLine($"{dataCollection.Configuration.TranslationCollection.GetTranslation("FormWebAddress")} {AppDataFiles.DISTRIBUTOR_WEB}");
            this.TextBlockImprint.Text = sbContent.ToString();
            // The file is read synchronously inside the constructor, and any exception from the
            // read is not caught here, so it reaches the code creating the window.
            this.TextBoxThirdParty.Text = GetThirdPartyFileContent();



            ButtonCloseSmall.Text = dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonClose");
        }
        /// <summary>
        /// Returns the whole text of the file at AppDataFiles.THIRD_PARTY_FILE_PATH in one call.
        /// </summary>
        private string GetThirdPartyFileContent()
        {
            string thirdPartyFile = AppDataFiles.THIRD_PARTY_FILE_PATH;
            return System.IO.File.ReadAllText(thirdPartyFile);
        }


        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Stops any running splash screen, then brings this window to the foreground.
                SplashScreenFactory.StopSplashScreen();
                Activate();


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
                // Hands focus back to the owning window, if one was set, once this window is gone.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A left click on the image shows the loading-indicator splash screen with a fixed state
        /// text, and it stays until StopSplashScreen is called, for example by a right click.
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.LoadingIndicator);
            SplashScreenFactory.SetCurrentStateInfo("Laden");
        }

        private void Image_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Unlike the parameterless call in Window_Loaded, this passes false to
            // StopSplashScreen.
            SplashScreenFactory.StopSplashScreen(false);
        }
    }
}
