/*
 * Collects an installation key, typed or pasted as four five-character blocks, plus a second slave
 * key in four more blocks unless the window runs in master-only mode. Each TextChanged handler
 * caps its block at five characters and moves focus to the next block. A pasted 20-character key,
 * with dashes and spaces ignored, is split across all four blocks. OK is enabled only when every
 * required block holds five characters, and clicking it checks the keys with
 * KeyManager.CheckInstallationKey. After ten failed attempts the window logs the failure, shows an
 * error box, clears the first master block and closes.
 */
using IxriNo.DataWarehouse.Controller;
using CyraRex.Initialize.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using DataObject = System.Windows.DataObject;
using DataObjectPastingEventArgs = System.Windows.DataObjectPastingEventArgs;
using DataFormats = System.Windows.DataFormats;
using TextBox = System.Windows.Controls.TextBox;
using KeyManager = CyraRex.Initialize.Controller.KeyManager;

namespace CyraRex.Initialize
{
    public partial class EnterKey : Window
    {
        #region [Dependencies]
        private Configuration _configuration;
        #endregion [Dependencies]

        #region [Properties]
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Number of OK clicks allowed. _tries is raised before each check, so after the first
        /// failure the window reports 9 attempts left.
        /// </summary>
        private const int MAX_TRIES = 10;
        private int _tries;
        /// <summary>
        /// True hides the slave key grid and validates the master key on its own.
        /// </summary>
        private bool _masterOnly;
        /// <summary>
        /// MasterBlock_TextChanged sets this while it truncates a block and moves focus, and clears
        /// it when that handler ends. The constructor waits on it after pre-filling the master key.
        /// </summary>
        private bool _pasting;

        public string MasterKey
        {
            get
            {
                return this.AssambleMasterKey();
            }
        }

        /// <summary>
        /// Joins the four master blocks and upper-cases them, so abcde, fghij, klmno and pqrst give
        /// ABCDEFGHIJKLMNOPQRST. If any block is empty the result is the empty string, which is
        /// also what a cancelled or locked-out window returns.
        /// </summary>
        private string AssambleMasterKey()
        {
            var key = string.Empty;
            if (!string.IsNullOrEmpty(this.MasterBlock1.Text) && !string.IsNullOrEmpty(this.MasterBlock2.Text)
                && !string.IsNullOrEmpty(this.MasterBlock3.Text) && !string.IsNullOrEmpty(this.MasterBlock4.Text))
            {
                key = this.MasterBlock1.Text.ToUpper() + this.MasterBlock2.Text.ToUpper() + this.MasterBlock3.Text.ToUpper() + this.MasterBlock4.Text.ToUpper();
            }
            return key;
        }

        public string SlaveKey
        {
            get
            {
                return this.AssambleSlaveKey();
            }
        }

        /// <summary>
        /// Builds the slave key the same way: all four slave blocks must be non-empty, otherwise
        /// the empty string is returned.
        /// </summary>
        private string AssambleSlaveKey()
        {
            var key = string.Empty;
            if (!string.IsNullOrEmpty(this.SlaveBlock1.Text) && !string.IsNullOrEmpty(this.SlaveBlock2.Text)
                && !string.IsNullOrEmpty(this.SlaveBlock3.Text) && !string.IsNullOrEmpty(this.SlaveBlock4.Text))
            {
                key = this.SlaveBlock1.Text.ToUpper() + this.SlaveBlock2.Text.ToUpper() + this.SlaveBlock3.Text.ToUpper() + this.SlaveBlock4.Text.ToUpper();
            }
            return key;
        }
        #endregion [Properties]

        #region [Constructor]
        /// <summary>
        /// Initializes a new instance of the EnterKey window.
        /// </summary>
        public EnterKey(Configuration configuration, bool masterOnly = false)
        {
            this.InitializeComponent();
            this._configuration = configuration;
            CultureControls.InitializeCulture(configuration);

            this._controlTranslator = ControlTranslator.Instance(configuration);
            this.TranslateControls();

            // Only the first block of each key gets a paste handler. A full key is spread across
            // the blocks only when it is pasted into that first block.
            DataObject.AddPastingHandler(this.MasterBlock1, this.OnMasterKeyPaste);
            DataObject.AddPastingHandler(this.SlaveBlock1, this.OnSlaveKeyPaste);
            this._masterOnly = masterOnly;
            if (masterOnly)
            {
                this.GridSlaveKey.Visibility = Visibility.Collapsed;
            }

            // A master key stored in the configuration is pre-filled. The loop then sleeps in 100
            // ms steps until _pasting is false, and focus moves to the first slave block.
            if (!string.IsNullOrEmpty(configuration.TempMasterKey))
            {
                this.PasteMasterKey(configuration.TempMasterKey);
                while (_pasting)
                {
                    System.Threading.Thread.Sleep(100);
                }

                this.SlaveBlock1.Focus();
            }

            // OK is disabled here even if the pre-filled key already enabled it. It becomes
            // enabled again only on the next text change.
            this.ButtonOk.IsEnabled = false;

            SplashScreenFactory.StopSplashScreen(true, this);
        }

