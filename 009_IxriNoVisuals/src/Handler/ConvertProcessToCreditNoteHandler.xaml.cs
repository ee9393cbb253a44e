using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Visuals.Controller;
using IxriNo.Core.Storing.Models;
using IxriNo.Visuals.Resources;
using ProcessVariation = IxriNo.DataWarehouse.Models.Enum.ProcessVariation;
using System.Windows.Input;

namespace IxriNo.Visuals.Handler;

/// <summary>
/// Interaction logic for ConvertProcessToCreditNoteHandler.xaml
/// </summary>
public partial class ConvertProcessToCreditNoteHandler : Window
{
    private Window _owner;
    private DataCollection _dataCollection;
    private Process _sourceProcess;
    private Process _targetProcess;
    private List<ArticleDeliveryStatusHelper> _articleStatusList;
    private SerialDeliveryStatusHelper.ActionType _actionType;
    public List<Position> CountedPositions { get; private set; }
    public bool Saved { get; private set; }

    public bool FullyCredited { get; set; }

    public RoutedCommand CommandSave = new RoutedCommand();
    public RoutedCommand CommandCancel = new RoutedCommand();

    #region Construtor
    public ConvertProcessToCreditNoteHandler(Window owner, DataCollection dataCollection, Process sourceProcess, Process targetProcess)
    {
        InitializeComponent();

        _owner = owner;
        Owner = owner;
        _dataCollection = dataCollection;
        _sourceProcess = sourceProcess;
        _targetProcess = targetProcess;

        // The action type decides how serials are rebooked when saved; unknown variations are
        // handled like an outgoing credit note.
        switch (_targetProcess.ProcessVariation.Value)
        {
            case "CREDITNOTE":
                _actionType = SerialDeliveryStatusHelper.ActionType.Credited;
                // A credit note made directly from a document without its own source process may
                // span several invoices, so automatic crediting is hidden and a warning is shown
                // in its place.
                if (sourceProcess.SourceProcess == null)
                {
                    LabelAttention.Visibility = Visibility.Visible;
                    AutomaticCreditingButton.Visibility = Visibility.Collapsed;
                }

                break;
            case "INCOMINGCREDITNOTE":
                _actionType = SerialDeliveryStatusHelper.ActionType.IncomingCredited;
                break;
            case "CANCELLEDCREDITNOTE":
                _actionType = SerialDeliveryStatusHelper.ActionType.Cancelled;
                break;
            case "CANCELLEDINCOMINGCREDITNOTE":
                _actionType = SerialDeliveryStatusHelper.ActionType.IncomingCancelled;
                break;
            case "CANCELLEDINVOICE":
                _actionType = SerialDeliveryStatusHelper.ActionType.Cancelled;
                break;
            case "CANCELLEDINCOMINGINVOICE":
                _actionType = SerialDeliveryStatusHelper.ActionType.IncomingCancelled;
                break;
            default:
                _actionType = SerialDeliveryStatusHelper.ActionType.Credited;
                break;
        }
       
        InitializeDataGrid();
        TranslateControls();

        HandleCommandBindings();
    }

    public void HandleCommandBindings()
    {
        CommandBinding saveCommandBinding = new CommandBinding(CommandSave, SaveButton_Click);
        this.CommandBindings.Add(saveCommandBinding);
        this.SaveButton.Command = CommandSave;
        CommandBinding cancelCommandBinding = new CommandBinding(CommandCancel, CancelButton_Click);
        this.CommandBindings.Add(cancelCommandBinding);
        this.CancelButton.Command = CommandCancel;

        Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
        Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
    }
    #endregion

