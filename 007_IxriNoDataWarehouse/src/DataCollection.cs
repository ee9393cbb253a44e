/*
 * Declares the state kept by this part of the partial DataCollection class: a static configuration
 * shared by all instances, two database adapters, a UI dispatcher, a static instance slot with its
 * accessor, keyed collections of storable lookup types, and two storable queues.
 */
using DatabaseApi.Adapter;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using Newtonsoft.Json;
using System.Collections.Concurrent;
using System.DirectoryServices.AccountManagement;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using ZXing;

namespace IxriNo.DataWarehouse
{
    public partial class DataCollection
    {
        static IxriNo.DataWarehouse.Models.Config.Configuration _configuration;
        DatabaseApi.Adapter.Database _client;
        DatabaseApi.Adapter.Database _clientReadOnly;
        System.Windows.Threading.Dispatcher _mainthreadDispatcher;

		protected static DataCollection _instance;
		protected static GetDataCollectionInstance GetInstance;
		public const bool SHOW_HELP_LINK_WITHIN_WINDOW = false;

        public System.Windows.Threading.Dispatcher MainThreadDispatcher
        {
            get { return _mainthreadDispatcher; }
            // Stores the value without checks, so null is accepted.
            set
            {
                _mainthreadDispatcher = value;
            }
        }

		StorableDictionary<ProductionType> _productionTypeCollection;
		public IxriNo.Core.Storing.GenericStorableController GenericStorableController;

		public StorableChangesHistoryLogger ChangesLogger;
		/// <summary>
		/// Year-first order and zero padding make these strings sort in time order, and HH gives
		/// 24-hour hours.
		/// </summary>
		public const string DB_DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

		StorableDictionary<Models.Storable.HireStatus> _hireStatusCollection;
		StorableDictionary<CrewSkill> _crewSkillsCollection;
		StorableDictionary<ISkill> _skillsCollection;
		StorableDictionary<Terms> _termsCollection;
		StorableDictionary<Tax> _taxCollection;
		StorableDictionary<Shipping> _shippingCollection;
		StorableDictionary<Payment> _paymentCollection;

		public bool ProcessesIncludeArchived = false;
		/// <summary>
		/// Static, so one flag is shared by every instance; it starts false.
		/// </summary>
		public static bool ExecutedByUnitTest { get; set; } = false;

		public SynchronizationContext SynchronizationContext { get; private set; }

		const int QUEUE_TIMEOUT = 600;
		/// <summary>
		/// Two separate queues hold the same item type, so each can be handled on its own.
		/// </summary>
		SyncQueue<IStorableBase> _lessImportantStorables;
		SyncQueue<IStorableBase> _storables;
	}
}
