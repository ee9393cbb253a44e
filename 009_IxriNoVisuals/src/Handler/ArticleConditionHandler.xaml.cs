/*
 * Shows one article condition in a modal window whose form is the embedded
 * ArticleConditionUserControl. Both constructors go through the same Initialize, which hands the
 * condition to the user control, translates the texts and binds Save and Cancel to the buttons and
 * to Ctrl+Return and Escape. The constructor that is called sets EditMode: New for a condition
 * built here, Edit for one passed in. Save validates through the user control, lets it write its
 * values into the condition, then stamps the user hashcodes and marks the condition changed. Saved
 * turns true only after a successful Save, so a caller can check it and ArticleCondition once the
 * window has closed.
 */
using System;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.Visuals.Models;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Dialog recording the condition of one article instance. It fills the ArticleCondition it
    /// is given (or a new one for the article) on Save; storing it is left to the caller, which
    /// adds a new condition where it belongs.
    /// </summary>
    public partial class ArticleConditionHandler : Window
    {
        private DataCollection _dataCollection;
        private EditMode _editMode;
        private bool _saved;

        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();

        public bool Saved => _saved;
        public EditMode EditMode => _editMode;
        public ArticleCondition ArticleCondition { get; private set; }
        public bool IsReadOnly { get; private set; }

        public ArticleConditionHandler(IProcessHandlerManager processHandlerManager, DataCollection dataCollection, ArticleInstance article)
        {
            // The new condition counts as loaded but not stored, and stays unchanged until Save
            // sets HasChanged.
            var articleCondition = new ArticleCondition
            {
                IsLoaded = true,
                IsStored = false,
                HasChanged = false,
                Article = article
            };
            Initialize(processHandlerManager, dataCollection, article, articleCondition);
            _editMode = EditMode.New;
        }

        public ArticleConditionHandler(IProcessHandlerManager processHandlerManager, DataCollection dataCollection, ArticleInstance article, ArticleCondition articleCondition)
        {
            Initialize(processHandlerManager, dataCollection, article, articleCondition);
            _editMode = EditMode.Edit;
        }

        private void Initialize(IProcessHandlerManager processHandlerManager, DataCollection dataCollection, ArticleInstance article, ArticleCondition articleCondition)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            ArticleCondition = articleCondition;

            // The user control first gets this window, the data collection and the process handler
            // manager, and is then filled from the article and the condition.
            ArticleConditionUserControl.Initialize(this, dataCollection, processHandlerManager);
            ArticleConditionUserControl.AugmentForm(article, articleCondition);

            TranslateControls();
            HandleCommandBindings();
        }

        private void TranslateControls()
        {
            var translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitleArticleConditionHandler");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
        }

        private void HandleCommandBindings()
        {
            // CanSave is the CanExecute handler, so in read-only mode the command is disabled, and
            // the Ctrl+Return gesture, which routes to the same command, cannot save either.
            CommandBindings.Add(new CommandBinding(CommandSave, ButtonSave_Click, CanSave));
            ButtonSave.Command = CommandSave;
            CommandBindings.Add(new CommandBinding(CommandCancel, ButtonCancel_Click));
            ButtonCancel.Command = CommandCancel;

            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly;
        }

        public void HideProcessSelection()
        {
            ArticleConditionUserControl.HideProcessSelection();
        }

        /// <summary>
        /// Read-only shows the condition without letting it be saved; readOnlyMessage, when given,
        /// tells why.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;
            ArticleConditionUserControl.EnableReadOnlyForm(isReadOnly);
            // The button is also disabled directly, on top of the command's CanExecute.
            ButtonSave.IsEnabled = !isReadOnly;

            // The notice appears only in read-only mode with a non-empty message. Every other call
            // hides it, so switching back to editable also clears an earlier notice.
            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
                GridInfoNotice.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Returns false and leaves the condition untouched when the form is invalid; the collected
        /// errors are shown in a popup and the window stays open.
        /// </summary>
        private bool Save()
        {
            string errorMessage = string.Empty;
            if (!ArticleConditionUserControl.FormIsValid(ref errorMessage))
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage, false);
                return false;
            }

            // The user control copies the form values into the condition before the stamps below
            // are set.
            ArticleConditionUserControl.Save();

            if (_editMode == EditMode.New)
            {
                // Created and the creator are set only for a new condition, so editing keeps the
                // original creator. The last modifier is set on every save.
                ArticleCondition.Created = DateTime.Now;
                ArticleCondition.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
            }
            ArticleCondition.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
            // HasChanged marks the condition for storing by whoever reads it after the window
            // closes; the window itself stores nothing.
            ArticleCondition.HasChanged = true;
            return true;
        }

        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    // Saved is set only when Save succeeds. A thrown exception is logged and
                    // leaves the window open with Saved false.
                    _saved = true;
                    Close();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any splash screen still showing is stopped, and the window is brought to the
                // front.
                SplashScreenFactory.StopSplashScreen(true);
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
                // Focus goes back to the owning window, if there is one.
                if (Owner != null)
                    Owner.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
