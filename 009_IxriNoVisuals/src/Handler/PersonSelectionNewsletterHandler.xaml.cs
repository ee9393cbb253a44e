/*
 * A WPF window for creating or editing one newsletter of a campaign: its name, description, type,
 * property values and articles, the recipients calculated for it, and the export of those
 * recipients to print, PDF, CSV or Excel. Both constructors run Initialize first, then either
 * build a fresh Newsletter linked to the campaign (New mode) or load an existing one into the
 * controls (Edit mode). Command handlers open child dialogs, change the Newsletter's lists
 * directly and then redraw the matching grid. Save validates the form, copies its fields into the
 * Newsletter, sets storage flags by edit mode and hands it to StoringProcessor. The public static
 * export helpers filter out recipients already flagged for this newsletter and, once an export
 * dialog reports success, flag the exported persons and write their history entries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using IxriNo.Visuals.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.Visuals.Handler
{
	/// <summary>
	/// Interaktionslogik für PersonSelectionNewsletterHandler.xaml
	/// </summary>
	public partial class PersonSelectionNewsletterHandler : Window
	{
        #region Private Fields
        /// <summary>
        /// Supplies the article picker dialog. When it is null the New Article command does
        /// nothing.
        /// </summary>
        private IxriNo.Visuals.Models.IArticleChooseManager _articleChooseManager = null;
        private IxriNo.DataWarehouse.DataCollection _dataCollection = null;
        /// <summary>
        /// Set to true after any successful Save, whether from Save, Apply or the closing prompt.
        /// Window_Closing reads it through Saved to decide whether to ask about unsaved changes.
        /// </summary>
        private bool _saved = false;
        private bool _isInitialized = false;
        /// <summary>
        /// Stays None until a constructor sets New or Edit. Save uses it to choose the storage
        /// flags and to decide whether the newsletter is added to the campaign.
        /// </summary>
        private EditMode _editMode = EditMode.None;
        #endregion

        #region Properties
        /// <summary>
        /// Lets the opener check after ShowDialog whether the newsletter was stored at least once
        /// while the window was open.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
        }

        /// <summary>
        /// Campaign and newsletter are fixed by the constructor. In New mode the Newsletter only
        /// joins the campaign's list when Save succeeds.
        /// </summary>
        public NewsletterCampaign NewsletterCampaign { get; private set; }
        public Newsletter Newsletter { get; private set; }
        #endregion

        #region Commands
        /// <summary>
        /// These are instance fields, so each window has its own command objects.
        /// HandleCommandBindings wires each one to its handler and its button.
        /// </summary>
        public RoutedCommand CommandNewProperty = new RoutedCommand();
        public RoutedCommand CommandEditProperty = new RoutedCommand();
        public RoutedCommand CommandDeleteProperty = new RoutedCommand();
        public RoutedCommand CommandNewArticle = new RoutedCommand();
        public RoutedCommand CommandDeleteArticle = new RoutedCommand();
        public RoutedCommand CommandCalculateRecipients = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();
        public RoutedCommand CommandExportPrint = new RoutedCommand();
        public RoutedCommand CommandExportPdf = new RoutedCommand();
        public RoutedCommand CommandExportCsv = new RoutedCommand();
        public RoutedCommand CommandExportExcel = new RoutedCommand();
        #endregion

        #region Constructors
        /// <summary>
        /// Opens the window for a new newsletter in the given campaign. Initialize must run first
        /// because it creates the controls through InitializeComponent, and the lines below use the
        /// data collection it stores.
        /// </summary>
        public PersonSelectionNewsletterHandler(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.Visuals.Models.IArticleChooseManager articleChooseManager, NewsletterCampaign newsletterCampaign)
        {
            Initialize(dataCollection, articleChooseManager);

            this.NewsletterCampaign = newsletterCampaign;
            this._editMode = EditMode.New;
            
            // The new Newsletter points to its campaign and records its creator and creation time
            // at once, but nothing is stored until Save runs.
            this.Newsletter = new Newsletter(dataCollection.Configuration, dataCollection.Client);
            this.Newsletter.NewsletterCampaign = this.NewsletterCampaign;
            this.Newsletter.Created = DateTime.Now;
            this.Newsletter.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;

            // Disable apply button
            this.ApplyButton.IsEnabled = false;
        }

        /// <summary>
        /// Opens the window on an existing newsletter in Edit mode. The campaign is taken from the
        /// newsletter itself, and the text boxes, type and three grids are filled from the
        /// newsletter's current values and lists.
        /// </summary>
        public PersonSelectionNewsletterHandler(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.Visuals.Models.IArticleChooseManager articleChooseManager, Newsletter newsletter)
        {
            Initialize(dataCollection, articleChooseManager);

            this.NewsletterCampaign = newsletter.NewsletterCampaign;
            this._editMode = EditMode.Edit;
            this.Newsletter = newsletter;
            this.TextBoxName.Text = Newsletter.Name;
            this.TextBoxDescription.Text = Newsletter.Description;
            this.ComboxType.SelectedItem = Newsletter.NewsletterType;
            this.RerenderDataGridPropertyValues(Newsletter.NewsletterPropertyValues);
            this.RerenderDataGridArticles(Newsletter.NewsletterArticles);
            this.RerenderDataGridRecipients(Newsletter.NewsletterRecipients);
        }

        /// <summary>
        /// Shared setup for both constructors, in a fixed order. Controls are created first. The
        /// data collection is stored before TranslateControls and the column setup read it. The
        /// first newsletter type is preselected as the default, which the Edit constructor may then
        /// replace.
        /// </summary>
        private void Initialize(IxriNo.DataWarehouse.DataCollection dataCollection, IxriNo.Visuals.Models.IArticleChooseManager articleChooseManager)
        {
            this.InitializeComponent();
            this._dataCollection = dataCollection;
            this._articleChooseManager = articleChooseManager;
            this.TranslateControls();
            this.HandleCommandBindings();

            this.ComboxType.ItemsSource = NewsletterType.GetTypes(dataCollection.Configuration);
            this.ComboxType.SelectedIndex = 0;

            // The column layout of each grid comes from configuration. The property grid shows
            // NewsletterPropertyValue objects, the article grid ArticleSummary objects and the
            // recipient grid Person objects, matching what the Rerender methods assign.
            DataGridControls.RenderDataGridColumns(this.DataGridProperties, this._dataCollection.Configuration.NewsletterPropertyValueColumns, true, 0);
            DataGridControls.RenderDataGridColumns(this.DataGridArticles, this._dataCollection.Configuration.ArticleSummaryColumns, true, 0);
            DataGridControls.RenderDataGridColumns(this.DataGridRecipients, this._dataCollection.Configuration.CustomerColumns, true, 0);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Binds every command to its handler on this window and attaches it to its button. Only
        /// Save and Apply get CanExecute checks, so only those two can be disabled through the
        /// command system. The key gestures at the end route Ctrl+S, Ctrl+Enter and Escape through
        /// the same commands as the buttons.
        /// </summary>
        public void HandleCommandBindings()
        {
            // Register Property New
            CommandBinding commandBinding = new CommandBinding(CommandNewProperty, CommandNewProperty_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonNewProperty.Command = CommandNewProperty;

            // Register Property Edit
            commandBinding = new CommandBinding(CommandEditProperty, CommandEditProperty_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonEditProperty.Command = CommandEditProperty;

            // Register Property Delete
            commandBinding = new CommandBinding(CommandDeleteProperty, CommandDeleteProperty_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonDeleteProperty.Command = CommandDeleteProperty;

            // Register Article New
            commandBinding = new CommandBinding(CommandNewArticle, CommandNewArticle_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonNewArticle.Command = CommandNewArticle;

            // Register Article Delete
            commandBinding = new CommandBinding(CommandDeleteArticle, CommandDeleteArticle_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonDeleteArticle.Command = CommandDeleteArticle;

            // Register Recipients Calculate
            commandBinding = new CommandBinding(CommandCalculateRecipients, CommandCalculateRecipients_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonCalculateRecipients.Command = CommandCalculateRecipients;

            // Register Save Form
            commandBinding = new CommandBinding(CommandSave, ButtonSave_Click, CanSave);
            this.CommandBindings.Add(commandBinding);
            ButtonSave.Command = CommandSave;

            // Register Cancel Form
            commandBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
            this.CommandBindings.Add(commandBinding);
            ButtonCancel.Command = CommandCancel;

            // Register Apply Form
            commandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            this.CommandBindings.Add(commandBinding);
            this.ApplyButton.Command = CommandApply;

            // Register Export Print
            commandBinding = new CommandBinding(CommandExportPrint, CommandExportPrint_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonExportPrint.Command = CommandExportPrint;

            // Register Export Pdf
            commandBinding = new CommandBinding(CommandExportPdf, CommandExportPdf_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonExportPdf.Command = CommandExportPdf;

            // Register Export Csv
            commandBinding = new CommandBinding(CommandExportCsv, CommandExportCsv_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonExportCsv.Command = CommandExportCsv;

            // Register Export Excel
            commandBinding = new CommandBinding(CommandExportExcel, CommandExportExcel_Executed);
            this.CommandBindings.Add(commandBinding);
            ButtonExportExcel.Command = CommandExportExcel;

            // Register keyboard command bindings
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.S, System.Windows.Input.ModifierKeys.Control, CommandApply);			// [STRG] + [S] -> Save and stay
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Return, System.Windows.Input.ModifierKeys.Control, CommandSave);		// [STRG] + [ENTER] -> Save and close
            Auxiliaries.AddKeyGesture(this, System.Windows.Input.Key.Escape, System.Windows.Input.ModifierKeys.None, CommandCancel);		// [ESCAPE] -> Cancel
        }

        /// <summary>
        /// Mirrors the Apply button's enabled state, so the Ctrl+S gesture is blocked whenever the
        /// button is disabled, for example in New mode right after construction.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = this.ApplyButton.IsEnabled;
        }

        /// <summary>
        /// Save, and Ctrl+Enter with it, is refused while the form is read-only. IsReadOnly is
        /// false until EnableReadOnlyForm sets it.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !this.IsReadOnly;
        }

        /// <summary>
        /// Initializes the culture from the data collection before the translator instance is
        /// fetched. The window title, labels, buttons and the tooltips of the three info icons are
        /// then set by translation code.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(this._dataCollection);
            ControlTranslator controlTranslator = ControlTranslator.Instance(this._dataCollection);

            this.Title = controlTranslator.TranslateCode("PersonSelectionNewsletterHandler");
            controlTranslator.TranslateLabel(this.LabelName, "FormName");
            controlTranslator.TranslateLabel(this.LabelDescription, "FormDescription");
            controlTranslator.TranslateLabel(this.LabelType, "FormType");
            controlTranslator.TranslateLabel(this.LabelProperties, "FormProperties");
            this.ImageInfoNoticeProperties.ToolTip = controlTranslator.TranslateCode("ToolTipNewsletterProperties");
            controlTranslator.TranslateButton(this.ButtonNewProperty, "ButtonNew");
            controlTranslator.TranslateButton(this.ButtonEditProperty, "ButtonEdit");
            controlTranslator.TranslateButton(this.ButtonDeleteProperty, "ButtonDelete");
            controlTranslator.TranslateLabel(this.LabelArticles, "FormArticles");
            this.ImageInfoNoticeArticles.ToolTip = controlTranslator.TranslateCode("ToolTipNewsletterArticles");
            controlTranslator.TranslateButton(this.ButtonNewArticle, "ButtonNew");
            controlTranslator.TranslateButton(this.ButtonDeleteArticle, "ButtonDelete");
            controlTranslator.TranslateLabel(this.LabelRecipients, "FormRecipients");
            this.ImageInfoNoticeRecipients.ToolTip = controlTranslator.TranslateCode("ToolTipNewsletterRecipients");
            controlTranslator.TranslateButton(this.ButtonExportPrint, "ButtonPrint");
            controlTranslator.TranslateButton(this.ButtonExportPdf, "ButtonPdf");
            controlTranslator.TranslateButton(this.ButtonExportCsv, "ButtonCsv");
            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
            controlTranslator.TranslateButton(this.ApplyButton, "ButtonApply");
        }

        /// <summary>
        /// Set only by EnableReadOnlyForm and read by CanSave.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        /// <summary>
        /// Switches the form between editable and read-only. The info notice is shown only when the
        /// form becomes read-only and a non-empty message is passed; otherwise it is hidden. The
        /// Cancel button is not touched, so the window can still be closed. Calling this with false
        /// also enables Apply, even in New mode, where the constructor had disabled it.
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly, string readOnlyMessage = null)
        {
            IsReadOnly = isReadOnly;

            if (isReadOnly && !string.IsNullOrEmpty(readOnlyMessage))
            {
                this.LabelInfoNotice.Content = readOnlyMessage;
                this.GridInfoNotice.Visibility = Visibility.Visible;
            }
            else
            {
                this.GridInfoNotice.Visibility = Visibility.Collapsed;
            }

            this.TextBoxName.IsReadOnly = isReadOnly;
            this.TextBoxDescription.IsReadOnly = isReadOnly;

            this.DataGridArticles.IsReadOnly = isReadOnly;
            this.DataGridProperties.IsReadOnly = isReadOnly;
            this.DataGridRecipients.IsReadOnly = isReadOnly;

            this.ApplyButton.IsEnabled = !isReadOnly;
            this.ButtonCalculateRecipients.IsEnabled = !isReadOnly;
            this.ButtonDeleteArticle.IsEnabled = !isReadOnly;
            this.ButtonDeleteProperty.IsEnabled = !isReadOnly;
            this.ButtonEditProperty.IsEnabled = !isReadOnly;
            this.ButtonExportCsv.IsEnabled = !isReadOnly;
            this.ButtonExportExcel.IsEnabled = !isReadOnly;
            this.ButtonExportPdf.IsEnabled = !isReadOnly;
            this.ButtonExportPrint.IsEnabled = !isReadOnly;
            this.ButtonNewArticle.IsEnabled = !isReadOnly;
            this.ButtonNewProperty.IsEnabled = !isReadOnly;
            this.ButtonSave.IsEnabled = !isReadOnly;
            this.ApplyButton.IsEnabled = !isReadOnly;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Opens the property value dialog for the current newsletter. The value it creates is
        /// added to the newsletter's list only if the dialog reports Saved. Like every handler
        /// here, exceptions are logged and swallowed, so the window stays open.
        /// </summary>
        private void CommandNewProperty_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                NewsletterPropertyValueHandler handler = new NewsletterPropertyValueHandler(_dataCollection, this.Newsletter);
                handler.Owner = this;
                handler.ShowDialog();
                if (handler.Saved)
                {
                    this.Newsletter.NewsletterPropertyValues.Add(handler.NewsletterPropertyValue);
                    RerenderDataGridPropertyValues(this.Newsletter.NewsletterPropertyValues);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Edits the selected property value in place through its dialog. The list itself does not
        /// change, so the grid is only redrawn to show the new values. Nothing happens when no row
        /// is selected.
        /// </summary>
        private void CommandEditProperty_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridProperties.SelectedItem != null)
                {
                    NewsletterPropertyValue propertyValue = (NewsletterPropertyValue)this.DataGridProperties.SelectedItem;
                    NewsletterPropertyValueHandler handler = new NewsletterPropertyValueHandler(_dataCollection, propertyValue);
                    handler.Owner = this;
                    handler.ShowDialog();
                    if (handler.Saved)
                    {
                        RerenderDataGridPropertyValues(this.Newsletter.NewsletterPropertyValues);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes the selected property value after the user confirms with OK. The Contains check
        /// makes removing a value that is no longer in the list do nothing, and the grid is redrawn
        /// either way.
        /// </summary>
        private void CommandDeleteProperty_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridProperties.SelectedItem != null)
                {
                    NewsletterPropertyValue propertyValue = (NewsletterPropertyValue)this.DataGridProperties.SelectedItem;
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("NewsletterPropertyValue")) == MessageBoxResult.OK)
                    {
                        if (this.Newsletter.NewsletterPropertyValues.Contains(propertyValue))
                        {
                           this.Newsletter.NewsletterPropertyValues.Remove(propertyValue);
                        }

                        RerenderDataGridPropertyValues(this.Newsletter.NewsletterPropertyValues);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Articles
        /// <summary>
        /// Lets the user pick an article through the choose handler. On Saved, it wraps the chosen
        /// summary in a new NewsletterArticle that belongs to this newsletter. No duplicate check
        /// is made, so choosing the same summary twice adds two entries.
        /// </summary>
        private void CommandNewArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this._articleChooseManager != null)
                {
                    var articleChooseHandler = this._articleChooseManager.CreateNewArticleChooseHandler(this._dataCollection, ArticleType.GetTypes(false), true);
                    articleChooseHandler.Owner = this;
                    articleChooseHandler.ShowDialog();
                    
                    if (articleChooseHandler.Saved)
                    {
                        var newsletterArticle = new NewsletterArticle(_dataCollection.Configuration, _dataCollection.Client);
                        newsletterArticle.Newsletter = this.Newsletter;
                        newsletterArticle.ArticleSummary = articleChooseHandler.CurrentSummary;
                        this.Newsletter.NewsletterArticles.Add(newsletterArticle);

                        RerenderDataGridArticles(this.Newsletter.NewsletterArticles);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The grid shows ArticleSummary rows, so the selected summary is matched back to a
        /// NewsletterArticle by hashcode. FirstOrDefault removes only the first matching entry. If
        /// none matches, neither the list nor the grid changes.
        /// </summary>
        private void CommandDeleteArticle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.DataGridArticles.SelectedItem != null)
                {
                    ArticleSummary article = (ArticleSummary)this.DataGridArticles.SelectedItem;
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("NewsletterArticle")) == MessageBoxResult.OK)
                    {
                        var newsletterArticle = Newsletter.NewsletterArticles.FirstOrDefault(na => na.ArticleSummaryHashcode == article.Hashcode);
                        if (newsletterArticle != null)
                        {
                            if (Newsletter.NewsletterArticles.Contains(newsletterArticle))
                            {
                                Newsletter.NewsletterArticles.Remove(newsletterArticle);
                            }

                            RerenderDataGridArticles(this.Newsletter.NewsletterArticles);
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
        /// Resetting ItemsSource to null first forces the grid to rebuild. Assigning the same List
        /// instance again would not refresh it, since List&lt;T&gt; raises no change notifications.
        /// </summary>
        private void RerenderDataGridPropertyValues(List<NewsletterPropertyValue> result)
        {
            this.DataGridProperties.ItemsSource = null;
            this.DataGridProperties.ItemsSource = result;
        }

        private void RerenderDataGridArticles(List<NewsletterArticle> result)
        {
           // Shows each known article summary that at least one newsletter article refers to. Rows
           // follow the order of the data collection's summaries, not the order in which the
           // articles were added. A summary referred to twice still appears once, and articles
           // whose summary is not in the collection are not shown.
           List<ArticleSummary> summaries = this._dataCollection.ArticleSummaries.ToList().Where(s => result.Count(r => r.ArticleSummaryHashcode == s.Hashcode) > 0).ToList();
            this.DataGridArticles.ItemsSource = null;
            this.DataGridArticles.ItemsSource = summaries;
        }
        #endregion

        #region Campaign
        /// <summary>
        /// Asks NewsletterController for the recipients of the selected type and replaces the
        /// newsletter's recipient list with the result. The change stays in memory until Save.
        /// Without a selected type, a validation popup is shown instead.
        /// </summary>
        private void CommandCalculateRecipients_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ComboxType.SelectedItem != null)
                {
                    Newsletter newsletter = this.Newsletter;
                    var results = NewsletterController.CalculateNewsletterRecipients(_dataCollection, (NewsletterType)this.ComboxType.SelectedItem, newsletter);

                    this.Newsletter.NewsletterRecipients.Clear();
                    this.Newsletter.NewsletterRecipients = results;
                    RerenderDataGridRecipients(results);
                }
                else
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidNewsletterType"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Maps recipient entries to known persons by hashcode for the grid. The count label uses
        /// the number of recipient entries, not of rows. For example, 5 recipients where one has no
        /// matching person give a label of 5 but only 4 rows.
        /// </summary>
        private void RerenderDataGridRecipients(List<NewsletterRecipient> result)
        {
            List<Person> persons = this._dataCollection.AllPersons.Where(p => result.Any(r => r.PersonHashcode == p.Hashcode)).ToList();
            this.DataGridRecipients.ItemsSource = null;
            this.DataGridRecipients.ItemsSource = persons;
            this.LabelRecipientsResult.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("NewsletterRecipientsResultCount"), result.Count);
        }

        /// <summary>
        /// Returns true only after validation passes and the newsletter has been handed to
        /// StoringProcessor. Exceptions from storing are not caught here and reach the calling
        /// handler, which logs them.
        /// </summary>
        private bool Save()
        {
            string errorMessage = string.Empty;
            bool returnValue = false;

            if (IsValid(ref errorMessage))
            {
                SynchronizingLogDataAccessObject synchronizingLogDataAccessObject = new SynchronizingLogDataAccessObject(_dataCollection);

                // Form values are copied into the Newsletter only on a valid save, so an invalid
                // or cancelled form leaves the object's name, description and type untouched.
                Newsletter.Name = TextBoxName.Text;
                Newsletter.Description = TextBoxDescription.Text;
                Newsletter.NewsletterType = (NewsletterType)ComboxType.SelectedItem;

                // A new newsletter is marked as loaded but not yet stored and unchanged, and it
                // joins the campaign's list. An edited one is marked as stored and changed.
                // StoringProcessor then receives the newsletter with these flags set.
                if (_editMode == EditMode.New)
                {
                    Newsletter.IsLoaded = true;
                    Newsletter.IsStored = false;
                    Newsletter.HasChanged = false;

                    this.NewsletterCampaign.Newsletters.Add(this.Newsletter);
                }
                else if (_editMode == EditMode.Edit)
                {
                    Newsletter.IsLoaded = true;
                    Newsletter.IsStored = true;
                    Newsletter.HasChanged = true;
                }

                StoringProcessor.HandleStorable(this._dataCollection, synchronizingLogDataAccessObject, Newsletter);
                returnValue = true;
            }
            else
            {
                returnValue = false;
                // IsValid always writes its message back, but a failing check always adds a line,
                // so an empty message does not occur on failure here.
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Runs every check rather than stopping at the first, and appends one translated line per
        /// failure to the incoming message. For example, an empty name and no selected type give
        /// false and two lines. A name of only spaces passes, since only null or empty text is
        /// rejected.
        /// </summary>
        private bool IsValid(ref string errorMessage)
        {
            ControlTranslator controlTranslator = ControlTranslator.Instance(this._dataCollection);
            StringBuilder errorMessageStringBuilder = new StringBuilder(errorMessage);
            bool returnValue = true;

            #region Check that name and type are set
            if (string.IsNullOrEmpty(this.TextBoxName.Text))
            {
                returnValue = false;
                errorMessageStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidName"));
            }

            if (this.ComboxType.SelectedItem == null)
            {
                returnValue = false;
                errorMessageStringBuilder.AppendLine(controlTranslator.TranslateCode("ErrorMessageInvalidNewsletterType"));
            }
            #endregion

            errorMessage = errorMessageStringBuilder.ToString();

            return returnValue;
        }
        #endregion

        #region Execute FormButtons
        /// <summary>
        /// Closes only when Save succeeds. _saved is set before Close, so Window_Closing does not
        /// ask again.
        /// </summary>
        private void ButtonSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this._saved = true;
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Close raises Window_Closing, which may still ask whether to save unsaved changes and may
        /// cancel the close.
        /// </summary>
        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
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

        /// <summary>
        /// Saves and keeps the window open. From then on Saved is true, so later edits no longer
        /// trigger the question when the window closes.
        /// </summary>
        private void CommandApply_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.Save())
                {
                    this._saved = true;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Export
        /// <summary>
        /// Index 1 selects print mode in PdfPrintExportExecuted, while the PDF command passes 0.
        /// Both export the newsletter's current recipient list.
        /// </summary>
        private void CommandExportPrint_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PdfPrintExportExecuted(_dataCollection, this, 1, Newsletter, Newsletter.NewsletterRecipients);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        
        private void CommandExportPdf_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PdfPrintExportExecuted(_dataCollection, this, 0, Newsletter, Newsletter.NewsletterRecipients);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// PrepareExportables already informs the user when nothing is left to export, so an empty
        /// list simply ends the command. The cast to Person holds because the exportables are built
        /// only from Person objects.
        /// </summary>
        private void CommandExportCsv_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                List<IExportable> exportables = PrepareExportables(_dataCollection, this, Newsletter, Newsletter.NewsletterRecipients);

                if (exportables.Count > 0)
                {
                    CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                    csvAndExcelHandler.InitializeCsvMode(_dataCollection, exportables, null, null, true, false);
                    csvAndExcelHandler.Owner = this;
                    csvAndExcelHandler.ShowDialog();

                    // Recipients are flagged as exported only when the dialog reports Saved. A
                    // cancelled export can therefore be repeated with the same people.
                    if (csvAndExcelHandler.Saved)
                    {
                        FlagNewsletterExported(_dataCollection, Newsletter, exportables.Cast<Person>().ToList());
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
                List<IExportable> exportables = PrepareExportables(_dataCollection, this, Newsletter, Newsletter.NewsletterRecipients);

                if (exportables.Count > 0)
                {
                    CSVAndExcelHandler csvAndExcelHandler = new CSVAndExcelHandler();
                    csvAndExcelHandler.InitializeExcelMode(_dataCollection, exportables, null, null, true, false);
                    csvAndExcelHandler.Owner = this;
                    csvAndExcelHandler.ShowDialog();

                    if (csvAndExcelHandler.Saved)
                    {
                        FlagNewsletterExported(_dataCollection, Newsletter, exportables.Cast<Person>().ToList());
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region MouseDoubleClick
        /// <summary>
        /// Walks up from the element under the mouse to find a DataGridRow. Double-clicks on
        /// headers or empty grid space are ignored, and a click on a row runs the edit command on
        /// the current selection.
        /// </summary>
        private void DataGridProperties_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                IInputElement input = e.MouseDevice.DirectlyOver;

                if ((input != null) && (input is FrameworkElement))
                {
                    DataGridRow dataGridRow = IxriNo.Visuals.Controller.Extensions.FindAncestor<DataGridRow>((FrameworkElement)input);
                    if (dataGridRow != null)
                    {
                        this.CommandEditProperty.Execute(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion

        #region Export Helpter
        /// <summary>
        /// Resolves each recipient's Person from the data collection and stores it on the
        /// recipient. Recipients without a person are dropped. Persons already carrying the
        /// NewsletterExport flag for this newsletter's hashcode are left out, so each person is
        /// exported once per newsletter. When nothing remains, an information dialog is shown and
        /// an empty list is returned.
        /// </summary>
        public static List<IExportable> PrepareExportables(DataWarehouse.DataCollection dataCollection, Window owner, Newsletter newsletter, List<NewsletterRecipient> recipients)
        {
            List<IExportable> exportables = new List<IExportable>();

            foreach (var recipient in recipients)
            {
                recipient.Person = dataCollection.GetPerson(recipient.PersonHashcode, true);
            }

            List<Person> person = recipients.Where(r => r.Person != null).Select(r => r.Person).ToList();
            FlagCollection exportedFlag = FlagsController.GetFlags(person, DataWarehouse.Models.Enum.FlagType.NewsletterExport, newsletter.Hashcode);
            exportables.AddRange(person.Where(p => !exportedFlag.IsSet(p)).Cast<IExportable>());

            if (exportables.Count == 0)
            {
                PopupControls.InformationDialogue(owner, dataCollection.Configuration, dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageNewsletterRecipientsExported"), dataCollection.Configuration.TranslationCollection.GetTranslation("Error"));
            }

            return exportables;
        }

        /// <summary>
        /// Static so other windows can reuse it. The selector index both sets the handler's print
        /// mode (index 1) and preselects its selector. The exported persons are flagged only when
        /// the dialog reports Saved.
        /// </summary>
        public static void PdfPrintExportExecuted(DataWarehouse.DataCollection dataCollection, Window owner, int pdfPrintSelectorSelectedIndex, Newsletter newsletter, List<NewsletterRecipient> recipients)
        {
            List<IExportable> exportables = PrepareExportables(dataCollection, owner, newsletter, recipients);

            if (exportables.Count > 0)
            {
                PdfHandler pdfHandler = new PdfHandler(dataCollection, owner, exportables, (pdfPrintSelectorSelectedIndex == 1), false, true, ExportType.Pdf, true, true);
                if (pdfHandler.FullyInitialized == true)
                {
                    pdfHandler.Owner = owner;
                    pdfHandler.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;

                    // Uses the last printer used for customers if one is configured. Otherwise it
                    // falls back to the name held by a freshly created PrinterSettings, which is
                    // the system default printer.
                    if (!string.IsNullOrEmpty(dataCollection.Configuration.LastUsedPrinterCustomer))
                    {
                        pdfHandler.PrinterName = dataCollection.Configuration.LastUsedPrinterCustomer;
                    }
                    else
                    {
                        System.Drawing.Printing.PrinterSettings printerSettings = new System.Drawing.Printing.PrinterSettings();
                        pdfHandler.PrinterName = printerSettings.PrinterName;
                    }

                    pdfHandler.ShowDialog();

                    if (pdfHandler.Saved)
                    {
                        FlagNewsletterExported(dataCollection, newsletter, exportables.Cast<Person>().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Marks the given persons as exported for this newsletter. A newsletter that is already
        /// stored is marked as changed and stored again, while an unsaved new one is not. History
        /// entries are written only for persons with history enabled. The flags are set last and
        /// are keyed by the newsletter's hashcode, so PrepareExportables skips these persons from
        /// then on.
        /// </summary>
        public static void FlagNewsletterExported(DataWarehouse.DataCollection dataCollection, Newsletter newsletter, List<Person> recipients)
        {
            if (newsletter.IsStored)
            {
                newsletter.HasChanged = true;
                StoringProcessor.HandleStorable(newsletter);
            }

            foreach (var recipient in recipients)
            {
                if (recipient.HistoryEnabled)
                {
                    HistoryHandlerController.CreateHistory(dataCollection, "NEWSLETTERSENT", HistoryParticipatorType.Customer, recipient);
                }
            }

            FlagsController.SetFlags(recipients, DataWarehouse.Models.Enum.FlagType.NewsletterExport, newsletter.Hashcode);
        }
        #endregion

        #region Window Events
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {             
                // Stop splashscreen once loaded
                IxriNo.Visuals.Resources.SplashScreenFactory.StopSplashScreen(true);
               
                // Brings this window to the front once the splash screen has stopped.
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Gives focus back to the owner window so it does not fall behind other applications.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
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

        /// <summary>
        /// Asks whether to save only when the Save button is enabled, the current user has the save
        /// question turned on, and nothing has been saved yet. Yes saves, and a failed save cancels
        /// the close so the user can correct the form. No closes without saving. Cancel keeps the
        /// window open. If an exception is logged here, the close goes ahead.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                // The user setting is read from the shared current DataCollection instance, while
                // the dialog texts come from this window's own data collection.
                if ((this.ButtonSave.IsEnabled) && (DataWarehouse.DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing))
                {
                    if (!this.Saved)
                    {
                        MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"), MessageBoxResult.None, 0);

                        if (result == MessageBoxResult.Yes)
                        {
                            if (this.Save())
                            {
                                this._saved = true;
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
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        #endregion
	}
}
