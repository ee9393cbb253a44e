/*
 * Lets the user enter a new mileage for one article and store it, while holding a synchronization
 * lock on that article so others cannot edit it at the same time. Construction sets up
 * translations and commands. Passing an article selects it, which first releases any lock this
 * window holds. It then either takes the lock or, when the article is already locked, switches the
 * form to read-only with a notice. Saving validates the input, writes the mileage to the article
 * and hands it to the storing processor. Closing may ask whether to save, depending on the user's
 * setting, and releases the lock unless the close is cancelled.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleMileAgeAssignmentHandler : Window
    {
        private IArticleChooseManager _articleChooseManager;

        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;
        /// <summary>
        /// Used to query, take and release the lock on SelectedArticle; it is built over the
        /// current DataCollection in Initialize.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncDAO;

        public ArticleInstance SelectedArticle { get; private set; }

        /// <summary>
        /// Set only after a successful save, so the caller can tell a save from a plain close and
        /// closing skips the save question.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// True only while this window holds the lock on SelectedArticle; ReleaseWindow checks it
        /// so that a lock held by someone else is never released from here.
        /// </summary>
        private bool _lockedByMe;
        /// <summary>
        /// Saving is only possible in single mode, both through the save command and through the
        /// closing question.
        /// </summary>
        private bool _singleMode;

        #region Command Bindings

        RoutedCommand CommandSave = new RoutedCommand();
        RoutedCommand CommandClose = new RoutedCommand();

        #endregion

        #region Constructor

        /// <summary>
        /// Opens with no article selected, so the form stays read-only: only LockWindow and
        /// ReleaseWindow clear the read-only flag, and both need a selected article.
        /// </summary>
        public ArticleMileAgeAssignmentHandler(IArticleChooseManager articleChooseManager, bool singleMode = false)
        {
            InitializeComponent();
            Initialize(articleChooseManager, singleMode);
        }

        public ArticleMileAgeAssignmentHandler(IArticleChooseManager articleChooseManager, ArticleInstance article, bool singleMode)
        {
            InitializeComponent();
            Initialize(articleChooseManager, singleMode);
            // Selecting must come after Initialize, because SelectArticle needs the sync object
            // and the data collection created there.
            SelectArticle(article);
        }

        #endregion

        private void Initialize(IArticleChooseManager articleChooseManager, bool singleMode)
        {
            _articleChooseManager = articleChooseManager;
            _dataCollection = DataCollection.CurrentInstance;
            _syncDAO = new SynchronizingLogDataAccessObject(_dataCollection);
            _singleMode = singleMode;

            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            _controlTranslator = ControlTranslator.Instance(_dataCollection);
            _controlTranslator.TranslateWindow(this, "TitleAssignMileage");

            _controlTranslator.TranslateLabel(LabelArticle, "FormArticle");
            _controlTranslator.TranslateLabel(LabelArticleNumber, "FormArticleNumber");
            _controlTranslator.TranslateLabel(LabelMileageOldValue, "FormMileageOldValue");
            _controlTranslator.TranslateLabel(LabelMileageNewValue, "FormMileageNewValue");

            _controlTranslator.TranslateButton(ButtonSave, "ButtonSave");
            _controlTranslator.TranslateButton(ButtonClose, "ButtonClose");
        }

        #region HandleCommandBindings

        private void HandleCommandBindings()
        {
            // WPF polls CanSave to enable ButtonSave, and the same command backs the Ctrl+Enter
            // gesture, so the button and the key are enabled under the same conditions.
            CommandBinding _commandBindingSave = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            CommandBindings.Add(_commandBindingSave);
            ButtonSave.Command = CommandSave;

            CommandBinding _commandBindingClose = new CommandBinding(CommandClose, ButtonClose_Click);
            CommandBindings.Add(_commandBindingClose);
            ButtonClose.Command = CommandClose;

            // key gestures
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandClose);
        }

        /// <summary>
        /// Requires an editable form (the lock is held here), single mode, a selected article and
        /// non-empty text in the new-value box; the text is only parsed later, in IsValid.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly && _singleMode && SelectedArticle != null && !string.IsNullOrEmpty(TextBoxMileageNewValue.Text);
        }

        #endregion

        /// <summary>
        /// Starts read-only until LockWindow obtains the lock, so nothing can be saved before an
        /// article is locked by this window.
        /// </summary>
        private bool _isReadOnly = true;

        /// <summary>
        /// The notice is shown only for a read-only form with a non-empty message; every other call
        /// hides it.
        /// </summary>
        private void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            _isReadOnly = isReadOnly;

            // read only notice
            if (isReadOnly && !(readOnlyMessage is null || readOnlyMessage == string.Empty))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }
        }

        #region UI Event

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;

                // On success the window closes with Saved set; otherwise the collected messages
                // appear in a popup and the window stays open.
                if (IsValid(ref errorMessage))
                {
                    Save();
                    Saved = true;
                    Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        #endregion

        #region Augment / Validation

        /// <summary>
        /// The previous lock must be released before SelectedArticle is replaced, because
        /// ReleaseWindow acts on whatever SelectedArticle currently refers to.
        /// </summary>
        private void SelectArticle(ArticleInstance article)
        {
            ReleaseWindow();
            SelectedArticle = article;

            TextBoxArticle.Text = article?.Summary?.Name;
            TextBoxArticleNumber.Text = article?.ArticleNumber;
            // Mileage is only read for a non-null article; a null article blanks all three fields.
            TextBoxMileageOldValue.Text = article == null
                ? null
                : article.Mileage.ToString();

            GridSavedInfo.Visibility = Visibility.Collapsed;
            LockWindow();
        }

        /// <summary>
        /// Both checks always run, so with no article and a new value of "abc" the result is false
        /// and both translated messages are joined without a separator. A value such as "12.5"
        /// fails int.TryParse and is rejected.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;

            StringBuilder message = new StringBuilder();

            // article
            if (SelectedArticle == null)
            {
                isValid = false;
                message.Append($"{_controlTranslator.TranslateCode("ErrorMessageInvalidArticle")}");
            }

            // mileage
            int value = 0;
            // An empty box short-circuits before parsing; the parsed value itself is not used.
            if (string.IsNullOrEmpty(TextBoxMileageNewValue.Text) || !int.TryParse(TextBoxMileageNewValue.Text, out value))
            {
                isValid = false;
                message.Append($"{_controlTranslator.TranslateCode("ErrorMessageInvalidMileage")}");
            }

            errorMessage = message.ToString();

            return isValid;
        }

        /// <summary>
        /// Relies on IsValid having passed, since SelectedArticle is used without a null check;
        /// HasChanged is set before the article goes to StoringProcessor.HandleStorable.
        /// </summary>
        private void Save()
        {
            SelectedArticle.Mileage = TextBoxMileageNewValue.Text.ToDecimal();
            SelectedArticle.HasChanged = true;
            StoringProcessor.HandleStorable(SelectedArticle);
        }

        private void ClearUI()
        {
            ReleaseWindow();
            SelectedArticle = null;

            TextBoxArticle.Text = null;
            TextBoxArticleNumber.Text = null;
            TextBoxMileageOldValue.Text = null;
            TextBoxMileageNewValue.Text = null;
        }
        #endregion
        /// <summary>
        /// Releases only a lock this window took, then makes the form editable and clears the flag,
        /// so a second call does nothing.
        /// </summary>
        private void ReleaseWindow()
        {
            if (_lockedByMe && SelectedArticle != null)
            {
                _syncDAO.ReleaseObject(SelectedArticle);
                EnableReadOnlyForm(false);
                _lockedByMe = false;
            }
        }

        private void LockWindow()
        {
            if (SelectedArticle != null)
            {
                string lockingUser = null;

                // ObjectIsLocked fills lockingUser, which is appended in parentheses to the
                // translated notice.
                if (_syncDAO.ObjectIsLocked(SelectedArticle, ref lockingUser))
                {
                    EnableReadOnlyForm(true, $"{_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({lockingUser})");
                    _lockedByMe = false;
                }
                else
                {
                    // The article is not locked, so take the lock and make the form editable.
                    _syncDAO.LockObject(SelectedArticle);
                    EnableReadOnlyForm(false);
                    _lockedByMe = true;
                }
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this window to the front once it has loaded.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                Activate();
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        /// <summary>
        /// Returns focus to the owner window, if there is one, after this window closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exc)
            {
                exc.Log();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Asks only when the user's setting requests it and nothing has been saved yet, so
                // a close that follows ButtonSave_Click goes straight through.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None);
                    // Yes saves only for an editable form in single mode; otherwise the window
                    // closes without saving, as it does on No. Invalid input shows the errors and
                    // cancels the close, and Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes && !_isReadOnly && _singleMode)
                    {
                        string errorMessage = null;

                        if (IsValid(ref errorMessage))
                        {
                            Save();
                            Saved = true;
                        }
                        else
                        {
                            PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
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
            finally
            {
                // Runs even when the try block threw, so the lock is released whenever the window
                // actually closes.
                if (!e.Cancel)
                {
                    ReleaseWindow();
                }
            }
        }
    }
}
