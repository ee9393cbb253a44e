/*
 * A WPF dialog for creating or editing a newsletter campaign: its name, its description and a grid
 * of its newsletters. The two constructors pick create or update mode and both route through
 * Initialize, which builds the controls, translates them, wires the routed commands and renders
 * the grid columns. New and Edit open a PersonSelectionNewsletterHandler dialog and refresh the
 * grid when that dialog reports a save. Print, PDF, CSV and Excel reuse that class's static
 * helpers on the selected newsletter. Save, Apply and a Yes at the closing prompt all go through
 * Save, and each successful save sets _saved, which owners read through Saved.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaction logic for PersonSelectionCampaignHandler.xaml
    /// </summary>
    public partial class PersonSelectionCampaignHandler : Window
    {
        #region constructors
        /// <summary>
        /// Create mode builds a fresh campaign from the configuration and client, stamped with the
        /// current time and the current user's hashcode. ApplyButton starts disabled, which through
        /// CanApply also blocks Ctrl+S. The only place shown that enables it again is
        /// EnableReadOnlyForm(false). The grid is not bound here, so it has no ItemsSource until
        /// ReRenderDataGrid runs.
        /// </summary>
        public PersonSelectionCampaignHandler(DataCollection dataCollection, IArticleChooseManager articleChooseManager)
        {
            // Initialize has to run before anything touches named controls, because it calls
            // InitializeComponent.
            Initialize(dataCollection, articleChooseManager);
            _editMode = EditMode.Create;

            NewsletterCampaign = new NewsletterCampaign(dataCollection.Configuration, dataCollection.Client);
            NewsletterCampaign.Created = DateTime.Now;
            NewsletterCampaign.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;

            ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Update mode wraps an existing campaign and copies its name and description into the text
        /// boxes. Edits there only reach the campaign when Save runs, so cancelling leaves Name and
        /// Description untouched.
        /// </summary>
        public PersonSelectionCampaignHandler(DataCollection dataCollection, IArticleChooseManager articleChooseManager, NewsletterCampaign newsletterCampaign)
        {
            Initialize(dataCollection, articleChooseManager);
            _editMode = EditMode.Update;

            NewsletterCampaign = newsletterCampaign;

            TextBoxName.Text = NewsletterCampaign.Name;
            TextBoxDescription.Text = NewsletterCampaign.Description;

            ReRenderDataGrid();
        }

        /// <summary>
        /// InitializeComponent must come first, since the later calls read named controls that are
        /// null before it runs. The fields are assigned before TranslateControls because it reads
        /// _dataCollection.
        /// </summary>
        private void Initialize(DataCollection dataCollection, IArticleChooseManager articleChooseManager)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _articleChooseManager = articleChooseManager;

            TranslateControls();
            HandleCommandBindings();

            DataGridControls.RenderDataGridColumns(DataGrid, _dataCollection.Configuration.NewsletterColumns, addHideUnhideContextMenu: true);
        }

        /// <summary>
        /// Resetting to null first forces WPF to rebuild the rows. Assigning the same collection
        /// reference again would not count as a property change and would not refresh the grid.
        /// </summary>
        public void ReRenderDataGrid()
        {
            DataGrid.ItemsSource = null;
            DataGrid.ItemsSource = NewsletterCampaign.Newsletters;
        }
        #endregion

        /// <summary>
        /// True after any successful save, whether from Save, Apply or the closing prompt. It stays
        /// true even if later edits are discarded.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }
        #region Variables
        private IArticleChooseManager _articleChooseManager;
        public NewsletterCampaign NewsletterCampaign { get; private set; }
        private DataCollection _dataCollection;
        private bool _saved = false;
        private bool _isInitialized = false;
        /// <summary>
        /// Set once by the chosen constructor and read by Save to decide the storage flags.
        /// </summary>
        private EditMode _editMode;
        #endregion

        #region Commands       
        /// <summary>
        /// Field initializers run before the constructor body, so these commands already exist when
        /// Initialize calls HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandNew = new RoutedCommand();
        public RoutedCommand CommandEdit = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();

        /// <summary>
        /// Each command gets a binding on the window and is assigned to its button. Save and Cancel
        /// reuse the click-style handlers. Only Apply has a CanExecute check, so every other
        /// command is always executable. The gestures map Ctrl+S to Apply (save and stay open),
        /// Ctrl+Enter to Save (save and close) and Escape to Cancel, which closes and so runs
        /// Window_Closing.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding cbNew = new CommandBinding(CommandNew, this.CommandNew_Executed);
            this.CommandBindings.Add(cbNew);
            ButtonNew.Command = CommandNew;

            CommandBinding cbEdit = new CommandBinding(CommandEdit, this.CommandEdit_Executed);
            this.CommandBindings.Add(cbEdit);
            ButtonEdit.Command = CommandEdit;

            CommandBinding cbSave = new CommandBinding(CommandSave, this.ButtonSave_Click);
            this.CommandBindings.Add(cbSave);
            ButtonSave.Command = CommandSave;

            CommandBinding cbDelete = new CommandBinding(CommandDelete, this.CommandDelete_Executed);
            this.CommandBindings.Add(cbDelete);
            ButtonDelete.Command = CommandDelete;

            CommandBinding cbCancel = new CommandBinding(CommandCancel, this.ButtonCancel_Click);
            this.CommandBindings.Add(cbCancel);
            ButtonCancel.Command = CommandCancel;

            CommandBinding cbApply = new CommandBinding(CommandApply, this.CommandApply_Executed, CanApply);
            this.CommandBindings.Add(cbApply);
            ApplyButton.Command = CommandApply;

            CommandBinding cbExportPrint = new CommandBinding(CommandExportPrint, this.CommandExportPrint_Executed);
            this.CommandBindings.Add(cbExportPrint);
            ButtonExportPrint.Command = CommandExportPrint;

            CommandBinding cbExportPdf = new CommandBinding(CommandExportPdf, this.CommandExportPdf_Executed);
            this.CommandBindings.Add(cbExportPdf);
            ButtonExportPdf.Command = CommandExportPdf;

            CommandBinding cbExportCsv = new CommandBinding(CommandExportCsv, this.CommandExportCsv_Executed);
            this.CommandBindings.Add(cbExportCsv);
            ButtonExportCsv.Command = CommandExportCsv;

            CommandBinding cbExportExcel = new CommandBinding(CommandExportExcel, this.CommandExportExcel_Executed);
            this.CommandBindings.Add(cbExportExcel);
            ButtonExportExcel.Command = CommandExportExcel;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }
        /// <summary>
        /// Mirrors the button's enabled state, so disabling ApplyButton also disables the Ctrl+S
        /// gesture.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ApplyButton.IsEnabled;
        }
        #endregion

        #region TranslateControls
        /// <summary>
        /// The culture is initialized before the translator instance is fetched, so the lookups
        /// below use it. Each control receives the text for the given translation key.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            this.Title = translator.TranslateCode("PersonSelectionCampaignHandler");

            translator.TranslateLabel(LabelName, "FormName");
            translator.TranslateLabel(LabelDescription, "FormDescription");

            translator.TranslateLabel(LabelNewsletter, "FormNewsletter");

            translator.TranslateButton(ButtonExportPrint, "ButtonPrint");
            translator.TranslateButton(ButtonExportPdf, "ButtonPdf");
            translator.TranslateButton(ButtonExportCsv, "ButtonCsv");

            translator.TranslateButton(ButtonNew, "ButtonNew");
            translator.TranslateButton(ButtonEdit, "ButtonEdit");
            translator.TranslateButton(ButtonDelete, "ButtonDelete");
            translator.TranslateButton(ButtonSave, "ButtonSave");
            translator.TranslateButton(ButtonCancel, "ButtonCancel");
            translator.TranslateButton(ApplyButton, "ButtonApply");
        }
        #endregion

        #region Readonly

        public bool IsReadOnly { get; private set; } = false;
        /// <summary>
        /// The notice appears only when the form is read-only and a non-empty message is given; any
        /// other call collapses it. Disabling the whole grid also blocks selection and double-click
        /// editing. Turning ButtonSave off also suppresses the save question in Window_Closing,
        /// which checks ButtonSave.IsEnabled. Passing false enables every listed button, Apply
        /// included, even in create mode.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                LabelInfoNotice.Content = readOnlyMessage;
                GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            TextBoxName.IsReadOnly = isReadOnly;
            TextBoxDescription.IsReadOnly = isReadOnly;
            DataGrid.IsEnabled = !isReadOnly;

            ButtonExportPrint.IsEnabled = !isReadOnly;
            ButtonExportPdf.IsEnabled = !isReadOnly;
            ButtonExportCsv.IsEnabled = !isReadOnly;
            ButtonExportExcel.IsEnabled = !isReadOnly;

            ButtonNew.IsEnabled = !isReadOnly;
            ButtonEdit.IsEnabled = !isReadOnly;
            ButtonDelete.IsEnabled = !isReadOnly;
            ButtonSave.IsEnabled = !isReadOnly;
            ApplyButton.IsEnabled = !isReadOnly;
        }
        #endregion

        #region Command handling

        /// <summary>
        /// The campaign itself is passed to the newsletter dialog. The grid is refreshed only when
        /// that dialog reports Saved. The campaign is not stored here; that still needs Save or
        /// Apply. Exceptions are logged and the window stays open.
        /// </summary>
        private void CommandNew_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PersonSelectionNewsletterHandler personSelectionNewsletterHandler = new PersonSelectionNewsletterHandler(_dataCollection, _articleChooseManager, NewsletterCampaign)
                {
                    Owner = this
                };

                personSelectionNewsletterHandler.ShowDialog();

                if (personSelectionNewsletterHandler.Saved)
                {
                    ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Needs a selection. With several rows selected, SelectedItem gives only one of them. A
        /// non-Newsletter item makes the cast throw, and that exception is logged.
        /// </summary>
        private void CommandEdit_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    PersonSelectionNewsletterHandler personSelectionNewsletterHandler = new PersonSelectionNewsletterHandler(_dataCollection, _articleChooseManager, (Newsletter)DataGrid.SelectedItem)
                    {
                        Owner = this
                    };

                    personSelectionNewsletterHandler.ShowDialog();

                    if (personSelectionNewsletterHandler.Saved)
                    {
                        ReRenderDataGrid();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Identical to the PDF export except that it passes 1 where the PDF handler passes 0. If
        /// the selected item is not a Newsletter, reading NewsletterRecipients throws and the
        /// exception is logged.
        /// </summary>
        private void CommandExportPrint_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    PersonSelectionNewsletterHandler.PdfPrintExportExecuted(_dataCollection, this, 1, DataGrid.SelectedItem as Newsletter, (DataGrid.SelectedItem as Newsletter).NewsletterRecipients);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same flow as print, with 0 as the numeric argument.
        /// </summary>
        private void CommandExportPdf_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    PersonSelectionNewsletterHandler.PdfPrintExportExecuted(_dataCollection, this, 0, DataGrid.SelectedItem as Newsletter, (DataGrid.SelectedItem as Newsletter).NewsletterRecipients);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Builds the exportable rows from the selected newsletter's recipients and does nothing if
        /// the list is empty. The newsletter is flagged as exported only when the user actually
        /// saves in the CSV dialog. Cast&lt;Person&gt; throws if any exportable is not a Person,
        /// and that exception is logged.
        /// </summary>
        private void CommandExportCsv_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var exportables = PersonSelectionNewsletterHandler.PrepareExportables(_dataCollection, this, DataGrid.SelectedItem as Newsletter, (DataGrid.SelectedItem as Newsletter).NewsletterRecipients);
                    if (exportables.Count > 0)
                    {
                        CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                        csvAndExcelHandler.InitializeCsvMode(_dataCollection, exportables);
                        csvAndExcelHandler.Owner = this;
                        csvAndExcelHandler.ShowDialog();

                        if (csvAndExcelHandler.Saved)
                        {
                            PersonSelectionNewsletterHandler.FlagNewsletterExported(_dataCollection, DataGrid.SelectedItem as Newsletter, exportables.Cast<Person>().ToList());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Same flow as the CSV export, but the dialog is opened in Excel mode.
        /// </summary>
        private void CommandExportExcel_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGrid.SelectedItem != null)
                {
                    var exportables = PersonSelectionNewsletterHandler.PrepareExportables(_dataCollection, this, DataGrid.SelectedItem as Newsletter, (DataGrid.SelectedItem as Newsletter).NewsletterRecipients);
                    if (exportables.Count > 0)
                    {
                        CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                        csvAndExcelHandler.InitializeExcelMode(_dataCollection, exportables);
                        csvAndExcelHandler.Owner = this;
                        csvAndExcelHandler.ShowDialog();

                        if (csvAndExcelHandler.Saved)
                        {
                            PersonSelectionNewsletterHandler.FlagNewsletterExported(_dataCollection, DataGrid.SelectedItem as Newsletter, exportables.Cast<Person>().ToList());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// One confirmation covers the whole selection. Each processed newsletter is marked
        /// deleted, removed from the campaign, stored at once through the single-argument
        /// HandleStorable, and given a deletion history entry. The deletion is therefore persisted
        /// independently of whether the campaign is later saved or cancelled. The grid is
        /// re-rendered once, after the loop.
        /// </summary>
        private void CommandDelete_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, "Newsletter") == MessageBoxResult.OK)
                {
                    for (int i = 0; i < DataGrid.SelectedItems.Count; i++)
                    {
                        var newsletter = DataGrid.SelectedItems[i] as Newsletter;
                        if (newsletter != null)
                        {
                            newsletter.IsDeleted = true;
                            NewsletterCampaign.Newsletters.Remove(newsletter);
                            StoringProcessor.HandleStorable(newsletter);

                            HistoryHandlerController.CreateHistoryDeleted(_dataCollection, HistoryParticipatorType.Newsletter, newsletter);
                        }
                    }
                    this.ReRenderDataGrid();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// On success, the text box values are copied into the campaign and the storage flags are
        /// set by mode. Create leaves IsStored and HasChanged false and adds the campaign to the
        /// collection. Update sets both flags true. The campaign is then handed to StoringProcessor
        /// with a new synchronizing log. On failure it returns false and shows the collected
        /// errors, skipping the popup if no text was produced.
        /// </summary>
        private bool Save()
        {
            string error = string.Empty;
            bool saved = false;

            if (IsValid(ref error))
            {
                SynchronizingLogDataAccessObject log = new SynchronizingLogDataAccessObject(_dataCollection);

                NewsletterCampaign.Name = TextBoxName.Text;
                NewsletterCampaign.Description = TextBoxDescription.Text;

                if (_editMode == EditMode.Create)
                {
                    NewsletterCampaign.IsLoaded = true;
                    NewsletterCampaign.IsStored = false;
                    NewsletterCampaign.HasChanged = false;
                    _dataCollection.NewsletterCampaigns.Add(NewsletterCampaign);
                }
                else if (_editMode == EditMode.Update)
                {
                    NewsletterCampaign.IsLoaded = true;
                    NewsletterCampaign.IsStored = true;
                    NewsletterCampaign.HasChanged = true;
                }

                StoringProcessor.HandleStorable(_dataCollection, log, NewsletterCampaign);

                saved = true;
            }
            else
            {
                saved = false;
                if (!string.IsNullOrEmpty(error))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, error);
                }
            }
            return saved;
        }

        /// <summary>
        /// Starts from the incoming text, so earlier messages are kept, and appends one translated
        /// line per failed rule. The only rule is a non-empty name; whitespace-only names pass
        /// IsNullOrEmpty. For example, an empty name gives false, with errorMessage set to the
        /// translated text plus a newline.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);

            StringBuilder sb = new StringBuilder(errorMessage);
            bool isValid = true;

            if (string.IsNullOrEmpty(TextBoxName.Text))
            {
                isValid = false;
                sb.AppendLine(translator.TranslateCode("ErrorMessageInvalidName"));
            }

            errorMessage = sb.ToString();
            return isValid;
        }

        /// <summary>
        /// _saved is set before Close so that Window_Closing sees Saved as true and skips the save
        /// question.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only closes; any save question is left to Window_Closing. If an earlier Apply succeeded,
        /// Saved is already true and no question appears.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Saves without closing. Setting _saved lets the owner see the save even if the window is
        /// cancelled afterwards.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Save())
                {
                    _saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edit opens only when the element under the mouse sits inside a DataGridRow, so
        /// double-clicks on headers or empty grid space do nothing. Calling Execute on the command
        /// routes through the window's binding, not straight to the handler. The FrameworkElement
        /// check excludes content elements that are not FrameworkElements.
        /// </summary>
        private void DataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DependencyObject dep = (DependencyObject)e.MouseDevice.DirectlyOver;
                if (dep != null && dep is FrameworkElement && ((FrameworkElement)dep).FindAncestor<DataGridRow>() != null)
                {
                    CommandEdit.Execute(null, null);
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Stops the splash screen and brings this dialog to the front once it is shown.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen();
                Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Reactivates the owner so focus returns to it after this dialog closes.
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
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The question is asked only when Save is enabled, the user's setting asks for it, and
        /// nothing has been saved yet. The setting is read from DataCollection.CurrentInstance
        /// rather than _dataCollection. Yes saves, and a failed validation cancels the close so the
        /// user can correct the name. No closes without saving. Cancel keeps the window open. An
        /// exception is logged and the close continues.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (ButtonSave.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved)
                {
                    var result = PopupControls.YesNoCancelDialogue(this,_dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                    if (result.Equals(MessageBoxResult.Yes))
                    {
                        if (Save())
                        {
                            _saved = true;
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else if (result.Equals(MessageBoxResult.Cancel))
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
    }
}
