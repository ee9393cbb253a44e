/*
 * Provides a WPF drop-down button whose entries open editor windows for new processes of several
 * kinds, each entry gated by the current user's rights. After construction, the owning window must
 * call Initialize. Initialize stores the owner, thread utilities and data collection, registers a
 * CommandBinding per entry on this control, gives each entry button its command, fills the command
 * dictionary and then translates the labels. When an entry is used, WPF asks its CanExecute
 * handler, which combines the general process-create right with a per-type flag. The Executed
 * handler then builds the matching handler window, raises CommandNewExecuting with it, sets its
 * owner and shows it; the supplier entries open modally and refresh the article grid afterwards,
 * and the vacation entry preconfigures an absence window for a synchronized person.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using TextBlock = System.Windows.Controls.TextBlock;

namespace CyraRex.Buttons
{
    public partial class DropDownButtonNewProcess : UserControl, IButton
    {
        #region Member Variables

        #region Window

        /// <summary>
        /// Window set as Owner of every editor window opened here and passed to TabManager.Instance
        /// for the grid refresh; null until Initialize runs.
        /// </summary>
        private Window _owner;

        #endregion

        #region ThreadUtilities

        /// <summary>
        /// Only used to obtain the TabManager instance after the two supplier processes close.
        /// </summary>
        private ThreadUtilities _threadUtilities;

        #endregion

        #region Configuration

        /// <summary>
        /// Shared source of configuration, current user, rights and client for all handlers; every
        /// CanExecute and Executed handler dereferences it, and Initialize stores it before it
        /// creates the command bindings that call those handlers.
        /// </summary>
        private DataCollection _dataCollection;

        #endregion

        #region Commands

        /// <summary>
        /// Each entry command is a separate RoutedCommand instance; HandleCommandBindings binds it
        /// on this control to its Executed and CanExecute handlers and assigns it to the matching
        /// sub-button, so none of these commands does anything before Initialize.
        /// </summary>
        public RoutedCommand CommandNewRentalProcess = new RoutedCommand();

        public RoutedCommand CommandNewInstallationProcess = new RoutedCommand();

        public RoutedCommand CommandNewManufacturingProcess = new RoutedCommand();

        public RoutedCommand CommandNewSellingProcess = new RoutedCommand();

        public RoutedCommand CommandNewShortSellingProcess = new RoutedCommand();

        public RoutedCommand CommandNewRentFromSupplierProcess = new RoutedCommand();

        public RoutedCommand CommandNewPurchaseFromSupplierProcess = new RoutedCommand();

        public RoutedCommand CommandNewServiceProcess = new RoutedCommand();

        /// <summary>
        /// The absence entry opens an absence window with nothing preset, unlike the vacation
        /// inquiry below, which fixes the person, type and times.
        /// </summary>
        public RoutedCommand CommandNewAbsenceProcess = new RoutedCommand();


        /// <summary>
        /// Urlaubsanfrage Command
        /// </summary>
        public RoutedCommand CommandNewVacationInquiryProcess = new RoutedCommand();

        /// <summary>
        /// The letter entry opens a ProcessLetterHandler instead of a ProcessHandler.
        /// </summary>
        public RoutedCommand CommandNewLetterProcess = new RoutedCommand();
        /// <summary>
        /// Öffentliche Command, die vor dem Anzeigen des neuen Fensters ausgeführt wird, um zum Beispiel einen
        /// WaitingIndicator anzeigen lassen zu können
        /// </summary>
        public RoutedCommand CommandNewExecuting { get; set; } = new RoutedCommand();

        /// <summary>
        /// Liste mit allen RoutedCommands, für eine komfortable Kommunikation mit anderen Steuerelementen
        /// </summary>
        private Dictionary<string, RoutedCommand> _commandCollection = new Dictionary<string, RoutedCommand>();

        /// <summary>
        /// Liste mit allen Bindings, für eine komfortable Kommunikation mit anderen Steuerelementen
        /// </summary>
        private Dictionary<string, Binding> _bindingCollection = new Dictionary<string, Binding>();
        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// Only loads the XAML; commands stay unbound and labels keep their XAML values until
        /// Initialize is called with the data collection.
        /// </summary>
        public DropDownButtonNewProcess()
        {

            InitializeComponent();
        }
        #endregion

        #region Properties

        #region Button Content

        /// <summary>
        /// Alles was den Content betrifft muss an dieser Stelle manuell ins jeweilige Userontrol portiert werden
        /// </summary>
        public string Text
        {
            get
            {
                // Reads the label from the second child of the Grid used as the main Button's
                // Content; the XAML must keep a Grid there with a TextBlock at index 1, otherwise
                // the casts throw InvalidCastException, or the indexer throws
                // ArgumentOutOfRangeException for a grid with fewer than two children.
                return ((TextBlock)((Grid)Button.Content).Children[1]).Text;
            }
            set
            {
                ((TextBlock)((Grid)Button.Content).Children[1]).Text = value;
            }
        }


        #endregion

        /// <summary>
        /// Command für den Button-Click
        /// </summary>
        public ICommand Command
        {
            get
            {
                // Passes straight through to the main Button, so setting it replaces the main
                // Button's command; the entry commands on the sub-buttons are not affected.
                return Button.Command;
            }
            set
            {
                Button.Command = value;
            }
        }
        /// <summary>
        /// Überschreibt des ToolTip des Buttons und setzt den ToolTip auf benutzerdefiniert!
        /// </summary>
        public string ToolTip
        {
            get
            {
                // The cast assumes the Button's ToolTip holds a string or null; a non-string
                // ToolTip object set elsewhere makes this getter throw InvalidCastException. This
                // property hides the ToolTip inherited by the UserControl itself and works only on
                // the inner Button.
                return (string)Button.ToolTip;
            }
            set
            {
                Button.ToolTip = value;
            }
        }

        /// <summary>
        /// Keys are the command field names, e.g. "CommandNewRentalProcess"; the dictionary is
        /// empty until Initialize fills it, and the same instance is returned each time, so a
        /// caller holding it sees later additions.
        /// </summary>
        public Dictionary<string, RoutedCommand> CommandCollection
        {
            get
            {
                return this._commandCollection;
            }
        }
        /// <summary>
        /// Returns the same dictionary instance on each call, so entries one caller adds are
        /// visible to every other caller.
        /// </summary>
        public Dictionary<string, Binding> BindingCollection
        {
            get
            {
                return this._bindingCollection;
            }
        }
        #endregion

        #region Interface-Implementation

        /// <summary>
        /// Jedes Button muss von der Window anfangs initializiert werden. Zudem kann jedem Button somit der Parent übergeben werden 
        /// um eventuell auf verschiedene Parent-Events zu reagieren
        /// </summary>
        public void Initialize(Window owner, ThreadUtilities threadUtilities, DataCollection dataCollection)
        {
            // Meant to run once per control: a second call would add duplicate CommandBindings and
            // then throw ArgumentException from Dictionary.Add on the keys already present in the
            // command dictionary.
            _owner = owner;
            _threadUtilities = threadUtilities;
            this._dataCollection = dataCollection;

            // Both following steps read _dataCollection, which is why the three fields are
            // assigned first.
            this.HandleCommandBindings();
            this.HandleTranslations();
        }

        /// <summary>
        /// Repeats one pattern per entry: pair the command with its Executed and CanExecute
        /// handlers in a CommandBinding, add it to this control's CommandBindings so that execution
        /// routed from the sub-button inside this control reaches it, give the sub-button the
        /// command, and record the command under its field name.
        /// </summary>
        private void HandleCommandBindings()
        {
            CommandBinding cmdNewRentalProcessBinding = new CommandBinding(CommandNewRentalProcess, this.CommandNewRentalProcessExecuted, CanCreateProcessRental);
            this.CommandBindings.Add(cmdNewRentalProcessBinding);
            // Assigning the command to the sub-button makes WPF query the CanExecute handler for
            // the button's enabled state and run the Executed handler on click.
            this.NewRentalProcessButton.Command = this.CommandNewRentalProcess;
            _commandCollection.Add("CommandNewRentalProcess", this.CommandNewRentalProcess);

            CommandBinding cmdNewInstallationProcessBinding = new CommandBinding(CommandNewInstallationProcess, this.CommandNewInstallationProcessExecuted, CanCreateProcessInstallation);
            this.CommandBindings.Add(cmdNewInstallationProcessBinding);
            this.NewInstallationProcessButton.Command = this.CommandNewInstallationProcess;
            _commandCollection.Add("CommandNewInstallationProcess", this.CommandNewInstallationProcess);

            CommandBinding cmdNewManufacturingProcessBinding = new CommandBinding(CommandNewManufacturingProcess, this.CommandNewManufacturingProcessExecuted, CanCreateProcessManufacturing);
            this.CommandBindings.Add(cmdNewManufacturingProcessBinding);
            this.NewManufacturingProcessButton.Command = this.CommandNewManufacturingProcess;
            _commandCollection.Add("CommandNewManufacturingProcess", this.CommandNewManufacturingProcess);

            CommandBinding cmdNewSellingProcessBinding = new CommandBinding(CommandNewSellingProcess, this.CommandNewSellingProcessExecuted, CanCreateProcessSelling);
            this.CommandBindings.Add(cmdNewSellingProcessBinding);
            this.NewSellingProcessButton.Command = this.CommandNewSellingProcess;
            _commandCollection.Add("CommandNewSellingProcess", this.CommandNewSellingProcess);

            // Short selling reuses the selling CanExecute method, so it is enabled by the same
            // Selling flag, while keeping its own command and dictionary key.
            CommandBinding cmdNewShortSellingProcessBinding = new CommandBinding(CommandNewShortSellingProcess, this.CommandNewShortSellingProcessExecuted, CanCreateProcessSelling);
            this.CommandBindings.Add(cmdNewShortSellingProcessBinding);
            this.NewShortSellingProcessButton.Command = this.CommandNewShortSellingProcess;
            _commandCollection.Add("CommandNewShortSellingProcess", this.CommandNewShortSellingProcess);

            // The rent-from-supplier and purchase-from-supplier entries are the two whose Executed
            // handlers open modal windows and refresh the article grid afterwards.
            CommandBinding cmdNewRentFromSupplierProcessBinding = new CommandBinding(CommandNewRentFromSupplierProcess, this.CommandNewRentFromSupplierProcessExecuted, CanCreateProcessRentFromSupplier);
            this.CommandBindings.Add(cmdNewRentFromSupplierProcessBinding);
            this.NewRentFromSupplierProcessButton.Command = this.CommandNewRentFromSupplierProcess;
            _commandCollection.Add("CommandNewRentFromSupplierProcess", this.CommandNewRentFromSupplierProcess);

            CommandBinding cmdNewPurchaseFromSupplierProcessBinding = new CommandBinding(CommandNewPurchaseFromSupplierProcess, this.CommandNewPurchaseFromSupplierProcessExecuted, CanCreateProcessPurchaseFromSupplier);
            this.CommandBindings.Add(cmdNewPurchaseFromSupplierProcessBinding);
            this.NewPurchaseFromSupplierProcessButton.Command = this.CommandNewPurchaseFromSupplierProcess;
            _commandCollection.Add("CommandNewPurchaseFromSupplierProcess", this.CommandNewPurchaseFromSupplierProcess);

            CommandBinding cmdNewServiceProcessBinding = new CommandBinding(CommandNewServiceProcess, this.CommandNewServiceProcessExecuted, CanCreateProcessService);
            this.CommandBindings.Add(cmdNewServiceProcessBinding);
            this.NewServiceProcessButton.Command = this.CommandNewServiceProcess;
            _commandCollection.Add("CommandNewServiceProcess", this.CommandNewServiceProcess);

            CommandBinding cmdNewAbsenceProcessBinding = new CommandBinding(CommandNewAbsenceProcess, this.CommandNewAbsenceProcessExecuted, CanCreateProcessAbsence);
            this.CommandBindings.Add(cmdNewAbsenceProcessBinding);
            this.NewAbsenceProcessButton.Command = this.CommandNewAbsenceProcess;
            _commandCollection.Add("CommandNewAbsenceProcess", this.CommandNewAbsenceProcess);

            // The vacation inquiry has its own CanExecute method, but that method checks the
            // Absence flag, so the vacation and absence entries are enabled or disabled together.
            CommandBinding cmdNewVacationInquiryProcessBinding = new CommandBinding(CommandNewVacationInquiryProcess, this.CommandNewVacationInquiryProcessExecuted, CanCreateProcessVacationInquiry);
            this.CommandBindings.Add(cmdNewVacationInquiryProcessBinding);
            this.NewVacationInquiryProcessButton.Command = this.CommandNewVacationInquiryProcess;
            _commandCollection.Add("CommandNewVacationInquiryProcess", this.CommandNewVacationInquiryProcess);

            CommandBinding cmdNewLetterProcessBinding = new CommandBinding(CommandNewLetterProcess, this.CommandNewLetterProcessExecuted, CanCreateProcessLetter);
            this.CommandBindings.Add(cmdNewLetterProcessBinding);
            this.NewLetterProcessButton.Command = this.CommandNewLetterProcess;
            _commandCollection.Add("CommandNewLetterProcess", this.CommandNewLetterProcess);
        }

        /// <summary>
        /// Public, so it can be called again to reapply the labels; it initializes the culture from
        /// the data collection before asking the translator for each code.
        /// </summary>
        public void HandleTranslations()
        {
            CultureControls.InitializeCulture(this._dataCollection);
            ControlTranslator translator = ControlTranslator.Instance(this._dataCollection);

            // The main label uses code RibbonLargeNew and each entry a RibbonMedium code; the
            // entry buttons' Text is their own property, not the Text property of this control.
            this.Text = translator.TranslateCode("RibbonLargeNew");
            this.NewRentalProcessButton.Text = translator.TranslateCode("RibbonMediumRental");
            this.NewInstallationProcessButton.Text = translator.TranslateCode("RibbonMediumInstallation");
            this.NewManufacturingProcessButton.Text = translator.TranslateCode("RibbonMediumManufacturing");
            this.NewSellingProcessButton.Text = translator.TranslateCode("RibbonMediumSelling");
            this.NewShortSellingProcessButton.Text = translator.TranslateCode("RibbonMediumShortSelling");
            this.NewRentFromSupplierProcessButton.Text = translator.TranslateCode("RibbonMediumRentFromSupplier");
            this.NewPurchaseFromSupplierProcessButton.Text = translator.TranslateCode("RibbonMediumPurchaseFromSupplier");
            this.NewServiceProcessButton.Text = translator.TranslateCode("RibbonMediumService");
            this.NewAbsenceProcessButton.Text = translator.TranslateCode("RibbonMediumAbsence");
            this.NewVacationInquiryProcessButton.Text = translator.TranslateCode("RibbonMediumVacationInquiry");
            this.NewLetterProcessButton.Text = translator.TranslateCode("RibbonMediumLetter");
        }
        #endregion

        #region User Proved Methods

        /// <summary>
        /// Prüft vorab ob der User an sich Prozesse erstellen darf.
        /// </summary>
        private bool CanCreateProcess()
        {
            // General gate shared by every entry: the PROCESS/CREATE right checked against the
            // user's combined rights bit mask using the configuration. Each CanExecute handler
            // ANDs it with a per-type flag, and because && short-circuits, the flag is read only
            // when the general right is granted.
            return UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "CREATE");
        }

        /// <summary>
        /// WPF calls these handlers whenever it requeries command state, and a false result
        /// disables the bound sub-button; for example, a user with PROCESS/CREATE but Rental false
        /// sees the rental entry greyed out while the other entries depend on their own flags.
        /// </summary>
        private void CanCreateProcessRental(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Rental;
        }

        private void CanCreateProcessInstallation(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Installation;
        }

        private void CanCreateProcessManufacturing(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Manufacturing;
        }

        private void CanCreateProcessSelling(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Selling;
        }

        private void CanCreateProcessRentFromSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.RentFromSupplier;
        }

        private void CanCreateProcessPurchaseFromSupplier(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.PurchaseFromSupplier;
        }

        private void CanCreateProcessService(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Service;
        }

        private void CanCreateProcessAbsence(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Absence;
        }

        private void CanCreateProcessVacationInquiry(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Absence;
        }

        private void CanCreateProcessLetter(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCreateProcess() && this._dataCollection.CurrentUser.ProcessTypeRights.Letter;
        }
        #endregion

        #region EventHandler

        /// <summary>
        /// Every Executed handler follows one order: check that this whole control is enabled,
        /// since a disabled control opens nothing; build the handler window; raise
        /// CommandNewExecuting with the window as parameter so listeners can react before it
        /// appears; set Owner; then show it. Any exception is passed to Log() and swallowed, so a
        /// failure never reaches the caller.
        /// </summary>
        private void CommandNewRentalProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.RentalProcess);

                    // The null check is needed because the property has a public setter.
                    // RoutedCommand.Execute with a null target routes from the element with
                    // keyboard focus, and if no CommandBinding along that route handles
                    // CommandNewExecuting, nothing happens.
                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    // Setting Owner before Show keeps the editor above the owner window and makes
                    // it close with the owner, as WPF window ownership does.
                    processHandler.Owner = this._owner;
                    processHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewInstallationProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.InstallationProcess);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    processHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewManufacturingProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.ManufacturingProcess);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    processHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewSellingProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    // Full selling process; the short selling entry below uses the same process
                    // type through a different handler.
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.SellingProcess);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    processHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewShortSellingProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    // Uses ShortProcessHandler with the selling type, the Confirmation variation
                    // and the current client from the data collection, rather than the full
                    // ProcessHandler.
                    Handler.ShortProcessHandler processHandler = new Handler.ShortProcessHandler(this._dataCollection, ProcessType.SellingProcess, ProcessVariation.Confirmation, this._dataCollection.CurrentClient);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    processHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewRentFromSupplierProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    // The rent-from-supplier entry maps to ProcessType.CharterProcess.
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.CharterProcess);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    processHandler.ShowDialog();

                    // After the supplier rental editor closes, the data queue is drained before
                    // the article grid is refreshed, so the grid reflects queued changes. ShowDialog()
                    // blocks until the editor is closed, so this refresh runs after it is saved.
                    this._dataCollection.WaitForQueue();
                    // TabManager.Instance receives the owner, thread utilities and data
                    // collection; only the Article tab's grid is refreshed.
                    TabManager.Instance(this._owner, this._threadUtilities, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewPurchaseFromSupplierProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.PurchaseProcess);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    // Same modal pattern as the supplier rental entry but with
                    // ProcessType.PurchaseProcess; the article grid is refreshed only after
                    // ShowDialog returns and WaitForQueue completes.
                    processHandler.ShowDialog();

                    this._dataCollection.WaitForQueue();
                    TabManager.Instance(this._owner, this._threadUtilities, this._dataCollection).RefreshDataGrid(TabManagerTabs.Article);
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewLetterProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    // The letter handler takes only the data collection and no process type.
                    Handler.ProcessLetterHandler processLetterHandler = new Handler.ProcessLetterHandler(this._dataCollection);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processLetterHandler, null);

                    processLetterHandler.Owner = this._owner;
                    processLetterHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewServiceProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    // Service processes open non-modally, so no grid refresh follows here.
                    Handler.ProcessHandler processHandler = new Handler.ProcessHandler(this._dataCollection, ProcessType.ServiceProcess);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(processHandler, null);

                    processHandler.Owner = this._owner;
                    processHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CommandNewAbsenceProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (this.IsEnabled)
                {
                    // The absence window opens with no preset person; the vacation inquiry below
                    // instead passes the connected person.
                    Handler.AbsenceProcessHandler absenceProcessHandler = new Handler.AbsenceProcessHandler(this._dataCollection);

                    if (this.CommandNewExecuting != null)
                        this.CommandNewExecuting.Execute(absenceProcessHandler, null);

                    absenceProcessHandler.Owner = this._owner;
                    absenceProcessHandler.Show();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        private void CommandNewVacationInquiryProcessExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Looks up the Person mapped to the current user's hash code in PersonUser and
                // loads that person's synchronize relations; if the lookup fails, the exception is
                // caught and logged below.
                List<PersonSynchronizeRelation> personSyncRelations = this._dataCollection.GetPersonSynchronizeRelationsForPerson(this._dataCollection.PersonUser[this._dataCollection.CurrentUser.Hashcode]);
                // Keeps only relations in which both persons are set, so the Person1 and Person2
                // accesses below cannot dereference null.
                personSyncRelations = personSyncRelations.Where(r => r.Person1 != null && r.Person2 != null).ToList();
                // The relation check runs before the IsEnabled check, so the no-relation popup
                // appears even when this control is disabled.
                if (personSyncRelations.Any())
                {

                    if (this.IsEnabled)
                    {
                        // Uses only the first remaining relation. The connected person is Person1
                        // unless Person1's hash code equals the current user's hash code, in which
                        // case it is Person2; e.g. with CurrentUser.Hashcode 7 and a relation
                        // (Person1 hash 7, Person2 hash 12), the window opens for the person with
                        // hash 12.
                        Person connectedPerson = personSyncRelations.FirstOrDefault().Person1;

                        if (connectedPerson.Hashcode == this._dataCollection.CurrentUser.Hashcode)
                        {
                            connectedPerson = personSyncRelations.FirstOrDefault().Person2;
                        }

                        Handler.AbsenceProcessHandler absenceProcessHandler = new Handler.AbsenceProcessHandler(this._dataCollection, connectedPerson, true);
                        // Person and transport selection are disabled, so the window stays tied to
                        // the connected person passed to the constructor.
                        absenceProcessHandler.ButtonSelectPerson.IsEnabled = false;
                        absenceProcessHandler.ButtonSelectTransport.IsEnabled = false;

                        // The absence type is fixed to Vacation and locked both as read-only and
                        // as disabled.
                        absenceProcessHandler.ComboBoxAbsenceType.SelectedItem = AbsenceProcessType.Vacation;
                        absenceProcessHandler.ComboBoxAbsenceType.IsReadOnly = true;
                        absenceProcessHandler.ComboBoxAbsenceType.IsEnabled = false;
                        // Preselects start index 0/0 and end index 23/59; for these indexes to
                        // select an item, the end hour list needs at least 24 entries and the end
                        // minute list at least 60.
                        absenceProcessHandler.ComboBoxStartHours.SelectedIndex = 0;
                        absenceProcessHandler.ComboBoxStartMinutes.SelectedIndex = 0;
                        absenceProcessHandler.ComboBoxEndHours.SelectedIndex = 23;
                        absenceProcessHandler.ComboBoxEndMinutes.SelectedIndex = 59;
                        // Here CommandNewExecuting is raised after the presets, so listeners
                        // receive an already configured window.
                        if (this.CommandNewExecuting != null)
                            this.CommandNewExecuting.Execute(absenceProcessHandler, null);

                        absenceProcessHandler.Owner = this._owner;
                        absenceProcessHandler.Show();
                    }
                }
                else
                {

                    // Shown when no usable relation exists; the message and headline come from the
                    // configuration's translation collection rather than from ControlTranslator.
                    PopupControls.InformationDialogue(this._owner, this._dataCollection.Configuration, this._dataCollection.Configuration.TranslationCollection.GetTranslation("PopupNoSynchronizeRelationsMessage"), this._dataCollection.Configuration.TranslationCollection.GetTranslation("PopupNoSynchronizeRelationsHeadline"));
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Opens a new process window by type without the CanExecute rights checks, the IsEnabled
        /// check, CommandNewExecuting or a catch, so exceptions reach the caller. Letter and
        /// absence types get their dedicated handlers and return early; every other type uses
        /// ProcessHandler.
        /// </summary>
        private void NewProcess(ProcessType processType, ProcessVariation processVariation = null, EventHandler handlerClosedEvent = null)
        {
            //ProcessLetter --> Brief
            if (processType == ProcessType.LetterProcess)
            {
                Handler.ProcessLetterHandler processLetterHandler = new Handler.ProcessLetterHandler(this._dataCollection);
                // The optional Closed handler is attached before Show, so it is in place for every
                // way the window can close.
                if (handlerClosedEvent != null)
                    processLetterHandler.Closed += handlerClosedEvent;

                processLetterHandler.Owner = this._owner;
                processLetterHandler.Show();
                return;
            }
            if (processType == ProcessType.AbsenceProcess)
            {
                Handler.AbsenceProcessHandler absenceProcessHandler = new Handler.AbsenceProcessHandler(this._dataCollection);
                if (handlerClosedEvent != null)
                    absenceProcessHandler.Closed += handlerClosedEvent;

                absenceProcessHandler.Owner = this._owner;
                absenceProcessHandler.Show();
                return;
            }

            Handler.ProcessHandler processHandler = null;
            // A variation is passed only when it is non-null and not Undefined; e.g.
            // NewProcess(ProcessType.SellingProcess, ProcessVariation.Confirmation) uses the
            // three-argument constructor, while null or Undefined falls back to the two-argument
            // one.
            if (processVariation != null && processVariation != ProcessVariation.Undefined)
            {
                processHandler = new Handler.ProcessHandler(this._dataCollection, processType, processVariation);
            }
            else
                processHandler = new Handler.ProcessHandler(this._dataCollection, processType);

            // The Closed handler is attached the same way as in the letter and absence branches,
            // before Owner is set and the window is shown.
            if (handlerClosedEvent != null)
                processHandler.Closed += handlerClosedEvent;

            processHandler.Owner = this._owner;
            processHandler.Show();
        }
        #endregion
    }
}
