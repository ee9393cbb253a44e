/*
 * Shows a patch warning page in an embedded browser and records the user's confirmation. In normal
 * mode the OK command is enabled only while the "contents read" box is checked. Confirming stores
 * a CONFIRMED history entry, sets Ok and closes the window. In update-not-possible mode the check
 * box and OK button are hidden and a different page is shown, so the window can only be cancelled
 * and Ok stays false. The page language follows the configured language.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
namespace IxriNo.Visuals.Handler
{
  public partial class UpdateNotificationHandler : Window
  {
    public void HandleCommandBindings()
    {
      // CanOk makes WPF enable or disable the OK button and its command as the check box changes.
      CommandBinding okBinding = new CommandBinding(CommandOk, ButtonOk_Click, CanOk);
      CommandBindings.Add(okBinding);
      ButtonOk.Command = CommandOk;

      CommandBinding cancelBinding = new CommandBinding(CommandCancel, ButtonCancel_Click);
      CommandBindings.Add(cancelBinding);
      ButtonCancel.Command = CommandCancel;

      // Escape is the only key gesture; OK can only be triggered through the button.
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }

    private bool _updateNotPossibleNotification = false;
    private DataCollection _dataCollection;
    public RoutedCommand CommandOk = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();

    public UpdateNotificationHandler(DataCollection dataCollection, bool updateNotPossibleNotification)
    {
      InitializeComponent();
      _updateNotPossibleNotification = updateNotPossibleNotification;
      _dataCollection = dataCollection;
      TranslateControls();
      HandleCommandBindings();
      // Hiding OK and the check box leaves Cancel or Escape as the only ways to close the window.
      if (_updateNotPossibleNotification)
      {
        CheckBoxContentsRead.Visibility = Visibility.Collapsed;
        ButtonOk.Visibility = Visibility.Collapsed;
      }
      NavigateToFile(_updateNotPossibleNotification);
    }

    private void CanOk(object sender, CanExecuteRoutedEventArgs e)
    {
      // Re-evaluated by WPF's command system, so OK is enabled only while the box is checked.
      e.CanExecute = CheckBoxContentsRead.IsChecked.Value;
    }

    private void NavigateToFile(bool updateNotPossibleNotification)
    {
      try
      {
        // Only a configured language of exactly "Deutsch" selects the German pages; any other
        // value gets the English ones.
        string filePath = DataCollection.CurrentInstance.Configuration.Language == "Deutsch"
          ? AppDataFiles.PATCHWARNING_FILE_PATH_DE
          : AppDataFiles.PATCHWARNING_FILE_PATH_EN;
        if (_updateNotPossibleNotification)
        {
          filePath = DataCollection.CurrentInstance.Configuration.Language == "Deutsch"
            ? AppDataFiles.PATCHNOTPOSSIBLE_FILE_PATH_DE
            : AppDataFiles.PATCHNOTPOSSIBLE_FILE_PATH_EN;
        }
        // The browser is given the file name that FileController builds from the temp folder and
        // the chosen page path, not the page path itself.
        string previewFile = FileController.GetHttpEncodedPreviewFileName(Path.GetTempPath(), filePath, false);
        WebBrowser.Navigate(previewFile);
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void TranslateControls()
    {
      CultureControls.InitializeCulture(DataCollection.CurrentInstance.Configuration);
      ControlTranslator translator = ControlTranslator.Instance(DataCollection.CurrentInstance.Configuration);
      Title = translator.TranslateCode("Notification");
      CheckBoxContentsRead.Content = translator.TranslateCode("ButtonCircumstancesConfirm");
      translator.TranslateButton(ButtonCancel, "ButtonCancel");
    }

    /// <summary>
    /// True only after a confirmed OK, which also stored the history entry; a cancelled window
    /// leaves it false.
    /// </summary>
    public bool Ok { get; private set; }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        SplashScreenFactory.StopSplashScreen(true, this);
        Activate();
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        // The browser first navigates to a blank page and drops its source, then is disposed so it
        // no longer holds the page once the window is gone.
        WebBrowser.Navigate("about:blank");
        WebBrowser.Source = null;
        WebBrowser.Dispose();
        if (Owner != null)
        {
          Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void ButtonOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        bool confirmed = true;
        // The check box is tested again here even though CanOk already gates the command.
        if (!CheckBoxContentsRead.IsChecked.Value)
        {
          confirmed = false;
        }
        if (confirmed)
        {
          // Marked as loaded and stamped with the current time and user. The action is looked up
          // by the code "CONFIRMED".
          History history = new History(_dataCollection.Configuration, _dataCollection.Client, true)
          {
            IsLoaded = true,
            DateTime = DateTime.Now,
            PersonUser = _dataCollection.CurrentUser,
            Action = HistoryAction.GetAction(_dataCollection.Configuration, "CONFIRMED")
          };
          // The source name follows the same "Deutsch" test used to choose the page.
          string sourceName = DataCollection.CurrentInstance.Configuration.Language == "Deutsch" ? "Patch Warnhinweis" : "Patch warning";
          history.Source = new HistoryParticipator(_dataCollection.Configuration)
          {
            OverrideName = sourceName,
            Type = HistoryParticipatorType.PatchWarning
          };
          // The history entry is handed to StoringProcessor before Ok is set; if that throws, the
          // exception is logged and the window stays open.
          StoringProcessor.HandleStorable(history);
        }
        if (confirmed)
        {
          Ok = true;
          Close();
        }
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        Close();
      }
      catch (Exception ex)
      {
        ExceptionLogExtensions.Log(ex, null);
      }
    }
  }
}
