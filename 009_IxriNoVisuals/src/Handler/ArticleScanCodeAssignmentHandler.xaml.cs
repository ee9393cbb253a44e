/*
 * Lets the user attach a new scan code and/or a serial number to an article instance while holding
 * a sync lock on that article. Each constructor runs Initialize, which sets up translations,
 * command bindings, grid columns and the visible button for the mode. An article comes from the
 * chooser dialog, the search box or a constructor argument, and SelectArticle then fills the form
 * and calls LockWindow. In multi mode, Apply validates, saves and clears the form for the next
 * article. In single mode, Save validates, saves and closes the window, and Window_Closing may
 * offer a save before releasing the lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Filter;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    public partial class ArticleScanCodeAssignmentHandler : Window
    {
        #region Members

        /// <summary>
        /// Factory for the chooser dialog opened by ButtonSelectArticle_Click; set once by
        /// Initialize.
        /// </summary>
        private IArticleChooseManager _articleChooseManager;

        /// <summary>
        /// These commands are bound in HandleCommandBindings; CanApply and CanSave enable Apply
        /// only in multi mode and Save only in single mode, while Close has no CanExecute handler
        /// and so is always enabled.
        /// </summary>
        private readonly RoutedCommand CommandApply = new RoutedCommand();
        private readonly RoutedCommand CommandSave = new RoutedCommand();
        private readonly RoutedCommand CommandClose = new RoutedCommand();

        private DataCollection _dataCollection;
        private ControlTranslator _controlTranslator;

        /// <summary>
        /// Starts true, so both Apply and Save stay disabled until an article is selected and
        /// LockWindow acquires its lock; it is set true again when another holder already has the
        /// lock.
        /// </summary>
        private bool _isReadOnly = true;

        /// <summary>
        /// Checks, takes and releases the lock on SelectedArticle; it is created in Initialize from
        /// the current DataCollection.
        /// </summary>
        private SynchronizingLogDataAccessObject _syncDAO;
        /// <summary>
        /// True only while this window holds the lock it took in LockWindow, so ReleaseWindow never
        /// releases a lock held by someone else.
        /// </summary>
        private bool _lockedByMe;

        /// <summary>
        /// Single mode saves one assignment and closes the window; multi mode applies the
        /// assignment, clears the form and stays open for the next article.
        /// </summary>
        private bool _singleMode;
        #endregion

        #region Properties

        /// <summary>
        /// Changed only through SelectArticle and ClearUI, so the lock state always follows this
        /// value.
        /// </summary>
        public ArticleInstance SelectedArticle { get; private set; }
        /// <summary>
        /// Set after each successful Save and never reset, even by ClearUI; callers can read it
        /// after the dialog closes, and it stops Window_Closing from asking to save.
        /// </summary>
        public bool Saved { get; private set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Opens with an empty form; the user must pick an article before either command is
        /// enabled.
        /// </summary>
        public ArticleScanCodeAssignmentHandler(IArticleChooseManager articleChooseManager, bool singleMode = false)
        {
            InitializeComponent();
            Initialize(articleChooseManager, singleMode);
        }

        /// <summary>
        /// Preselects the article, so the lock is attempted as soon as the window is built.
        /// </summary>
        public ArticleScanCodeAssignmentHandler(IArticleChooseManager articleChooseManager, ArticleInstance article, bool singleMode = false)
        {
            InitializeComponent();
            Initialize(articleChooseManager, singleMode);
            SelectArticle(article);
        }

        /// <summary>
        /// Prefills the scan code and moves focus to the article search, so the user only has to
        /// find the article the code belongs to.
        /// </summary>
        public ArticleScanCodeAssignmentHandler(IArticleChooseManager articleChooseManager, string newScanCode, bool singleMode)
        {
            InitializeComponent();
            Initialize(articleChooseManager, singleMode);
            TextBoxScanCode.Text = newScanCode;
            this.TextBoxArticleSearch.Focus();
        }

        /// <summary>
        /// _dataCollection must be assigned before TranslateControls and
        /// InitializeDataGridScanCodes run, because both read it.
        /// </summary>
        private void Initialize(IArticleChooseManager articleChooseManager, bool singleMode)
        {
            _articleChooseManager = articleChooseManager;

            _dataCollection = DataCollection.CurrentInstance;
            _syncDAO = new SynchronizingLogDataAccessObject(_dataCollection);
            _singleMode = singleMode;

            this.TranslateControls();
            this.HandleCommandBindings();
            this.InitializeDataGridScanCodes();

            // Only one of the two buttons is visible, which matches the mode check in CanApply and
            // CanSave.
            if (singleMode)
            {
                this.ButtonApply.Visibility = Visibility.Collapsed;
                this.ButtonSave.Visibility = Visibility.Visible;
            }
            else
            {
                this.ButtonApply.Visibility = Visibility.Visible;
                this.ButtonSave.Visibility = Visibility.Collapsed;
            }
        }

        private void InitializeDataGridScanCodes()
        {
            // Existing columns are cleared first, so a repeated call does not add the configured
            // columns twice.
            this.DataGridScanCodes.Columns.Clear();
            DataGridControls.RenderDataGridColumns(this.DataGridScanCodes,
                _dataCollection.Configuration.ArticleScanCodeColumns, true);
        }

        private void TranslateControls()
        {
            // The translator is kept in a field because IsValid, the search handler and
            // ButtonApply_Click use it later for message texts.
            var c = ControlTranslator.Instance(this._dataCollection);
            this._controlTranslator = c;

            c.TranslateWindow(this, "TitleAssignScanCode");
            c.TranslateLabel(this.LabelArticleSearch, "FormArticleNumber");
            c.TranslateLabel(this.LabelArticle, "FormArticle");
            c.TranslateLabel(this.LabelScanCode, "FormScanCode");
            c.TranslateLabel(this.LabelSerialNumber, "FormSerialNumber");

            c.TranslateButton(this.ButtonApply, "ButtonApply");
            c.TranslateButton(this.ButtonSave, "ButtonSave");
            c.TranslateButton(this.ButtonClose, "ButtonClose");
        }

        private void HandleCommandBindings()
        {
            // Assigning the command to each button lets its CanExecute handler drive whether the
            // button is enabled.
            var applyBinding = new CommandBinding(this.CommandApply, this.ButtonApply_Click, this.CanApply);
            this.CommandBindings.Add(applyBinding);
            this.ButtonApply.Command = this.CommandApply;

            var saveBinding = new CommandBinding(this.CommandSave, this.ButtonSave_Click, this.CanSave);
            this.CommandBindings.Add(saveBinding);
            this.ButtonSave.Command = this.CommandSave;

            var closeBinding = new CommandBinding(this.CommandClose, this.ButtonClose_Click);
            this.CommandBindings.Add(closeBinding);
            this.ButtonClose.Command = this.CommandClose;

            // Ctrl+S applies, Ctrl+Enter saves and Escape closes; since CanApply and CanSave
            // exclude the other mode, only the shortcut for the current mode ever runs.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandClose);
        }

        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            // Example: in multi mode with a locked article, an empty scan code and serial number
            // "A1", Apply is enabled; if both boxes are empty it stays disabled.
            e.CanExecute = !_isReadOnly && !_singleMode && SelectedArticle != null &&
                           (!string.IsNullOrEmpty(this.TextBoxScanCode.Text) ||
                            !string.IsNullOrEmpty(this.TextBoxSerialNumber.Text));
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !_isReadOnly && _singleMode && SelectedArticle != null &&
                           (!string.IsNullOrEmpty(this.TextBoxScanCode.Text) ||
                            !string.IsNullOrEmpty(this.TextBoxSerialNumber.Text));
        }

        /// <summary>
        /// Only the scan code box is disabled here; the serial number box stays editable, but the
        /// commands are still blocked through _isReadOnly.
        /// </summary>
        private void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            this._isReadOnly = isReadOnly;

            // The notice appears only when a message is passed; any call with false hides it.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxScanCode.IsEnabled = !isReadOnly;
        }

        #endregion


        #region Action Handling

        private void ButtonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                // Saving happens only after IsValid passes, so Save never sees a null
                // SelectedArticle on this path.
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    this.Saved = true;
                    // The message is built before ClearUI sets SelectedArticle to null, because it
                    // reads NameAndNumber from that article.
                    string message = string.Format(this._controlTranslator.TranslateCode("InfoMessageArticleSaved"),
                        SelectedArticle.NameAndNumber);

                    TextBlockSavedMessage.Text = message;
                    this.GridSavedInfo.Visibility = Visibility.Visible;

                    // ClearUI also releases the lock, so in multi mode each article stays locked
                    // only until its assignment has been applied.
                    this.ClearUI();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string errorMessage = null;
                if (this.IsValid(ref errorMessage))
                {
                    this.Save();
                    this.Saved = true;

                    // Close raises Window_Closing, which skips its save question because Saved is
                    // already true and then releases the lock.
                    this.Close();
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonSelectArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only articles of these four types can be chosen for a scan code assignment.
                List<ArticleType> articleTypeFilters = new List<ArticleType>()
                {
                    ArticleType.Rental,
                    ArticleType.Selling,
                    ArticleType.Stockless,
                    ArticleType.Consumable
                };

                IArticleChooseHandler articleChooseHandler =
                    _articleChooseManager.CreateNewArticleChooseHandler(_dataCollection, articleTypeFilters);
                // Owner makes the chooser modal over this window; the selection is used only when
                // the chooser reports Saved.
                articleChooseHandler.Owner = this;
                articleChooseHandler.ShowDialog();

                if (articleChooseHandler.Saved)
                {
                    this.SelectArticle(articleChooseHandler.CurrentArticle);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void TextBoxArticleSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The search runs only on Return with a non-empty text, so an empty box never
                // queries the database.
                if (e.Key == Key.Return && !string.IsNullOrEmpty(TextBoxArticleSearch.Text))
                {
                    var articles = ArticleSqlFilter.Filter(_dataCollection, null, TextBoxArticleSearch.Text, null,
                        null, null, null, null, null, false, false, false, 0, null, null, out int totalCount,
                        null, null);

                    // If more than one article is returned, the user picks one in the quick
                    // chooser; if the total count is one, that article is selected directly; any
                    // other result, including none, shows a not-found notice.
                    if (articles.Count > 1)
                    {
                        var chooser = new QuickArticleChooseHandler(this._dataCollection, articles);
                        chooser.Owner = this;
                        chooser.ShowDialog();

                        if (chooser.Saved)
                        {
                            this.SelectArticle(chooser.SelectedObject);
                        }
                    }
                    else if (totalCount == 1)
                    {
                        this.SelectArticle(articles.FirstOrDefault());
                    }
                    else
                    {
                        PopupControls.InformationDialogue(this, _dataCollection.Configuration,
                            _controlTranslator.TranslateCode("InfoMessageArticleNotFound"),
                            _controlTranslator.TranslateCode("InfoMessageArticleNotFoundHeadline"));
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void SelectArticle(ArticleInstance article)
        {
            // The old lock must be released before SelectedArticle is replaced, because
            // ReleaseWindow releases whichever article is stored in that property.
            ReleaseWindow();

            this.SelectedArticle = article;
            // A null article clears these fields, and LockWindow then does nothing, so the form
            // stays read-only or keeps its last state.
            this.TextBoxArticleSearch.Text = article?.ArticleNumber;
            this.TextBoxArticle.Text = article?.Summary?.Name;
            this.TextBoxSerialNumber.Text = article?.SerialNumber;
            this.DataGridScanCodes.ItemsSource = article?.ScanCodes;
            // Hides the confirmation left over from a previous Apply.
            this.GridSavedInfo.Visibility = Visibility.Collapsed;

            // The lock is taken only after the fields are filled; if another holder has it, the
            // form shows the notice and the values can be viewed but not saved.
            LockWindow();
            this.TextBoxScanCode.Focus();
            this.TextBoxScanCode.SelectAll();
        }

        private void TextBoxScanCode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return moves focus from the scan code to the serial number so both can be
                // entered from the keyboard.
                if (e.Key == Key.Return)
                {
                    this.TextBoxSerialNumber.Focus();
                    this.TextBoxSerialNumber.SelectAll();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Runs every check instead of stopping at the first failure and joins all messages without
        /// separators into errorMessage; for example, a missing article combined with empty boxes
        /// gives two texts in a row.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder sb = new StringBuilder();

            if (this.SelectedArticle == null)
            {
                isValid = false;
                sb.Append(this._controlTranslator.TranslateCode("ErrorMessageInvalidArticle"));
            }

            // The check for an existing scan code runs only when at least one of the two boxes has
            // text.
            if (string.IsNullOrEmpty(this.TextBoxScanCode.Text) && string.IsNullOrEmpty(this.TextBoxSerialNumber.Text))
            {
                isValid = false;
                sb.Append(this._controlTranslator.TranslateCode("ErrorMessageInvalidScanCodeAndSerialNumber"));
            }
            else if (ScanCodeController.ScanCodeAlreadyExists(_dataCollection, this.TextBoxScanCode.Text))
            {
                isValid = false;
                sb.Append(string.Format(this._controlTranslator.TranslateCode("ErrorMessageScanCodeAlreadyExists"),
                    this.TextBoxScanCode.Text));
            }

            // The serial number is checked against the article and its summary whenever an article
            // is selected, even when the box is empty.
            if (this.SelectedArticle != null &&
                !ArticleController.ValidateArticleSerialNumber(_dataCollection, this.TextBoxSerialNumber.Text,
                this.SelectedArticle.Summary, this.SelectedArticle))
            {
                isValid = false;
                sb.Append(this._controlTranslator.TranslateCode("ErrorMessageSerialNumberAlreadyExists"));
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// Expects SelectedArticle to be non-null, because it is dereferenced without a check;
        /// every caller runs IsValid first.
        /// </summary>
        private void Save()
        {
            // If the article already has a serial number and the box is empty, the user must
            // confirm removing it; No puts the old number back into the box, and the article is
            // still stored with its scan code.
            if (!string.IsNullOrEmpty(this.SelectedArticle.SerialNumber) &&
                string.IsNullOrEmpty(this.TextBoxSerialNumber.Text))
            {
                string title = this._dataCollection.GetTranslation("ButtonSave");
                string question = this._dataCollection.GetTranslation("QuestionRemoveSerialNumber");
                question = string.Format(question, this.SelectedArticle.SerialNumber);
                var answer = PopupControls.YesNoDialogue(this, _dataCollection.Configuration, question, title);
                if (answer == MessageBoxResult.Yes)
                {
                    this.SelectedArticle.SetEmptySerialNumber();
                }
                else
                {
                    this.TextBoxSerialNumber.Text = this.SelectedArticle.SerialNumber;
                }
            }
            else
            {
                // In every other case the box value is written to the article, which replaces any
                // serial number it already had.
                this.SelectedArticle.SerialNumber = TextBoxSerialNumber.Text;
            }

            if (!string.IsNullOrEmpty(TextBoxScanCode.Text))
            {
                // The new scan code is owned by the article through its Hashcode and is added both
                // to the article's list and to the global collection, so it shows in the grid and
                // is found by later duplicate checks.
                var scanCode =
                    ScanCodeController.CreateScanCode(OwnerType.ArticleInstance, this.SelectedArticle.Hashcode,
                        TextBoxScanCode.Text);
                this.SelectedArticle.ScanCodes.Add(scanCode);
                this._dataCollection.ScanCodes.Add(scanCode);
            }

            // The article is flagged as changed before it is passed on for storing.
            this.SelectedArticle.HasChanged = true;
            StoringProcessor.HandleStorable(this.SelectedArticle);
        }

        private void ClearUI()
        {
            // The release must happen before SelectedArticle is set to null, or the lock would
            // never be freed.
            ReleaseWindow();
            this.SelectedArticle = null;
            this.TextBoxArticle.Text = null;
            this.TextBoxArticleSearch.Text = null;
            this.TextBoxSerialNumber.Text = null;
            this.TextBoxScanCode.Text = null;
            this.DataGridScanCodes.ItemsSource = null;

            this.TextBoxArticleSearch.Focus();
        }
        #endregion


        #region  Window Handling

        private void ReleaseWindow()
        {
            // The release happens only when this window holds the lock and an article is still
            // selected; it also clears the read-only state.
            if (this._lockedByMe && this.SelectedArticle != null)
            {
                this._syncDAO.ReleaseObject(this.SelectedArticle);
                this.EnableReadOnlyForm(false);
                this._lockedByMe = false;
            }
        }

        private void LockWindow()
        {
            if (this.SelectedArticle != null)
            {
                string message = null;

                // If another holder has the lock, the form becomes read-only, and the notice shows
                // the translated text followed by the lock details in brackets; otherwise this
                // window takes the lock and enables editing.
                if (this._syncDAO.ObjectIsLocked(this.SelectedArticle, ref message))
                {
                    this.EnableReadOnlyForm(true,
                        $"{this._dataCollection.Configuration.TranslationCollection.GetTranslation("InfoNoticeObjectLocked")} ({message})");
                    this._lockedByMe = false;
                }
                else
                {
                    this._syncDAO.LockObject(this.SelectedArticle);
                    this.EnableReadOnlyForm(false);
                    this._lockedByMe = true;
                }
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The splash screen is stopped once this window has loaded, and the window is then
                // brought to the front.
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Focus goes back to the owner window, if one was set, after this window closes.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The question is asked only when the current user's setting requests it and
                // nothing has been saved in this window yet.
                if (DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                        _dataCollection.Configuration,
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));

                    // On Yes, the save is skipped and the window closes when the selected article
                    // is locked by someone else; invalid input shows the errors and cancels the
                    // close, No closes without saving, and Cancel keeps the window open.
                    if (result == MessageBoxResult.Yes && !(this._isReadOnly && this.SelectedArticle != null))
                    {
                        string errorMessage = null;
                        if (this.IsValid(ref errorMessage))
                        {
                            this.Save();
                            this.Saved = true;
                        }
                        else
                        {
                            IxriNo.Visuals.Controller.PopupControls.ShowValidationErrorPopup(this, _dataCollection,
                                errorMessage);
                            e.Cancel = true;
                        }
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                // Runs even after an exception, so the lock is released whenever the window really
                // closes but is kept while it stays open.
                if (!e.Cancel)
                {
                    this.ReleaseWindow();
                }
            }
        }
        #endregion
    }
}
