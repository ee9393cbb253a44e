/*
 * Dialog that links a set of source positions to another process and to matching positions inside
 * it. A constructor stores the data collection, the positions and the process handler manager,
 * then runs Initialize to set up grid columns, command bindings and captions. It then preselects a
 * process, either one found through the positions' linked process hashcode or one passed in.
 * Choosing a process through the manager fills the lower grid with that process's positions whose
 * article matches a source position, and the user ticks targets there. Save connects each source
 * position to ticked targets with the same article or to a newly created one, may transfer prices
 * and assign supplies, sets each source's LinkedProcess, sets Saved and closes.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Buttons;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using IxriNo.Visuals.Models;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Resources;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Interaktionslogik für SelectLinkedOrderPositionChooseHandler.xaml
    /// </summary>
    public partial class SelectLinkedOrderPositionChooseHandler : Window
    {
        /// <summary>
        /// Shared by every method here: it supplies the configuration for columns, rights and
        /// translations, the settings, the current user and the process lookup by hashcode.
        /// </summary>
        DataCollection _dataCollection;

        #region Properties

        /// <summary>
        /// Public command fields. HandleCommandBindings binds them to their handlers and to the
        /// Choose, Edit and Remove buttons.
        /// </summary>
        public RoutedCommand CommandSelectProcess = new RoutedCommand();
        public RoutedCommand CommandEditProcess = new RoutedCommand();
        public RoutedCommand CommandRemoveProcess = new RoutedCommand();


        /// <summary>
        /// Bound to ButtonSave and ButtonCancel in HandleCommandBindings.
        /// </summary>
        RoutedCommand CommandSave = new RoutedCommand();
        RoutedCommand CommandCancel = new RoutedCommand();

        #endregion
        #region Properties
        /// <summary>
        /// Becomes true only after CommandSave_Executed has run through all source positions
        /// without an exception. Cancel, close or a logged failure leave it false, so the opener
        /// can tell whether links were written.
        /// </summary>
        public bool Saved { get; set; }

        /// <summary>
        /// A null value disables Edit, Remove and Save through their CanExecute handlers.
        /// </summary>
        public Process SelectedProcess{ get; set; }
        /// <summary>
        /// Shown in the upper grid. On save, every entry is passed to ConnectPositions and gets
        /// LinkedProcess set.
        /// </summary>
        public List<Position> SourcePositions { get; set; }

        /// <summary>
        /// Wrapped positions of SelectedProcess shown in the lower grid. An entry's IsSelected flag
        /// makes it an explicit target on save.
        /// </summary>
        public List<SelectionHelper<Position>> SelectablePositions { get; set; }

        /// <summary>
        /// Used to show the process selection dialog and to open the selected process for editing.
        /// </summary>
        public IProcessHandlerManager ProcessHandlerManager { get; set; }
        #endregion
        #region Constructors
        /// <summary>
        /// Preselects the process the positions already point to: the first non-empty
        /// LinkedProcessHashcode among them is used as the key into dataCollection.Processes.
        /// </summary>
        public SelectLinkedOrderPositionChooseHandler(DataCollection dataCollection, List<Position> orderPositions, IProcessHandlerManager manager)
        {
            InitializeComponent();
            _dataCollection = dataCollection;
            SourcePositions = orderPositions;
            SelectablePositions = new List<SelectionHelper<Position>>();

            // For hashcodes null, "" and "abc" in that order, the result is "abc". When none is
            // set, hascode stays null and no process is preselected.
            string hascode = orderPositions.Select(p => p.LinkedProcessHashcode).Where(s => !string.IsNullOrEmpty(s)).FirstOrDefault();
            Process selected = null;
            if (!string.IsNullOrEmpty(hascode))
            {
                selected = dataCollection.Processes[hascode];
            }
            ProcessHandlerManager = manager;
            // Initialize has to run first because it renders the columns and binds the empty list.
            // ProcessSelected then replaces that list with the filtered positions of the
            // preselected process.
            Initialize();
            if (selected != null)
            {
                ProcessSelected(selected);
            }
        }

        /// <summary>
        /// Same setup as the other constructor, but the preselected process is passed in. A null
        /// linkedProcess leaves the dialog with no selection.
        /// </summary>
        public SelectLinkedOrderPositionChooseHandler(DataCollection dataCollection,List<Position> orderPositions, Process linkedProcess, IProcessHandlerManager manager)
        {
            
            InitializeComponent();
            _dataCollection = dataCollection;
            SourcePositions = orderPositions;
            SelectablePositions = new List<SelectionHelper<Position>>();
            ProcessHandlerManager = manager;
            Initialize();
            if (linkedProcess != null)
            {
                ProcessSelected(linkedProcess);
            }
        }
        #endregion

        #region Initialize

        /// <summary>
        /// The upper grid uses LinkedSourcePositionColumns and the lower grid
        /// LinkedOrderPositionColumns from the configuration. Both grids then get their lists,
        /// followed by the command bindings and the translated captions.
        /// </summary>
        public void Initialize()
        {
            DataGridControls.RenderDataGridColumns(DataGridSelectedPositions, _dataCollection.Configuration.LinkedSourcePositionColumns, true, 0);
            DataGridControls.RenderDataGridColumns(DataGridPositions, _dataCollection.Configuration.LinkedOrderPositionColumns, true, 0);
            DataGridSelectedPositions.ItemsSource = SourcePositions;
            DataGridPositions.ItemsSource = SelectablePositions;
            HandleCommandBindings();
            TranslateControls();
        }
        #endregion

        #region Event Handling

        #region CommandBindings

        #region Methods

        /// <summary>
        /// Sets the window title and captions from translation keys through the ControlTranslator
        /// for this data collection.
        /// </summary>
        private void TranslateControls()
        {
            ControlTranslator translator = ControlTranslator.Instance(_dataCollection);
            translator.TranslateWindow(this, "TitleSelectLinkedOrderPositionChooseHandler");
            translator.TranslateLabel(QuestionLabel, "InfoMessageSelectConnectedPosition");

            translator.TranslateLabel(LabelProcess, "FormProcess");

            translator.TranslateLabel(LabelSourcePosition, "FormSourcePositions");
            translator.TranslateLabel(LabelConnectedPosition, "FormConnectedPosition");
            translator.TranslateButton(ButtonSave,"ButtonSave");
            translator.TranslateButton(ButtonCancel,"ButtonCancel");
        }

        /// <summary>
        /// Handles the command bindings
        /// </summary>
        private void HandleCommandBindings()
        {
            // Select Process Binding
            CommandBinding bindingSelectContact = new CommandBinding(this.CommandSelectProcess, this.CommandSelectProcess_Executed, this.CanSelectProcess);
            this.CommandBindings.Add(bindingSelectContact);

            // Assigning the command lets WPF enable the button only while the binding's CanExecute
            // handler allows it. The same holds for the buttons below.
            this.ButtonChooseProcess.Command = this.CommandSelectProcess;

            // Edit Process Binding
            CommandBinding bindingEditContact = new CommandBinding(this.CommandEditProcess, this.CommandEditProcess_Executed, this.CanEditProcess);
            this.CommandBindings.Add(bindingEditContact);
            this.ButtonEditProcess.Command = this.CommandEditProcess;

            // Remove Process Binding
            CommandBinding bindingRemoveContact = new CommandBinding(this.CommandRemoveProcess, this.CommandRemoveProcess_Executed, this.CanRemoveProcess);
            this.CommandBindings.Add(bindingRemoveContact);
            this.ButtonRemoveProcess.Command = this.CommandRemoveProcess;

            // Save Binding
            CommandBinding bindingSave = new CommandBinding(this.CommandSave, this.CommandSave_Executed, this.CanSave);
            this.CommandBindings.Add(bindingSave);
            this.ButtonSave.Command = this.CommandSave;

            // Cancel
            CommandBinding bindingCancel = new CommandBinding(this.CommandCancel, this.CommandCancel_Executed);
            // This binding has no CanExecute handler, so WPF treats Cancel as always executable.
            this.CommandBindings.Add(bindingCancel);
            this.ButtonCancel.Command = this.CommandCancel;
        }

        /// <summary>
        /// Determins if the SelectProcess command can be executed
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">CanExecuteRoutedEventArgs</param>
        private void CanSelectProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // check base rights
            e.CanExecute = UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "READ");
        }

        /// <summary>
        /// Edit needs both a selected process and the PROCESS EDIT right.
        /// </summary>
        private void CanEditProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            // check base rights
            e.CanExecute = SelectedProcess != null && UserRightsController.ProoveUserRight(this._dataCollection.Configuration, this._dataCollection.CurrentUser.CombinedRightsBitMask, "PROCESS", "EDIT");
        }

        /// <summary>
        /// Remove needs only a selected process; no user right is checked.
        /// </summary>
        private void CanRemoveProcess(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedProcess != null;
        }

        /// <summary>
        /// Save is enabled as soon as a process is selected, even with nothing ticked. In that case
        /// each source gets a newly created target.
        /// </summary>
        private void CanSave(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = SelectedProcess != null;
        }

        /// <summary>
        /// The SelectProcess Command is executed. A selection window is shown.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CommandSelectProcess_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                Process selectedProcess = null;
                // The processes offered depend on the variation of the first source position's
                // process. Order, Inquiry and IncomingInvoice sources pick a Confirmation, or an
                // Offer when AllowOrderingOffer is set. Confirmation sources, and Offer sources
                // when that setting is on, pick an Order or Inquiry. The remaining source
                // positions are not checked.
                if (this.SourcePositions != null && this.SourcePositions.FirstOrDefault().Process != null)
                {
                    if(this.SourcePositions.FirstOrDefault().Process.ProcessVariation.In(ProcessVariation.Order, ProcessVariation.Inquiry,ProcessVariation.IncomingInvoice))
                    {
                        selectedProcess = ProcessHandlerManager.SelectProcess(this, _dataCollection,process => process.ProcessVariation == ProcessVariation.Confirmation || (_dataCollection.IxriNoSettings.AllowOrderingOffer && process.ProcessVariation == ProcessVariation.Offer));
                    }
                    else if(this.SourcePositions.FirstOrDefault().Process.ProcessVariation == ProcessVariation.Confirmation || (_dataCollection.IxriNoSettings.AllowOrderingOffer && this.SourcePositions.FirstOrDefault().Process.ProcessVariation == ProcessVariation.Offer))
                    {
                        selectedProcess = ProcessHandlerManager.SelectProcess(this, _dataCollection, process => process.ProcessVariation.In(ProcessVariation.Order,ProcessVariation.Inquiry));
                    }
                }
                // Not called when the selection window returns null or no variation matches. In
                // that case the current selection, text box and grid are kept.
                if (selectedProcess != null)
                {
                    ProcessSelected(selectedProcess);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
        /// <summary>
        /// Makes the process the current selection and rebuilds the lower grid. A null argument
        /// clears SelectedProcess but leaves the text box and the grid unchanged.
        /// </summary>
        private void ProcessSelected(Process process)
        {
            SelectedProcess = process;
            if (SelectedProcess != null)
            {
                // Set Text
                this.TextBoxProcess.Text = SelectedProcess.ToString();
                // Positions are loaded only when PositionsLoaded is false, so reselecting the same
                // process does not load them again.
                if (!SelectedProcess.PositionsLoaded) SelectedProcess.Load(true, true, false, false, false, false, false, false, false, false, false);
                // Keeps only positions that have an ArticleSummary equal (==) to that of some
                // source position. Null entries in SourcePositions yield null through ?. and
                // cannot match. Example: with sources of articles A and B, and process positions
                // A, C and one without an article, only A is listed.
                SelectablePositions = SelectedProcess.Positions.Where(p => p.ArticleSummary != null && SourcePositions.Any(sp=>sp?.ArticleSummary == p.ArticleSummary)).ToList().CreateSelectableObjectList(sh => sh.ArticleSummary != null, sh => true);
                // The grid must be rebound because a new list object was assigned, and the grid
                // would otherwise keep the old one.
                this.DataGridPositions.ItemsSource = SelectablePositions;
            }

        }
        /// <summary>
        /// The EditProcess Command is executed. The selected Process will be opened in edit mode
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CommandEditProcess_Executed(object sender, RoutedEventArgs e /* Parameterliste wie im Delegate Method*/)
        {
            try
            {
                if (SelectedProcess != null)
                {
                    ProcessHandlerManager.OpenProcess(this, _dataCollection, SelectedProcess);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// The RemoveProcess Command is executed. The link to the selected Process will be removed.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CommandRemoveProcess_Executed(object sender, RoutedEventArgs e /* Parameterliste wie im Delegate Method*/)
        {
            try
            {
                // Runs only after the user confirms the delete dialog. Nothing is written to the
                // positions here; clearing SelectedProcess disables Save, Edit and Remove.
                if (PopupControls.DialogueDeleteObject(this,_dataCollection.Configuration,_dataCollection.Configuration.TranslationCollection.GetTranslation("ProcessLink")) == MessageBoxResult.OK)
                {
                    SelectedProcess = null;
                    this.TextBoxProcess.Text = String.Empty;
                    // SelectablePositions still holds the old list, but Save stays disabled until
                    // a new process is chosen, and that choice replaces the list.
                    this.DataGridPositions.ItemsSource = null;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }
        
        /// <summary>
        /// The Cancel Command is executed. The SelectLinkedOrderPositionChooseHandler will be closed.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void CommandCancel_Executed(object sender, ExecutedRoutedEventArgs e /* Parameterliste wie im Delegate Method*/)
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

        /// <summary>
        /// The Save Command is executed. The source positions are connected to the selected positions and the SelectLinkedOrderPositionChooseHandler will be closed.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">ExecutedRoutedEventArgs</param>
        private void CommandSave_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            try
            {
                bool existingPositionConnected = false;
                bool createdPositionConnected = false;
                List<Position> targetPositions = new List<Position>();
                // Rereads the helpers from the grid items so that the IsSelected flags reflect the
                // user's ticks. ConnectPositions later checks this same list.
                SelectablePositions = DataGridPositions.Items.Cast<SelectionHelper<Position>>().ToList();
                foreach (var selectablePosition in SelectablePositions)
                {
                    if (selectablePosition.IsSelected)
                    {
                        targetPositions.Add(selectablePosition.Content);
                    }
                }
                // targetPositions is passed by ref and grows inside ConnectPositions, so a target
                // created for one source is reused by later sources with the same article.
                // Example: with two sources of article A and no ticked target, the first source
                // creates target T and the second connects to T.
                foreach (var sourcePosition in SourcePositions)
                {
                    ConnectPositions(sourcePosition, ref targetPositions, ref existingPositionConnected, ref createdPositionConnected);
                    // This is set even when ConnectPositions did nothing because the process is
                    // deleted or archived or the source has no process.
                    sourcePosition.LinkedProcess = SelectedProcess;
                }

                // Reached only when no connection threw. After an exception, it is logged and the
                // window stays open.
                this.Saved = true;
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// First connects the source's process to SelectedProcess, then the source position to its
        /// targets, then handles price and supply. Nothing happens when SelectedProcess is deleted
        /// or archived, or when the source has no process.
        /// </summary>
        private void ConnectPositions(Position sourcePosition, ref List<Position> targetPositions, ref bool existingPositionConnected, ref bool createdPositionConnected)
        {
            if (SelectedProcess != null && !SelectedProcess.IsDeleted && !SelectedProcess.IsArchived)
            {
                if (sourcePosition?.Process != null)
                {
                    // Placeholder, replaced below either by the created target or by the first
                    // matching target.
                    Position newOrderPosition = new Position();
                    bool targetCreated = false;
                    OrderConnectionController.Connect(_dataCollection, sourcePosition.Process, SelectedProcess);

                    if (targetPositions == null)
                    {
                        targetPositions = new List<Position>();
                    }
                    // Matching compares ArticleSummary with ==. Every matching target is
                    // connected, whether it was ticked or created earlier in this save, not only
                    // the first one.
                    if (targetPositions != null && targetPositions.Count() > 0 && targetPositions.Any(t => t.ArticleSummary == sourcePosition.ArticleSummary))
                    {
                        foreach (Position targetPosition in targetPositions.Where( t => t.ArticleSummary == sourcePosition.ArticleSummary))
                        {
                            OrderConnectionController.Connect(_dataCollection, sourcePosition, targetPosition);
                            existingPositionConnected = true;
                        }
                    }
                    else 
                    {
                        // With no match, a new position is created in SelectedProcess and added to
                        // the shared list so later sources with the same article find it.
                        newOrderPosition = OrderConnectionController.CreateTargetPositionForOrderConnection(_dataCollection, sourcePosition, SelectedProcess);
                        OrderConnectionController.Connect(_dataCollection, sourcePosition, newOrderPosition);
                        createdPositionConnected = true;
                        targetCreated = true;
                        targetPositions.Add(newOrderPosition);
                    }
                    // When newOrderPosition is null or has no article summary, it is replaced by
                    // the first target with the source's article. Price and supply below then
                    // concern only that one target.
                    if (newOrderPosition == null || newOrderPosition.ArticleSummary == null)
                    {
                        newOrderPosition = targetPositions.Where(tp => tp.ArticleSummary == sourcePosition.ArticleSummary).FirstOrDefault();
                        // It may be a target created for an earlier source position in this save.
                        targetCreated = !SelectablePositions.Any(sp => sp.IsSelected && sp.Content == newOrderPosition);
                    }
                    // For supply articles, the source is the first argument of the price transfer.
                    // For articles and services the arguments are swapped.
                    if (sourcePosition.PositionType == PositionType.SupplyArticle)
                    {
                        // No price is transferred when the target was created in this save.
                        if (!targetCreated)
                        {
                            OrderConnectionController.TransferOrderPriceToPlanning(sourcePosition, newOrderPosition);
                        }
                    }
                    else if (sourcePosition.PositionType.In(PositionType.Article, PositionType.Service))
                    {
                        if (!targetCreated)
                        {
                            OrderConnectionController.TransferOrderPriceToPlanning(newOrderPosition, sourcePosition);
                        }

                        // Uses the first supply found for the article at the selected process's
                        // person, otherwise adds one for that person. The target's process then
                        // gets HandleStorable. Supply articles go through neither step.
                        Supply supply = SupplyController.GetSuppliesForArticle(SelectedProcess.Person, sourcePosition.ArticleSummary).FirstOrDefault();
                        if (supply != null)
                        {
                            newOrderPosition.Supply = supply;
                        }
                        else
                        {
                            newOrderPosition.Supply = SupplyController.AddSupplyForSupplier(SelectedProcess.Person, sourcePosition.ArticleSummary);
                        }
                        newOrderPosition.Process.HandleStorable();
                    }
                }
            }
        }

        #endregion

        #region Window

        /// <summary>
        /// Handles the selection in DataGridSelectedPositions. The positions with the same article are selected in DataGridPositions.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">SelectionChangedEventArgs</param>
        private void DataGridSelectedPositions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Changes only the row selection of the lower grid. Rows whose article equals that
                // of the upper grid's SelectedItem become selected.
                this.DataGridPositions.SelectedItems.Clear();
                if (DataGridSelectedPositions.SelectedItems != null)
                {
                    // Only SelectedItem, the first selected source row, is matched, even when
                    // several source rows are selected.
                    foreach (SelectionHelper<Position> item in this.DataGridPositions.Items.Cast<SelectionHelper<Position>>().Where(i => (( Position)this.DataGridSelectedPositions.SelectedItem).ArticleSummary == i.Content.ArticleSummary))
                    {
                        this.DataGridPositions.SelectedItems.Add(item);

                    }
                }
                else
                {
                    this.DataGridPositions.SelectedItems.Clear();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the click event on the ButtonClose Button. The window will be closed.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without setting Saved, just like Cancel.
                this.Close();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        #region Window_Loaded

        /// <summary>
        /// Handles the loading of the HandlerWindow. The splash screen is stopped and the window is activated.
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">RoutedEventArgs</param>
        private void Window_Loaded(object sender, RoutedEventArgs e /* Parameterliste wie im Delegate Method*/)
        {
            try
            {
                // Stops the splash screen, then brings this dialog to the front.
                SplashScreenFactory.StopSplashScreen(true,null);
                this.Activate();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void Window_Closed(object sender, EventArgs e /* Event */)
        {
            try
            {
                // After closing, the owner window is activated again when one is set.
                if (this.Owner != null)
                {
                    this.Owner.Activate();
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }


        #endregion
        #endregion
        #endregion
    }
}
