/*
 * Opens the process editing window and wires it up: Initialize is the shared setup that every
 * ProcessHandler constructor runs, taking the data collection, the process type, the
 * new-or-existing flag and an optional variation. It loads the XAML, stores those values in
 * fields, subscribes the window to the tab controls' change events, prepares the process,
 * initializes every tab and shows or hides parts by type, variation and settings.
 * SelectedProcessProjectChanged copies data from a chosen process project into the tabs, asking a
 * yes/no question before each step. The two remaining methods insert positions into the positions
 * tab, either as the components of a manufacturing article after a save or as whole sub-groups
 * dropped into the tree view.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.DataWarehouse.Models.ViewModels;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace CyraRex.Handler
{
    /// <summary>
    /// Interaction logic for ProcessHandler.xaml
    /// </summary>
    public partial class ProcessHandler : Window, IStorableHandler<Process>
    {
        /// <summary>
        /// Required initialization in all proces handler contructors
        /// </summary>
        private void Initialize(DataCollection dataCollection, ProcessType processType, bool isNew, ProcessVariation processVariation = null)
        {
            // InitializeComponent has to come first, because every later step touches named XAML
            // elements; ResetWindowHeight is passed the parameter because the _dataCollection
            // field is not assigned yet at this point.
            InitializeComponent();
            ResetWindowHeight(dataCollection);

            // The fields are set before any helper runs, since the later steps in this method read
            // _dataCollection, and the translator is built from it, not from the parameter.
            _dataCollection = dataCollection;
            _processType = processType;
            _isNew = isNew;
            _controlTranslator = ControlTranslator.Instance(_dataCollection);

            TranslateControls();
            HandleCommandBindings();
            InitializeWindowLock();

            // Every release and lock checkbox is first drawn in its unchecked state, before any
            // process data is loaded into the window.
            RenderReleaseLimitCheckbox(false);
            RenderPaymentReleasedCheckbox(false);
            RenderReleasedForFAExportCheckbox(false);
            RenderReleasedForStorageMonitorsCheckbox(false);
            RenderReleasedForConfirmationCheckbox(false);
            RenderReleasedForOrderCheckbox(false);
            RenderReleasedForInvoiceCheckbox(false);
            RenderReleasedForDispoCheckbox(false);
            RenderExportLockedCheckbox(false);

            //subscribe for events!
            ProcessHandlerGeneralTabUserControl.CustomerChanged += OnCustomerChanged;
            // These subscriptions are made before the tab controls are initialized below, so an
            // event raised during a tab's Initialize already reaches its handler; the
            // project-chooser handler further down checks _isInitialized to ignore such early
            // calls.
            ProcessHandlerGeneralTabUserControl.CustomerEdited += OnCustomerEdited;
            ProcessHandlerGeneralTabUserControl.CountryChanged += OnCustomerCountryChanged;
            ProcessHandlerGeneralTabUserControl.DateChanged += OnDateTimeChanged;
            ProcessHandlerGeneralTabUserControl.EventNameChanged += OnEventNameChanged;
            ProcessHandlerGeneralTabUserControl.ProcessVariationChanged += OnProcessVariationChanged;
            ProcessHandlerGeneralTabUserControl.ClientChanged += OnClientChanged;
            ProcessHandlerPositionsTabUserControl.SelectedGroupChanged += PositionsTab_SelectedGroupChanged;
            ProcessHandlerGeneralTabUserControl.PriceGroupChanged += OnPriceGroupChanged;
            ProcessHandlerGeneralTabUserControl.TaxChanged += OnTaxChanged;
            ProcessHandlerGeneralTabUserControl.PricePresentationChanged += OnPricePresentationChanged;
            ProcessHandlerGeneralTabUserControl.CurrencyChanged += OnCurrencyChanged;
            ProcessHandlerGeneralTabUserControl.CostCenterChanged += OnCostCenterChanged;
            ProcessHandlerGeneralTabUserControl.CounterCostCenterChanged += OnCounterCostCenterChanged;
            ProcessHandlerGeneralTabUserControl.EventProductionTypeChanged += OnEventProductionTypeChanged;
            ProcessHandlerGeneralTabUserControl.ProjectManagerChanged += OnProjectManagerChanged;
            ProcessHandlerGeneralTabUserControl.PaymentChanged += OnPaymentChanged;
            ProcessHandlerGeneralTabUserControl.DefaultDiscountForFlatRatesChanged += OnDefaultDiscountForFlatRatesChanged;
            ProcessHandlerGeneralTabUserControl.SourceWarehouseChanged += OnSourceWarehouseChanged;
            ProcessHandlerGeneralTabUserControl.ProcessHandlerCustomerAddressUserControl.AssignmentChanged += ProcessHandlerCustomerAddressUserControl_AssignmentChanged;
            // PositionsChanged from the general, positions and review tabs all go to one handler,
            // so a change in any of the three is handled the same way.
            ProcessHandlerGeneralTabUserControl.PositionsChanged += OnPositionsChanged;
            ProcessHandlerPositionsTabUserControl.PositionsChanged += OnPositionsChanged;
            ProcessHandlerReviewTabUserControl.PositionsChanged += OnPositionsChanged;
            ProcessHandlerGeneralTabUserControl.DayFactorTypeChanged += OnDayFactorTypeChanged;
            ProcessHandlerGeneralTabUserControl.OverwrittenDayFactorChanged += OnOverwrittenDayFactorChanged;
            ProcessHandlerGeneralTabUserControl.WorkingDaysChanged += OnWorkingDaysChanged;
            // WorkingDaysChanged from both the general tab and the positions tab reach the same
            // handler.
            ProcessHandlerPositionsTabUserControl.WorkingDaysChanged += OnWorkingDaysChanged;
            // Both tabs can ask the window to open the collision tab through the one
            // OpenCollisionTab method.
            ProcessHandlerGeneralTabUserControl.OpenCollisionTab += OpenCollisionTab;
            ProcessHandlerPositionsTabUserControl.OpenCollisionTab += OpenCollisionTab;
            ProcessHandlerEventTabUserControl.EventCountryChanged += OnEventCountryChanged;
            ProcessHandlerPositionsTabUserControl.AddInsurance += AddInsurance;

            //initialization
            InitializeProcess(processType, isNew);
            // The tabs are initialized only after InitializeProcess above has run with the same
            // process type and new flag.
            ProcessHandlerGeneralTabUserControl.FileInformationUserControl.Initialize(_dataCollection);

            // The general tab gets null as its third argument and is the only tab that receives
            // the optional process variation.
            ProcessHandlerGeneralTabUserControl.Initialize(this, _dataCollection, null, processType, isNew, processVariation);
            // The project chooser sits inside the general tab, so it can only be subscribed after
            // that tab's Initialize has run.
            ProcessHandlerGeneralTabUserControl.ProcessHandlerProcessProjectChooseUserControl.SelectedProcessProjectChanged += ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged;
            ProcessHandlerEventTabUserControl.Initialize(this, _dataCollection, OwnerType.Process);
            ProcessHandlerTimeTableTabUserControl.Initialize(this, _dataCollection);
            ProcessHandlerPositionsTabUserControl.Initialize(this, _dataCollection, processType);
            PositionCalculationUserControl.Initialize(this, _dataCollection, false, false);
            // The discount and billing-type events are hooked after the calculation control is
            // initialized with both flags false.
            PositionCalculationUserControl.ProcessDiscountChanged += PositionCalculationUserControl_ProcessDiscountChanged;
            PositionCalculationUserControl.ProcessBillingTypeChanged += PositionCalculationUserControl_ProcessBillingTypeChanged;
            ProcessStatusUserControl.Initialize(this, _dataCollection);
            ProcessHandlerReviewTabUserControl.Initialize(this, _dataCollection);
            ProcessEmploymentTabUserControl.Initialize(this, _dataCollection);

            ProcessHandlerSharepointUserControl.Initialize(_dataCollection, this);
            // The document-library control is given the window's CommandApply as its save command,
            // so a save started there goes through the window's own apply path.
            ProcessHandlerSharepointUserControl.CommandSaveProcess = CommandApply;

            // init positions
            SubGroupTreeViewUserControl.Initialize<PositionSubGroup>(dataCollection);
            // The tree view is set up for PositionSubGroup items, and its selection and
            // group-insert events are routed to this window; GroupInsert is handled by
            // SubGroupTreeViewUserControl_GroupInsert below.
            SubGroupTreeViewUserControl.SelectionChanged += SubGroupTreeViewUserControl_SelectionChanged;
            SubGroupTreeViewUserControl.GroupInsert += SubGroupTreeViewUserControl_GroupInsert;
            ProcessHandlerPositionsTabUserControl.SubGroupsChanged += SubGroupsChanged;

            //DocumentDirectory
            DirectoryDocumentsUserControl.Initialize(_dataCollection, this, UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT"));
            // The documents control just above gets a boolean from UserRightsController for the
            // PROCESS/EDIT right, checked against the current user's combined rights bit mask.
            TrackingNumberUserControl.Initialize(_dataCollection, this);
            //Image Tab
            ImageUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            NoticeUserControl.Initialize(_dataCollection, this, OwnerType.Process);
            NoticeUserControlPerson.Initialize(_dataCollection, this, OwnerType.Person);
            ReminderGridUserControl.Initialize(this, _dataCollection, true);
            // The reminder grid is initialized and then disabled straight away.
            ReminderGridUserControl.IsEnabled = false;
            HistoryUserControl.Initialize(this, _dataCollection);
            ProcessTemplatesUserControl.Initialize(_dataCollection);
            ProcessUserUserControl.Initialize(_dataCollection);
            ProcessTargetWarehousesUserControl.Initialize(this, _dataCollection);
            // Both connected lists use the shared tab manager instance and the process tab key;
            // the orders list then has its variation filter preset to Order.
            ConnectedProcessesUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
            ConnectedOrdersTabUserControl.Initialize(this, _dataCollection, TabManager.GetInstantiatedTabManager(), TabManagerTabs.Process.StringValue, true);
            ConnectedOrdersTabUserControl.ComboBoxProcessVariations.SelectedItem = ProcessVariation.Order;
            ExpendituresUserControl.Initialize(dataCollection, this, processType);
            CostCenterControllingUserControl.Initialize(dataCollection);
            // The expenditures control gets the shared PersonChooseManager instance after its own
            // Initialize.
            ExpendituresUserControl.PersonChooseManager = PersonChooseManager.Instance;
            ProcessDisposalCollisionUserControl.Initialize(this, dataCollection);
            ProcessHandlerPaymentPlanTabUserControl.Initialize(this, dataCollection, 12);
            ProcessHandlerTimeTrackingTabItemControl.Initialize(this, dataCollection, null);
            ProcessHandlerTimeTrackingTabItemControl.GridTimeTracking.TimeTrackingsChanged += GridTimeTracking_TimeTrackingsChanged;
            ProcessHandlerTimeTrackingPresetsTabItemControl.Initialize(this, dataCollection);
            ProcessRequiredDocumentDefinitionGroupUserControl.Initialize(_dataCollection);
            ProcessHandlerExchangeRates.Initialize(_dataCollection, this);
            PropertyValueUserControl.Initialize(dataCollection, this);
            LinkedProcessesHistoryTabUserControl.Initialize(this, _dataCollection);

            PdfPrintUserControl.Initialize(dataCollection, this);
            // These are plain delegate assignments, not event subscriptions, so they replace any
            // callback set before; a validation error in the PDF control opens the review tab.
            PdfPrintUserControl.OnValidationError = OpenReviewTab;
            PdfPrintUserControl.ForceLivePreviewCheckedChanged = PdfPrintUserControl_ForceLivePreviewCheckedChanged;

            //Things that I don't understand why they are not done in the respective user controls.
            HandleVisibilityForType(processType);

            // The process tab is the starting value of the tracked selected tab.
            _selectedTabItem = TabItemProcess;

            //Für Review-Tab
            ProcessHandlerPositionsTabUserControl.ProcessDiscountChanged += ProcessHandlerPositionsTabUserControl_ProcessDiscountChanged;

            // Work that needs the rendered window is left to the Loaded handler, which runs after
            // this constructor path has finished.
            Loaded += ProcessHandler_Loaded;

            // zuweisung buttons
            SubGroupTreeViewUserControl.ButtonNew.Command = ProcessHandlerPositionsTabUserControl.CommandAddSubGroupFromTree;
            // The tree-view buttons run commands owned by the positions tab, so new, edit and
            // delete on a tree node act through that tab's logic.
            SubGroupTreeViewUserControl.ButtonEdit.Command = ProcessHandlerPositionsTabUserControl.CommandEditSubGroup;
            SubGroupTreeViewUserControl.ButtonDelete.Command = ProcessHandlerPositionsTabUserControl.CommandDeleteSubGroup;
            SubGroupTreeViewUserControl.ButtonSelectGroupTemplate.Visibility = Visibility.Visible;
            SubGroupTreeViewUserControl.ButtonCreateGroupTemplate.Visibility = Visibility.Visible;
            SubGroupTreeViewUserControl.ButtonValidateSubgroup.Visibility = Visibility.Visible;
            SubGroupTreeViewUserControl.ButtonSelectGroupTemplate.Command = SubGroupTemplateCommands.Select;
            SubGroupTreeViewUserControl.ButtonCreateGroupTemplate.Command = SubGroupTemplateCommands.Create;
            SubGroupTreeViewUserControl.ButtonValidateSubgroup.Command = SubGroupTemplateCommands.Validate;

            // Add Zusatzpositions button commands to CommmandBinding
            SubGroupTreeViewUserControl.CommandBindings.AddRange(ProcessHandlerPositionsTabUserControl.CommandBindings);
            // Routed commands raised by the tree-view buttons are looked up from the tree view
            // upward, so the positions tab's bindings and the three template bindings are added to
            // the tree view's own collection; AddRange copies the bindings present at this moment
            // only.
            SubGroupTreeViewUserControl.CommandBindings.Add(SubGroupTemplateCommands.SelectBinding);
            SubGroupTreeViewUserControl.CommandBindings.Add(SubGroupTemplateCommands.CreateBinding);
            SubGroupTreeViewUserControl.CommandBindings.Add(SubGroupTemplateCommands.ValidateBinding);

            // The coloured title bar depends only on the ShowColorBarInProcessHandler setting.
            if (_dataCollection.IxriNoSettings.ShowColorBarInProcessHandler)
            {
                GridProcessTitleBar.Visibility = Visibility.Visible;
            }
            else
            {
                GridProcessTitleBar.Visibility = Visibility.Collapsed;
            }

            ButtonExport.Initialize();

            // The callback is registered by type for every Updated event on a Process, so this
            // call does not tie it to the process open in this window.
            StorableEventDispatcher.RegisterStorableEventCallback(
                typeof(Process),
                IxriNo.Core.Storing.EventType.Updated,
                PdfPrintUserControl_UploadOutputToSourceCompleted
            );

            // With no variation passed, processVariation is null and fails this check; only
            // incoming invoices and incoming credit notes listen to the receipt document
            // selection.
            if ((processVariation).In(ProcessVariation.IncomingInvoice, ProcessVariation.IncomingCreditNote))
            {
                ProcessHandlerGeneralTabUserControl.ReceiptDocumentUserControl.SelectedDocumentChanged += OnSelectedDocumentChanged;
            }

            // Charter and purchase processes listen to the order confirmation document; a process
            // that passes both checks has both document controls wired to the same handler.
            if ((processType).In(ProcessType.CharterProcess, ProcessType.PurchaseProcess))
            {
                ProcessHandlerGeneralTabUserControl.OrderConfirmationDocumentUserControl.SelectedDocumentChanged += OnSelectedDocumentChanged;
            }

            // The export grid is shown only when the settings flag is on and the variation is
            // null, Offer or Confirmation; for example, a call without a variation and with the
            // flag on shows it, while an Order hides it.
            if (_dataCollection.IxriNoSettings.CrewBrainActivated && (processVariation).In(null, ProcessVariation.Offer, ProcessVariation.Confirmation))
            {
                GridCrewBrainExport.Visibility = Visibility.Visible;
            }
            else
            {
                GridCrewBrainExport.Visibility = Visibility.Collapsed;
            }

            // Restriction checks and required fields are applied last, once every control has been
            // initialized and made visible or hidden.
            EnableRestrictionChecks();
            SetRequiredFields();
        }

        /// <summary>
        /// Events from the project chooser are ignored until the window reports _isInitialized, and
        /// any exception is logged, not rethrown, so a failed sync does not escape into the combo
        /// box's event.
        /// </summary>
        private void ProcessHandlerProcessProjectChooseUserControl_SelectedProcessProjectChanged(object sender, ProcessProject processProject)
        {
            try
            {
                if (_isInitialized)
                {
                    SelectedProcessProjectChanged(processProject);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handler method of executing "SelectedProcessProjectChanged" for handling changing Process Project value in Combo box
        /// It optionally takes over from the project, each after a question dialog
        /// 1. the client
        /// 2. the project manager
        /// 3. the customer
        /// 4. the working days
        /// 5. the event details and warehouses
        /// 6. the timetable entries
        /// 7. the process users
        /// </summary>
        private void SelectedProcessProjectChanged(ProcessProject processProject, bool showQuestionDialogs = true)
        {
            // A null project skips every sync step; only the final assignment to the positions tab
            // runs, which clears its CurrentProcessProject.
            if (processProject != null)
            {
                string HealineString = _dataCollection.GetTranslation("SyncProcessProjectHeadline");
                string bodyString = "";

                // Client
                bool syncClients = false;
                // The client is synced only while its combo box is enabled; a disabled box means
                // the question is not even shown.
                if (ProcessHandlerGeneralTabUserControl.ComboBoxClient.IsEnabled)
                {
                    syncClients = true;
                }
                if (syncClients)
                {
                    bodyString = _dataCollection.GetTranslation("SyncProcessProjectClient");
                    // Each step uses the same pattern: with showQuestionDialogs false the answer
                    // counts as Yes, so every step is applied without asking; the dialog's default
                    // button is also Yes.
                    syncClients = (showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes;
                }
                if (syncClients)
                {
                    ProcessHandlerGeneralTabUserControl.ComboBoxClient.SelectedItem = processProject.Client;
                }

                // Project Manager
                bodyString = _dataCollection.GetTranslation("SyncProcessProjectProjectManager");
                if ((showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // The project manager is added to the combo box items before being selected,
                    // so SelectedItem can match it even if it was not in the list.
                    ProcessHandlerGeneralTabUserControl.ComboBoxProjectManager.Items.Add(processProject.ProjectManager);
                    ProcessHandlerGeneralTabUserControl.ComboBoxProjectManager.SelectedItem = processProject.ProjectManager;
                }

                // Person
                bodyString = _dataCollection.GetTranslation("SyncProcessProjectPerson");
                if ((showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    ProcessHandlerGeneralTabUserControl.AugmentCustomerForm(processProject.Customer, true, true);
                }

                // Working Days
                bodyString = _dataCollection.GetTranslation("SyncProcessProjectWorkingDays");
                if ((showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // The project's working days are cloned, so edits made in this process do not
                    // change the project's own list; the same cloned list is then passed straight
                    // to the general tab's change handler so it reacts to the new days.
                    List<WorkingDay> selectedWorkingDaysList = WorkingDayController.CloneWorkingDays(processProject.WorkingDays);
                    ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl.AugmentForm(selectedWorkingDaysList, processProject.DayFactorType, processProject.OverwrittenDayFactor,
                        ProcessHandlerGeneralTabUserControl.CurrentClient, ProcessHandlerPositionsTabUserControl.CurrentCustomer);
                    ProcessHandlerGeneralTabUserControl.ProcessWorkingDaysUserControl_OnWorkingDaysChanged(this, selectedWorkingDaysList);
                }

                // EventDetails
                bodyString = _dataCollection.GetTranslation("SyncProcessProjectEventDetails");
                if ((showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // When the project has no event details, a fresh empty EventDetails is used,
                    // so the event tab is filled with blank values apart from the name.
                    EventDetails eventDetails = new EventDetails();
                    if (processProject.EventDetails != null)
                    {
                        processProject.EventDetails.Clone(ref eventDetails);
                    }
                    // The process keeps its own event name, which overwrites whatever name was
                    // copied from the project.
                    eventDetails.EventName = _process.EventName;

                    // A warehouse is selected only if it is already among the combo box items;
                    // otherwise the current selection stays unchanged.
                    if (processProject.SourceWarehouse != null && ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.Items.Contains(processProject.SourceWarehouse))
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxSourceWarehouse.SelectedItem = processProject.SourceWarehouse;
                    }
                    if (processProject.TargetWarehouse != null && ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.Items.Contains(processProject.TargetWarehouse))
                    {
                        ProcessHandlerGeneralTabUserControl.ComboBoxTargetWarehouse.SelectedItem = processProject.TargetWarehouse;
                    }

                    ProcessHandlerEventTabUserControl.AugmentForm(eventDetails);
                }

                // Timetable
                bodyString = _dataCollection.GetTranslation("SyncProcessProjectTimetable");
                if ((showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // Each timetable entry is cloned with both flags false and pointed at this
                    // process's Hashcode; a project with no entries yields an empty list.
                    List<TimetableEntry> selectedTimetableEntryList = new List<TimetableEntry>();
                    foreach (var timetableEntry in processProject.TimeTableEntries)
                    {
                        TimetableEntry tableEntry = new TimetableEntry();
                        timetableEntry.Clone(ref tableEntry, false, false);
                        tableEntry.ProcessHashcode = _process.Hashcode;
                        selectedTimetableEntryList.Add(tableEntry);
                    }
                    ProcessHandlerTimeTableTabUserControl.SetTimeTableEntries(selectedTimetableEntryList);
                }

                // ProcessUser
                bodyString = _dataCollection.GetTranslation("SyncProcessProjectProcessUser");
                if ((showQuestionDialogs ? PopupControls.YesNoDialogue(this, _dataCollection.Configuration, bodyString, HealineString, MessageBoxResult.Yes) : MessageBoxResult.Yes) == MessageBoxResult.Yes)
                {
                    // The process users for the project come from the data collection, not from
                    // the project object itself.
                    List<ProcessUser> selectedProcessUserList = _dataCollection.GetProcessUserForProcessProject(processProject);
                    ProcessUserUserControl.SetSelectedProcessUser(selectedProcessUserList);
                }
                // The general tab is told about the project only after all sync steps, and it gets
                // the same question flag.
                ProcessHandlerGeneralTabUserControl.SelectedProcessProjectChanged(processProject, showQuestionDialogs);
            }
            ProcessHandlerPositionsTabUserControl.CurrentProcessProject = processProject;
        }

        public void AddManufacturingArticleComponentsAsPositions(ArticleSummary manufacturingSummary)
        {
            try
            {
                // Nothing happens unless the summary exists and HasComponents is true; the finally
                // block still stops the splash screen in that case.
                if (manufacturingSummary is not null and { HasComponents: true })
                {
                    SplashScreenFactory.ShowSplashScreen(SplashScreenFactory.SplashScreenType.Default);
                    // The process is saved first, and the positions are only created if the save
                    // succeeds, because the pricing inputs below are read from the stored process.
                    if (Save())
                    {
                        // The charged amount on the passed summary is set to 1, so the components
                        // are created for one manufactured article; this changes the caller's
                        // object.
                        manufacturingSummary.ChargedAmount = 1m;

                        // The pricing inputs all come from the saved process: working days, day
                        // factor, tax, price group, currency, customer discounts and rental scale.
                        // The new lines are therefore priced like the process's other positions.
                        // considerComponents builds the article's components as its child positions.
                        List<Position> newPositions = ProcessController.CreatePositions(_dataCollection,
                            CurrentStorable.ProcessType,
                            CurrentStorable.WorkingDays,
                            CurrentStorable.DayFactorType,
                            CurrentStorable.OverwrittenDayFactor,
                            CurrentStorable.Tax,
                            CurrentStorable.PriceGroup,
                            PricePresentation.GetPricePresentation(_dataCollection.Configuration, CurrentStorable.IsGrossPrice),
                            CurrentStorable.Date,
                            CurrentStorable.Person,
                            CurrentStorable.Client,
                            CurrentStorable.Currency,
                            CurrentStorable.CurrencyExchangeFactor,
                            CurrentStorable.Person.Discounts,
                            new List<ArticleSummary>() { manufacturingSummary },
                            CurrentStorable.LastPlannedInstallationDate,
                            CurrentStorable.CostCenter,
                            CurrentStorable.CounterCostCenter,
                            CurrentStorable.SourceWarehouse,
                            positionSubGroup: null, defaultDiscountForFlatRates: CurrentStorable.DefaultDiscountForFlatRates,
                            billingType: CurrentStorable.BillingType,
                            considerComponents: true,
                            processRentalScale: _dataCollection.GetRentalScale(CurrentStorable.Person?.RentalScaleHashcode));

                        // Keep only the component positions and detach them from their parent
                        newPositions = newPositions.Where(p => !string.IsNullOrEmpty(p.ParentPositionHashcode)).ToList();
                        // For example, if CreatePositions returns the article plus three component
                        // lines, the filter leaves those three, and clearing the parent hashcode
                        // makes them ordinary top-level lines.
                        foreach (var position in newPositions)
                        {
                            position.ParentPositionHashcode = null;
                        }

                        // The new lines are inserted first and the grid is refreshed afterward so
                        // that it shows them.
                        ProcessHandlerPositionsTabUserControl.InsertNewPositions(newPositions);
                        ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
            finally
            {
                SplashScreenFactory.StopSplashScreen(true, this);
            }
        }

        private void SubGroupTreeViewUserControl_GroupInsert(List<SubGroupBase> sourceGroupBases)
        {
            // Only PositionSubGroup items are kept; any other SubGroupBase in the list is dropped
            // without notice.
            var sourceGroups = sourceGroupBases.OfType<PositionSubGroup>().ToList();

            try
            {
                // damit sind die Positionen im View nach jedem Auswählen eines anderen Knotens verfügbar
                sourceGroups.ForEach(sg => sg.Process = _process);
                // The groups are linked to the current process before they join the tab's list of
                // sub-groups.
                ProcessHandlerPositionsTabUserControl.PositionSubGroups.AddRange(sourceGroups);

                // Each group's PositionsToAdd are inserted together as one flattened sequence.
                ProcessHandlerPositionsTabUserControl.InsertNewPositions(sourceGroups.SelectMany(sg => sg.PositionsToAdd));
                // Sub-group mode is switched on, and the tab's SubGroupsChanged is then invoked
                // directly, with the tab as sender and its current positions, so the change is
                // handled as if the tab had raised it.
                ProcessHandlerPositionsTabUserControl.UseSubGroups = true;
                ProcessHandlerPositionsTabUserControl.SubGroupsChanged(ProcessHandlerPositionsTabUserControl, ProcessHandlerPositionsTabUserControl.Positions);

                // The grid is refreshed last, after the groups, positions and sub-group flag are
                // all in place.
                ProcessHandlerPositionsTabUserControl.RefreshDataGridPositions();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
    }
}
