using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generic;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process
    {
        private IndexedStorableDictionary<Position> _positions = new IndexedStorableDictionary<Position>();
        private PriceGroup _priceGroup;
        private StatusColor _dispositionStatus;
        private StatusColor _reservationStatus;
        private int _manufacturingArticleAmount;
        private SpecialDateRelativeDayOfMonth _valuta;

        /// <summary>
        /// Loads and cached lists of root connected processes are reused for this many seconds.
        /// </summary>
        private int _cacheDurationSeconds = 60;
        private DateTime _lastRootConnectedInvoicesLoadingDate;
        private DateTime _lastRootConnectedFinancialProcessesLoadingDate;

        /// <summary>
        /// Every list starts out empty, not null, because the loading, storing and clone code
        /// iterates over them without null checks. Configuration and client come from
        /// DataCollection.CurrentInstance, which must therefore be set when a process is created.
        /// </summary>
        public Process()
        {
            _dbClient = DataCollection.CurrentInstance?.Client;
            AddPositionListIndizes(_positions);

            _workingDays = new List<WorkingDay>();
            _timetable = new List<TimetableEntry>();
            _removedTimetable = new List<TimetableEntry>();
            _documents = new List<Document>();
            _removedDocuments = new List<Document>();
            _images = new List<Image>();
            _removedImages = new List<Image>();
            _notices = new List<Notice>();
            _removedNotices = new List<Notice>();
            _packlistArticles = new List<PacklistArticle>();
            _removedPositions = new List<Position>();
            _processPayments = new List<ProcessPayment>();
            _removedProcessPayments = new List<ProcessPayment>();
            _trackingIdentifiers = new List<TrackingIdentifier>();
            _removedTrackingIdentifiers = new List<TrackingIdentifier>();
            _downPayments = new List<DownPayment>();
            _expenditures = new List<Expenditure>();
            _processKickbackProfitShareResult = new List<ProcessKickbackProfitShareResult>();
            _processTemplates = new List<ProcessTemplate>();
            _processUser = new List<ProcessUser>();
            _processWarehouseUser = new List<ProcessWarehouseUser>();
            _processWarehouses = new List<ProcessWarehouse>();
            _processSupplierTargetWarehouses = new List<ProcessSupplierTargetWarehouse>();
            _processRequiredDocumentDefinitionGroups = new List<ProcessRequiredDocumentDefinitionGroup>();

            PositionSubGroups = new List<PositionSubGroup>();
            RemovedPositionSubGroups = new List<PositionSubGroup>();
            PropertyValues = new List<PropertyValue>();
            OpenPayments = new List<IExportable>();
            InvoiceBookEntries = new List<IExportable>();
            OpenEquipments = new List<IExportable>();
            // Parent, reference and group lookups on the positions (PositionController) read these indexes.
            AddPositionListIndizes(_positions);
        }

        /// <summary>
        /// A fixed type name for this storable, identical for every variation.
        /// </summary>
        public string Identification
        {
            get { return "Process"; }
        }

        /// <summary>
        /// Prepended once to the next identifier that is set, then cleared again.
        /// </summary>
        public string IdentifierPrefix { get; set; }

        public List<PropertyValue> PropertyValues { get; set; }

        /// <summary>
        /// Replacement values for placeholders, built on first use by the export and dropped
        /// whenever the process is saved.
        /// </summary>
        public TextReplacementList TextReplacementList { get; set; }

        #region Loaded flags

        public bool PositionsLoaded
        {
            get { return _positionsLoaded; }
            set { _positionsLoaded = value; }
        }

        public bool PositionSubGroupsLoaded { get; set; }
        public bool TimetableLoaded { get; set; }
        public bool DocumentsLoaded { get; set; }
        public bool ImagesLoaded { get; set; }
        public bool PaymentsLoaded { get; set; }
        public bool DownPaymentsLoaded { get; set; }

        /// <summary>
        /// False until the alternate and default shipping addresses were read once.
        /// </summary>
        public bool ShippingAddressLoaded { get; set; }

        #endregion

        #region Export values

        public string RootIdentifier
        {
            get { return string.IsNullOrEmpty(RootProcessHashcode) ? string.Empty : GetProperty(nameof(RootIdentifier)) as string; }
        }

        public string OriginalIdentifier
        {
            get { return GetProperty(nameof(OriginalIdentifier)) as string; }
        }

        public string ExportShortIdentifier
        {
            get { return GetProperty(nameof(ExportShortIdentifier)) as string; }
        }

        public string CreditNoteCanceledSourceIdentifier
        {
            get { return GetProperty(nameof(CreditNoteCanceledSourceIdentifier)) as string; }
        }

        public TextReplacementList GetTextReplacementListForIdentifier()
        {
            return ProcessController.GetTextReplacementListForIdentifier(this);
        }

        public TextReplacementList GetTextReplacementListForRevision()
        {
            return ProcessController.GetTextReplacementListForRevision(this);
        }

        #endregion

        #region Load

        /// <summary>
        /// Loads every part of the process and augments it.
        /// </summary>
        public void Load()
        {
            Load(true, true, true, true, true, true, true, true, true, true, true);
        }

        /// <summary>
        /// Loads the parts that are asked for. Positions bring their subgroups along and, with
        /// workingDays, the working days of process, subgroups and positions. Documents bring the
        /// offer, confirmation, order confirmation and receipt documents and the required document
        /// groups along. loadReceipts asks for the documents as well, loadCollectiveArticles reads
        /// the positions again even when they are in memory already.
        /// </summary>
        public void Load(bool definition = true, bool positions = true, bool timetable = true, bool documents = true, bool images = true,
            bool notices = true, bool payments = true, bool downPayments = true, bool trackingIdentifiers = true, bool propertyValues = true,
            bool workingDays = true, bool augment = true, bool loadReceipts = false, bool loadCollectiveArticles = false,
            bool loadProcessRequiredDocumentDefinitionGroups = false)
        {
            try
            {
                if (definition)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Load(this);
                    // The addresses are read again on the next access.
                    ShippingAddressLoaded = false;
                }

                if (positions || loadCollectiveArticles)
                {
                    Position.LoadPositionsForProcesses(Configuration, _dbClient, this.SingleObjectToList(), true, loadCollectiveArticles, workingDays);
                    PositionSubGroupsLoaded = true;
                }

                if (timetable)
                {
                    TimetableEntry.LoadTimetableEntriesForProcess(DataCollection.CurrentInstance, this);
                }

                if (documents || loadReceipts)
                {
                    LoadDocuments();
                }

                if (documents || loadProcessRequiredDocumentDefinitionGroups)
                {
                    ProcessRequiredDocumentDefinitionGroups = DataCollection.CurrentInstance.ProcessRequiredDocumentDefinitionGroups
                        .Where(g => g.ProcessHashcode == Hashcode && !g.IsDeleted).ToList();
                }

                if (images)
                {
                    Images = Image.LoadImagesForOwner(Configuration, _dbClient, Hashcode, OwnerType.Process);
                    ImagesLoaded = true;
                }

                if (notices)
                {
                    Notices = Notice.LoadNoticesForOwner(Configuration, _dbClient, Hashcode);
                }

                if (payments)
                {
                    ProcessPayments = ProcessPayment.LoadProcessPaymentsForProcess(Configuration, _dbClient, this);
                    PaymentsLoaded = true;
                }

                if (downPayments)
                {
                    DownPayments = DownPaymentController.LoadDownPaymentsForProcess(this);
                    DownPaymentsLoaded = true;
                }

                if (trackingIdentifiers)
                {
                    TrackingIdentifiers = TrackingIdentifier.LoadTrackingIdentifiersByOwner(Configuration, _dbClient, this);
                }

                if (propertyValues)
                {
                    LoadPropertyValues();
                }

                if (augment)
                {
                    AugmentAll(DataCollection.CurrentInstance);
                }

                IsLoaded = true;
                _lastLoad = DateTime.Now;
            }
            catch (Exception ex)
            {
                ex.Log(this);
                throw;
            }
        }

        /// <summary>
        /// Loads the process only when it was not loaded within the cache duration.
        /// </summary>
        public void LoadWithCache()
        {
            if (!IsLoaded || !PositionsLoaded || _lastLoad < DateTime.Now.AddSeconds(-_cacheDurationSeconds))
            {
                Load();
            }
        }

        /// <summary>
        /// Reads the payments of the process; once loaded they are kept unless forceReload asks
        /// to read them again.
        /// </summary>
        public void LoadPayments(bool forceReload)
        {
            if (forceReload || !PaymentsLoaded)
            {
                ProcessPayments = ProcessPayment.LoadProcessPaymentsForProcess(Configuration, _dbClient, this);
                PaymentsLoaded = true;
            }
        }

        /// <summary>
        /// Reads the documents of the process. The offer, confirmation, order confirmation and
        /// receipt documents are held in their own properties and left out of Documents.
        /// </summary>
        private void LoadDocuments()
        {
            ConfirmationOfDelivery = LoadSpecifiedDocument(ConfirmationOfDeliveryHashcode);
            Offer = LoadSpecifiedDocument(OfferHashcode);
            OrderConfirmation = LoadSpecifiedDocument(OrderConfirmationHashcode);
            ReceiptDocument = LoadSpecifiedDocument(ReceiptHashcode);

            var specifiedHashcodes = new[] { ConfirmationOfDeliveryHashcode, OfferHashcode, OrderConfirmationHashcode, ReceiptHashcode }
                .Where(h => !string.IsNullOrEmpty(h)).ToList();
            Documents = Document.LoadDocuments(Configuration, _dbClient, Hashcode, OwnerType.Process, DirectoryDocumentPath)
                .Where(d => !specifiedHashcodes.Any(h => string.Compare(h, d.Hashcode, true) == 0)).ToList();
            DocumentsLoaded = true;
        }

        private static Document LoadSpecifiedDocument(string hashcode)
        {
            if (string.IsNullOrEmpty(hashcode))
                return null;

            var doc = new Document();
            doc.OwnerType = OwnerType.Process;
            doc.Hashcode = hashcode;
            doc.Load();
            doc.IsLoaded = true;
            doc.IsStored = true;
            return doc;
        }

        /// <summary>
        /// Takes the default delivery address of the customer for this process type, if the
        /// customer has one; otherwise there is no default shipping address.
        /// </summary>
        public void AugmentDefaultShippingAddress()
        {
            Person customer = Person != null ? DataCollection.CurrentInstance.GetPerson(Person.SourceHashcode ?? Person.Hashcode, true) : null;
            PersonDefaultAddress defaultAddress = null;
            if (customer != null && customer.PersonDefaultAddresses != null && customer.PersonDefaultAddresses.Count > 0)
            {
                defaultAddress = PersonDefaultAddress.GetForProcess(customer.PersonDefaultAddresses, ProcessType, ProcessVariation.DeliveryNote);
            }
            DefaultShippingAddress = defaultAddress?.Address?.Child;
        }

        #endregion

        #region Specified documents

        /// <summary>
        /// Stores the offer, confirmation of delivery, order confirmation and receipt documents
        /// that are new, linked to this process, and deletes the ones that were replaced or
        /// removed.
        /// </summary>
        private void StoreSpecifiedDocuments()
        {
            UpdateSpecifiedDocuments();
        }

        private void UpdateSpecifiedDocuments()
        {
            if (StoreSpecifiedDocument(ConfirmationOfDelivery))
                ConfirmationOfDeliveryHashcode = ConfirmationOfDelivery.Hashcode;
            if (RemovedConfirmationOfDelivery != null)
                RemovedConfirmationOfDelivery.Delete();
            RemovedConfirmationOfDelivery = null;

            if (StoreSpecifiedDocument(Offer))
                OfferHashcode = Offer.Hashcode;
            if (RemovedOffer != null)
                RemovedOffer.Delete();
            RemovedOffer = null;

            if (StoreSpecifiedDocument(OrderConfirmation))
                OrderConfirmationHashcode = OrderConfirmation.Hashcode;
            if (RemovedOrderConfirmation != null)
                RemovedOrderConfirmation.Delete();
            RemovedOrderConfirmation = null;

            if (StoreSpecifiedDocument(ReceiptDocument))
                ReceiptHashcode = ReceiptDocument.Hashcode;
            if (RemovedReceipt != null)
                RemovedReceipt.Delete();
            RemovedReceipt = null;
        }

        /// <summary>
        /// Stores a document that was not written yet, owned by this process. Returns true when it
        /// was stored.
        /// </summary>
        private bool StoreSpecifiedDocument(Document document)
        {
            if (document == null || document.IsStored)
                return false;
            document.OwnerType = OwnerType.Process;
            document.OwnerHashcode = Hashcode;
            document.Store();
            return true;
        }

        #endregion
    }
}
