/*
 * Holds one expenditure, which is a net amount with currency, exchange factor, tax, price
 * presentation and effective date, tied to a process, a position in it and an optional document.
 * It persists itself through stored procedures queued on a Database client. Related objects are
 * kept both as references and as hashcode strings: the setters keep the two in step, but the
 * reader fills only the hashcodes, so AugmentProcess must resolve them afterwards against
 * DataCollection. Load reads and then resolves; Store and Update first hand the attached document
 * to StoringProcessor and then queue the create or update procedure; Delete queues the delete
 * procedure. Exceptions are logged through Log, not rethrown.
 */
using IxriNo.Core.Models;
using IxriNo.DataWarehouse.Models.Config;
using System;
using System.Windows;
using Newtonsoft.Json;
using System.ComponentModel;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System.Security.Authentication.ExtendedProtection;
using IxriNo.Core.Models.Enum;
using IxriNo.DataWarehouse.Models.Enum;
using DatabaseApi.Adapter;
using Currency = IxriNo.DataWarehouse.Models.Enum.Currency;
using PricePresentation = IxriNo.DataWarehouse.Models.Enum.PricePresentation;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public class Expenditure : IStorable, IStorableBase, INotifyPropertyChanged
    {
        public string Name { get; set; }
        public string Details { get; set; }

        /// <summary>
        /// Set only by the Process setter and by DefinitionReadDataReader; this is the value sent
        /// to the database, so after loading it can hold a hashcode while Process is still null.
        /// </summary>
        private string _processHashcode;
        public string ProcessHashcode
        {
            get
            {
                return _processHashcode;
            }
        }

        private Process _process;
        public Process Process
        {
            get
            {
                return _process;
            }
            set
            {
                _process = value;
                // Setting Process to null also clears the hashcode, so a later Store or Update
                // writes a null process reference.
                _processHashcode = _process != null ? _process.Hashcode : null;
            }
        }

        private string _positionHashcode;
        public string PositionHashcode
        {
            get
            {
                return _positionHashcode;
            }
        }

        private Position _position;
        public Position Position
        {
            get
            {
                return _position;
            }
            set
            {
                _position = value;
                // Same pairing as Process: the hashcode follows the object, and a null Position
                // clears it.
                _positionHashcode = _position != null ? _position.Hashcode : null;
            }
        }
        public string PositionInDocument { get; set; }


        private string _documentHashcode;
        private Document _document;
        public Document Document
        {
            get
            {
                return _document;
            }
            set
            {
                _document = value;
                // The database parameter is taken from Document.Hashcode at execution time, not
                // from this field.
                _documentHashcode = _document != null ? _document.Hashcode : null;
            }
        }

        public decimal PurchasingPrice { get; set; }

        private Tax _tax;
        public string TaxHashcode { get; set; }
        public Tax Tax
        {
            get { return _tax; }
            set
            {
                _tax = value;
                // Unlike Process and Position, an empty Tax hashcode is normalised to null;
                // TaxHashcode also has a public setter, so it can hold a value without any Tax
                // object, as after loading.
                if (_tax != null && !string.IsNullOrEmpty(_tax.Hashcode))
                    TaxHashcode = _tax.Hashcode;
                else
                    TaxHashcode = null;

            }
        }

        public Currency Currency { get; set; }

        public PricePresentation PricePresentation { get; set; } 

        /// <summary>
        /// Divisor for PurchasingPriceNormalized: for example, PurchasingPrice 110 with a factor of
        /// 1.1 gives a normalized value of 100.
        /// </summary>
        public decimal CurrencyExchangeFactor { get; set; }
        public DateTime EffectiveDate { get; set; }

        /// <summary>
        /// Gets the value of this expenditure item in the system currency
        /// </summary>
        public decimal PurchasingPriceNormalized
        {
            // A factor of 0 makes this getter throw DivideByZeroException; the constructor's
            // default of 1.0 keeps a fresh instance's normalized value equal to PurchasingPrice.
            get { return PurchasingPrice / CurrencyExchangeFactor; }
        }

        /// <summary>
        /// Every load, create, update and delete command is queued on this client.
        /// </summary>
        private DatabaseApi.Adapter.Database _client;
        public Expenditure(Configuration configuration, Database client)
        {
            // The "N" format gives 32 hex digits without hyphens; DefinitionReadDataReader
            // overwrites this with the stored hashcode on load.
            Hashcode = Guid.NewGuid().ToString("N");
            // Configuration is static, so this assignment replaces the value seen by every
            // Expenditure, including the one DefinitionReadDataReader uses for PricePresentation.
            Configuration = configuration;
            _client = client;
            CurrencyExchangeFactor = 1.0m;
        }

        public void AugmentProcess(DataCollection dataCollection)
        {

            // Replaces Process with the collection's entry for the loaded hashcode; because the
            // setter re-derives _processHashcode, a null result also clears that hashcode.
            Process = dataCollection.Processes[_processHashcode]; 

            // Position is looked up only inside the resolved process; if no process is found,
            // _positionHashcode keeps its loaded value and Position stays as it was.
            if (Process != null) 
                Position = Process.Positions[_positionHashcode];

        }


        #region IStorable Impl.

        public string Identification { get { return "Expenditure"; } }
        public string Hashcode { get; set; }
        public bool IsStored { get; set; }
        public bool IsLoaded { get; set; }
        public bool HasChanged { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime Created { get; set; }
        public DateTime Changed { get; set; }
        public string CreatedByHashcode { get; set; }
        public string LastModifiedByHashcode { get; set; }
        public static Configuration Configuration { get; set; }

        public void Load()
        {
            try
            {
                // The definition must be read first, because AugmentProcess resolves the raw
                // hashcodes that the reader callback writes.
                LoadDefinition();
                AugmentProcess(DataCollection.CurrentInstance);
            }
            catch (Exception e)
            {
                e.Log(this);
            }
        }
        private void LoadDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                "PUBLIC_EXPENDITURE_GET_DEFINITION_BY_HASHCODE",
                new Action<System.Data.IDbCommand>
                (
                     (command) =>
                     {
                         // The lambda captures this, so Hashcode is read when the command runs.
                         command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                         using (var reader = command.ExecuteReader())
                         {
                             while (reader.Read())
                             {
                                 // Every row is written into this same instance, so with several
                                 // rows the last one wins; with no rows, the fields keep their
                                 // constructor values.
                                 DefinitionReadDataReader(Configuration, _client, this, reader);
                             }
                         }
                     }
                ));
            }
            catch (Exception e)
            {
                e.Log(this);
            }
        }

        public static void DefinitionReadDataReader(Configuration configuration, Database client, Expenditure expenditure, System.Data.IDataReader reader)
        {
            expenditure.Hashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode");
            expenditure.CreatedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "CreatedByHashcode");
            expenditure.LastModifiedByHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "LastModifiedByHashcode");
            expenditure.Created = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "DateCreated");
            expenditure.Changed = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "DateChanged");

            expenditure.Name = Core.Storing.Controller.ReaderConversion.ToString(reader, "Name");
            expenditure.Details = Core.Storing.Controller.ReaderConversion.ToString(reader, "Details");

            expenditure._processHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "ProcessHashcode");
            expenditure._positionHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "PositionHashcode");
            expenditure.PositionInDocument = Core.Storing.Controller.ReaderConversion.ToString(reader, "PositionInDocument");
            expenditure._documentHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "DocumentHashcode");
            // The database column NetAmount maps to PurchasingPrice.
            expenditure.PurchasingPrice = Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "NetAmount");
            expenditure.EffectiveDate = Core.Storing.Controller.ReaderConversion.ToDateTime(reader, "EffectiveDate");
            // The stored integer is turned back into a Currency here; StoreDefinition and
            // UpdateDefinition write Currency.NumericValue for the same column.
            expenditure.Currency = Currency.GetCurrency(Core.Storing.Controller.ReaderConversion.ToInt32(reader, "Currency")); 
            expenditure.CurrencyExchangeFactor = Core.Storing.Controller.ReaderConversion.ToDecimal(reader, "CurrencyExchangeFactor");
            expenditure.PricePresentation = PricePresentation.GetPricePresentation(Configuration, Core.Storing.Controller.ReaderConversion.ToInt32(reader, "PricePresentation"));
            expenditure.TaxHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "TaxHashcode");

            string documentHashcode = Core.Storing.Controller.ReaderConversion.ToString(reader, "DocumentHashcode");
            // Only a stub Document carrying its hashcode and this expenditure as owner is built;
            // an empty or null hashcode leaves Document as it was.
            if (!string.IsNullOrEmpty(documentHashcode)) expenditure.Document = new Document() { Hashcode = documentHashcode, OwnerHashcode = expenditure.Hashcode };
            // Only the string "1" counts as deleted; any other value, including null, gives false.
            expenditure.IsDeleted = Core.Storing.Controller.ReaderConversion.ToString(reader, "Deleted") == "1";
        }


        public void Store()
        {
            // The document is handed to StoringProcessor before the definition command is queued.
            SaveFiles();
            StoreDefinition();
            // The timestamps are assigned after queuing; since the command lambda captures this,
            // it reads Created and Changed when it executes.
            Created = DateTime.Now;
            Changed = DateTime.Now;
        }

        private void SaveFiles()
        {
         
            // Any non-null Document goes to StoringProcessor.HandleStorable whatever its IsStored
            // value; with no Document nothing is done.
            if (Document != null && Document.IsStored == false)
                StoringProcessor.HandleStorable(Document);
            else if (Document != null && Document.IsStored)
                StoringProcessor.HandleStorable(Document);
        }

        private void StoreDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                "PUBLIC_EXPENDITURE_CREATE_DEFINITION",
                new Action<System.Data.IDbCommand>
                (
                     (command) =>
                     {
                         command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                         command.Parameters.Add(_client.CreateParameter("@createdByHashcode", CreatedByHashcode));
                         command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                         command.Parameters.Add(_client.CreateParameter("@DateCreated", Created));
                         command.Parameters.Add(_client.CreateParameter("@DateChanged", Changed));

                         command.Parameters.Add(_client.CreateParameter("@name", Name));
                         command.Parameters.Add(_client.CreateParameter("@details", Details));
                         command.Parameters.Add(_client.CreateParameter("@processHashcode", _processHashcode));
                         command.Parameters.Add(_client.CreateParameter("@positionHashcode", _positionHashcode));
                         command.Parameters.Add(_client.CreateParameter("@positionInDocument", PositionInDocument));
                         // A missing document is written as an empty string, while missing
                         // process, position and tax hashcodes go as null.
                         command.Parameters.Add(_client.CreateParameter("@documentHashcode", Document != null ? Document.Hashcode : string.Empty));
                         command.Parameters.Add(_client.CreateParameter("@netAmount", PurchasingPrice));
                         command.Parameters.Add(_client.CreateParameter("@effectiveDate", EffectiveDate));
                         command.Parameters.Add(_client.CreateParameter("@currency", Currency.NumericValue));
                         command.Parameters.Add(_client.CreateParameter("@currencyExchangeFactor", CurrencyExchangeFactor));
                         command.Parameters.Add(_client.CreateParameter("@pricePresentation", PricePresentation.NumericValue));
                         command.Parameters.Add(_client.CreateParameter("@taxHashcode", TaxHashcode));

                         command.ExecuteNonQuery();
                     }
                ));
            }
            catch (Exception e)
            {
                e.Log(this);
            }
        }

        public void Update()
        {
            SaveFiles();
            UpdateDefinition();
            Changed = DateTime.Now;
        }

        private void UpdateDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                "PUBLIC_EXPENDITURE_UPDATE_DEFINITION",
                new Action<System.Data.IDbCommand>
                (
                     (command) =>
                     {
                         // The update sends no creation fields, so CreatedByHashcode and
                         // DateCreated stay as first stored.
                         command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                         command.Parameters.Add(_client.CreateParameter("@lastModifiedByHashcode", LastModifiedByHashcode));
                         command.Parameters.Add(_client.CreateParameter("@DateChanged", Changed));

                         command.Parameters.Add(_client.CreateParameter("@name", Name));
                         command.Parameters.Add(_client.CreateParameter("@details", Details));
                         command.Parameters.Add(_client.CreateParameter("@processHashcode", _processHashcode));
                         command.Parameters.Add(_client.CreateParameter("@positionHashcode", _positionHashcode));
                         command.Parameters.Add(_client.CreateParameter("@positionInDocument", PositionInDocument));
                         command.Parameters.Add(_client.CreateParameter("@documentHashcode", Document != null ? Document.Hashcode : string.Empty));
                         command.Parameters.Add(_client.CreateParameter("@netAmount", PurchasingPrice));
                         command.Parameters.Add(_client.CreateParameter("@effectiveDate", EffectiveDate));
                         command.Parameters.Add(_client.CreateParameter("@currency", Currency.NumericValue));
                         command.Parameters.Add(_client.CreateParameter("@currencyExchangeFactor", CurrencyExchangeFactor));
                         command.Parameters.Add(_client.CreateParameter("@pricePresentation", PricePresentation.NumericValue));
                         command.Parameters.Add(_client.CreateParameter("@taxHashcode", TaxHashcode));

                         command.ExecuteNonQuery();
                     }
                ));
            }
            catch (Exception e)
            {
                e.Log(this);
            }
        }

        public void Delete()
        {
            // Only the definition row is addressed, by Hashcode; the attached Document is not
            // passed to StoringProcessor here.
            DeleteDefinition();
        }
        private void DeleteDefinition()
        {
            try
            {
                _client.QueueDbStoredProcCommand(
                "PUBLIC_EXPENDITURE_DELETE_DEFINITION",
                new Action<System.Data.IDbCommand>
                (
                     (command) =>
                     {
                         command.Parameters.Add(_client.CreateParameter("@hashcode", Hashcode));
                         command.ExecuteNonQuery();
                     }
                ));
            }
            catch (Exception e)
            {
                e.Log(this);
            }
        }

        #endregion

        public void Clone(ref Expenditure clonedHelper)
        {
            clonedHelper.Name= Name;
            clonedHelper.Details = Details;
            // Process, Position and Tax are shared with the source, not copied. Hashcode is not
            // carried over.
            clonedHelper.Process = Process;
            clonedHelper.Tax = Tax;
            // TaxHashcode is copied after Tax so that a loaded hashcode survives even when Tax was
            // never resolved and its setter has just written null.
            clonedHelper.TaxHashcode = TaxHashcode;
            clonedHelper.Position = Position;
            clonedHelper.PositionInDocument = PositionInDocument;
            clonedHelper.PurchasingPrice = PurchasingPrice;
            clonedHelper.EffectiveDate = EffectiveDate;
            clonedHelper.Currency = Currency;
            clonedHelper.PricePresentation = PricePresentation;
            clonedHelper.CurrencyExchangeFactor = CurrencyExchangeFactor;

            if (Document != null)
            {
                Document clonedDocument = new Document();
                // Unlike Process, Position and Tax, the document is copied into a new Document
                // instead of being shared.
                Document.Clone(ref clonedDocument, false);
                clonedHelper.Document = clonedDocument;
            }
               
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