    #region Übersetzungen
    private void TranslateControls()
    {
        CultureControls.InitializeCulture(_dataCollection);
        ControlTranslator ct = ControlTranslator.Instance(_dataCollection);

        switch (_targetProcess.ProcessVariation.Value)
        {
            case "CANCELLEDINVOICE":
            case "CANCELLEDINCOMINGINVOICE":
            case "CANCELLEDCREDITNOTE":
            case "CANCELLEDINCOMINGCREDITNOTE":
                ct.TranslateWindow(this, "ProcessConvertToCancelled");
                ct.TranslateLabel(Headline, "ProcessCancelPositions");
                ct.TranslateButton(AutomaticCreditingButton, "ProcessAutomaticCancelling");
                break;
            case "CREDITNOTE":
            case "INCOMINGCREDITNOTE":
            default:
                ct.TranslateWindow(this, "ProcessConvertToCreditNote");
                ct.TranslateLabel(Headline, "ProcessCreditingPositions");
                ct.TranslateButton(AutomaticCreditingButton, "ProcessAutomaticCrediting");
                break;
        }

        ct.TranslateLabel(HeadlineArticles, "Articles");
        ct.TranslateLabel(LabelAttention, "AttentionCreditNoteForMultipleInvoice");


        ct.TranslateButton(SaveButton, "ButtonSave");
        ct.TranslateButton(CancelButton, "ButtonCancel");
    }
    #endregion

