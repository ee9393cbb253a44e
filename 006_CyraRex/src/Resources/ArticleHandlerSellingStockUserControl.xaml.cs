/*
 * Provides the stock page of the article editor: it lists the article's serials, lets the user
 * add, edit, delete and transfer them, and writes everything back when the parent calls Save. The
 * parent must call Initialize first, which stores the session DataCollection and owner window,
 * renders the grid, translates labels and binds the commands. It then calls AugmentForm to load an
 * ArticleSummary, and finally Save. Between AugmentForm and Save, edits collect in private lists
 * (working serials, removed serials, pending storables and history entries), so most changes are
 * only persisted by Save. The exception is the transfer command, which stores its result at once.
 * The two embedded price and warehouse user controls are driven through the same Initialize,
 * AugmentForm, EnableReadOnlyForm and Save sequence.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Controller.Actions;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for ArticleHandlerSellingStockUserControl.xaml
    /// </summary>
    public partial class ArticleHandlerSellingStockUserControl : UserControl
    {
        #region FIELDS

        /// <summary>
        /// Working list of the summary's non-deleted serials; AugmentForm refills it, the dialogs
        /// change it, and Save copies it back into the summary.
        /// </summary>
        private readonly List<Serial> _serials = new List<Serial>();
        /// <summary>
        /// Serials deleted in this session that already exist in storage (IsStored); Save flags
        /// them IsDeleted and hands them to storage. Serials that were never stored are dropped
        /// without landing here.
        /// </summary>
        private readonly List<Serial> _removedSerials = new List<Serial>();
        /// <summary>
        /// Storables collected by ArticleTransferController.TransferSerialArticle during add and
        /// edit; they are stored in one pass at the end of Save and then cleared.
        /// </summary>
        private List<IStorableBase> _storbalesToStore = new List<IStorableBase>();

        /// <summary>
        /// Routed commands bound in HandleCommandBindings to the buttons and to the grid's context
        /// menu.
        /// </summary>
        public RoutedCommand CommandNewSerial = new RoutedCommand();
        public RoutedCommand CommandEditSerial = new RoutedCommand();
        public RoutedCommand CommandDeleteSerial = new RoutedCommand();
        public RoutedCommand CommandTransferSerial = new RoutedCommand();


        /// <summary>
        /// Set in Initialize; CanExecute handlers, dialogs and RefreshDataGrid all read it, so
        /// nothing else works before Initialize runs.
        /// </summary>
        private DataCollection _dataCollection;
        private Window _owner;
        /// <summary>
        /// Summary loaded by AugmentForm; the add, remove and transfer handlers check it for null
        /// and show a popup instead when it is missing.
        /// </summary>
        private ArticleSummary _currentSummary;
        /// <summary>
        /// History entries prepared by the add, edit and delete handlers; they are only written to
        /// the history in Save.
        /// </summary>
        private List<History> _historyToWrite;
        
        #endregion

        /// <summary>
        /// The constructor only builds the XAML tree and empty lists; everything that needs session
        /// data waits for Initialize.
        /// </summary>
        public ArticleHandlerSellingStockUserControl()
        {
            InitializeComponent();
            
            _serials = new List<Serial>();
            _removedSerials = new List<Serial>();
            _historyToWrite = new List<History>();
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Wires each command to its handler and, where given, a rights check, then builds the
        /// grid's context menu from the same commands. It is called from Initialize after
        /// _dataCollection is set, because both the context menu and the CanExecute handlers read
        /// it.
        /// </summary>
        public void HandleCommandBindings()
        {
            Dictionary<string, RoutedCommand> contextMenuCommands = new Dictionary<string, RoutedCommand>();

            // New and Delete are gated by CanChangeStock. Edit is registered without a CanExecute
            // handler, so WPF treats it as always executable.
            CommandBinding commandBinding1 = new CommandBinding(CommandNewSerial, ButtonNewSerial_Click, CanChangeStock);
            this.CommandBindings.Add(commandBinding1);
            this.ButtonNewSerial.Command = CommandNewSerial;
            contextMenuCommands.Add("CommandNew", CommandNewSerial);

            // command Edit
            CommandBinding commandBinding2 = new CommandBinding(CommandEditSerial, ButtonEditSerial_Click);
            this.CommandBindings.Add(commandBinding2);
            this.ButtonEditSerial.Command = CommandEditSerial;
            contextMenuCommands.Add("CommandEdit", CommandEditSerial);

            // command Delete
            CommandBinding commandBinding3 = new CommandBinding(CommandDeleteSerial, ButtonDeleteSerial_Click, CanChangeStock);
            this.CommandBindings.Add(commandBinding3);
            this.ButtonDeleteSerial.Command = CommandDeleteSerial;
            contextMenuCommands.Add("CommandDelete", CommandDeleteSerial);

            // command Transfer
            CommandBinding commandBinding4 = new CommandBinding(CommandTransferSerial, ButtonTransferSerial_Click, CanTransfer);
            // Transfer is gated by the TRANSFER right, and no button is assigned this command
            // here. It is only handed to the context menu, together with the other three under
            // their dictionary keys.
            this.CommandBindings.Add(commandBinding4);
            contextMenuCommands.Add("CommandTransfer", CommandTransferSerial);

            // Create ContextMenu
            this.DataGridSerials.ContextMenu = IxriNo.Visuals.ContextMenu.ModularContextMenu.GetContextMenu(this, _dataCollection, contextMenuCommands);
        }

        private void CanChangeStock(object sender, CanExecuteRoutedEventArgs e)
        {
            // Asks UserRightsController whether the current user's combined rights bitmask grants
            // CHANGE_STOCK in the ARTICLE area; WPF re-queries this to enable or disable the New
            // and Delete buttons.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "CHANGE_STOCK");
        }

        private void CanTransfer(object sender, CanExecuteRoutedEventArgs e)
        {
            // Same check as CanChangeStock but for the TRANSFER right, used only by the transfer
            // command.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "ARTICLE", "TRANSFER");
        }

        /// <summary>
        /// Initializes the form for stockhandling with all the information that is known at this point.
        /// </summary>
        /// <param name="owner">The parent form who is responsible for this usercontrol</param>
        /// <param name="dataCollection">The DataCollection for this session</param>
        /// <param name="articleType">The type of article for this form</param>
        public void Initialize(Window owner, DataCollection dataCollection, ArticleType articleType)
        {
            // Assigned first, because the child controls, the column rendering, Translate and
            // HandleCommandBindings below all depend on the session data.
            _dataCollection = dataCollection;            
            _owner = owner;

            // Initialize the pricehandling user controls
            ArticleHandlerSellingMultiAmountUserControl.Initialize(owner, dataCollection, articleType, true);
            // The embedded price controls are initialised with the same owner and session; the
            // multi-amount control also gets the article type and a flag of true.
            ArticleHandlerSellingWarehouseArticleUserControl.Initialize(owner, dataCollection);

            // Checking or unchecking "hide delivered" both route to the same handler, which just
            // rebuilds the grid with the current filter.
            CheckboxHideDelivered.Checked += CheckBoxHideDelivered_Checked;
            CheckboxHideDelivered.Unchecked += CheckBoxHideDelivered_Checked;

            // Columns are cleared before rendering, so the grid holds only the columns defined by
            // Configuration.SerialColumns.
            DataGridSerials.Columns.Clear();
            DataGridControls.RenderDataGridColumns(DataGridSerials, _dataCollection.Configuration.SerialColumns, true, 0);

            // Rental articles do not show serials, so the whole serial section is collapsed.
            if (articleType == ArticleType.Rental)
            {
                DisableSerials();
            }

            // Translation runs after the grid setup and before the commands are bound; the button
            // Text and ToolTip values it sets are independent of the command bindings.
            Translate(dataCollection);

            HandleCommandBindings();

            // Restriction checks run last, after everything else has set up the controls.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Disables the serials grid
        /// </summary>
        private void DisableSerials()
        {
            // Collapsing the panel alone would leave its grid rows reserving space, so rows 1 and
            // 2 of MainGrid are also set to zero height.
            SerialsGrid.Visibility = System.Windows.Visibility.Collapsed;
            MainGrid.RowDefinitions[1].Height = new GridLength(0);
            MainGrid.RowDefinitions[2].Height = new GridLength(0);
        }

        /// <summary>
        /// Enables restrcition controls for usercontrol form.
        /// </summary>
        private void EnableRestrictionChecks()
        {
            // Applies RestrictionController's restriction for the ArticleSummary.UseSerials
            // property to CheckboxUseSerials.
            RestrictionController.EnableRestrictionChecks(CheckboxUseSerials, OwnerType.ArticleSummary, nameof(ArticleSummary.UseSerials));
        }

        ///<Summary>
        ///Gets weather the form shoul be readonly or not. Used by the parent form.
        ///</Summary>
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Enables the read only form and disabled all editable controls for this
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void EnableReadOnlyForm(bool isReadOnly)
        {
            // Stored for the parent form to read; the child controls get the same flag so the
            // whole page switches together.
            IsReadOnly = isReadOnly;

            ArticleHandlerSellingMultiAmountUserControl.EnableReadOnlyForm(isReadOnly);
            ArticleHandlerSellingWarehouseArticleUserControl.EnableReadOnlyForm(isReadOnly);

            // Each control is enabled exactly when isReadOnly is false; EnableSerialForm can later
            // change the same controls when UseSerials toggles.
            DataGridSerials.IsEnabled = !(isReadOnly == true);
            ButtonNewSerial.IsEnabled = !(isReadOnly == true);
            ButtonEditSerial.IsEnabled = !(isReadOnly == true);
            ButtonDeleteSerial.IsEnabled = !(isReadOnly == true); 
            CheckboxUseSerials.IsEnabled = !(isReadOnly == true);

            // Runs after the IsEnabled assignment above, so whatever the restriction check applies
            // to CheckboxUseSerials is the last setting made.
            EnableRestrictionChecks();
        }

        /// <summary>
        /// Translates the form and all its containing items.
        /// </summary>
        /// <param name="dataCollection">The central dataCollection holding the analysis</param>
        private void Translate(DataCollection dataCollection)
        {
            // Labels and checkboxes go through the translator's control helpers, while button
            // texts and tooltips are looked up by code and assigned directly.
            var translator = ControlTranslator.Instance(dataCollection);

            translator.TranslateLabel(LabelHeadlineSerials, "FormSerials");
            translator.TranslateCheckbox(CheckboxHideDelivered, "FormHideDelivered");
            translator.TranslateCheckbox(CheckboxUseSerials, "FormUseSerials");

            ButtonNewSerial.Text = translator.TranslateCode("ButtonNew");
            ButtonNewSerial.ToolTip = translator.TranslateCode("ToolTipNewSerial");
            ButtonEditSerial.Text = translator.TranslateCode("ButtonEdit");
            ButtonEditSerial.ToolTip = translator.TranslateCode("ToolTipEditSerial");
            ButtonDeleteSerial.Text = translator.TranslateCode("ButtonDelete");
            ButtonDeleteSerial.ToolTip = translator.TranslateCode("ToolTipDeleteSerial");
        }

        /// <summary>
        /// Augments the form for stockhandling with all necessary info from the associated ArticleSummary
        /// </summary>
        /// <param name="summary">The associated Article Summary</param>
        public void AugmentForm(ArticleSummary summary)
        {
            // Kept for the dialogs and warehouse handlers, which all work against this summary
            // until the next AugmentForm call.
            _currentSummary = summary;

            // Augment the pricehandling user controls
            ArticleHandlerSellingMultiAmountUserControl.AugmentForm(summary);
            // Child controls are filled before the serial list so their displayed amounts come
            // from the same summary.
            ArticleHandlerSellingWarehouseArticleUserControl.AugmentForm(summary);

            // Cleared and refilled so repeated calls do not duplicate entries; serials already
            // flagged IsDeleted stay out of the working list.
            _serials.Clear();
            _serials.AddRange(summary.Serials.Where(s => s.IsDeleted == false));

            // The checkbox starts from the stored UseSerials flag but is overridden below.
            CheckboxUseSerials.IsChecked = summary.UseSerials;
            // Counts all of the summary's serials, including deleted ones. If there is at least
            // one, the checkbox is forced on and locked, so serial tracking cannot be switched
            // off. Example: a summary with UseSerials false and 3 serials shows the box checked
            // and disabled.
            if (summary.Serials.Count > 0)
            {
                CheckboxUseSerials.IsEnabled = false;
                CheckboxUseSerials.IsChecked = true;
            }

            // Called explicitly so the serial panel's enabled state matches the checkbox
            // regardless of any checked-event wiring.
            EnableSerialForm(CheckboxUseSerials.IsChecked.Value);

            // Shows the working list, filtered by the current "hide delivered" setting.
            RefreshDataGrid(_serials);
        }

        /// <summary>
        /// Saves the Stock Data
        /// </summary>
        /// <param name="summary">The associated ArticleSummary</param>
        public void Save(ArticleSummary summary)
        {
            // Handle the price data saving
            ArticleHandlerSellingMultiAmountUserControl.Save(summary);
            // The child price controls write their parts of the summary before the serial data is
            // replaced.
            ArticleHandlerSellingWarehouseArticleUserControl.Save(summary);

            // Handle the serials
            summary.Serials.Clear();
            // The summary's serial lists are replaced wholesale with the working lists, so any
            // serial removed in this session disappears from Serials and appears in
            // RemovedSerials.
            summary.Serials.AddRange(_serials);
            summary.RemovedSerials.Clear();
            summary.RemovedSerials.AddRange(_removedSerials);
            summary.UseSerials = CheckboxUseSerials.IsChecked.Value;

            // Handle the processes of the Serials that are new
            foreach (var serial in _serials)
            {
                // Serials created in this session are registered in the session-wide serial
                // collection; existing ones are skipped by the Contains check, so none is added
                // twice.
                if (_dataCollection.Serials.Contains(serial) == false)
                {
                    _dataCollection.Serials.Add(serial);
                }
            }

            // Removed serials leave the session collection and get IsDeleted set before the
            // storage calls below, so storage receives them already flagged.
            foreach (var serial in _removedSerials)
            {
                if (_dataCollection.Serials.Contains(serial))
                {
                    _dataCollection.Serials.Remove(serial);
                }

                serial.IsDeleted = true;
            }

            // Handle the added and removed serials, so it will be stored
            StoringProcessor.HandleStorable(_serials);
            // The kept and the removed serials are handed to storage separately, both after the
            // collection updates above.
            StoringProcessor.HandleStorable(_removedSerials);

            // Save History
            foreach (History historyEntry in _historyToWrite)
            {
                // History is written only now, so cancelling the parent form without saving leaves
                // no history entries for this session's changes.
                HistoryHandlerController.AddHistory(_dataCollection, historyEntry, true);
            }

            // Save all collected storables
            StoringProcessor.HandleStorable(_storbalesToStore);
            // Cleared after storing so a later Save does not hand the same transfer storables to
            // storage again.
            _storbalesToStore.Clear();
        }

        ///<Summary>
        ///Refreshes the DataGridd for the serials
        ///</Summary>
        public void RefreshDataGrid(List<Serial> serials)
        {
            // A null argument means "use the working list", so callers can refresh without passing
            // it.
            if (serials == null)
            {
                serials = _serials;
            }

            // Handle the hide delivered CheckBox
            List<Serial> elementsItemsource;

            // With "hide delivered" checked, only serials that are neither delivered nor archived
            // are shown; otherwise the given list is used as is.
            if(CheckboxHideDelivered.IsChecked.GetValueOrDefault())
            {
                elementsItemsource = serials.Where(s => s.IsDelivered == false && s.IsArchived == false).ToList();                
            }
            else
            {
                elementsItemsource = serials;
            }

            // Refining the Collections
            foreach (var element in elementsItemsource)
            {
                // Each serial's Process is replaced by the session's instance with the same
                // hashcode (a null Process passes a null hashcode), so the grid shows the objects
                // the session holds.
                element.Process = _dataCollection.GetProcess(element.Process?.Hashcode);

                if (string.IsNullOrEmpty(element.WarehouseStoragePlaceHashcode) == false)
                {
                    // The storage place object is resolved from its hashcode through the session's
                    // WarehouseStoragePlaces lookup; serials with an empty hashcode keep their
                    // current value.
                    element.WarehouseStoragePlace = _dataCollection.WarehouseStoragePlaces[element.WarehouseStoragePlaceHashcode];
                }
            }

            // Assign the processed collection to the ItemSource
            DataGridSerials.ItemsSource = elementsItemsource.OrderBy(s => s.SerialNumber);
            // ItemsSource is a sorted LINQ query over the list, and the serial objects were
            // changed in place above, so Items.Refresh forces the grid to re-read them.
            DataGridSerials.Items.Refresh();
        }

        #endregion

        #region PRIVATE METHODS        

        /// <summary>
        /// Handles the click of the ButtonNewSerial
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The eventArgs</param>
        private void ButtonNewSerial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The serial dialog is created for the current summary; it reports through Saved
                // and Serial after ShowDialog returns.
                ArticleSellingSerialHandler serialHandler = new ArticleSellingSerialHandler(_dataCollection, _currentSummary);
                serialHandler.Owner = _owner;
                serialHandler.ShowDialog();

                // Nothing changes unless the dialog was confirmed.
                if (serialHandler.Saved == true)
                {
                    // The summary's storage place records are updated while the new serial still
                    // carries the storage place chosen in the dialog.
                    HandleWarehouseStoragePlaceForAddedSerial(serialHandler.Serial);

                    // Handle the transfer between the warehousestorage places
                    var warehouseStoragePlaceTransfer = serialHandler.Serial.WarehouseStoragePlace;
                    
                    // The chosen place is remembered and then removed from the serial, so the
                    // transfer below books the stock from no place into the chosen one.
                    serialHandler.Serial.WarehouseStoragePlace = null;

                    //In the following transfer is only the amount for the stock transfered. that why the warehousestorage place it self is not changed.
                    ArticleTransferController.TransferSerialArticle(
                        new ArticleTransferItem()
                        { SelectedSummary = _currentSummary, SelectedSerials = serialHandler.Serial.SingleObjectToList(), TargetStoragePlace = warehouseStoragePlaceTransfer }, _storbalesToStore);

                    // The transfer may have collected the serial itself; it is taken back out
                    // because Save stores it through the working list instead.
                    _storbalesToStore.Remove(serialHandler.Serial);

                    // The serial joins the working list, gets its owning summary, and is added to
                    // the summary's own list; AddUnique there avoids a duplicate entry.
                    _serials.Add(serialHandler.Serial);
                    serialHandler.Serial.Summary = _currentSummary;
                    _currentSummary.Serials.AddUnique(serialHandler.Serial);
                    // A "created" history entry is prepared now and written in Save.
                    _historyToWrite.Add(HistoryHandlerController.PrepareHistoryCreated(_dataCollection, HistoryParticipatorType.Serial, serialHandler.Serial));
                    RefreshDataGrid(_serials);
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the addition of warehousestorage location for the added serial
        /// </summary>
        /// <param name="serial"></param>
        private void HandleWarehouseStoragePlaceForAddedSerial(Serial serial)
        {
            // Without a loaded summary nothing is booked, and the user gets the
            // warehouse-regulation save popup instead.
            if (_currentSummary != null)
            {
                // Handle the WarehouseStoragePlace of the Summary
                if (string.IsNullOrEmpty(serial.WarehouseStoragePlaceHashcode) == false)
                {
                    // A record matches only when both the storage place hashcode and the process
                    // hashcode match. Example: a serial at place P with process A does not match
                    // an existing record for P with process B, so a new record for P/A is created.
                    var warehouseStoragePlace = _currentSummary.WarehouseStoragePlaces
                        .FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == serial.WarehouseStoragePlaceHashcode && w.ProcessHashcode == serial.Process?.Hashcode);

                    // A new record is created for this summary, place and process, and is added to
                    // the summary with AddUnique.
                    if (warehouseStoragePlace == null)
                    {
                        warehouseStoragePlace = new WarehouseStoragePlaceArticle();
                        warehouseStoragePlace.ArticleSummary = _currentSummary;

                        warehouseStoragePlace.WarehouseStoragePlace = serial.WarehouseStoragePlace;
                        warehouseStoragePlace.ProcessHashcode = serial.Process?.Hashcode;
                        warehouseStoragePlace.Process = serial.Process;

                        _currentSummary.WarehouseStoragePlaces.AddUnique(warehouseStoragePlace);
                    }

                    // The serial is added to the serial list of the record's summary, and the
                    // record is marked changed so it is picked up for storing.
                    warehouseStoragePlace.ArticleSummary.Serials.Add(serial);
                    warehouseStoragePlace.HasChanged = true;
                }

                // Refreshes the multi-amount control so its displayed amounts follow the changed
                // records.
                ArticleHandlerSellingMultiAmountUserControl.AugmentForm(_currentSummary);
            }
            else
            {
                // Same popup as the other warehouse handlers use when no summary is loaded.
                PopupControls.SaveForWarehouseRegulation(_owner, _dataCollection);
            }
        }

        /// <summary>
        /// Handles the saving of warehousestorage location for the edited serial
        /// </summary>
        /// <param name="serial"></param>
        private void HandleWarehouseStoragePlaceForEditedSerial(Serial serial, WarehouseStoragePlace storagePlaceBefore, string processHashcodeBefore)
        {
            if (_currentSummary != null)
            {
                if (serial.WarehouseStoragePlace != storagePlaceBefore || serial.Process?.Hashcode != processHashcodeBefore)
                {
                    if (storagePlaceBefore != null)
                    {
                        var warehouseStoragePlace = _currentSummary.WarehouseStoragePlaces
                                        .FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == storagePlaceBefore.Hashcode && w.ProcessHashcode == processHashcodeBefore);

                        if (warehouseStoragePlace != null)
                        {
                            warehouseStoragePlace.Amount -= 1;
                            warehouseStoragePlace.HasChanged = true;
                        }
                    }

                    HandleWarehouseStoragePlaceForAddedSerial(serial);
                    
                }
                //else -> No change necessary, as the place stayed the same
            }
            else
            {
                PopupControls.SaveForWarehouseRegulation(_owner, _dataCollection);
            }
        }

        /// <summary>
        /// Handles the saving of warehousestorage location for the removed serial
        /// </summary>
        /// <param name="serial"></param>
        private void HandleWarehouseStoragePlaceForRemovedSerial(Serial serial)
        {
            if (_currentSummary != null)
            {
                // Unlike the add path, the record here is matched by storage place hashcode only,
                // so the first record for that place is used whatever its process.
                var warehouseStoragePlace = _currentSummary.WarehouseStoragePlaces
                .FirstOrDefault(w => w.WarehouseStoragePlaceHashcode == serial.WarehouseStoragePlaceHashcode);

                if (warehouseStoragePlace != null)
                {
                    // Each link in the chain is null-checked; if the record, its summary or its
                    // serial list is missing, nothing is removed, but the amount display is still
                    // refreshed.
                    if (warehouseStoragePlace.ArticleSummary != null)
                    {
                        if (warehouseStoragePlace.ArticleSummary.Serials != null)
                        {
                            warehouseStoragePlace.ArticleSummary.Serials.Remove(serial);
                            warehouseStoragePlace.HasChanged = true;
                        }
                    }
                }

                // Refreshes the multi-amount control after the removal so its amounts are current.
                ArticleHandlerSellingMultiAmountUserControl.AugmentForm(_currentSummary);
            }
            else
            {
                PopupControls.SaveForWarehouseRegulation(_owner, _dataCollection);
            }
        }

        /// <summary>
        /// Handles the cilck of the button Edit Serial
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The eventargs</param>
        private void ButtonEditSerial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSerials.SelectedItem != null)
                {
                    // The dialog works on the selected grid item. If the selection is not a
                    // Serial, the "as" cast gives null.
                    ArticleSellingSerialHandler serialHandler = new ArticleSellingSerialHandler(_dataCollection, DataGridSerials.SelectedItem as Serial);

                    serialHandler.Owner = _owner;

                    // The place before editing is captured before the dialog opens, so any change
                    // the dialog makes can be detected afterwards.
                    var serialWarehouseStoragePlaceBefore = serialHandler.Serial.WarehouseStoragePlace;

                    serialHandler.ShowDialog();

                    if (serialHandler.Saved == true)
                    {
                        // Handle the transfer between the warehousestorage places
                        var warehousestorageplaceAfter = serialHandler.Serial.WarehouseStoragePlace;
                        // The old place is put back on the serial so the transfer below moves the
                        // stock from the old place to the new one, instead of finding the serial
                        // already at its target.
                        serialHandler.Serial.WarehouseStoragePlace = serialWarehouseStoragePlaceBefore;

                        // The transfer only runs when the dialog changed the storage place; edits
                        // to other fields skip it.
                        if (serialWarehouseStoragePlaceBefore != warehousestorageplaceAfter)
                        {
                            //In the following transfer is only the amount for the stock transfered. that why the warehousestorage place it self is not changed.
                            ArticleTransferController.TransferSerialArticle(
                                new ArticleTransferItem()
                                { SelectedSummary = _currentSummary, SelectedSerials = serialHandler.Serial.SingleObjectToList(), TargetStoragePlace = warehousestorageplaceAfter }, _storbalesToStore);
                        }

                        // Keeps the edited serial out of the collected storables; it is already in
                        // the working list that Save stores.
                        _storbalesToStore.Remove(serialHandler.Serial);

                        RefreshDataGrid(_serials);
                        // An "edited" history entry is queued for Save, after the grid has been
                        // refreshed.
                        _historyToWrite.Add(HistoryHandlerController.PrepareHistoryEdited(_dataCollection, HistoryParticipatorType.Serial, serialHandler.Serial));
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the click of the ButtonDeleteSerial
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The eventargs</param>
        private void ButtonDeleteSerial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSerials.SelectedItem != null)
                {
                    // Deletion only proceeds after the user confirms the delete dialogue with OK.
                    if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, OwnerType.Serial.DisplayName) == MessageBoxResult.OK)
                    {
                        // Every selected row is processed, not just the focused one. Each serial
                        // leaves the working list and its storage place record, and gets a
                        // "deleted" history entry.
                        foreach (Serial serial in DataGridSerials.SelectedItems)
                        {
                            _serials.Remove(serial);
                            HandleWarehouseStoragePlaceForRemovedSerial(serial);

                            // Only serials that already exist in storage need a deletion record;
                            // serials added and deleted in the same session are simply dropped.
                            if (serial.IsStored == true)
                            {
                                _removedSerials.Add(serial);
                            }

                            _historyToWrite.Add(HistoryHandlerController.PrepareHistoryDeleted(_dataCollection, HistoryParticipatorType.Serial, serial));
                        }

                        RefreshDataGrid(_serials);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the click of the ButtonTransferSerial
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The eventargs</param>
        private void ButtonTransferSerial_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSerials.SelectedItem != null)
                { 
                    // The user first picks a target storage place in a separate dialog; cancelling
                    // it leaves everything unchanged.
                    WarehouseStoragePlaceChooseHandler storagePlaceHandler = new WarehouseStoragePlaceChooseHandler(_dataCollection);
                    storagePlaceHandler.Owner = _owner;
                    storagePlaceHandler.ShowDialog();

                    if(storagePlaceHandler.Saved == true)
                    {
                        WarehouseStoragePlace selectedPlace = storagePlaceHandler.SelectedObject;
                        // The transfer covers all selected serials of the current summary, moving
                        // them to the chosen place.
                        ArticleTransferItem transferItem = new ArticleTransferItem()
                        {
                            SelectedSummary = _currentSummary,
                            SelectedSerials = DataGridSerials.SelectedItems.Cast<Serial>().ToList(),
                            TargetStoragePlace = selectedPlace
                        };
                        if(transferItem.SelectedSerials.Count == 0)
                        {
                            transferItem.SelectedSerials = _serials.ToList();
                        }
                                                                       
                        // Unlike add and edit, the transfer is stored at once: the action runs
                        // through ControllerActionExecuter and its resulting storables go straight
                        // to StoringProcessor instead of waiting for Save.
                        StoringProcessor.HandleStorable(ControllerActionExecuter.Execute<TransferArticlesAction, ArticleTransferItem> (transferItem).StorablesToStore);                        

                        RefreshDataGrid(_serials);
                        // The grid and the multi-amount control are refreshed so they show the
                        // serials' new places and amounts.
                        ArticleHandlerSellingMultiAmountUserControl.AugmentForm(_currentSummary);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Handles the doubleClick in the ListBox
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The Mouse Event Args</param>
        private void DataGridSerials_MouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {
            // Runs the edit command with no target; WPF then routes it from the element that has
            // keyboard focus, which after a double-click lies inside this control, so it reaches
            // the edit binding here.
            CommandEditSerial.Execute(null, null);
        }

        /// <summary>
        /// Handles the Event when the Checkbox CheckBoxHideDelivered is checked.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="a">Th eRoutedEventArgs</param>
        private void CheckBoxHideDelivered_Checked(object sender, RoutedEventArgs a)
        {            
            // Serves both Checked and Unchecked and just re-applies the filter to the working
            // list.
            RefreshDataGrid(_serials);
        }
        
        /// <summary>
        /// Handles the event when the Checkbox to use serials is checked.
        /// </summary>
        /// <param name="sender">The sender</param>
        /// <param name="e">The event Args</param>
        private void CheckboxUseSerials_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox's new state enables or disables the serial panel. IsChecked.Value
                // throws if the box is in the indeterminate state; the catch block logs it.
                EnableSerialForm((sender as CheckBox).IsChecked.Value);
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// Enables for disables the form panel responsible for serials
        /// </summary>
        /// <param name="enabled">Should the form be enabled</param>
        private void EnableSerialForm(bool enabled)
        {
            // All serial controls follow the UseSerials state together.
            CheckboxHideDelivered.IsEnabled = enabled;
            DataGridSerials.IsEnabled = enabled;
            ButtonNewSerial.IsEnabled = enabled;
            ButtonEditSerial.IsEnabled = enabled;
            ButtonDeleteSerial.IsEnabled = enabled;

            // When serials are turned off, the multi-amount control gets
            // EnableReadOnlyForm(false). When they are on and the user lacks the
            // CHANGE_SERIAL_STOCK right, it gets EnableReadOnlyForm(true) and becomes read-only.
            // When they are on and the right is granted, the multi-amount control is left as it
            // is.
            if (enabled == false
                || (enabled == true
                    && UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, UserRightContainer.Article, "CHANGE_SERIAL_STOCK") == false))
            {
                ArticleHandlerSellingMultiAmountUserControl.EnableReadOnlyForm(enabled);
            }
        }
        #endregion
    }
}
