using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using IxriNo.DataWarehouse.Controller.Synchronizing;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// A collection of static methods that deal with exchange rates.
    /// </summary>
    public class ExchangeRateController
    {
        /// <summary>
        /// Saves the process in the database.
        /// </summary>
        /// <param name="dataCollection">The dataCollection.</param>
        /// <param name="Processes">The processes.</param>
        public static void ExchangeRateProcessPositionsExecute(DataCollection dataCollection, IEnumerable<Process> Processes, Process mainProcess = null)
        {
            try
            {
                foreach (Process proc in Processes)
                {
                    // Archived processes are recalculated whatever their variation; the other
                    // processes only when they are a confirmation, inquiry, offer or order.
                    if (proc.IsArchived == true || proc.ProcessVariation == ProcessVariation.Confirmation || proc.ProcessVariation == ProcessVariation.Inquiry || proc.ProcessVariation == ProcessVariation.Offer || proc.ProcessVariation == ProcessVariation.Order)
                    {
                        if (proc.Positions != null)
                        {
                            foreach (Position pos in proc.Positions)
                            {
                                // When a main process is given, its hashcode drives the rate
                                // lookup for every process in the batch.
                                decimal cur = dataCollection.GetExchangeRate(pos.Currency, dataCollection.IxriNoSettings.DefaultCurrency, mainProcess == null ? proc.Hashcode : mainProcess.Hashcode).Factor;
                                ChangePositionCurrencyFactor(dataCollection, proc, pos, cur);
                            }
                        }
                        proc.CurrencyExchangeFactor = dataCollection.GetExchangeRate(proc.Currency, dataCollection.IxriNoSettings.DefaultCurrency, mainProcess == null ? proc.Hashcode : mainProcess.Hashcode).Factor;
                        proc.HasChanged = true;
                        StoringProcessor.HandleStorable(proc);
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is logged and the loop stops, so processes already stored stay
                // changed and the remaining ones are skipped.
                ex.Log();
            }
        }

        /// <summary>
        /// Locks the process and the positions and add change the currency exchange rate,
        /// seperated from the foregroundJob.
        /// </summary>
        /// <param name="dataCollection">The dataCollection.</param>
        /// <param name="process">The process.</param>
        /// <param name="currency">The currency.</param>
        /// <param name="currencyExchangeFactor">The currency exchange factor.</param>
        /// <returns>True if all position and the main process are released.</returns>
        public static bool ExchangeRateProcessPositionsExecute(DataCollection dataCollection, Process process, Currency currency, decimal currencyExchangeFactor)
        {
            var allobjectsReleased = true;
            var releasedPositions = new List<Position>();
            var syncLog = new SynchronizingLogDataAccessObject(dataCollection);
            // The check and the lock are two separate calls, so another client can take the lock
            // between them.
            if (!syncLog.ObjectIsLocked(process))
            {
                // We try to lock the main process
                syncLog.LockObject(process);
            }
            else
            {
                // We draw a red flag if the main process is already locked.
                allobjectsReleased = false;
            }

            if (allobjectsReleased)
            {
                // Once a locked position is found, no further positions are tried.
                foreach (var position in process.Positions)
                {
                    // if a position is already locked, 
                    if (!allobjectsReleased)
                    {
                        break;
                    }
                    if (!syncLog.ObjectIsLocked(position))
                    {
                        // Store the locked position in a collection 
                        // in case a following position is locked, 
                        // so we can release the locked ones.
                        releasedPositions.Add(position);
                        syncLog.LockObject(position);
                    }
                    else
                    {
                        // Also mark this process as not release if 
                        // one of its positions is locked.
                        allobjectsReleased = false;
                    }
                }
                // If an object could not released, release all that have 
                // been succesfully locked.
                if (!allobjectsReleased)
                {
                    // When any position is already locked, every lock taken here is given up and
                    // nothing is changed.
                    syncLog.ReleaseObject(process);
                    releasedPositions.ForEach(p =>
                    {
                        syncLog.ReleaseObject(p);
                    });
                }
            }
            if (allobjectsReleased)
            {
                // If all objects are successudlly released, change the 
                //currency exchange rate and release all objects.
                try
                {
                    releasedPositions.ForEach(p =>
                    {
                        // Every position passed the lock stage, so the given factor goes to all of
                        // them; the process factor itself is still looked up again from its own
                        // currency.
                        ChangePositionCurrencyFactor(dataCollection, process, p, currencyExchangeFactor);
                    });

                    process.CurrencyExchangeFactor = dataCollection.GetExchangeRate(process.Currency, dataCollection.IxriNoSettings.DefaultCurrency, process.Hashcode).Factor;
                    process.HasChanged = true;
                    StoringProcessor.HandleStorable(process);
                }
                finally
                {
                    syncLog.ReleaseObject(process);
                    releasedPositions.ForEach(p =>
                    {
                        syncLog.ReleaseObject(p);
                    });
                }
            }
            return allobjectsReleased;
        }

        /// <summary>
        /// Changes the currency exchange rate for a position and how it affects its singleprice.
        /// </summary>
        /// <param name="dataCollection">The dataCollection.</param>
        /// <param name="process">The process.</param>
        /// <param name="position">The position.</param>
        /// <param name="currencyExchangeFactor">The currency exchange factor.</param>
        private static void ChangePositionCurrencyFactor(DataCollection dataCollection, Process process, Position position, decimal currencyExchangeFactor)
        {
            // A frozen position keeps both its price and its factor.
            if (position.FreezeExchangeFactor)
            {
                return;
            }
            // A position in the default currency is never rescaled.
            if (position.Currency != dataCollection.IxriNoSettings.DefaultCurrency)
            {
                if (process.ProcessType == ProcessType.CharterProcess || process.ProcessType == ProcessType.PurchaseProcess)
                {
                    // Charter and purchase processes multiply by the stored reversed factor and
                    // then by the new factor, so if the reversed value is 1/old, old 2 to new 4
                    // turns 10 into 20.
                    position.SinglePrice = position.SinglePrice * position.CurrencyExchangeFactorReversed * currencyExchangeFactor;
                }
                else
                {
                    // Other processes rescale by new divided by old, e.g. price 10 with old 2 and
                    // new 4 becomes 20. An old factor of 0 throws DivideByZeroException.
                    position.SinglePrice = position.SinglePrice * currencyExchangeFactor / position.CurrencyExchangeFactor;
                }
                position.CurrencyExchangeFactor = currencyExchangeFactor;
                position.HasChanged = true;
            }
        }
    }
}
