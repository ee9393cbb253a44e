/*
 * Shows time requests for either persons or transports in a grid with tick boxes and changes their
 * booking status in batches. A caller builds the control and calls Initialize once to store the
 * owner window, data collection and mode and to wire commands, translations and columns. It then
 * passes data with AugmentForm. Each row is wrapped in a SelectionHelper whose PropertyChanged
 * marks the cached selection stale, and GetSelectedTimeRequests rebuilds that cache lazily for
 * every CanExecute handler and command. Commands call TimeRequestsController for the selected
 * requests, rebuild the grid from the last list given to AugmentForm and raise
 * TimeRequestsChanged.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
  [Obsolete("ACHTUNG: Nicht mehr verwenden! Benutze stattdessen PositionAssignmentUserControl.")]
  public partial class TimeRequestsUserControl : UserControl
  {
    #region Declarations

    /// <summary>
    /// Raised after a command has changed time requests or after the concurrent-requests dialog
    /// closes, so the hosting form can reload. It is invoked without a null check, so an
    /// unsubscribed control throws inside the command, and the command's catch only logs that.
    /// </summary>
    public event RoutedEventHandler TimeRequestsChanged;

    /// <summary>
    /// Dirty flag for the selection cache. It starts false, is set by RefreshDataGridChildren and
    /// by any row's PropertyChanged, and is cleared by GetSelectedTimeRequests after a rebuild.
    /// </summary>
    public bool PropertyHasChanged { get; set; }
    public bool Saved { get; set; }
    /// <summary>
    /// When true, every CanExecute handler in this control reports false, which disables all
    /// buttons and article editing.
    /// </summary>
    public bool IsReadOnly { get; set; }

    /// <summary>
    /// Person or Transport, fixed by Initialize. It picks the column set, the hidden controls, the
    /// filter used when expanding positions, and the mode passed to the concurrent-requests dialog.
    /// </summary>
    private TimeRequestMode _mode;
    /// <summary>
    /// Set only at the end of Initialize. Before that, CanBasic and CanEditArticle return false, so
    /// no command can run against unset fields.
    /// </summary>
    private bool _isInitialized = false;
    private Window _owner;
    /// <summary>
    /// One RoutedCommand instance per control, so bindings on different controls of this type do
    /// not react to each other's commands.
    /// </summary>
    public RoutedCommand CommandResetNotice = new RoutedCommand();
    public RoutedCommand CommandReserveCrew = new RoutedCommand();
    public RoutedCommand CommandResetReserveCrew = new RoutedCommand();
    public RoutedCommand CommandCandidateOfChoice = new RoutedCommand();
    public RoutedCommand CommandResetCandidateOfChoice = new RoutedCommand();
    public RoutedCommand CommandRequestCrew = new RoutedCommand();
    public RoutedCommand CommandConfirmCrew = new RoutedCommand();
    public RoutedCommand CommandRevokeCrew = new RoutedCommand();
    public RoutedCommand CommandShowConcurrentTimeRequests = new RoutedCommand();
    public RoutedCommand CommandEditArticle = new RoutedCommand();

    private DataCollection _dataCollection;
    /// <summary>
    /// The full list last passed to AugmentForm. Each command rebuilds the grid from it after
    /// changing statuses, so the rows show the updated objects.
    /// </summary>
    private List<TimeRequest> _timeRequests;
    /// <summary>
    /// The same list instance is cleared and refilled on every rebuild, and it is returned to every
    /// caller.
    /// </summary>
    private List<TimeRequest> _selectedTimeRequestsCache = new List<TimeRequest>();

    #endregion Declarations

    #region Initializations

    public TimeRequestsUserControl()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Must run before AugmentForm and before any command. The fields are assigned first because
    /// TranslateControls and InitializeDataGridColumns read _dataCollection.
    /// </summary>
    public void Initialize(
      Window owner,
      DataCollection dataCollection,
      TimeRequestMode mode
    )
    {
      _owner = owner;
      _dataCollection = dataCollection;
      _mode = mode;
      HandleCommandBindings();
      TranslateControls(mode);
      InitializeDataGridColumns(mode);
      // Transport mode hides the status legend, all daily-rate inputs and the request button.
      // Hidden controls still keep their layout space, and the request command stays bound.
      if (mode == TimeRequestMode.Transport)
      {
        GridRequestLegend.Visibility = Visibility.Hidden;

        LabelDailyRate.Visibility = Visibility.Hidden;
        TextBoxDailyRate.Visibility = Visibility.Hidden;
        LabelNoRateDefined.Visibility = Visibility.Hidden;
        CheckBoxNoRateDefined.Visibility = Visibility.Hidden;
        LabelDailyRateCurrency.Visibility = Visibility.Hidden;

        ButtonRequest.Visibility = Visibility.Hidden;
      }
      // Restricts the daily-rate box to nullable decimal input, matching the five-decimal format
      // that AugmentForm and PropertyChanged write into it.
      ValidationController.EnableTextBoxValidationNullableDecimalN5(TextBoxDailyRate);
      _isInitialized = true;
    }

    private void TranslateControls(TimeRequestMode mode)
    {
      var translator = ControlTranslator.Instance(_dataCollection);
      translator.TranslateLabel(LabelNotice, "FormRequestNotice");
      translator.TranslateLabel(LabelDailyRate, "FormDailyRate");
      // The default currency's ISO code is passed as the translation key, and it is read from
      // DataCollection.CurrentInstance rather than from _dataCollection.
      translator.TranslateLabel(LabelDailyRateCurrency, DataCollection.CurrentInstance.IxriNoSettings.DefaultCurrency.IsoCode);
      translator.TranslateLabel(LabelNoRateDefined, "FormNoRateDefined");
      translator.TranslateLabel(LabelSendEmail, "FormSendEmail");

      translator.TranslateButton(ButtonReserve, "ButtonReserve");
      translator.TranslateButton(ButtonResetReserve, "ButtonResetReserve");
      translator.TranslateButton(ButtonCandidateOfChoice, "ButtonCandidateOfChoice");
      translator.TranslateButton(ButtonResetCandidateOfChoice, "ButtonResetCandidateOfChoice");
      translator.TranslateButton(ButtonRequest, "ButtonRequest");
      translator.TranslateButton(ButtonConfirm, "ButtonConfirm");
      translator.TranslateButton(ButtonRevoke, "ButtonRevoke");
      translator.TranslateButton(ButtonShowConcurrentTimeRequests, "ButtonShowConcurrentTimeRequests");

      translator.TranslateTextBlock(TextBlockCrewRequestReserved, "CrewBookingLegendRequestReserved");
      translator.TranslateTextBlock(TextBlockCrewRequestCandidateOfChoice, "CrewBookingLegendRequestCandidateOfChoice");
      translator.TranslateTextBlock(TextBlockCrewRequestOpen, "CrewBookingLegendRequestOpen");
      translator.TranslateTextBlock(TextBlockCrewRequestConfirmed, "CrewBookingLegendRequestConfirmed");
      translator.TranslateTextBlock(TextBlockCrewRequestDeclined, "CrewBookingLegendRequestDeclined");
      translator.TranslateTextBlock(TextBlockCrewRequestElsewhereConfirmed, "CrewBookingLegendRequestElsewhereConfirmed");
      translator.TranslateTextBlock(TextBlockDefinitionScaleGray, "CrewBookingLegendBookingReserved");
      translator.TranslateTextBlock(TextBlockDefinitionScaleBlue, "CrewBookingLegendBookingCandidateOfChoice");      
      translator.TranslateTextBlock(TextBlockDefinitionScaleYellow, "CrewBookingLegendBookingOpen");
      translator.TranslateTextBlock(TextBlockDefinitionScaleGreen, "CrewBookingLegendBookingConfirmed");
      translator.TranslateTextBlock(TextBlockDefinitionScaleRed, "CrewBookingLegendBookingDeclined");
      translator.TranslateTextBlock(TextBlockDefinitionScalePurple, "CrewBookingLegendBookingElsewhereBooked");
      translator.TranslateLabel(NoDataLabelArticleChildren, "NoDataFound");
    }

    /// <summary>
    /// Each button gets its command and the binding is added to this control, so CanExecute is
    /// re-queried through WPF's command routing. Calling this a second time would register every
    /// binding again.
    /// </summary>
    public void HandleCommandBindings()
    {
      // Reset-notice and show-concurrent have no CanExecute handler, so WPF treats them as
      // executable whenever their binding is reached.
      var resetNoticeBinding = new CommandBinding(CommandResetNotice, CommandResetNotice_Executed);
      ButtonResetNotice.Command = CommandResetNotice;
      CommandBindings.Add(resetNoticeBinding);

      var reserveBinding = new CommandBinding(CommandReserveCrew, CommandReserveCrew_Executed, CanReserve);
      ButtonReserve.Command = CommandReserveCrew;
      CommandBindings.Add(reserveBinding);

      var resetReserveBinding = new CommandBinding(CommandResetReserveCrew, CommandResetReserveCrew_Executed, CanResetReserve);
      ButtonResetReserve.Command = CommandResetReserveCrew;
      CommandBindings.Add(resetReserveBinding);

      var candidateOfChoiceBinding = new CommandBinding(CommandCandidateOfChoice, CommandCandidateOfChoice_Executed, CanCandidateOfChoice);
      ButtonCandidateOfChoice.Command = CommandCandidateOfChoice;
      CommandBindings.Add(candidateOfChoiceBinding);

      var resetCandidateOfChoiceBinding = new CommandBinding(CommandResetCandidateOfChoice, CommandResetCandidateOfChoice_Executed, CanResetCandidateOfChoice);
      ButtonResetCandidateOfChoice.Command = CommandResetCandidateOfChoice;
      CommandBindings.Add(resetCandidateOfChoiceBinding);

      var requestBinding = new CommandBinding(CommandRequestCrew, CommandRequestCrew_Executed, CanRequest);
      ButtonRequest.Command = CommandRequestCrew;
      CommandBindings.Add(requestBinding);

      var confirmBinding = new CommandBinding(CommandConfirmCrew, CommandConfirmCrew_Executed, CanConfirm);
      ButtonConfirm.Command = CommandConfirmCrew;
      CommandBindings.Add(confirmBinding);

      var revokeBinding = new CommandBinding(CommandRevokeCrew, CommandRevokeCrew_Executed, CanRevoke);
      ButtonRevoke.Command = CommandRevokeCrew;
      CommandBindings.Add(revokeBinding);

      var showBinding = new CommandBinding(CommandShowConcurrentTimeRequests, CommandShowConcurrentTimeRequests_Executed);
      ButtonShowConcurrentTimeRequests.Command = CommandShowConcurrentTimeRequests;
      CommandBindings.Add(showBinding);

      // Edit-article has no button; it is reached only through the grid's double-click handler.
      var editArticleBinding = new CommandBinding(CommandEditArticle, CommandEditArticle_Executed, CanEditArticle);
      CommandBindings.Add(editArticleBinding);
    }

    #endregion Initializations

    #region Commands

    /// <summary>
    /// Uses the grid's own row selection (SelectedItems), not the IsSelected tick boxes, and needs
    /// exactly one highlighted row plus the ARTICLE/EDIT user right.
    /// </summary>
    private void CanEditArticle(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = !IsReadOnly &&
        _isInitialized &&
        DataGridArticleChildren.SelectedItems.Count == 1 &&
        UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "EDIT");
    }

    /// <summary>
    /// Shared precondition for the status commands: the control is editable, initialized, and at
    /// least one ticked request exists after expanding positions.
    /// </summary>
    public bool CanBasic()
    {
      return !IsReadOnly && _isInitialized && GetSelectedTimeRequests().Count > 0;
    }

    private void CanCandidateOfChoice(object sender, CanExecuteRoutedEventArgs e)
    {
      // Blocked if any selected request is already confirmed or already a candidate of choice; a
      // mixed selection disables the button as a whole.
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => r.BookingStatusConfirmed || r.BookingStatusCandidateOfChoice))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    private void CanResetCandidateOfChoice(object sender, CanExecuteRoutedEventArgs e)
    {
      // Allowed only when every selected request is a candidate of choice. For example, two
      // candidates and one reserved request give false.
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => !r.BookingStatusCandidateOfChoice))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    private void CanReserve(object sender, CanExecuteRoutedEventArgs e)
    {
      // Blocked if any selected request is already confirmed or already reserved.
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => r.BookingStatusConfirmed || r.BookingStatusReserved))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    private void CanResetReserve(object sender, CanExecuteRoutedEventArgs e)
    {
      // Allowed only when every selected request is currently reserved.
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => !r.BookingStatusReserved))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    /// <summary>
    /// Request and confirm share the same rule: nothing in the selection may already be confirmed.
    /// </summary>
    private void CanRequest(object sender, CanExecuteRoutedEventArgs e)
    {
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => r.BookingStatusConfirmed))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    private void CanConfirm(object sender, CanExecuteRoutedEventArgs e)
    {
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => r.BookingStatusConfirmed))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    private void CanRevoke(object sender, CanExecuteRoutedEventArgs e)
    {
      // Revoking needs every selected request to be neither declined nor undefined.
      if (!CanBasic() || GetSelectedTimeRequests().Any(r => r.BookingStatusDeclined || r.BookingStatusUndefined))
      {
        e.CanExecute = false;
        return;
      }
      e.CanExecute = true;
    }

    /// <summary>
    /// Reads the rate inputs for the controller calls. A blank box forces noRateDefined to true and
    /// returns null; otherwise the tick box decides the flag. For example, "" with the box unticked
    /// gives (null, true), and "12.5" unticked gives (12.5, false). IsChecked.Value throws if the
    /// tick box is ever null.
    /// </summary>
    private decimal? GetDailyRate(out bool noRateDefined)
    {
      noRateDefined = CheckBoxNoRateDefined.IsChecked.Value;
      decimal? dailyRate = null;
      if (string.IsNullOrWhiteSpace(TextBoxDailyRate.Text))
      {
        noRateDefined = true;
      }
      else
      {
        dailyRate = TextBoxDailyRate.Text.ToDecimal();
      }
      return dailyRate;
    }

    private void CommandResetNotice_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        TextBoxNotice.Text = string.Empty;
        TextBoxNotice.Focus();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Runs the candidate-of-choice change for the whole selection in one controller call, using
    /// the note and rate from the form.
    /// </summary>
    private void CommandCandidateOfChoice_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        string message = string.Empty;
        // The inner finally closes the splash screen even when the controller throws; the
        // exception then reaches the outer catch and is only logged.
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          // The null check skips all work when AugmentForm has never supplied data.
          if (_timeRequestSelectionHelper != null)
          {
            var notes = TextBoxNotice.Text;
            var dailyRate = GetDailyRate(out var noRateDefined);
            var timeRequests = GetSelectedTimeRequests();

            TimeRequestsController.CandidateOfChoice(_dataCollection, timeRequests, notes, dailyRate, noRateDefined, ref message);

            // Rebuilding from _timeRequests creates new row wrappers, and it sets the dirty flag
            // so the next selection read starts fresh.
            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }        
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }        
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void CommandResetCandidateOfChoice_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        string message = string.Empty;
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          if (_timeRequestSelectionHelper != null)
          {
            var timeRequestSelectionHelper = GetSelectedTimeRequests();
            // Only entries currently marked candidate of choice are passed on, so a reset never
            // touches requests in other states, even if the command runs with a mixed selection.
            timeRequestSelectionHelper = timeRequestSelectionHelper.Where(s => s.BookingStatusCandidateOfChoice).ToList();
            TimeRequestsController.ResetTimeRequestStatus(_dataCollection, timeRequestSelectionHelper, ref message);

            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void CommandReserveCrew_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        string message = string.Empty;
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          if (_timeRequestSelectionHelper != null)
          {
            var notes = TextBoxNotice.Text;
            var dailyRate = GetDailyRate(out var noRateDefined);
            var timeRequests = GetSelectedTimeRequests();

            TimeRequestsController.Reserve(_dataCollection, timeRequests, notes, dailyRate, noRateDefined, ref message);

            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void CommandResetReserveCrew_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        string message = string.Empty;
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          if (_timeRequestSelectionHelper != null)
          {
            var timeRequests = GetSelectedTimeRequests();
            // Same as the candidate reset: only reserved entries are handed to
            // ResetTimeRequestStatus.
            timeRequests = timeRequests.Where(s => s.BookingStatusReserved).ToList();
            TimeRequestsController.ResetTimeRequestStatus(_dataCollection, timeRequests, ref message);

            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Sends a request for each distinct person/transport pair in the selection. Success turns
    /// false if any group's controller call fails.
    /// </summary>
    private void CommandRequestCrew_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        bool success = true;
        string message = string.Empty;
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          if (_timeRequestSelectionHelper != null)
          {
            var notes = TextBoxNotice.Text;
            var dailyRate = GetDailyRate(out var noRateDefined);
            var sendEmail = CheckBoxSendEmail.IsChecked.Value;
            // The anonymous-type key compares Person and Transport with their own Equals. For
            // example, A(P, none), B(P, none), C(none, T) and D(none, none) give groups {A,B}, {C}
            // and {D}.
            var groupedTimeRequests = GetSelectedTimeRequests().GroupBy(p =>
              new
              {
                p.Person,
                p.Transport
              });
            foreach (var timeRequests in groupedTimeRequests)
            {
              // Groups with neither a person nor a transport, such as {D}, are skipped, so in that
              // example the controller is called twice.
              if (timeRequests.Key.Person == null && timeRequests.Key.Transport == null)
              {
                continue;
              }
              // Only the person is passed separately. The same message variable goes by ref to
              // every group's call and is shown in the dialog afterwards.
              if (!TimeRequestsController.Request(_dataCollection, timeRequests.ToList(), timeRequests.Key.Person, notes, dailyRate, noRateDefined, sendEmail, ref message))
              {
                success = false;
              }
            }
            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }

        // The dialog is shown after the finally block has closed the splash screen, and only when
        // time requests are enabled in the settings.
        if (!success && DataCollection.CurrentInstance.IxriNoSettings.EnableTimeRequests)
        {
          PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, message, _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineErrorSendTimeRequest"));
        }        
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Same grouping and failure handling as the request command, but it calls Confirm for each
    /// person/transport group.
    /// </summary>
    private void CommandConfirmCrew_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        bool success = true;
        string message = string.Empty;
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          if (_timeRequestSelectionHelper != null)
          {
            var notes = TextBoxNotice.Text;
            var dailyRate = GetDailyRate(out var noRateDefined);
            var sendEmail = CheckBoxSendEmail.IsChecked.Value;
            var groupedTimeRequests = GetSelectedTimeRequests().GroupBy(p =>
              new
              {
                p.Person,
                p.Transport
              });
            foreach (var timeRequests in groupedTimeRequests)
            {
              if (timeRequests.Key.Person == null && timeRequests.Key.Transport == null)
              {
                continue;
              }
              if (!TimeRequestsController.Confirm(_dataCollection, timeRequests.ToList(), timeRequests.Key.Person, notes, dailyRate, noRateDefined, sendEmail, ref message))
              {
                success = false;
              }
            }
            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }

        if (!success && DataCollection.CurrentInstance.IxriNoSettings.EnableTimeRequests)
        {
          PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, message, _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineErrorSendTimeRequest"));
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Same grouping and failure handling as the request command, but it calls Revoke for each
    /// group.
    /// </summary>
    private void CommandRevokeCrew_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        bool success = true;
        string message = string.Empty;
        try
        {
          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Please_Wait);
          if (_timeRequestSelectionHelper != null)
          {
            var notes = TextBoxNotice.Text;
            var dailyRate = GetDailyRate(out var noRateDefined);
            var sendEmail = CheckBoxSendEmail.IsChecked.Value;
            var groupedTimeRequests = GetSelectedTimeRequests().GroupBy(p =>
              new
              {
                p.Person,
                p.Transport
              });
            foreach (var timeRequests in groupedTimeRequests)
            {
              if (timeRequests.Key.Person == null && timeRequests.Key.Transport == null)
              {
                continue;
              }
              if (!TimeRequestsController.Revoke(_dataCollection, timeRequests.ToList(), timeRequests.Key.Person, notes, dailyRate, noRateDefined, sendEmail, ref message))
              {
                success = false;
              }
            }
            RefreshDataGridChildren(_timeRequests);
            TimeRequestsChanged(this, null);
          }
        }
        finally
        {
          SplashScreenFactory.StopSplashScreen();
        }

        if (!success && DataCollection.CurrentInstance.IxriNoSettings.EnableTimeRequests)
        {
          PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, message, _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineErrorSendTimeRequest"));
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Collects the concurrent requests of all selected requests, each hash code once. For example,
    /// R1 with [h1, h2] and R2 with [h2, h3] give h1, h2, h3. It shows them in a modal dialog of
    /// the same mode, then raises TimeRequestsChanged because the dialog may have changed them.
    /// </summary>
    private void CommandShowConcurrentTimeRequests_Executed(object sender, RoutedEventArgs e)
    {
      try
      {
        List<TimeRequest> concurrentTimeRequests = new List<TimeRequest>();
        foreach (var timeRequest in GetSelectedTimeRequests())
        {
          foreach (var concurrentTimeRequestHashcode in timeRequest.ConcurrentTimeRequests)
          {
            // A linear scan over the list built so far, comparing Hashcode values, prevents
            // duplicate entries.
            if (concurrentTimeRequests.Where(tr => tr.Hashcode == concurrentTimeRequestHashcode).Count() == 0)
            {
              concurrentTimeRequests.Add(_dataCollection.GetTimeRequest(concurrentTimeRequestHashcode));
            }
          }
        }
        TimeRequestsHandler timeRequestsHandler = new TimeRequestsHandler(_dataCollection, _mode) { Owner = _owner };
        timeRequestsHandler.AugmentForm(concurrentTimeRequests);
        timeRequestsHandler.ShowDialog();
        TimeRequestsChanged(this, null);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Opens the article of the highlighted grid row; a null or differently typed SelectedItem does
    /// nothing.
    /// </summary>
    private void CommandEditArticle_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        if (DataGridArticleChildren.SelectedItem is SelectionHelper<TimeRequest> timeRequestSelectionHelper)
        {
          ArticleHandlerManager.Instance.OpenArticle(_owner, _dataCollection, timeRequestSelectionHelper.Content.Article);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void DataGridArticleChildren_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // Routes the double-click through CommandEditArticle with this control as target, so the
        // binding from HandleCommandBindings handles it.
        CommandEditArticle.Execute(sender, this);
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    #endregion Commands

    #region Properties

    /// <summary>
    /// The row wrappers currently bound to the grid. It is null until RefreshDataGridChildren first
    /// runs, and the command handlers test it for null to detect that no data was loaded.
    /// </summary>
    private List<SelectionHelper<TimeRequest>> _timeRequestSelectionHelper { get; set; }

    /// <summary>
    /// Returns the selected time requests, expanded per selected position, and caches the result.
    /// The cache is rebuilt only when a row's selection helper has raised PropertyChanged or the
    /// grid was refreshed since the last call; otherwise the same list instance is returned.
    /// Callers receive that shared list, so it must not be kept across a rebuild, because the next
    /// rebuild clears it in place.
    /// </summary>
    private List<TimeRequest> GetSelectedTimeRequests()
    {
      if (!this.PropertyHasChanged)
      {
        return _selectedTimeRequestsCache;
      }
      // Clearing in place also empties any list a caller kept from the previous call, because it
      // is the same instance.
      _selectedTimeRequestsCache.Clear();

      if (_timeRequestSelectionHelper != null)
      {
        // ToList takes a snapshot of the ticked rows before the loop builds the expanded requests.
        foreach (TimeRequest selectedTimeRequest in _timeRequestSelectionHelper.Where(sh => sh.IsSelected).Select(sh => sh.Content).ToList())
        {
          // A request without selected positions stands for itself.
          if (selectedTimeRequest.SelectedPositions == null)
          {
            _selectedTimeRequestsCache.Add(selectedTimeRequest);
          }
          else
          {
            foreach (var position in selectedTimeRequest.SelectedPositions)
            {
              // Each selected position is expanded into time requests by the controller, and only
              // those belonging to this row's person or transport are kept below.
              var timeRequests = TimeRequestsController.CreateAddRemoveTimeRequestsForPosition(_dataCollection, position, true, _mode);
              //Show corresponding transport time requests in TimeRequestsDataGrids children.
              if (_mode == TimeRequestMode.Person)
              {
                // The null-conditional comparison matches null with null. A row without a person
                // therefore keeps the generated requests that also have no person.
                timeRequests = timeRequests.Where(r => selectedTimeRequest.Person?.Hashcode == r.Person?.Hashcode).ToList();
              }
              else if (_mode == TimeRequestMode.Transport)
              {
                timeRequests = timeRequests.Where(r => selectedTimeRequest.Transport?.Hashcode == r.Transport?.Hashcode).ToList();
              }

              _selectedTimeRequestsCache.AddRange(timeRequests);
            }
          }
        }
      }
      // The flag is cleared only after a full rebuild, so until the next row change or refresh,
      // CanExecute queries reuse this list.
      PropertyHasChanged = false;
      return _selectedTimeRequestsCache;
    }

    /// <summary>
    /// Supplies the data. A rate is shown with five decimals, for example 12.5 becomes "12.50000"
    /// under an en-US culture, and a null rate empties the box. The grid is then rebuilt.
    /// </summary>
    public void AugmentForm(List<TimeRequest> timeRequests, decimal? dailyRate)
    {
      _timeRequests = timeRequests;
      if (dailyRate.HasValue)
      {
        TextBoxDailyRate.Text = dailyRate.Value.ToString("N5");
      }
      else
      {
        TextBoxDailyRate.Text = null;
      }
      RefreshDataGridChildren(timeRequests);

    }

    public void EnableReadOnlyForm(bool readOnly, string message)
    {
    }

    private void InitializeDataGridColumns(TimeRequestMode mode)
    {
      // The columns are cleared first so a repeated call does not stack a second column set.
      DataGridArticleChildren.Columns.Clear();
      if (mode == TimeRequestMode.Transport)
      {
        DataGridControls.RenderDataGridColumns(DataGridArticleChildren, _dataCollection.Configuration.SelectableTimeRequestTransportColumns);
      }
      else
      {
        DataGridControls.RenderDataGridColumns(DataGridArticleChildren, _dataCollection.Configuration.SelectableTimeRequestColumns);
      }
      // The final tick-box column binds to IsSelected. Ticking raises PropertyChanged on the
      // wrapper, which is what invalidates the selection cache.
      DataGridControls.AddCheckBoxColumn(DataGridArticleChildren, null, string.Empty, "IsSelected");
    }

    /// <summary>
    /// Wraps each request in a new SelectionHelper and subscribes this control to it. Setting the
    /// flag makes the next GetSelectedTimeRequests read the new wrappers instead of the old cache.
    /// Handlers on the previous wrappers are left attached.
    /// </summary>
    public void RefreshDataGridChildren(List<TimeRequest> timeRequests)
    {
      try
      {
        _timeRequestSelectionHelper = SelectionHelper<TimeRequest>.CreateSelectableObjectList(timeRequests);
        _timeRequestSelectionHelper.ForEach(t => { t.PropertyChanged += PropertyChanged; });
        PropertyHasChanged = true;
        DataGridArticleChildren.ItemsSource = _timeRequestSelectionHelper;
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// Any property change on any row marks the selection stale, not only IsSelected changes.
    /// </summary>
    void PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      try
      {
        PropertyHasChanged = true;
        if (sender is SelectionHelper<TimeRequest> timeRequestSelectionHelper)
        {
          // When the sender row is selected, its article's purchasing price overwrites the
          // daily-rate box. For example, ticking a row priced 80 shows "80.00000", and the last
          // ticked row wins.
          if (timeRequestSelectionHelper.IsSelected)
          {
            this.TextBoxDailyRate.Text = timeRequestSelectionHelper.Content.Article.PurchasingPrice.ToString("N5");
          }
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    /// <summary>
    /// Detaches this control from the current wrappers so they no longer hold it through their
    /// PropertyChanged event. Call it when the control is discarded.
    /// </summary>
    public void CleanUp()
    {
      try
      {
        _timeRequestSelectionHelper?.ForEach(p => { p.PropertyChanged -= PropertyChanged; });
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    #endregion Methods
  }
}
