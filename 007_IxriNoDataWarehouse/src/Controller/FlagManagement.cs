/*
 * Stores and queries owner flags in the sys_flags table, keyed by owner hashcode, owner type and
 * flag type, with an optional custom value. Single-item set and remove calls go through the
 * PUBLIC_SYSTEM_SET_FLAG and PUBLIC_SYSTEM_REMOVE_FLAG stored procedures. Batch inserts, lookups
 * and deletes build SQL text with one numbered @ownerHashcodeN parameter per distinct hashcode.
 * Every database call is queued on DataCollection.CurrentInstance.Client with a callback that adds
 * parameters and executes. Lookups fill their results inside that callback. Each controller method
 * logs any exception and then rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.Core.Storing.Controller;
using System.Text;
using DatabaseApi;
using DatabaseApi.Adapter;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// One sys_flags row as read back by GetFlagObjects. Id is the key RemoveFlags deletes by.
    /// </summary>
    public class Flag
    {
        public int Id { get; set; }
        public OwnerType OwnerType { get; set; }
        public string OwnerHashcode { get; set; }
        public FlagType FlagType { get; set; }
        public string CustomValue { get; set; }
        public DateTime? Created { get; set; }
    }

    /// <summary>
    /// The set of owner hashcodes found to carry one flag type. Being a HashSet, adding the same
    /// hashcode twice keeps it once.
    /// </summary>
    public class FlagCollection : HashSet<string>
    {
        public FlagType FlagType { get; private set; }

        public FlagCollection(FlagType flag)
            : base()
        {
            FlagType = flag;
        }

        public bool IsSet(string hashcode)
        {
            return Contains(hashcode);
        }

        /// <summary>
        /// Checks the target's Hashcode, so two objects with the same hashcode count as the same
        /// owner.
        /// </summary>
        public bool IsSet(IStorableBase target)
        {
            return Contains(target.Hashcode);
        }

    }


    public static class FlagsController
    {
        public static void SetFlag(IStorableBase target, FlagType flag, string customValue = null)
        {
            var db = DataCollection.CurrentInstance.Client;
            try
            {
                // The callback adds the parameters and executes the stored procedure. A null
                // customValue is passed through as is, whereas the batch SetFlags turns null into
                // an empty string.
                db.QueueDbStoredProcCommand("PUBLIC_SYSTEM_SET_FLAG", command =>
                {
                    command.Parameters.Add(db.CreateParameter("@ownerHashcode", target.Hashcode));
                    command.Parameters.Add(db.CreateParameter("@ownerType", OwnerType.GetTypeForObject(DataCollection.CurrentInstance.Configuration, target).NumericValue));
                    command.Parameters.Add(db.CreateParameter("@flagType", flag.NumericValue));
                    command.Parameters.Add(db.CreateParameter("@customValue", customValue));
                    command.ExecuteNonQuery();
                } );
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        public static void SetFlags(IEnumerable<IStorableBase> targets, FlagType flag, string customValue = null)
        {
            // Targets are grouped by their configured owner type, because the batch insert shares
            // a single @ownerType parameter. For example, two targets of type A and one of type B
            // lead to two batch calls.
            var partitions = targets.GroupBy(target => OwnerType.GetTypeForObject(DataCollection.CurrentInstance.Configuration, target));
            foreach (var partition in partitions)
            {
                SetFlags(partition.Key, partition.Select(item => item.Hashcode), flag, customValue);
            }
        }

        public static void SetFlags(OwnerType targetType, IEnumerable<string> hashcodes, FlagType flag, string customValue = null)
        {
            
            try
            {
                // Duplicate hashcodes are removed first, so each owner gets one row per call and
                // parameter indexes stay contiguous.
                var cleanHashcodes = hashcodes.Distinct().ToList();
                customValue = customValue ?? string.Empty;
                // With no hashcodes, no command is queued at all.
                if(cleanHashcodes.ToList().Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    // One INSERT statement is built per hashcode, each with its own numbered
                    // parameter, while owner type, flag type and custom value are shared. Two
                    // hashcodes give two statements that use @ownerHashcode0 and @ownerHashcode1.
                    for (var index = 0; index < cleanHashcodes.Count; index++)
                    {
                        sb.AppendLine("INSERT INTO sys_flags ( OwnerType, OwnerHashcode, FlagType, CustomValue, Created ) VALUES ");
                        sb.Append(string.Format("( @ownerType, @ownerHashcode{0}, @flagType, @customValue, CURRENT_TIMESTAMP );", index));
                    }
                    string query = sb.ToString();

                    var db = DataCollection.CurrentInstance.Client;
                    db.QueueDbCommand(query, command =>
                    {
                        command.Parameters.Add(db.CreateParameter("@ownerType", targetType.NumericValue));
                        command.Parameters.Add(db.CreateParameter("@flagType", flag.NumericValue));
                        command.Parameters.Add(db.CreateParameter("@customValue", customValue));
                        // These parameter names must match the indexes used in the SQL text built
                        // above, so both loops walk cleanHashcodes in the same order.
                        for (var index = 0; index < cleanHashcodes.Count; index++)
                        {
                            command.Parameters.Add(db.CreateParameter("@ownerHashcode" + index, cleanHashcodes[index]));
                        }
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        /// <summary>
        /// Runs GetFlags with only this object's hashcode, so at most one owner comes back. The
        /// result is true when that hashcode is among the owners found.
        /// </summary>
        public static bool IsFlagged(this IStorableBase storable, FlagType flag, string customValue = null)
        {
            var flags = GetFlags(storable.SingleObjectToList(), flag, customValue);
            return flags.IsSet(storable.Hashcode);
        }

        public static FlagCollection GetFlags(IEnumerable<IStorableBase> queryItems, FlagType flag, string customValue = null)
        {
            return GetFlags(queryItems.Select(i => i.Hashcode), flag, customValue);
        }

        public static FlagCollection GetFlags(IEnumerable<string> hashcodes, FlagType flag, string customValue = null)
        {
            var result = new FlagCollection(flag);

            try
            {
                var cleanHashcodes = hashcodes.Distinct().ToList();
                StringBuilder sb = new StringBuilder();
                // The flag type's numeric value goes straight into the SQL text. Owner type is not
                // filtered, so the same hashcode under a different owner type also matches.
                sb.Append("SELECT DISTINCT OwnerHashcode FROM sys_flags WHERE FlagType = ");
                sb.Append(flag.NumericValue);
                // The custom value filter is added only when a non-empty value is given. A null or
                // empty customValue matches flags with any custom value.
                if (!string.IsNullOrEmpty( customValue))
                {
                    sb.Append(" AND CustomValue = @customValue");
                }
                // With no hashcodes, the IN clause is left out and the query returns every owner
                // carrying this flag type. For example, [a, a, b] becomes IN
                // (@ownerHashcode0,@ownerHashcode1).
                if (cleanHashcodes.Count() > 0)
                {
                    sb.Append(" AND OwnerHashcode IN (");
                    sb.Append(string.Join(",", cleanHashcodes.Select((hash, index) => "@ownerHashcode" + index)));
                    sb.Append(") ");
                }
                string queryString = sb.ToString();
                var db = DataCollection.CurrentInstance.Client;
                db.QueueDbCommand(queryString, command =>
                {
                    if (!string.IsNullOrEmpty(customValue))
                    {
                        command.Parameters.Add(db.CreateParameter("@customValue", customValue));
                    }
                    for (var index = 0; index < cleanHashcodes.Count; index++)
                    {
                        command.Parameters.Add(db.CreateParameter("@ownerHashcode" + index, cleanHashcodes[index]));
                    }
                    // Each returned OwnerHashcode is added to the result inside the callback, so
                    // the collection is filled while the queued command runs.
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        result.Add(ReaderConversion.ToString(reader, "OwnerHashcode"));
                    }
                } );
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }

            return result;
        }
        

        public static void RemoveFlag(IStorableBase target, FlagType flag)
        {
            var db = DataCollection.CurrentInstance.Client;
            try
            {
                // Removal matches on hashcode, owner type and flag type only; no custom value is
                // passed.
                db.QueueDbStoredProcCommand("PUBLIC_SYSTEM_REMOVE_FLAG", command =>
                {
                    command.Parameters.Add(db.CreateParameter("@ownerHashcode", target.Hashcode));
                    command.Parameters.Add(db.CreateParameter("@ownerType", OwnerType.GetTypeForObject(DataCollection.CurrentInstance.Configuration, target).NumericValue));
                    command.Parameters.Add(db.CreateParameter("@flagType", flag.NumericValue));
                    command.ExecuteNonQuery();
                } );
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        public static void RemoveFlags(List<Flag> flags)
        {
            var db = DataCollection.CurrentInstance.Client;
            try
            {
                // An empty list queues no command. Otherwise the integer Ids are joined into the
                // SQL text, for example "DELETE FROM sys_flags WHERE Id IN (3,7)".
                if (flags.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("DELETE FROM sys_flags WHERE Id IN (");
                    sb.Append(string.Join(",", flags.Select(f => f.Id)));
                    sb.Append(")");

                    DataCollection.CurrentInstance.Client.QueueDbCommand(sb.ToString(), command =>
                    {
                        command.ExecuteNonQuery();
                    });
                }
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }
        }

        public static List<Flag> GetFlagObjects(IEnumerable<IStorable> queryItems, FlagType flagType)
        {
            return GetFlagObjects(queryItems.Select(i => i.Hashcode), flagType);
        }

        public static List<Flag> GetFlagObjects(IEnumerable<string> hashcodes, FlagType flagType)
        {
            var result = new List<Flag>();
            try
            {
                var cleanHashcodes = hashcodes.Distinct().ToList();
                StringBuilder sb = new StringBuilder();
                sb.Append("SELECT DISTINCT Id, OwnerType, OwnerHashcode, CustomValue, Created FROM sys_flags WHERE FlagType = ");
                sb.Append(flagType.NumericValue);
                sb.Append(" AND OwnerHashcode IN (");
                // Unlike GetFlags, an empty hashcode list becomes IN (''). That matches only rows
                // with an empty OwnerHashcode instead of every owner of the flag type.
                sb.Append(cleanHashcodes.Count > 0
                              ? string.Join(",", cleanHashcodes.Select((hash, index) => "@ownerHashcode" + index))
                              : "''");
                sb.Append(") ");
                string queryString = sb.ToString();
                var db = DataCollection.CurrentInstance.Client;
                db.QueueDbCommand(queryString, command =>
                {
                    for (var index = 0; index < cleanHashcodes.Count; index++)
                    {
                        command.Parameters.Add(db.CreateParameter("@ownerHashcode" + index, cleanHashcodes[index]));
                    }
                    var reader = command.ExecuteReader();
                    while (reader.Read())
                    {
                        var f = new Flag();
                        f.Id = ReaderConversion.ToInt32(reader, "Id");
                        // The stored integer is mapped back to an OwnerType through
                        // OwnerType.GetType.
                        f.OwnerType = OwnerType.GetType( ReaderConversion.ToInt32(reader, "OwnerType"));
                        f.OwnerHashcode = ReaderConversion.ToString(reader, "OwnerHashcode");
                        // FlagType is taken from the argument rather than read from the row,
                        // because the query already filters on it.
                        f.FlagType = flagType;
                        f.CustomValue = ReaderConversion.ToString(reader, "CustomValue");
                        f.Created = ReaderConversion.ToNullableDateTime(reader, "Created"); 
                        result.Add(f);
                    }
                } );
            }
            catch (Exception ex)
            {
                ex.Log();
                throw;
            }

            return result;
        }

    }
}
