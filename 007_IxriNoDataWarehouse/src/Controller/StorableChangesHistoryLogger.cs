/*
 * Runs before a storable that tracks old values is updated and writes its changes to history. It
 * builds one line of text for each dirty property whose old and new values differ, using a
 * translated format with the property name, old value and new value. The text becomes the name of
 * an edited-history entry for the participator type that matches the storable's runtime type.
 */
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Controller;
using IxriNo.Core.Storing.Interfaces;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Logs the changes on storables, which support oldvalue tracking
    /// </summary>
    public class StorableChangesHistoryLogger
    {
        /// <summary>
        /// Emits the history changes before a ChangesHistory capable Storable is updated
        /// </summary>
        /// <param name="e">Arguments</param>
        public void OnBeforeStorableUpdated(StorableEventArgs e)
        {
            ITrackOldValues trackOldValues = e.Storable as ITrackOldValues;

            if (trackOldValues != null)
            {
                StringBuilder sb = new StringBuilder();
                // Only properties marked dirty are checked, and ModifiedEquals then drops those
                // whose values still compare equal.
                foreach (string prop in trackOldValues.GetDirtyProperties())
                {
                    object oldValue = trackOldValues.GetOldValue(prop);
                    object newValue = trackOldValues.GetPropertyByPath(prop);

                    if (!HistoryHandlerController.ModifiedEquals(oldValue, newValue))
                    {
                        string format = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("ObjectChangesHistoryEntry");

                        try
                        {
                            string oldString = oldValue?.ToString();
                            string newString = newValue?.ToString();

                            // The format receives the property name, old text and new text as {0},
                            // {1} and {2}.
                            sb.AppendLine(string.Format(format, prop, oldString, newString));
                        }
                        catch (System.Exception)
                        {
                            // A failing ToString or Format skips only this property; the other
                            // lines are still written.
                            continue;
                        }
                    }
                }

                // The type must match the storable's exact runtime type. If none matches, no
                // history is added and the text built above is dropped.
                Models.Enum.HistoryParticipatorType type = Models.Enum.HistoryParticipatorType.GetTypes().FirstOrDefault(t => t.ForType == e.Storable.GetType());

                if (type != null)
                {
                    Models.Storable.History history = HistoryHandlerController.PrepareHistoryEdited(DataCollection.CurrentInstance, type, e.Storable as Models.IStorableBase);
                    // The history is added even when no line was built, and its name is then
                    // empty.
                    history.Source.OverrideName = sb.ToString();
                    HistoryHandlerController.AddHistory(DataCollection.CurrentInstance, history, true);
                }
            }
        }
    }
}
