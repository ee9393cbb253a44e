/*
 * Asks for an offline registration key in a single four-character block and checks it with a
 * KeyManager built from the configured key file path. The prompt shows translated contact details
 * for the distributor. After a failed check it shows them again, followed by the number of
 * attempts left. A successful check sets Saved and closes the window. Ten failed checks, or
 * Cancel, close it with Block1 cleared, so Key reads as empty and Saved stays false.
 */
using IxriNo.DataWarehouse.Controller;
using CyraRex.Initialize.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using TextBox = System.Windows.Controls.TextBox;
using KeyManager = CyraRex.Initialize.Controller.KeyManager;

namespace CyraRex.Initialize
{
    public partial class EnterRegistrationKey : Window
    {
        #region [Dependencies]
        private Configuration _configuration;
        #endregion [Dependencies]

        #region [Props]
        private ControlTranslator _controlTranslator;
        private const int MAX_TRIES = 10;
        private int _tries;
        /// <summary>
        /// Optional key from the caller; isValidKey uses it to decide which check to run.
        /// </summary>
        private string _key;

        public string Key
        {
            get
            {
                // Returns Block1's text exactly as typed, with no change of case.
                return this.Block1.Text;
            }
        }

        /// <summary>
        /// Becomes true only after a successful check, just before the window closes.
        /// </summary>
        public bool Saved { get; private set; }
        #endregion [Props]

        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the EnterRegistrationKey window.
        /// </summary>
        public EnterRegistrationKey(Configuration configuration, string key = null)
        {
            this.InitializeComponent();
            this._configuration = configuration;
            CultureControls.InitializeCulture(configuration);

            this._controlTranslator = ControlTranslator.Instance(configuration);
            this.TranslateControls();

            this._key = key;
            this.Block1.Focus();
            this.ButtonOk.IsEnabled = false;

            this.Block1.Focus();

            SplashScreenFactory.StopSplashScreen(true, this);
        }

        #endregion //Constructor

        #region [Events]
        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            this._tries++;
            this.isValidKey(this.Key);
        }

        private void isValidKey(string enteredKey)
        {
            KeyManager keyManager = new KeyManager(this._configuration.KeyFilePath);

            // Without a caller-supplied key, InitializeKey runs on the new KeyManager and the
            // entered key is then checked on its own. With one, the two-argument check receives
            // both keys.
            if (string.IsNullOrEmpty(this._key))
            {
                keyManager.InitializeKey();
            }

            if ((string.IsNullOrEmpty(this._key) && keyManager.CheckOfflineRegistrationKey(enteredKey))
                || (!string.IsNullOrEmpty(this._key) && keyManager.CheckOfflineRegistrationKey(this._key, enteredKey)))
            {
                this.Saved = true;
                this.Close();
            }
            else
            {
                if (this._tries < MAX_TRIES)
                {
                    // The message is rebuilt from the contact text, a blank line and the remaining
                    // attempts; after the second failure, for example, that count is 8.
                    StringBuilder stringBuilder = new StringBuilder(this.GetContactString());
                    stringBuilder.AppendLine(" ");
                    stringBuilder.AppendLine(this._controlTranslator.TranslateCode("PopupEnterRegistrationKeyInvalidKey") + " " + (MAX_TRIES - this._tries).ToString() + " " + this._controlTranslator.TranslateCode("PopupEnterRegistrationKeyAttemptsRemaining"));
                    this.TextBlockEnterKey.Text = stringBuilder.ToString();
                }
                else
                {
                    // This branch is reached on the tenth failed click, because _tries is counted
                    // before the check.
                    new ExceptionLog("Error: Too many invalid offline registration keys entered.", this._configuration.LogPath);
                    System.Windows.Forms.MessageBox.Show(this._controlTranslator.TranslateCode("PopupEnterRegistrationKeyWrongKeys"), this._controlTranslator.TranslateCode("PopupEnterRegistrationKeyWrongKeysTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.Block1.Text = string.Empty;
                    this.Close();
                }
            }
        }

        private string GetContactString()
        {
            StringBuilder textbuilder = new StringBuilder();
            textbuilder.AppendLine(this._controlTranslator.TranslateCode("PopupEnterOfflineRegistrationKeyText"));
            textbuilder.AppendLine(" ");
            // Each contact line pairs a translated label with a distributor constant, separated by
            // one space.
            textbuilder.AppendLine(string.Format("{0} {1}", this._controlTranslator.TranslateCode("FormTel"), AppDataFiles.DISTRIBUTOR_PHONENUMBER));
            textbuilder.AppendLine(string.Format("{0} {1}", this._controlTranslator.TranslateCode("FormEmail"), AppDataFiles.DISTRIBUTOR_EMAIL));
            textbuilder.AppendLine(string.Format("{0} {1}", this._controlTranslator.TranslateCode("FormWebAddress"), AppDataFiles.DISTRIBUTOR_WEB));

            return textbuilder.ToString();
        }

        private void TranslateControls()
        {
            this.Title = this._controlTranslator.TranslateCode("PopupEnterOfflineRegistrationKeyTitle");
            // The contact text built by GetContactString is passed in as the text block's content.
            this._controlTranslator.TranslateTextBlock(this.TextBlockEnterKey, this.GetContactString());
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(this.ButtonOk, "ButtonOK");
        }

        private void SetOkButtonEnabled()
        {
            // OK is enabled only at exactly four characters. Block_TextChanged stops the block
            // from growing past that.
            if ((this.Block1.Text.Length == 4))
            {
                this.ButtonOk.IsEnabled = true;
                this.ButtonOk.Focus();
            }
            else
            {
                this.ButtonOk.IsEnabled = false;
            }
        }

        private void Block_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Anything longer than three characters is cut to its first four, so the block never
            // holds more than four.
            if (((TextBox)sender).Text.Length > 3)
            {
                ((TextBox)sender).Text = ((TextBox)sender).Text.Substring(0, 4);
            }
            this.SetOkButtonEnabled();
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Block1.Text = string.Empty;
            this.Close();
        }
        #endregion [Events]
    }
}
