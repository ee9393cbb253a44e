/*
 * Runs a WPF dialog that turns an invoice or an earlier reminder into the next reminder level.
 * Initialize stores the program data and the source process, translates labels, binds commands,
 * preselects the next reminder level, sets up the grid columns and clones the source into
 * TargetProcess. Picking a dunning setting rebuilds the fee positions through DunningController,
 * and the user can add, edit or delete positions through ProcessArticlePositionHandler dialogs.
 * Save hands TargetProcess, the chosen level and the positions to
 * DunningController.FinishTargetProcessPart1, sets Saved and closes, so the caller should read
 * TargetProcess only when Saved is true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller;
using IxriNo.Visuals.Models;
using System.Linq;

namespace CyraRex.Handler
{
    /// <summary>
    /// Diese Klasse stellt einen Handler für das Erstellen von Mahnungen dar.
    /// </summary>
    /// <remarks>
    /// Die XML-Datei gibt den Aufbau der grafischen Oberfläche wieder. Das in Klammern dargestellte x:Name bezeichnet das jeweilige Element innerhalb dieser XML-Datei und die Quellcodedatei.
    /// Die im Folgenden in einer Liste dargestellten Anzeigen werden durch den Handler bereitgestellt.
    /// 
    /// <list type="bullet">
    /// <listheader>
    /// <term>Positionentabellenpanel (DataGridFeePositions):</term>
    /// </listheader>
    /// <description>
    /// Diese Elemente bilden den Bereich der Tabellenansicht zur Darstellung der einzelnen Gebührenpositionen der Mahnung.
    /// </description>
    /// </list> 
    /// </remarks>
    public partial class ReminderConverterHandler : Window, IReminderConverterHandler
    {
        #region Atttributes
        /// <summary>
        /// Program data used for translation, column layouts, dunning settings and the person
        /// lookup for discounts.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// The invoice or reminder being dunned; its values supply the level preselection, the grid
        /// layout and the pricing defaults for new positions.
        /// </summary>
        private Process _sourceProcess;
        /// <summary>
        /// Reminder level given to DunningController on save. Initialize sets it, and it is
        /// overwritten only when a dunning setting is selected.
        /// </summary>
        private ProcessVariation _targetVariation;
        /// <summary>
        /// Positions shown in the grid and passed on save. CreatePositions clears and refills it,
        /// so positions added or edited by hand are lost when the dunning setting changes.
        /// </summary>
        private List<Position> _feePositions;
        #endregion

        #region Properties
        /// <summary>
        /// Getter für Ergebnis-Prozess
        /// </summary>
        public Process TargetProcess { get; private set; }
        #endregion

        #region Commands
        /// <summary>
        /// Public per-instance commands. HandleCommandBindings binds them to their handlers and
        /// buttons, so they do nothing until Initialize has run.
        /// </summary>
        public RoutedCommand CommandNewFeePosition = new RoutedCommand();
        public RoutedCommand CommandEditFeePosition = new RoutedCommand();
        public RoutedCommand CommandDeleteFeePosition = new RoutedCommand();
        public RoutedCommand CommandSave = new RoutedCommand();
        public RoutedCommand CommandCancel = new RoutedCommand();
        #endregion

        #region Constructer / Destructors / Initializer

        /// <summary>
        /// Konstruktor ohne Aufruf Initialize --> Aufruf erst explizit über Initialize-Methode möglich
        /// </summary>
        public ReminderConverterHandler()
        {
            // Leaves every field unset; Initialize must be called before the window is shown, or
            // the commands stay unbound and the handlers meet null fields.
            InitializeComponent();
        }

        /// <summary>
        /// Builds the window and initializes it in one step with the program data and the invoice
        /// or reminder to be dunned.
        /// </summary>
        public ReminderConverterHandler(DataCollection dataCollection, Process sourceProcess)
        {
            InitializeComponent();
            Initialize(dataCollection, sourceProcess);
        }
        
        /// <summary>
        /// Diese Methode initialisiert das Fenster.
        /// </summary>
        /// <param name="dataCollection">Der DataCollection-Parameter ist die Verwaltungsklasse der Programmdaten.</param>
        /// <param name="sourceProcess">Der Ausgangsprozess (Rechnung bzw. vorherige Mahnung).</param>
        public void Initialize(DataCollection dataCollection, Process sourceProcess)
        {
            // The fields are assigned first because the translation, the column setup and the
            // later handlers all read them.
            _dataCollection = dataCollection;
            _sourceProcess = sourceProcess;
            // Starts empty; the grid shows nothing until a dunning setting is chosen or a position
            // is added by hand.
            _feePositions = new List<Position>();

            //Translate the controls, crucial for software translation!!!!!
            TranslateControls();

            //Handle the command 
            HandleCommandBindings();

            // All three reminder levels are offered whatever the source is, so the user may
            // override the preselection below.
            ComboBoxReminderVariation.Items.Add(ProcessVariation.Reminder);
            ComboBoxReminderVariation.Items.Add(ProcessVariation.Reminder2);
            ComboBoxReminderVariation.Items.Add(ProcessVariation.Reminder3);

            // Levels are compared by Value. The mapping steps one level up: an invoice gives
            // Reminder, Reminder gives Reminder2, Reminder2 gives Reminder3. Reminder3 is the
            // highest level and stays at Reminder3; any other variation falls back to Reminder.
            // Example: a source at Reminder2 preselects Reminder3 and sets _targetVariation to
            // Reminder3.
            if (sourceProcess.ProcessVariation.Value == ProcessVariation.Invoice.Value)
            {
                ComboBoxReminderVariation.SelectedItem = ProcessVariation.Reminder;
                _targetVariation = ProcessVariation.Reminder;
            }
            else if (sourceProcess.ProcessVariation.Value == ProcessVariation.Reminder.Value)
            {
                ComboBoxReminderVariation.SelectedItem = ProcessVariation.Reminder2;
                _targetVariation = ProcessVariation.Reminder2;
            }
            else if (sourceProcess.ProcessVariation.Value == ProcessVariation.Reminder2.Value)
            {
                ComboBoxReminderVariation.SelectedItem = ProcessVariation.Reminder3;
                _targetVariation = ProcessVariation.Reminder3;
            }
            else if (sourceProcess.ProcessVariation.Value == ProcessVariation.Reminder3.Value)
            {
                ComboBoxReminderVariation.SelectedItem = ProcessVariation.Reminder3;
                _targetVariation = ProcessVariation.Reminder3;
            }
            else
            {
                ComboBoxReminderVariation.SelectedItem = ProcessVariation.Reminder;
                _targetVariation = ProcessVariation.Reminder;
            }

            // Runs after _sourceProcess is set because the column layout depends on its process
            // type.
            InitializeDataGridColumns();

            // The copy becomes the result process; the source is passed as the source of the clone
            // and TargetProcess points at the new copy.
            Process targetProcess = new Process();
            sourceProcess.Clone(ref targetProcess, true, true, true, true, null, false, false, false);
            // TargetProcess is set even if the user later cancels, so Saved is what tells the
            // caller whether it was finished.
            TargetProcess = targetProcess;
            // Stores the source's hashcode on the new process so the reminder stays linked to the
            // document it was created from.
            targetProcess.SourceProcessHashcode = sourceProcess.Hashcode;
        }
        #endregion

        #region Window Control Methods
        /// <summary>
        /// Übersetzt die Beschriftungen der Steuerelemente des Fensters.
        /// </summary>
        private void TranslateControls()
        {
            // Each label and button gets its text from a translation code through the shared
            // translator for this program data.
            ControlTranslator controlTranslator = ControlTranslator.Instance(_dataCollection);
            this.Title = controlTranslator.TranslateCode("TitleReminderConverter");
            controlTranslator.TranslateLabel(this.LabelReminderVariation, "FormReminderLevel");
            controlTranslator.TranslateLabel(this.LabelDunning, "FormDunningSetting");
            controlTranslator.TranslateLabel(this.LabelFee, "FormFees");
            controlTranslator.TranslateButton(this.ButtonNewPosition, "ButtonNew");
            controlTranslator.TranslateButton(this.ButtonEditPosition, "ButtonEdit");
            controlTranslator.TranslateButton(this.ButtonDeletePosition, "ButtonDelete");
            controlTranslator.TranslateButton(this.ButtonSave, "ButtonSave");
            controlTranslator.TranslateButton(this.ButtonCancel, "ButtonCancel");
        }

        /// <summary>
        /// Each of the five commands gets a window-level binding to its handler and is attached to
        /// its button. No CanExecute handler is given.
        /// </summary>
        private void HandleCommandBindings()
        {
            //CommandNewFeePosition
            CommandBinding commandbindingCommandNewFeePosition = new CommandBinding(CommandNewFeePosition, CommandNewFeePositionExecuted);
            this.CommandBindings.Add(commandbindingCommandNewFeePosition);
            ButtonNewPosition.Command = CommandNewFeePosition;

            //CommandEditFeePosition
            CommandBinding commandbindingCommandEditFeePosition = new CommandBinding(CommandEditFeePosition, CommandEditFeePositionExecuted);
            this.CommandBindings.Add(commandbindingCommandEditFeePosition);
            ButtonEditPosition.Command = CommandEditFeePosition;

            //CommandDeleteFeePosition
            CommandBinding commandbindingCommandDeleteFeePosition = new CommandBinding(CommandDeleteFeePosition, CommandDeleteFeePositionExecuted);
            this.CommandBindings.Add(commandbindingCommandDeleteFeePosition);
            ButtonDeletePosition.Command = CommandDeleteFeePosition;

            //CommandSave
            CommandBinding commandbindingCommandSave = new CommandBinding(CommandSave, CommandSaveExecuted);
            this.CommandBindings.Add(commandbindingCommandSave);
            ButtonSave.Command = CommandSave;

            //CommandCancel
            CommandBinding commandbindingCommandCancel = new CommandBinding(CommandCancel, CommandCancelExecuted);
            this.CommandBindings.Add(commandbindingCommandCancel);
            ButtonCancel.Command = CommandCancel;

            // Ctrl+S and Ctrl+Enter both save; Escape cancels without a modifier.
            Auxiliaries.AddKeyGesture(this, Key.S, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Return, ModifierKeys.Control, CommandSave);
            Auxiliaries.AddKeyGesture(this, Key.Escape, ModifierKeys.None, CommandCancel);
        }

        private void InitializeDataGridColumns()
        {
            // Clearing first keeps a repeated call from adding the columns twice.
            DataGridFeePositions.Columns.Clear();
            // A null source or type falls back to the selling-process layout; rental,
            // installation, manufacturing and service processes each use their own configured
            // position columns.
            ProcessType processType = _sourceProcess?.ProcessType ?? ProcessType.SellingProcess;
            if (processType == ProcessType.RentalProcess)
            {
                DataGridControls.RenderDataGridColumns(DataGridFeePositions, _dataCollection.Configuration.RentalPositionColumns, true, 0);
            }
            else if (processType == ProcessType.InstallationProcess)
            {
                DataGridControls.RenderDataGridColumns(DataGridFeePositions, _dataCollection.Configuration.InstallationPositionColumns, true, 0);
            }
            else if (processType == ProcessType.ManufacturingProcess)
            {
                DataGridControls.RenderDataGridColumns(DataGridFeePositions, _dataCollection.Configuration.ManufacturingPositionColumns, true, 0);
            }
            else if (processType == ProcessType.ServiceProcess)
            {
                DataGridControls.RenderDataGridColumns(DataGridFeePositions, _dataCollection.Configuration.ServicePositionColumns, true, 0);
            }
            else
            {
                DataGridControls.RenderDataGridColumns(DataGridFeePositions, _dataCollection.Configuration.SellingPositionColumns, true, 0);
            }
        }

        /// <summary>
        /// Re-reads _feePositions into the grid while keeping the user's selection.
        /// </summary>
        private void RefreshDataGrid()
        {
            //Frage die ausgewählten Objekte ab
            var selectedObjects = new List<object>(); 
                
            // Selected items are copied out first because resetting ItemsSource clears the grid's
            // selection.
            for (int i = 0; i < DataGridFeePositions.SelectedItems.Count; i++)
            {
                selectedObjects.Add(DataGridFeePositions.SelectedItems[i]);
            }

            // Setting null and then the same list forces the grid to reload, since a plain List
            // raises no change notifications.
            DataGridFeePositions.ItemsSource = null;
            DataGridFeePositions.ItemsSource = _feePositions;

            //Markiere die ausgewählten Objekt wieder
            for (int j = 0; j < selectedObjects.Count; j++)
            {
                // Restores selection by reference; a position deleted since then is no longer
                // among the items and is skipped.
                if (DataGridFeePositions.Items.Contains(selectedObjects[j]))
                {
                    DataGridFeePositions.SelectedItems.Add(selectedObjects[j]);
                }
            }
        }
        #endregion

        #region External Control Events
        private void DataGridFeePositions_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the edit dialog only when the element under the mouse sits directly in a
                // DataGridCell or a Grid. Other double-clicks are ignored.
                IInputElement o = e.MouseDevice.DirectlyOver;
                if (o != null)
                {
                    if (o is FrameworkElement)
                    {
                        if (((FrameworkElement)o).Parent is DataGridCell || ((FrameworkElement)o).Parent is Grid)
                        {
                            // Null sender and arguments are passed; the edit handler reads
                            // neither.
                            this.CommandEditFeePositionExecuted(null, null);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion

        #region Command Execution Code
        /// <summary>
        /// Diese Funktion fügt ein neue Position für ein Kostensatz bzw. Gebühr hinzu.
        /// </summary>
        /// <param name="sender">Steuerorgan, welches diese Ereignisfunktion auslöst</param>
        /// <param name="e">Ereignisparameter</param>
        private void CommandNewFeePositionExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Uses the default discounts unless the process has a person, in which case that
                // person's current record is looked up by SourceHashcode and its discounts are
                // used.
                Dictionary<ArticleType, decimal> discounts = Person.DefaultDiscounts;
                if (_sourceProcess.Person != null)
                {
                    discounts = DataCollection.CurrentInstance.GetPerson(_sourceProcess.Person.SourceHashcode).Discounts;
                }

                // The dialog gets the source process's type, variation, tax, currency, price
                // group, cost centers and warehouse, so a new position is priced on the same terms
                // as the dunned document.
                ProcessArticlePositionHandler handler = new ProcessArticlePositionHandler(_dataCollection, _sourceProcess.ProcessType, _sourceProcess.ProcessVariation, ArticleType.GetArticleTypesForProcessType(_sourceProcess.ProcessType), null, _sourceProcess.WorkingDays, null, null, _sourceProcess.BillingType, _sourceProcess.PriceGroup, PricePresentation.GetPricePresentation(_dataCollection.Configuration, _sourceProcess.IsGrossPrice), _sourceProcess.Tax, _sourceProcess.Currency, discounts, _sourceProcess.DefaultDiscountForFlatRates, _sourceProcess.CurrencyExchangeFactor, null, _sourceProcess.CostCenter, _sourceProcess.CounterCostCenter, _sourceProcess.SourceWarehouse);
                handler.Owner = this;
                handler.ShowDialog();

                if (handler.Saved && handler.Position != null)
                {
                    // A position without articles is marked as a fee position.
                    if (handler.Position.Articles.Count == 0)
                    {
                        handler.Position.PositionType = PositionType.Fee;
                    }
                    // Only a saved dialog with a non-null position adds to the list; a cancelled
                    // dialog changes nothing.
                    this._feePositions.Add(handler.Position);
                    this.RefreshDataGrid();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandEditFeePositionExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridFeePositions.SelectedItem != null)
                {
                    // The selected item must be a Position. The position object itself is handed
                    // to the dialog along with TargetProcess.
                    var selectedPosition = (Position)DataGridFeePositions.SelectedItem;
                    Dictionary<ArticleType, decimal> discounts = Person.DefaultDiscounts;
                    if (_sourceProcess.Person != null)
                    {
                        discounts = _dataCollection.GetPerson(_sourceProcess.Person.SourceHashcode).Discounts;
                    }

                    ProcessArticlePositionHandler handler = new ProcessArticlePositionHandler(_dataCollection, _sourceProcess.ProcessType, _sourceProcess.ProcessVariation, ArticleType.GetArticleTypesForProcessType(_sourceProcess.ProcessType), null, null, _sourceProcess.Tax, _sourceProcess.Currency, discounts, _sourceProcess.CurrencyExchangeFactor, selectedPosition, this.TargetProcess, _sourceProcess.SourceWarehouse);
                    handler.Owner = this;
                    handler.ShowDialog();

                    // The list is not touched here; on save only the grid is refreshed, so the
                    // shown changes are those the dialog made to the passed position.
                    if (handler.Saved)
                    {
                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void CommandDeleteFeePositionExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridFeePositions.SelectedItem != null)
                {
                    // Nothing is removed unless the user confirms with OK.
                    if (PopupControls.DialogueDeleteObject(this, _dataCollection.Configuration, OwnerType.Position.DisplayName) == MessageBoxResult.OK)
                    {
                        Position selectedPosition = (Position)this.DataGridFeePositions.SelectedItem;
                        // Removes the selected object from the list by reference, then refreshes
                        // the grid so the row disappears.
                        if (this._feePositions.Contains(selectedPosition))
                        {
                            this._feePositions.Remove(selectedPosition);
                        }
                        this.RefreshDataGrid();
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Fills the dunning-setting list with the settings whose reminder type matches the
        /// selected level.
        /// </summary>
        private void ComboBoxReminderVariation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ComboBoxReminderVariation.SelectedItem != null)
                {
                    // Clearing the source first also clears the dunning selection;
                    // ComboBoxDunning_SelectionChanged ignores that empty selection, so positions
                    // are rebuilt only once a new dunning setting is picked.
                    ComboBoxDunning.ItemsSource = null;
                    if (ProcessVariation.Reminder == (ComboBoxReminderVariation.SelectedItem as ProcessVariation))
                    {
                        // Where is evaluated lazily, so the combo box enumerates DunningSettings
                        // when it binds.
                        ComboBoxDunning.ItemsSource = _dataCollection.DunningSettings.Where(d => d.InvoiceReminderType == InvoiceReminderType.Reminder);
                    }
                    else if (ProcessVariation.Reminder2 == (ComboBoxReminderVariation.SelectedItem as ProcessVariation))
                    {
                        ComboBoxDunning.ItemsSource = _dataCollection.DunningSettings.Where(d => d.InvoiceReminderType == InvoiceReminderType.Reminder2);
                    }
                    else if (ProcessVariation.Reminder3 == (ComboBoxReminderVariation.SelectedItem as ProcessVariation))
                    {
                        ComboBoxDunning.ItemsSource = _dataCollection.DunningSettings.Where(d => d.InvoiceReminderType == InvoiceReminderType.Reminder3);
                    }
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        private void ComboBoxDunning_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both a level and a dunning setting are required; changing the level alone does
                // not update _targetVariation or the positions.
                if (ComboBoxReminderVariation.SelectedItem != null && ComboBoxDunning.SelectedItem != null)
                {
                    _targetVariation = ComboBoxReminderVariation.SelectedItem as ProcessVariation;
                    this.CreatePositions(_targetVariation);
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Rebuilds _feePositions from scratch for the given level and the selected dunning
        /// setting.
        /// </summary>
        private void CreatePositions(ProcessVariation targetVariation)
        {
            // Clearing drops every earlier position, including ones added or edited by hand.
            _feePositions.Clear();
            var mySelectedDunning = ComboBoxDunning.SelectedItem as Dunning;
            // Prepayment positions are added before the fee positions, so they appear first in the
            // grid.
            _feePositions.AddRange(DunningController.CreatePrePaymentPositions(_dataCollection, _sourceProcess, targetVariation));
            _feePositions.AddRange(DunningController.CreateFeePositionForTargetVariation(_dataCollection, _sourceProcess, targetVariation, mySelectedDunning));
            this.RefreshDataGrid();
        }

        private void CommandSaveExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                // Uses whatever level and positions are current, even an empty list if no dunning
                // setting was ever picked.
                DunningController.FinishTargetProcessPart1(TargetProcess, _targetVariation, _feePositions);

                // Reached only if the finishing call did not throw; on an exception it is logged,
                // Saved stays false and the window stays open.
                Saved = true;
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Diese Methode wird ausgelöst, wenn durch den Anwender der Schließen ohne Speichern-Button betätigt wird. Das Fenster wird geschlossen.
        /// </summary>
        /// <param name="sender">Steuerorgan, welches diese Ereignisfunktion auslöst</param>
        /// <param name="e">Ereignisparameter</param>
        private void CommandCancelExecuted(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes without setting Saved, so the caller treats the dialog as cancelled.
                this.Close();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }


        #endregion

        #region Window Control Events
        /// <summary>
        /// False until CommandSaveExecuted completes; callers check it after ShowDialog returns.
        /// </summary>
        public bool Saved { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Ends any splash screen still showing and brings this window to the front once it
                // is loaded.
                SplashScreenFactory.StopSplashScreen();
                this.Activate();
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }

        /// <summary>
        /// Wird ausgelöst wenn das Fenster geschlossen wird. Das Besitzerfenster wird in diesem Fall aktiviert.
        /// </summary>
        /// <param name="sender">Steuerorgan, welches diese Ereignisfunktion auslöst</param>
        /// <param name="e">Ereignisparameter</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                // Gives focus back to the window that opened this dialog, if an owner was set.
                if (Owner != null)
                {
                    Owner.Activate();
                }
            }
            catch (Exception exception)
            {
                exception.Log();
            }
        }
        #endregion
    }
}
