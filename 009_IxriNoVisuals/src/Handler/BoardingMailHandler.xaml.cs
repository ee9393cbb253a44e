/*
 * Edits a process's boarding mail subject and body in a window, with a live preview that replaces
 * placeholders in the body with the process's string property values. The constructor copies
 * subject and body from the process into the text boxes, and TextBoxMail_TextChanged rebuilds the
 * preview from the body text. Save and Apply both write the two text boxes straight back into the
 * process; Save also closes the window, and Cancel closes it without writing. The export hands the
 * preview to the mail client through MAPI, with the current user as recipient and each distinct
 * crew email as BCC, and writes a history entry only when MAPI returns zero.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler;

/// <summary>
/// Interaction logic for BoardingMailHandler.xaml
/// </summary>
public partial class BoardingMailHandler : Window
{
    /// <summary>
    /// Supplies translations, exportable property definitions, the current user and the log path.
    /// </summary>
    private DataCollection _dataCollection;
    
    /// <summary>
    /// Save writes into this object directly, so text written by Apply stays on the process even if
    /// the window is later cancelled.
    /// </summary>
    private Process _process;
    /// <summary>
    /// Built on the first preview update and reused after that: filtered to the process's owner
    /// type and sorted by descending placeholder length.
    /// </summary>
    private List<Property> _exportableProperties;

    /// <summary>
    /// Buttons and key gestures are bound to the same commands, so a click and a shortcut run the
    /// same handler.
    /// </summary>
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();

    public BoardingMailHandler(DataCollection dataCollection, Process process)
    {
        this._dataCollection = dataCollection;
        this._process = process;
        // Must run before TranslateControls and HandleCommandBindings, because both use named
        // controls that InitializeComponent creates.
        InitializeComponent();
        TranslateControls();
        this.HandleCommandBindings();
        TextBoxSubject.Text = _process.BoardingMailSubject;
        TextBoxMail.Text = _process.BoardingMail;
    }

    public void HandleCommandBindings()
    {
        CommandBinding save = new CommandBinding(CommandSave, ButtonSave_Click);
        this.CommandBindings.Add(save); 
        ButtonSave.Command = CommandSave;

        CommandBinding cancel = new CommandBinding(CommandCancel, ButtonCancel_Click);
        this.CommandBindings.Add(cancel); 
        ButtonCancel.Command = CommandCancel;

        CommandBinding apply = new CommandBinding(CommandApply, CommandApply_Executed);
        this.CommandBindings.Add(apply); 
        ButtonApply.Command = CommandApply;

        // Ctrl+S applies without closing, Ctrl+Enter saves and closes, and Escape cancels.
        Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, this.CommandApply);
        Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, this.CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, this.CommandCancel);
    }
    
    private void TranslateControls()
    {
        this.Title = _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleBoardingMailHandler");
        LabelSubject.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormBoardingMailSubject");
        LabelBoardingMail.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormBoardingMail");
        LabelPreview.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("FormPreview");
        ExportablePropertyInfoButton.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipExportablePropertyInfoButton");
        TextBlockSelectButton.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSelect");
        TextBlockSelectButton.ToolTip = _dataCollection.Configuration.TranslationCollection.GetTranslation("ToolTipTextBlockSelectButton");
        ButtonExportEmail.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("OpenInMailApp");
        ButtonSave.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonSave");
        ButtonCancel.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonCancel");
        ButtonApply.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonApply");
    }

    private void ExportablePropertyInfoButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            // Set on the static member before the info window is built, so that window finds it
            // already in place.
            Property.CurrentTranslationCollection = _dataCollection.Configuration.TranslationCollection;

            ExportablePropertyInfoHandler exportablePropertyInfoHandler = new ExportablePropertyInfoHandler(_dataCollection);
            exportablePropertyInfoHandler.AugmentForm(OwnerType.Process, _process); 
            exportablePropertyInfoHandler.Owner = this;
            // Opened with Show rather than ShowDialog, so the info window stays usable beside the
            // editor; as an owned window it closes together with this one.
            exportablePropertyInfoHandler.Show(); 
        } 
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    private void TextBlockButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            TextBlockChooseHandler textBlockChooseHandler = new TextBlockChooseHandler(_dataCollection);
            textBlockChooseHandler.Owner = this;
            // ShowDialog blocks until the chooser closes, so Saved and Current below hold the
            // user's final choice.
            textBlockChooseHandler.ShowDialog();

            // The body changes only when the chooser reports saved and the chosen block has a
            // formatted translated text; the block's Text then replaces everything typed so far.
            if (textBlockChooseHandler.Saved && textBlockChooseHandler.Current.TextFormattedTranslated != null)
            {
                this.TextBoxMail.Text = textBlockChooseHandler.Current.Text;
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    private void TextBoxMail_TextChanged(object sender, TextChangedEventArgs e)
    {
        string preview = TextBoxMail.Text;
        
        // The list is built only once; later keystrokes reuse it.
        if (_exportableProperties == null)
        {
            _exportableProperties = _dataCollection.ExportableProperties.ToList();
            OwnerType ownerType = OwnerType.GetTypeForObject(_dataCollection.Configuration, _process);
            // Longer placeholders are replaced first. With placeholders "AB" and "ABC", replacing
            // "AB" first would leave the value plus a stray "C"; this order replaces "ABC" first.
            _exportableProperties = _exportableProperties.Where(p => p.OwnerType.NumericValue == ownerType.NumericValue).OrderByDescending(p => p.RtfPlaceholder?.Length).ToList();
        }
        
        foreach (Property property in this._exportableProperties)
        {
            // Only plain string properties without a sub object are substituted; placeholders of
            // all other properties stay unchanged in the preview.
            if (property.ContentType == Property.PropertyContentType.String && property.SubObject == null)
            {
                object propertyValue = this._process.GetProperty(property.PropertyName);
                // A null property value passes null to string.Replace, which removes the
                // placeholder.
                preview = preview.Replace(property.RtfPlaceholder, propertyValue?.ToString());
            }
        }
        
        // This substituted text is what the export sends; the body box keeps the raw placeholders.
        this.TextBoxPreviewMail.Text = preview;
    }

    private void ButtonExportEmail_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
        try
        {
            if (_process != null)
            {
                MAPI email = new MAPI();
                // Only the current user is a visible recipient; the crew addresses are added as
                // BCC below, so recipients do not see each other's addresses.
                email.AddRecipientTo(_dataCollection.CurrentUser.Email);
                List<string> mailos =new List<string>();
                // Only positions whose article summary is of crew type and which hold at least one
                // article are searched for addresses.
                foreach (Position position in _process.Positions.Where(p => p.ArticleSummary != null && p.Articles != null && p.Articles.Count > 0 && p.ArticleSummary.ArticleType == ArticleType.Crew))
                {
                    if (position.Articles.Count > 0)
                    {
                        foreach (ArticleInstance article in position.Articles.Where(pa => pa.Article != null)
                                     .Select(pa => pa.Article))
                        {
                            // The duplicate check uses exact string comparison, so two spellings
                            // of one address that differ only in letter case are both added.
                            if (article.Person != null && !string.IsNullOrEmpty(article.Person.Email) && !mailos.Contains(article.Person.Email))
                            {
                                mailos.Add(article.Person.Email);
                            }
                        }
                    }
                }
                foreach (string mail in mailos)
                {
                    email.AddRecipientBCC(mail);
                }

                try
                {
                    IxriNo.DataWarehouse.Models.Storable.TextBlock tb = new IxriNo.DataWarehouse.Models.Storable.TextBlock();
                    // Sends the preview, not the raw body, so recipients get the substituted
                    // values; the mail client shows the message before it is sent.
                    int hresult = email.SendMailPopup(this.TextBoxSubject.Text, this.TextBoxPreviewMail.Text);

                    // A non-zero result is only logged as a notice, and no history entry is
                    // written for it.
                    if (hresult != 0)
                    {
                        new ExceptionLog($"Notice: MAPI result code is not 0. MAPI result: {hresult}. Process: {_process.Hashcode} | {_process.Identifier}.", _dataCollection.Configuration.LogPath, _process);
                    }
                    else
                    {
                        HistoryHandlerController.CreateHistoryExportedEmail(_dataCollection, _process.GetHistoryParticipatorType(_dataCollection.Configuration), _process);
                    }
                }
                catch (Exception exception)
                {
                    // Logs failures of the MAPI call together with the process; failures while
                    // collecting recipients reach the outer handler instead.
                    exception.Log(_process);
                }
            }
        }
        catch (Exception exception)
        {
            new ExceptionLog(exception.ToString(), _dataCollection.Configuration.LogPath, _process);
        }
    }

    private void Save()
    {
        this._process.BoardingMailSubject = this.TextBoxSubject.Text;
        // Stores the raw body with its placeholders, not the preview.
        this._process.BoardingMail = this.TextBoxMail.Text;
    }

    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            this.Save();
            // If Save throws, Close is skipped and the window stays open.
            this.Close();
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

            this.Close();
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }

    private void CommandApply_Executed(object sender, RoutedEventArgs e)
    {
        try
        {
            // Writes the same values as Save but leaves the window open.
            this.Save();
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
            SplashScreenFactory.StopSplashScreen();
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
            if (Owner != null)
            {
                // Gives focus back to the owner once this window is gone.
                Owner.Activate();
            }
        }
        catch (Exception exception)
        {
            exception.Log();
        }
    }
}
