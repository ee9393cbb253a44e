/*
 * A rental scale is a named list of DayFactor entries, ordered by Index, that weights successive
 * billed event days, together with a day offset and a repeat flag. The class implements IStorable
 * itself. Load, Store, Update and Delete run stored procedures through the Database client given
 * to the constructor and pass the day factors on to StoringHelper; the create, update and delete
 * definition commands also write history entries. CalculateFactor turns a scale and a list of
 * working days into a summed multiplier. The static Get helpers pick the scale for a position and
 * fall back to built-in in-memory scales when no stored one applies. Configuration is static and
 * every constructor call overwrites it, so all instances share the value passed last.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Attributes;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using Extensions = IxriNo.DataWarehouse.Controller.Extensions;

namespace IxriNo.DataWarehouse.Models.Storable
{
    [ReferencableClass]
    public class RentalScale : IStorable, IStorableBase
    {
        /// <summary>
        /// Runs all definition commands and is handed on to the DayFactor objects this class
        /// creates when cloning and loading.
        /// </summary>
        protected Database _client;
        public static Configuration Configuration { get; set; }

        public string Name { get; set; }
        public int DaysOffset { get; set; }
        public bool IsRepeating { get; set; }
        public bool IsDefault { get; set; }
        public List<DayFactor> DayFactors { get; set; }
        /// <summary>
        /// Factors taken out of the scale wait here until Update passes them to
        /// StoringHelper.DeleteStorables; Update does not clear this list.
        /// </summary>
        public List<DayFactor> RemovedDayFactors { get; set; }

        public RentalScale(Configuration configuration, Database client)
        {
            // Each new instance gets a fresh GUID as Hashcode, written as 32 hex digits without
            // dashes; loading from the database replaces it.
            Hashcode = Guid.NewGuid().ToString("N");
            Configuration = configuration;
            _client = client;

            DayFactors = new List<DayFactor>();
            RemovedDayFactors = new List<DayFactor>();
        }

        /// <summary>
        /// Copies the name, offset and repeat flag into the supplied instance, but not IsDefault,
        /// Hashcode or the timestamps, so the target keeps its own identity. Each day factor is
        /// duplicated into a new DayFactor built with the static Configuration and this scale's
        /// client.
        /// </summary>
        public void Clone(ref RentalScale rentalScale)
        {
            rentalScale.Name = Name;
            rentalScale.DaysOffset = DaysOffset;
            rentalScale.IsRepeating = IsRepeating;

            List<DayFactor> clonedDayFactors = new List<DayFactor>();
            for (int i = 0; i < DayFactors.Count; i++)
            {
                DayFactor newDayFactor = new DayFactor(Configuration, _client);
                DayFactors[i].Clone(ref newDayFactor);

                // Clones are flagged as loaded, not yet stored and unchanged. Their RentalScale
                // link is assigned later, when the owning scale's Store or Update runs.
                newDayFactor.IsLoaded = true;
                newDayFactor.IsStored = false;
                newDayFactor.HasChanged = false;
                clonedDayFactors.Add(newDayFactor);
            }
            rentalScale.DayFactors = clonedDayFactors;
        }

        #region IStorable Impl.

        public string Identification
        {
            get { return "RentalScale"; }
        }

        public string Hashcode { get; set; }
        public bool IsStored { get; set; }
        public bool IsLoaded { get; set; }
        public bool HasChanged { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }

        public string CreatedByHashcode { get; set; }
        public string LastModifiedByHashcode { get; set; }

        #endregion

        #region Load

        /// <summary>
        /// The definition is read first because LoadDefinition replaces Hashcode from the row, and
        /// the day factor query then uses that Hashcode. Failures are logged and rethrown.
        /// </summary>
        public void Load()
        {
            try
            {
                LoadDefinition();
                DayFactors = LoadDayFactorsForRentalScale(Configuration, _client, this);
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Each row becomes a DayFactor tied to the given scale and flagged as loaded and stored.
        /// The result is sorted by Index, so list position matches day order in CalculateFactor.
        /// </summary>
        private List<DayFactor> LoadDayFactorsForRentalScale(Configuration configuration, Database client, RentalScale rentalScale)
        {
            List<DayFactor> dayFactors = new List<DayFactor>();
            client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_GET_DAYFACTORS", command =>
            {
                command.Parameters.Add(client.CreateParameter("@rentalScaleHashcode", rentalScale.Hashcode));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DayFactor dayFactor = new DayFactor(Configuration, client);
                        DayFactor.DefinitionReadDataReader(configuration, client, dayFactor, reader);
                        dayFactor.RentalScale = rentalScale;
                        dayFactor.IsLoaded = true;
                        dayFactor.IsStored = true;
                        dayFactors.Add(dayFactor);
                    }
                }
            });

            return dayFactors.OrderBy(d => d.Index).ToList();
        }

        private void LoadDefinition()
        {
            // If several rows come back, each one is applied in turn and the last one wins. If no
            // row comes back, the instance keeps its current values.
            _client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_GET_DEFINITION", command =>
            {
                command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        DefinitionReadDataReader(Configuration, _client, this, reader);
                    }
                }
            });
        }

        /// <summary>
        /// Maps one reader row onto the scale. IsRepeating and IsDefault are read as integers and
        /// count as true only when the value is exactly 1; Deleted goes through the boolean
        /// conversion.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, RentalScale rentalScale, IDataReader reader)
        {
            rentalScale.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            rentalScale.Name = ReaderConversion.ToString(reader, "Name");
            rentalScale.DaysOffset = ReaderConversion.ToInt32(reader, "DaysOffset");
            rentalScale.IsRepeating = ReaderConversion.ToInt32(reader, "IsRepeating") == 1;
            rentalScale.IsDefault = ReaderConversion.ToInt32(reader, "IsDefault") == 1;
            rentalScale.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            rentalScale.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");


            rentalScale.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            rentalScale.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            rentalScale.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
        }

        #endregion

        #region Store

        /// <summary>
        /// The definition is written before the factors, and every factor's RentalScale is pointed
        /// at this scale before StoringHelper stores them. Created and Changed are then set from
        /// the local clock, not read back from the database.
        /// </summary>
        public void Store()
        {
            StoreDefinition();

            foreach (DayFactor dayFactor in DayFactors)
                dayFactor.RentalScale = this;

            StoringHelper.StoreStorables(DayFactors);
            Created = DateTime.Now;
            Changed = DateTime.Now;
        }

        public void StoreDefinition()
        {
            try
            {
                // The creation history entry is written inside the callback, after ExecuteNonQuery
                // has returned. Errors are logged and rethrown.
                _client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_CREATE_DEFINITION",
                    command =>
                    {
                        command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                        command.Parameters.Add(_client.CreateParameter("@name", Name));
                        command.Parameters.Add(_client.CreateParameter("@daysOffset", DaysOffset));
                        command.Parameters.Add(_client.CreateParameter("@isRepeating", IsRepeating));
                        command.Parameters.Add(_client.CreateParameter("@isDefault", IsDefault));
                        command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                        command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                        command.ExecuteNonQuery();

                        HistoryHandlerController.CreateHistoryCreated(DataCollection.CurrentInstance, HistoryParticipatorType.RentalScale, this);
                    });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        #endregion


        #region Update

        /// <summary>
        /// Current factors go through both StoreStorables and UpdateStorables, and removed factors
        /// go through DeleteStorables. Only Changed is refreshed, from the local clock.
        /// </summary>
        public void Update()
        {
            UpdateDefinition();

            foreach (DayFactor dayFactor in DayFactors)
                dayFactor.RentalScale = this;

            StoringHelper.StoreStorables(DayFactors);
            StoringHelper.UpdateStorables(DayFactors);
            StoringHelper.DeleteStorables(RemovedDayFactors);
            Changed = DateTime.Now;
        }

        /// <summary>
        /// Unlike StoreDefinition, this sends no creator hashcode, only the last modifier. It
        /// records an edited history entry after the command.
        /// </summary>
        public void UpdateDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_UPDATE_DEFINITION",
                 command =>
                 {
                     command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                     command.Parameters.Add(_client.CreateParameter("@name", Name));
                     command.Parameters.Add(_client.CreateParameter("@daysOffset", DaysOffset));
                     command.Parameters.Add(_client.CreateParameter("@isRepeating", IsRepeating));
                     command.Parameters.Add(_client.CreateParameter("@isDefault", IsDefault));
                     command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                     command.ExecuteNonQuery();

                     HistoryHandlerController.CreateHistoryEdited(DataCollection.CurrentInstance, HistoryParticipatorType.RentalScale, this);
                 });
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        #endregion

        #region Delete

        /// <summary>
        /// The definition is deleted before the day factors. A failure in either step is logged and
        /// rethrown.
        /// </summary>
        public void Delete()
        {
            try
            {
                DeleteDefinition();
                StoringHelper.DeleteStorables(DayFactors);
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Writes a deleted history entry after the delete command has run.
        /// </summary>
        private void DeleteDefinition()
        {
            _client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_DELETE_DEFINITION",
               command =>
               {
                   command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                   command.ExecuteNonQuery();

                   HistoryHandlerController.CreateHistoryDeleted(DataCollection.CurrentInstance, HistoryParticipatorType.RentalScale, this);

               });
        }

        #endregion

        /// <summary>
        /// Name is never set by the constructor, so an unnamed scale that was never loaded returns
        /// null here.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Sums, over event days only, the scale's factor for each day multiplied by that day's own
        /// DayFactor, and records the scale factor used on each event day in RentalScaleDayFactor.
        /// Non-event days add nothing and do not move the day counter. When the list is null, is
        /// empty or holds no event day, the result is 1 and no day is written.
        /// </summary>
        public static decimal CalculateFactor(RentalScale rentalScale, List<WorkingDay> workingDays, int amountDaysAlreadyBilled = 0)
        {
            decimal factor = 0;
            decimal defaultFactor = decimal.One;

            // The counter starts at the number of days already billed minus the scale's offset; a
            // null scale has no offset. A negative counter means the day is still inside the
            // offset. With DaysOffset 1 and nothing billed, the first event day gets index -1, so
            // it records 0 and adds nothing.
            int dayIndex = amountDaysAlreadyBilled;
            if (rentalScale != null)
                dayIndex -= rentalScale.DaysOffset;

            if (workingDays == null || workingDays.Count == 0 || !workingDays.Any(w => w.IsEventDay))
            {
                factor = decimal.One;
            }
            else
            {
                // Factors are sorted by Index and then addressed by position, so position 0 holds
                // the lowest Index, whatever its value. A null scale gives an empty list, which
                // bills every event day at 1.
                List<DayFactor> dayFactors = rentalScale?.DayFactors.OrderBy(d => d.Index).ToList() ?? new List<DayFactor>();

                for (int calcI = 0; calcI < workingDays.Count; calcI++)
                {
                    if (workingDays[calcI].IsEventDay)
                    {
                        if (dayIndex >= 0)
                        {
                            // On a repeating scale, every non-negative index is resolved through
                            // ItemAtInfiniteIndex in Loop mode, including indexes past the end of
                            // the list.
                            if (dayFactors.Count > 0 && rentalScale.IsRepeating)
                            {
                                factor += dayFactors.ItemAtInfiniteIndex(dayIndex, Extensions.SearchType.Loop).Factor * workingDays[calcI].DayFactor;
                                workingDays[calcI].RentalScaleDayFactor = (dayFactors.ItemAtInfiniteIndex(dayIndex, Extensions.SearchType.Loop).Factor);
                            }
                            else if (dayFactors.Count > 0 && dayFactors.Count > dayIndex)
                            {
                                factor += dayFactors[dayIndex].Factor * workingDays[calcI].DayFactor;
                                workingDays[calcI].RentalScaleDayFactor = (dayFactors[dayIndex].Factor);
                            }
                            else if (dayFactors.Count == 0)
                            {
                                // Reached only when the scale has no factors: each event day then
                                // counts at its own DayFactor.
                                factor += defaultFactor * workingDays[calcI].DayFactor;
                                workingDays[calcI].RentalScaleDayFactor = (defaultFactor);
                            }
                            else
                            {
                                // A non-repeating scale past its last entry keeps using the last
                                // factor. Example: the fallback scale (1, 0.6, 0.6, 0.4, 0.4,
                                // 0.3), no offset, nothing billed and eight event days each with
                                // DayFactor 1 sum to 1 + 0.6 + 0.6 + 0.4 + 0.4 + 0.3 + 0.3 + 0.3 =
                                // 3.9.
                                factor += dayFactors[dayFactors.Count - 1].Factor * workingDays[calcI].DayFactor;
                                workingDays[calcI].RentalScaleDayFactor = (dayFactors[dayFactors.Count - 1].Factor);
                            }
                        }
                        else
                        {
                            // Days inside the offset record a scale factor of zero and add nothing
                            // to the sum.
                            workingDays[calcI].RentalScaleDayFactor = (0);
                        }

                        dayIndex++;
                    }
                }
            }
            return factor;
        }

        /// <summary>
        /// Works on a sorted copy of the list, so the order of the caller's list is not changed;
        /// only the Index and HasChanged values of the DayFactor objects are written. The factor
        /// being saved is removed if present, then inserted at position Index - 1 - offset, or
        /// appended when that position lies past the end.
        /// </summary>
        public static void ReOrderDayFactors(List<DayFactor> existingDayFactors, DayFactor dayFactorToSave, int offset)
        {
            existingDayFactors = existingDayFactors.OrderBy(x => x.Index).ToList();

            if (dayFactorToSave != null)
            {
                if (existingDayFactors.Contains(dayFactorToSave))
                    existingDayFactors.Remove(dayFactorToSave);

                if (dayFactorToSave.Index - 1 < existingDayFactors.Count + offset)
                    existingDayFactors.Insert(dayFactorToSave.Index - 1 - offset, dayFactorToSave);
                else
                    existingDayFactors.Add(dayFactorToSave);
            }

            // Renumbers positions to 1..n and flags only the factors whose Index actually changed.
            for (int i = 0; i < existingDayFactors.Count; i++)
            {
                if (existingDayFactors[i].Index != i + 1)
                {
                    existingDayFactors[i].Index = i + 1;
                    existingDayFactors[i].HasChanged = true;
                }
            }

            existingDayFactors = existingDayFactors.OrderBy(x => x.Index).ToList();

            DayFactor firstDayFactor = existingDayFactors.FirstOrDefault();
            if (firstDayFactor != null)
            {
                // After renumbering, the first Index is 1, so the shift equals offset and every
                // factor is flagged as changed. With offset 0 and factors A(1), B(2), C(3), saving
                // a new D with Index 2 inserts it at position 1, giving A, D, B, C with indices 1
                // to 4. With offset 2, four factors numbered 1 to 4 end up as 3 to 6.
                int firstDayFactorToZero = offset - firstDayFactor.Index + 1;

                foreach (DayFactor existingDayFactor in existingDayFactors)
                {
                    existingDayFactor.Index += firstDayFactorToZero;

                    existingDayFactor.HasChanged = true;
                }
            }
        }

        /// <summary>
        /// Asks the database how many positions reference this scale, using the DataCollection's
        /// client rather than _client. Any count above zero means the scale is in use.
        /// </summary>
        public bool CheckIsInUse()
        {
            bool isInUse = false;

            DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_GET_POSITION_COUNT", command =>
            {
                command.Parameters.Add(DataCollection.CurrentInstance.Client.CreateParameter("@rentalScaleHashcode", Hashcode));

                int inUseCount = Convert.ToInt32(command.ExecuteScalar());
                isInUse = inUseCount > 0;
            });

            return isInUse;
        }

        /// <summary>
        /// Order of choice: first the scale of the position's process person. Then, if the position
        /// has an article summary, the article's scale for a top-level position or the position's
        /// own scale for a child position. A top-level Selling or Consumable article gets the
        /// one-to-zero scale instead of the article's. Anything still null falls back to the
        /// default.
        /// </summary>
        public static RentalScale GetRentalScaleForPosition(DataCollection dataCollection, Position position)
        {
            RentalScale result = null;

            if (position?.Process?.Person?.RentalScale != null)
                result = position?.Process?.Person?.RentalScale;

            if (result == null && position != null)
            {
                if (position.ArticleSummary != null)
                {
                    if (string.IsNullOrEmpty(position.ParentPositionHashcode))
                    {
                        result = position.ArticleSummary.RentalScale;
                        if (position.ArticleSummary.ArticleType == ArticleType.Selling || position.ArticleSummary.ArticleType == ArticleType.Consumable) 
                            result = GetOneToZeroRentalScale(dataCollection);
                    }
                    else
                        result = position.RentalScale;
                }
            }

            if (result == null)
                result = GetDefaultRentalScales(dataCollection);

            return result;
        }

        /// <summary>
        /// Takes the collection's marked default, otherwise its first scale, otherwise a new
        /// in-memory fallback. The fallback is not stored and gets a fresh Hashcode on every call.
        /// </summary>
        public static RentalScale GetDefaultRentalScales(DataCollection dataCollection)
        {
            RentalScale result = null;

            result = dataCollection.GetDefaultRentalScale();
            if (result == null)
                result = dataCollection.RentalScales.FirstOrDefault();

            if (result == null)
                result = GetFallbackRentalScale(dataCollection);

            return result;
        }

        public static RentalScale GetFallbackRentalScale(DataCollection dataCollection)
        {
            return new RentalScale(dataCollection.Configuration, dataCollection.Client)
            {
                Name = "",
                DayFactors = GetFallBackRentalDayFactors(dataCollection.Configuration, dataCollection.Client)
            };
        }

        /// <summary>
        /// Fallback weights for six days. The scale is not repeating, so every day past the sixth
        /// keeps 0.3 in CalculateFactor.
        /// </summary>
        public static List<DayFactor> GetFallBackRentalDayFactors(Configuration configuration, Database client)
        {
            List<DayFactor> result = new List<DayFactor>();
            DayFactor firstDay = new DayFactor(configuration, client) { Index = 1, Factor = decimal.One };
            DayFactor second = new DayFactor(configuration, client) { Index = 2, Factor = 0.6M };
            DayFactor third = new DayFactor(configuration, client) { Index = 3, Factor = 0.6M };
            DayFactor fourth = new DayFactor(configuration, client) { Index = 4, Factor = 0.4M };
            DayFactor fifth = new DayFactor(configuration, client) { Index = 5, Factor = 0.4M };
            DayFactor sixth = new DayFactor(configuration, client) { Index = 6, Factor = 0.3M };
            result.Add(firstDay);
            result.Add(second);
            result.Add(third);
            result.Add(fourth);
            result.Add(fifth);
            result.Add(sixth);

            return result;
        }

        public static RentalScale GetOneToZeroRentalScale(DataCollection dataCollection)
        {
            return new RentalScale(dataCollection.Configuration, dataCollection.Client)
            {
                Name = "",
                DayFactors = GetOneToZeroDayFactors(dataCollection.Configuration, dataCollection.Client)
            };
        }

        /// <summary>
        /// One full day, then zero. The scale is not repeating, so every later event day uses the
        /// last factor: three event days with DayFactor 1 sum to 1 + 0 + 0 = 1.
        /// </summary>
        public static List<DayFactor> GetOneToZeroDayFactors(Configuration configuration, Database client)
        {
            List<DayFactor> result = new List<DayFactor>();
            DayFactor firstDay = new DayFactor(configuration, client) { Index = 1, Factor = decimal.One };
            DayFactor second = new DayFactor(configuration, client) { Index = 2, Factor = 0.0M };
            result.Add(firstDay);
            result.Add(second);
            return result;
        }

        /// <summary>
        /// Clears the first scale found with IsDefault before setting the new one, and sends one
        /// command per change; any other flagged scales keep IsDefault. If newDefault was already
        /// the default, it is switched off and then back on.
        /// </summary>
        public static void UpdateDefaultRentalScale(Database client, IEnumerable<RentalScale> rentalScales, RentalScale newDefault)
        {
            try
            {
                RentalScale OldDefault = rentalScales.Where(r => r.IsDefault).FirstOrDefault();
                if (OldDefault != null)
                {
                    OldDefault.IsDefault = false;
                    UpdateDefaultRentalScale(client, OldDefault);
                }

                newDefault.IsDefault = true;
                UpdateDefaultRentalScale(client, newDefault);
            }
            catch (Exception ex)
            {
                ex.Log(null);
                throw;
            }
        }

        /// <summary>
        /// Writes only the default flag for one scale; no other definition column is sent.
        /// </summary>
        private static void UpdateDefaultRentalScale(Database client, RentalScale rentalScale)
        {
            client.QueueDbStoredProcCommand("PUBLIC_RENTALSCALE_SET_DEFAULT",
                command =>
                {
                    command.Parameters.Add(client.CreateParameter("@hashcode", rentalScale.Hashcode));
                    command.Parameters.Add(client.CreateParameter("@isDefault", rentalScale.IsDefault));
                    command.ExecuteNonQuery();
                });
        }

        /// <summary>
        /// Supply-article positions that have a Supply get the renting fallback. Every other case,
        /// including a null position, gets the default rental scale.
        /// </summary>
        public static RentalScale GetRentingScaleForPosition(DataCollection dataCollection, Position position)
        {
            RentalScale result = null;

            if (position != null)
            {
                if (position.PositionType == PositionType.SupplyArticle)
                {
                    if (position.Supply != null)
                        result = GetDefaultRentingScales(dataCollection);
                }
            }

            if (result == null)
                result = GetDefaultRentalScales(dataCollection);

            return result;
        }

        /// <summary>
        /// Always builds a new fallback renting scale; no stored scale is consulted.
        /// </summary>
        public static RentalScale GetDefaultRentingScales(DataCollection dataCollection)
        {
            return GetFallbackRentingScale(dataCollection);
        }

        public static RentalScale GetFallbackRentingScale(DataCollection dataCollection)
        {
            return new RentalScale(dataCollection.Configuration, dataCollection.Client)
            {
                Name = "",
                DayFactors = GetFallBackRentingDayFactors(dataCollection.Configuration, dataCollection.Client)
            };
        }

        /// <summary>
        /// A single factor of 1 on a non-repeating scale, so every event day counts at 1 and
        /// CalculateFactor returns the sum of the event days' own DayFactor values.
        /// </summary>
        public static List<DayFactor> GetFallBackRentingDayFactors(Configuration configuration, Database client)
        {
            List<DayFactor> result = new List<DayFactor>();
            DayFactor firstDay = new DayFactor(configuration, client) { Index = 1, Factor = decimal.One };
            result.Add(firstDay);

            return result;
        }
    }
}
