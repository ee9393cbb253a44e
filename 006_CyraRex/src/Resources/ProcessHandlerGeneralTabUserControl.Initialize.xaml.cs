/*
 * Prepares the general tab of a process editor for one process type. It stores the owner window,
 * process type and data collection, sets up each child user control and hooks their events to
 * handlers in this class, then fills the combo boxes with sorted data. After that it picks
 * defaults from the current user, the configuration and the global settings. Order matters: a list
 * must be filled before its default is chosen, because most defaults are applied only when the
 * list contains them. Cost centers depend on the source warehouse that was chosen earlier.
 * `_isInitialized` is set only after the restriction checks and the required fields are in place.
 */
namespace CyraRex.Resources
{
    using IxriNo.Core;
    using IxriNo.Core.Storing;
    using IxriNo.DataWarehouse;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Storable;
    using IxriNo.DataWarehouse.Models.Translation;
    using IxriNo.DataWarehouse.Webservice;
    using IxriNo.Visuals.Controller;
    using IxriNo.Visuals.Models;
    using IxriNo.Visuals.Resources;
    using Microsoft.Extensions.DependencyInjection;
    using CyraRex.Controller;
    using CyraRex.Handler;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Printing;
    using System.Timers;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using Window = System.Windows.Window;
    using UserControl = System.Windows.Controls.UserControl;
    using Button = System.Windows.Controls.Button;
    using TextBox = System.Windows.Controls.TextBox;
    using TranslationCollection = IxriNo.DataWarehouse.Models.Translation.TranslationCollection;
    using Warehouse = IxriNo.DataWarehouse.Models.Storable.Warehouse;
    using System.Windows.Threading;
    using System.Reflection.Emit;