        #endregion //Constructor
        #region [Methods]
        private void TranslateControls()
        {
            this.Title = this._controlTranslator.TranslateCode("PopupEnterInstallationKeyTitle");
            this._controlTranslator.TranslateTextBlock(this.TextBlockEnterKey, "PopupEnterInstallationKey");
            this._controlTranslator.TranslateLabel(this.LabelMasterKey,"FormMasterKey");
            this._controlTranslator.TranslateLabel(this.LabelSlaveKey, "FormSlaveKey");
            this._controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            this._controlTranslator.TranslateButton(this.ButtonOk, "ButtonOK");
        }
        #endregion [Methods]

        #region [Events]
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the first block makes MasterKey return the empty string, so the caller sees
            // no key after Cancel.
            this.MasterBlock1.Text = string.Empty;
            this.Close();
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            // The attempt is counted before validation, so the first failed click leaves MAX_TRIES
            // - 1 attempts.
            this._tries++;
            if (this._masterOnly)
            {
                this.ValidateKey(this.MasterKey);
            }
            else
            {
                this.ValidateKey(this.MasterKey, this.SlaveKey);
            }
        }

        private void ValidateKey(string masterKey)
        {
            if (KeyManager.CheckInstallationKey(masterKey))
            {
                this.Close();
            }
            else
            {
                if (this._tries < MAX_TRIES)
                {
                    // Example: after the third failed click _tries is 3, so the message shows 7
                    // between the two translated phrases.
                    this.TextBlockEnterKey.Text = this._controlTranslator.TranslateCode("PopupEnterInstallationKeyInvalidKey") + " " + (MAX_TRIES - this._tries).ToString() + " " + this._controlTranslator.TranslateCode("PopupEnterInstallationKeyAttemptsRemaining");
                }
                else
                {
                    // On the tenth failure the window logs to the configured log path and shows an
                    // error box. It then clears the first master block so MasterKey reads as
                    // empty, and closes.
                    new ExceptionLog("Error: Too many invalid keys entered.", this._configuration.LogPath);
                    System.Windows.Forms.MessageBox.Show(this._controlTranslator.TranslateCode("PopupEnterInstallationKeyWrongKeys"), this._controlTranslator.TranslateCode("PopupEnterInstallationKeyWrongKeysTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.MasterBlock1.Text = string.Empty;
                    this.Close();
                }
    
            }

        }
        private void ValidateKey(string masterKey, string slaveKey)
        {
            // Both keys must pass the check and must differ. Entering the same key in both fields
            // counts as a failure and uses up an attempt.
            if (masterKey != slaveKey && KeyManager.CheckInstallationKey(masterKey) && KeyManager.CheckInstallationKey(slaveKey))
            {
                this.Close();
            }
            else
            {
                if (this._tries < MAX_TRIES)
                {
                    this.TextBlockEnterKey.Text = this._controlTranslator.TranslateCode("PopupEnterInstallationKeyInvalidKey") + " " + (MAX_TRIES - this._tries).ToString() + " " + this._controlTranslator.TranslateCode("PopupEnterInstallationKeyAttemptsRemaining");
                }
                else
                {
                    new ExceptionLog("Error: Too many invalid keys entered.", this._configuration.LogPath);
                    System.Windows.Forms.MessageBox.Show(this._controlTranslator.TranslateCode("PopupEnterInstallationKeyWrongKeys"), this._controlTranslator.TranslateCode("PopupEnterInstallationKeyWrongKeysTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this.MasterBlock1.Text = string.Empty;
                    this.Close();
                }

            }

        }
        /// <summary>
        /// Enables OK and moves focus to it only when each required block has exactly five
        /// characters. In master-only mode that means the four master blocks; otherwise it means
        /// all eight blocks. Any other state disables OK.
        /// </summary>
        private void SetOkButtonEnabled()
        {
            if (this._masterOnly && this.MasterBlock1.Text.Length == 5 && this.MasterBlock2.Text.Length == 5 
                && this.MasterBlock3.Text.Length == 5 && this.MasterBlock4.Text.Length == 5)
            {
                this.ButtonOk.IsEnabled = true;
                this.ButtonOk.Focus();
            }
            else if (!this._masterOnly && this.MasterBlock1.Text.Length == 5 && this.MasterBlock2.Text.Length == 5
                && this.MasterBlock3.Text.Length == 5 && this.MasterBlock4.Text.Length == 5
                && this.SlaveBlock1.Text.Length == 5 && this.SlaveBlock2.Text.Length == 5
                && this.SlaveBlock3.Text.Length == 5 && this.SlaveBlock4.Text.Length == 5)
            {
                this.ButtonOk.IsEnabled = true;
                this.ButtonOk.Focus();
            }
            else
            {
                this.ButtonOk.IsEnabled = false;
            }
        }

        private void OnMasterKeyPaste(object sender, DataObjectPastingEventArgs e)
        {
            // Clipboard data that is not Unicode text is left to the default paste handling
            // without splitting.
            var isText = e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true);
            if (!isText)
            {
                return;
            }

            var text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            this.PasteMasterKey(text);
        }
        private void PasteMasterKey(string key)
        {
            // Dashes and spaces are dropped first, so ABCDE-FGHIJ-KLMNO-PQRST (23 characters)
            // becomes 20 characters and fills the four blocks five at a time. Any other length
            // leaves the blocks unchanged.
            key = key.Replace("-", "");
            key = key.Replace(" ", "");
            if (key.Length == 20)
            {
                this.MasterBlock1.Text = key.Substring(0, 5);
                this.MasterBlock2.Text = key.Substring(5, 5);
                this.MasterBlock3.Text = key.Substring(10, 5);
                this.MasterBlock4.Text = key.Substring(15, 5);
            }
        }

        private void OnSlaveKeyPaste(object sender, DataObjectPastingEventArgs e)
        {
            var isText = e.SourceDataObject.GetDataPresent(DataFormats.UnicodeText, true);
            if (!isText)
            {
                return;
            }

            var text = e.SourceDataObject.GetData(DataFormats.UnicodeText) as string;
            // Applies the same clean-up and 20-character split as PasteMasterKey to the slave
            // blocks.
            text = text.Replace("-", "");
            text = text.Replace(" ", "");
            if (text.Length == 20)
            {
                this.SlaveBlock1.Text = text.Substring(0, 5);
                this.SlaveBlock2.Text = text.Substring(5, 5);
                this.SlaveBlock3.Text = text.Substring(10, 5);
                this.SlaveBlock4.Text = text.Substring(15, 5);
            }
        }

        private void MasterBlock_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Five or more characters means the block is full. The text is cut to its first five
            // characters and focus jumps to the next block; the last master block passes focus to
            // the first slave block.
            if (((TextBox)sender).Text.Length > 4)
            {
                this._pasting = true;
                ((TextBox)sender).Text = ((TextBox)sender).Text.Substring(0, 5);
                switch (((TextBox)sender).Name)
                {
                    case "MasterBlock1":
                        this.MasterBlock2.Focus();
                        break;
                    case "MasterBlock2":
                        this.MasterBlock3.Focus();
                        break;
                    case "MasterBlock3":
                        this.MasterBlock4.Focus();
                        break;
                    case "MasterBlock4":
                        this.SlaveBlock1.Focus();
                        break;
                }
            }
            this.SetOkButtonEnabled();
            // The flag is cleared on every call, whether or not a block was truncated.
            this._pasting = false;
        }

        private void SlaveBlock_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Uses the same five-character cap and focus chain as the master blocks. The last
            // slave block has no next block, so focus stays there.
            if (((TextBox)sender).Text.Length > 4)
            {
                ((TextBox)sender).Text = ((TextBox)sender).Text.Substring(0, 5);
                switch (((TextBox)sender).Name)
                {
                    case "SlaveBlock1":
                        this.SlaveBlock2.Focus();
                        break;
                    case "SlaveBlock2":
                        this.SlaveBlock3.Focus();
                        break;
                    case "SlaveBlock3":
                        this.SlaveBlock4.Focus();
                        break;
                }
            }
            this.SetOkButtonEnabled();
        }
        #endregion [Events]
    }
}
