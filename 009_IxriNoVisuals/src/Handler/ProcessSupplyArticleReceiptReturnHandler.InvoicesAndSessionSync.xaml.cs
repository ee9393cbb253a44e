/*
 * Backs a receipt/return window's billing hand-off, stock rollback and shared receiving-session
 * sync. Partial or final invoices are created through PartialRuntimeController, then shown in a
 * modal BillingHandler. Stock is rolled back by deleting stored serials and by restoring
 * mass-article storage-place rows captured earlier in _backupQuantities, so
 * BackupArticleQuantities must run before RestoreBackupArticleQuantities.
 * HandleProcessForAdshSession chooses, merges or creates _currentSession and registers the current
 * user. SyncSession, an event handler, relies on that session: it writes the grid's selections
 * into helper rows, stores them, applies amount deltas in one batch, reloads, and closes the
 * window once the session is finished.
 */
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.Visuals.Controller;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace IxriNo.Visuals.Handler
{
    public partial class ProcessSupplyArticleReceiptReturnHandler : Window
    {
        /// <summary>
        /// Creates the partial invoice for the return through the controller, then opens
        /// BillingHandler modally over this window, filled with just the source process; ShowDialog
        /// blocks until the billing window closes.
        /// </summary>
        private void CreatePartialInvoiceForPartialReturnDelivery(Process sourceProcess, Process receiptReturnProcess)
        {
            PartialRuntimeController.CreatePartialInvoiceForPartialReturnDelivery(_dataCollection, sourceProcess, receiptReturnProcess);

            var wndw = new BillingHandler
            {
                Owner = this
            };

            wndw.Initialize(_dataCollection, false);
            wndw.AugmentForm(new List<Process> { sourceProcess }, null);
            wndw.ShowDialog();
        }

        /// <summary>
        /// Same flow as the partial case but for the final invoice, which needs only the source
        /// process; Initialize runs before AugmentForm in both methods.
        /// </summary>
        private void CreateFinalInvoiceForPartialReturnDelivery(Process sourceProcess)
        {
            PartialRuntimeController.CreateFinalInvoiceForPartialReturnDelivery(_dataCollection, sourceProcess);

            var wndw = new BillingHandler
            {
                Owner = this
            };

            wndw.Initialize(_dataCollection, false);
            wndw.AugmentForm(new List<Process> { sourceProcess }, null);
            wndw.ShowDialog();
        }

        /// <summary>
        /// Only serials already stored are deleted: each is flagged deleted, detached from its
        /// summary's Serials list and persisted, while unstored serials are left as they are.
        /// </summary>
        private static void DeleteNewSerials(List<Serial> serialsToAdd)
        {
            foreach (var serial in serialsToAdd)
            {
                if (serial.IsStored)
                {
                    serial.IsDeleted = true;
                    serial.Summary.Serials.Remove(serial);
                    StoringProcessor.HandleStorable(serial);
                }
            }
        }

        /// <summary>
        /// Appends a fresh WarehouseStoragePlaceArticle per storage place of each mass article;
        /// null summaries and other management types are skipped. _backupQuantities is not cleared
        /// here, so repeated calls accumulate snapshots.
        /// </summary>
        private void BackupArticleQuantities(List<ArticleSummary> summaries)
        {
            foreach (var article in summaries)
            {
                if (article != null)
                {
                    if (article.ManagementType == ArticleManagementType.MassArticle)
                    {
                        foreach (var warehouseStoragePlaceArticle in article.WarehouseStoragePlaces)
                        {
                            var copy = new WarehouseStoragePlaceArticle();
                            warehouseStoragePlaceArticle.Clone(ref copy);
                            _backupQuantities.Add(copy);
                        }
                    }

                }
            }
        }

        private void RestoreBackupArticleQuantities()
        {
            // Groups the snapshots by the ArticleSummary they point to, so only articles that were
            // backed up are touched.
            foreach (var wspaGroup in _backupQuantities.ToLookup(wspa => wspa.ArticleSummary))
            {
                var article = wspaGroup.Key;
                if (article != null)
                {
                    if (article.ManagementType == ArticleManagementType.MassArticle)
                    {
                        // Live rows are flagged deleted and moved to RemovedWarehouseStoragePlaces
                        // before the snapshots replace them. Example: live rows A, B, C with
                        // snapshots A', B' leave A, B, C in the removed list and A', B' as the
                        // article's storage places.
                        foreach (var wspa in article.WarehouseStoragePlaces)
                        {
                            wspa.IsDeleted = true;
                        }
                        article.RemovedWarehouseStoragePlaces.AddRange(article.WarehouseStoragePlaces);
                        article.WarehouseStoragePlaces.Clear();
                        article.WarehouseStoragePlaces.AddRange(wspaGroup.ToList());
                        article.HasChanged = true;

                        StoringProcessor.HandleStorable(article);
                    }
                }
            }
        }

        /// <summary>
        /// Books each assignment through ArticleDeliveryController and collects the affected
        /// articles in storables without storing them here.
        /// </summary>
        private void HandleQuantityAssignment(List<ArticleQuantityAssignHelper> assignHelper, List<IStorableBase> storables)
        {
            foreach (var quantityAssignment in assignHelper)
            {
                // Quantities are counted in supply units and converted to article units. Example:
                // 3 assigned with QuantityPerUnit 12 adds 36; when the supply lookup yields null
                // the factor stays 1 and 3 is added.
                decimal quantityPerUnit = 1;

                var supply = _dataCollection.Supplies[quantityAssignment.SupplyHashcode];
                if (supply != null)
                {
                    quantityPerUnit = supply.QuantityPerUnit;
                }

                ArticleDeliveryController.ArticleAddQuantity(
                        _dataCollection,
                        quantityAssignment.Summary,
                        quantityAssignment.WarehouseStoragePlace,
                        quantityAssignment.Quantity * quantityPerUnit,
                        quantityAssignment.ProcessHashcode,
                        quantityAssignment.RentalConfirmationHashcode,
                        quantityAssignment.Order,
                        quantityAssignment.SupplyHashcode,
                        false);
                // AddUnique keeps an article listed once even when several assignments touch it.
                storables.AddUnique(quantityAssignment.Article);
            }
        }

        private void HandleProcessForAdshSession(Process process)
        {
            // Nothing happens for a null process or when receiving sessions are off.
            if (process != null)
            {
                if (_useReceivingSession)
                {
                    // Loads this process's helper rows that belong to an unfinished session;
                    // single quotes in the hashcode are doubled to keep the SQL literal intact.
                    var preparingArticleDeliveryStatusHelpers = _dataCollection.GenericStorableController.LoadAll<PreparingArticleDeliveryStatusHelper>(LoadingOptions.Default, null,
                        $"SourceProcessHashcode = '{process.Hashcode?.Replace("'", "''")}' AND EXISTS ( SELECT * FROM preparingarticledeliverystatushelpersessions s WHERE s.Hashcode = PreparingArticleDeliveryStatusHelperSessionHashcode AND s.IsFinished = 0 )");
                    // Merge case: a current session exists and is not itself merged into another,
                    // and some open helper row belongs to a different session.
                    if (preparingArticleDeliveryStatusHelpers.Count > 0 && _currentSession != null &&
                        preparingArticleDeliveryStatusHelpers.Any(p => p.PreparingArticleDeliveryStatusHelperSessionHashcode != _currentSession.Hashcode && string.IsNullOrEmpty(_currentSession.MergedIntoSessionHashcode)))
                    {
                        // Reloading and re-checking MergedIntoSessionHashcode lets a merge
                        // recorded in storage since the session was loaded stop this one.
                        _dataCollection.GenericStorableController.Load(_currentSession);
                        if (string.IsNullOrEmpty(_currentSession.MergedIntoSessionHashcode))
                        {
                            // merge data and keep track of merged sessions dependency to allow sync from other user than creation owner
                            var mergeSource = new PreparingArticleDeliveryStatusHelperSession
                            {
                                IsStored = true,
                                IsLoaded = true,
                                Hashcode = preparingArticleDeliveryStatusHelpers.First(p => p.PreparingArticleDeliveryStatusHelperSessionHashcode != _currentSession.Hashcode).PreparingArticleDeliveryStatusHelperSessionHashcode,
                                MergedIntoSessionHashcode = _currentSession.Hashcode
                            };
                            // Only the first foreign session is merged per call. It is stored with
                            // its MergedIntoSessionHashcode link, then its helper rows are
                            // repointed to the current session and stored.
                            mergeSource.PreparingArticleDeliveryStatusHelper = _dataCollection.GenericStorableController.LoadAll<PreparingArticleDeliveryStatusHelper>(LoadingOptions.Default, null, $"PreparingArticleDeliveryStatusHelperSessionHashcode = '{mergeSource.Hashcode?.Replace("'", "''")}'");
                            mergeSource.HasChanged = true;
                            StoringProcessor.HandleStorable(mergeSource);
                            mergeSource.PreparingArticleDeliveryStatusHelper.ForEach(p =>
                            {
                                p.PreparingArticleDeliveryStatusHelperSessionHashcode = _currentSession.Hashcode;
                                p.HasChanged = true;
                            });
                            StoringProcessor.HandleStorable(mergeSource.PreparingArticleDeliveryStatusHelper);

                            // Reload so the current session includes the helper rows just moved
                            // into it.
                            _currentSession = LoadSession(_currentSession.Hashcode);
                        }
                    }
                    else if (preparingArticleDeliveryStatusHelpers.Count > 0)
                    {
                        // No merge needed: adopt the session that already holds helper rows for
                        // this process, but only when none is current.
                        var ph = preparingArticleDeliveryStatusHelpers.FirstOrDefault(p => p.PreparingArticleDeliveryStatusHelperSessionHashcode != null);
                        if (ph != null && _currentSession == null)
                        {
                            _currentSession = LoadSession(ph.PreparingArticleDeliveryStatusHelperSessionHashcode);
                        }
                    }
                    else
                    {
                        // No open helper rows exist, so an in-memory session is started; it is not
                        // stored here.
                        if (_currentSession == null)
                        {
                            _currentSession = new PreparingArticleDeliveryStatusHelperSession
                            {
                                IsLoaded = true
                            };
                        }
                    }
                    // Runs on every branch, so the current user is registered on whichever session
                    // resulted.
                    HandleUserForAdshSession(_currentSession, _dataCollection.CurrentUser);
                }
            }
        }

        private void HandleUserForAdshSession(PreparingArticleDeliveryStatusHelperSession session, PersonUser user)
        {
            // Users are matched by hashcode, not by reference.
            if (session != null && user != null)
            {
                var userHelper = session.PreparingArticleDeliveryStatusHelperUser.FirstOrDefault(p => p.PersonUser != null && p.PersonUser.Hashcode == user.Hashcode);
                if (userHelper == null)
                {
                    // A new user entry is attached to the session and the user list view is
                    // refreshed.
                    userHelper = new PreparingArticleDeliveryStatusHelperUser
                    {
                        IsLoaded = true,
                        PreparingArticleDeliveryStatusHelperSessionHashcode = session.Hashcode,
                        PersonUser = user
                    };
                    session.PreparingArticleDeliveryStatusHelperUser.Add(userHelper);
                    FillListViewUser(session);
                }
                else if (GetPreparingArticleDeliveryStatusHelperUserForCurrentUser() == userHelper)
                {
                    // For the current user's existing entry, finished work is restored into the
                    // release-acceptance checkbox.
                    if (userHelper.HasFinishedWork)
                    {
                        CheckBoxReleaseAcceptance.IsChecked = true;
                    }
                }
            }
        }

        private void SyncSession(object sender, EventArgs e)
        {
            // AdSH
            if ((SourceProcess != null) && (_articleStatusList != null) && _useReceivingSession)
            {
                foreach (var status in _articleStatusList)
                {
                    if (status.Position != null)
                    {
                        // Statuses without a position and helper positions produce no session
                        // rows.
                        if (!status.Position.IsHelperPosition)
                        {
                            // Falls back to the source position when no root is set.
                            if (string.IsNullOrEmpty(status.RootPositionHashcode))
                            {
                                status.RootPositionHashcode = status.SourcePositionHashcode;
                            }
                            // Instance-managed articles get one helper row per article instance,
                            // matched by reference; others get one row per source position.
                            if (status.InstanceEnabled)
                            {
                                foreach (var wspa in status.WarehouseStoragePlaceArticles)
                                {
                                    if (wspa.ArticleInstance != null)
                                    {
                                        var preparingArticleDeliveryStatusHelper = _currentSession.PreparingArticleDeliveryStatusHelper.FirstOrDefault(p => p.IsInstanceArticle && p.ArticleInstance == wspa.ArticleInstance);
                                        if (preparingArticleDeliveryStatusHelper == null)
                                        {
                                            preparingArticleDeliveryStatusHelper = new PreparingArticleDeliveryStatusHelper
                                            {
                                                IsLoaded = true,
                                                PreparingArticleDeliveryStatusHelperSessionHashcode = _currentSession.Hashcode,
                                                ArticleInstance = wspa.ArticleInstance,
                                                ArticleSummary = wspa.ArticleSummary,
                                                SourceProcessHashcode = status.RootProcessHashcode,
                                                SourcePositionHashcode = status.SourcePositionHashcode
                                            };
                                            _currentSession.PreparingArticleDeliveryStatusHelper.Add(preparingArticleDeliveryStatusHelper);
                                        }
                                        // Fields are copied and the row flagged only when
                                        // something differs, so unchanged rows are not marked for
                                        // storing. Every instance row gets the status's full
                                        // SelectedQuantity.
                                        if ((preparingArticleDeliveryStatusHelper.AmountSelected != status.SelectedQuantity)
                                            || preparingArticleDeliveryStatusHelper.IsBroken != wspa.IsBroken
                                            || preparingArticleDeliveryStatusHelper.IsSelected != wspa.IsSelected
                                            || preparingArticleDeliveryStatusHelper.TargetWarehouseStoragePlace != wspa.TempTargetStoragePlace
                                            || preparingArticleDeliveryStatusHelper.SerialNumber != wspa.TempSerialNumber)
                                        {
                                            preparingArticleDeliveryStatusHelper.HasChanged = true;
                                            preparingArticleDeliveryStatusHelper.AmountSelected = status.SelectedQuantity;
                                            preparingArticleDeliveryStatusHelper.IsBroken = wspa.IsBroken;
                                            preparingArticleDeliveryStatusHelper.IsSelected = wspa.IsSelected;
                                            preparingArticleDeliveryStatusHelper.TargetWarehouseStoragePlace = wspa.TempTargetStoragePlace;
                                            preparingArticleDeliveryStatusHelper.SerialNumber = wspa.TempSerialNumber;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                var preparingArticleDeliveryStatusHelper = _currentSession.PreparingArticleDeliveryStatusHelper.FirstOrDefault(p => !p.IsInstanceArticle && p.SourcePositionHashcode == status.SourcePositionHashcode);
                                if (preparingArticleDeliveryStatusHelper == null)
                                {
                                    preparingArticleDeliveryStatusHelper = new PreparingArticleDeliveryStatusHelper
                                    {
                                        IsLoaded = true,
                                        PreparingArticleDeliveryStatusHelperSessionHashcode = _currentSession.Hashcode,
                                        ArticleSummary = status.Summary,
                                        SourceProcessHashcode = status.RootProcessHashcode,
                                        SourcePositionHashcode = status.SourcePositionHashcode
                                    };
                                    _currentSession.PreparingArticleDeliveryStatusHelper.Add(preparingArticleDeliveryStatusHelper);
                                }

                                // For position rows the new amount goes into AmountSelectedTemp
                                // while AmountSelected keeps its loaded value; the batch below
                                // then adds AmountDifference to the stored column.
                                if (preparingArticleDeliveryStatusHelper.AmountSelected != status.SelectedQuantity)
                                {
                                    preparingArticleDeliveryStatusHelper.HasChanged = true;
                                    preparingArticleDeliveryStatusHelper.AmountSelectedTemp = status.SelectedQuantity;
                                }
                                if (status.WarehouseStoragePlaceArticles != null && status.WarehouseStoragePlaceArticles.Count > 0)
                                {
                                    // Only the first storage place is compared. The comparison
                                    // and the value assigned both use TempTargetStoragePlace.
                                    if (preparingArticleDeliveryStatusHelper.TargetWarehouseStoragePlace != status.WarehouseStoragePlaceArticles[0].TempTargetStoragePlace)
                                    {
                                        preparingArticleDeliveryStatusHelper.HasChanged = true;
                                        preparingArticleDeliveryStatusHelper.TargetWarehouseStoragePlace = status.WarehouseStoragePlaceArticles[0].TempTargetStoragePlace;
                                    }
                                }
                            }
                         }
                    }
                }

                // Stores the session and its flagged helper rows before the batch below addresses
                // rows by Hashcode.
                StoringProcessor.HandleStorable(_currentSession);

                var sb = new StringBuilder();
                var hashcodes = new List<string>();
                foreach (var diff in _currentSession.PreparingArticleDeliveryStatusHelper)
                {
                    // Instance rows and zero differences are skipped. The update adds to the
                    // column, so amounts from several users accumulate. Invariant culture keeps
                    // the decimal point: a difference of 2.5 is written as '2.5'.
                    if (!diff.IsInstanceArticle && diff.AmountDifference != decimal.Zero)
                    {
                        var amountDifferenceLocale = diff.AmountDifference.ToString(CultureInfo.InvariantCulture);
                        sb.AppendLine($"UPDATE `preparingarticledeliverystatushelper` SET `AmountSelected` = `AmountSelected` +'{amountDifferenceLocale}' WHERE(`Hashcode` = @hashcode{hashcodes.Count} );");
                        // The parameter suffix is the list count before Add, so @hashcode0,
                        // @hashcode1, ... line up with list indexes.
                        hashcodes.Add(diff.Hashcode);
                    }
                }
                if (sb.Length > 0)
                {
                    using (var openConnection = _dataCollection.Client.CreateOpenConnection())
                    {
                        using (var command = _dataCollection.Client.CreateCommand(sb.ToString(), openConnection))
                        {
                            // Binds each hashcode to its numbered parameter; a null hashcode is
                            // sent as DBNull.
                            for (var i = 0; i < hashcodes.Count; i++)
                            {
                                var parameter = command.CreateParameter();
                                parameter.ParameterName = $"@hashcode{i}";
                                parameter.Value = (object)hashcodes[i] ?? DBNull.Value;
                                command.Parameters.Add(parameter);
                            }
                            // Runs the whole batch in one command; the scalar result is ignored.
                            command.ExecuteScalar();
                        }
                    }
                }

                // Reloads so the view reflects stored amounts, including other users' changes.
                _currentSession = LoadSession(_currentSession.Hashcode);

                // The grid is refreshed only when refresh is not paused and more than one user is
                // attached to the session.
                if (CheckBoxPauseRefresh.IsChecked == false)
                {
                    if (_currentSession.PreparingArticleDeliveryStatusHelperUser.Count > 1)
                    {
                        DataGridArticles_SelectionChanged(null, null);
                    }
                }

                // Once the session is finished and this window is not saving it, the user is
                // informed and the window closes.
                if (_currentSession.IsFinished && !_isSavingSession)
                {
                    var finishedMessage = _dataCollection.GetTranslation("InfoCreateReceiptFinishedSession");
                    var title = _dataCollection.GetTranslation("CreateReceipt");

                    PopupControls.OkDialogue(this, _dataCollection.Configuration, finishedMessage, title, false);
                    Close();

                }
            }
        }
    }
}