    #region Datagrid
    private void InitializeDataGrid()
    {
        DataGridPositions.Columns.Clear();
        DataGridColumn selectColumn;
        switch (_targetProcess.ProcessVariation.Value)
        {
            case "CANCELLEDINVOICE":
            case "CANCELLEDINCOMINGINVOICE":
                DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessConvertToCancelledInvoiceColumns, true);
                selectColumn = DataGridFactory.CreateCustomizedCellStyleColumn(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("GridCancelQuantity"),
                    (Style)FindResource("DataGridStyleColumnBillingPositionCheckbox"));
                break;
            case "CANCELLEDCREDITNOTE":
            case "CANCELLEDINCOMINGCREDITNOTE":
                DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessConvertToCancelledCreditNoteColumns, true);
                selectColumn = DataGridFactory.CreateCustomizedCellStyleColumn(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("GridCancelQuantity"),
                    (Style)FindResource("DataGridStyleColumnBillingPositionCheckbox"));
                break;
            case "CREDITNOTE":
            case "INCOMINGCREDITNOTE":
                DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessConvertToCreditNoteColumns, true);
                selectColumn = DataGridFactory.CreateCustomizedCellStyleColumn(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("GridCreditQuantity"),
                    (Style)FindResource("DataGridStyleColumnBillingPositionCheckbox"));
                break;
            default:
                DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.ProcessConvertToCreditNoteColumns, true);
                selectColumn = DataGridFactory.CreateCustomizedCellStyleColumn(
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("GridCreditQuantity"),
                    (Style)FindResource("DataGridStyleColumnBillingPositionCheckbox"));
                break;
        }
       
        // The quantity column is inserted in front of the configured columns so it is always the
        // first one.
        DataGridPositions.Columns.Insert(0, selectColumn);

	    
		DataGridControls.RenderDataGridColumns(DataGridArticles, _dataCollection.Configuration.WarehouseStoragePlaceArticleColumnsWithAmountSerialSelectors, true);

        DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn(true, "", "IsSelected", null, null));

        DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialChooseColumns, true);

        FillDataGrid();
    }

    private void FillDataGrid()
    {
        DataGridPositions.ItemsSource = null;

        // Loads every process sharing the root hashcode before building the status list, because
        // former credits and cancellations in that tree are checked against it. Single quotes are
        // doubled so the hashcode cannot break the SQL string.
        _dataCollection.AppendProcesses(
            $" `RootProcessHashcode`='{_targetProcess.RootProcessHashcode?.Replace("'", "''")}'");
        _articleStatusList =
            ArticleDeliveryController.CreateArticleDeliveryStatusHelperForSourceProcess(_dataCollection,
                _targetProcess, creditable: true, billingToSource: false,
                allowCreditingMoreQuantity: true,
                checkFormerCredits: true, noCheckRootHashcode: false);

        switch (_targetProcess.ProcessVariation.Value)
        {
            case "CANCELLEDINVOICE":
            case "CANCELLEDINCOMINGINVOICE":
                // Fully cancelled is only checked when the source itself is cancelled; otherwise
                // FullyCredited keeps its previous value.
                if (_sourceProcess.IsCancelled)
                {
                    FullyCredited = ArticleDeliveryController.CheckIfFullyBilledCancelled(_articleStatusList);
                    if (FullyCredited)
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration
                            , _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyCancelledMessage")
                            , _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyCancelledMessageHeadline"));
                    }
                }
                break;
            case "CANCELLEDCREDITNOTE":
            case "CANCELLEDINCOMINGCREDITNOTE":
            {
                if (_sourceProcess.IsCancelled)
                {
                    FullyCredited = ArticleDeliveryController.CheckIfFullyCreditedCancelled(_articleStatusList);
                    if (FullyCredited && _sourceProcess.IsCancelled)
                    {
                        PopupControls.InformationDialogue(_owner, _dataCollection.Configuration
                            ,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "ProcessFullyCancelledMessage")
                            ,
                            _dataCollection.Configuration.TranslationCollection.GetTranslation(
                                "ProcessFullyCancelledMessageHeadline"));
                    }
                }

                break;
            }
            case "CREDITNOTE":
            case "INCOMINGCREDITNOTE":
            default:
            {
                FullyCredited = ArticleDeliveryController.CheckIfFullyCredited(_articleStatusList);
                if (FullyCredited)
                {
                    PopupControls.InformationDialogue(_owner, _dataCollection.Configuration
                        , _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyCreditedMessage")
                        , _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessFullyCreditedMessageHeadline"));
                }

                break;
            }
        }
        
        // Subscribing here makes every quantity edit pass through HandlePropertyChanged, which
        // clamps SelectedQuantity to the allowed range.
        foreach (ArticleDeliveryStatusHelper helper in _articleStatusList)
        {
            helper.PropertyChanged += HandlePropertyChanged;

            List<SelectionHelper<Serial>> serialSelectors = SelectionHelper<Serial>
                .CreateSelectableObjectList(helper.Position.Serials).ToList();

            // Positions with serials get one synthetic storage-place article that carries the
            // selectors, so the article and serial grids can be filled from the helper alone.
            if (serialSelectors.Count > 0)
            {
                helper.WarehouseStoragePlaceArticles = new List<WarehouseStoragePlaceArticle>
                    { new WarehouseStoragePlaceArticle() };
                helper.WarehouseStoragePlaceArticles[0].SerialSelectors = serialSelectors;

                foreach (SelectionHelper<Serial> serial in serialSelectors)
                {
                    // A serial can only be ticked if it was billed; a serial without content
                    // counts as selectable so it is never locked out.
                    serial.IsSelectable = (serial.Content?.IsBilled ?? true);
                }
            }
        }

        DataGridPositions.ItemsSource = _articleStatusList;
    }

    private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        ArticleDeliveryStatusHelper helper = sender as ArticleDeliveryStatusHelper;
        switch (_targetProcess.ProcessVariation.Value)
        {
            case "CREDITNOTE":
            case "INCOMINGCREDITNOTE":
                // Credit limit base: the billed quantity when the source has a source process of
                // its own, otherwise the wanted quantity, since a credit note made straight from
                // the document has no billing of its own to measure against.
                decimal quantity = helper.BilledQuantity;
                if (_sourceProcess.SourceProcess == null)
                {
                    quantity = helper.WantedQuantity;
                }

                // Flat-rate positions cannot be split: any non-zero selection is snapped to the
                // full open quantity, so the user can only choose all or nothing. Example:
                // quantity 5, credited 2, user types 1, the selection becomes 3.
                if (helper.Position?.BillingType == BillingType.FlatRate
                    && helper.SelectedQuantity != 0m && helper.SelectedQuantity != quantity - helper.CreditedQuantity)
                {
                    helper.SelectedQuantity = quantity - helper.CreditedQuantity;
                }
                else if (quantity >= 0 && helper.SelectedQuantity > quantity)
                {
                    helper.SelectedQuantity = quantity;
                }
                else if (quantity <= 0 && helper.SelectedQuantity < quantity)
                {
                    helper.SelectedQuantity = quantity;
                }

                break;
            case "CANCELLEDINVOICE":
            case "CANCELLEDINCOMINGINVOICE":
                // Cancellation of an invoice is limited to what is still open, wanted minus
                // billed. Example: wanted 10, billed 4, a selection of 8 is reset to 6. Only the
                // upper bound is enforced here.
                if (helper.Position?.BillingType == BillingType.FlatRate
                    && helper.SelectedQuantity != 0m && helper.SelectedQuantity != (helper.WantedQuantity - helper.BilledQuantity))
                {
                    helper.SelectedQuantity = helper.WantedQuantity - helper.BilledQuantity;
                }
                else if (helper.SelectedQuantity > helper.WantedQuantity - helper.BilledQuantity)
                {
                    helper.SelectedQuantity = helper.WantedQuantity - helper.BilledQuantity;
                }

                break;
            case "CANCELLEDCREDITNOTE":
            case "CANCELLEDINCOMINGCREDITNOTE":
                // Same rule as for invoices, but measured against the credited quantity instead of
                // the billed one.
                if (helper.Position?.BillingType == BillingType.FlatRate
                    && helper.SelectedQuantity != 0m && helper.SelectedQuantity != (helper.WantedQuantity - helper.CreditedQuantity))
                {
                    helper.SelectedQuantity = helper.WantedQuantity - helper.CreditedQuantity;
                }
                else if (helper.SelectedQuantity > helper.WantedQuantity - helper.CreditedQuantity)
                {
                    helper.SelectedQuantity = helper.WantedQuantity - helper.CreditedQuantity;
                }

                break;
        }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        AutomateCrediting();
    }

    private void CancelButton_Click(object sender, RoutedEventArgs e)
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

    private void SaveButton_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            string errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                Save();

                Close();
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void DataGridPositions_SelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        try
        {
            ArticleDeliveryStatusHelper helper = (ArticleDeliveryStatusHelper)DataGridPositions.SelectedItem;
            if (helper != null)
            {
                // Serials
                if (helper.Summary != null && helper.Summary.UseSerials
                                           && helper.WarehouseStoragePlaceArticles != null
                                           && helper.WarehouseStoragePlaceArticles.Count > 0)
                {
                    DataGridSerials.Visibility = Visibility.Visible;
                    DataGridArticles.IsEnabled = true;
                    // Only free storage-place articles are offered that belong to no process or to
                    // the root of the source process.
                    DataGridArticles.ItemsSource =
                        helper.WarehouseStoragePlaceArticles.Where(wspa => !wspa.IsInUse
                                                                           && (string.IsNullOrEmpty(wspa.ProcessHashcode) ||
                                                                               wspa.ProcessHashcode ==
                                                                               _sourceProcess.RootProcessHashcode));
                }
                else
                {
                    DataGridSerials.Visibility = Visibility.Collapsed;
                    DataGridArticles.ItemsSource = null;
                    DataGridArticles.IsEnabled = false;
                }

                // Clearing the serial grid and the article selection on each position change keeps
                // serials of the previous position from showing.
                DataGridArticles.Items.Refresh();
                DataGridArticles.SelectedItem = null;
                DataGridSerials.ItemsSource = null;
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private void DataGridArticles_SelectionChanged(object sender,
        SelectionChangedEventArgs e)
    {
        try
        {
            // Columns are rebuilt on every article change so the checkbox column is bound to
            // IsSelectable and locked serials cannot be ticked.
            DataGridSerials.Columns.Clear();
            DataGridSerials.Columns.Add(DataGridFactory.CreateCheckBoxColumn(isEnabledByDefault: false, isEnabledBinding: "IsSelectable"));
            DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialChooseColumns, true);

            WarehouseStoragePlaceArticle wspa = (WarehouseStoragePlaceArticle)DataGridArticles.SelectedItem;
            if (wspa?.SerialSelectors != null)
            {
                DataGridSerials.ItemsSource = wspa.SerialSelectors.OrderBy(s => s.Content.SerialNumber);
                DataGridSerials.Items.Refresh();
            }
            else
            {
                DataGridSerials.ItemsSource = null;
            }
           
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }
    #endregion


    public void AutomateCrediting()
    {
        try
        {
            switch (_targetProcess.ProcessVariation.Value)
            {
                case "CANCELLEDINVOICE":
                case "CANCELLEDINCOMINGINVOICE":
                case "CANCELLEDCREDITNOTE":
                case "CANCELLEDINCOMINGCREDITNOTE":
                    ArticleDeliveryController.TryFullCancelling(_articleStatusList);
                    break;
                default:
                    ArticleDeliveryController.TryFullCrediting(_articleStatusList);
                    break;
            }

            DataGridPositions.Items.Refresh();
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    private bool FormIsValid(ref string errorMessage)
    {
        bool isValid = true;
        StringBuilder sb = new StringBuilder();

        foreach (ArticleDeliveryStatusHelper d in _articleStatusList)
        {
            // Only positions that carry serials are checked; for regular articles with serials the
            // number of ticked serials must match the selected quantity exactly. The loop stops at
            // the first mismatch, so only one message is reported.
            if (d.WarehouseStoragePlaceArticles.Count != 0)
            {
                List<SelectionHelper<Serial>> selectedSerials = d.WarehouseStoragePlaceArticles
                    .Where(w => w.SerialSelectors != null).SelectMany(w => w.SerialSelectors).ToList();

                if (d.Summary != null && d.Summary.ArticleVariation.Value == "REGULAR" &&
                    d.Summary.Serials != null && d.Summary.Serials.Count > 0)
                {
                    if (selectedSerials.Where(s => s.IsSelected).Count() != d.SelectedQuantity)
                    {
                        isValid = false;
                        sb.Append(String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("ConvertProcessToInvoiceWrongSerialQuantity"),
                            d.Summary.Name, d.Position.PosColumn));
                        break;
                    }
                }
            }
        }

        errorMessage = sb.ToString();
        return isValid;
    }


    public void Save()
    {
        // Set first so that closing after saving does not ask the save question again.
        this.Saved = true;
        if (_targetProcess.ProcessVariation.In(ProcessVariation.CreditNote, ProcessVariation.IncomingCreditNote))
        {
            foreach (ArticleDeliveryStatusHelper helper in _articleStatusList)
            {
                // Credit note quantities are stored negative: selecting 3 gives a billed quantity
                // of -3, and the delivered quantity is reset because crediting delivers nothing.
                helper.BilledQuantity = helper.SelectedQuantity * -1;
                helper.DeliveredQuantity = 0;
                helper.HasChanged = true;
                helper.Position.ChargedAmount = helper.SelectedQuantity;
                helper.Position.HasChanged = true;

                // Only real positions with a negative billed quantity are stored on their own;
                // helper positions that are not shown are removed from the target.
                if (helper.BilledQuantity < 0 && !helper.IsHelperPosition)
                {
                    StoringProcessor.HandleStorable(helper);
                }
                else if (helper.IsHelperPosition && !helper.ShowHelperPosition)
                {
                    ArticleDeliveryPositionController.RemovePosition(_targetProcess, helper.Position);
                }
            }
        }
        else if (_targetProcess.ProcessVariation.In(ProcessVariation.CancelledInvoice,
                     ProcessVariation.CancelledIncomingInvoice,
                     ProcessVariation.CancelledCreditNote,
                     ProcessVariation.CancelledIncomingCreditNote))
        {
            string cancelledInvoiceComment = String.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("CancelledInvoiceCommission"), _sourceProcess.Identifier);
            // The note naming the source document is appended to an existing event name rather
            // than replacing it.
            if (string.IsNullOrWhiteSpace(_targetProcess.EventName))
            {
                _targetProcess.EventName = cancelledInvoiceComment;
            }
            else
            {
                _targetProcess.EventName += " - " + cancelledInvoiceComment;
            }
            _targetProcess.ChangeStatus(ProcessStatus.GetStatus("FINISHED"));
        }

        // Empty positions are removed before serials are filtered, so serials are only handled for
        // positions that remain on the document.
        ArticleDeliveryPositionController.RemoveEmptyPositions(_targetProcess);
        // Serials
        SerialDeliveryController.FilterSelectedSerialsInPositions(_dataCollection, _targetProcess,
            _articleStatusList, _actionType);
        _targetProcess.HasChanged = true;
        StoringProcessor.HandleStorable(_targetProcess);
    }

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

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
        try
        {
            // The question is only asked when saving is possible, the user wants it and nothing
            // was saved yet. Choosing Yes with invalid input shows the errors and keeps the window
            // open.
            if (this.SaveButton.IsEnabled
                && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing
                && !Saved)
            {
                MessageBoxResult result = PopupControls.YesNoCancelDialogue(this,
                    _dataCollection.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                if (result == MessageBoxResult.Yes)
                {
                    string errorMessage = null;
                    if (FormIsValid(ref errorMessage))
                    {
                        Save();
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
        catch (Exception ex)
        {
            ex.Log();
        }
    }
}
