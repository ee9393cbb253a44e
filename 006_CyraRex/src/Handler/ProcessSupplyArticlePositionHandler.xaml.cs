/*
 * Creates or edits one supply-article position of a process in a WPF dialog. It loads a new or
 * stored Position into the form controls and recalculates prices live as amount, single price,
 * discount, exchange price, tax and day factor change. Save writes everything back to the
 * Position. Each constructor sets the process, the position and the working days, then calls
 * Initialize to fill lists and subscribe handlers, then EnableForm and, for stored positions,
 * AugmentDefinitionForm to fill controls. Only after that is _isInitialized set, so change
 * handlers ignore values written during setup. User rights, restriction checks and routed commands
 * decide which controls can be used.
 */
using IxriNo.DataWarehouse.Controller.Rtf.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Handler;
using IxriNo.Visuals.Models;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.NodeNetwork;
using IxriNo.DataWarehouse.Models;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using CyraRex.Models;
using CyraRex.Resources;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessSupplyArticlePositionHandler.xaml
    /// </summary>
    public partial class ProcessSupplyArticlePositionHandler : Window, INotificationWindow
    {
        /// <summary>
        /// Implements the interface INotificationWindow.
        /// </summary>
        public bool Saved
        {
            get { return _saved; }
            set { _saved = value; }
        }
        public string InfoMessage { get; set; }
        /// <summary>
        /// Set to true whenever Save or DeliveryDateHasUpdatedDate actually writes a new
        /// DeliveryDate. That can be for this position or, when offer data is spread, for any
        /// position of the process. Both constructors reset it to false.
        /// </summary>
        public bool DeliveryDateUnlockUpdateAccepted { get; set; }

        /// <summary>
        /// Set by DatePickerDeliveryDate_SelectedDateChanged once the user changes the delivery
        /// date after construction. Save reads it when the user lacks the unlock right: the picked
        /// date is then recorded as a pending DeliveryDateUpdated instead of replacing
        /// DeliveryDate.
        /// </summary>
        private bool _deliveryDateUnlockUpdate { get; set; }
        /// <summary>
        /// Exposes _deliveryDateUnlockUpdate. The setter body is empty, so assignments from outside
        /// leave the flag unchanged; only the constructors and the date picker handler change it.
        /// </summary>
        public bool DeliveryDateUnlockUpdate
        {
            get
            {
                return _deliveryDateUnlockUpdate;
            }
            set
            {

            }
        }
        /// <summary>
        /// Holds the PROCESS/UNLOCKDELIVERYDATE right, read once in Initialize. With it, Save
        /// overwrites an existing DeliveryDate directly, and DeliveryDateHasUpdatedDate offers to
        /// accept a pending updated date.
        /// </summary>
        private bool _canEditDeliveryDate { get; set; }

        /// <summary>
        /// When handler is open for reading, this switch is set.
        /// </summary>
        public bool IsReadOnly { get; private set; }

        DataCollection _dataCollection;
        /// <summary>
        /// Stays false until the last steps of either constructor. Every text and selection handler
        /// that checks it skips its work while it is false. As a result, values written by
        /// Initialize and AugmentDefinitionForm neither start CalculatePrice nor mark the delivery
        /// date as changed.
        /// </summary>
        bool _isInitialized;

        /// <summary>
        /// Backing field for Saved. Apply, Save and the closing prompt set it after a successful
        /// Save, and Window_Closing reads it to skip the save question.
        /// </summary>
        bool _saved;

        /// <summary>
        /// The position being edited. The stored-position constructor keeps the caller's instance,
        /// so Save, ImageEditArticle_Click and DeliveryDateHasUpdatedDate all change that same
        /// object. The new-position constructor creates a SupplyArticle position bound to the
        /// process.
        /// </summary>
        Position _position;
        public Position Position { get { return _position; } }

        List<ArticleType> _types;
        /// <summary>
        /// Starts true. It is passed to every price calculation and total, and Save writes it to
        /// IsCharged.
        /// </summary>
        bool _isCharged = true;

        Currency _currency;
        /// <summary>
        /// Factor between the process currency and the default currency. CalculatePrice uses it to
        /// turn an exchange price into a single price and replaces it with its reciprocal only for
        /// the duration of the Position.CalculatePrice call. Save stores it on the position.
        /// </summary>
        decimal _currencyExchangefactor;

        /// <summary>
        /// Working days shown in the grid. RefreshDataGridWorkingDays sorts them and replaces this
        /// field with a new list, and Save assigns the field to Position.WorkingDays.
        /// </summary>
        List<WorkingDay> _workingDays;
        /// <summary>
        /// Starts as IgnoreDayFactor. AugmentDefinitionForm loads the stored type, and
        /// SetDayFactorType changes it from the combo box; CalculatePrice and Save both read it.
        /// </summary>
        PositionDayFactorType _dayFactorType = PositionDayFactorType.IgnoreDayFactor;

        PositionSubGroup _positionSubGroup;

        /// <summary>
        /// Passed to the totals and the price calculation. Save writes it to OptionalPosition but
        /// overwrites that later with the checkbox value.
        /// </summary>
        bool _isOptional;

        /// <summary>
        /// Working values of the price calculation. _chargedAmount comes from the amount control
        /// and is 1 for a new position. _dayFactor, _exchangePrice, _subtotal, _subtotalDiscounted
        /// and _taxValue are outputs of Position.CalculatePrice. Save copies several of them to the
        /// position.
        /// </summary>
        decimal _chargedAmount;
        decimal _dayFactor;
        /// <summary>
        /// The factor as typed into TextBoxFactor. AugmentDefinitionForm seeds it from the stored
        /// override value, the charged-day count or the rental-scale factor, depending on the day
        /// factor type.
        /// </summary>
        decimal _dayFactorOverrideValue;
        decimal _dynamicAmount;
        decimal _singlePrice;
        /// <summary>
        /// Keep the position's stored effective and source prices. SinglePrice_LostFocus overwrites
        /// one of them from _singlePrice, depending on the process variation, and Save writes both
        /// back.
        /// </summary>
        decimal? _effectiveSinglePrice;
        decimal? _sourceSinglePrice;
        decimal _exchangePrice;
        decimal _subtotal;
        decimal _discount;
        decimal _subtotalDiscounted;
        decimal _taxValue;

        /// <summary>
        /// Tax that the account selection handler puts back into ComboBoxTax when the account is
        /// cleared and no tax is selected.
        /// </summary>
        Tax _defaultTax;

        /// <summary>
        /// Only carried through: loaded from the position in AugmentDefinitionForm and written back
        /// unchanged by Save.
        /// </summary>
        bool _isDisposed;

        /// <summary>
        /// Taken from Position.ArticleSummary only when the position has a Supply. Save writes it
        /// back to ArticleSummary, so a position without a Supply gets null there.
        /// </summary>
        ArticleSummary _anonymousSummaryArticle;
        Process _process;
        /// <summary>
        /// Mirrors Position.LinkedProcess while the dialog is open. It restricts the
        /// connected-position chooser, gates the edit and remove process commands, and is written
        /// to the position by Save.
        /// </summary>
        Process _linkedProcess;
        ProcessType _processType;
        ProcessVariation _processVariation;
        /// <summary>
        /// Tri-state guard for the price boxes. Null means no recalculation is running. True means
        /// the exchange-price box drives the single price. False means the single-price or discount
        /// box drives. Handlers act only while it is null: they set it, call CalculatePrice and
        /// reset it, so text that CalculatePrice writes does not start another round.
        /// </summary>
        bool? _exchangePriceChanged;

        #region Commands
        /// <summary>
        /// Routed commands of the dialog. HandleCommandBindings binds each one to its handler and
        /// CanExecute check, assigns it to its button, and maps keyboard shortcuts to apply, save
        /// and cancel.
        /// </summary>
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();
        public RoutedCommand CommandSelectDocument = new RoutedCommand();
        public RoutedCommand CommandSelectConnectedPosition = new RoutedCommand();
        public RoutedCommand CommandRemovePositionConnection = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        public RoutedCommand CommandApply = new RoutedCommand();

        public RoutedCommand CommandDeliveryDateIsLocked = new RoutedCommand();

        public RoutedCommand CommandCreateAccount = new RoutedCommand();
        public RoutedCommand CommandCreateTax = new RoutedCommand();

        public RoutedCommand CommandNewCostCenter = new RoutedCommand();
        public RoutedCommand CommandNewCounterCostCenter = new RoutedCommand();
        #endregion

        /// <summary>
        /// Hands the position's documents to the directory documents tab. A position without a
        /// directory path first inherits the process's path, so a new position opens in the process
        /// folder. The SharePoint controller always comes from the process.
        /// </summary>
        private void AugmentFormDirectoryDocuments(Position position)
        {
            if(string.IsNullOrEmpty(position.DirectoryDocumentPath) && _process != null && !string.IsNullOrEmpty(_process.DirectoryDocumentPath))
            {
                position.DirectoryDocumentPath = _process.DirectoryDocumentPath;
            }

            DirectoryDocumentsUserControl.SelectedPath = position.DirectoryDocumentPath;
            DirectoryDocumentsUserControl.SharepointController = _process.SharepointController;
            DirectoryDocumentsUserControl.SourceDocuments = position.Documents;
            DirectoryDocumentsUserControl.Storable = position;
        }

        /// <summary>
        /// Merges the tab's added and removed documents into the position's lists, skipping any
        /// whose Hashcode is already there. Repeated saves, such as Apply followed by Save,
        /// therefore do not add the same document twice. GetDirectoryDocumentPath then decides the
        /// final path from the original path, the tab's selection and the SharePoint controller.
        /// The result is always true.
        /// </summary>
        private bool SaveDirectoryDocuments(Position position)
        {
            // Captured before the position changes, so GetDirectoryDocumentPath receives the path
            // as it was when Save started.
            string originalDocPath = position.DirectoryDocumentPath;

            DirectoryDocumentsUserControl.Documents.ForEach(doc =>
            {
                if(position.Documents.Count(d => d.Hashcode == doc.Hashcode) == 0)
                    position.Documents.Add(doc);
            });
            DirectoryDocumentsUserControl.RemovedDocuments.ForEach(doc =>
            {
                if (position.RemovedDocuments.Count(d => d.Hashcode == doc.Hashcode) == 0)
                    position.RemovedDocuments.Add(doc);
            });

            position.DirectoryDocumentPath = DirectoryDocumentController.GetDirectoryDocumentPath(
                _dataCollection, originalDocPath, "", DirectoryDocumentsUserControl.SelectedPath, DirectoryDocumentsUserControl.SharepointController, position.DirectoryDocumentPath);

            return true;
        }

        //Constructor for NEW Position
        //Position will be created
        public ProcessSupplyArticlePositionHandler(DataCollection dataCollection,
            ProcessType type,
            ProcessVariation variation,
            List<ArticleType> types,
            List<WorkingDay> workingDays,
            DateTime? date,
            Person customer, PriceGroup priceGroup, 
            PricePresentation pricePresentation,
            Tax defaultTax,
            Currency currency,
            decimal currencyExchangefactor,
            Process process,
            CostCenter costCenter,
            CostCenter counterCostCenter,
            PositionSubGroup positionSubGroup)
        {
            // InitializeComponent must run first because every later step reads named controls.
            // _process and _position are set before Initialize, which reads the process's
            // SharePoint controller, its supplier target warehouses and the person of the
            // position's process.
            InitializeComponent();
            _process = process;
            _position = new Position();
            _position.Process = _process;
            _position.PositionType = PositionType.SupplyArticle;
            _position.IsLoaded = true;

            _dataCollection = dataCollection;
            _types = types;

            _positionSubGroup = positionSubGroup;
            // A subgroup with at least one working day supplies the days. A null subgroup, a null
            // day list or an empty one falls back to the caller's list. Both paths go through
            // WorkingDayController.CloneWorkingDays.
            if(positionSubGroup?.WorkingDays?.Count > 0)
            {
                _workingDays = WorkingDayController.CloneWorkingDays(positionSubGroup.WorkingDays);
            }
            else
            {
                _workingDays = WorkingDayController.CloneWorkingDays(workingDays);
            }
            // The add-supplier-warehouse button gets, as its command parameter, the person looked
            // up from the process person's SourceHashcode. When the process has no person,
            // GetPerson receives null.
            AddSupplierWarehouseButton.Button.CommandParameter = dataCollection.GetPerson(_process.Person?.SourceHashcode, true);

            _deliveryDateUnlockUpdate = false;
            DeliveryDateUnlockUpdateAccepted = false;

            // A new position uses the GENERAL calculation base from the configuration, whereas the
            // stored-position constructor passes the position's own base.
            CalculationBase cb = CalculationBase.GetCalculationBase(_dataCollection.Configuration, "GENERAL");

            Initialize(type, variation, priceGroup, pricePresentation, cb, defaultTax, currency, currencyExchangefactor, costCenter, counterCostCenter);

            // EnableForm runs before HandlePricesVisibility, so the IGNORE_DISPO right can again
            // disable the two checkboxes that EnableForm just enabled.
            EnableForm(true);

            HandlePricesVisibility();

            // Set only now, so the change handlers ignore everything written during setup. From
            // here on, edits recalculate prices and date changes are tracked.
            _isInitialized = true;

            this.Unloaded += ProcessSupplyArticlePositionHandler_Unloaded;

            // Restriction checks are registered after all enabled and visibility states were set
            // by the setup calls above.
            EnableRestrictionChecks();
        }

        //Constructor for EXISTING Position
        //Position was transmitted
        public ProcessSupplyArticlePositionHandler(DataCollection dataCollection,
            ProcessType type,
            ProcessVariation processVariation,
            List<ArticleType> types,
            Tax defaultTax,
            Currency currency,
            decimal currencyExchangefactor,
            Position position,
            Process process)
        {
            InitializeComponent();

            _dataCollection = dataCollection;
            _types = types;

            _positionSubGroup = position.PositionSubGroup;
            // A stored position's own WorkingDays list is used directly.
            // RefreshDataGridWorkingDays sorts that list in place before replacing the field with
            // a new list, so opening the dialog reorders the position's days by date.
            _workingDays = position.WorkingDays;
            _process = process;
            AddSupplierWarehouseButton.Button.CommandParameter = dataCollection.GetPerson(_process.Person?.SourceHashcode, true);
            // Assigned before Initialize, because the target warehouse filter there reads
            // _position.Process.
            _position = position;

            _deliveryDateUnlockUpdate = false;
            DeliveryDateUnlockUpdateAccepted = false;


            // Price group, price presentation, calculation base and both cost centers come from
            // the stored position instead of from the caller.
            Initialize(type, processVariation, position.PriceGroup, position.PricePresentation, position.CalculationBase, defaultTax, currency, currencyExchangefactor, position.CostCenter, position.CounterCostCenter);

            EnableForm(true);

            // Runs after EnableForm, so its own locks stay in place. These include disabling the
            // tax combo when an account is stored and disabling connected-position selection when
            // a connection exists.
            AugmentDefinitionForm(_position);

            HandlePricesVisibility();

            _isInitialized = true;

            this.Unloaded += ProcessSupplyArticlePositionHandler_Unloaded;

            EnableRestrictionChecks();
        }

        /// <summary>
        /// Registers each control with an owner type and a field key. Controls that belong to one
        /// field, such as label, input, unit label and buttons, share the key. All keys use
        /// OwnerType.Position except the two tab items, which use OwnerType.PositionHandler.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            RestrictionController.EnableRestrictionChecks(ImageEditSupply, OwnerType.Position, "Supply");
            RestrictionController.EnableRestrictionChecks(LabelSourceSupply, OwnerType.Position, "Supply");
            RestrictionController.EnableRestrictionChecks(TextBoxSourceArticle, OwnerType.Position, "Supply");

            RestrictionController.EnableRestrictionChecks(LabelValidUntil, OwnerType.Position, "ValidUntil");
            RestrictionController.EnableRestrictionChecks(DatePickerValidUntil, OwnerType.Position, "ValidUntil");

            RestrictionController.EnableRestrictionChecks(LabelDeliveryDate, OwnerType.Position, "DeliveryDate");
            RestrictionController.EnableRestrictionChecks(DatePickerDeliveryDate, OwnerType.Position, "DeliveryDate");

            RestrictionController.EnableRestrictionChecks(LabelExpectedDeliveryDays, OwnerType.Position, "ExpectedDeliveryDays");
            RestrictionController.EnableRestrictionChecks(NumericUpDownExpectedDeliveryDays, OwnerType.Position, "ExpectedDeliveryDays");

            RestrictionController.EnableRestrictionChecks(LabelAdditionalHandlingDays, OwnerType.Position, "AdditionalHandlingDays");
            RestrictionController.EnableRestrictionChecks(NumericUpDownAdditionalHandlingDays, OwnerType.Position, "AdditionalHandlingDays");

            RestrictionController.EnableRestrictionChecks(LabelProcess, OwnerType.Position, "LinkedProcess");
            RestrictionController.EnableRestrictionChecks(TextBoxProcess, OwnerType.Position, "LinkedProcess");
            RestrictionController.EnableRestrictionChecks(ButtonChooseProcess, OwnerType.Position, "LinkedProcess");
            RestrictionController.EnableRestrictionChecks(ButtonEditProcess, OwnerType.Position, "LinkedProcess");
            RestrictionController.EnableRestrictionChecks(ButtonRemoveProcess, OwnerType.Position, "LinkedProcess");

            RestrictionController.EnableRestrictionChecks(LabelConnectedPosition, OwnerType.Position, "LinkedPosition");
            RestrictionController.EnableRestrictionChecks(TextBoxConnectedPosition, OwnerType.Position, "LinkedPosition");
            RestrictionController.EnableRestrictionChecks(ButtonSelectConnectedPosition, OwnerType.Position, "LinkedPosition");
            RestrictionController.EnableRestrictionChecks(ButtonRemoveConnectedPosition, OwnerType.Position, "LinkedPosition");

            RestrictionController.EnableRestrictionChecks(LabelProjectNumber, OwnerType.Position, "ProjectNumber");
            RestrictionController.EnableRestrictionChecks(TextBoxProjectNumber, OwnerType.Position, "ProjectNumber");

            RestrictionController.EnableRestrictionChecks(NameLabel, OwnerType.Position, "Name");
            RestrictionController.EnableRestrictionChecks(NameTextBox, OwnerType.Position, "Name");

            RestrictionController.EnableRestrictionChecks(LabelTargetWarehouse, OwnerType.Position, "TargetWarehouse");
            RestrictionController.EnableRestrictionChecks(ComboBoxTargetWarehouse, OwnerType.Position, "TargetWarehouse");
            RestrictionController.EnableRestrictionChecks(AddWarehouseButton, OwnerType.Position, "TargetWarehouse");
            RestrictionController.EnableRestrictionChecks(AddSupplierWarehouseButton, OwnerType.Position, "TargetWarehouse");

            RestrictionController.EnableRestrictionChecks(LabelWarehouseStoragePlace, OwnerType.Position, "TargetWarehouseStoragePlace");
            RestrictionController.EnableRestrictionChecks(ComboBoxWarehouseStoragePlace, OwnerType.Position, "TargetWarehouseStoragePlace");

            RestrictionController.EnableRestrictionChecks(LabelInternalNote, OwnerType.Position, "InternalNote");
            RestrictionController.EnableRestrictionChecks(TextBoxInternalNote, OwnerType.Position, "InternalNote");

            RestrictionController.EnableRestrictionChecks(LabelIncoTerms, OwnerType.Position, "IncoTerms");
            RestrictionController.EnableRestrictionChecks(ComboBoxIncoTerms, OwnerType.Position, "IncoTerms");
            RestrictionController.EnableRestrictionChecks(LabelIncoTermsLocation, OwnerType.Position, "IncoTermsLocation");
            RestrictionController.EnableRestrictionChecks(TextBoxIncoTermsLocation, OwnerType.Position, "IncoTermsLocation");

            // The supply document control is registered under the FileSystemOfferPath key, like
            // the offer path field.
            RestrictionController.EnableRestrictionChecks(ProcessSupplyArticleDocumentUserControl, OwnerType.Position, "FileSystemOfferPath");

            RestrictionController.EnableRestrictionChecks(ArticleNumberLabel, OwnerType.Position, "ArticleNumber");
            RestrictionController.EnableRestrictionChecks(ArticleNumberTextBox, OwnerType.Position, "ArticleNumber");

            RestrictionController.EnableRestrictionChecks(LabelDiscount, OwnerType.Position, "Discount");
            RestrictionController.EnableRestrictionChecks(TextBoxDiscount, OwnerType.Position, "Discount");
            RestrictionController.EnableRestrictionChecks(LabelDiscountUnit, OwnerType.Position, "Discount");

            RestrictionController.EnableRestrictionChecks(LabelSinglePrice, OwnerType.Position, "SinglePrice");
            RestrictionController.EnableRestrictionChecks(TextBoxSinglePrice, OwnerType.Position, "SinglePrice");
            RestrictionController.EnableRestrictionChecks(LabelSinglePriceUnit, OwnerType.Position, "SinglePrice");

            RestrictionController.EnableRestrictionChecks(LabelSourceSinglePrice, OwnerType.Position, "SourceSinglePrice");
            RestrictionController.EnableRestrictionChecks(TextBoxSourceSinglePrice, OwnerType.Position, "SourceSinglePrice");
            RestrictionController.EnableRestrictionChecks(LabelSourceSinglePriceUnit, OwnerType.Position, "SourceSinglePrice");

            RestrictionController.EnableRestrictionChecks(LabelEffectiveSinglePrice, OwnerType.Position, "EffectiveSinglePrice");
            RestrictionController.EnableRestrictionChecks(TextBoxEffectiveSinglePrice, OwnerType.Position, "EffectiveSinglePrice");
            RestrictionController.EnableRestrictionChecks(LabelEffectiveSinglePriceUnit, OwnerType.Position, "EffectiveSinglePrice");

            RestrictionController.EnableRestrictionChecks(LabelAmount, OwnerType.Position, "Amount");
            RestrictionController.EnableRestrictionChecks(NumericUpDownAmount, OwnerType.Position, "Amount");

            RestrictionController.EnableRestrictionChecks(LabelNetGross, OwnerType.Position, "PricePresentation");
            RestrictionController.EnableRestrictionChecks(ComboBoxNetGross, OwnerType.Position, "PricePresentation");

            RestrictionController.EnableRestrictionChecks(LabelCostCenter, OwnerType.Position, "CostCenter");
            RestrictionController.EnableRestrictionChecks(ComboBoxCostCenter, OwnerType.Position, "CostCenter");
            RestrictionController.EnableRestrictionChecks(ImageNewCostCenter, OwnerType.Position, "CostCenter");

            RestrictionController.EnableRestrictionChecks(LabelCounterCostCenter, OwnerType.Position, "CounterCostCenter");
            RestrictionController.EnableRestrictionChecks(ComboBoxCounterCostCenter, OwnerType.Position, "CounterCostCenter");
            RestrictionController.EnableRestrictionChecks(ImageNewCounterCostCenter, OwnerType.Position, "CounterCostCenter");

            RestrictionController.EnableRestrictionChecks(LabelAccount, OwnerType.Position, "Account");
            RestrictionController.EnableRestrictionChecks(ComboBoxAccount, OwnerType.Position, "Account");
            RestrictionController.EnableRestrictionChecks(ImageNewAccount, OwnerType.Position, "Account");

            RestrictionController.EnableRestrictionChecks(LabelAccount, OwnerType.Position, "Account");
            RestrictionController.EnableRestrictionChecks(ComboBoxAccount, OwnerType.Position, "Account");
            RestrictionController.EnableRestrictionChecks(ImageNewAccount, OwnerType.Position, "Account");

            RestrictionController.EnableRestrictionChecks(LabelTax, OwnerType.Position, "Tax");
            RestrictionController.EnableRestrictionChecks(ComboBoxTax, OwnerType.Position, "Tax");
            RestrictionController.EnableRestrictionChecks(ImageNewTax, OwnerType.Position, "Tax");

            RestrictionController.EnableRestrictionChecks(ButtonChooseWorkingDays, OwnerType.Position, "ProcessProjectWorkingDays");

            RestrictionController.EnableRestrictionChecks(LabelDayFactorType, OwnerType.Position, "DayFactorType");
            RestrictionController.EnableRestrictionChecks(ComboBoxDayFactorType, OwnerType.Position, "DayFactorType");

            RestrictionController.EnableRestrictionChecks(LabelFactor, OwnerType.Position, "DayFactor");
            RestrictionController.EnableRestrictionChecks(TextBoxFactor, OwnerType.Position, "DayFactor");

            RestrictionController.EnableRestrictionChecks(CheckBoxOptionalPosition, OwnerType.Position, "OptionalPosition");
            RestrictionController.EnableRestrictionChecks(LabelOptionalPosition, OwnerType.Position, "OptionalPosition");

            RestrictionController.EnableRestrictionChecks(CheckBoxOnSitePurchasing, OwnerType.Position, "OnSitePurchasing");
            RestrictionController.EnableRestrictionChecks(LabelOnSitePurchasing, OwnerType.Position, "OnSitePurchasing");

            RestrictionController.EnableRestrictionChecks(LabelIgnoreForDispo, OwnerType.Position, "IgnoreForDispo");
            RestrictionController.EnableRestrictionChecks(CheckBoxIgnoreForDispo, OwnerType.Position, "IgnoreForDispo");

            RestrictionController.EnableRestrictionChecks(LabelTaxValuePrice, OwnerType.Position, "TaxValue");
            RestrictionController.EnableRestrictionChecks(LabelTaxValuePriceUnit, OwnerType.Position, "TaxValue");
            RestrictionController.EnableRestrictionChecks(TextBoxTaxValuePrice, OwnerType.Position, "TaxValue");

            RestrictionController.EnableRestrictionChecks(LabelTotalPriceNet, OwnerType.Position, "TotalNet");
            RestrictionController.EnableRestrictionChecks(LabelTotalPriceUnitNet, OwnerType.Position, "TotalNet");
            RestrictionController.EnableRestrictionChecks(TextBoxTotalPriceNet, OwnerType.Position, "TotalNet");

            RestrictionController.EnableRestrictionChecks(LabelTotalPrice, OwnerType.Position, "Total");
            RestrictionController.EnableRestrictionChecks(LabelTotalPriceUnit, OwnerType.Position, "Total");
            RestrictionController.EnableRestrictionChecks(TextBoxTotalPrice, OwnerType.Position, "Total");

            RestrictionController.EnableRestrictionChecks(LabelSubtotalPrice, OwnerType.Position, "SubTotal");
            RestrictionController.EnableRestrictionChecks(LabelSubtotalPriceUnit, OwnerType.Position, "SubTotal");
            RestrictionController.EnableRestrictionChecks(TextBoxSubtotalPrice, OwnerType.Position, "SubTotal");

            RestrictionController.EnableRestrictionChecks(LabelSubtotalDiscountedPrice, OwnerType.Position, "SinglePriceDiscounted");
            RestrictionController.EnableRestrictionChecks(LabelSubtotalDiscountedPriceUnit, OwnerType.Position, "SinglePriceDiscounted");
            RestrictionController.EnableRestrictionChecks(TextBoxSubtotalDiscountedPrice, OwnerType.Position, "SinglePriceDiscounted");


            RestrictionController.EnableRestrictionChecks(TabItemConnectedOrders, OwnerType.PositionHandler, "TabItemConnectedOrders");
            RestrictionController.EnableRestrictionChecks(TabItemGeneral, OwnerType.PositionHandler, "TabItemGeneral");
        }

        /// <summary>
        /// Only the amount handler subscribed in Initialize is removed when the window unloads.
        /// </summary>
        private void ProcessSupplyArticlePositionHandler_Unloaded(object sender, RoutedEventArgs e)
        {
            NumericUpDownAmount.TextBoxValue.TextChanged -= Amount_TextChanged;
        }

        /// <summary>
        /// Collapses the whole price grid when the user lacks PROCESS/READ_PRICES. The IGNORE_DISPO
        /// right then enables or disables both the ignore-for-dispo and the optional-position
        /// checkbox, overriding EnableForm. Initialize handles only the ignore-for-dispo box and
        /// runs earlier.
        /// </summary>
        private void HandlePricesVisibility()
        {
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ_PRICES"))
            {
                GridPrices.Visibility = Visibility.Collapsed;
                
            }

            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "IGNORE_DISPO"))
            {
                CheckBoxIgnoreForDispo.IsEnabled = true;
                CheckBoxOptionalPosition.IsEnabled = true;
            }
            else
            {
                CheckBoxIgnoreForDispo.IsEnabled = false;
                CheckBoxOptionalPosition.IsEnabled = false;
            }
        }

        /// <summary>
        /// When IsReadOnly is true, the form turns into a read-only form, used for preview mode
        /// </summary>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Switches the input controls between editable and read-only in one step. In read-only
            // mode, saving and applying stay possible for an incoming invoice that is not
            // cancelled. The account selection also stays possible in that case, but only when the
            // AllowEditPositionAccount setting or the PROCESS/ALLOWEDITPOSITIONACCOUNT right
            // allows it.
            IsReadOnly = isReadOnly;
            ArticleNumberTextBox.IsReadOnly = isReadOnly;
            NameTextBox.IsReadOnly = isReadOnly;
            TextBoxProjectNumber.IsReadOnly = isReadOnly;

            DatePickerInvoiceDate.IsEnabled = !isReadOnly;
            TextBoxInvoiceNumber.IsReadOnly = isReadOnly;
            TextBoxInvoicePositionNumber.IsReadOnly = isReadOnly;

            TextBoxSinglePrice.IsReadOnly = isReadOnly;
            TextBoxExchangePrice.IsReadOnly = isReadOnly;
            TextBoxDiscount.IsReadOnly = isReadOnly;

            CheckBoxIgnoreForDispo.IsEnabled = !isReadOnly;
            CheckBoxOptionalPosition.IsEnabled = !isReadOnly;

            NumericUpDownAmount.IsReadOnly = isReadOnly;

            // Example: a read-only preview of an incoming invoice that is not cancelled keeps Save
            // and Apply enabled. The same preview of a cancelled invoice, or of an order, disables
            // both.
            SaveButton.IsEnabled = !isReadOnly || (!_process.IsCancelled &&  _process.ProcessVariation == ProcessVariation.IncomingInvoice);
            ApplyButton.IsEnabled = !isReadOnly || (!_process.IsCancelled && _process.ProcessVariation == ProcessVariation.IncomingInvoice); 

            DataGridWorkingDays.IsEnabled = !isReadOnly;
            ComboBoxDayFactorType.IsEnabled = !isReadOnly;
            TextBoxFactor.IsEnabled = !isReadOnly;
            ButtonChooseWorkingDays.IsEnabled = !isReadOnly;

            ButtonChooseProcess.IsEnabled = !isReadOnly;
            ButtonEditProcess.IsEnabled = !isReadOnly;
            ButtonRemoveProcess.IsEnabled = !isReadOnly;

            ButtonSelectConnectedPosition.IsEnabled = !isReadOnly;

            CheckBoxOnSitePurchasing.IsEnabled = !isReadOnly;

            ComboBoxWarehouseStoragePlace.IsEnabled = !isReadOnly;
            TextBoxInternalNote.IsReadOnly = isReadOnly;

            DatePickerValidUntil.IsEnabled = !isReadOnly;
            DatePickerDeliveryDate.IsEnabled = !isReadOnly;
            NumericUpDownExpectedDeliveryDays.IsEnabled = !isReadOnly;

            ImageEditSupply.IsEnabled = !isReadOnly;

            FileSystemOfferPathUserControl.IsReadOnly = isReadOnly;
            NumericUpDownAmount.IsReadOnly = isReadOnly;
            ArticleNumberTextBox.IsReadOnly = isReadOnly;
            DirectoryDocumentsUserControl.IsReadOnly = isReadOnly;

            ComboBoxIncoTerms.IsEnabled = !isReadOnly;
            ComboBoxTargetWarehouse.IsEnabled = !isReadOnly;
            AddWarehouseButton.IsEnabled = !isReadOnly;
            AddSupplierWarehouseButton.IsEnabled = !isReadOnly;
            TextBoxIncoTermsLocation.IsEnabled = !isReadOnly;
            NumericUpDownAdditionalHandlingDays.IsEnabled = !isReadOnly;

            ComboBoxCostCenter.IsEnabled = !isReadOnly;
            ImageNewCostCenter.IsEnabled = !isReadOnly;
            ComboBoxCounterCostCenter.IsEnabled = !isReadOnly;
            ImageNewCounterCostCenter.IsEnabled = !isReadOnly;

            ComboBoxAccount.IsEnabled = !isReadOnly || 
                (!_process.IsCancelled && _process.ProcessVariation == ProcessVariation.IncomingInvoice && (_dataCollection.IxriNoSettings.AllowEditPositionAccount ||
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT")));
            ImageNewAccount.IsEnabled = !isReadOnly ||
                (!_process.IsCancelled && _process.ProcessVariation == ProcessVariation.IncomingInvoice && (_dataCollection.IxriNoSettings.AllowEditPositionAccount ||
                UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT")));

            ComboBoxTax.IsEnabled = !isReadOnly;
            ImageNewTax.IsEnabled = !isReadOnly;

            // Runs last, so an unarchived receipt note gets its invoice fields and save buttons
            // back after the read-only settings above.
            CheckUI(this.Position);
        }

        /// <summary>
        /// User interface is initialized.
        /// </summary>
        private void Initialize(ProcessType type, 
            ProcessVariation processVariation,
            PriceGroup priceGroup, 
            PricePresentation pricePresentation,
            CalculationBase calculationBase,
            Tax defaultTax,
            Currency currency,
            decimal currencyExchangefactor,
            CostCenter costCenter,
            CostCenter counterCostCenter)
        {
            // Shared setup for both constructors. It must run after _process and _position are
            // set. Handlers subscribed here do nothing, or almost nothing, until _isInitialized is
            // set at the end of the constructor.
            _defaultTax = defaultTax;

            _currency = currency;
            _currencyExchangefactor = currencyExchangefactor;

            _processType = type;
            _processVariation = processVariation;
            _canEditDeliveryDate = UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "UNLOCKDELIVERYDATE");

            // Starts at 1 for a new position; AugmentDefinitionForm overwrites it with the stored
            // amount.
            _chargedAmount = decimal.One;

            // The amount handler listens to the inner text box of the numeric control. The
            // discount box uses the single-price handler, so a discount edit recalculates with
            // _exchangePriceChanged false, just like a price edit.
            NumericUpDownAmount.TextBoxValue.TextChanged += Amount_TextChanged;
            TextBoxSinglePrice.TextChanged += SinglePrice_TextChanged;
            TextBoxDiscount.TextChanged += SinglePrice_TextChanged;
            TextBoxSinglePrice.LostFocus += SinglePrice_LostFocus;
            TextBoxExchangePrice.TextChanged += ExchangePrice_TextChanged;

            // ItemsSource is cleared before it is replaced, and then the requested presentation is
            // selected. CalculatePrice and Save cast this selection directly to PricePresentation.
            ComboBoxNetGross.ItemsSource = null;
            ComboBoxNetGross.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);
            ComboBoxNetGross.SelectedItem = pricePresentation;

            // Grid columns are built in code: date, event day and roll day, bound to the
            // WorkingDay properties with those names.
            DataGridWorkingDays.Columns.Clear();
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateDateTimeColumn(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDate"),
                "Date", _dataCollection.Configuration.DateFormat.ShortDateFormat));
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateCheckBoxColumn(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsEventDay"),
                "IsEventDay", null, null, null,null, false, "CheckBox"));
            DataGridWorkingDays.Columns.Add(DataGridFactory.CreateCheckBoxColumn(
                _dataCollection.Configuration.TranslationCollection.GetTranslation("GridIsRollDay"),
                "IsRollDay", null, null, null, null, false, "CheckBox"));
            // This already runs CalculatePrice, before the tax combo box is filled further down.
            // That first result therefore uses no tax; later calculations use the selected tax.
            RefreshDataGridWorkingDays();

            HandleCommandBindings();

            ProcessSupplyArticleDocumentUserControl.Initialize(this, _dataCollection, false, true);

            // A placeholder with a null Hashcode heads the storage place list. Choosing it and
            // saving sets TargetWarehouseStoragePlaceHashcode to null.
            List<WarehouseStoragePlace> storagePlaces = new List<WarehouseStoragePlace>
            {
                new WarehouseStoragePlace {Hashcode = null }
            };
            storagePlaces.AddRange(_dataCollection.GetOrderedWarehouseStoragePlaces().ToList());
            ComboBoxWarehouseStoragePlace.ItemsSource = storagePlaces;

            FileSystemOfferPathUserControl.Initialize(_dataCollection, this, _process.SharepointController);
            FileSystemOfferPathUserControl.ButtonSelect.Command = CommandSelectDocument;

            ComboBoxDayFactorType.ItemsSource = PositionDayFactorType.GetTypes();
            ComboBoxDayFactorType.SelectedItem = PositionDayFactorType.Default;

            InitializeTabDirectoryDocuments();
            TranslateControls();

            RenderGuiForType(type);
            RenderGuiForVariation(processVariation);

            // When the process currency equals the default currency, the exchange-price row is
            // hidden and only the single price can be typed.
            if (_currency == _dataCollection.IxriNoSettings.DefaultCurrency)
            {
                GridExchangePrice.Visibility = Visibility.Collapsed;
            }

            if (UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Process, "IGNORE_DISPO"))
            {
                CheckBoxIgnoreForDispo.IsEnabled = true;
            }
            else
            {
                CheckBoxIgnoreForDispo.IsEnabled = false;
            }
            // The discount box accepts decimals with five places and starts at 0 formatted as N5.
            // This text change fires SinglePrice_TextChanged, which does nothing while
            // _isInitialized is false.
            ValidationController.EnableTextBoxValidationDecimalN5(this.TextBoxDiscount);
            TextBoxDiscount.Text = 0.ToString("N5");

            ConnectedOrdersTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true, null);

            ComboBoxIncoTerms.ItemsSource = StaticTranslatableEnumCollection<IncoTerms>.GetObjects();

            // Offers the process's supplier target warehouses if there are any. Otherwise it
            // offers every warehouse that no person is linked to, or that is linked only to the
            // person of the position's process, ordered by name. Example: warehouse A without
            // person links and warehouse B linked only to that person are listed; warehouse C
            // linked also to another person is not.
            List<Warehouse> targetWarehouses = null;
            if (_process.ProcessSupplierTargetWarehouses.Any())
            {
                targetWarehouses = _process.ProcessSupplierTargetWarehouses
                    .Select(w => DataCollection.CurrentInstance.GetWarehouse(w.WarehouseHashcode))
                    .ToList();
            }
            else
            {
                targetWarehouses = _dataCollection.Warehouse.Where(w => !_dataCollection.PersonWarehouses.Any(pw => pw.WarehouseHashcode == w.Hashcode)
                    || _dataCollection.PersonWarehouses.Where(pw => pw.WarehouseHashcode == w.Hashcode).All(pw => pw.PersonHashcode == _position.Process?.Person?.SourceHashcode)
                    ).OrderBy(w => w.Name).ToList();
            }
            ComboBoxTargetWarehouse.ItemsSource = targetWarehouses;

            // Cost center and account lists start with an empty string entry, so the user can pick
            // no value. The as casts in Save and in the handlers turn that entry into null.
            AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
            ComboBoxCostCenter.SelectedItem = costCenter;

            AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
            ComboBoxCounterCostCenter.SelectedItem = counterCostCenter;

            // Only accounts that carry a tax are offered, ordered by number and then by their
            // text.
            AddItemsForComboBox(ComboBoxAccount, _dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList(), true);

            // Called with two arguments, this binds to the two-parameter overload, which needs no
            // default argument. The tax list therefore gets no empty entry.
            AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.OrderBy(a => a.ToString()).ToList());
            ComboBoxTax.SelectedItem = defaultTax;

            // With EnableSupplyPositionFurtherDataRequired, the labels of the fields that
            // ValidateForm then requires are shown in bold.
            if (_dataCollection.IxriNoSettings.EnableSupplyPositionFurtherDataRequired)
            {
                LabelIncoTerms.FontWeight = FontWeights.Bold;
                LabelIncoTermsLocation.FontWeight = FontWeights.Bold;
                LabelExpectedDeliveryDays.FontWeight = FontWeights.Bold;
                LabelTargetWarehouse.FontWeight = FontWeights.Bold;
            }


            // Editing the supplier article needs SUPPLIERARTICLE/EDIT, and ImageEditArticle_Click
            // checks the same right again before opening the editor.
            if (!UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT"))
            {
                ImageEditSupply.IsEnabled = false;
            }
        }

        /// <summary>
        /// Enables the invoice fields and the save buttons for a receipt note that is not archived.
        /// </summary>
        public void CheckUI(Position position)
        {
            // Called at the end of EnableForm and EnableReadOnlyForm, so for these controls it
            // overrides their settings. Other variations, and archived receipt notes, leave the
            // controls unchanged.
            if (position != null && position.Process != null && position.Process.ProcessVariation == ProcessVariation.ReceiptNote &&
                                !position.Process.IsArchived)
            {
                DatePickerInvoiceDate.IsEnabled = true;
                TextBoxInvoiceNumber.IsReadOnly = false;
                TextBoxInvoicePositionNumber.IsReadOnly = false;
                SaveButton.IsEnabled = true;
                ApplyButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// Toggles only the amount label and its input; the rest of the form is left as it is.
        /// </summary>
        public void SetFullEditStatus(bool fullEdit)
        {
            LabelAmount.IsEnabled = fullEdit;
            NumericUpDownAmount.IsEnabled = fullEdit;
        }

        /// <summary>
        /// Purchase processes hide the working-day grid and its summary. AugmentDefinitionForm also
        /// hides them for positions that cannot have working days.
        /// </summary>
        private void RenderGuiForType(ProcessType processType)
        {
            if (processType.Value == "PURCHASEPROCESS")
            {
                GridWorkingDays.Visibility = Visibility.Collapsed;
                GridWorkingDaysSummary.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows the price row that belongs to the variation. Receipt notes return early and keep
        /// the invoice date, number and position rows visible. Every other variation, including
        /// incoming invoices and orders, falls through and collapses those rows.
        /// </summary>
        private void RenderGuiForVariation(ProcessVariation processVariation)
        {
            switch (processVariation.Value)
            {
                case "INCOMINGINVOICE":
                case "CANCELLEDINCOMINGINVOICE":
                    GridSourceSinglePrice.Visibility = Visibility.Visible;
                    break;
                case "ORDER":
                    GridEffectiveSinglePrice.Visibility = Visibility.Visible;
                    break;
                case "RECEIPTNOTE":
                    GridInvoiceDate.Visibility = Visibility.Visible;
                    GridInvoiceNumber.Visibility = Visibility.Visible;
                    GridInvoicePosition.Visibility = Visibility.Visible;
                    return;
                default:

                    break;
            }
            GridInvoiceDate.Visibility = Visibility.Collapsed;
            GridInvoiceNumber.Visibility = Visibility.Collapsed;
            GridInvoicePosition.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// C# picks this overload for two-argument calls, because it needs no default argument. It
        /// clears the items and adds the given ones in order, with no empty entry.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IList items)
        {
            comboBox.Items.Clear();
            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        /// <summary>
        /// Copies a stored position into the controls and ends with CalculatePrice, the connected
        /// orders tab and the documents tab. ImageEditArticle_Click runs it again after the
        /// supplier article was edited. By then _isInitialized is true, so the text written here
        /// triggers the change handlers.
        /// </summary>
        private void AugmentDefinitionForm(Position position)
        {
            // Only positions with a Supply show the source article text and keep the storage place
            // fields; positions without one hide the storage place label and combo box.
            if(position.Supply != null)
            {
                _anonymousSummaryArticle = position.ArticleSummary;
                TextBoxSourceArticle.Text = position.Supply.ExternalName;
            }
            else
            {
                ComboBoxWarehouseStoragePlace.Visibility = Visibility.Collapsed;
                LabelWarehouseStoragePlace.Visibility = Visibility.Collapsed;
            }

            // The connected-position row, with its label, text and both buttons, is visible only
            // for orders and incoming invoices.
            LabelConnectedPosition.Visibility = position.Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.IncomingInvoice) ? Visibility.Visible : Visibility.Collapsed;
            TextBoxConnectedPosition.Visibility = position.Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.IncomingInvoice) ? Visibility.Visible : Visibility.Collapsed;
            ButtonSelectConnectedPosition.Visibility = position.Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.IncomingInvoice) ? Visibility.Visible : Visibility.Collapsed;
            ButtonRemoveConnectedPosition.Visibility = position.Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.IncomingInvoice) ? Visibility.Visible : Visibility.Collapsed;


            // When connected orders exist, the first one's position number and name are shown, and
            // selecting another connection is disabled.
            List<Position> connectedPositions = ProcessController.GetAllConnectedOrders(_dataCollection, Position);
            if (connectedPositions.Any())
            {
                TextBoxConnectedPosition.Text = $"({connectedPositions.FirstOrDefault()?.Pos}) {connectedPositions.FirstOrDefault()?.Name}";
                ButtonSelectConnectedPosition.IsEnabled = false;
            }

            ArticleNumberTextBox.Text = position.ArticleNumber;
            NameTextBox.Text = position.Name;
            DatePickerValidUntil.SelectedDate = position.ValidUntil;
            DatePickerDeliveryDate.SelectedDate = position.DeliveryDate;
            NumericUpDownExpectedDeliveryDays.Value = position.ExpectedDeliveryDays;

            if (position.LinkedProcess != null)
            {
                _linkedProcess = position.LinkedProcess;
                TextBoxProcess.Text = _linkedProcess.ToString();
            }
            TextBoxProjectNumber.Text = position.ProjectNumber;

            DatePickerInvoiceDate.SelectedDate = position.InvoiceDate;
            TextBoxInvoiceNumber.Text = position.InvoiceNumber;
            TextBoxInvoicePositionNumber.Text = position.InvoicePosition;

            // The factor text depends on the type. OverrideDayFactor uses the stored override
            // value, and IgnoreDayFactor uses WorkingDay.GetAmountChargedDays. Default, and a null
            // type, use the factor of the position's rental scale.
            _dayFactorType = position.DayFactorType ?? PositionDayFactorType.Default;
            if (position.DayFactorType == PositionDayFactorType.OverrideDayFactor)
            {
                _dayFactorOverrideValue = position.DayFactorOverrideValue;
            }
            else if (position.DayFactorType == PositionDayFactorType.IgnoreDayFactor)
            {
                _dayFactorOverrideValue = WorkingDay.GetAmountChargedDays(position.WorkingDays);
            }
            else
            {
                _dayFactorOverrideValue = RentalScale.CalculateFactor(RentalScale.GetRentingScaleForPosition(_dataCollection, position), position.WorkingDays);
            }

            // Always the rental-scale factor, independent of the chosen type. CalculatePrice later
            // replaces it with its own output.
            _dayFactor = RentalScale.CalculateFactor(RentalScale.GetRentingScaleForPosition(_dataCollection, position), position.WorkingDays);

            if (!position.CanHaveWorkingDays)
            {
                GridWorkingDays.Visibility = Visibility.Collapsed;
                GridWorkingDaysSummary.Visibility = Visibility.Collapsed;
            }
            ComboBoxDayFactorType.SelectedItem = _dayFactorType;
            TextBoxFactor.Text = _dayFactorOverrideValue.ToString("N5");

            ProcessSupplyArticleDocumentUserControl.RenderPosition(position);

            _chargedAmount = position.ChargedAmount;
            _isDisposed = position.IsDisposed;

            // Fractional quantities are allowed when the position has no article summary or the
            // summary permits decimal quantities.
            NumericUpDownAmount.EnableFloat = position.ArticleSummary == null || position.ArticleSummary.CanUseDecimalQuantities();
            NumericUpDownAmount.FloatValue = (float) _chargedAmount;

            // Prices are shown with five decimals. A missing source or effective price leaves its
            // box empty.
            TextBoxSinglePrice.Text = position.SinglePrice.ToString("N5");

            _sourceSinglePrice = position.SourceSinglePrice;
            TextBoxSourceSinglePrice.Text = position.SourceSinglePrice.HasValue ? position.SourceSinglePrice.Value.ToString("N5") : "";

            _effectiveSinglePrice = position.EffectiveSinglePrice;
            TextBoxEffectiveSinglePrice.Text = position.EffectiveSinglePrice.HasValue ? position.EffectiveSinglePrice.Value.ToString("N5") : "";

            TextBoxDiscount.Text = position.Discount.ToString("N5");
            ComboBoxCostCenter.SelectedItem = position.CostCenter;
            ComboBoxCounterCostCenter.SelectedItem = position.CounterCostCenter;


            // A stored account fixes the tax, so the tax combo and its new-tax button are
            // disabled. The account combo is locked too when the account came from the article and
            // neither the setting nor the ALLOWEDITPOSITIONACCOUNT right allows editing. Account
            // and tax are added to the item lists so that SelectedItem can match them.
            if (position.Account != null)
            {
                if (position.IsAccountFromArticle && !_dataCollection.IxriNoSettings.AllowEditPositionAccount && !UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "ALLOWEDITPOSITIONACCOUNT"))
                {
                    ComboBoxAccount.IsEnabled = false;
                    ImageNewAccount.IsEnabled = false;
                }
                ComboBoxTax.IsEnabled = false;
                ImageNewTax.IsEnabled = false;
                ComboBoxAccount.Items.Add(position.Account);
                ComboBoxAccount.SelectedItem = position.Account;
            }

            if (position.Tax != null)
            {
                ComboBoxTax.Items.Add(position.Tax);
                ComboBoxTax.SelectedItem = position.Tax;
            }

            CheckBoxIgnoreForDispo.IsChecked = position.IgnoreForDispo;
            CheckBoxOptionalPosition.IsChecked = position.OptionalPosition;
            CheckBoxOnSitePurchasing.IsChecked = position.OnSitePurchasing;

            ComboBoxWarehouseStoragePlace.SelectedItem = position.TargetWarehouseStoragePlace;
            TextBoxInternalNote.Text = position.InternalNote;

            FileSystemOfferPathUserControl.FilePath = position.FileSystemOfferPath;

            ComboBoxIncoTerms.SelectedItem = position.IncoTerms;
            TextBoxIncoTermsLocation.Text = position.IncoTermsLocation;
            // A null target warehouse leaves the combo box selection as it was.
            if (position.TargetWarehouse != null)
            {
                ComboBoxTargetWarehouse.SelectedItem = position.TargetWarehouse;
            }
            
            NumericUpDownAdditionalHandlingDays.Value = position.AdditionalHandlingDays;

            // Recalculation runs once all loaded values are in place, and it also writes the
            // exchange price box from the computed result.
            CalculatePrice();

            ConnectedOrdersTabUserControl.AugmentForm(position);

            AugmentFormDirectoryDocuments(position);
        }

        /// <summary>
        /// Enables or disables the edit controls as a group. The day count labels and boxes are
        /// always disabled, whatever isEnabled is; their content comes from
        /// RefreshDataGridWorkingDays. CheckUI runs last.
        /// </summary>
        private void EnableForm(bool isEnabled)
        {
            NameLabel.IsEnabled = isEnabled;
            NameTextBox.IsEnabled = isEnabled;

            DatePickerValidUntil.IsEnabled = isEnabled;
            DatePickerDeliveryDate.IsEnabled = isEnabled;
            NumericUpDownExpectedDeliveryDays.IsEnabled = isEnabled;

            LabelProcess.IsEnabled = isEnabled;
            ButtonChooseProcess.IsEnabled = isEnabled;
            ButtonEditProcess.IsEnabled = isEnabled;
            ButtonRemoveProcess.IsEnabled = isEnabled;

            LabelAmount.IsEnabled = isEnabled;
            NumericUpDownAmount.IsEnabled = isEnabled;
            TextBoxProjectNumber.IsEnabled = isEnabled;

            DatePickerInvoiceDate.IsEnabled = isEnabled;
            TextBoxInvoiceNumber.IsEnabled = isEnabled;
            TextBoxInvoicePositionNumber.IsEnabled = isEnabled;

            LabelWorkingDays.IsEnabled = isEnabled;
            DataGridWorkingDays.IsEnabled = isEnabled;

            ButtonChooseProcess.IsEnabled = isEnabled;
            ButtonEditProcess.IsEnabled = isEnabled;
            ButtonRemoveProcess.IsEnabled = isEnabled;

            ButtonSelectConnectedPosition.IsEnabled = isEnabled;

            LabelAmountDays.IsEnabled = false;
            TextBoxAmountDays.IsEnabled = false;
            ButtonChooseWorkingDays.IsEnabled = isEnabled;

            LabelChargedDays.IsEnabled = false;
            TextBoxChargedDays.IsEnabled = false;

            LabelRollDays.IsEnabled = false;
            TextBoxRollDays.IsEnabled = false;

            LabelNetGross.IsEnabled = isEnabled;

            LabelSinglePrice.IsEnabled = isEnabled;
            TextBoxSinglePrice.IsEnabled = isEnabled;
            LabelSinglePriceUnit.IsEnabled = isEnabled;

            LabelExchangePrice.IsEnabled = isEnabled;
            TextBoxExchangePrice.IsEnabled = isEnabled;
            LabelExchangePriceUnit.IsEnabled = isEnabled;

            LabelSubtotalPrice.IsEnabled = isEnabled;
            TextBoxSubtotalPrice.IsEnabled = isEnabled;
            LabelSubtotalPriceUnit.IsEnabled = isEnabled;

            LabelDiscount.IsEnabled = isEnabled;
            TextBoxDiscount.IsEnabled = isEnabled;
            LabelDiscountUnit.IsEnabled = isEnabled;

            LabelSubtotalDiscountedPrice.IsEnabled = isEnabled;
            TextBoxSubtotalDiscountedPrice.IsEnabled = isEnabled;
            LabelSubtotalDiscountedPriceUnit.IsEnabled = isEnabled;

            ComboBoxCostCenter.IsEnabled = isEnabled;
            ImageNewCostCenter.IsEnabled = isEnabled;

            ComboBoxCounterCostCenter.IsEnabled = isEnabled;
            ImageNewCounterCostCenter.IsEnabled = isEnabled;

            LabelAccount.IsEnabled = isEnabled;
            ComboBoxAccount.IsEnabled = isEnabled;

            LabelTax.IsEnabled = isEnabled;
            ComboBoxTax.IsEnabled = isEnabled;

            LabelTaxValuePrice.IsEnabled = isEnabled;
            TextBoxTaxValuePrice.IsEnabled = isEnabled;
            LabelTaxValuePriceUnit.IsEnabled = isEnabled;

            LabelTotalPrice.IsEnabled = isEnabled;
            TextBoxTotalPrice.IsEnabled = isEnabled;
            LabelTotalPriceUnit.IsEnabled = isEnabled;

            CheckBoxIgnoreForDispo.IsEnabled = isEnabled;
            CheckBoxOptionalPosition.IsEnabled = isEnabled;

            FileSystemOfferPathUserControl.IsReadOnly = !isEnabled;

            CheckUI(Position);
        }

        /// <summary>
        /// Translates labels, buttons and tooltips through ControlTranslator. The single, source
        /// and effective price units show the default currency. The exchange price, subtotals, tax
        /// and totals show the process currency.
        /// </summary>
        private void TranslateControls()
        {
            CultureControls.InitializeCulture(_dataCollection);
            var ct = ControlTranslator.Instance(_dataCollection);

            ct.TranslateToolTipOfButton(ImageEditSupply, "ToolTipButtonEditSupply");
            ct.TranslateToolTipOfButton(AddWarehouseButton, "ToolTipButtonAddWarehouse");
            ct.TranslateToolTipOfButton(AddSupplierWarehouseButton, "ToolTipButtonAddSupplierWarehouse");


            ct.TranslateWindow(this, "TitleArticlePositionHandler");
            ct.TranslateTabItem(this.TabItemGeneral, "TabItemGeneral");
            ct.TranslateTabItem(this.TabItemConnectedOrders, "TabItemConnectedConfirmations");
            ct.TranslateLabel(LabelSourceSupply, "FormSupply");
            ct.TranslateLabel(ArticleNumberLabel, "FormExternalArticleNumber");
            ct.TranslateLabel(NameLabel, "FormName");

            ct.TranslateLabel(LabelValidUntil, "FormValidUntil");
            ct.TranslateLabel(LabelProcess, "FormLinkedProcess");
            ct.TranslateLabel(LabelDeliveryDate, "FormDeliveryDate");
            ct.TranslateLabel(LabelExpectedDeliveryDays, "FormExpectedDeliveryDays");
            ct.TranslateLabel(LabelIncoTerms, "FormIncoTerms");
            ct.TranslateLabel(LabelIncoTermsLocation, "FormIncoTermsLocation");
            ct.TranslateLabel(LabelTargetWarehouse, "FormTargetWarehouse");
            ct.TranslateLabel(LabelAdditionalHandlingDays, "FormAdditionalHandlingDays");
            ct.TranslateLabel(LabelProjectNumber, "FormSupplierProjectNumber");

            ct.TranslateLabel(LabelInvoiceDate, "FormInvoiceDate");
            ct.TranslateLabel(LabelInvoiceNumber, "FormInvoiceNumber");
            ct.TranslateLabel(LabelInvoicePositionNumber, "FormInvoicePositionNumber");

            ct.TranslateLabel(LabelAmount, "FormAmount");
            ct.TranslateLabel(LabelWorkingDays, "Workingdays");
            ct.TranslateLabel(LabelAmountDays, "FormAmountDays");
            ct.TranslateButton(ButtonChooseWorkingDays, "ButtonChoose");
            ButtonChooseWorkingDays.ToolTip = ct.TranslateCode("ToolTipButtonChooseWorkingDays");
            ct.TranslateLabel(LabelChargedDays, "FormChargedDays");
            ct.TranslateLabel(LabelRollDays, "FormRollDays");
            ct.TranslateLabel(LabelDayFactorType, "FormDayFactorType");
            ct.TranslateLabel(LabelFactor, "FormFactor");

            ct.TranslateLabel(LabelNetGross, "FormNetGross");

            ct.TranslateLabel(LabelSinglePrice, "FormPrice");
            ct.TranslateLabel(LabelSourceSinglePrice, "FormSourceSinglePrice");
            ct.TranslateLabel(LabelEffectiveSinglePrice, "FormEffectiveSinglePrice");
            // The exchange price label puts the process currency's ISO code into a translated
            // format string.
            LabelExchangePrice.Content = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("FormPriceIn_CurrencyIsoCode"), _currency.IsoCode);
            ct.TranslateLabel(LabelSubtotalPrice, "FormSubtotal");
            ct.TranslateLabel(LabelDiscount, "FormDiscount");
            ct.TranslateLabel(LabelSubtotalDiscountedPrice, "FormTotalNet");

            ct.TranslateLabel(LabelTaxValuePrice, "FormTaxValue");

            ct.TranslateTextBlock(LabelTotalPriceNet, "FormTotalNet");
            ct.TranslateTextBlock(LabelTotalPrice, "FormTotalGross");

            ct.TranslateLabel(LabelConnectedPosition, "FormConnectedPosition");
            ButtonSelectConnectedPosition.ToolTip = ct.TranslateCode("ButtonSelectConnectedPosition");

            ct.TranslateButton(SaveButton, "ButtonSave");
            ct.TranslateButton(CancelButton, "ButtonCancel");
            ct.TranslateButton(ApplyButton, "ButtonApply");

            ct.TranslateLabel(LabelIgnoreForDispo, "FormIgnoreForDispo");
            ct.TranslateLabel(LabelOptionalPosition, "FormOptionalPosition");

            ct.TranslateLabel(LabelOnSitePurchasing, "FormOnSitePurchasing");
            ct.TranslateLabel(LabelWarehouseStoragePlace, "FormTargetWarehouseStoragePlace");
            ct.TranslateLabel(LabelInternalNote, "FormInternalNote");

            ct.TranslateTabItem(this.TabItemDirectoryDocuments, "TabItemDirectoryDocuments");
            ct.TranslateLabel(this.FileSystemOfferPathLabel, "FormFileSystemOffer");
            ct.TranslateLabel(this.LabelCostCenter, "FormCostCenter");
            ct.TranslateLabel(this.LabelCounterCostCenter, "FormCounterCostCenter");
            ct.TranslateLabel(this.LabelAccount, "FormAccount");
            ct.TranslateToolTipOfButton(this.ImageNewAccount, "ToolTipButtonNewAccount");
            ct.TranslateLabel(this.LabelTax, "FormTax");
            ct.TranslateToolTipOfButton(this.ImageNewTax, "ToolTipButtonNewTax");

            LabelExchangePriceUnit.Content = _currency.IsoCode;
            LabelSinglePriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelSourceSinglePriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelEffectiveSinglePriceUnit.Content = _dataCollection.IxriNoSettings.DefaultCurrency.IsoCode;
            LabelSubtotalPriceUnit.Content = _currency.IsoCode;
            LabelSubtotalDiscountedPriceUnit.Content = _currency.IsoCode;
            LabelTaxValuePriceUnit.Content = _currency.IsoCode;
            LabelTotalPriceUnitNet.Text = _currency.IsoCode;
            LabelTotalPriceUnit.Text = _currency.IsoCode;
        }

        /// <summary>
        /// The documents tab becomes editable only with the PROCESS/EDIT right.
        /// </summary>
        private void InitializeTabDirectoryDocuments()
        {
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.
                ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"));
        }

        /// <summary>
        /// Opens the supplier article editor for the position's Supply when the user has
        /// SUPPLIERARTICLE/EDIT. After a save, price presentation, currency, normalized list price,
        /// discount and tax are copied from the article to the position. The form is then rebuilt
        /// from the position, the article and its summary are marked changed, and the summary is
        /// queued in Storables.
        /// </summary>
        private void ImageEditArticle_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_position != null && _position.Supply != null &&
                    UserRightsController.ProoveUserRight(_dataCollection.Configuration,
                        _dataCollection.CurrentUser.CombinedRightsBitMask, "SUPPLIERARTICLE", "EDIT"))
                {
                    // The splash screen is shown and then stopped at once in the finally block, so
                    // it does not stay open even if showing it throws.
                    try
                    {
                        SplashScreenFactory.ShowSplashScreen(
                            SplashScreenFactory.SplashScreenType.LoadingInformations);
                        SplashScreenFactory.SetCurrentStateInfo(_dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageLoad"));
                    }
                    finally
                    {
                        SplashScreenFactory.StopSplashScreen(false);
                    }

                    var articleHandler = new SupplyHandler(_dataCollection, _position.Supply)
                    {
                        Owner = this,
                    };
                    articleHandler.ShowDialog();
                    if (articleHandler.Saved)
                    {
                        _position.PricePresentation = _position.Supply.PricePresentation;
                        _position.Currency = _position.Supply.Currency;
                        _position.SinglePrice = _position.Supply.PurchasingListPriceNormalized;
                        _position.Discount = _position.Supply.Discount;
                        _position.SetTax(_position.Supply.Tax);

                        AugmentDefinitionForm(_position);

                        _position.Supply.HasChanged = true;
                        _position.Supply.Summary.HasChanged = true;
                        _dataCollection.Storables.Enqueue(_position.Supply.Summary);
                    }
                    // The source article text is refreshed whether or not the editor saved.
                    TextBoxSourceArticle.Text = _position.Supply.ExternalName;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens the order position chooser, limited to the linked process when one is set. After a
        /// saved choice with no linked process, the chooser's selected process becomes the linked
        /// process. The connected-orders tab and the connection text are then refreshed, and the
        /// select button is disabled once a connection exists.
        /// </summary>
        private void CommandSelectConnectedPosition_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                SelectLinkedOrderPositionChooseHandler selectLinkedPositionHandler;
                if (_linkedProcess != null )
                {
                    selectLinkedPositionHandler = new SelectLinkedOrderPositionChooseHandler(_dataCollection,
                        Position.SingleObjectToList(), _linkedProcess, ProcessHandlerManager.Instance);
                }
                else
                {
                    selectLinkedPositionHandler = new SelectLinkedOrderPositionChooseHandler(_dataCollection, Position.SingleObjectToList(), ProcessHandlerManager.Instance);
                }

                selectLinkedPositionHandler.Owner = this;
                selectLinkedPositionHandler.ShowDialog();
                if (selectLinkedPositionHandler.Saved)
                {
                    if(_linkedProcess == null)
                    {
                        LinkProcess(selectLinkedPositionHandler.SelectedProcess);
                    }
                    ConnectedOrdersTabUserControl.AugmentForm(_position);

                    var connectedPositions = ProcessController.GetAllConnectedOrders(_dataCollection, Position);
                    if (connectedPositions.Any())
                    {
                        TextBoxConnectedPosition.Text = $"({connectedPositions.FirstOrDefault()?.Pos}) {connectedPositions.FirstOrDefault()?.Name}";
                        ButtonSelectConnectedPosition.IsEnabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Loads the order-type node network of this position, flags every connection that has this
        /// position as either node as deleted, and saves the network. Only _linkedProcess and the
        /// connected-position text are cleared here; Save later writes the cleared _linkedProcess
        /// to the position. The empty text also disables this command through
        /// CanRemoveConnectedPosition.
        /// </summary>
        private void CommandRemovePositionConnection_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                PositionNodeNetworkStorer networkStorer = new PositionNodeNetworkStorer(_dataCollection.Client);
                StorableBaseNodeNetworkController<Position, PositionNodeConnection> networkController = new StorableBaseNodeNetworkController<Position, PositionNodeConnection>();

                networkStorer.Load(new List<Position> { Position }, PositionNodeConnectionType.Order);

                foreach (var nodeConnection in networkStorer.NodeNetwork.NodeConnections.Where(nc => nc.Node1Hashcode == Position.Hashcode || nc.Node2Hashcode == Position.Hashcode))
                {
                    nodeConnection.IsDeleted = true;
                }
                networkStorer.Save();

                _linkedProcess = null;

                TextBoxConnectedPosition.Text = string.Empty;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Passes the chooser's result to LinkProcess, where a null result leaves the existing link
        /// unchanged.
        /// </summary>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                LinkProcess(ProcessHandlerManager.Instance.SelectProcess(this, _dataCollection, null));
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// A cancelled selection, null, leaves the field, the position's link and text
        /// unchanged.
        /// </summary>
        private void LinkProcess(Process process)
        {
            // Example: linked to P1 and the chooser yields null, so the link stays P1. If it
            // yields P2, the field, the text and Position.LinkedProcess all become P2.
            _linkedProcess = process ?? _linkedProcess;
            if (_linkedProcess != null)
            {
                TextBoxProcess.Text = _linkedProcess.ToString();
                Position.LinkedProcess = _linkedProcess;
            }
        }

        /// <summary>
        /// Opens the linked process. CanEditProcess already requires a link and the PROCESS/EDIT
        /// right.
        /// </summary>
        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_linkedProcess != null)
                {
                    ProcessHandlerManager.Instance.OpenProcess(this, _dataCollection, _linkedProcess, true);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Removes the link after the delete confirmation returns OK. Unlike removing the connected
        /// position, this clears Position.LinkedProcess and the process text at once.
        /// </summary>
        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration,
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessLink")) == MessageBoxResult.OK)
                {
                    _linkedProcess = null;
                    Position.LinkedProcess = null;
                    TextBoxProcess.Text = string.Empty;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only accepts new working days when the dialog saved and either there were no days
        /// before or they actually changed. After a yes,
        /// the days are copied to every position of the owning ProcessHandler, which requires Owner
        /// to be one.
        /// </summary>
        private void ButtonChooseWorkingDays_Click(object sender, RoutedEventArgs e)
        {
            // The working-day dialog receives the current list and opens with this window as
            // owner.
            try
            {
                WorkingDayHandler worktimeHandler = new WorkingDayHandler(_dataCollection, null, null, _workingDays, true);
                worktimeHandler.Owner = this;
                worktimeHandler.ShowDialog();
                if (worktimeHandler.Saved && (_workingDays == null || _workingDays.Count == 0 || 
                    WorkingDayController.WorkingDaysHaveChanged(_workingDays, worktimeHandler.WorkingDays)))
                {
                    if (PopupControls.ShowSaveChangesPopup(this,
                        _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCaptureWorkingDaysForPositions"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleCaptureWorkingDaysForPositions"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo")))
                    {
                        // Each position of the owning ProcessHandler, this one included, receives
                        // worktimeHandler.WorkingDays. Its DayFactor is computed from the default
                        // rental scales, not from a position-specific scale.
                        foreach (Position position in ((ProcessHandler)Owner).Positions)
                        {
                            position.WorkingDays = worktimeHandler.WorkingDays;
                            position.DayFactor = RentalScale.CalculateFactor(RentalScale.GetDefaultRentingScales(_dataCollection), worktimeHandler.WorkingDays);
                        }

                        // Both answers replace this dialog's days and refresh the grid; the answer
                        // only decides whether the other positions change too.
                        _workingDays = worktimeHandler.WorkingDays;
                        RefreshDataGridWorkingDays();
                    }
                    else
                    {
                        _workingDays = worktimeHandler.WorkingDays;
                        RefreshDataGridWorkingDays();
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Only a PositionDayFactorType selection is passed on; a null or other selection is
        /// ignored.
        /// </summary>
        private void ComboBoxDayFactorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if(ComboBoxDayFactorType.SelectedItem is PositionDayFactorType comboBoxValue)
                {
                    SetDayFactorType(comboBoxValue);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// OverrideDayFactor makes the factor box editable, and every other type locks it. Default
        /// recomputes the box from the position's rental scale and the current days.
        /// IgnoreDayFactor shows the charged-day count. OverrideDayFactor keeps the existing text
        /// for the user to change. Prices are then recalculated with the new type.
        /// </summary>
        private void SetDayFactorType(PositionDayFactorType ignoreDayFactor)
        {
            _dayFactorType = ignoreDayFactor;

            if (_dayFactorType == PositionDayFactorType.OverrideDayFactor)
            {
                TextBoxFactor.IsReadOnly = false;
            }
            else
            {
                TextBoxFactor.IsReadOnly = true;
            }

            // The Position null check covers the rental-scale lookup; the override type falls
            // through both branches and keeps its text.
            if (_dayFactorType == PositionDayFactorType.Default && Position != null)
            {
                TextBoxFactor.Text = RentalScale.CalculateFactor(
                    RentalScale.GetRentingScaleForPosition(_dataCollection, Position), 
                    _workingDays).ToString("N5");
            }
            else if (_dayFactorType == PositionDayFactorType.IgnoreDayFactor)
            {
                TextBoxFactor.Text = WorkingDay.GetAmountChargedDays(_workingDays).ToString("N5");
            }
            

            CalculatePrice();
        }

        /// <summary>
        /// The typed text becomes _dayFactorOverrideValue and prices are recalculated. During
        /// construction the handler does nothing, and conversion errors are only logged.
        /// </summary>
        private void TextBoxDayFactor_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _dayFactorOverrideValue = TextBoxFactor.Text.ToDecimal();
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Rebinds the grid after the working days changed. ItemsSource is set to null first so the
        /// grid drops the old binding. The list is sorted by date and then copied into a new list,
        /// which becomes both the field and the grid source. Counts, the day factor and its text
        /// are updated before prices are recalculated.
        /// </summary>
        private void RefreshDataGridWorkingDays()
        {
            DataGridWorkingDays.ItemsSource = null;

            // The sort runs on the previous list object, so a list shared with a position is
            // reordered as well.
            _workingDays.Sort(delegate (WorkingDay a, WorkingDay b) {
                return a.Date.CompareTo(b.Date);
            });
            
            List<WorkingDay> workingDayCollection = new List<WorkingDay>();
            workingDayCollection.AddRange(_workingDays);
            _workingDays = workingDayCollection;

            DataGridWorkingDays.ItemsSource = _workingDays;
            TextBoxAmountDays.Content = _workingDays.Count.ToString();
            TextBoxChargedDays.Content = WorkingDay.GetAmountChargedDays(_workingDays).ToString();
            TextBoxRollDays.Content = WorkingDay.GetAmountRollDays(_workingDays).ToString();

            // The rental-scale factor is passed through Position.OverwriteDayFactor, together with
            // the day factor type, the override value and the position type, to get the factor
            // shown.
            _dayFactor = RentalScale.CalculateFactor(RentalScale.GetRentingScaleForPosition(_dataCollection, _position), _workingDays);
            _dayFactor = Position.OverwriteDayFactor(_dayFactor, 
                _workingDays, _dayFactorType, _dayFactorOverrideValue, Position?.PositionType);
            TextBoxFactor.Text = _dayFactor.ToString("N5");
            CalculatePrice();
        }

        /// <summary>
        /// Reads price, discount and amount, runs Position.CalculatePrice, and writes the subtotal,
        /// discounted subtotal, tax and both totals back. When the exchange price drives, the
        /// single price is first derived from it. The exchange price box is written only when it
        /// did not drive, so what the user types there is kept.
        /// </summary>
        private void CalculatePrice()
        {
            PositionType positionType = null;
            if (_position != null)
            {
                positionType = _position.PositionType;
            }
            _dynamicAmount = decimal.One;
            decimal price = 0;
            // Example: an exchange price of 10 with factor 1.2 gives a single price of 12.00.
            // Writing that text raises SinglePrice_TextChanged, which does nothing because the
            // flag is not null. The text is formatted with two decimals and parsed again below, so
            // the single price used is rounded to two places.
            if (_exchangePriceChanged != null && _exchangePriceChanged.Value)
            {
                decimal exchangePrice = 0;
                decimal.TryParse(TextBoxExchangePrice.Text, out exchangePrice);
                _singlePrice = exchangePrice * _currencyExchangefactor;
                TextBoxSinglePrice.Text = _singlePrice.ToString("N2");
            }

            // The factor is inverted only for the calculation call and restored right after it, so
            // factor 2 is passed as 0.5. A factor of zero or below is passed unchanged.
            decimal exchangeFactorForCalculation = _currencyExchangefactor;
            if (_currencyExchangefactor > 0)
            {
                _currencyExchangefactor = decimal.One / _currencyExchangefactor;
            }
            // Text that cannot be parsed yields 0, because decimal.TryParse sets its out value to
            // zero on failure. Parsing uses the current culture.
            _singlePrice = 0;
            decimal.TryParse(TextBoxSinglePrice.Text, out _singlePrice);
            _discount = 0;
            decimal.TryParse(TextBoxDiscount.Text, out _discount);
            // The default rental scale is passed here, while RefreshDataGridWorkingDays and
            // AugmentDefinitionForm use the position-specific scale for the displayed factor.
            RentalScale rentalScale = RentalScale.GetDefaultRentingScales(_dataCollection);

            Position.CalculatePrice(
                _singlePrice, 0, BillingType.Normal, _currencyExchangefactor,
                _chargedAmount, _dynamicAmount,
                _discount, 0, rentalScale, _workingDays, _dayFactorType, _dayFactorOverrideValue,
                _isCharged,
                _isOptional,
                ComboBoxTax.SelectedItem as Tax,
                (PricePresentation)ComboBoxNetGross.SelectedItem,
                out _exchangePrice, out price, out _dayFactor, out _subtotal, out _subtotalDiscounted, out _taxValue,
                positionType);
            _currencyExchangefactor = exchangeFactorForCalculation;

            if (_exchangePriceChanged == null || !_exchangePriceChanged.Value)
            {
                TextBoxExchangePrice.Text = _exchangePrice.ToString("N2");
            }
            TextBoxSubtotalPrice.Text = _subtotal.ToString("N2");
            TextBoxSubtotalDiscountedPrice.Text = _subtotalDiscounted.ToString("N2");
            TextBoxTaxValuePrice.Text = _taxValue.ToString("N2");

            // Net and gross totals are derived from the discounted subtotal and the tax value,
            // using the selected presentation and the charged and optional flags.
            TextBoxTotalPriceNet.Text = Position.CalculateTotalValueNet(_subtotalDiscounted, _taxValue,
                (PricePresentation)ComboBoxNetGross.SelectedItem, _isCharged, _isOptional).ToString("N2");
            TextBoxTotalPrice.Text = Position.CalculateTotalValueGross(_subtotalDiscounted, _taxValue,
                (PricePresentation)ComboBoxNetGross.SelectedItem, _isCharged, _isOptional).ToString("N2");
        }

        /// <summary>
        /// The amount control's float value is converted to decimal and becomes the charged amount
        /// for the next calculation.
        /// </summary>
        private void Amount_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    _chargedAmount = (decimal) NumericUpDownAmount.FloatValue;
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Unlike the other price handlers, this one does not check _isInitialized. It only
        /// requires that no recalculation is running, and then lets the exchange price drive.
        /// </summary>
        private void ValidateTextBoxExchangePriceDecimal_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_exchangePriceChanged == null)
                {
                    _exchangePriceChanged = true;
                    CalculatePrice();
                    _exchangePriceChanged = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Also handles the discount box. Setting the flag to false makes CalculatePrice take the
        /// single price as the source and rewrite the exchange price box.
        /// </summary>
        private void SinglePrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && _exchangePriceChanged == null)
                {
                    _exchangePriceChanged = false;
                    CalculatePrice();
                    _exchangePriceChanged = null;

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After initialization, losing focus copies the last computed single price: into the
        /// source price for orders, and into the effective price for incoming invoices. Save stores
        /// both. Other variations change neither.
        /// </summary>
        private void SinglePrice_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    if (_processVariation == ProcessVariation.Order)
                    {
                        _sourceSinglePrice = _singlePrice;
                    }
                    else if (_processVariation == ProcessVariation.IncomingInvoice)
                    {
                        _effectiveSinglePrice = _singlePrice;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Typing in the exchange price box makes it the driver: CalculatePrice derives the single
        /// price from it and leaves the exchange text as typed.
        /// </summary>
        private void ExchangePrice_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized && _exchangePriceChanged == null)
                {
                    _exchangePriceChanged = true;
                    CalculatePrice();
                    _exchangePriceChanged = null;

                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Recalculates with the current inputs; _dynamicAmount is reset to 1 inside
        /// CalculatePrice.
        /// </summary>
        private void DynamicAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    CalculatePrice();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Closing goes through Window_Closing, which may still ask whether to save.
        /// </summary>
        private void CancelButton_Click_1(object sender, RoutedEventArgs e)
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
        /// Apply saves but keeps the dialog open. Saved becomes true only when Save succeeded.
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
        /// Collects every failing rule into one message instead of stopping at the first, and
        /// returns false if any rule failed. A name and a tax are always required.
        /// </summary>
        private bool ValidateForm(ref string errorMessage)
        {
            bool isValid = true;
            StringBuilder errorMessageBuilder = new StringBuilder();

            if (string.IsNullOrEmpty(NameTextBox.Text))
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidName"));
            }

            // With EnableSupplyPositionFurtherDataRequired, incoterms, their location and a target
            // warehouse are required, and orders also need a delivery date.
            if (_dataCollection.IxriNoSettings.EnableSupplyPositionFurtherDataRequired)
            {
                

                if (ComboBoxIncoTerms.SelectedItem == null)
                {
                    isValid = false;
                    errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIncoTerms"));
                }

                if (string.IsNullOrEmpty(TextBoxIncoTermsLocation.Text))
                {
                    isValid = false;
                    errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidIncoTermsLocation"));
                }

                if (ComboBoxTargetWarehouse.SelectedItem == null)
                {
                    isValid = false;
                    errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTargetWarehouse"));
                }

                if (!DatePickerDeliveryDate.SelectedDate.HasValue && _process.ProcessVariation == ProcessVariation.Order)
                {
                    isValid = false;
                    errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidDeliveryDate"));
                }

            }
            // Unless RentalWithoutWorkingDays is set, rental, installation, manufacturing and
            // charter processes need working days. A null list always fails; an empty list fails
            // only when the position can have working days.
            if(!_dataCollection.IxriNoSettings.RentalWithoutWorkingDays)
            {
                if (_processType != null && (_processType == ProcessType.RentalProcess || _processType == ProcessType.InstallationProcess || _processType == ProcessType.ManufacturingProcess || _processType == ProcessType.CharterProcess))
                {
                    if (_workingDays == null || (_workingDays.Count == 0 && _position.CanHaveWorkingDays))
                    {
                        isValid = false;
                        errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidWorkingDays"));
                    }
                }
            }
            if (ComboBoxTax.SelectedItem as Tax == null)
            {
                isValid = false;
                errorMessageBuilder.AppendLine(_dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageInvalidTax"));
            }

            // The internal note is checked against the configured required-field rule for the
            // Position field InternalNote.
            RequiredFieldValidationController.ValidateRequiredField(TextBoxInternalNote.Text, OwnerType.Position, "InternalNote", ref errorMessageBuilder, ref isValid);

            errorMessage = errorMessageBuilder.ToString();
            return isValid;
        }

        /// <summary>
        /// The window closes only after a successful Save. A validation failure keeps it open, with
        /// the error popup shown by Save.
        /// </summary>
        private void SaveButton_Click_1(object sender, RoutedEventArgs e)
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
        /// Writes the form into _position once ValidateForm passes; otherwise it shows the
        /// collected errors and returns false. Beyond this position, it may update other positions
        /// of the process, the linked process's target warehouses, a connected position and the
        /// supplier article, each under its own condition or question.
        /// </summary>
        private bool Save()
        {
            bool saved = false;
            string errorMessage = string.Empty;
            if (ValidateForm(ref errorMessage))
            {
                _position.ArticleNumber = ArticleNumberTextBox.Text;
                _position.Name = NameTextBox.Text;
                // The formatted name wraps the RTF-escaped plain name in the RTF block markers,
                // and the translated formatted name gets the same text.
                _position.FormattedName = string.Format(@"{0} {1}{2}", RtfController.RtfBlockStart,
                    IxriNo.DataWarehouse.Controller.Export.ExportFileController.GetRtfUnicodeEscapedString(NameTextBox.Text, true),
                    RtfController.RtfBlockEnd);
                _position.FormattedNameTranslated = _position.FormattedName;
                _position.IsCharged = _isCharged;
                // Set from _isOptional here and overwritten by the checkbox value further down, so
                // the checkbox decides what is stored.
                _position.OptionalPosition = _isOptional;
                _position.IsDisposed = _isDisposed;

                _position.ArticleSummary = _anonymousSummaryArticle;
                _position.ChargedAmount = _chargedAmount;
                _position.SubGroupHashcode = _positionSubGroup?.Hashcode;
                _position.PositionSubGroup = _positionSubGroup;

                _position.WorkingDays = _workingDays;
                _position.DayFactor = _dayFactor;
                _position.DayFactorType = _dayFactorType;
                _position.DayFactorOverrideValue = _dayFactorOverrideValue;

                _position.PricePresentation = (PricePresentation)ComboBoxNetGross.SelectedItem;

                _position.DynamicAmount = _dynamicAmount;

                _position.Currency = _currency;
                // Holds the original factor here, because CalculatePrice restores it after its
                // call.
                _position.CurrencyExchangeFactor = _currencyExchangefactor;
                _position.SinglePrice = _singlePrice;
                _position.SourceSinglePrice = _sourceSinglePrice;
                _position.EffectiveSinglePrice = _effectiveSinglePrice;
                // The discount is parsed again from its box rather than taken from _discount.
                _position.Discount = TextBoxDiscount.Text.ToDecimal();

                // Unit, secondary unit and its exchange factor are copied only when an article
                // summary is set.
                if(_position.ArticleSummary != null)
                {
                    _position.Unit = _position.ArticleSummary.Unit;
                    _position.SecondaryUnit = _position.ArticleSummary.SecondaryUnit;
                    _position.SecondaryUnitExchangeFactor = _position.ArticleSummary.SecondaryUnitExchangeFactor;
                }

                _position.CostCenter = ComboBoxCostCenter.SelectedItem as CostCenter;
                _position.CounterCostCenter = ComboBoxCounterCostCenter.SelectedItem as CostCenter;
                _position.SetAccount(ComboBoxAccount.SelectedItem as Account);
                _position.SetTax(ComboBoxTax.SelectedItem as Tax);

                _position.LinkedProcess = _linkedProcess;

                _position.ProjectNumber = TextBoxProjectNumber.Text;

                _position.InvoiceDate = DatePickerInvoiceDate.SelectedDate;
                _position.InvoiceNumber = TextBoxInvoiceNumber.Text;
                _position.InvoicePosition = TextBoxInvoicePositionNumber.Text;

                _position.IgnoreForDispo = CheckBoxIgnoreForDispo.IsChecked.Value;
                _position.OptionalPosition = CheckBoxOptionalPosition.IsChecked.Value;
                _position.OnSitePurchasing = CheckBoxOnSitePurchasing.IsChecked.Value;

                // Offer data is spread only if the process has another position, at least one of
                // these fields differs from the stored position, and the user answers Yes.
                // Selections from combo boxes are compared by reference.
                if (FileSystemOfferPathUserControl.FilePath != _position.FileSystemOfferPath
                    || _position.IncoTerms != ComboBoxIncoTerms.SelectedItem
                    || _position.IncoTermsLocation != TextBoxIncoTermsLocation.Text
                    || _position.TargetWarehouse != ComboBoxTargetWarehouse.SelectedItem
                    || _position.DeliveryDate != DatePickerDeliveryDate.SelectedDate
                    || _position.ExpectedDeliveryDays != NumericUpDownExpectedDeliveryDays.Value
                    || _position.ValidUntil != DatePickerValidUntil.SelectedDate
                    || _position.AdditionalHandlingDays != NumericUpDownAdditionalHandlingDays.Value)
                {
                    if (_process.Positions.Any(p => p != _position) && PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("TransferOfferDataQuestion"),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("TransferOfferDataHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                    {
                        // The loop covers every process position, including this one. For each,
                        // the delivery date follows the same rules as this position's date further
                        // down.
                        _process.Positions.ForEach(p =>
                        {
                            p.IncoTerms = (IncoTerms)ComboBoxIncoTerms.SelectedItem;
                            p.IncoTermsLocation = TextBoxIncoTermsLocation.Text;
                            p.TargetWarehouse = (Warehouse)ComboBoxTargetWarehouse.SelectedItem;
                            p.AdditionalHandlingDays = NumericUpDownAdditionalHandlingDays.Value;
                            p.FileSystemOfferPath = FileSystemOfferPathUserControl.FilePath;

                            p.ValidUntil = DatePickerValidUntil.SelectedDate;
                            p.ExpectedDeliveryDays = NumericUpDownExpectedDeliveryDays.Value;

                            if (!p.DeliveryDate.HasValue)
                            {
                                p.DeliveryDate = DatePickerDeliveryDate.SelectedDate;
                                DeliveryDateUnlockUpdateAccepted = true;
                            }
                            else
                            {
                                if (_canEditDeliveryDate)
                                {
                                    p.DeliveryDate = DatePickerDeliveryDate.SelectedDate;
                                    DeliveryDateUnlockUpdateAccepted = true;
                                }
                                else
                                {
                                    if (_deliveryDateUnlockUpdate && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser, _process, UserRightContainer.Process, "EDIT"))
                                    {
                                        p.DeliveryDateUpdated = DatePickerDeliveryDate.SelectedDate;
                                        p.DeliveryDateUpdatedBy = _dataCollection.CurrentUser.Hashcode;
                                    }
                                }
                            }
                            
                        
                        });
                    }
                }
                // The current position always gets the form's offer data, whether or not it was
                // spread to the others.
                _position.ValidUntil = DatePickerValidUntil.SelectedDate;
                _position.ExpectedDeliveryDays = NumericUpDownExpectedDeliveryDays.Value;
                _position.IncoTerms = (IncoTerms)ComboBoxIncoTerms.SelectedItem;
                _position.IncoTermsLocation = TextBoxIncoTermsLocation.Text;
                _position.TargetWarehouse = (Warehouse)ComboBoxTargetWarehouse.SelectedItem;
                _position.AdditionalHandlingDays = NumericUpDownAdditionalHandlingDays.Value;
                _position.FileSystemOfferPath = FileSystemOfferPathUserControl.FilePath;
                _position.InternalNote = TextBoxInternalNote.Text;

                // Documents added in the tab, including those from HandleNewFile, are merged into
                // the position here.
                SaveDirectoryDocuments(_position);

                // SelectedIndex is -1 when nothing is selected, which leaves the stored storage
                // place untouched. Index 0 is the placeholder with a null Hashcode.
                if (ComboBoxWarehouseStoragePlace.SelectedIndex >= 0)
                {
                    _position.TargetWarehouseStoragePlaceHashcode = ((WarehouseStoragePlace)ComboBoxWarehouseStoragePlace.SelectedItem).Hashcode;
                }

                // If the chosen target warehouse is not yet registered for the linked process, a
                // new link record is created. It is added to the linked process and to the data
                // collection and handed to StoringProcessor. The Any check against the collection
                // stops repeated saves from adding the same pair again.
                if (_position.TargetWarehouse != null && _linkedProcess != null && !_dataCollection.ProcessSupplierTargetWarehouses.Any(p => p.ProcessHashcode == _linkedProcess.Hashcode && p.WarehouseHashcode == _position.TargetWarehouse.Hashcode))
                {
                    ProcessSupplierTargetWarehouse processSupplierTargetWarehouse = new ProcessSupplierTargetWarehouse
                    {
                        IsStored = false,
                        IsLoaded = true,
                        ProcessHashcode = _linkedProcess.Hashcode,
                        WarehouseHashcode = _position.TargetWarehouse.Hashcode
                    };
                    _linkedProcess.ProcessSupplierTargetWarehouses.Add(processSupplierTargetWarehouse);
                    _dataCollection.ProcessSupplierTargetWarehouses.Add(processSupplierTargetWarehouse);
                    StoringProcessor.HandleStorable(processSupplierTargetWarehouse);
                }

                // The creator is set only while the position is not stored; the last modifier is
                // set on every save.
                if (!_position.IsStored)
                {
                    _position.CreatedByHashcode = _dataCollection.CurrentUser.Hashcode;
                }
                _position.LastModifiedByHashcode = _dataCollection.CurrentUser.Hashcode;
                // An empty delivery date takes the picker value. With UNLOCKDELIVERYDATE, the
                // picker overwrites an existing date. Otherwise, if the date was changed after
                // setup and the user has PROCESS/EDIT on this process, the value is stored as
                // DeliveryDateUpdated with the user as author, and the existing date stays.
                // DeliveryDateHasUpdatedDate later offers such pending dates to a user with the
                // unlock right.
                if (_position.DeliveryDate == null)
                {
                    _position.DeliveryDate = DatePickerDeliveryDate.SelectedDate;
                    DeliveryDateUnlockUpdateAccepted = true;
                }
                else
                {
                    if (_canEditDeliveryDate)
                    {
                        _position.DeliveryDate = DatePickerDeliveryDate.SelectedDate;
                        DeliveryDateUnlockUpdateAccepted = true;
                    }
                    else
                    {
                        if (_deliveryDateUnlockUpdate && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser, _process, UserRightContainer.Process, "EDIT"))
                        {
                            _position.DeliveryDateUpdated = DatePickerDeliveryDate.SelectedDate;
                            _position.DeliveryDateUpdatedBy = _dataCollection.CurrentUser.Hashcode;
                        }
                    }
                }
                // Takes the first non-deleted connected position that belongs to the linked
                // process. It is offered the new single price as its normalized purchasing price
                // when the two differ and the user agrees.
                var connectedPosition = PositionController.GetConnectedPositions(_process, _position)
                    .Where(p => p.ProcessHashcode != null && p.ProcessHashcode == _position.LinkedProcessHashcode && !p.IsDeleted)
                    .FirstOrDefault();
                if (connectedPosition != null && connectedPosition.PurchasingPriceNormalized != _position.SinglePrice &&
                    PopupControls.YesNoDialogue(this, _dataCollection.Configuration, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionTransferPurchasePriceToConnectedPosition"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionTransferPurchasePriceToConnectedPositionHeadline"), MessageBoxResult.None) == MessageBoxResult.Yes)
                {
                    connectedPosition.PurchasingPriceNormalized = _position.SinglePrice;
                    connectedPosition.HasChanged = true;
                    StoringProcessor.HandleStorable(connectedPosition);
                }

                // With UseSupplierArticlePositionAutoUpdate, the change is accepted without
                // asking. Otherwise, a price below the article's normalized list price asks a
                // yes/no question, and any other difference asks through the save-changes popup.
                if(_position.Supply != null && _position.Supply.PurchasingListPrice != _singlePrice)
                {
                    bool acceptChange = _dataCollection.IxriNoSettings.UseSupplierArticlePositionAutoUpdate;

                    if (!acceptChange && _singlePrice < _position.Supply.PurchasingListPriceNormalized)
                    {
                        if(PopupControls.YesNoDialogue(this, _dataCollection.Configuration, 
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSupplyPriceLower"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageSupplyPriceLowerHeadline")) == MessageBoxResult.Yes)
                        {
                            acceptChange = true;
                        }
                    }
                    else if(!acceptChange && PopupControls.ShowSaveChangesPopup(this, _dataCollection, _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionAcceptSupplierArticlePriceChange"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("TitleAcceptMasterData"),
                            _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonOK"),
                    _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonNo")))
                    {
                        acceptChange = true;
                    }

                    if (acceptChange)
                    {
                        // The stored list price is the single price times the article's exchange
                        // factor. Example: single price 50 and factor 1.1 give 55.
                        _position.Supply.PurchasingListPrice = _singlePrice * _position.Supply.CurrencyExchangeFactor;
                        _position.Supply.HasChanged = true;
                        StoringProcessor.HandleStorable(_position.Supply);

                    }


                    
                }


                saved = true;
            }
            else
            {
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
            }

            return saved;
        } 

        /// <summary>
        /// After loading, stops the splash screen, activates the window and offers any pending
        /// updated delivery date.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                SplashScreenFactory.StopSplashScreen(true);
                this.Activate();
                DeliveryDateHasUpdatedDate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        /// <summary>
        /// Gives focus back to the owner window when this dialog closes.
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
        /// Asks only when saving is possible, the user enabled the closing question and nothing was
        /// saved yet. Yes saves and cancels the close if Save fails. Cancel keeps the window open.
        /// No closes without saving.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                if (SaveButton.IsEnabled && DataCollection.CurrentInstance.CurrentUser.ShowSaveQuestionOnClosing)
                {
                    if (!Saved)
                    {
                        if (_position != null)
                        {
                            MessageBoxResult result = PopupControls.YesNoCancelDialogue(this, _dataCollection.Configuration,
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCloseAndSave"),
                                _dataCollection.Configuration.TranslationCollection.GetTranslation("HeadlineCloseAndSave"));
                            if (result == MessageBoxResult.Yes)
                            {
                                if (Save())
                                {
                                    Saved = true;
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
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Hides the minimize button once the native window exists.
        /// </summary>
        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                this.HideMinimizeButton();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        internal void EnableOrderMode()
        {
        }

        /// <summary>
        /// Checking the optional position also checks ignore-for-dispo; unchecking it leaves that
        /// box as it is.
        /// </summary>
        private void CheckBoxOptionalPosition_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBoxIgnoreForDispo.IsChecked = true;
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// A drop is refused with an error unless the documents tab has a selected path, or the
        /// process has both a SharePoint controller and a directory path. Dropped file paths are
        /// passed on, using only the first file. Otherwise, data in the FileGroupDescriptorW and
        /// FileContents formats is written to a temp file, again only the first entry, and passed
        /// on by its path.
        /// </summary>
        private void FileSystemOfferPathUserControl_Drop(object sender, DragEventArgs e)
        {
            try
            {
                if(string.IsNullOrEmpty(DirectoryDocumentsUserControl.SelectedPath) && (_process.SharepointController == null || string.IsNullOrEmpty(_process.DirectoryDocumentPath)))
                {
                    var errorMessage = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDirectoryDocumentsPath");
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                    return;
                }

                if(e.Data.GetDataPresent(DataFormats.FileDrop, true))
                {
                    string[] files = (string[])e.Data.GetData(DataFormats.FileDrop, false);
                    HandleNewFile(files[0]);
                }
                else if (e.Data.GetDataPresent("FileGroupDescriptorW"))
                {
                    OutlookDataObject outlookData = new OutlookDataObject(e.Data);
                    string[] filenames = (string[])outlookData.GetData("FileGroupDescriptorW");
                    System.IO.MemoryStream[] filestreams = (System.IO.MemoryStream[])outlookData.GetData("FileContents");
                    string fileWithPath = TempFileController.GetTempFileName(filenames[0]);

                    using (System.IO.FileStream fileStream = new System.IO.FileStream(fileWithPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
                    {
                        filestreams[0].CopyTo(fileStream);
                    }
                    HandleNewFile(fileWithPath);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Applies the same path precondition as the drop handler, then passes a file chosen in the
        /// open dialog to HandleNewFile.
        /// </summary>
        private void ButtonSelectDocument_Click(object sender, RoutedEventArgs e)
        {
            try
            {

                if (string.IsNullOrEmpty(DirectoryDocumentsUserControl.SelectedPath) && (_process.SharepointController == null || string.IsNullOrEmpty(_process.DirectoryDocumentPath)))
                {
                    var errorMessage = _dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorMessageDirectoryDocumentsPath");
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, errorMessage);
                    return;
                }

                System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string sourceFilePathWithName = openFileDialog.FileName;
                    HandleNewFile(sourceFilePathWithName);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Builds the target location and opens the document dialog in add mode. Without a
        /// SharePoint controller, the file goes into the position's directory path, or the tab's
        /// selected path when the position has none. With one, the target folder is built from the
        /// site, the supplier path, the process's supplier folder name and the supplier offer
        /// folder. That folder becomes the position's directory path and the tab's selection before
        /// the file name is appended.
        /// </summary>
        private void HandleNewFile(string sourceFilePathWithName)
        {
            if(sourceFilePathWithName != null)
            {
                string destinationFilePathWithName = "";

                Document document = new Document();

                System.IO.FileInfo fileInfo = new System.IO.FileInfo(sourceFilePathWithName);

                if (_process.SharepointController == null)
                {
                    document.DocumentType = DocumentType.DirectoryDocument;

                    string path  = "";
                    if (string.IsNullOrEmpty(_position.DirectoryDocumentPath))
                    {
                         path = DirectoryDocumentsUserControl.SelectedPath;
                    }
                    else
                    {
                        path = _position.DirectoryDocumentPath;
                    }
                    destinationFilePathWithName = System.IO.Path.Combine(path, fileInfo.Name);
                }
                else
                {
                    document.DocumentType = DocumentType.SharepointDocument;
                    destinationFilePathWithName = SharepointController.CombinePaths(_process.SharepointSite, _process.SharepointSupplierPath);
                    destinationFilePathWithName = SharepointController.CombinePaths(destinationFilePathWithName, SharepointController.GetNiceSupplierFolderName(_process));
                    destinationFilePathWithName = SharepointController.CombinePaths(destinationFilePathWithName, _process.SharepointSupplierOfferFolder);

                    _position.DirectoryDocumentPath = destinationFilePathWithName;
                    DirectoryDocumentsUserControl.SelectedPath = destinationFilePathWithName;
                    DirectoryDocumentsUserControl.RefreshPathContent(null, _position.DirectoryDocumentPath);
                    
                    destinationFilePathWithName = SharepointController.CombinePaths(destinationFilePathWithName, fileInfo.Name);
                }

                document.FilePath = destinationFilePathWithName;
                document.Filename = fileInfo.Name;
                document.IsLoaded = true;
                document.HasChanged = false;
                document.IsStored = false;

                // The dialog receives the prepared document, the process's SharePoint controller
                // and the original source path.
                DirectoryDocumentHandler directoryDocumentHandler = new DirectoryDocumentHandler(_dataCollection, document, _process.SharepointController, EditMode.Add, sourceFilePathWithName);

                directoryDocumentHandler.Owner = this;
                directoryDocumentHandler.ShowDialog();
                // Only a saved dialog sets the offer path and adds the document to the tab as a
                // temporary document. Save later merges it into the position through
                // SaveDirectoryDocuments.
                if (directoryDocumentHandler.Saved)
                {
                    this.FileSystemOfferPathUserControl.FilePath = directoryDocumentHandler.Document.FilePath;

                    DirectoryDocumentsUserControl.AddTemporaryDocument(document);
                    DirectoryDocumentsUserControl.RefreshPathContent(null, null);
                }
            }
        }

        /// <summary>
        /// Runs on load. A pending DeliveryDateUpdated is shown in its label. A user with the
        /// unlock right is asked, with both dates formatted as dd.MM.yyyy, whether to accept it:
        /// Yes moves it into DeliveryDate and marks the position changed, No drops it, and any
        /// other answer keeps it pending. For that user the picker then shows DeliveryDate and the
        /// label is cleared.
        /// </summary>
        private void DeliveryDateHasUpdatedDate()
        {
            if (_position.DeliveryDateUpdated != null)
            {
                LabelDeliveryDateUpdated.Content = _position.DeliveryDateUpdated.Value.Date;
                if (_canEditDeliveryDate)
                {
                    MessageBoxResult result = PopupControls.YesNoDialogue(Owner, _dataCollection.Configuration, string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("TextDeliveryDateUpdatedSet"),
                        _position.DeliveryDate.Value.Date.ToString("dd.MM.yyyy"), _position.DeliveryDateUpdated.Value.Date.ToString("dd.MM.yyyy")),
                        _dataCollection.Configuration.TranslationCollection.GetTranslation("GridDeliveryDateIsLocked"));
                    if (result == MessageBoxResult.Yes)
                    {
                        _position.DeliveryDate = _position.DeliveryDateUpdated;
                        _position.DeliveryDateUpdated = null;
                        _position.HasChanged = true;
                        DeliveryDateUnlockUpdateAccepted = true;
                    }
                    else if (result == MessageBoxResult.No)
                    {
                        _position.DeliveryDateUpdated = null;
                    }
                    DatePickerDeliveryDate.SelectedDate = _position.DeliveryDate;
                    LabelDeliveryDateUpdated.Content = null;
                }
            }
            else
            {
                LabelDeliveryDateUpdated.Content = null;
            }
        }

        /// <summary>
        /// Sets the flag only after construction, so loading the stored date does not count as a
        /// change.
        /// </summary>
        private void DatePickerDeliveryDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_isInitialized)
            {
                _deliveryDateUnlockUpdate = true;
            }
        }

        /// <summary>
        /// The account list is refilled, and the new account selected, only when the new account
        /// has a tax, matching the tax filter of the list. The resources tab grid is refreshed
        /// after any saved account.
        /// </summary>
        private void CommandCreateAccount_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                AccountHandler accountHandler = new AccountHandler(_dataCollection, true);
                accountHandler.Owner = this;
                accountHandler.ShowDialog();
                if (accountHandler.Saved)
                {
                    if (accountHandler.CurrentAccount.Tax != null)
                    {
                        AddItemsForComboBox(ComboBoxAccount, _dataCollection.Accounts.Where(a => a.Tax != null).OrderBy(a => a.Number).ThenBy(a => a.ToString()).ToList(), true);
                        if(ComboBoxAccount.Items.Contains(accountHandler.CurrentAccount))
                        {
                            ComboBoxAccount.SelectedItem = accountHandler.CurrentAccount;
                        }
                    }

                    ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content).RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The tax list is refilled unsorted and without an empty entry, through the two-argument
        /// overload. The new tax is selected if the list contains it.
        /// </summary>
        private void CommandCreateTax_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                TaxHandler taxHandler = new TaxHandler(_dataCollection);
                taxHandler.Owner = this;
                taxHandler.ShowDialog();
                if (taxHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.ToList());
                    if (ComboBoxTax.Items.Contains(taxHandler.Tax))
                    {
                        ComboBoxTax.SelectedItem = taxHandler.Tax;
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Clears and refills the items; with insertEmptyItem an empty string comes first.
        /// Items.Clear drops the selection, so callers select again afterwards.
        /// </summary>
        private void AddItemsForComboBox(ComboBox comboBox, IList items, bool insertEmptyItem = false)
        {
            comboBox.Items.Clear();
            if (insertEmptyItem)
            {
                comboBox.Items.Add("");
            }
            for (int i = 0; i < items.Count; i++)
            {
                comboBox.Items.Add(items[i]);
            }
        }

        /// <summary>
        /// A chosen account dictates the tax and locks the tax selection. Choosing the empty entry,
        /// a string and not an Account, unlocks the tax unless the form is read-only. It also falls
        /// back to the default tax when no tax is selected.
        /// </summary>
        private void ComboBoxAccount_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_isInitialized)
                {
                    Account account = ComboBoxAccount.SelectedItem as Account;

                    if (account != null)
                    {
                        ComboBoxTax.SelectedItem = account.Tax;
                        ComboBoxTax.IsEnabled = false;
                        ImageNewTax.IsEnabled = false;
                    }
                    else
                    {
                        if(ComboBoxTax.SelectedItem == null)
                        {
                            ComboBoxTax.SelectedItem = _defaultTax;
                        }
                        ComboBoxTax.IsEnabled = !IsReadOnly;
                        ImageNewTax.IsEnabled = !IsReadOnly;
                    }
                    
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// For EXW and FOB, the target warehouse label reads as a collection warehouse. All other
        /// terms, and no selection, use the target warehouse label.
        /// </summary>
        private void ComboBoxIncoTerms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var ct = ControlTranslator.Instance(this._dataCollection);
                if (ComboBoxIncoTerms.SelectedItem == IncoTerms.EXW || ComboBoxIncoTerms.SelectedItem == IncoTerms.FOB)
                {
                    ct.TranslateLabel(this.LabelTargetWarehouse, "FormCollectWarehouse");
                }
                else
                {
                    ct.TranslateLabel(this.LabelTargetWarehouse, "FormTargetWarehouse");
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// After a new cost center is created, both combo boxes are refilled. This one selects the
        /// new center, and the counter box gets back its previous selection, which the refill
        /// cleared.
        /// </summary>
        private void CommandNewCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                CostCenterHandler costCenterHandler = new CostCenterHandler(_dataCollection);
                costCenterHandler.Owner = this;
                costCenterHandler.ShowDialog();
                if (costCenterHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCostCenter.SelectedItem = costCenterHandler.CurrentStorable;

                    object selectedItem = ComboBoxCounterCostCenter.SelectedItem;
                    AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCounterCostCenter.SelectedItem = selectedItem;

                    ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content).RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Mirrors the cost center handler: the counter box selects the new center, and the cost
        /// center box keeps its previous selection across the refill.
        /// </summary>
        private void CommandNewCounterCostCenter_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                CostCenterHandler costCenterHandler = new CostCenterHandler(_dataCollection);
                costCenterHandler.Owner = this;
                costCenterHandler.ShowDialog();
                if (costCenterHandler.Saved)
                {
                    AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCounterCostCenter.SelectedItem = costCenterHandler.CurrentStorable;

                    object selectedItem = ComboBoxCostCenter.SelectedItem;
                    AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.OrderBy(c => c.Number).ToList(), true);
                    ComboBoxCostCenter.SelectedItem = selectedItem;

                    ((RessourcesUserControl)TabManager.GetInstantiatedTabManager().GetLayoutDocument(TabManagerTabs.Ressources).Content).RefreshDataGridAll();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Adds the warehouse command bindings, then binds each routed command to its handler and
        /// CanExecute check and puts it on its button. The document select command is used by the
        /// offer path button set in Initialize. Shortcuts: Ctrl+S applies, Ctrl+Enter saves and
        /// closes, Escape cancels.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBindings.Add(WarehouseCommands.CreateBinding);
            CommandBindings.Add(WarehouseCommands.CreateForSupplierBinding);
            CommandBinding commandBinding = new CommandBinding(CommandSelectConnectedPosition, CommandSelectConnectedPosition_Executed);
            CommandBindings.Add(commandBinding);
            ButtonSelectConnectedPosition.Command = CommandSelectConnectedPosition;

            commandBinding = new CommandBinding(CommandRemovePositionConnection, CommandRemovePositionConnection_Executed, CanRemoveConnectedPosition);
            CommandBindings.Add(commandBinding);
            ButtonRemoveConnectedPosition.Command = CommandRemovePositionConnection;

            commandBinding = new CommandBinding(CommandSelectProcess, CommandSelectProcess_Executed, CanSelectProcess);
            CommandBindings.Add(commandBinding);
            ButtonChooseProcess.Command = CommandSelectProcess;

            commandBinding = new CommandBinding(CommandEditProcess, CommandEditProcess_Executed, CanEditProcess);
            CommandBindings.Add(commandBinding);
            ButtonEditProcess.Command = CommandEditProcess;

            commandBinding = new CommandBinding(CommandRemoveProcess, CommandRemoveProcess_Executed, CanRemoveProcess);
            CommandBindings.Add(commandBinding);
            ButtonRemoveProcess.Command = CommandRemoveProcess;

            commandBinding = new CommandBinding(CommandSelectDocument, ButtonSelectDocument_Click);
            CommandBindings.Add(commandBinding);

            commandBinding = new CommandBinding(CommandSave, SaveButton_Click_1, CanSave);
            SaveButton.Command = CommandSave;
            CommandBindings.Add(commandBinding);

            commandBinding = new CommandBinding(CommandCancel, CancelButton_Click_1);
            CancelButton.Command = CommandCancel;
            CommandBindings.Add(commandBinding);

            commandBinding = new CommandBinding(CommandApply, CommandApply_Executed, CanApply);
            CommandBindings.Add(commandBinding);
            ApplyButton.Command = CommandApply;

            commandBinding = new CommandBinding(CommandCreateAccount, CommandCreateAccount_Executed, CanCreateAccount);
            CommandBindings.Add(commandBinding);
            ImageNewAccount.Command = CommandCreateAccount;

            commandBinding = new CommandBinding(CommandCreateTax, CommandCreateTax_Executed, CanCreateTax);
            CommandBindings.Add(commandBinding);
            ImageNewTax.Command = CommandCreateTax;

            commandBinding = new CommandBinding(CommandNewCostCenter, CommandNewCostCenter_Executed, CanCreateCostCenter);
            CommandBindings.Add(commandBinding);
            ImageNewCostCenter.Command = CommandNewCostCenter;

            commandBinding = new CommandBinding(CommandNewCounterCostCenter, CommandNewCounterCostCenter_Executed, CanCreateCostCenter);
            CommandBindings.Add(commandBinding);
            ImageNewCounterCostCenter.Command = CommandNewCounterCostCenter;

            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandApply);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        /// <summary>
        /// Removal is possible only while a connected position is shown in its text box.
        /// </summary>
        private void CanRemoveConnectedPosition(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !string.IsNullOrEmpty(TextBoxConnectedPosition.Text);
        }

        /// <summary>
        /// Saving is possible when the form is editable, for an incoming invoice that is not
        /// cancelled, or for a receipt note that is not archived, matching CheckUI.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly || (!_process.IsCancelled && _process.ProcessVariation == ProcessVariation.IncomingInvoice) || (!_process.IsArchived && _process.ProcessVariation == ProcessVariation.ReceiptNote);
        }

        /// <summary>
        /// Same rule as CanSave, so Apply and Save are always available together.
        /// </summary>
        private void CanApply(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly || (!_process.IsCancelled && _process.ProcessVariation == ProcessVariation.IncomingInvoice) || (!_process.IsArchived && _process.ProcessVariation == ProcessVariation.ReceiptNote);
        }

        /// <summary>
        /// Choosing a process needs only the PROCESS/READ right.
        /// </summary>
        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration,  _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        /// <summary>
        /// Editing requires both a linked process and the PROCESS/EDIT right.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _linkedProcess != null && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _linkedProcess != null;
        }

        /// <summary>
        /// Creating an account follows the read-only exception of the account combo for incoming
        /// invoices that are not cancelled, and also needs ACCOUNT/CREATE.
        /// </summary>
        private void CanCreateAccount(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (!IsReadOnly || (!_process.IsCancelled && _process.ProcessVariation == ProcessVariation.IncomingInvoice)) && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ACCOUNT", "CREATE");
        }

        /// <summary>
        /// Creating a tax needs an editable form and TAX/CREATE; there is no incoming-invoice
        /// exception.
        /// </summary>
        private void CanCreateTax(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsReadOnly && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "TAX", "CREATE");
        }

        /// <summary>
        /// Both cost center commands share this check, which depends only on the create right and
        /// ignores read-only mode.
        /// </summary>
        private void CanCreateCostCenter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.CostCenter, "CREATE");
        }
    }
}
