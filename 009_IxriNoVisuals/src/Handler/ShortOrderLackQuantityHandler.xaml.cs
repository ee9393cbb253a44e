/*
 * Lets the user order the shortfall on a set of positions from one chosen supplier, as a purchase
 * or, for charter processes, as a rental. The constructor stores the inputs and fills the
 * supplier, cost-center and storage-place pickers. Save validates the form and then builds one
 * supply entry per position whose ChargedAmount exceeds its Amount. It hands these to
 * ProcessController to create order processes, which it links back to the source process and
 * stamps with the chosen storage place. Saved tells the caller whether that completed before the
 * window closed.
 */
namespace IxriNo.Visuals.Handler;

using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;

/// <summary>
/// Interaction logic for ShortOrderLackQuantityHandler.xaml
/// </summary>
public partial class ShortOrderLackQuantityHandler : IxrinoWindow
{
    #region Fields

    private DataCollection _dataCollection;
    private Client _client;
    private Process _process;
    /// <summary>
    /// Positions of the source process whose shortfall is ordered; Save also flags and recalculates
    /// them when the source is a confirmation.
    /// </summary>
    private List<Position> _positions;
    /// <summary>
    /// Decides purchase versus rental: CharterProcess means rental (window title, IsPurchase on
    /// supplies) and it also selects the allowed article types.
    /// </summary>
    private ProcessType _orderProcessType;

    private RoutedCommand CommandSave = new RoutedCommand();
    private RoutedCommand CommandCancel = new RoutedCommand();

    #endregion Fields

    #region Properties

    /// <summary>
    /// Set only after Save succeeds and just before closing, so cancel or Escape leaves it false.
    /// </summary>
    public bool Saved { get; private set; }

    #endregion Properties

    #region Constructors

    public ShortOrderLackQuantityHandler(DataCollection dataCollection, Client client, Process process, List<Position> positions, ProcessType orderProcessType)
    {
        this.InitializeComponent();
        this.Initialize(dataCollection, client, process, positions, orderProcessType);
    }

    #endregion Constructors

    #region Methods

    private void Initialize(DataCollection dataCollection, Client client, Process process, List<Position> positions, ProcessType orderProcessType)
    {
        _dataCollection = dataCollection;
        _client = client;
        _process = process;
        _positions = positions;
        _orderProcessType = orderProcessType;

        SupplierChooseUserControl.Initialize(_dataCollection, "FormSupplier", "SUPPLIER", _client);

        var warehouseStoragePlaces = new List<WarehouseStoragePlace>();
        // With a source warehouse, only that warehouse's storage places are offered; otherwise
        // every storage place in the collection is.
        if (!string.IsNullOrEmpty(_process.SourceWarehouseHashcode))
        {
            warehouseStoragePlaces = _dataCollection.WarehouseStoragePlaces.Where(wsp => wsp.Warehouse?.Hashcode == _process.SourceWarehouseHashcode).ToList();
        }
        else
        {
            warehouseStoragePlaces = _dataCollection.WarehouseStoragePlaces.ToList();
        }

        // Only top-level cost centers (no parent) are listed, so a standard cost center that is a
        // child is not preselected by the Contains check below.
        ComboBoxCostCenter.SetItems<CostCenter>(dataCollection.CostCenters.Where(c => c.Parent == null).OrderBy(c => c.Name).ToList(), false);
        var costCenter = ProcessController.GetStandardCostCenter(dataCollection, process.ProcessType, process.SourceWarehouse);
        if (costCenter != null && ComboBoxCostCenter.Items.Contains(costCenter))
        {
            ComboBoxCostCenter.SelectedItem = costCenter;
        }

        ComboBoxWarehouseStoragePlace.SetItems(warehouseStoragePlaces.OrderBy(wsp => wsp.StoragePlace).ToList(), false);
        ComboBoxWarehouseStoragePlace.SelectedItem = warehouseStoragePlaces.FirstOrDefault();

        // The info notice stays visible only when automatic lack-quantity stock movement is
        // enabled in the settings.
        if (!_dataCollection.IxriNoSettings.UseAutomaticLackQuantityStockMovement)
        {
            InfoNotice.Visibility = Visibility.Collapsed;
        }

        RequiredFieldValidationController.SetLabelRequiredField(LabelCostCenter, OwnerType.Process, nameof(Process.CostCenter));

        SupplierChooseUserControl.LabelPerson.FontWeight = FontWeights.Bold;

        // TranslateControls reads _dataCollection and _orderProcessType, so the fields above must
        // be assigned before any translation runs.
        base.Initialize();
    }

