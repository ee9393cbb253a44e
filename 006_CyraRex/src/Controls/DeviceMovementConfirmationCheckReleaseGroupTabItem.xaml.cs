/*
 * Tab content for one release group of a process, shown in one of two modes chosen at
 * construction. In normal mode it totals expected amounts from the process positions and issued
 * and returned amounts from the recorded device movements. In stocktaking mode it compares the
 * person's movements with the counted stocktaking movements and lists missing and additional
 * serials. ReRenderForm fills the grids and labels once at construction, without the stock alarm.
 * It runs again with the alarm after a create, delete or edit dialog changes data.
 */
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Models;
using CyraRex.Buttons;
using CyraRex.Handler;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyraRex.Controls
{
    public partial class DeviceMovementConfirmationCheckReleaseGroupTabItem : UserControl
    {
        /// <summary>
        /// Compared by reference in the stocktaking filters and in CheckForNegativeDeviceStock, but
        /// by Hashcode when loading movements in normal mode.
        /// </summary>
        public ReleaseGroup ReleaseGroup { get; private set; }

        /// <summary>
        /// Set only in normal mode and stays 0 in stocktaking mode. The same holds for ActualAmount
        /// and ReturnedAmount.
        /// </summary>
        public int ExpectedAmount { get; private set; }

        public int ActualAmount { get; private set; }

        public int ReturnedAmount { get; private set; }

        /// <summary>
        /// These commands are per instance and bound only in this control's CommandBindings, so
        /// each tab's buttons reach only that tab's handlers.
        /// </summary>
        public RoutedCommand CommandNewDeviceMovement = new RoutedCommand();
        public RoutedCommand CommandDeleteDeviceMovement = new RoutedCommand();

        /// <summary>
        /// Leaves every private field null and skips rendering, so only the other constructor
        /// produces a working tab.
        /// </summary>
        [Obsolete("Konstruktor für den UI-Designer. Nicht verwenden.")]
        public DeviceMovementConfirmationCheckReleaseGroupTabItem()
        {
            InitializeComponent();
        }

        private Window _owner;
        private DataCollection _dataCollection;
        private Process _process;
        private Person _person;
        private bool _isStocktaking;
        public DeviceMovementConfirmationCheckReleaseGroupTabItem(Window owner, DataCollection dataCollection, Process process, Person person, ReleaseGroup releaseGroup, bool isStocktaking)
        {
            InitializeComponent();

            this._owner = owner;
            this._dataCollection = dataCollection;
            this._process = process;
            this._person = person;
            this._isStocktaking = isStocktaking;

            this.ReleaseGroup = releaseGroup;

            // All three grids use the same history column layout.
            DataGridControls.RenderDataGridColumns(DataGridDeviceMovements, _dataCollection.Configuration.DeviceMovementColumnsHistory, true, 0);
            DataGridControls.RenderDataGridColumns(DataGridDeviceMovementsAdditional, _dataCollection.Configuration.DeviceMovementColumnsHistory, true, 0);
            DataGridControls.RenderDataGridColumns(DataGridDeviceMovementsMissing, _dataCollection.Configuration.DeviceMovementColumnsHistory, true, 0);

            this.Translate();
            this.HandleCommandBindings();

            // The first render passes showAlarm false, so opening the tab never shows the negative
            // stock popup.
            this.ReRenderForm(showAlarm: false);

            if (_isStocktaking)
            {
                this.BorderStocktaking.Visibility = Visibility.Visible;
                this.GridStocktaking.Visibility = Visibility.Visible;

                this.GridAmounts.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.BorderStocktaking.Visibility = Visibility.Collapsed;
                this.GridStocktaking.Visibility = Visibility.Collapsed;
                this.GridAmounts.Visibility = Visibility.Visible;
            }
        }

        void Translate()
        {
            LabelExpectedAmount.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormExpectedAmount");
            LabelActualAmount.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormActualAmount");
            LabelReturnedAmount.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormReturnedAmount");
            LabelSerialNumbers.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("FormSerialNumbers");

            ButtonCreateDeviceMovement.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("CreateNewDeviceMovement");
            ButtonDeleteDeviceMovement.Text = this._dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteDeviceMovement");

            LabelMissing.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("MissingSerials");
            LabelAdditional.Content = this._dataCollection.Configuration.TranslationCollection.GetTranslation("AdditionalSerials");
        }

        /// <summary>
        /// Stocktaking mode fills all three grids. Normal mode fills the amount labels and the main
        /// grid, and only normal mode can show the alarm.
        /// </summary>
        private void ReRenderForm(bool showAlarm)
        {
            if (_isStocktaking)
            {
                var filterDeviceMovement = new DeviceMovement();
                filterDeviceMovement.ReleaseGroup = this.ReleaseGroup;
                filterDeviceMovement.Person = _person;

                // Uses a filter movement holding only release group and person to get the
                // movements expected for this person and group.
                var movements = DeviceMovementController.FilterDetailedReleaseGroup(_dataCollection, filterDeviceMovement, false, true);

                DataGridDeviceMovements.ItemsSource = movements.OrderBy(d => d.BookingDate).ThenByDescending(d => d.Amount);

                // Loads stocktaking movements through the generic controller before the in-memory
                // collection is queried on the next line.
                _dataCollection.GenericStorableController.LoadAll<DeviceMovement>(null,
                    null, "IsStocktaking = 1", true);
                // Counted list: stocktaking movements of this process (matched by Hashcode) and
                // this release group, excluding those with archived articles. Movements without a
                // process are skipped.
                var dataCollectionDeviceMovementsForThisProcessAndReleaseGroup = _dataCollection.DeviceMovements.Where(d => d.Process != null && d.Process.Hashcode == _process.Hashcode && d.ReleaseGroup == ReleaseGroup && d.IsStocktaking &&
                (d.Article == null || !d.Article.IsArchived)).ToList();
                
                // Real serials count as missing when no counted movement has the same serial.
                // Dummy serials are netted per article summary: the first one is cloned and
                // reduced by the counted dummy total, and later ones add to that clone. Example:
                // expected dummies 4 and 3, counted 5, gives 4 - 5 = -1, then +3 = 2 missing.
                var missingMovements = new List<DeviceMovement>();
                foreach (var movement in movements)
                {
                    // A real serial that was counted, or one with an archived article, falls
                    // through both branches and is left out. So is a dummy without an article.
                    if (!movement.IsDummySerial && !dataCollectionDeviceMovementsForThisProcessAndReleaseGroup.Any(s => s.SerialNumber == movement.SerialNumber) && (movement.Article == null || !movement.Article.IsArchived))
                    {
                        missingMovements.Add(movement);
                    }
                    else if (movement.IsDummySerial && movement.Article != null)
                    {
                        var generatedDummyInList = missingMovements.FirstOrDefault(d => d.IsDummySerial && d.Article != null && d.Article.SummaryHashcode == movement.Article.SummaryHashcode);
                        if (generatedDummyInList == null)
                        {
                            var dummySerial = DeviceMovementController.Clone(movement, true, false);
                            dummySerial.Amount -= dataCollectionDeviceMovementsForThisProcessAndReleaseGroup.Where(d => d.IsDummySerial && d.Article != null && d.Article.SummaryHashcode == movement.Article.SummaryHashcode).Sum(d => d.Amount);
                            missingMovements.Add(dummySerial);
                        }
                        else
                        {
                            generatedDummyInList.Amount += movement.Amount;
                        }
                    }
                }

                // Mirror of the missing pass. Counted real serials absent from the expected list
                // are additional, and counted dummies are netted against expected dummies per
                // article summary. Example: counted 5 against expected 4 + 3 gives -2, so it is
                // hidden.
                var additionalMovements = new List<DeviceMovement>();
                foreach (var movement in dataCollectionDeviceMovementsForThisProcessAndReleaseGroup)
                {
                    if (!movement.IsDummySerial && !movements.Any(s => s.SerialNumber == movement.SerialNumber))
                    {
                        additionalMovements.Add(movement);
                    }
                    else if (movement.IsDummySerial && movement.Article != null)
                    {
                        var generatedDummyInList = additionalMovements.FirstOrDefault(d => d.IsDummySerial && d.Article != null && d.Article.SummaryHashcode == movement.Article.SummaryHashcode);
                        if (generatedDummyInList == null)
                        {
                            var dummySerial = DeviceMovementController.Clone(movement, true, false);
                            dummySerial.Amount -= movements.Where(d => d.IsDummySerial && d.Article != null && d.Article.SummaryHashcode == movement.Article.SummaryHashcode).Sum(d => d.Amount);
                            additionalMovements.Add(dummySerial);
                        }
                        else
                        {
                            generatedDummyInList.Amount += movement.Amount;
                        }
                    }
                }

                // Only positive remainders are shown, so a dummy group whose count matches or is
                // covered by the other side disappears. Where is deferred and runs when the grid
                // enumerates it.
                DataGridDeviceMovementsMissing.ItemsSource = missingMovements.Where(d => d.Amount > 0);
                DataGridDeviceMovementsAdditional.ItemsSource = additionalMovements.Where(d => d.Amount > 0);
            }
            else
            {
                // Adds ChargedAmount for every position whose article summary belongs to this
                // release group.
                ExpectedAmount = 0;
                foreach (Position position in _process.Positions)
                {
                    if (position.ArticleSummary != null && position.ArticleSummary.ReleaseGroup == ReleaseGroup)
                    {
                        ExpectedAmount += Convert.ToInt32(position.ChargedAmount);
                    }
                }
                LabelExpectedAmountValue.Content = ExpectedAmount;

                ActualAmount = 0;
                ReturnedAmount = 0;
                // Expects every movement of the process to have a ReleaseGroup, because its
                // Hashcode is read without a null check.
                var deviceMovements = _dataCollection.GetDeviceMovementsForProcess(_process.Hashcode).Where(d => d.ReleaseGroup.Hashcode == ReleaseGroup.Hashcode).ToList();
                foreach (DeviceMovement movement in deviceMovements)
                {
                    // Positive amounts count as issued and the rest as returned, with the sign
                    // flipped. Example: +5, +3 and -2 give Actual 8 and Returned 2, and a zero
                    // amount adds nothing to either.
                    if (movement.Amount > 0)
                    {
                        ActualAmount += movement.Amount;
                    }
                    else
                    {
                        ReturnedAmount += movement.Amount * -1;
                    }
                }
                LabelActualAmountValue.Content = ActualAmount;
                LabelReturnedAmountValue.Content = ReturnedAmount;


                this.DataGridDeviceMovements.ItemsSource = deviceMovements;

                if (showAlarm)
                {
                    // Passing null lets CheckForNegativeDeviceStock create the message with its
                    // header.
                    StringBuilder negativeDevicesInInventory = null;
                    if (this.CheckForNegativeDeviceStock(ref negativeDevicesInInventory))
                    {
                        PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, negativeDevicesInInventory.ToString(), _dataCollection.GetTranslation("NegativeDeviceStockWarningHead"));
                    }
                }
            }
        }

        /// <summary>
        /// Subtracts ActualAmount from the person's summed amount for this release group. A
        /// negative result appends "Name: value" and returns true. Example: sum 3, ActualAmount 5
        /// gives -2. A null details gets a new builder with a header and a blank line. Otherwise
        /// the line is appended to the caller's text. It returns false without checking when person
        /// or release group is null.
        /// </summary>
        public bool CheckForNegativeDeviceStock(ref StringBuilder details)
        {
            bool negativeStockFound = false;

            if (details == null)
            {
                details = new StringBuilder();
                details.AppendLine(_dataCollection.GetTranslation("NegativeDeviceStockWarning"));
                details.AppendLine();
            }

            if (this._person != null && this.ReleaseGroup != null)
            {
                // Keeps only groups whose ReleaseGroup is this exact instance before summing.
                var value = DeviceMovementController.GroupByReleaseGroup(_dataCollection, _person.Hashcode, this.ReleaseGroup.Hashcode).Where(d => d.ReleaseGroup == this.ReleaseGroup).Sum(r => r.Amount) - ActualAmount;
                if (value < 0)
                {
                    negativeStockFound = true;
                    details.AppendLine(ReleaseGroup.Name + ": " + value.ToString());
                }

            }

            return negativeStockFound;
        }

        /// <summary>
        /// Assigning the commands to the buttons makes their enabled state follow CanCreate and
        /// CanDelete through the bindings added here.
        /// </summary>
        public void HandleCommandBindings()
        {
            CommandBinding commandBinding = new CommandBinding(CommandNewDeviceMovement, new ExecutedRoutedEventHandler(this.NewDeviceMovementExecuted), new CanExecuteRoutedEventHandler(this.CanCreate));
            this.CommandBindings.Add(commandBinding);
            ButtonCreateDeviceMovement.Command = CommandNewDeviceMovement;

            CommandBinding commandBinding2 = new CommandBinding(CommandDeleteDeviceMovement, new ExecutedRoutedEventHandler(this.DeleteDeviceMovementExecuted), new CanExecuteRoutedEventHandler(this.CanDelete));
            this.CommandBindings.Add(commandBinding2);
            ButtonDeleteDeviceMovement.Command = CommandDeleteDeviceMovement;
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Needs CurrentUser to be set; the rights mask is checked for DEVICEMOVEMENT CREATE.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT", "DELETE");
        }

        /// <summary>
        /// Opens a modal movement dialog preset with this process and person. The tab re-renders,
        /// with the stock alarm, only if the dialog reports Saved. Exceptions are logged and not
        /// rethrown.
        /// </summary>
        private void NewDeviceMovementExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DeviceMovementHandler deviceMovementHandler = new DeviceMovementHandler(_dataCollection, false)
                {
                    Owner = _owner
                };
                deviceMovementHandler.SetSelectedProcess(_process);
                deviceMovementHandler.SetSelectedPerson(_person);
                deviceMovementHandler.ShowDialog();
                if (deviceMovementHandler.Saved)
                {
                    ReRenderForm(true);
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        /// <summary>
        /// One confirmation covers all rows selected in the main grid. Each movement is validated
        /// against the person, and rows that fail show their own error with the serial in the
        /// caption. Valid rows are still deleted, and the form re-renders after the loop even if
        /// nothing was removed.
        /// </summary>
        private void DeleteDeviceMovementExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (PopupControls.DialogueDeleteObject(_owner, _dataCollection.Configuration, "DeviceMovement") == MessageBoxResult.OK)
                {
                    foreach (DeviceMovement deviceMovement in DataGridDeviceMovements.SelectedItems)
                    {
                        string targetMessage;
                        if (DeviceMovementController.ValidateDeviceMovementForDeletion(_dataCollection, deviceMovement, _person.Hashcode, out targetMessage))
                        {
                            DeviceMovementController.DeleteDeviceMovement(_dataCollection, deviceMovement);
                        }
                        else
                        {
                            string captionMessage = _dataCollection.Configuration.TranslationCollection.GetTranslation("DeviceMovement") + " " + deviceMovement.SerialNumber;
                            PopupControls.ErrorDialogue(_owner, _dataCollection.Configuration, targetMessage, captionMessage);
                        }
                    }
                    ReRenderForm(true);
                }

            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void DataGridDeviceMovements_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DeviceMovement selectedDeviceMovement = DataGridDeviceMovements.SelectedItem as DeviceMovement;
                if (selectedDeviceMovement != null)
                {
                    // Looks up the movement again by Hashcode in the data collection and passes
                    // that object to the edit dialog. The form re-renders only when the dialog
                    // saved.
                    selectedDeviceMovement = _dataCollection.GetDeviceMovement(selectedDeviceMovement.Hashcode);
                    DeviceMovementHandler deviceMovementHandler = new DeviceMovementHandler(_dataCollection, selectedDeviceMovement, false, false, false)
                    {
                        Owner = _owner
                    };
                    deviceMovementHandler.ShowDialog();
                    if (deviceMovementHandler.Saved)
                    {
                        ReRenderForm(true);
                    }
                }

            }
            catch (Exception ex)
            {
                ex.Log(_person);
            }
        }
    }
}
