/*
 * Books a receipt or return note and serves the dialog's scan and edit handlers. RetrieveQuantity
 * is the path a count or scan code takes: it ticks instances or raises a mass quantity on one
 * position, choosing each target place through TargetStoragePlaceFor and testing codes with the
 * two matchers. Save turns the status list into positions of the target process, stores the note
 * with its serials, conditions and session, and updates the source processes. Article quantities
 * are backed up first, so a failed store can put them back. The remaining handlers check typed
 * serials, refilter on a process selection, tick all serials and toggle sounds.
 */
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using IxriNo.Visuals.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    /// <summary>
    /// Booking of the receipt or return note, the retrieval of quantities by count or scan code
    /// and the list and check box handlers.
    /// </summary>
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window
    {
        /// <summary>
        /// The target place is picked by priority: first the place already set on this storage
        /// place article, then the place picked in the barcode target box, and only when both are
        /// empty the controller's best match for this status.
        /// </summary>
        private WarehouseStoragePlace TargetStoragePlaceFor(ArticleDeliveryStatusHelper status, WarehouseStoragePlaceArticle wspa)
        {
            return wspa.TempTargetStoragePlace
                   ?? BarcodeTargetWarehouseStoragePlaceComboBox.SelectedItem
                   ?? ArticleDeliveryController.GetBestMatchingWarehouseStoragePlaceForReceiptReturn(_dataCollection, wspa, status);
        }

        /// <summary>
        /// A null instance never matches. Otherwise a match on the article number, the serial
        /// number or any of the instance's scan codes counts, compared case-insensitively with the
        /// invariant culture, so "ab12" matches "AB12".
        /// </summary>
        private static bool InstanceMatchesScanCode(ArticleInstance instance, string scanCode)
        {
            return instance != null && (string.Equals(instance.ArticleNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(instance.SerialNumber, scanCode, StringComparison.InvariantCultureIgnoreCase)
                || instance.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// When SourceProcess is null, the barcode is asked for a null client. Besides that
        /// barcode, any scan code of the summary counts, compared in the same case-insensitive way.
        /// </summary>
        private bool SummaryMatchesScanCode(ArticleSummary summary, string scanCode)
        {
            return summary != null && (string.Equals(summary.GetBarcode(SourceProcess?.Client), scanCode, StringComparison.InvariantCultureIgnoreCase)
                || summary.ScanCodes.Any(sc => string.Equals(sc.Code, scanCode, StringComparison.InvariantCultureIgnoreCase)));
        }

        /// <summary>
        /// Takes up to countLeft pieces of the position and lowers countLeft by what was taken.
        /// Instances are ticked one per piece (with a scan code only the instances carrying it);
        /// a mass article adds the count to its entered quantity, within what may come back. With
        /// a scan code a mass position takes part only when its article carries the code. Returns
        /// whether anything was taken.
        /// </summary>
        private bool RetrieveQuantity(ArticleDeliveryStatusHelper status, ref decimal countLeft, string scanCode = null)
        {
            // When there is nothing to take (a missing status, summary or list, or a count of zero
            // or less), the method returns false and leaves countLeft unchanged.
            if (status == null || status.Summary == null || status.WarehouseStoragePlaceArticles == null || countLeft <= 0)
                return false;

            bool found = false;
            if (status.InstanceEnabled)
            {
                // Only selectable instances that are not yet ticked are candidates, so repeated
                // calls never tick one instance twice. Example: countLeft 3 with five candidates
                // ticks the first three in list order and leaves countLeft at 0. With a scan code,
                // candidates that don't match are skipped without using up the count.
                foreach (var wspa in status.WarehouseStoragePlaceArticles.Where(w => w.IsSelectable && !w.IsSelected))
                {
                    if (countLeft <= 0)
                        break;
                    if (scanCode != null && !InstanceMatchesScanCode(wspa.ArticleInstance, scanCode))
                        continue;

                    wspa.IsSelected = true;
                    // Each newly ticked instance gets its target place at once, so the place in
                    // effect at tick time is the one kept.
                    wspa.WarehouseStoragePlace = TargetStoragePlaceFor(status, wspa);
                    countLeft--;
                    found = true;
                }
                // The count is taken from all ticked instances, including those ticked earlier, so
                // it always equals the number of ticks.
                status.SelectedQuantity = status.WarehouseStoragePlaceArticles.Count(w => w.IsSelected);
            }
            else
            {
                // On a mass position the scan code must match the article summary itself;
                // otherwise nothing is taken and countLeft stays as it was.
                if (scanCode != null && !SummaryMatchesScanCode(status.Summary, scanCode))
                    return false;

                // A mass position books onto its first selectable storage place article only.
                var wspa = status.WarehouseStoragePlaceArticles.FirstOrDefault(w => w.IsSelectable);
                if (wspa == null)
                    return false;
                // A place that is already set is kept; only an empty one is filled.
                if (wspa.WarehouseStoragePlace == null)
                    wspa.WarehouseStoragePlace = TargetStoragePlaceFor(status, wspa);

                decimal before = wspa.SelectedQuantity;
                // The setter is asked for the old quantity plus all that is left, and its return
                // value is taken as the quantity now entered. Example: with 2 entered and
                // countLeft 5, it is asked for 7; if 4 comes back, taken is 2 and countLeft drops
                // to 3. When it returns no more than before, nothing counts as taken.
                decimal taken = SetEnteredQuantityToWarehouseStoragePlace(status, wspa, before + countLeft) - before;
                if (taken > 0)
                {
                    countLeft -= taken;
                    found = true;
                }
            }

            // The grid is redrawn in both branches so it shows the new ticks and quantities.
            DataGridPositions.Items.Refresh();
            return found;
        }

        /// <summary>
        /// Books the note: the positions of the target process follow the selected quantities,
        /// the returned instances and quantities go back into their storage places, the note and
        /// everything it changed are stored and the source order's progress is updated. When
        /// storing fails the storage quantities are put back and new serials removed.
        /// </summary>
        public void Save()
        {
            // Without a target process or status list there is nothing to book, and the method
            // returns without a message.
            if (TargetProcess == null || _articleStatusList == null)
                return;

            // When every position has zero selected quantity, the user is told and nothing is
            // backed up or stored.
            if (!_articleStatusList.Any(s => s.SelectedQuantity != decimal.Zero))
            {
                PopupControls.InformationDialogue(this, _dataCollection.Configuration, _dataCollection.GetTranslation("InfoMessageArticleNotFoundforRetreival"), _dataCollection.GetTranslation("InfoMessageArticleNotFoundHeadline"));
                return;
            }

            var storablesToStore = new List<IStorableBase>();
            var serialsToAdd = new List<Serial>();
            var assignHelper = new List<ArticleQuantityAssignHelper>();
            // The backup is cleared and taken afresh, once per distinct summary, before anything
            // changes, so the catch block restores the quantities this save started from.
            _backupQuantities.Clear();
            BackupArticleQuantities(_articleStatusList.Select(s => s.Summary).Distinct().ToList());

            SplashScreenFactory.ShowSplashScreen();
            // The flag is set only while storing; the finally block resets it and closes the
            // splash screen even on failure.
            _isSavingSession = true;
            try
            {
                // Order matters here. Positions are built from the status helpers first; the
                // receipt helper then fills the lists of storables, serials and assignments; empty
                // positions are dropped before the target process is stored. All source processes
                // are passed only when working days are to be shortened, otherwise null.
                ArticleDeliveryController.PreparePositionsFromStatusHelper(_dataCollection, _articleStatusList, TargetProcess, _shortenWorkingDays ? _allSourceProcesses : null);
                ArticleReceiptController.PrepareReceivalStatusHelper(_dataCollection, SourceProcess, TargetProcess, _articleStatusList, storablesToStore, serialsToAdd, assignHelper, TransportPackage);
                ArticleDeliveryPositionController.RemoveEmptyPositions(TargetProcess);

                TargetProcess.HasChanged = true;
                StoringProcessor.HandleStorable(TargetProcess);

                // Quantity assignments are handled with storablesToStore before that list is
                // stored, and new serials are stored ahead of the other storables.
                HandleQuantityAssignment(assignHelper, storablesToStore);
                StoringProcessor.HandleStorable(serialsToAdd);
                StoringProcessor.HandleStorable(storablesToStore);

                // Each pre-created condition is tied to the target process and to its article.
                // AddUnique keeps the condition from appearing twice in either list, and the
                // article is stored with it.
                foreach (var entry in _preCreatedArticleConditions)
                {
                    entry.Value.Process = TargetProcess;
                    entry.Value.Article = entry.Key;
                    entry.Key.ArticleConditions.AddUnique(entry.Value);
                    _dataCollection.ArticleConditions.AddUnique(entry.Value);
                    StoringProcessor.HandleStorable(entry.Key);
                }

                ProcessController.UpdateBookedComingQuantityForArticles(TargetProcess);

                // Progress is updated on the root process when the collection finds it, and on the
                // source process itself otherwise.
                foreach (var source in _allSourceProcesses)
                {
                    var rootProcess = _dataCollection.GetProcess(source.RootProcessHashcode) ?? source;
                    rootProcess.UpdateValidationStatus();
                    StoringProcessor.UpdateProcessProgressPrecalculated(_dataCollection, rootProcess);
                    ArticleDeliveryController.CheckRentalArticleReturnCountsForProcessTimeless(_dataCollection.Configuration, _dataCollection.Client, rootProcess);
                }

                if (_currentSession != null)
                {
                    _currentSession.IsFinished = true;
                    _currentSession.HasChanged = true;
                    StoringProcessor.HandleStorable(_currentSession);
                }

                // This line is reached only when every step above ran without throwing.
                Saved = true;
            }
            catch (Exception ex)
            {
                ex.Log();
                // The backed-up quantities are restored and the serials made in this attempt are
                // removed before the error is shown.
                RestoreBackupArticleQuantities();
                DeleteNewSerials(serialsToAdd);
                PopupControls.ShowValidationErrorPopup(this, _dataCollection, ex.Message, false);
            }
            finally
            {
                _isSavingSession = false;
                SplashScreenFactory.StopSplashScreen(false);
            }
        }

        /// <summary>
        /// A serial number typed for an instance must not belong to another article; otherwise
        /// the instance's own number is put back.
        /// </summary>
        private void TextBoxSerial_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // The check runs only when a serial was typed and it differs from the instance's
                // own number; an empty box or an unchanged number is left alone.
                if (DataGridWarehouseStoragePlaceArticles.SelectedItem is WarehouseStoragePlaceArticle wspa && wspa.ArticleInstance != null
                    && !string.IsNullOrEmpty(wspa.TempSerialNumber) && wspa.TempSerialNumber != wspa.ArticleInstance.SerialNumber
                    && !ArticleController.ValidateArticleSerialNumber(_dataCollection, wspa.TempSerialNumber, wspa.ArticleSummary, wspa.ArticleInstance))
                {
                    PopupControls.ShowValidationErrorPopup(this, _dataCollection, _dataCollection.GetTranslation("ErrorMessageSerialNumberAlreadyExists"));
                    wspa.TempSerialNumber = wspa.ArticleInstance.SerialNumber;
                    // The text box is set as well, so it shows the restored number at once.
                    if (e.OriginalSource is TextBox textBox)
                        textBox.Text = wspa.TempSerialNumber;
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void ListViewProcesses_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // While _preventFilterEvents is set, a selection change does not refilter the
                // grid.
                if (!_preventFilterEvents)
                    FilterDataGrid();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxSelectAllSerials_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (DataGridSerials.ItemsSource != null)
                {
                    foreach (SelectionHelper<Serial> serial in DataGridSerials.ItemsSource)
                    {
                        // Only true selects, so an indeterminate box counts as unchecked, and
                        // every row gets the same state. An item that is not a
                        // SelectionHelper<Serial> throws in the cast, and that exception is only
                        // logged.
                        serial.IsSelected = CheckBoxSelectAllSerials.IsChecked == true;
                    }
                    DataGridSerials.Items.Refresh();
                }
            }
            catch (Exception ex)
            {
                ex.Log();
            }
        }

        private void CheckBoxPlaySounds_Checked(object sender, RoutedEventArgs e)
        {
            _dataCollection.Configuration.PlaySounds = true;
        }

        private void CheckBoxPlaySounds_Unchecked(object sender, RoutedEventArgs e)
        {
            _dataCollection.Configuration.PlaySounds = false;
        }
    }
}
