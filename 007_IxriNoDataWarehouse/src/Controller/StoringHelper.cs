/*
 * Marks storable objects for storing, updating or deleting and hands them to
 * StoringProcessor.HandleStorable as a typed list. The three public wrappers only choose the
 * action. HandleStorables accepts either a sequence or a single object, turns a single IStorable
 * or IStorableBase into a list and recurses. It then sets HasChanged for updates or IsDeleted for
 * deletes on every element before handing the list over. Inputs of any other type are logged
 * rather than thrown, while exceptions raised along the way are logged and rethrown.
 */
using IxriNo.DataWarehouse.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Hilfsmethoden zum Speichern/Updaten/Löschen von Objekten
    /// </summary>
    public class StoringHelper
    {
        /// <summary>
        /// Speichert Storables
        /// In storables eine beliebige Liste oder eine einzelne Instanz mit Objekten des IStorable Interfaces übergeben
        /// Das Speichern wird an den StoringProcessor übergeben, der es für den Synchronizer vorhält
        /// </summary>
        public static void StoreStorables(object storables)
        {
            // Store sets neither flag; the objects reach StoringProcessor unchanged.
            HandleStorables(storables, StoringAction.Store);
        }
        
        /// <summary>
        /// Updated einen Storable im StoringProcessor
        /// </summary>
        public static void UpdateStorables(object storables)
        {
            HandleStorables(storables, StoringAction.Update);
        }

        /// <summary>
        /// Löscht einen Storable im StoringProcessor
        /// </summary>
        public static void DeleteStorables(object storables)
        {
            HandleStorables(storables, StoringAction.Delete);
        }

        public static void HandleStorables(object storables, StoringAction action)
        {
            try
            {
                // Liste von Storables
                IEnumerable<object> storablesList = storables as IEnumerable<object>;
                // Only sequences of reference types match IEnumerable<object>. A List<int> or a
                // string fails this cast and is handled as a single object, where it is logged.
                if (storablesList != null)
                {
                    List<object> list = storablesList.ToList();
                    // An empty sequence does nothing: no flags, no processor call and no log
                    // entry.
                    if (list != null && list.Count > 0)
                    {
                        object firstElement = list.FirstOrDefault();
                        // The element type is decided by the first item alone. An object
                        // implementing both interfaces is treated as IStorable, and a null first
                        // item falls through to the log.
                        if (firstElement is IStorable)
                        {
                            // Cast throws InvalidCastException, at ToList, when any later item
                            // does not implement IStorable; the catch below logs and rethrows it.
                            List<IStorable> storedObjects = list.Cast<IStorable>().ToList();
                            if (action == StoringAction.Update)
                            {
                                storedObjects.ForEach(s => s.HasChanged = true);
                            }
                            else if (action == StoringAction.Delete)
                            {
                                storedObjects.ForEach(s => s.IsDeleted = true);
                            }
                            StoringProcessor.HandleStorable(storedObjects);

                        }
                        else if (firstElement is IStorableBase)
                        {
                            List<IStorableBase> storedObjects = list.Cast<IStorableBase>().ToList();
                            if (action == StoringAction.Update)
                            {
                                storedObjects.ForEach(s => s.HasChanged = true);
                            }
                            else if (action == StoringAction.Delete)
                            {
                                storedObjects.ForEach(s => s.IsDeleted = true);
                            }
                            StoringProcessor.HandleStorable(storedObjects);
                        }
                        else
                        {
                            ExceptionLog.Log("StoringHelper could not store list object", storables);
                        }
                    }
                }
                else
                {
                    IStorable storable = storables as IStorable;
                    if (storable != null)
                    {
                        // Recurses with the result of SingleObjectToList under the same action.
                        HandleStorables(storable.SingleObjectToList(), action);
                    }
                    else
                    {
                        IStorableBase storableBase = storables as IStorableBase;
                        if (storableBase != null)
                        {
                            HandleStorables(storableBase.SingleObjectToList(), action);
                        }
                        else
                        {
                            // A null argument also lands here, since every as-cast yields null.
                            ExceptionLog.Log("StoringHelper could not store object", storables);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // The exception is logged here, then rethrown with throw; so the caller still sees
                // the original stack trace.
                exc.Log();
                throw;
            }
        }
    }
}