    /// <summary>
    /// Interaction logic for ProcessHandlerGeneralTabUserControl.xaml
    /// </summary>
    public partial class ProcessHandlerGeneralTabUserControl : UserControl
    {
        /// <summary>
        /// Fills and presets the tab. `person` may be null, in which case the customer form stays
        /// disabled. `isNew` decides where the variation list comes from. A non-null
        /// `processVariation` is added to that list if it is missing, then selected and locked.
        /// </summary>
        public void Initialize(Window owner, DataCollection dataCollection, Person person , ProcessType processType, bool isNew, ProcessVariation processVariation = null)
        {
            // These fields are stored first because the steps below, starting with the translator
            // and the child controls, read them.
            _owner = owner;
            _processType = processType;
            _dataCollection = dataCollection;

            FileInformationUserControl.Initialize (_dataCollection);
            _controlTranslator = ControlTranslator.Instance(_dataCollection);
            TranslateControls();

            // Until a number exists, the identifier box shows a translated notice looked up by key
            // in the configuration's translation collection.
            TextBoxIdentifier.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("InfoMessageNumberWillBeGenerated");
            HandleCommandBindings();

            // The customer form starts disabled and empty. It is enabled again below only when a
            // person was passed in.
            EnableFormCustomer(false);
            ResetFormCustomer();

            // Only the clients of the current user are offered, sorted by company name.
            ComboBoxClient.ItemsSource = ClientController.GetClientsByPersonUser(dataCollection.CurrentUser).OrderBy(c => c.Company).ToList();
            // The configured default client is looked up by its hashcode. It is used only if it is
            // one of the current user's clients. Otherwise the first client is taken, and with no
            // clients nothing is selected, so the address control below receives null.
            Client defaultClient = _dataCollection.Clients[dataCollection.Configuration.DefaultClientHashcode];
            if (defaultClient != null && ComboBoxClient.Items.Contains(defaultClient))
            {
                ComboBoxClient.SelectedItem = defaultClient;
            }
            else if (ComboBoxClient.Items.Count > 0)
            {
                ComboBoxClient.SelectedIndex = 0;
            }

            _isNew = isNew;

            // A new process offers only the variations configured for its type, while an existing
            // process offers all variations.
            List<ProcessVariation> processVariations;
            if (isNew)
            {
                processVariations = ProcessVariation.GetVariationsForType(_dataCollection.Configuration, processType);
            }
            else
            {
                processVariations = ProcessVariation.GetObjects();
            }

            // There might be other variations than the buit-in ones, if a variation has been defined in the global settings.
            if (processVariation != null && !processVariations.Contains(processVariation))
            {
                processVariations.Add(processVariation);
            }
            _owner.Loaded += ProcessHandler_Loaded;
            ProcessVariationComboBox.ItemsSource = processVariations;

            // Article selection is limited to regular articles of the rental or selling type.
            ArticleSelectionUserControlManufacturingArticleSummary.Initialize(_owner, _dataCollection, new List<ArticleVariation> { ArticleVariation.Regular },
                                                                              new List<ArticleType> { ArticleType.Rental, ArticleType.Selling });

            // The kind of person to choose is derived from the process type.
            ProcessHandlerCustomerChooseUserControl.Initialize(_owner, _dataCollection, ProcessController.GetPersonType(processType), processType);
            ProcessHandlerCustomerChooseUserControl.OnPersonEdited += OnPersonEdited;
            ProcessHandlerCustomerChooseUserControl.OnPersonChoosed += OnPersonChoosed;
            ProcessHandlerCustomerChooseUserControl.OnPersonCreated += OnNewPerson;
            ProcessHandlerCustomerChooseUserControl.OnContactChoosed += OnContactChoosed;

            ProcessHandlerProjectChooseUserControl.Initialize(_owner, _dataCollection, processType);
            // Click events of the project images are routed to handlers named after
            // MouseLeftButtonUp.
            ProcessHandlerProjectChooseUserControl.ImageNewProject.Click += ImageNewProject_MouseLeftButtonUp;
            ProcessHandlerProjectChooseUserControl.ImageEditProject.Click += ImageEditProject_MouseLeftButtonUp;
            ProcessHandlerProjectChooseUserControl.ImageChooseProject.Click += ImageChooseProject_MouseLeftButtonUp;

            // This needs the client chosen above, so it must stay after the client selection.
            ProcessHandlerCustomerAddressUserControl.Initialize(_owner, _dataCollection, OwnerType.Process, ComboBoxClient.SelectedItem as Client);
            ProcessHandlerCustomerAddressUserControl.CountryChanged += CountryChanged;

            CustomerPaymentDiscountUserControl.Initialize(dataCollection, owner);
            ConfirmationOfDeliveryDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.Process);
            OfferDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.Process);
            OrderConfirmationDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.Process);
            ReceiptDocumentUserControl.Initialize(_dataCollection, _owner, OwnerType.Process);

            ProcessHandlerProcessProjectChooseUserControl.Initialize(_owner, _dataCollection);
            ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProjectChanged += ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged;

            var callingHandlerManager = CallingHandlerManager.Instance;

            ProcessHandlerCustomerPersonUserControl.Initialize(_owner, _dataCollection, OwnerType.Process, callingHandlerManager);

            // Source and target get separate lists from two calls. Each defaults to the warehouse
            // of the user's storage place when the user has one.
            AddItemsForComboBox(ComboBoxSourceWarehouse, _dataCollection.GetOrderedWarehouses(false), false);
            if (_dataCollection.CurrentUser.WarehouseStoragePlace != null)
            {
                ComboBoxSourceWarehouse.SelectedItem = _dataCollection.CurrentUser.WarehouseStoragePlace.Warehouse;
            }

            AddItemsForComboBox(ComboBoxTargetWarehouse, _dataCollection.GetOrderedWarehouses(false), false);
            if (_dataCollection.CurrentUser.WarehouseStoragePlace != null)
            {
                ComboBoxTargetWarehouse.SelectedItem = _dataCollection.CurrentUser.WarehouseStoragePlace.Warehouse;
            }

            AddItemsForComboBox(ComboBoxProductionType, _dataCollection.ProductionTypeCollection.OrderBy(pt => pt.Name).ToList(), true);
            AddItemsForComboBox(ComboBoxProjectFeeScale, _dataCollection.ProjectFeeScales.OrderBy(pfs => pfs.Name).ToList(), true);

            AddItemsForComboBox(ComboBoxSecurityDepositRate, _dataCollection.SecurityDepositRates.OrderBy(pfs => pfs.Name).ToList(), true);
            AddItemsForComboBox(ComboBoxInsurance, _dataCollection.Insurances.OrderBy(o => o.Name).ToList(), true);
            
            // A user with a production type also presets the fee scale belonging to that
            // production type.
            if(_dataCollection.CurrentUser.ProductionType != null)
            {
                ComboBoxProductionType.SelectedItem = _dataCollection.CurrentUser.ProductionType;
                ComboBoxProjectFeeScale.SelectedItem = _dataCollection.CurrentUser.ProductionType.ProjectFeeScale;
            }

            AddItemsForComboBox(ComboBoxAgent, _dataCollection.PersonUser.OrderBy(o=>o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxProjectManager, _dataCollection.PersonUser.OrderBy(o => o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxProcessDriver, _dataCollection.PersonUser.OrderBy(o=>o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxTax, _dataCollection.TaxCollection.OrderBy(o => o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxShipping, _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxShippingReturn, _dataCollection.ShippingCollection.OrderBy(o => o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxPayment, _dataCollection.PaymentCollection.OrderBy(o => o.Name).ToList(), false);
            AddItemsForComboBox(ComboBoxValuta, SpecialDateRelativeDayOfMonth.GetObjects(), false);
            AddItemsForComboBox(ComboBoxTerms, _dataCollection.TermsCollection.OrderBy(o => o.Name).ToList(), false);
            // Only cost centers not tied to a warehouse are listed, ordered by number. The counter
            // cost center list is built the same way.
            AddItemsForComboBox(ComboBoxCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList(), true);
            AddItemsForComboBox(ComboBoxCounterCostCenter, _dataCollection.CostCenters.Where(c => c.Warehouse == null).OrderBy(c => c.Number).ToList(), true);
            AddItemsForComboBox(ComboBoxCashBook, _dataCollection.CashBooks.OrderBy(o => o.Name).ToList(), true);
            AddItemsForComboBox(ComboBoxAssignment, _dataCollection.GetAssignments(), false);

            // Clearing ItemsSource first makes the combo box rebind even when the same collection
            // instance is assigned again, because setting an unchanged reference raises no
            // property change.
            ComboBoxPriceGroup.ItemsSource = null;
            ComboBoxPriceGroup.ItemsSource = PriceGroup.GetGroups();

            ComboBoxCurrency.ItemsSource = null;
            ComboBoxCurrency.ItemsSource = Currency.GetCurrencies();

            ComboBoxTargetLanguage.ItemsSource = null;
            // Languages come from the static `DataCollection.CurrentInstance`, not from the passed
            // `_dataCollection`.
            ComboBoxTargetLanguage.ItemsSource = IxriNo.DataWarehouse.DataCollection.CurrentInstance.Languages.OrderBy(s => s.DisplayName);

            ComboBoxNetGross.ItemsSource = null;
            ComboBoxNetGross.ItemsSource = PricePresentation.GetPricePresentations(_dataCollection.Configuration);

            DatePickerDate.SelectedDate = DateTime.Now;

            // The current user becomes agent, project manager and process driver, each only if
            // that list contains the user.
            PersonUser currentUser = GetCurrentUser();
            if (ComboBoxAgent.Items.Contains(currentUser))
            {
                ComboBoxAgent.SelectedItem = currentUser;
            }
            if (ComboBoxProjectManager.Items.Contains(currentUser))
            {
                ComboBoxProjectManager.SelectedItem = currentUser;
            }
            if (ComboBoxProcessDriver.Items.Contains(currentUser))
            {
                ComboBoxProcessDriver.SelectedItem = currentUser;
            }

            // The default price group is applied only if it exists in the loaded groups.
            if (ComboBoxPriceGroup.Items.Contains(PriceGroup.GetGroup("PRICEGROUP1")))
            {
                ComboBoxPriceGroup.SelectedItem = PriceGroup.GetGroup("PRICEGROUP1");
            }

            if (ComboBoxTax.Items.Contains(_dataCollection.IxriNoSettings.DefaultTax))
            {
                ComboBoxTax.SelectedItem = _dataCollection.IxriNoSettings.DefaultTax;
            }

            // Shipping, payment and terms defaults depend on both the process type and the passed
            // variation, which may be null here. Shipping and return shipping get the same
            // default.
            if (ComboBoxShipping.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultShipping(processType, processVariation)))
            {
                ComboBoxShipping.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultShipping(processType, processVariation);
            }

            if (ComboBoxShippingReturn.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultShipping(processType, processVariation)))
            {
                ComboBoxShippingReturn.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultShipping(processType, processVariation);
            }

            if (ComboBoxPayment.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultPayment(processType, processVariation)))
            {
                ComboBoxPayment.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultPayment(processType, processVariation);
            }

            // The valuta default comes from `CurrentClient`, not from the global settings.
            if (ComboBoxValuta.Items.Contains(CurrentClient.DefaultValuta))
            {
                ComboBoxValuta.SelectedItem = CurrentClient.DefaultValuta;
            }

            if (ComboBoxTerms.Items.Contains(_dataCollection.IxriNoSettings.GetDefaultTerms(processType, processVariation)))
            {
                ComboBoxTerms.SelectedItem = _dataCollection.IxriNoSettings.GetDefaultTerms(processType, processVariation);
            }

            if (ComboBoxNetGross.Items.Contains(_dataCollection.IxriNoSettings.DefaultPricePresentation))
            {
                ComboBoxNetGross.SelectedItem = _dataCollection.IxriNoSettings.DefaultPricePresentation;
            }

            // A null default currency leaves the currency unselected.
            if (_dataCollection.IxriNoSettings.DefaultCurrency != null && ComboBoxCurrency.Items.Contains(_dataCollection.IxriNoSettings.DefaultCurrency))
            {
                ComboBoxCurrency.SelectedItem = _dataCollection.IxriNoSettings.DefaultCurrency;
            }

            // With no current user, the key is null. The indexer result is assigned without a
            // containment check, unlike the other defaults.
            ComboBoxInsurance.SelectedItem = _dataCollection.Insurances[_dataCollection.CurrentUser?.InsuranceHashcode];

            // The standard cost centers depend on the selected source warehouse, so this must run
            // after the warehouse default is set. Each is applied only when present in its list.
            CostCenter standardCostCenter = ProcessController.GetStandardCostCenter(_dataCollection, processType,ComboBoxSourceWarehouse.SelectedItem as Warehouse);
            if (standardCostCenter != null && ComboBoxCostCenter.Items.Contains(standardCostCenter))
            {
                ComboBoxCostCenter.SelectedItem = standardCostCenter;
            }
            CostCenter standardCounterCostCenter = ProcessController.GetStandardCounterCostCenter(_dataCollection, processType,ComboBoxSourceWarehouse.SelectedItem as Warehouse);
            if (standardCounterCostCenter != null && ComboBoxCounterCostCenter.Items.Contains(standardCounterCostCenter))
            {
                ComboBoxCounterCostCenter.SelectedItem = standardCounterCostCenter;
            }

            AddItemsForComboBox(ComboBoxStatus, ProcessStatus.GetStati(), false);
            ComboBoxPriority.SetItems(_dataCollection.Priorities.OrderBy(p => p.SortOrder).ThenBy(p => p.Name).ToList());
            ComboBoxCycle.SetItems(_dataCollection.CycleProcesses.OrderBy(c => c.Name).ToList());

            ProcessWorkingDaysUserControl.Initialize(_owner, _dataCollection, OwnerType.Process, true);

            // The validity options are the weeks "01" to "52", written with two digits so that the
            // setting applied at the end can match them as text.
            List<string> weeks = new List<string>();

            for (int i = 1; i <= 52; i++)
            {
                weeks.Add(i.ToString("00"));
            }

            ComboBoxOfferValidity.ItemsSource = weeks;

            CheckBoxAutomateOfferReminder.IsChecked = _dataCollection.IxriNoSettings.AutomateOfferReminder;

            // The layout for the type is rendered before the variation is chosen.
            RenderGuiForType(processType);

            // A passed variation is fixed: it is selected and the user cannot change it.
            if (processVariation != null)
            {
                ProcessVariationComboBox.SelectedItem = processVariation;
                ProcessVariationComboBox.IsEnabled = false;
            }
            else if (processType != ProcessType.PurchaseProcess && processType != ProcessType.CharterProcess)
            {
                // Other types use the variation from the settings and fall back to the first entry
                // when that yields no selection.
                ProcessVariationComboBox.SelectedItem = dataCollection.IxriNoSettings.DefaultProcessVariation;

                if (ProcessVariationComboBox.SelectedItem == null && ProcessVariationComboBox.Items.Count > 0)
                {
                    ProcessVariationComboBox.SelectedIndex = 0;
                }

                // A value of 0 sets the delivery date to today and 3 sets it three days ahead. A
                // negative value leaves the date empty.
                if (dataCollection.IxriNoSettings.AutoAddDaysDeliveryDate >= 0)
                {
                    DatePickerDeliveryDate.SelectedDate = DateTime.Now.AddDays(dataCollection.IxriNoSettings.AutoAddDaysDeliveryDate);
                }
            }
            else
            {
                // Purchase and charter processes always use the Order variation.
                ProcessVariationComboBox.SelectedItem = ProcessVariation.Order;
            }

            // A preselected person is set on the chooser, and then the form is enabled and filled
            // from that customer.
            if (person != null)
            {
                ProcessHandlerCustomerChooseUserControl.SelectedCustomer = person;
                EnableFormCustomer(true);
                AugmentCustomerForm(ProcessHandlerCustomerChooseUserControl.SelectedCustomer, true, true);
            }

            // The restriction checks and required fields are set up once every list and default is
            // in place, and only then is the control marked as initialized.
            EnableRestrictionChecks();
            SetRequiredFields();
            _isInitialized = true;

            // Only a positive setting preselects a validity. For example, 4 is formatted as "04"
            // and matches a list entry, while a value above 52 matches nothing and leaves the
            // selection empty.
            if (_dataCollection.IxriNoSettings.OfferAvailabilityWeeks > 0)
            {
                ComboBoxOfferValidity.SelectedItem = _dataCollection.IxriNoSettings.OfferAvailabilityWeeks.ToString("00");
            }

        }
    }
}
