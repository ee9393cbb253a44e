/*
 * Shows a window for checking one device-check article: it labels and fills in the article's name,
 * serial number, scan codes and broken state, then builds one tab per check template, each holding
 * a DeviceCheckArticleUserControl. Saving runs through the save button, Ctrl+S or Ctrl+Enter and
 * first asks for confirmation. It then validates every tab, writes the broken flag and description
 * back to the article, marks it done and asks each tab to save itself. The _saved flag set on
 * success is read by Window_Closing, so closing after a save skips the save question, while
 * closing otherwise may offer to save, keep the window open, or discard.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für DeviceCheckArticleHandler.xaml
    /// </summary>
    public partial class DeviceCheckArticleHandler : Window
    {
        /// <summary>
        /// Used for the title and the dialogs; most labels instead read translations from
        /// DataCollection.CurrentInstance.
        /// </summary>
        private DataCollection _dataCollection;

        /// <summary>
        /// Becomes true only after a Save succeeds, from the save button or from the closing
        /// question; callers read it through Saved to learn whether the article was stored.
        /// </summary>
        private bool _saved = false;
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Save writes IsBroken, IsBrokenDescription and IsDone on the object held here.
        /// </summary>
        public DeviceCheckArticle DeviceCheckArticle { get; private set; }

        private void HandleCommandBindings()
        {
            // Routes the save command to ButtonSave_Click, so the button, Ctrl+S and Ctrl+Enter
            // all take the same confirm-and-save path.
            var commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click);
            this.CommandBindings.Add(commandBindingSave);
            ButtonSave.Command = CommandSave;
            var commandBindingCancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBindingCancel);
            ButtonCancel.Command = CommandCancel;

            this.AddKeyGesture(Key.S, ModifierKeys.Control, CommandSave);
            this.AddKeyGesture(Key.Return, ModifierKeys.Control, CommandSave);
            // Escape only closes the window; any save question comes from Window_Closing.
            this.AddKeyGesture(Key.Escape, ModifierKeys.None, CommandCancel);
        }


        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();


        /// <summary>
        /// Maps each tab to its control; the keys are the tabs shown, and the values are what
        /// IsValid and Save walk over.
        /// </summary>
        private Dictionary<TabItem, DeviceCheckArticleUserControl> _dictionaryTabItems = new Dictionary<TabItem, DeviceCheckArticleUserControl>();

        public DeviceCheckArticleHandler(DataCollection dataCollection, DeviceCheckArticle deviceCheckArticle)
        {
            InitializeComponent();

            this._dataCollection = dataCollection;
            this.DeviceCheckArticle = deviceCheckArticle;


            this.HandleCommandBindings();

            this.Title = dataCollection.Configuration.TranslationCollection.GetTranslation("TitleDeviceCheckArticleHandler");

            LabelArticle.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormName");
            LabelArticleSerialNumber.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormSerialNumber");
            LabelArticleScanCodes.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormScanCodes");
            // Without an article instance the name, serial number and scan code value labels are
            // left unset.
            if (DeviceCheckArticle.ArticleInstance != null)
            {
                LabelArticleValue.Content = string.Format("{0} ({1})", DeviceCheckArticle.ArticleInstance.Summary.Name, DeviceCheckArticle.ArticleInstance.ArticleNumber);
                LabelArticleValueSerialNumber.Content = DeviceCheckArticle.ArticleInstance.SerialNumber;
                LabelArticleValueScanCodes.Content = DeviceCheckArticle.ArticleInstance.ScanCodesColumn;
            }
            LabelIsBroken.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormIsBroken");
            LabelIsBrokenDescription.Content = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("FormErrorDescription");

            ButtonSave.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonSave");
            ButtonCancel.Text = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ButtonCancel");

            // The box starts ticked when either the check or the instance itself is marked broken;
            // with IsBroken false and ArticleInstance.IsBroken true it still shows ticked, and
            // saving then stores true on the check.
            CheckBoxIsBroken.IsChecked = DeviceCheckArticle.IsBroken || (DeviceCheckArticle.ArticleInstance != null && DeviceCheckArticle.ArticleInstance.IsBroken);
            TextBoxIsBrokenDescription.Text = DeviceCheckArticle.IsBrokenDescription;
            CheckBoxIsBroken.IsEnabled = DeviceCheckArticle.IsEditable;
            TextBoxIsBrokenDescription.IsEnabled = DeviceCheckArticle.IsEditable;
            // For a read-only article the save button stays disabled, and Window_Closing reads
            // that state to skip the save question.
            ButtonSave.IsEnabled = DeviceCheckArticle.IsEditable;

            CreateTabs();
        }

        private void CreateTabs()
        {
            int counter = 0;
            // Templates are added in order of name; a missing template gives a null name, which
            // sorts before named ones.
            foreach (ArticleSummaryDeviceCheckTemplate articleSummaryDeviceCheckTemplate in DeviceCheckArticle.ArticleSummaryDeviceCheckTemplates.OrderBy(t=>t.DeviceCheckTemplate?.Name))
            {
                // Counting from 1 gives each tab a unique name (TabItem_1, TabItem_2, …), since
                // headers may repeat or be null.
                counter++;

                DeviceCheckArticleUserControl deviceCheckArticleUserControl = new DeviceCheckArticleUserControl(this, DeviceCheckArticle, articleSummaryDeviceCheckTemplate);

                TabItem newTabItem = new TabItem();

                String dcatName = articleSummaryDeviceCheckTemplate.DeviceCheckTemplate?.Name;

                newTabItem.Header = dcatName;
                newTabItem.Name = String.Format("TabItem_{0}", counter);
                newTabItem.Content = deviceCheckArticleUserControl;


                _dictionaryTabItems.Add(newTabItem, deviceCheckArticleUserControl);
            }

            // Clearing ItemsSource first makes the tab control rebind to the key collection.
            TabControlCarts.ItemsSource = null;
            TabControlCarts.ItemsSource = _dictionaryTabItems.Keys;
        }

        /// <summary>
        /// Checks the inputs and saves them.
        /// </summary>
        private bool Save()
        {
            string errorMessage = string.Empty;
            bool successfullySaved = true;
            // Validation gates every write: if any tab is invalid, nothing on the article changes
            // and the popup shows that tab's message.
            if (IsValid(ref errorMessage))
            {
                DeviceCheckArticle.IsBroken = CheckBoxIsBroken.IsChecked.Value;
                DeviceCheckArticle.IsBrokenDescription = TextBoxIsBrokenDescription.Text;

                DeviceCheckArticle.IsDone = true;

                // Every tab is asked to save even after one fails, so a single failure returns
                // false while the other tabs are still saved.
                foreach (DeviceCheckArticleUserControl deviceCheckArticleUserControl in _dictionaryTabItems.Values)
                {
                    if (!deviceCheckArticleUserControl.Save())
                    {
                        successfullySaved = false;
                    }
                }
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, DataCollection.CurrentInstance, errorMessage);
                successfullySaved = false;
            }

            return successfullySaved;
        }

        /// <summary>
        /// Checks wether the inputs are valid.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            // Stops at the first invalid tab, so errorMessage carries only that tab's message;
            // with no tabs the input counts as valid.
            foreach (DeviceCheckArticleUserControl deviceCheckArticleUserControl in _dictionaryTabItems.Values)
            {
                if (!deviceCheckArticleUserControl.IsValid(ref errorMessage))
                {
                    return false;
                }
            }
            return true;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only an OK answer goes on; any other answer leaves the window open and the
                // article unchanged.
                if (PopupControls.OkCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSetDeviceCheckArticleToDone"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineSetDeviceCheckArticleToDone")) == MessageBoxResult.OK)
                {
                    if (this.Save())
                    {
                        // _saved is set before Close so that Window_Closing sees Saved as true and
                        // does not ask again; after a failed save the window stays open.
                        this._saved = true;
                        this.Close();
                    }
                }
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closing still runs Window_Closing, which may ask to save or keep the window
                // open.
                this.Close();
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();

                this.Activate();
            }
            catch (System.Exception exc)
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
                    // Gives focus back to the owning window, if there is one.
                    this.Owner.Activate();
                }
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // The question appears only when the article is editable, the current user has
                // chosen to be asked, and nothing was saved yet.
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var close = PopupControls.YesNoCancelDialogue(this, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // Yes saves and closes, but a failed save keeps the window open; No closes
                    // without saving; Cancel keeps the window open.
                    if (close == MessageBoxResult.Yes)
                    {
                        if (Save())
                        {
                            this._saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (close == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (System.Exception exc)
            {
                exc.Log();
            }
        }
    }
}
