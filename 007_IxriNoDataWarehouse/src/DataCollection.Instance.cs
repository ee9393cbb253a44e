using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using IxriNo.Core.Storing.Interfaces;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        #region Instance

        /// <summary>
        /// The shared instance of the process; null until Instance has created it.
        /// </summary>
        public static DataCollection CurrentInstance
        {
            get { return GetInstance != null ? GetInstance() : _instance; }
        }

        /// <summary>
        /// Creates the shared instance on the first call and returns it; later calls return the
        /// same instance and leave its connections as they are.
        /// </summary>
        public static DataCollection Instance(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, DatabaseApi.Adapter.Database clientReadOnly, SynchronizationContext synchronizationContext)
        {
            if (_instance == null)
            {
                _instance = new DataCollection(configuration, client, clientReadOnly, synchronizationContext);
                GetInstance = () => _instance;
            }
            return _instance;
        }

        protected DataCollection(IxriNo.DataWarehouse.Models.Config.Configuration configuration, DatabaseApi.Adapter.Database client, DatabaseApi.Adapter.Database clientReadOnly, SynchronizationContext synchronizationContext)
        {
            _configuration = configuration;
            _client = client;
            // Without a separate read-only connection reads go over the read-write one.
            _clientReadOnly = clientReadOnly ?? client;
            SynchronizationContext = synchronizationContext;

            _storables = new SyncQueue<IStorableBase>();
            _lessImportantStorables = new SyncQueue<IStorableBase>();

            GenericStorableController = new IxriNo.Core.Storing.GenericStorableController();
            GenericStorableController.CommandProvider = new IxrinoDatabaseCommandProvider(() => Client);
            IxriNo.Core.Storing.GenericStorableController.Current = GenericStorableController;
            ChangesLogger = new StorableChangesHistoryLogger();
            GenericStorableController.OnBeforeObjectUpdated += ChangesLogger.OnBeforeStorableUpdated;
            // Storables that save or load their dependent records themselves hear of their own storing and loading.
            GenericStorableController.OnBeforeObjectStored += args => (args.Storable as IStoringEventListener)?.OnBeforeObjectStored(args);
            GenericStorableController.OnObjectStored += args => (args.Storable as IStoringEventListener)?.OnObjectStored(args);
            GenericStorableController.OnBeforeObjectUpdated += args => (args.Storable as IStoringEventListener)?.OnBeforeObjectUpdated(args);
            GenericStorableController.OnObjectUpdated += args => (args.Storable as IStoringEventListener)?.OnObjectUpdated(args);
            GenericStorableController.OnObjectDeleted += args => (args.Storable as IStoringEventListener)?.OnObjectDeleted(args);
            GenericStorableController.OnObjectLoaded += args => (args.Storable as IStoringEventListener)?.OnObjectLoaded(args);

            InitializeCollections();
            // The languages come first: the settings refer to them.
            try
            {
                GetAllLanguages();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            LoadSettings();
        }

        #endregion

        #region Connection and session

        public IxriNo.DataWarehouse.Models.Config.Configuration Configuration
        {
            get { return _configuration; }
            set { _configuration = value; }
        }

        /// <summary>
        /// The read-write database connection.
        /// </summary>
        public DatabaseApi.Adapter.Database Client
        {
            get { return _client; }
        }

        public Session Session { get; set; }

        /// <summary>
        /// The signed-in user.
        /// </summary>
        public PersonUser CurrentUser { get; set; }

        /// <summary>
        /// The client the signed-in user works for: the user's default client, else the default
        /// client of the configuration.
        /// </summary>
        public IxriNo.DataWarehouse.Models.Storable.Client CurrentClient
        {
            get
            {
                if (CurrentUser?.DefaultClient != null)
                {
                    return CurrentUser.DefaultClient;
                }
                var hashcode = Configuration?.DefaultClientHashcode;
                return hashcode != null ? Clients[hashcode] : null;
            }
        }

        /// <summary>
        /// The program-wide settings (the single row of the settings table).
        /// </summary>
        public Settings IxriNoSettings { get; set; }

        /// <summary>
        /// Reads the settings row; without a row a new, unstored settings object is used.
        /// </summary>
        private void LoadSettings()
        {
            try
            {
                IxriNoSettings = GenericStorableController.LoadAll<Settings>().FirstOrDefault();
            }
            catch (Exception ex)
            {
                ex.Log();
            }
            if (IxriNoSettings == null)
            {
                IxriNoSettings = new Settings();
            }
        }

        #endregion

        #region Translation and culture

        /// <summary>
        /// The text for the code in the language of the configuration.
        /// </summary>
        public string GetTranslation(string code)
        {
            return Configuration.TranslationCollection.GetTranslation(code);
        }

        /// <summary>
        /// Sets the culture and UI culture of the calling thread to the configured language with
        /// the configured date patterns.
        /// </summary>
        public void InitializeCulture()
        {
            CultureInfo culture = new CultureInfo(Configuration.TranslationCollection.IsoCode);
            culture.DateTimeFormat.ShortDatePattern = Configuration.DateFormat.ShortDateFormat;
            culture.DateTimeFormat.LongDatePattern = Configuration.DateFormat.DateFormat;
            culture.DateTimeFormat.DateSeparator = Configuration.DateFormat.DateSeparator;
            Thread.CurrentThread.CurrentCulture = culture;
            Thread.CurrentThread.CurrentUICulture = culture;
        }

        #endregion

        #region Save queues

        /// <summary>
        /// Storables waiting to be written by the storing processor.
        /// </summary>
        public SyncQueue<IStorableBase> Storables
        {
            get { return _storables; }
        }

        /// <summary>
        /// Storables (history entries and the like) written after the ones in Storables.
        /// </summary>
        public SyncQueue<IStorableBase> LessImportantStorables
        {
            get { return _lessImportantStorables; }
        }

        /// <summary>
        /// Waits until the storable has left both save queues and the storing processor is idle;
        /// without a storable until both queues are empty. Gives up after QUEUE_TIMEOUT waits of
        /// 100 ms each.
        /// </summary>
        public void WaitForQueue(IStorableBase storable = null)
        {
            for (int i = 0; i < QUEUE_TIMEOUT; i++)
            {
                bool waiting = storable == null
                    ? _storables.Count > 0 || _lessImportantStorables.Count > 0
                    : _storables.Contains(storable) || _lessImportantStorables.Contains(storable);
                if (!waiting && StoringProcessor.Idle)
                {
                    return;
                }
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Waits until both save queues are empty and the storing processor has gone idle.
        /// </summary>
        public void WaitForSleep()
        {
            WaitForQueue();
        }

        #endregion
    }
}