    protected override void TranslateControls()
    {
        var translator = ControlTranslator.Instance(_dataCollection);

        // Charter processes get the renting title; every other process type gets the purchase
        // title, matching the isPurchase split in Save.
        if (_orderProcessType == ProcessType.CharterProcess)
        {
            translator.TranslateWindow(this, "WindowShortOrderRentingHandlerTitle");
        }
        else
        {
            translator.TranslateWindow(this, "WindowShortOrderPurchaseHandlerTitle");
        }

        translator.TranslateLabel(LabelCostCenter, "FormCostCenter");
        translator.TranslateLabel(LabelWarehouseStoragePlace, "FormWarehouseStoragePlace");

        translator.TranslateButton(ButtonSave, "ButtonSave");
        translator.TranslateButton(ButtonCancel, "ButtonCancel");

        InfoNotice.SetInfoNotice(translator.TranslateCode("InfoNoticeShortOrder"), false);
    }

    protected override void HandleCommandBindings()
    {
        base.HandleCommandBindings();

        CommandBindings.Add(new CommandBinding(CommandSave, CommandSave_Executed));
        ButtonSave.Command = CommandSave;

        CommandBindings.Add(new CommandBinding(CommandCancel, CommandCancel_Executed));
        ButtonCancel.Command = CommandCancel;

        // Ctrl+Enter runs the same save command as the button, and Escape runs cancel.
        Auxiliaries.AddKeyGesture(window: this, key: Key.Enter, modifier: ModifierKeys.Control, command: this.CommandSave);
        Auxiliaries.AddKeyGesture(window: this, key: Key.Escape, modifier: ModifierKeys.None, command: this.CommandCancel);
    }

    /// <summary>
    /// Collects every failing check into one message instead of stopping at the first, and appends
    /// to any text the caller passed in.
    /// </summary>
    private bool FormIsValid(ref string errorMessage)
    {
        var isValid = true;
        var errorBuilder = new StringBuilder(errorMessage);

        if (this.SupplierChooseUserControl.SelectedItem is not Supplier)
        {
            errorBuilder.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidSupplier"));
            isValid = false;
        }

        if (this.ComboBoxWarehouseStoragePlace.SelectedItem is not WarehouseStoragePlace)
        {
            errorBuilder.AppendLine(_dataCollection.GetTranslation("ErrorMessageInvalidWarehouseStoragePlace"));
            isValid = false;
        }

        // Cost center is checked through the shared required-field rules for Process.CostCenter,
        // which may append to errorBuilder and clear isValid.
        RequiredFieldValidationController.ValidateRequiredField(ComboBoxCostCenter.SelectedItem, OwnerType.Process, nameof(Process.CostCenter), ref errorBuilder, ref isValid);

        errorMessage = errorBuilder.ToString();
        return isValid;
    }

