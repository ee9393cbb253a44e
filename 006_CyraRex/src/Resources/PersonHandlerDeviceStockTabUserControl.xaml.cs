/*
 * Drives a person's device stock tab: three DeviceMovementUserControl children show a balance, a
 * grouped list and a detailed list of device movements for the person handed to AugmentForm, and
 * buttons create stock regulations or device movements, delete a movement, book a lost device, or
 * edit a grouped entry. Initialize must run first, since it stores the DataCollection that
 * translation, the rights checks in the CanExecute handlers and every command handler read.
 * AugmentForm then sets the person and the filter flags from the two check boxes, and ReRender
 * refreshes the views after each saved change or when the tab becomes visible. Two fields updated
 * from the grouped grid decide, together with the user's rights, whether editing is allowed, and
 * every event and command handler catches exceptions and logs them so they do not leave the
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Commands;
using IxriNo.Visuals.Controller;
using CyraRex.Buttons;
using CyraRex.Handler;
using IxriNo.DataWarehouse.Models.Enum;
using System.Windows.Controls;

namespace CyraRex.Resources
{
    /// <summary>
    /// Interaction logic for PersonHandlerDeviceStockTabUserControl.xaml
    /// </summary>
    public partial class PersonHandlerDeviceStockTabUserControl
    {
        /// <summary>
        /// Public routed commands, each attached to its button and bound to an Executed and a
        /// CanExecute handler in HandleCommandBindings.
        /// </summary>
        public RoutedCommand CommandNewStockRegulation = new RoutedCommand();
        public RoutedCommand CommandNewDeviceMovement = new RoutedCommand();
        public RoutedCommand CommandDelete = new RoutedCommand();
        public RoutedCommand CommandLostDevice = new RoutedCommand();
        public RoutedCommand CommandEditEntry = new RoutedCommand();
        /// <summary>
        /// Set by Initialize; every other method dereferences it, so none of them may run before
        /// Initialize.
        /// </summary>
        private DataCollection _dataCollection;
        /// <summary>
        /// Person whose stock is shown; set by AugmentForm and used by every dialog and by the
        /// deletion check, so it is null until AugmentForm has run.
        /// </summary>
        private Person _person;
        /// <summary>
        /// True only when the grouped check box is checked, not when it is unchecked or
        /// indeterminate; one of the three conditions CanEditEntry requires.
        /// </summary>
        private bool _ignoreGrouping;
        /// <summary>
        /// Reflects the last grouped grid selection: true only for exactly one selected row whose
        /// Amount is zero or more.
        /// </summary>
        private bool _validGroupedSelection;

        public PersonHandlerDeviceStockTabUserControl()
        {
            InitializeComponent();
        }

        public void Initialize(Window owner, DataCollection dataCollection)
        {
            _dataCollection = dataCollection;

            // Balance and Grouped both receive the Detailed control as their last argument, while
            // Detailed gets null; only Balance gets true for its boolean flag.
            DeviceMovementUserControlBalance.Initialize(owner, _dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("FormDeviceStockBalance"), true, DeviceMovementUserControlDetailed);
            DeviceMovementUserControlGrouped.Initialize(owner, _dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("FormDeviceStockGrouped"), false, DeviceMovementUserControlDetailed);
            DeviceMovementUserControlDetailed.Initialize(owner, _dataCollection, dataCollection.Configuration.TranslationCollection.GetTranslation("FormDeviceStockDetailed"), false, null);

            // Only the grouped grid's events are hooked; they keep _validGroupedSelection current
            // and open the edit dialog on double click.
            DeviceMovementUserControlGrouped.DataGridDeviceMovement.SelectionChanged += DeviceMovementUserControlGroupDataGridDeviceMovement_SelectionChanged;
            DeviceMovementUserControlGrouped.DataGridDeviceMovement.MouseDoubleClick +=
                DeviceMovementUserControlGroupDataGridDeviceMovement_MouseDoubleClick;

            // Translate and HandleCommandBindings come after the assignment above because both
            // read _dataCollection.
            Translate();
            HandleCommandBindings();
        }

        private void DeviceMovementUserControlGroupDataGridDeviceMovement_SelectionChanged(object sender, EventArgs eventArgs)
        {
            try
            {
                // The && short-circuits, so with no selection the cast is skipped and the flag
                // becomes false. If the selected item is not a DeviceMovement the cast throws, the
                // exception is logged and the flag keeps its previous value. Example: one selected
                // row with Amount -1 gives false and disables editing.
                _validGroupedSelection =
                    ((DataGrid)sender).SelectedItems.Count == 1 &&
                    ((DeviceMovement)((DataGrid)sender).SelectedItem).Amount >= 0;
            }

catch (Exception generatedExceptionName)
{
    ExceptionLog.Log(generatedExceptionName);
}           
        }

        private void DeviceMovementUserControlGroupDataGridDeviceMovement_MouseDoubleClick(object sender, EventArgs eventArgs)
        {
            try
            {
                // The flag is recomputed before the command runs, so the edit check sees the
                // selection the double click produced.
                _validGroupedSelection =
                    ((DataGrid)sender).SelectedItems.Count == 1 &&
                    ((DeviceMovement)((DataGrid)sender).SelectedItem).Amount >= 0;

                // Goes through the button's routed command, so EditEntryExecuted, bound in
                // HandleCommandBindings, does the work, with the grid passed as parameter.
                ButtonEditEntry.Command.Execute(sender);
            }
                
catch (Exception generatedExceptionName)
{
    ExceptionLog.Log(generatedExceptionName);
}           
        }

        /// <summary>
        /// Sets the visible texts by key from the configured translation collection; it runs once,
        /// from Initialize.
        /// </summary>
        private void Translate()
        {
            CheckBoxShowAllDeviceMovements.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ShowAllDeviceMovements");
            CheckBoxShowAllGroupedEntries.Content = _dataCollection.Configuration.TranslationCollection.GetTranslation("ShowAllEntries");
            ButtonCreateStockRegualtion.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CreateNewStockRegulation");
            ButtonCreateDeviceMovement.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("CreateNewDeviceMovement");
            ButtonDeleteDeviceMovement.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("DeleteDeviceMovement");
            ButtonLostDevice.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("LostDevice");
            ButtonEditEntry.Text = _dataCollection.Configuration.TranslationCollection.GetTranslation("ButtonEdit");
        }

        private void HandleCommandBindings()
        {
            // Each binding is added to this control's CommandBindings; new regulation, new
            // movement and lost device all share CanCreate.
            var newRegulationCommandBinding = new CommandBinding(CommandNewStockRegulation, NewStockRegulationExecuted,
                CanCreate);
            CommandBindings.Add(newRegulationCommandBinding);
            ButtonCreateStockRegualtion.Command = CommandNewStockRegulation;

            var newMovementCommandBinding = new CommandBinding(CommandNewDeviceMovement, NewDeviceMovementExecuted,
                CanCreate);
            CommandBindings.Add(newMovementCommandBinding);
            ButtonCreateDeviceMovement.Command = CommandNewDeviceMovement;

            var deleteDocumentCommandBinding = new CommandBinding(CommandDelete, DeleteDeviceMovementExecuted,
                CanDelete);
            CommandBindings.Add(deleteDocumentCommandBinding);
            ButtonDeleteDeviceMovement.Command = CommandDelete;

            var lostDeviceMovementCommandBinding = new CommandBinding(CommandLostDevice, LostDeviceMovementExecuted,
                CanCreate);
            CommandBindings.Add(lostDeviceMovementCommandBinding);
            ButtonLostDevice.Command = CommandLostDevice;

            var editEntryCommandBinding = new CommandBinding(CommandEditEntry, EditEntryExecuted,
                CanEditEntry);
            CommandBindings.Add(editEntryCommandBinding);
            ButtonEditEntry.Command = CommandEditEntry;
        }

        private void CanEditEntry(object sender, CanExecuteRoutedEventArgs e)
        {
            // Editing needs the DEVICEMOVEMENT CREATE right, the grouped check box checked and a
            // valid single grouped selection; any missing condition disables ButtonEditEntry.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT",
                                       "CREATE") && _ignoreGrouping && _validGroupedSelection;
        }

        private void CanCreate(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends only on the CREATE right, not on any selection.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT",
                                       "CREATE");
        }

        private void CanDelete(object sender, CanExecuteRoutedEventArgs e)
        {
            // Depends only on the DELETE right; without a detailed selection
            // DeleteDeviceMovementExecuted simply does nothing.
            e.CanExecute = UserRightsController.ProoveUserRight(_dataCollection.Configuration, _dataCollection.CurrentUser.CombinedRightsBitMask, "DEVICEMOVEMENT",
                                       "DELETE");
        }

        private void NewStockRegulationExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Passing true here, where NewDeviceMovementExecuted passes false, is what
                // separates a stock regulation from a plain movement in this control.
                DeviceMovementHandler handler = new DeviceMovementHandler(_dataCollection, true) { Owner = BaseCommands.GetOwner(sender) };
                handler.SetSelectedPerson(_person);
                handler.ShowDialog();

                // Views are refreshed only when the dialog reports a save; a cancelled dialog
                // leaves them as they were.
                if (handler.Saved)
                {
                    ReRender();
                }
            }

catch (Exception generatedExceptionName)
{
    ExceptionLog.Log(generatedExceptionName);
}           
        }

        private void NewDeviceMovementExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                DeviceMovementHandler handler = new DeviceMovementHandler(_dataCollection, false) { Owner = BaseCommands.GetOwner(sender) };
                handler.SetSelectedPerson(_person);

                // With a row selected in the detailed grid its article is preselected in the
                // dialog; with none, only the person is preset.
                if (DeviceMovementUserControlDetailed.DataGridDeviceMovement.SelectedItem != null)
                {
                    handler.SetSelectedArticle((DeviceMovementUserControlDetailed.DataGridDeviceMovement.SelectedItem as DeviceMovement).Article);
                }

                handler.ShowDialog();

                if (handler.Saved)
                {
                    ReRender();
                }
            }

catch (Exception generatedExceptionName)
{
    ExceptionLog.Log(generatedExceptionName);
}           
        }

        private void DeleteDeviceMovementExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Acts on the detailed grid's selection and does nothing when that is not a
                // DeviceMovement.
                if (DeviceMovementUserControlDetailed.DataGridDeviceMovement.SelectedItem is DeviceMovement deviceMovement)
                {
                    // Swaps the grid row for the instance held by the data collection with the
                    // same Hashcode, so validation and deletion work on that instance.
                    deviceMovement = _dataCollection.GetDeviceMovement(deviceMovement.Hashcode);

                    // Validated against the current person; on failure the returned reason is
                    // shown in an error dialog titled with the translated type name, and nothing
                    // is deleted.
                    if (DeviceMovementController.ValidateDeviceMovementForDeletion(_dataCollection, deviceMovement, _person.Hashcode, out string reason))
                    {
                        // Deletion happens only after the user confirms with OK.
                        if (PopupControls.DialogueDeleteObject(BaseCommands.GetOwner(sender), _dataCollection.Configuration, nameof(DeviceMovement)) == MessageBoxResult.OK)
                        {
                            DeviceMovementController.DeleteDeviceMovement(_dataCollection, deviceMovement);
                            ReRender();
                        }
                    }
                    else
                    {
                        var headline = _dataCollection.Configuration.TranslationCollection.GetTranslation(nameof(DeviceMovement));
                        PopupControls.ErrorDialogue(BaseCommands.GetOwner(sender), _dataCollection.Configuration, reason, headline);
                    }
                }
            }

            catch (Exception generatedExceptionName)
            {
                ExceptionLogExtensions.Log(generatedExceptionName);
            }
        }

        private void LostDeviceMovementExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Books a lost device for the selected detailed row, passing the same validation
                // as deletion first.
                if (DeviceMovementUserControlDetailed.DataGridDeviceMovement.SelectedItem is DeviceMovement deviceMovement)
                {
                    deviceMovement = _dataCollection.GetDeviceMovement(deviceMovement.Hashcode);

                    if (DeviceMovementController.ValidateDeviceMovementForDeletion(_dataCollection, deviceMovement, _person.Hashcode, out string reason))
                    {
                        IStorableBase whereIsStorable = deviceMovement.Article.GetWhereIsStorable();

                        // The lost-device steps run only when the article currently sits with a
                        // person; otherwise nothing changes, though the views are still
                        // re-rendered.
                        if (whereIsStorable is Person person)
                        {
                            string headline = _dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCreateInvoiceForCustomerHeadline");
                            // The translated question is a format string whose first placeholder
                            // takes the person's ToString text.
                            string question = string.Format(_dataCollection.Configuration.TranslationCollection.GetTranslation("QuestionCreateInvoiceForCustomer"), person.ToString());

                            if (PopupControls.OkCancelDialogue(BaseCommands.GetOwner(sender), _dataCollection.Configuration, question, headline) == MessageBoxResult.OK)
                            {
                                // The chooser offers only stockless articles; a saved choice
                                // supplies the summary for the lost-device confirmation.
                                ArticleChooseHandler handler =
                                    new ArticleChooseHandler(_dataCollection, new List<ArticleType>() { ArticleType.Stockless }, true, null, true) { Owner = BaseCommands.GetOwner(sender) };

                                handler.ShowDialog();

                                if (handler.Saved)
                                {
                                    ArticleSummary generalArticleSummary = handler.CurrentSummary;
                                    DeviceMovementController.GenerateDeviceLostConfirmation(_dataCollection, deviceMovement, person, generalArticleSummary);
                                }

                                // Archiving runs whether or not an article was chosen, so
                                // cancelling the chooser still archives the device's article.
                                deviceMovement.Article.IsArchived = true;
                                deviceMovement.Article.HasChanged = true;
                                StoringProcessor.HandleStorable(deviceMovement.Article);

                                // An outgoing booking of one unit for the tab's person, which need
                                // not be the person found above, in the original movement's
                                // release group and marked to regulate stock; the commentary is
                                // the translated LostDevice text followed directly by the serial
                                // number.
                                DeviceMovement newDeviceMovement = new DeviceMovement
                                {
                                    Amount = -1,
                                    BookingDate = DateTime.Now,
                                    BookingVariation = BookingVariation.Normal,
                                    Commentary = _dataCollection.Configuration.TranslationCollection.GetTranslation("LostDevice") + deviceMovement.SerialNumber,
                                    IsLoaded = true,
                                    IsPlausible = true,
                                    Person = _person,
                                    RegulateDeviceStock = true,
                                    ReleaseGroup = deviceMovement.ReleaseGroup
                                };

                                DeviceMovementController.Book(_dataCollection, newDeviceMovement);
                                // The shared tab manager also refreshes the process and article
                                // tabs after the booking.
                                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Process);
                                TabManager.GetInstantiatedTabManager().RefreshDataGrid(TabManagerTabs.Article);
                            }
                        }

                        // Runs for every valid selection, even when the user cancelled or the
                        // article was not with a person.
                        ReRender();
                    }
                    else
                    {
                        var headline = _dataCollection.Configuration.TranslationCollection.GetTranslation(nameof(DeviceMovement));
                        PopupControls.ErrorDialogue(BaseCommands.GetOwner(sender), _dataCollection.Configuration, reason, headline);
                    }
                }
            }
            catch (Exception generatedExceptionName)
            {
                ExceptionLogExtensions.Log(generatedExceptionName);
            }
        }

        private void EditEntryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                // Edits the row selected in the grouped grid, not the detailed one; if that
                // selection is not a DeviceMovement the dialog receives null.
                DeviceMovementHandler handler = new DeviceMovementHandler(_dataCollection, DeviceMovementUserControlGrouped.DataGridDeviceMovement.SelectedItem as DeviceMovement, false, false, true) { Owner = BaseCommands.GetOwner(sender) };
                handler.SetSelectedPerson(_person);
                handler.ShowDialog();

                if (handler.Saved)
                {
                    ReRender();
                }
            }

catch (Exception generatedExceptionName)
{
    ExceptionLog.Log(generatedExceptionName);
}           
        }

        public void AugmentForm(Person person)
        {
            _person = person;
            // The detailed check box treats indeterminate as unchecked.
            bool showAll = CheckBoxShowAllDeviceMovements.IsChecked ?? false;
            // The grouped check box is read in three states: checked sets _ignoreGrouping,
            // indeterminate sets showAllGrouped, unchecked sets neither. Example: IsChecked null
            // gives showAllGrouped true and _ignoreGrouping false, so editing stays disabled.
            bool showAllGrouped = CheckBoxShowAllGroupedEntries.IsChecked == null;
            _ignoreGrouping = CheckBoxShowAllGroupedEntries.IsChecked ?? false;
            // Past entries are never requested by any of the three views.
            bool showAllPast = false;

            // The balance view always gets false for its show-all flag, whatever the check boxes
            // say.
            DeviceMovementUserControlBalance.AugmentForm(_person, false, showAllPast);
            DeviceMovementUserControlGrouped.AugmentForm(_person, showAllGrouped, showAllPast, _ignoreGrouping);
            DeviceMovementUserControlDetailed.AugmentForm(_person, showAll, showAllPast);

            ReRender();
        }

        private void ReRender()
        {
            // Balance and grouped views reload their grids; the detailed grid is emptied instead,
            // so it shows nothing until its ItemsSource is set again.
            DeviceMovementUserControlBalance.RefreshDataGrid();
            DeviceMovementUserControlGrouped.RefreshDataGrid();
            DeviceMovementUserControlDetailed.DataGridDeviceMovement.ItemsSource = null;
        }

private void CheckBox_CheckedChanged(object sender, RoutedEventArgs e)
{
    try
    {
        // Any check box change rebuilds all three views for the same person with the new flags.
        AugmentForm(_person);
    }

catch (Exception generatedExceptionName)
{
    ExceptionLogExtensions.Log(generatedExceptionName);
}           
}

private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
{
    try
    {
        // NewValue carries the new IsVisible value, so the views refresh only when the tab becomes
        // visible, not when it is hidden.
        if ((bool) e.NewValue)
        {
            ReRender();
        }
    }

catch (Exception generatedExceptionName)
{
    ExceptionLog.Log(generatedExceptionName);
}   
}
    }
}
