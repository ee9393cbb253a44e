/*
 * Lets the user review positions whose article data differs and choose, per position, which
 * property values to overwrite, reporting through Saved whether the choices are to be kept. The
 * constructor stores the given list as is, translates the captions, wires the save and cancel
 * commands and their key gestures, builds the columns of both grids and binds the list to the
 * positions grid. Selecting a position binds its PositionArticleDifferenceHelperValues to the
 * properties grid. ButtonCheckAllProperties_Clicked sets OverwritePositionValue on those same
 * objects, so the changes reach the caller's list. Closing without saving may ask whether to save
 * first.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;


namespace IxriNo.Visuals.Handler
{
  /// <summary>
  /// Interaktionslogik für PositionArticleDifferenceHandler.xaml
  /// </summary>
  public partial class PositionArticleDifferenceHandler : Window
  {
    /// <summary>
    /// Supplies the translations and column definitions used by TranslateControls,
    /// InitializeDataGrid and Window_Closing.
    /// </summary>
    DataCollection _dataCollection;
    /// <summary>
    /// Set by the save command or by answering Yes to the closing question; once it is true,
    /// Window_Closing asks nothing.
    /// </summary>
    public bool Saved { get; private set; }
    /// <summary>
    /// Holds the caller's list itself, not a copy; a null list leaves the positions grid empty and
    /// suppresses the closing question.
    /// </summary>
    public List<PositionArticleDifferenceHelper> PositionArticleDifferenceHelper { get; set; }

    /// <summary>
    /// The commands declared below are field-initialized before the constructor body runs, so they
    /// already exist here; Ctrl+S and Ctrl+Return save and Escape cancels.
    /// </summary>
    private void HandleCommandBindings()
    {

      CommandBinding cb1 = new CommandBinding(CommandSave, ButtonSave_Click);
      this.CommandBindings.Add(cb1);
      this.SaveButton.Command = CommandSave;

      CommandBinding cb2 = new CommandBinding(CommandCancel, ButtonCancel_Click);
      this.CommandBindings.Add(cb2);
      this.CancelButton.Command = CommandCancel;
 
      Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
      Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
      Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);

 

    }
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandSave = new RoutedCommand();


    public PositionArticleDifferenceHandler(DataCollection dataCollection,List<PositionArticleDifferenceHelper> positionArticleDifferenceHelper )
    {
      // The controls must exist before translation, command binding and column setup, and the
      // columns are built before the list is first bound.
      InitializeComponent();
      _dataCollection = dataCollection;
      PositionArticleDifferenceHelper = positionArticleDifferenceHelper;
      TranslateControls(_dataCollection);
      HandleCommandBindings();

      InitializeDataGrid();
      RefreshDataGridPositions();
    }

    private void TranslateControls(DataCollection dataCollection)
    {
      CultureControls.InitializeCulture(dataCollection);

      ControlTranslator translator = ControlTranslator.Instance(dataCollection);
      translator.TranslateWindow(this, "TitlePositionArticleDifferenceHandler");
      translator.TranslateButton(SaveButton, "ButtonSave");
      translator.TranslateButton(CancelButton, "ButtonCancel");

      translator.TranslateLabel(LabelHeadlineDifferences, "PositionArticleDifferencesHeadline");
      translator.TranslateLabel(LabelHeadlineProperties, "PositionArticlePropertiesHeadline");

      translator.TranslateButton(ButtonCheckAll, "ButtonSelectAll");
    }
    private void InitializeDataGrid()
    {
      DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.PositionArticleDifferencePositionColumns);

      // Added before the configured columns, so the overwrite checkbox comes first in the
      // properties grid and is bound to each row's OverwritePositionValue.
      DataGridProperties.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, _dataCollection.Configuration.TranslationCollection.GetTranslation("PositionValueOverwrite"), "OverwritePositionValue"));
      DataGridControls.RenderDataGridColumns(DataGridProperties, _dataCollection.Configuration.PositionArticleDifferencePositionValueColumns);
    }
    private void RefreshDataGridPositions()
    {
      // Clearing and re-setting ItemsSource makes the grid read the list again, since a List<T>
      // raises no change notifications of its own.
      DataGridPositions.ItemsSource = null;
      DataGridPositions.ItemsSource = PositionArticleDifferenceHelper;
    }
    private void RefreshDataGridProperties(PositionArticleDifferenceHelper helper)
    {
      DataGridProperties.ItemsSource = null;
      // Callers pass only the selected position, so helper is not null here.
      DataGridProperties.ItemsSource = helper.PositionArticleDifferenceHelperValues;
    }
    private void DataGridPositions_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        // SelectedItem is null when the selection is cleared, and the properties grid then keeps
        // showing the last position's values.
        if (DataGridPositions.SelectedItem != null)
        {
          PositionArticleDifferenceHelper helper = (PositionArticleDifferenceHelper)DataGridPositions.SelectedItem;
          RefreshDataGridProperties(helper);
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }
    private void ButtonCheckAllProperties_Clicked(object sender, RoutedEventArgs e)
    {
      try
      {
        // Does nothing without a selected position or with an empty properties grid; a row that is
        // not a PositionArticleDifferenceHelperValue makes the cast throw, and the exception is
        // logged.
        if (DataGridPositions.SelectedItem != null && DataGridProperties.Items.Count > 0)
        {
          PositionArticleDifferenceHelper helper = (PositionArticleDifferenceHelper)DataGridPositions.SelectedItem;
          foreach (var item in DataGridProperties.Items)
          {
            var propertyValue = (PositionArticleDifferenceHelperValue)item;
            propertyValue.OverwritePositionValue = true;
          }
          // Rebinds so that the checkboxes show the values just set in code.
          RefreshDataGridProperties(helper);
        }
      }
      catch (Exception ex)
      {

        ex.Log();
      }
    }
    private void ButtonSave_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Saved is set before Close, so Window_Closing sees it and asks nothing.
        Saved = true;
        this.Close();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void ButtonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // Closing here goes through Window_Closing, which may ask whether to save and may keep the
        // window open.
        this.Close();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        SplashScreenFactory.StopSplashScreen();
        this.Activate();
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        if (this.Owner != null)
        {
          // Returns focus to the owning window when there is one.
          this.Owner.Activate();
        }
      }
      catch (Exception ex)
      {
        ex.Log();
      }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        // The question is asked only when saving is enabled, the current user of
        // DataCollection.CurrentInstance wants it, nothing has been saved yet and a list exists;
        // for example, Cancel pressed with ShowSaveQuestionOnClosing true asks, while the save
        // button never does.
        if (this.SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing && !Saved && this.PositionArticleDifferenceHelper != null)
        {
          var result = IxriNo.Visuals.Controller.PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"), _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
          // Yes marks the choices as saved and lets the window close, No closes with Saved still
          // false, and Cancel stops the close.
          if (result == MessageBoxResult.Yes)
          {
            Saved = true;
          }
          else if (result == MessageBoxResult.Cancel)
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
  }
}
