/*
 * Builds History records that describe actions on storable objects, adds them to the
 * DataCollection's History list and its LessImportantStorables queue, and then raises
 * OnHistoryUpdated. The Prepare* wrappers return an unstored History for a fixed action code. The
 * Create* wrappers go through CreateHistory, which prepares and adds an entry only when settings
 * exist and EnableHistory is on. PrepareHistory wraps the source and the optional target in
 * HistoryParticipator objects and hands them to CreateHistoryObject, which stamps the user, the
 * time and the storage flags. LogStorableChanges compares the old and new values of the listed
 * properties through ModifiedEquals and records every difference in one EDITED entry.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.STM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    public class HistoryHandlerController
    {
        #region Events

        /// <summary>
        /// Static delegate shared by every caller. AddHistory and AddHistories test it for null
        /// before invoking it, so having no subscriber is fine.
        /// </summary>
        public static Action OnHistoryUpdated;

        #endregion

        #region History Handling

        /// <summary>
        /// The Prepare* methods neither check EnableHistory nor add anything. They only return a
        /// new History, and the caller decides whether to pass it to AddHistory.
        /// </summary>
        public static History PrepareHistoryAdded(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject, HistoryParticipatorType historyParticipatorTypeTarget, IStorableBase targetObject)
        {
            return PrepareHistory(dataCollection, "ADDED", historyParticipatorType, theObject, historyParticipatorTypeTarget, targetObject);
        }

        /// <summary>
        /// Source and target receive the same participator type, because only one type parameter is
        /// taken.
        /// </summary>
        public static History PrepareHistoryDuplicated(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase sourceIStorable, IStorableBase targetIStorable)
        {
            return PrepareHistory(dataCollection, "DUPLICATED", historyParticipatorType, sourceIStorable, historyParticipatorType, targetIStorable);
        }

        public static History PrepareHistoryCreated(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            return PrepareHistory(dataCollection, "CREATED", historyParticipatorType, theObject);
        }

        public static History PrepareHistoryEdited(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            return PrepareHistory(dataCollection, "EDITED", historyParticipatorType, theObject);
        }

        public static History PrepareHistoryEdited(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject, HistoryParticipatorType historyParticipatorTargetType, IStorableBase theTargetObject)
        {
            return PrepareHistory(dataCollection, "EDITED", historyParticipatorType, theObject, historyParticipatorTargetType, theTargetObject);
        }

        public static History PrepareHistoryExported(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            return PrepareHistory(dataCollection, "EXPORTED", historyParticipatorType, theObject);
        }

        public static History PrepareHistoryPrinted(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            return PrepareHistory(dataCollection, "PRINTED", historyParticipatorType, theObject);
        }

        public static History PrepareHistoryDeleted(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            return PrepareHistory(dataCollection, "DELETED", historyParticipatorType, theObject);
        }



        /// <summary>
        /// The Create* methods route through CreateHistory, so they do nothing when IxriNoSettings
        /// is null or EnableHistory is false.
        /// </summary>
        public static void CreateHistoryAdded(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject, HistoryParticipatorType historyParticipatorTypeTarget, IStorableBase targetObject)
        {
            CreateHistory(dataCollection, "ADDED", historyParticipatorType, theObject, historyParticipatorTypeTarget, targetObject);
        }

        public static void CreateHistoryDuplicated(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase sourceIStorable, IStorableBase targetIStorable)
        {
            CreateHistory(dataCollection, "DUPLICATED", historyParticipatorType, sourceIStorable, historyParticipatorType, targetIStorable);
        }

        public static void CreateHistoryCreated(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "CREATED", historyParticipatorType, theObject);
        }

        public static void CreateHistoryEdited(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "EDITED", historyParticipatorType, theObject);
        }

        public static void CreateHistoryArchived(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "ARCHIVED", historyParticipatorType, theObject);
        }
        public static void CreateHistoryUnarchived(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "UNARCHIVED", historyParticipatorType, theObject);
        }

        public static void CreateHistoryCancelled(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "CANCELLED", historyParticipatorType, theObject);
        }

        /// <summary>
        /// Passing false adds the entry without raising OnHistoryUpdated, so a caller that adds
        /// several entries can raise it once itself.
        /// </summary>
        public static void CreateHistoryExported(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject, bool callHistoryUpdatedCallback = true)
        {
            CreateHistory(dataCollection, "EXPORTED", historyParticipatorType, theObject, callHistoryUpdatedCallback: callHistoryUpdatedCallback);
        }

        public static void CreateHistoryPrinted(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "PRINTED", historyParticipatorType, theObject);
        }

        public static void CreateHistoryDeleted(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "DELETED", historyParticipatorType, theObject);
        }

        public static void CreateHistorySent(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject)
        {
            CreateHistory(dataCollection, "SENT", historyParticipatorType, theObject);
        }

        public static void CreateHistoryExportedEmail(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, IStorableBase theObject, bool callHistoryUpdatedCallback = true)
        {
            CreateHistory(dataCollection, "EXPORTEDEMAIL", historyParticipatorType, theObject, callHistoryUpdatedCallback: callHistoryUpdatedCallback);
        }

        /// <summary>
        /// Always calls AddHistory, which skips the IxriNoSettings null check made in
        /// CreateHistory, so IxriNoSettings must not be null here.
        /// </summary>
        public static void CreateHistoryExecuted(DataCollection dataCollection, HistoryParticipatorType historyParticipatorType, ScheduledTask stm)
        {
            const string action = "EXECUTED";
            History history = PrepareHistory(dataCollection, action, historyParticipatorType, stm);
            // The translated "HistoryOverrideNameSTM" format receives TaskName as argument 0 and
            // Name as argument 1.
            history.Source.OverrideName = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("HistoryOverrideNameSTM"), stm.TaskName, stm.Name);
            AddHistory(dataCollection, history);
        }

        /// <summary>
        /// sourceObject must not be null, because its Hashcode is read at once. A target
        /// participator is built only when targetObject is non-null. A target type passed without a
        /// target object is ignored. The hashcodes are copied at this moment and are not read again
        /// later.
        /// </summary>
        public static History PrepareHistory(DataCollection dataCollection, string action, HistoryParticipatorType historyParticipatorTypeSource, IStorableBase sourceObject, HistoryParticipatorType historyParticipatorTypeTarget = null, IStorableBase targetObject = null)
        {
            var source = new HistoryParticipator(dataCollection.Configuration);
            source.Type = historyParticipatorTypeSource;
            source.Object = sourceObject;
            source.Hashcode = sourceObject.Hashcode;
            HistoryParticipator target = null;
            if (targetObject != null)
            {
                target = new HistoryParticipator(dataCollection.Configuration);
                target.Type = historyParticipatorTypeTarget;
                target.Object = targetObject;
                target.Hashcode = targetObject.Hashcode;
            }

            // The action string, such as "EDITED", is resolved to a HistoryAction through the
            // configuration, and that object is stored on the History.
            var historyAction = HistoryAction.GetAction(dataCollection.Configuration, action);
            return CreateHistoryObject(dataCollection, historyAction, source, target);
        }

        public static void CreateHistory(DataCollection dataCollection, string action, HistoryParticipatorType historyParticipatorTypeSource, IStorableBase sourceObject, HistoryParticipatorType historyParticipatorTypeTarget = null, IStorableBase targetObject = null, bool callHistoryUpdatedCallback = true)
        {
            // This is the only place that tolerates a null IxriNoSettings. It returns silently
            // before anything is built.
            if (dataCollection.IxriNoSettings != null && dataCollection.IxriNoSettings.EnableHistory)
            {
                History history = PrepareHistory(dataCollection, action, historyParticipatorTypeSource, sourceObject, historyParticipatorTypeTarget, targetObject);
                // AddHistory checks EnableHistory again. That check passes here because it was
                // just tested.
                AddHistory(dataCollection, history, callHistoryUpdatedCallback);
            }
        }

        public static History CreateHistoryObject(DataCollection dataCollection, HistoryAction action, HistoryParticipator source, HistoryParticipator target)
        {
            // The third constructor argument follows EnableHistory and falls back to true when no
            // settings exist.
            History history = new History(dataCollection.Configuration, dataCollection.Client, dataCollection.IxriNoSettings != null ? dataCollection.IxriNoSettings.EnableHistory : true);
            history.PersonUser = dataCollection.CurrentUser;
            // Source and Target are assigned only when they are non-null, so a null participator
            // leaves whatever the History constructor set.
            if (source != null)
            {
                history.Source = source;
            }
            if (target != null)
            {
                history.Target = target;
            }
            history.Action = action;
            history.PersonUser = dataCollection.CurrentUser;
            history.DateTime = DateTime.Now;
            // The entry starts as not stored and already loaded.
            history.IsStored = false;
            history.IsLoaded = true;
            // When no user is logged in, this is the empty string rather than null.
            history.CreatedByHashcode = dataCollection.CurrentUser != null ? dataCollection.CurrentUser.Hashcode : string.Empty;
            return history;
        }
        
        /// <summary>
        /// IxriNoSettings is dereferenced without a null check, so callers must ensure settings
        /// exist.
        /// </summary>
        public static void AddHistory(DataCollection dataCollection, History history, bool callHistoryUpdatedCallback = true)
        {
            // The entry goes into the in-memory History list and also into the
            // LessImportantStorables queue. The callback fires only when it is requested and has a
            // subscriber.
            if (dataCollection.IxriNoSettings.EnableHistory)
            {
                dataCollection.History.Add(history);
                dataCollection.LessImportantStorables.Enqueue(history);
                if(callHistoryUpdatedCallback && OnHistoryUpdated != null)
                    OnHistoryUpdated();
            }
        }

        /// <summary>
        /// OnHistoryUpdated is raised once after the whole batch, even when histories is empty.
        /// Entries are not checked for duplicates.
        /// </summary>
        public static void AddHistories(DataCollection dataCollection, IEnumerable<History> histories)
        {
            if (dataCollection.IxriNoSettings.EnableHistory)
            {
                foreach (var history in histories)
                {
                    dataCollection.History.Add(history);
                    dataCollection.LessImportantStorables.Enqueue(history);
                }
                if (OnHistoryUpdated != null)
                    OnHistoryUpdated();
            }
        }

        /// <summary>
        /// Builds the History directly instead of using PrepareHistory, so CreatedByHashcode is
        /// left unset. person is tested first, so a null person returns before settings are read,
        /// but otherwise IxriNoSettings must exist.
        /// </summary>
        public static void CreateEmailHistoryForPerson(DataCollection dataCollection, Person person, string email)
        {
            if (person != null && dataCollection.IxriNoSettings.EnableHistory && person.HistoryEnabled)
            {
                History history = new History(dataCollection.Configuration, dataCollection.Client, dataCollection.IxriNoSettings.EnableHistory);
                history.DateTime = DateTime.Now;
                history.Action = HistoryAction.GetAction(dataCollection.Configuration, "SENT");
                history.ContactVia = email;
                // Writes to history.Target directly, so this relies on the History constructor
                // having created a Target participator.
                history.Target.Hashcode = person.Hashcode;
                // A PersonType other than Supplier, Customer or Crew leaves Target.Type as the
                // constructor set it.
                if (person.PersonType == PersonType.Supplier)
                {
                    history.Target.Type = HistoryParticipatorType.Supplier;
                }
                else if (person.PersonType == PersonType.Customer)
                {
                    history.Target.Type = HistoryParticipatorType.Customer;
                }
                else if (person.PersonType == PersonType.Crew)
                {
                    history.Target.Type = HistoryParticipatorType.Crew;
                }
                // Produces text such as "Customer: First Last (Company)", using the type's
                // DisplayName.
                history.Target.Name = string.Format("{0}: {1} {2} ({3})", person.PersonType.DisplayName, person.Firstname, person.Lastname, person.Company);
                history.PersonUser = dataCollection.CurrentUser;

                AddHistory(dataCollection, history);
            }
        }
        #endregion

        #region Object Changes Handling

        /// <summary>
        /// Null and empty strings count as equal. Storables are compared by Hashcode, Titles by
        /// their ToString text, and double, decimal and float values after rounding to 5 decimals.
        /// For example, 0.1f converts to 0.100000001490116 as a double and rounds to 0.1, so it
        /// equals the double 0.1.
        /// </summary>
        public static bool ModifiedEquals(object value1, object value2)
        {
            if (value1 == null && value2 == null)
                return true;
            // Returns true only when both sides are null or empty. A case like "" against "x"
            // falls through and later fails at Equals.
            if ((value1 is string && string.IsNullOrEmpty((string)value1)) || value1 == null)
            {
                if ((value2 is string && string.IsNullOrEmpty((string)value2)) || value2 == null)
                    return true;
            }

            // A null side compared with a non-empty value is reported as modified.
            if ((value1 == null && value2 != null) || (value1 != null && value2 == null))
            {
                return false;
            }
            if (value1 is IStorableBase && !(value1 is Title) && value2 is IStorableBase && !(value2 is Title))
            {
                // Recurses on the Hashcode strings, so two storables whose hashcodes are both null
                // or empty count as equal.
                return ModifiedEquals(((IStorableBase)value1).Hashcode, ((IStorableBase)value2).Hashcode);
            }
            else if (value1 is IStorableBase && value1 is Title && value2 is IStorableBase && value2 is Title)
            {
                return ModifiedEquals(((Title)value1).ToString(), ((IStorableBase)value2).ToString());
            }

            //Compare double values
            if (value1 is double)
            {
                value1 = Math.Round((double)value1, 5);
            }
            else if (value1 is decimal)
            {
                value1 = Math.Round((decimal)value1, 5);
            }
            else if (value1 is float)
            {
                value1 = Math.Round(Convert.ToDouble(value1), 5);
            }

            if (value2 is double)
            {
                value2 = Math.Round((double)value2, 5);
            }
            else if (value2 is decimal)
            {
                value2 = Math.Round((decimal)value2, 5);
            }
            else if (value2 is float)
            {
                value2 = Math.Round(Convert.ToDouble(value2), 5);
            }
            // Compares the boxed values with Equals, so the types must match: int 1 against long
            // 1, or double 1.0 against decimal 1.0, is unequal.
            return value1.Equals(value2);
        }

        /// <summary>
        /// Returns null when nothing changed, or when newStorable is a Person with HistoryEnabled
        /// false. When writeObjectHistory is false, the EDITED History is returned without being
        /// added, so the caller can add it later.
        /// </summary>
        public static History LogStorableChanges(DataCollection dataCollection, IStorableBase oldStorable, IStorableBase newStorable, HistoryParticipatorType historyParticipatorType, List<ObjectProperty> properties, bool writeObjectHistory)
        {
            StringBuilder objectChanges = new StringBuilder();
            bool hasChanges = false;
            History history = null;
            if (!(newStorable is Person) || ((newStorable as Person).HistoryEnabled))
            {
                // Deleted property entries are skipped. Each remaining path is read from both
                // objects with GetPropertyByPath.
                foreach (var item in properties.Where(p => !p.IsDeleted))
                {
                    object property1 = oldStorable.GetPropertyByPath(item.Property);
                    object property2 = newStorable.GetPropertyByPath(item.Property);
                    if (!ModifiedEquals(property1, property2))
                    {
                        // Bools are replaced by their translated text only for display. This
                        // happens after the comparison has already been made.
                        if (property1 is bool)
                            property1 = ((bool)property1).GetTranslatedBool();
                        if (property2 is bool)
                            property2 = ((bool)property2).GetTranslatedBool();
                        // Each changed property adds one line. The translated format receives the
                        // property name, the old value and the new value as arguments 0, 1 and 2.
                        objectChanges.AppendLine(string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ObjectChangesHistoryEntry"), item.TranslatedProperty, property1, property2));
                        hasChanges = true;
                    }
                }
                if (hasChanges)
                {
                    history = PrepareHistoryEdited(dataCollection, historyParticipatorType, newStorable);
                    // The accumulated change lines replace the source participator's name in the
                    // entry.
                    history.Source.OverrideName = objectChanges.ToString();
                    if (writeObjectHistory)
                    {
                        AddHistory(dataCollection, history);
                    }
                }
            }
            return history;
        }

        #endregion



    }
}
