/*
 * Persists one day factor of a rental scale by itself instead of through StorableBase. Load,
 * Store, Update and Delete each queue one stored procedure on the Database client passed to the
 * constructor, keyed by Hashcode. Load and other loaders share the static DefinitionReadDataReader
 * to turn a row into an object. Every operation logs a failure against this object and rethrows
 * it. Configuration is a static property, so all day factors share the value that the most
 * recently constructed one was given.
 */
using System;
using System.Data;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Config;

namespace IxriNo.DataWarehouse.Models.Storable
{
    /// <summary>
    /// One day of a rental scale: the factor charged for the Index-th event day. Stored through
    /// stored procedures in the dayfactors table, linked to its scale by RentalScaleHashcode.
    /// </summary>
    public class DayFactor : IStorable, IStorableBase
    {
        protected Database _client;
        public static Configuration Configuration { get; set; }

        /// <summary>
        /// 1-based position of the day within the scale.
        /// </summary>
        public int Index { get; set; }
        public decimal Factor { get; set; }
        public RentalScale RentalScale { get; set; }

        public DayFactor(Configuration configuration, Database client)
        {
            // A new object gets a fresh GUID of 32 hex digits without hyphens as its hashcode;
            // Load and DefinitionReadDataReader replace it with the stored one.
            Hashcode = Guid.NewGuid().ToString("N");
            // Writes the static property, so constructing a day factor changes Configuration for
            // every instance.
            Configuration = configuration;
            _client = client;
        }

        /// <summary>
        /// Copies Index and Factor; the target keeps its own hashcode and scale.
        /// </summary>
        public void Clone(ref DayFactor dayFactor)
        {
            // The passed reference itself is not reassigned despite ref.
            dayFactor.Index = Index;
            dayFactor.Factor = Factor;
        }

        #region IStorable Impl.

        public string Identification
        {
            get { return "DayFactor"; }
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

        public void Load()
        {
            try
            {
                // Selects by Hashcode only; each returned row is read into this same object, so
                // with several rows the last one wins and with none the fields keep their values.
                _client.QueueDbStoredProcCommand("PUBLIC_DAYFACTOR_GET_DEFINITION", command =>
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
                // Set once the queued call returns without an exception, even when no row was
                // found.
                IsLoaded = true;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                // A bare throw keeps the original stack trace after logging; Store, Update and
                // Delete follow the same pattern.
                throw;
            }
        }

        /// <summary>
        /// Reads one dayfactors row; the owning scale is set by the caller that loads the scale.
        /// </summary>
        public static void DefinitionReadDataReader(Configuration configuration, Database client, DayFactor dayFactor, IDataReader reader)
        {
            // IsStored and IsLoaded are not set here, only the row's values and audit fields.
            dayFactor.Hashcode = ReaderConversion.ToString(reader, "Hashcode");
            dayFactor.Index = ReaderConversion.ToInt32(reader, "DayIndex");
            dayFactor.Factor = ReaderConversion.ToDecimal(reader, "Factor");
            dayFactor.CreatedByHashcode = ReaderConversion.ToString(reader, "CreatedByHashcode");
            dayFactor.LastModifiedByHashcode = ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            dayFactor.Created = ReaderConversion.ToDateTime(reader, "DateCreated");
            dayFactor.Changed = ReaderConversion.ToDateTime(reader, "DateChanged");
            dayFactor.IsDeleted = ReaderConversion.ToBool(reader, "Deleted");
        }

        #endregion

        #region Store, Update, Delete

        public void Store()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_DAYFACTOR_CREATE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    // With no RentalScale the scale hashcode parameter is passed as null.
                    command.Parameters.Add(_client.CreateParameter("@rentalScaleHashcode", RentalScale?.Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@dayIndex", Index));
                    command.Parameters.Add(_client.CreateParameter("@factor", Factor));
                    command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
                // The dates come from the local clock after the call; they are not read back from
                // the database.
                Created = DateTime.Now;
                Changed = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        public void Update()
        {
            try
            {
                _client.QueueDbStoredProcCommand("PUBLIC_DAYFACTOR_UPDATE_DEFINITION", command =>
                {
                    // Unlike Store, Update does not send CreatedByHashcode.
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@rentalScaleHashcode", RentalScale?.Hashcode));
                    command.Parameters.Add(_client.CreateParameter("@dayIndex", Index));
                    command.Parameters.Add(_client.CreateParameter("@factor", Factor));
                    command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                    command.ExecuteNonQuery();
                });
                Changed = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        public void Delete()
        {
            try
            {
                // Only the hashcode identifies the row; IsDeleted is set locally once the call
                // returns.
                _client.QueueDbStoredProcCommand("PUBLIC_DAYFACTOR_DELETE_DEFINITION", command =>
                {
                    command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                    command.ExecuteNonQuery();
                });
                IsDeleted = true;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        #endregion
    }
}