    /// <summary>
    /// Returns true for any valid form, even when no position has a positive shortfall and so no
    /// order is created; exceptions pass through to CommandSave_Executed after the splash screen is
    /// stopped.
    /// </summary>
    private bool Save()
    {
        var saved = false;

        try
        {
            SplashScreenFactory.ShowSplashScreen();

            var errorMessage = string.Empty;
            if (FormIsValid(ref errorMessage))
            {
                var supplier = this.SupplierChooseUserControl.SelectedItem as Supplier;
                var isPurchase = _orderProcessType != ProcessType.CharterProcess;
                var warehouseStoragePlace = ComboBoxWarehouseStoragePlace.SelectedItem as WarehouseStoragePlace;
                var costCenter = ComboBoxCostCenter.SelectedItem as CostCenter;
                // Supplies receive the warehouse-specific variant of the selected cost center,
                // while the created processes get the selected cost center itself.
                var warehouseCostCenter = CostCenterController.GetWarehouseSpecificCostCenter(_dataCollection, costCenter, _process.SourceWarehouse);
                // Empty when no eligible position has ChargedAmount above Amount, in which case no
                // process is created or recalculated.
                var supplies = this.GetOrCreateSupplies(supplier, isPurchase, warehouseCostCenter);

                if (supplies.Count > 0)
                {
                    // Prices are left out and the event name joins the source identifier and event
                    // name, e.g. identifier "A12" and event "Fair" give "A12 | Fair".
                    var createdProcesses = ProcessController.CreateProcessesFromSupplies(_dataCollection,
                        _client,
                        supplies,
                        variation: ProcessVariation.Order,
                        new List<ArticleInstance>(),
                        workingDays: _process.WorkingDays,
                        includePrices: false,
                        createExternalArticles: false,
                        mainProcess: _process,
                        alternateShippingAddress: null,
                        project: null,
                        eventName: _process.Identifier + " | " + _process.EventName,
                        processConnector: null,
                        costCenter: costCenter);

                    foreach (var createdProcess in createdProcesses)
                    {
                        createdProcess.IsLackQuantityOrder = true;

                        // Runs after IsLackQuantityOrder is set, copying data from the source
                        // process onto each new order.
                        ProcessController.CopyProcessData(_dataCollection, _process, createdProcess);

                        foreach (var position in createdProcess.Positions)
                        {
                            position.TargetWarehouseStoragePlaceHashcode = warehouseStoragePlace?.Hashcode;
                            // Temporary storage-place entries on the article summary are
                            // confirmed, so they are kept as real entries of the new order.
                            var temporaryWarehouseStoragePlaceArticles = position.ArticleSummary.WarehouseStoragePlaces?.Where(wspa => wspa.IsTemporary);
                            if (temporaryWarehouseStoragePlaceArticles != null)
                            {
                                foreach (var wspa in temporaryWarehouseStoragePlaceArticles)
                                {
                                    wspa.IsConfirmed = true;
                                }
                            }

                            var linkedPositions = PositionController.GetConnectedPositions(createdProcess, position);
                            foreach (var linkedPosition in linkedPositions)
                            {
                                // Connected positions get fresh PositionArticle copies with the
                                // same article and quantity, while temporary articles are added as
                                // the same object references.
                                linkedPosition.Articles.AddRange(position.Articles.Where(pa => pa != null).Select(pa => new PositionArticle(pa.Article) { Quantity = pa.Quantity }));
                                linkedPosition.TemporaryArticles.AddRange(position.TemporaryArticles);
                                linkedPosition.HasChanged = true;
                            }
                        }
                    }

                    // Flattens the articles of every position in every created process so they can
                    // all be assigned the chosen storage place in one pass.
                    var articles = createdProcesses
                        .SelectMany(pr => pr.Positions.SelectMany(pos => pos.Articles)
                            .Select(pa => pa.Article))
                        .ToList();

                    articles.ForEach(ai => ai.WarehouseStoragePlace = warehouseStoragePlace);

                    // Only a confirmation source is recalculated and stored; for other variations
                    // the new orders are created but the source process is not flagged as changed
                    // here.
                    if (_process.ProcessVariation == ProcessVariation.Confirmation)
                    {
                        ProcessController.CalculateProcessApprovals(_dataCollection, _process);
                        OrderConnectionController.CalculatePositionOrderedQuantity(_dataCollection, _process, _positions);
                        _positions.ForEach(pos => pos.HasChanged = true);
                        _process.HasChanged = true;
                        ProcessController.CalculateOrderStatus(_dataCollection, _process);
                        StoringProcessor.HandleStorable(_process);
                    }
                }

                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }
        }
        finally
        {
            SplashScreenFactory.StopSplashScreen();
        }

        return saved;
    }

