/*
 * Rounds times to quarter hours, finds a person's stored time trackings that overlap a given one,
 * and reshapes those so they no longer overlap it; it also creates time tracking presets for a
 * process from automatic templates. Overlap handling takes two steps:
 * GetOverlappingTimeTrackingsForPerson loads the candidates through a SQL filter, then
 * ConformOverlappingTimeTrackings trims, splits or deletes them in memory and collects them for
 * the caller to store. Preset generation fills each new preset with the crew through
 * FillTimeTrackingUser and stores the batch itself.
 */
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Controller.Generic;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public static class TimeTrackingController
    {

        /// <summary>
        /// Rounds to the nearest quarter by fixed minute bands and discards seconds: 10:10 gives
        /// 10:00, 10:11 gives 10:15, and 10:56 gives 11:00.
        /// </summary>
        public static DateTime RoundToNearestQuarterHour(DateTime dateTime)
        {
            short minutes = (short)dateTime.Minute;
            int roundedMinutes;

            if (minutes <= 10)
                roundedMinutes = 0;
            else if (minutes <= 25)
                roundedMinutes = 15;
            else if (minutes <= 40)
                roundedMinutes = 30;
            else if (minutes <= 55)
                roundedMinutes = 45;
            else
            {
                // AddHours also carries into the next day, so 23:58 becomes 00:00 of the following
                // date.
                dateTime = dateTime.AddHours(1);
                roundedMinutes = 0;
            }
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, roundedMinutes, 0);
        }


        /// <summary>
        /// Rounds the minute up to the next multiple of 15 and keeps exact quarters; only the
        /// minute is looked at, so 10:00:30 stays 10:00. For example, 16 minutes gives (1 + 1) * 15
        /// = 30.
        /// </summary>
        public static DateTime RoundUpToNearestQuarterHour(DateTime dateTime)
        {
            short minutes = (short)dateTime.Minute;
            int roundedMinutes;
            if (minutes % 15 == 0)
                roundedMinutes = minutes;
            else
                roundedMinutes = (minutes / 15 + 1) * 15;

            // Minutes 46 to 59 compute to 60, which is not a valid minute, so the hour is advanced
            // instead.
            if (roundedMinutes == 60)
            {
                dateTime = dateTime.AddHours(1);
                roundedMinutes = 0;
            }
            return new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, roundedMinutes, 0); ;
        }

        /// <summary>
        /// Returns an empty list unless the tracking has both Start and End. Otherwise the loader
        /// keeps only rows of the same person and excludes the tracking itself by its Hashcode.
        /// </summary>
        public static List<TimeTracking> GetOverlappingTimeTrackingsForPerson(DataCollection dataCollection, TimeTracking timeTracking)
        {
            if (timeTracking.Start != null && timeTracking.End != null)
            {
                var start = "'" + timeTracking.Start.Value.ToString("yyyy.MM.ddTHH:mm") + "'";
                var end = "'" + timeTracking.End.Value.ToString("yyyy.MM.ddTHH:mm") + "'";

                // The four alternatives match a row that starts inside the interval, contains its
                // start, spans all of it, or lies inside it. A null Person leaves the person value
                // empty.
                string filterString = string.Format("(Start < {1} && Start >= {0} || {0} < End && {0} >= Start || Start <= {0} && End >= {1} || Start >= {0}  && End <= {1}) AND PersonHashcode='{2}' AND Hashcode <>'{3}'", start, end, timeTracking.Person?.Hashcode, timeTracking.Hashcode);

                return dataCollection.GenericStorableController.LoadAll<TimeTracking>(sqlFilter: filterString);
            }
            return new List<TimeTracking>();
        }

        /// <summary>
        /// Branches are tested in order, so a fully covered entry is deleted before the partial
        /// cases are checked. Entries are changed only in memory and added to storablesToStore, and
        /// entries that match no branch are left out.
        /// </summary>
        public static void ConformOverlappingTimeTrackings(TimeTracking timeTracking, List<TimeTracking> overlappingTimeTrackings, List<Models.IStorableBase> storablesToStore)
        {
            foreach (var overlappingTimeTracking in overlappingTimeTrackings)
            {
                if (timeTracking.Start != null && overlappingTimeTracking.Start != null && timeTracking.Start <= overlappingTimeTracking.Start && timeTracking.End != null && overlappingTimeTracking.End != null && timeTracking.End >= overlappingTimeTracking.End)
                {
                    overlappingTimeTracking.IsDeleted = true;
                    storablesToStore.Add(overlappingTimeTracking);
                }
                else if (timeTracking.Start != null && overlappingTimeTracking.Start != null && timeTracking.Start > overlappingTimeTracking.Start && timeTracking.End != null && overlappingTimeTracking.End != null && timeTracking.End < overlappingTimeTracking.End)
                {
                    // The new tracking lies strictly inside this one, so this one is split: an
                    // existing 08:00–12:00 and a new 09:00–10:00 give 08:00–09:00 plus a clone of
                    // 10:00–12:00.
                    var clone = GenericCloneController.Clone(overlappingTimeTracking);
                    overlappingTimeTracking.End = timeTracking.Start;
                    clone.Start = timeTracking.End;
                    storablesToStore.Add(overlappingTimeTracking);
                    storablesToStore.Add(clone);
                }
                else if (timeTracking.Start != null && overlappingTimeTracking.Start != null && timeTracking.Start <= overlappingTimeTracking.Start && timeTracking.End != null && timeTracking.End > overlappingTimeTracking.Start)
                {

                    // The new tracking covers the head of this one, so this one now starts at the
                    // new end.
                    overlappingTimeTracking.Start = timeTracking.End;
                    storablesToStore.Add(overlappingTimeTracking);
                }
                else if (timeTracking.Start != null && overlappingTimeTracking.End != null && timeTracking.Start < overlappingTimeTracking.End && timeTracking.End != null && timeTracking.End >= overlappingTimeTracking.End)
                {
                    // The new tracking covers the tail, so this one now ends at the new start.
                    overlappingTimeTracking.End = timeTracking.Start;
                    storablesToStore.Add(overlappingTimeTracking);
                }
            }
        }

        public static void FillTimeTrackingUser(DataCollection dataCollection, TimeTrackingPreset preset)
        {
            if (dataCollection != null && preset != null)
            {
                // Crew members are added without a duplicate check, so a second call lists people
                // twice. Nothing is added when Persons is null.
                foreach (var crew in dataCollection.PersonCrew)
                {
                    preset.Persons?.Add(crew);
                }
            }
        }

        public static List<TimeTrackingPreset> GenerateAutomaticTimeTrackingPresets(DataCollection dataCollection, Models.Storable.Process process)
        {
            List<TimeTrackingPreset> generatedTimeTrackingPresets = new List<TimeTrackingPreset>();

            // Presets are generated only once per stored offer or confirmation, and only while the
            // setting is on. Otherwise the returned list is empty and nothing is stored.
            if (process.IsStored &&
                dataCollection.IxriNoSettings.TimeTrackingAutoGenerateTtps &&
                process.AutomaticTimeTrackingPresetsCreated == false &&
                (process.ProcessVariation).In(ProcessVariation.Confirmation, ProcessVariation.Offer))
            {
                var automaticTimeTrackingPresetTemplates = dataCollection.TimeTrackingPresetTemplates.Where(t => t.IsAutomatic);

                foreach (var timeTrackingPresetTemplate in automaticTimeTrackingPresetTemplates)
                {
                    foreach (var presetTemplatePreset in timeTrackingPresetTemplate.Presets)
                    {
                        // Template names are resolved against DataCollection.CurrentInstance, not
                        // the dataCollection argument.
                        TimeTrackingPreset timeTrackingPreset = new TimeTrackingPreset
                        {
                            Name = ExportableController.ReplacePlaceholders(DataCollection.CurrentInstance, process, presetTemplatePreset.Name),
                            ProcessHashcode = process.Hashcode
                        };

                        FillTimeTrackingUser(dataCollection, timeTrackingPreset);

                        generatedTimeTrackingPresets.Add(timeTrackingPreset);
                    }
                }
                // The flag is set only after the batch is stored, and it keeps later calls from
                // generating the presets again.
                StoringProcessor.HandleStorable(generatedTimeTrackingPresets);
                process.AutomaticTimeTrackingPresetsCreated = true;
            }

            return generatedTimeTrackingPresets;
        }
    }
}
