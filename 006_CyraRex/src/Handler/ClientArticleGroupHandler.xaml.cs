/*
 * Dialog for creating or editing a client article group, which holds a client and a maximum
 * discount. Both constructors run Initialize first, which builds the controls, translates them,
 * wires commands and shortcuts and fills the client list. After that they either set up a fresh
 * group or load an existing one. Save copies the control values back into the group, and the Saved
 * property tells the caller whether to keep the result. Closing without saving can ask the user
 * whether to save, depending on a per-user setting.
 */
using IxriNo.Visuals.Controller;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;

namespace CyraRex.Handler
{
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Controller;

    /// <summary>
    /// Interaction logic for ClientArticleGroupHandler.xaml
    /// </summary>
    public partial class ClientArticleGroupHandler : Window
    {
        private DataCollection _dataCollection;
        /// <summary>
        /// Set to true only after Save has run from the button, a shortcut or the closing question,
        /// so the caller can tell a confirmed edit from a cancelled one.
        /// </summary>
        public bool Saved { get; private set; }
        public ClientArticleGroup ClientArticleGroup { get; private set; }


        private void HandleCommandBindings()
        {
            // Routing the command to the click handler lets buttons and keyboard shortcuts share
            // one code path.
            CommandBinding binding = new CommandBinding(CommandSave,
                (sender, e) => ButtonSave_Click(sender, new RoutedEventArgs()));
            this.CommandBindings.Add(binding);
            this.ButtonSave.Command = CommandSave;

            binding = new CommandBinding(CommandCancel,
                (sender, e) => ButtonCancel_Click(sender, new RoutedEventArgs()));
            this.CommandBindings.Add(binding);
            this.ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Ctrl+Return both save, while Escape alone cancels.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        /// <summary>
        /// These field initializers run before any constructor body, so both commands already exist
        /// when HandleCommandBindings is called from Initialize.
        /// </summary>
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();


        public ClientArticleGroupHandler(DataCollection dataCollection)
        {
            this.Initialize(dataCollection);

            // A new group starts loaded, not stored and unchanged, so Save will not mark it as
            // changed.
            this.ClientArticleGroup = new ClientArticleGroup();
            this.ClientArticleGroup.IsLoaded = true;
            this.ClientArticleGroup.IsStored = false;
            this.ClientArticleGroup.HasChanged = false;

            // Preselects the current client. The group's own Client stays unset until Save reads
            // the combo box.
            this.ComboBoxClient.SelectedItem = this._dataCollection.CurrentClient;
        }

        public ClientArticleGroupHandler(DataCollection dataCollection, ClientArticleGroup clientArticleGroup)
        {
            this.Initialize(dataCollection);

            this.ClientArticleGroup = clientArticleGroup;

            this.ComboBoxClient.SelectedItem = this.ClientArticleGroup.Client;
            this.NumericMaximumDiscount.Value = this.ClientArticleGroup.MaximumDiscount;
        }

        private void Initialize(DataCollection dataCollection)
        {
            // Must come first, because every later step uses controls created by the XAML.
            this.InitializeComponent();

            this._dataCollection = dataCollection;

            this.TranslateControls();
            this.HandleCommandBindings();

            // The list is filled here, before either constructor chooses SelectedItem.
            this.ComboBoxClient.ItemsSource = this._dataCollection.Clients;
            // The discount field shows as many decimals as the default setting gives.
            this.NumericMaximumDiscount.Decimals = dataCollection.IxriNoSettings.DefaultDecimals;
        }

        private void TranslateControls()
        {
            this.Title = this._dataCollection.Configuration.TranslationCollection.GetTranslation("TabItemClients");

            this.LabelClient.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormClient");
            this.LabelMaximumDiscount.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormMaximumDiscount");

            this.ButtonSave.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            this.ButtonCancel.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        }

        private bool Save()
        {
            // If nothing is selected, the cast with as gives null, and that is what is stored.
            this.ClientArticleGroup.Client = this.ComboBoxClient.SelectedItem as Client;
            this.ClientArticleGroup.MaximumDiscount = this.NumericMaximumDiscount.Value;

            // Only groups that already exist in storage are flagged as changed. New ones are
            // identified by IsStored being false.
            if (this.ClientArticleGroup.IsStored)
            {
                this.ClientArticleGroup.HasChanged = true;
            }

            return true;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this.Saved = true;
                    // Close raises Window_Closing, and since Saved is already true the save
                    // question is skipped.
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                // On an exception the error is logged and the window stays open.
                exc.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);

                this.Activate();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (this.Owner != null)
                {
                    // Focus goes back to the owning window, if there is one, after this dialog
                    // closes.
                    this.Owner.Activate();
                }                
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question appears only if saving is possible, the current user has asked for
                // it and nothing was saved yet. The user setting comes from
                // DataCollection.CurrentInstance, not from _dataCollection.
                if (this.ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && this.Saved == false)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    // Yes saves and closes, No closes without saving, and Cancel keeps the window
                    // open by setting e.Cancel.
                    if (result == MessageBoxResult.Yes)
                    {
                        if (this.Save())
                        {
                            this.Saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }
    }
}