    /// <summary>
    /// Builds one supply entry per eligible position: it needs an article summary, is not a
    /// container, and has an article type allowed for the order process type.
    /// </summary>
    private List<SelectionHelper<Supply, Position>> GetOrCreateSupplies(Supplier supplier, bool isPurchase, CostCenter costCenter)
    {
        var articleTypes = ArticleType.GetArticleTypesForProcessType(_orderProcessType);
        var supplies = new List<SelectionHelper<Supply, Position>>();

        foreach (var position in _positions)
        {
            if (position.ArticleSummary is not null
                && position.ArticleSummary.ArticleVariation != ArticleVariation.Container
                && articleTypes.Contains(position.ArticleSummary.ArticleType))
            {
                // Reuses the summary's first supply from the same supplier with the same
                // purchase/rental flag; a rental supply is never reused for a purchase.
                var supply = position.ArticleSummary.Supplies?.FirstOrDefault(s => s.SupplierHashcode == supplier.Hashcode && s.IsPurchase == isPurchase);
                if (supply == null)
                {
                    supply = new Supply(_dataCollection.Configuration, _dataCollection.Client)
                    {
                        IsLoaded = true,
                        HasChanged = true,
                        IsStored = false,
                        ExternalName = position.ArticleSummary.Name,
                        Summary = position.ArticleSummary,

                        Supplier = supplier,
                        IsPurchase = isPurchase,

                        Currency = this._dataCollection.IxriNoSettings.DefaultCurrency,
                        Tax = this._dataCollection.IxriNoSettings.DefaultTax,

                        PricePresentation = position.PricePresentation,
                        PurchasingListPrice = position.PurchasingPriceNormalized,

                        CostCenter = costCenter,
                    };

                    // The new supply is stored and registered in the shared collection and, when
                    // it has a supply list, the article summary, so a later save of the same
                    // article finds and reuses it instead of creating a duplicate.
                    StoringProcessor.HandleStorable(supply);
                    _dataCollection.Supplies.Add(supply);
                    position.ArticleSummary.Supplies?.Add(supply);
                }

                var supplyHelper = new SelectionHelper<Supply, Position>() { Content = supply, Content2 = position };
                // The quantity to order is ChargedAmount minus Amount; e.g. 10 charged and 7
                // present gives 3, while 7 charged and 7 present gives 0 and the position is
                // skipped.
                supplyHelper.SelectedQuantity = position.ChargedAmount - position.Amount;
                // A supply created above is already stored even when this check skips the
                // position.
                if (supplyHelper.SelectedQuantity > 0)
                {
                    // Price and cost center are overwritten on reused supplies too, so they
                    // reflect the current position and selection.
                    supply.PurchasingListPrice = position.PurchasingPriceNormalized;
                    // Records the ordered quantity and day factor on the source position itself,
                    // not only on the supply.
                    position.PurchasingAmount = supplyHelper.SelectedQuantity;
                    position.PurchasingPriceDayFactor = position.DayFactor;
                    supply.CostCenter = costCenter;                    
                    supplies.Add(supplyHelper);
                }
            }
        }

        return supplies;
    }

    /// <summary>
    /// Any exception from Save, including failures inside the controllers, is logged and the window
    /// stays open with Saved still false.
    /// </summary>
    private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        try
        {
            if (this.Save())
            {
                this.Saved = true;
                this.Close();
            }
        }
        catch (Exception ex)
        {
            ex.Log();
        }
    }

    /// <summary>
    /// Closing here leaves Saved false, which the caller reads as not saved.
    /// </summary>
    private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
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

    #endregion Methods
}
