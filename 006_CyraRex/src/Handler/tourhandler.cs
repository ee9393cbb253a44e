/*
 * A WPF dialog window for editing a tour's name and its ordered list of destinations. Each
 * constructor fills the working list, either from customers or from the tour's non-deleted
 * destinations. It then snapshots that list into the baseline, loads the grid and wires the routed
 * commands to the buttons. Move, add and remove commands change the working list and reassign the
 * grid's source. Removed entries wait in a pending list until Save flags and stores them together
 * with the remaining destinations and the tour. Cancel restores the order gaps and flags entries
 * added since the baseline. The export commands save first and export only when that save
 * succeeds.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System.Drawing.Printing;
using IxriNo.Visuals.Handler;
using IxriNo.DataWarehouse.Models.Enum;

#endregion

namespace CyraRex.Handler
{
  /// <summary>
  /// Interaction logic for tourhandler.xaml
  /// </summary>
  public partial class TourHandler
  {

    #region Fields

    /// <summary>
    /// Set to true only on a save that passes the name check, through Save, Apply or either export
    /// command; callers read it through Saved after the dialog closes.
    /// </summary>
    private bool _saved;

    /// <summary>
    /// </summary>
    public bool Saved { get { return _saved; } }

    private DataCollection _dataCollection;
    private Tour _tour;
    /// <summary>
    /// Working list edited by the commands; the grid always shows a sorted query over it, never the
    /// list itself.
    /// </summary>
    private List<TourDestination> _tourDestinations = new List<TourDestination>();
    /// <summary>
    /// Baseline that Cancel compares against: the list as it was when the window opened, reset on
    /// every Save call.
    /// </summary>
    private List<TourDestination> _oldTourDestinations = new List<TourDestination>();
    /// <summary>
    /// Destinations removed in this window; they are only flagged IsDeleted and stored when Save
    /// runs.
    /// </summary>
    private List<TourDestination> _deletedTourDestinations = new List<TourDestination>();

    public RoutedCommand CommandUp = new RoutedCommand();
    public RoutedCommand CommandDown = new RoutedCommand();
    public RoutedCommand CommandNew = new RoutedCommand();
    public RoutedCommand CommandDelete = new RoutedCommand();
    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();
    public RoutedCommand CommandApply = new RoutedCommand();

    public RoutedCommand CommandExportPDF = new RoutedCommand();
    public RoutedCommand CommandExportPrint = new RoutedCommand();
    public RoutedCommand CommandOpenMap = new RoutedCommand();

    /// <summary>
    /// Keyed by the command field's name and filled by HandleCommandBindings, so a second call
    /// throws on the first duplicate key.
    /// </summary>
    private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

    #endregion

    #region Constructors

    /// <summary>
    /// </summary>
    public TourHandler(
        DataCollection dataCollection,
        List<Customer> customers = null,
        bool hideMapButton = false)
    {
      // _dataCollection must be assigned before TranslateControls, because that method reads the
      // field as well as its argument.
      this.InitializeComponent();

      _dataCollection = dataCollection;
      _tour = new Tour();

      this.TranslateControls(dataCollection);

      if (hideMapButton)
      {
        this.ButtonMap.Visibility = Visibility.Collapsed;
      }

      if (customers != null)
      {
        // Without customers the list stays empty, and InitializeDataGrid then loads the stored
        // destinations for the new tour's Hashcode.
        _tourDestinations.AddRange(TourController.CreateTourDestinations(_tour, customers));
      }

      // The baseline is copied here, before InitializeDataGrid may replace the list with stored
      // destinations.
      _oldTourDestinations.AddRange(_tourDestinations);

      this.InitializeDataGrid();
      this.HandleCommandBindings();
    }


    public TourHandler(
      DataCollection dataCollection,
      Tour tour,
      bool hideMapButton = false)
    {
      this.InitializeComponent();

      _dataCollection = dataCollection;
      _tour = tour;

      if (tour.TourDestinations != null)
      {
        // Entries already flagged IsDeleted are left out, so neither the grid nor a later Save
        // touches them.
        _tourDestinations = tour.TourDestinations.Where(td => !td.IsDeleted).ToList();
      }

      if (hideMapButton)
      {
        this.ButtonMap.Visibility = Visibility.Collapsed;
      }

      this.TranslateControls(dataCollection);
      this.TextBoxName.Text = _tour.Name;

      // Same snapshot step as the other constructor; it must follow the filtering so the baseline
      // matches what is shown.
      _oldTourDestinations.AddRange(_tourDestinations);

      this.InitializeDataGrid();
      this.HandleCommandBindings();
    }

    #endregion

    /// <summary>
    /// Only has an effect when called before the window is shown, since WPF reads
    /// WindowStartupLocation when the window opens.
    /// </summary>
    public void UseCenterScreenAsWindowStartupLocation(bool useCenterScreen)
    {
      this.WindowStartupLocation = useCenterScreen ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
    }


    #region Command Bindings

    /// <summary>
    /// Each command gets a binding on the window, so the button's routed command finds its Executed
    /// and CanExecute handlers here. Commands without a CanExecute handler are always enabled.
    /// </summary>
    public void HandleCommandBindings()
    {
      var cmdUp = new CommandBinding(CommandUp, CommandUpExecuted, CanChangeOrderUp);
      this.CommandBindings.Add(cmdUp);
      _commandCollection.Add("CommandUp", CommandUp);
      this.ButtonUp.Command = CommandUp;

      var cmdDown = new CommandBinding(CommandDown, CommandDownExecuted, CanChangeOrderDown);
      this.CommandBindings.Add(cmdDown);
      _commandCollection.Add("CommandDown", CommandDown);
      this.ButtonDown.Command = CommandDown;

      var cmdNew = new CommandBinding(CommandNew, CommandNewExecuted);
      this.CommandBindings.Add(cmdNew);
      _commandCollection.Add("CommandNew", CommandNew);
      this.ButtonNew.Command = CommandNew;

      var cmdDelete = new CommandBinding(CommandDelete, CommandDeleteExecuted, CanDelete);
      this.CommandBindings.Add(cmdDelete);
      _commandCollection.Add("CommandDelete", CommandDelete);
      this.ButtonDelete.Command = CommandDelete;

      var cmdSave = new CommandBinding(CommandSave, CommandSaveExecuted);
      this.CommandBindings.Add(cmdSave);
      _commandCollection.Add("CommandSave", CommandSave);
      this.ButtonSave.Command = CommandSave;

      var cmdCancel = new CommandBinding(CommandCancel, CommandCancelExecuted);
      this.CommandBindings.Add(cmdCancel);
      _commandCollection.Add("CommandCancel", CommandCancel);
      this.ButtonCancel.Command = CommandCancel;

      var cmdApply = new CommandBinding(CommandApply, CommandApplyExecuted);
      this.CommandBindings.Add(cmdApply);
      _commandCollection.Add("CommandApply", CommandApply);
      this.ButtonApply.Command = CommandApply;

      var cmdExportPDF = new CommandBinding(CommandExportPDF, CommandExportPDFExecuted, CanPrint);
      this.CommandBindings.Add(cmdExportPDF);
      _commandCollection.Add("CommandExportPDF", CommandExportPDF);
      this.ButtonExportPDF.Command = CommandExportPDF;

      var cmdExportPrint = new CommandBinding(CommandExportPrint, CommandExportPrintExecuted, CanPrint);
      this.CommandBindings.Add(cmdExportPrint);
      _commandCollection.Add("CommandExportPrint", CommandExportPrint);
      this.ButtonExportPrint.Command = CommandExportPrint;

      var cmdOpenMap = new CommandBinding(CommandOpenMap, CommandOpenMapExecuted);
      this.CommandBindings.Add(cmdOpenMap);
      _commandCollection.Add("CommandOpenMap", CommandOpenMap);
      this.ButtonMap.Command = CommandOpenMap;
    }

    #endregion

    private void CommandOpenMapExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // The map dialog works on _tour itself, so after a save its destination list becomes the
      // working list.
      var dialog = new CustomerMapTourPlanHandler(_dataCollection, _tour);
      dialog.Owner = this;
      dialog.ShowDialog();
      if (dialog.Saved)
      {
        // Entries the map dialog removed are merged into the pending deletions, so the next Save
        // flags and stores them.
        _deletedTourDestinations.AddUniqueRange(dialog.deletedTourDestinations);
        _tourDestinations = _tour.TourDestinations;
        // The tour's list may still hold flagged entries; ReRenderDataGrid hides them by filtering
        // on IsDeleted.
        this.ReRenderDataGrid();
      }
    }

    private void CommandExportPrintExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      // Export runs only after a successful save. Index 1 opens the export dialog in print mode.
      if(Save())
      {
        _saved = true;
        this.PdfPrintExportExecuted(1, true);
      }
    }

    private void CommandExportPDFExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if(Save())
      {
        _saved = true;
        // Same path as printing, with index 0 for PDF.
        this.PdfPrintExportExecuted(0, true);
      }
    }

    private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.DataGridTourDestinations.SelectedItem != null;
    }

    private void CanPrint(object sender, CanExecuteRoutedEventArgs e)
    {
      // Counts the grid's visible rows, so an empty tour cannot be exported.
      e.CanExecute = this.DataGridTourDestinations.Items.Count > 0;
    }

    private void CanChangeOrderDown(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.DataGridTourDestinations.SelectedItems.Count > 0 && this.DataGridTourDestinations.SelectedItem != null;
    }

    void CommandDownExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Each selected destination is moved one step in turn. The grid must then be given a new
        // query, because the list raises no change notifications.
        for(var i = 0; i < this.DataGridTourDestinations.SelectedItems.Count; i++)
        {
          TourController.MoveTourDestinationDown(_tourDestinations, this.DataGridTourDestinations.SelectedItems[i] as TourDestination);
        }

        this.ReRenderDataGrid();
        return;
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    private void CanChangeOrderUp(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = this.DataGridTourDestinations.SelectedItems.Count > 0 && this.DataGridTourDestinations.SelectedItem != null;
    }

    void CommandUpExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        for(var i = 0; i < this.DataGridTourDestinations.SelectedItems.Count; i++)
        {
          TourController.MoveTourDestinationUp(_tourDestinations, this.DataGridTourDestinations.SelectedItems[i] as TourDestination);
        }

        this.ReRenderDataGrid();
        return;
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    void CommandNewExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        PersonChooseHandler dialog = new PersonChooseHandler(
            _dataCollection,
            PersonType.Customer,
            null,
            null,
            null,
            true);
        dialog.Owner = this;
        dialog.ShowDialog();
        if(dialog.Saved)
        {
          // With existing rows, the visible row count is passed as a third argument; an empty grid
          // uses the two-argument overload. The count excludes rows hidden as deleted.
          if(this.DataGridTourDestinations.Items.Count > 0)
          {
            _tourDestinations.AddRange(
                TourController.CreateTourDestinations(
                    _tour,
                    dialog.SelectedPersons.OfType<Customer>().ToList(),
                    this.DataGridTourDestinations.Items.Count));
          }
          else
          {
            _tourDestinations.AddRange(
                TourController.CreateTourDestinations(
                    _tour,
                    dialog.SelectedPersons.OfType<Customer>().ToList()));
          }

          this.ReRenderDataGrid();
        }
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    void CommandCancelExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        // Removal renumbered the remaining rows from 1, so each pending deletion, taken in
        // ascending Order, pushes later rows back up. Example: rows 1,2,3,4 with 2 and 3 removed
        // became 1,2,3. Order 2 shifts them to 1,3,4, then order 3 shifts them to 1,4,5.
        if(_deletedTourDestinations.Count > 0)
        {
          foreach(TourDestination deleted in _deletedTourDestinations.OrderBy(td => td.Order))
          {
            foreach(TourDestination tdsub in _tourDestinations.Where(td => td.Order >= deleted.Order))
            {
              tdsub.Order++;
            }
          }
        }

        // Destinations not in the baseline were added since opening or since the last save; they
        // are flagged IsDeleted instead of being removed.
        if(_tourDestinations.Any(td => !_oldTourDestinations.Contains(td)))
        {
          foreach(TourDestination td in _tourDestinations)
          {
            if(!_oldTourDestinations.Contains(td))
            {
              td.IsDeleted = true;
            }
          }
        }

        this.Close();
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    void CommandDeleteExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        foreach(TourDestination td in this.DataGridTourDestinations.SelectedItems)
        {
          // Collected without duplicates, so selecting a row twice across deletions leaves one
          // pending entry.
          _deletedTourDestinations.AddUnique(td);
        }

        // Every pending entry is removed again; Remove returns false for entries already gone, so
        // earlier deletions do no harm.
        _deletedTourDestinations.ForEach(td => _tourDestinations.Remove(td));

        // Renumbers the survivors from 1 without gaps. Example: orders 1,2,3,4 with 2 removed
        // become 1,2,3.
        int order = 1;
        foreach(TourDestination td in _tourDestinations)
        {
          td.Order = order++;
        }

        this.ReRenderDataGrid();
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    void CommandSaveExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        _tour.Name = TextBoxName.Text;

        if(this.Save())
        {
          _saved = true;
          // The window closes only when Save accepted the name; otherwise the error dialog from
          // Save is shown and the window stays open.
          this.Close();
        }
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    void CommandApplyExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      try
      {
        _tour.Name = this.TextBoxName.Text;

        if(Save())
        {
          _saved = true;
        }

        // Apply keeps the window open and refreshes the grid even when the save failed.
        this.ReRenderDataGrid();
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    public void TranslateControls(DataCollection dataCollection)
    {
      CultureControls.InitializeCulture(dataCollection);

      var controlTranslator = ControlTranslator.Instance(dataCollection);

      Title = controlTranslator.TranslateCode("TitleTourPlanHandler");

      // Reads the field, not the parameter, which is why the constructors assign _dataCollection
      // first.
      this.NoDataLabel.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("NoDataFound");

      controlTranslator.TranslateButton(this.ButtonNew, "ButtonNew");
      controlTranslator.TranslateButton(this.ButtonDelete, "ButtonRemove");
      controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
      controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
      controlTranslator.TranslateButton(this.ButtonApply, "ButtonApply");
      controlTranslator.TranslateButton(this.ButtonMap, "RibbonTourPlanMap");
    }

    private void InitializeDataGrid()
    {

      if(_tourDestinations.Count == 0)
      {
        // Fallback for an empty working list: the destinations stored in the data collection for
        // this tour's Hashcode.
        _tourDestinations = _dataCollection.GetToursDestinationsForTour(_tour.Hashcode);
      }

      // Columns are cleared first so that rendering from the configured column set does not add
      // them a second time.
      this.DataGridTourDestinations.Columns.Clear();
      DataGridControls.RenderDataGridColumns(this.DataGridTourDestinations, _dataCollection.Configuration.TourDestinationsColumns, true);

      // Unlike ReRenderDataGrid, this source is not filtered on IsDeleted; the tour constructor
      // has already filtered.
      this.DataGridTourDestinations.ItemsSource = _tourDestinations.OrderBy(td => td.Order);
    }

    public void ReRenderDataGrid()
    {
      // A fresh query is assigned because the grid cannot see changes to the plain list. Flagged
      // entries are hidden and rows appear by ascending Order.
      this.DataGridTourDestinations.ItemsSource = _tourDestinations.Where(td => !td.IsDeleted).OrderBy(td => td.Order);
    }

    public bool Save()
    {
      var valid = false;
      var validMessage = "";

      // A blank or whitespace-only name fails validation; valid and validMessage stay consistent,
      // so only one of them decides each branch.
      if(!String.IsNullOrWhiteSpace(this.TextBoxName.Text))
      {
        _tour.Name = this.TextBoxName.Text;
        valid = true;
      }
      else
      {
        validMessage = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName");
      }

      // Pending deletions are flagged and stored before the name check and regardless of its
      // result. The pending list is not cleared, so later saves store these entries again.
      if(_deletedTourDestinations.Count > 0)
      {
        foreach(var rpp in _deletedTourDestinations)
        {
          rpp.IsDeleted = true;
          StoringProcessor.HandleStorable(rpp);
        }
      }

      // The baseline is reset on every call, valid or not, so a later Cancel only flags entries
      // added after this point.
      _oldTourDestinations = new List<TourDestination>();
      _oldTourDestinations.AddRange(_tourDestinations);

      if(String.IsNullOrWhiteSpace(validMessage))
      {
        // The destinations and the tour are registered in the shared collections before each
        // destination and then the tour is passed to the store.
        _dataCollection.TourDestinations.AddUniqueRange(_tourDestinations);
        _dataCollection.Tours.AddUnique(_tour);

        _tourDestinations.ForEach(td => { StoringProcessor.HandleStorable(td); });

        StoringProcessor.HandleStorable(_tour);
      }
      else
      {
        PopupControls.ErrorDialogue(
            this,
            _dataCollection.Configuration,
            validMessage,
            _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorTitle"), false);
      }

      return valid;
    }

    private void PdfPrintExportExecuted(int pdfPrintSelectorSelectedIndex = 0, bool showOptions = false)
    {
      try
      {
        var exportableList = new List<IExportable>();
        // Only the tour is handed to the exporter, as the single exportable item.
        exportableList.Add(_tour);

        PdfHandler pdfPrintExport = new PdfHandler(
            _dataCollection,
            this,
            exportableList,
            pdfPrintSelectorSelectedIndex == 1, // 1 print, 0 pdf
            true,
            true,
            ExportType.Pdf,
            true,
            true);

        if(pdfPrintExport.FullyInitialized)
        {
          pdfPrintExport.Owner = this;
          pdfPrintExport.PdfPrintSelector.SelectedIndex = pdfPrintSelectorSelectedIndex;

          // The last printer used for a customer printout wins; otherwise a new PrinterSettings
          // instance supplies the system default printer name.
          if(!String.IsNullOrEmpty(_dataCollection.Configuration.LastUsedPrinterCustomer))
          {
            pdfPrintExport.PrinterName = _dataCollection.Configuration.LastUsedPrinterCustomer;
          }
          else
          {
            PrinterSettings settings = new PrinterSettings();
            pdfPrintExport.PrinterName = settings.PrinterName;
          }

          // With showOptions the export dialog opens modally; otherwise the export runs directly
          // without options.
          if(showOptions)
          {
            pdfPrintExport.ShowDialog();
          }
          else
          {
            pdfPrintExport.ShowOptions = false;
            pdfPrintExport.DoExport();
          }

          // The background checkbox choice is kept per mode. The printer name is remembered only
          // for printing, and only when one was chosen.
          if(pdfPrintSelectorSelectedIndex == 0)
          {
            _dataCollection.Configuration.ShowBackgroundImageOnPdfCustomer = pdfPrintExport.CheckboxPrintBackground.IsChecked.Value;
          }
          else
          {
            _dataCollection.Configuration.ShowBackgroundImageOnPrintoutCustomer = pdfPrintExport.CheckboxPrintBackground.IsChecked.Value;
            if(!String.IsNullOrEmpty(pdfPrintExport.PrinterName))
            {
              _dataCollection.Configuration.LastUsedPrinterCustomer = pdfPrintExport.PrinterName;
            }
          }

          SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.SaveData, null, null, null, null, false);
          SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageExport"));
        }
      }
      catch(Exception e)
      {
        e.Log();
      }
      finally
      {
        // Runs on every path, including failed initialisation and exceptions, so the splash screen
        // shown above never stays open.
        SplashScreenFactory.StopSplashScreen();
      }
    }


    #region Event Handlers

    void Window_Loaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // Closes any splash screen still showing when the window finishes loading, then brings the
        // window to the front.
        SplashScreenFactory.StopSplashScreen(true);
        this.Activate();
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      try
      {
        if(this.Owner != null)
        {
          // Returns focus to the owning window, which the modal dialog had taken.
          this.Owner.Activate();
        }
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }

    #endregion

    private void DataGridTourDestinations_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        // The element under the mouse decides what the double-click means, and only when a row is
        // selected.
        var dependencyObject = e.MouseDevice.DirectlyOver;
        if(dependencyObject != null && dependencyObject is FrameworkElement)
        {
          if (DataGridTourDestinations.SelectedItem != null)
          {
            // A click inside a row opens the selected destination for editing, then refreshes the
            // grid so changed values and orders show.
            var row = ((FrameworkElement)dependencyObject).FindAncestor<DataGridRow>();
            if (row != null)
            {
              TourDestinationHandler handler = new TourDestinationHandler(_dataCollection, DataGridTourDestinations.SelectedItem as TourDestination);
              handler.Owner = this;
              handler.ShowDialog();
              this.ReRenderDataGrid();
            }
            else if (((FrameworkElement)dependencyObject).Parent is Border)
            {
              // A click on an element whose parent is a Border starts the New command; that
              // handler ignores its arguments, so nulls are passed.
              this.CommandNewExecuted(null, null);
            }
          }          
        }
      }
      catch(Exception ex)
      {
        ex.Log();
      }
    }
  }
}
