/*
 * Copies persons, article summaries and partner-export processes from other databases into this
 * one, in two stages. SyncAll goes over each extra service provider, logs in the connections, and
 * runs three fetchers; each fetcher serializes what it got into one AsyncTransferQueueItem, tagged
 * with the provider's key as the connection hashcode. Later, HandleAsyncTransferQueueItemAsync
 * uses that hashcode to find the connection and provider again, and passes the item to three
 * handlers, each of which acts only on its own OwnerType. The handlers register the mapped objects
 * in the DataCollection identity maps through StandardOperatingProcedureForStorableInit, change
 * them to fit the local side, and store them. MarkChangesFromRevisionBeforeForBelvidorExport sets
 * highlight texts on positions by comparing a process with its previous revision.
 */
using AutoMapper;
using IxriNo.Core.Models;
using IxriNo.Core.Storing;
using IxriNo.Core.Storing.Models;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using RenreTra.LocalData;
using RenreTra.LocalData.Clients;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.DTOs.Sync;
using RenreTra.TransferModels.Enum;
using RenreTra.TransferModels.Requests;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using PdfSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace IxriNo.DataWarehouse.Controller
{
    public class AsyncTransferController
    {
        /// <summary>
        /// Providers whose value is null are skipped. lastExecution is passed to the article and
        /// process fetchers, but the person fetcher always asks for the full person list. The three
        /// fetchers catch and log their own exceptions, so a failure in one does not stop the next
        /// one or the next provider.
        /// </summary>
        public static async Task SyncAll(DateTime? lastExecution)
        {
            foreach (var serviceProvider in DataCollection.CurrentInstance.ServiceProviderOtherDatabases)
            {
                if (serviceProvider.Value != null)
                {
                    // The AuthClient comes from the current provider, and every connection that
                    // has a username is logged in through it. With several providers, the same
                    // connections are logged in once per provider.
                    var authClient = serviceProvider.Value.GetRequiredService<AuthClient>();
                    foreach (var c in DataCollection.CurrentInstance.BelvidorConnections)
                    {
                        if (!string.IsNullOrEmpty(c.Username))
                        {
                            await DataCollection.CurrentInstance.BelvidorLogin(c, "", authClient);
                        }
                    }
                    // The three fetches are awaited one after another, so each provider gets at
                    // most three queue items per run: persons, article summaries and processes.
                    await GetBelvidorOthersPersonsForSyncQueueAsync(serviceProvider);
                    await GetAllArticleSummaryTransferToBelvidorOthersForSyncQueueAsync(serviceProvider, lastExecution);
                    await GetAllBelvidorPartnerProcessesForSyncQueueAsync(serviceProvider, lastExecution);
                }
            }
        }

        /// <summary>
        /// Returns true whether the fetch worked or not, because errors are only logged. An empty
        /// result creates no queue item at all, so the handler side never sees an empty person list
        /// from this path.
        /// </summary>
        private static async Task<bool> GetBelvidorOthersPersonsForSyncQueueAsync(KeyValuePair<string, IServiceProvider> serviceProvider)
        {
            try
            {
                var personClient = serviceProvider.Value.GetRequiredService<RenreTra.LocalData.Clients.PersonClient>();
                var personDtos = await personClient.GetBelvidorOthersPersonsAsync();
                if (personDtos.Count > 0)
                {
                    // The provider key becomes BelvidorConnectionHashcode.
                    // HandleAsyncTransferQueueItemAsync later matches that value against both the
                    // connection list and the provider dictionary. Details is only a count label
                    // such as "12 Persons".
                    StoringProcessor.HandleStorable(new AsyncTransferQueueItem
                    {
                        Json = new JsonController().ConvertToJson(personDtos),
                        OwnerType = OwnerType.Person,
                        Details = personDtos.Count.ToString() + " Persons",
                        BelvidorConnectionHashcode = serviceProvider.Key
                    });
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            return true;
        }

        /// <summary>
        /// Same pattern as the person fetcher, but the date filter is passed on, so only summaries
        /// that the client returns for that change date are queued.
        /// </summary>
        public static async Task<bool> GetAllArticleSummaryTransferToBelvidorOthersForSyncQueueAsync(KeyValuePair<string, IServiceProvider> serviceProvider, DateTime? dateChangedFilter)
        {
            try
            {
                var articleSummarySyncClient = serviceProvider.Value.GetRequiredService<ArticleSummarySyncClient>();
                List<ArticleSummarySyncDto> articleSummarySyncDtos;

                // A null filter is passed on unchanged to GetAllTransferToBelvidorOthersAsync, and
                // no cancellation is possible because CancellationToken.None is used.
                DateTime? dateChanged = dateChangedFilter;
                {
                    articleSummarySyncDtos = await articleSummarySyncClient.GetAllTransferToBelvidorOthersAsync(CancellationToken.None, dateChanged);
                }

                if (articleSummarySyncDtos.Count > 0)
                {
                    StoringProcessor.HandleStorable(new AsyncTransferQueueItem
                    {
                        Json = new JsonController().ConvertToJson(articleSummarySyncDtos),
                        OwnerType = OwnerType.ArticleSummary,
                        Details = articleSummarySyncDtos.Count.ToString() + " Articles",
                        BelvidorConnectionHashcode = serviceProvider.Key
                    });
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            return true;
        }

        /// <summary>
        /// Builds a search that finds non-archived processes flagged for partner export. It can be
        /// narrowed by change time and by the partner client of the matching connection. It then
        /// fetches each hit in full and queues the whole list as one item.
        /// </summary>
        private static async Task<bool> GetAllBelvidorPartnerProcessesForSyncQueueAsync(KeyValuePair<string, IServiceProvider> serviceProvider, DateTime? lastExecution)
        {
            try
            {
                // Both fixed filters compare against the strings "true" and "false", so the
                // property values are sent as text, not as booleans.
                var searchParameters = new List<SearchParameter>();
                searchParameters.Add(new SearchParameter()
                {
                    PropertyName = "BelvidorPartnerExport",
                    SearchOperator = SearchOperator.Equals,
                    PropertyValue = "true"
                });
                searchParameters.Add(new SearchParameter()
                {
                    PropertyName = "IsArchived",
                    SearchOperator = SearchOperator.Equals,
                    PropertyValue = "false"
                });
                // A null or DateTime.MinValue lastExecution adds no Changed filter, so every
                // exported, non-archived process is fetched again.
                if (lastExecution != null && lastExecution > DateTime.MinValue)
                {
                    var searchParameter = new SearchParameter()
                    {
                        PropertyName = "Changed",
                        SearchOperator = RenreTra.TransferModels.Enum.SearchOperator.GreaterThanOrEquals
                    };
                    // The format drops fractional seconds. Together with GreaterThanOrEquals, this
                    // means a process changed within the same second as lastExecution is still
                    // included.
                    searchParameter.PropertyValue = lastExecution.Value.ToString("yyyy-MM-ddTHH:mm:ss");
                    searchParameters.Add(searchParameter);
                }
                // The connection is found by comparing its Hashcode with the provider key. If none
                // matches, or it has no PartnerClientHashcode, no client filter is added.
                var belvidorConnection =
                    DataCollection.CurrentInstance.BelvidorConnections.FirstOrDefault(
                        j => j.Hashcode == serviceProvider.Key);
                if (belvidorConnection != null && !string.IsNullOrEmpty(belvidorConnection.PartnerClientHashcode))
                {
                    var searchParameter = new SearchParameter()
                    {
                        PropertyName = "ClientHashcode",
                        SearchOperator = RenreTra.TransferModels.Enum.SearchOperator.Equals,
                        PropertyValue = belvidorConnection.PartnerClientHashcode,
                    };
                    searchParameters.Add(searchParameter);
                }
                var processClient = serviceProvider.Value.GetRequiredService<ProcessClient>();
                var processDtos = await processClient.SearchAsync(0, null, searchParameters);
                // Each search hit is replaced in place by the result of GetByHashcodeAsync, so the
                // queued JSON holds what that call returns. This costs one extra request per
                // process.
                for (int i = 0; i < processDtos.Count; i++)
                {
                    processDtos[i] = await processClient.GetByHashcodeAsync(processDtos[i].Hashcode);
                }
                // The Count checked here is the same as the search hit count, because the loop
                // above only replaces entries and never adds or removes them.
                if (processDtos.Count > 0)
                {
                    StoringProcessor.HandleStorable(new AsyncTransferQueueItem
                    {
                        Json = new JsonController().ConvertToJson(processDtos.ToList()),
                        OwnerType = OwnerType.Process,
                        Details = processDtos.Count + " Processes",
                        BelvidorConnectionHashcode = serviceProvider.Key
                    });
                }
            }
            catch (Exception e)
            {
                e.Log();
            }
            return true;
        }

        /// <summary>
        /// This method handles the common initialization of a storable.
        /// The object is marked as stored if it is deleted or if it already exists in the identity map,
        /// otherwise it is added to the data collection.
        /// The object is removed from the data collection if it is marked as deleted.
        /// After that the isDeleted field of the object is marked as modified and the object is marked as loaded.
        /// </summary>
        /// <param name="identityMap"></param>
        /// <param name="storable"></param>
        public static void StandardOperatingProcedureForStorableInit(DataCollection dataCollection, IIdentityMap identityMap, IStorableBase storable)
        {
            // Three cases, traced: a deleted storable is marked stored, not added, and then
            // removed. A storable whose hashcode is already in the identity map is marked stored
            // and left out of the collection. Any other storable goes through AddUnique, and its
            // IsStored stays as it was. HandleTransferedPersons relies on this IsStored result to
            // choose between Store and Update.
            if (storable.IsDeleted || identityMap.HasKey(storable.Hashcode))
            {
                storable.IsStored = true;
            }
            else
            {
                dataCollection.AddUnique(storable);
            }
            if (storable.IsDeleted)
            {
                dataCollection.Remove(storable);
            }
            if (storable is StorableBase storableBase)
            {
                storableBase.SetDirty(nameof(storable.IsDeleted));
            }
            storable.IsLoaded = true;
        }

        /// <summary>
        /// This method handles the common operation of storing a given item and subsequently loading it.
        /// It handles objects with associated hashcodes where it avoids loading deleted items and fetches them from the database.
        /// </summary>
        /// <param name="storable"></param>
        public static void StandardOperatingProcedureForStorableSaveAndReload(DataCollection dataCollection, IIdentityMap identityMap, IStorableBase storable)
        {
            // The storable is stored first. The reload then asks identityMap.Get for the hashcode,
            // so it loads whatever instance the map holds at that point, which may not be the
            // object passed in.
            StoringProcessor.HandleStorable(storable);
            if (!storable.IsDeleted)
            {
                dataCollection.GenericStorableController.Load(identityMap.Get(storable.Hashcode));
            }
        }

        /// <summary>
        /// Runs synchronously and returns nothing. An item whose connection hashcode matches no
        /// connection is dropped without logging. All three handlers are called in turn, but each
        /// one checks OwnerType first, so at most one of them does any work.
        /// </summary>
        public static void HandleAsyncTransferQueueItemAsync(DataCollection dataCollection, IMapper mapper, AsyncTransferQueueItem queueItem)
        {
            var belvidorConnection =
                dataCollection.BelvidorConnections.FirstOrDefault(j => j.Hashcode == queueItem.BelvidorConnectionHashcode);
            if (belvidorConnection == null)
            {
                return;
            }
            // Documents and images are fetched through the provider matching the connection.
            var serviceProvider = DataCollection.CurrentInstance.ServiceProviderOtherDatabases.FirstOrDefault(p => p.Key == queueItem.BelvidorConnectionHashcode);

            HandleTransferedArticleSummaries(dataCollection, mapper, queueItem, belvidorConnection, serviceProvider);
            HandleTransferedPersons(dataCollection, mapper, queueItem, belvidorConnection);
            HandleTransferedProcesses(dataCollection, mapper, queueItem, belvidorConnection, serviceProvider);
        }

        private static void HandleTransferedProcesses(DataCollection dataCollection, IMapper mapper, AsyncTransferQueueItem queueItem,
            BelvidorConnection belvidorConnection, KeyValuePair<string, IServiceProvider> serviceProvider)
        {
            if (queueItem.OwnerType == OwnerType.Process)
            {
                // Null entries from the mapper are filtered out, so every later lambda can use
                // p.Hashcode and p.Created without a null check.
                var processDtos = JsonConvert.DeserializeObject<List<ProcessDto>>(queueItem.Json);
                var processes = mapper.Map<List<Process>>(processDtos);
                processes = processes.Where(p => p != null).ToList();
                // Positions are collected from all processes before the loop. Inside the loop they
                // are matched back to their process by ProcessHashcode, after that field has been
                // set from the owning process.
                var positions = processes.SelectMany(p => p.Positions ?? Enumerable.Empty<Position>()).ToList();
                // EnsureLoaded runs before the ContainsKey check, so a process already in the
                // local database is skipped even if it had not been loaded into memory yet.
                dataCollection.Processes.EnsureLoaded(processes.Select(p => p.Hashcode));
                // Processes are imported oldest first by Created. Each one is wrapped in its own
                // try, so a failure skips only that process.
                foreach (var process in (processes.OrderBy(p => p.Created).ToList()))
                {
                    try
                    {
                        // check if process already exists
                        if (dataCollection.Processes.ContainsKey(process.Hashcode))
                        {
                            // An existing process is skipped and not updated, so later changes to
                            // an already imported process do not come through this path.
                            continue;
                        }
                        // This must be computed before the block below rewrites ProcessVariation
                        // and before BelvidorPartnerRevisionBaseName is overwritten, because both
                        // changes would alter the result.
                        var wasInquiryBeforImport = process.ProcessVariation == ProcessVariation.Inquiry
                                                     && string.IsNullOrEmpty(process.BelvidorPartnerRevisionBaseName);
                        // The process and each of its copied person, terms, payment, shipping,
                        // return shipping and tax objects are registered in their own identity
                        // maps, in the same way as all other storables.
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.Processes, process);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessPersonCopies, process.Person);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessPersonCopies, process.Agent);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessPersonCopies, process.ProjectManager);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessTermsCopies, process.Terms);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessPaymentCopies, process.Payment);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessShippingCopies, process.Shipping);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessShippingReturnCopies, process.ShippingReturn);
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ProcessTaxCopies, process.Tax);
                        // Charter and rental are swapped. A charter Inquiry flagged just above
                        // becomes a rental IncomingInquiry with export turned off. Any other
                        // charter Inquiry becomes an Offer, and a charter Order becomes a
                        // Confirmation. A rental Offer becomes a charter Inquiry, and a rental
                        // Confirmation becomes an Order. All other variations stay as they are.
                        if (process.ProcessType == ProcessType.CharterProcess)
                        {
                            process.ProcessType = ProcessType.RentalProcess;
                            if (wasInquiryBeforImport)
                            {
                                process.ProcessVariation = ProcessVariation.IncomingInquiry;
                                // With the export flag off,
                                // GetAllBelvidorPartnerProcessesForSyncQueueAsync no longer
                                // matches this process, because its search requires
                                // BelvidorPartnerExport to equal true.
                                process.BelvidorPartnerExport = false;
                            }
                            else if (process.ProcessVariation == ProcessVariation.Inquiry)
                            {
                                process.ProcessVariation = ProcessVariation.Offer;
                            }
                            else if (process.ProcessVariation == ProcessVariation.Order)
                            {
                                process.ProcessVariation = ProcessVariation.Confirmation;
                            }
                        }
                        else if (process.ProcessType == ProcessType.RentalProcess)
                        {
                            process.ProcessType = ProcessType.CharterProcess;
                            if (process.ProcessVariation == ProcessVariation.Offer)
                            {
                                process.ProcessVariation = ProcessVariation.Inquiry;
                            }
                            else if (process.ProcessVariation == ProcessVariation.Confirmation)
                            {
                                process.ProcessVariation = ProcessVariation.Order;
                            }
                        }

                        // For a flagged inquiry, the client comes from the connection's
                        // PartnerClientHashcode, and that hashcode is also stored as the partner
                        // client. If no client is found, the first local client is used.
                        if (wasInquiryBeforImport)
                        {
                            if (!string.IsNullOrEmpty(belvidorConnection.PartnerClientHashcode))
                            {
                                process.Client = dataCollection.Clients[belvidorConnection.PartnerClientHashcode];
                            }
                            if (process.Client == null)
                            {
                                process.Client = dataCollection.Clients.FirstOrDefault();
                            }
                            process.BelvidorPartnerClientHashcode = belvidorConnection.PartnerClientHashcode;
                        }
                        else
                        {
                            // The two client hashcodes are swapped. If the partner sends
                            // ClientHashcode A and BelvidorPartnerClientHashcode B, the local
                            // process ends up with client B and BelvidorPartnerClientHashcode A.
                            // The old value must be read before it is overwritten.
                            var localClientHashcode = process.BelvidorPartnerClientHashcode;
                            process.BelvidorPartnerClientHashcode = process.ClientHashcode;
                            process.Client = dataCollection.Clients[localClientHashcode];
                            if (process.Client == null)
                            {
                                process.Client = dataCollection.Clients.FirstOrDefault();
                            }
                        }
                        // RevisionBaseName is read here, before CreateProcessRevision runs, and
                        // that value is what ends up in BelvidorPartnerRevisionBaseName
                        // afterwards.
                        var revisionBaseName = process.RevisionBaseName;
                        if (!wasInquiryBeforImport)
                        {
                            // The lookup uses the partner revision base name that arrived with the
                            // data and leaves out this process's own hashcode. If a local process
                            // is found, the import is attached to it as a new revision.
                            var previousRevision = ProcessController.GetProcessWithHighestRevisionByRevisionBaseName(dataCollection, process.BelvidorPartnerRevisionBaseName, process.Hashcode);
                            if (previousRevision != null)
                            {
                                ProcessController.CreateProcessRevision(dataCollection, previousRevision, null, null, true, process, true);
                            }
                        }
                        process.BelvidorPartnerRevisionBaseName = revisionBaseName;
                        // ProcessType has already been swapped at this point, so a process that
                        // arrived as charter gets the connection's Customer, and one that arrived
                        // as rental gets its PartnerSupplier.
                        if (process.ProcessType == ProcessType.RentalProcess)
                        {
                            process.SetPerson(belvidorConnection.Customer);
                        }
                        else if (process.ProcessType == ProcessType.CharterProcess)
                        {
                            process.SetPerson(belvidorConnection.PartnerSupplier);
                        }
                        // Auxiliaries are set before defaults, and both calls get the person that
                        // was just assigned along with the swapped type and variation.
                        ProcessController.SetAuxiliariesForProcess(dataCollection, process.ProcessType, process.ProcessVariation, process, process.Person);
                        ProcessController.SetDefaultsForProcess(dataCollection, process, process.Person, process.ProcessType, process.ProcessVariation);

                        // UsePositionSubGroups is turned on only when subgroups arrived.
                        // PositionSubGroupsLoaded is set in either case, so an empty subgroup list
                        // is treated as loaded.
                        if (process.PositionSubGroups != null && process.PositionSubGroups.Count > 0)
                        {
                            process.UsePositionSubGroups = true;
                            foreach (var positionSubGroup in process.PositionSubGroups)
                            {
                                StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.PositionSubGroups, positionSubGroup);
                                positionSubGroup.Process = process;
                            }
                        }
                        process.PositionSubGroupsLoaded = true;

                        // Process working days
                        var modifiedWorkingDays = new StorableDictionary<WorkingDay>();
                        // The dictionary is new and empty, so the HasKey check in the init
                        // procedure never matches here. Each working day that is not deleted
                        // therefore goes through dataCollection.AddUnique.
                        foreach (var workingDay in process.WorkingDays)
                        {
                            StandardOperatingProcedureForStorableInit(dataCollection, modifiedWorkingDays, workingDay);
                        }

                        // Process positions
                        foreach (var position in process.Positions)
                        {
                            // Setting ProcessHashcode here is what lets the position filter below
                            // match these positions to this process.
                            position.Process = process;
                            position.ProcessHashcode = process.Hashcode;
                        }

                        // Track translations for positions
                        var translationHashcodes = new List<string>();
                        // Each position is registered together with its articles and translation
                        // texts. A position with a different ProcessHashcode is left for its own
                        // process.
                        foreach (var position in positions.Where(p => p.ProcessHashcode == process.Hashcode))
                        {
                            StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.Positions, position);

                            foreach (var x in position.Articles)
                            {
                                StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.PositionArticles, x);
                            }

                            if (position.Translations.Count > 0)
                            {
                                foreach (var pt in position.Translations)
                                {
                                    StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.PositionTexts, pt);
                                    translationHashcodes.Add(pt.Hashcode);
                                }
                            }
                        }
                        // Positions is marked dirty because the positions were attached and
                        // registered by hand, not through the usual setter path.
                        process.SetDirty("Positions");

                        // Resolving extra properties
                        GetAndSaveDocuments(mapper, serviceProvider.Value, process.Hashcode);
                        // Documents and images are fetched from the matching provider for this
                        // process hashcode and stored locally, before the process itself is saved.
                        GetAndSaveImages(mapper, serviceProvider.Value, process.Hashcode);

                        // Working days are given to each position by PositionHashcode. An article
                        // summary that arrived only as a hashcode is looked up in the local
                        // collection.
                        foreach (var position in (process.Positions))
                        {
                            List<WorkingDay> tempWorkingDays = process.WorkingDays.Where(w => w.PositionHashcode == position.Hashcode).ToList();
                            tempWorkingDays.ForEach(p => p.Position = position);
                            position.WorkingDays = tempWorkingDays;

                            if (position.ArticleSummary == null && !string.IsNullOrEmpty(position.ArticleSummaryHashcode))
                            {
                                position.ArticleSummary = dataCollection.ArticleSummaries[position.ArticleSummaryHashcode];
                            }

                            // For a crew position whose article summary is not in the local
                            // collection, each article that has a person is given a placeholder
                            // crew person, and a confirmed time request is created for it.
                            if (position.IsCrewPosition && !dataCollection.ArticleSummaries.Contains(position.ArticleSummary))
                            {
                                foreach (var x in position.Articles)
                                {
                                    if (x.Article != null && x.Article.Person != null)
                                    {
                                        var crewHashcode = x.Article.Person.Hashcode;

                                        // The incoming person object is replaced, and only its
                                        // hashcode is kept. The first name is the translated text
                                        // for the key "AssignedWithBrackets".
                                        x.Article.Person = new Crew();
                                        x.Article.Person.Hashcode = crewHashcode;
                                        x.Article.Person.PersonVariation = PersonVariation.Person;
                                        x.Article.Person.PersonType = PersonType.Crew;
                                        x.Article.Person.Firstname = dataCollection.GetTranslation("AssignedWithBrackets");
                                        x.Article.Position = position;
                                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ArticleInstances, x.Article);
                                        StoringProcessor.HandleStorable(x.Article);

                                        // Creating crew TimeRequest
                                        var timeRequest = ProcessController.CreateTimeRequestForArticle(position, x.Article,
                                            BookingConfirmationStatus.Undefined, BookingConfirmationStatus.Confirmed);
                                        // The time request belongs to the placeholder crew person
                                        // and to this process, and it is stored right away.
                                        timeRequest.Person = (Crew)x.Article.Person;
                                        timeRequest.Process = process;
                                        dataCollection.TimeRequests.Add(timeRequest);
                                        StoringProcessor.HandleStorable(timeRequest);

                                        // The placeholder is added and stored only when no crew
                                        // entry with that hashcode exists. Otherwise the existing
                                        // crew entry in PersonCrew is left unchanged.
                                        if (!dataCollection.PersonCrew.ContainsKey(crewHashcode))
                                        {
                                            dataCollection.PersonCrew.Add(x.Article.Person);
                                            x.Article.Person.IsLoaded = true;
                                            x.Article.Person.Store();
                                        }
                                    }
                                }
                            }
                        }

                        // The process is saved and reloaded only after all its sub-objects have
                        // been registered and linked, so the reload sees the full graph.
                        StandardOperatingProcedureForStorableSaveAndReload(dataCollection, dataCollection.Processes, process);

                        // Only processes that arrived as rental reach this point as charter. For
                        // each position, the first connected position takes over SinglePrice as
                        // its PurchasingPriceNormalized. For example, a purchasing price of 100
                        // and a SinglePrice of 120 becomes 120 and is stored.
                        if (process.ProcessType == ProcessType.CharterProcess)
                        {
                            foreach (var position in process.Positions)
                            {
                                var connectedPosition = PositionController.GetConnectedPositions(process, position).FirstOrDefault();
                                if (connectedPosition != null)
                                {
                                    if (connectedPosition.PurchasingPriceNormalized != position.SinglePrice)
                                    {
                                        connectedPosition.PurchasingPriceNormalized = position.SinglePrice;
                                        connectedPosition.HasChanged = true;
                                        StoringProcessor.HandleStorable(connectedPosition);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // There is no rollback: objects registered or stored before the exception
                        // stay in the data collection, and the loop moves on to the next process.
                        exc.Log();
                        continue;
                    }
                }
            }
        }

        /// <summary>
        /// Mapped persons are registered and stored or updated. New persons, or persons arriving
        /// while the connection's matching slot is empty, become the connection's partner customer
        /// or supplier.
        /// </summary>
        private static void HandleTransferedPersons(DataCollection dataCollection, IMapper mapper, AsyncTransferQueueItem queueItem, BelvidorConnection belvidorConnection)
        {
            if (queueItem.OwnerType == OwnerType.Person)
            {
                var personDtos = JsonConvert.DeserializeObject<List<PersonDto>>(queueItem.Json);
                foreach (var person in mapper.Map<List<Person>>(personDtos))
                {
                    StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.AllPersons, person);

                    PersonController.SetPersonDefaults(person);
                    // isNew comes from the init procedure: it is false when the person was already
                    // in AllPersons or is deleted, because both of those cases set IsStored.
                    bool isNew = !person.IsStored;
                    if (isNew)
                    {
                        person.Store();
                    }
                    else
                    {
                        person.Update();
                    }

                    // For a customer, a separate Customer object with the same hashcode is created
                    // and loaded from storage, then put on the connection. The supplier branch
                    // below does the same for suppliers.
                    if (isNew || belvidorConnection.PartnerCustomer == null)
                    {
                        if (person.PersonType == PersonType.Customer)
                        {
                            var customer = new Customer();
                            customer.Hashcode = person.Hashcode;
                            customer.Load();
                            dataCollection.PersonCustomer.AddUnique(customer);
                            belvidorConnection.PartnerCustomer = customer;
                        }
                    }
                    if (isNew || belvidorConnection.PartnerSupplier == null)
                    {
                        if (person.PersonType == PersonType.Supplier)
                        {
                            var supplier = new Supplier();
                            supplier.Hashcode = person.Hashcode;
                            supplier.Load();
                            dataCollection.PersonSupplier.AddUnique(supplier);
                            belvidorConnection.PartnerSupplier = supplier;
                        }
                    }
                    // The connection is stored after each new person, which persists any partner
                    // customer or supplier that was just set.
                    if (isNew)
                    {
                        StoringProcessor.HandleStorable(belvidorConnection);
                    }
                }
            }
        }

        /// <summary>
        /// Creates container children, article summaries, their instances, supplies, article groups
        /// and translations from the queued summaries. It then reloads them so that cached values
        /// are rebuilt.
        /// </summary>
        private static void HandleTransferedArticleSummaries(DataCollection dataCollection, IMapper mapper,
            AsyncTransferQueueItem queueItem, BelvidorConnection belvidorConnection, KeyValuePair<string, IServiceProvider> serviceProvider)
        {
            if (queueItem.OwnerType == OwnerType.ArticleSummary)
            {
                // Group hashcodes from all summaries are collected without duplicates and loaded
                // once each, after every summary has been handled.
                var articleGroupHashcodesForLoading = new List<string>();
                var articleSummarySyncDtos = JsonConvert.DeserializeObject<List<ArticleSummarySyncDto>>(queueItem.Json);

                foreach (var articleSummarySyncDto in articleSummarySyncDtos)
                {
                    // Container children come from each DTO and are stored before the summaries.
                    // Every public property is marked dirty through reflection, so the whole
                    // object counts as changed when stored.
                    foreach (var containerArticleChild in mapper.Map<List<ContainerArticleChild>>(articleSummarySyncDto.ContainerArticleChildren))
                    {
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ContainerArticleChildren, containerArticleChild);
                        foreach (PropertyInfo propertyInfo in containerArticleChild.GetType().GetProperties())
                        {
                            containerArticleChild.SetDirty(propertyInfo.Name);
                        }
                        StoringProcessor.HandleStorable(containerArticleChild);
                    }
                }

                // The whole DTO list is mapped a second time, this time to ArticleSummary. Special
                // prices are later read from the DTOs by matching hashcode.
                foreach (var summary in mapper.Map<List<ArticleSummary>>(articleSummarySyncDtos))
                {
                    StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ArticleSummaries, summary);

                    foreach (var articleInstance in summary.ArticleInstances)
                    {
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ArticleInstances, articleInstance);
                    }

                    // This branches on the IsStored result of the init procedure just above.
                    // Summaries that already exist locally get Price1GeneralPrice marked with
                    // false. New ones start with PurchaseQuantityEqualsSalesQuantity set to true.
                    if (summary.IsStored)
                    {
                        summary.SetDirty("Price1GeneralPrice", false);
                    }
                    else
                    {
                        summary.PurchaseQuantityEqualsSalesQuantity = true;
                    }

                    // This stays empty unless a translation for the current UI language is found.
                    // It is later used to pick the text that gets reloaded.
                    string firstTranslationHashcode = "";
                    if (!summary.IsDeleted)
                    {
                        // ArticleSummaries are Supplies for purchasing
                        var supply = new Supply(dataCollection.Configuration, dataCollection.Client);
                        // The supply reuses the summary's hashcode, so each summary has at most
                        // one supply from this path. It belongs to the connection's
                        // PartnerSupplier and uses the default currency with a factor of 1.
                        supply.Hashcode = summary.Hashcode;
                        supply.Supplier = belvidorConnection.PartnerSupplier;
                        supply.ExternalArticleNumber = summary.Barcode;
                        supply.ExternalName = summary.Name;
                        supply.IsPurchase = false;
                        supply.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
                        supply.CurrencyExchangeFactor = 1;
                        supply.PricePresentation = dataCollection.IxriNoSettings.DefaultPricePresentation;
                        supply.Tax = summary.Tax;
                        // The list is cleared because the children were already stored above. For
                        // containers they are read back from storage further down.
                        summary.ContainerArticleChildren = new List<ContainerArticleChild>();

                        SpecialPrice special = null;
                        DateTime now = DateTime.Now;
                        // A null DTO or a null special price list is handled by the check below,
                        // which then leaves special as null.
                        var articleSpecialPrices = mapper.Map<List<SpecialPrice>>(articleSummarySyncDtos
                            .FirstOrDefault(s => s.Hashcode == summary.Hashcode)?
                            .SpecialPrices);
                        if (articleSpecialPrices != null && articleSpecialPrices.Count > 0)
                        {
                            // A price is valid when now falls within its window. A missing start
                            // or end counts as open on that side.
                            var validSpecialPrices = articleSpecialPrices.Where(sp =>
                                    (sp.TimelimitStart == null || sp.TimelimitStart <= now) &&
                                    (sp.TimelimitEnd == null || sp.TimelimitEnd >= now))
                                .ToList();

                            if (validSpecialPrices.Count > 0)
                            {
                                // Forced prices take priority. For example, valid prices of 50
                                // (not forced) and 80 (forced) give 80; if neither were forced,
                                // the result would be 50.
                                if (validSpecialPrices.Any(sp => sp.ForcePrice))
                                {
                                    special = validSpecialPrices
                                        .OrderBy(sp => sp.Price)
                                        .FirstOrDefault(sp => sp.ForcePrice);
                                }
                                else
                                {
                                    special = validSpecialPrices.OrderBy(sp => sp.Price).FirstOrDefault();
                                }
                            }
                        }
                        // Without a valid special price, the general price is used. Either way,
                        // the chosen value also becomes AveragePurchasingPriceNormalized.
                        if (special == null)
                        {
                            supply.PurchasingListPrice = summary.Price1GeneralPrice;
                        }
                        else
                        {
                            supply.PurchasingListPrice = special.Price;
                        }

                        summary.AveragePurchasingPriceNormalized = supply.PurchasingListPrice;

                        supply.SetSummary(summary);
                        // After registering, any entry with the same hashcode is taken out, and
                        // the new supply object is added in its place. This keeps exactly one
                        // entry per hashcode.
                        StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.Supplies, supply);
                        var oldSupply = dataCollection.Supplies[supply.Hashcode];
                        if (oldSupply != null)
                        {
                            //remove and mark as to be saved to keyedCollection (because it has been changed)
                            dataCollection.Supplies.Remove(oldSupply);
                        }
                        dataCollection.Supplies.Add(supply);
                        StoringProcessor.HandleStorable(supply);
                        // Only the summary's Supplies list is passed on here. The supply built
                        // above is linked to the summary through SetSummary.
                        StoringProcessor.AddReferencesForSupplies(dataCollection, summary.Supplies.ToList());
                    }

                    if (!summary.IsDeleted)
                    {
                        // Walks from the summary's group up through all its parents. Each group is
                        // registered, queued in Storables and noted for loading once at the end.
                        for (BaseArticleGroup parent = summary.ArticleGroup; parent != null; parent = parent.Parent)
                        {
                            // Track article group hashcodes for loading
                            if (!articleGroupHashcodesForLoading.Contains(parent.Hashcode))
                            {
                                articleGroupHashcodesForLoading.Add(parent.Hashcode);
                            }

                            StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ArticleGroups, parent);
                            dataCollection.Storables.Enqueue(parent as ArticleGroup);
                        }

                        if (summary.Translations.Count > 0)
                        {
                            // Only the translation for the current UI language is remembered, but
                            // every non-null translation is registered.
                            var translationForCurrentUiLanguage = summary.Translations.FirstOrDefault(t =>
                                t.TranslationCollectionHashcode == TranslationController.CurrentUILanguage.Hashcode);
                            if (translationForCurrentUiLanguage != null)
                            {
                                firstTranslationHashcode = translationForCurrentUiLanguage.Hashcode;
                            }
                            foreach (var articleSummaryText in summary.Translations)
                            {
                                if (articleSummaryText != null)
                                {
                                    StandardOperatingProcedureForStorableInit(dataCollection, dataCollection.ArticleSummaryTexts, articleSummaryText);
                                }
                            }
                        }
                        // The source connection is recorded on summaries that are not deleted.
                        // Deleted summaries are stored without it.
                        summary.TransferFromBelvidorOthersConnectionHashcode = queueItem.BelvidorConnectionHashcode;
                    }

                    // Deleted summaries are stored as well, which passes the deletion on.
                    // Documents and images are also fetched for them.
                    StoringProcessor.HandleStorable(summary);

                    // Resolving extra properties
                    GetAndSaveDocuments(mapper, serviceProvider.Value, summary.Hashcode);
                    GetAndSaveImages(mapper, serviceProvider.Value, summary.Hashcode);

                    // Loading summary and subordinated objects in identity map for instant availability and updating cached values
                    if (!summary.IsDeleted)
                    {
                        // There was a strange bug when synchronizing two databases from the same server. (Ein/Ausbuchungs Dialog)
                        // If the Scheinware is missing, EndItemModalDialog crashes while calculating a total value.
                        // It seems to be caching the values for performance reasons. Just loading the object again fixed it.
                        dataCollection.ArticleSummaries[summary.Hashcode]?.ResetLoadedFlags();
                        // Loading resets the flags and reloads the remembered translation and the
                        // summary, so values cached on the identity-map instance are rebuilt.
                        dataCollection.GenericStorableController.Load(dataCollection.ArticleSummaryTexts[firstTranslationHashcode]);
                        dataCollection.GenericStorableController.Load(dataCollection.ArticleSummaries[summary.Hashcode]);
                        var articleSummary = dataCollection.ArticleSummaries[summary.Hashcode];
                        if (articleSummary != null)
                        {
                            // Single quotes are doubled before the hashcode goes into the filter
                            // text, and a null hashcode becomes an empty string. For example, O'B
                            // becomes O''B.
                            var escapedSummaryHashcode = (summary.Hashcode ?? "").Replace("'", "''");
                            articleSummary.ArticleInstances = dataCollection.GenericStorableController.LoadAll<ArticleInstance>(null, null, "SummaryHashcode = '" + escapedSummaryHashcode + "'");
                            // Supplies are taken from the in-memory collection, so the supply
                            // added earlier in this iteration is included.
                            articleSummary.Supplies = dataCollection.Supplies.Where(s => s.ArticleSummaryHashcode == summary.Hashcode).ToList();
                            // Only container summaries have their children reloaded from storage,
                            // by the parent summary hashcode. This replaces the empty list set
                            // earlier.
                            if (articleSummary.ArticleVariation == ArticleVariation.Container)
                            {
                                var tempContainerArticleChildren = dataCollection.GenericStorableController.LoadAll<ContainerArticleChild>(null, null, "ArticleParentSummaryHashcode = '" + escapedSummaryHashcode + "'");
                                if (articleSummary != null)
                                {
                                    articleSummary.ContainerArticleChildren = tempContainerArticleChildren;
                                }
                            }
                        }
                    }
                }

                // Uses the controller of DataCollection.CurrentInstance, while the group itself is
                // looked up in the dataCollection that was passed in.
                foreach (var articleGroupHashcode in articleGroupHashcodesForLoading)
                {
                    DataCollection.CurrentInstance.GenericStorableController.Load(dataCollection.ArticleGroups[articleGroupHashcode]);
                }
            }
        }

        /// <summary>
        /// Blocks on the async client call through Task.Run, then stores every mapped document with
        /// Store, whether or not it exists locally. A null provider means nothing is fetched.
        /// </summary>
        private static void GetAndSaveDocuments(IMapper mapper, IServiceProvider serviceProvider, string ownerHashcode)
        {
            if (serviceProvider == null)
            {
                return;
            }
            var documentDtos = Task.Run(() => serviceProvider.GetRequiredService<DocumentClient>().GetByOwnerHashcodeAsync(ownerHashcode)).GetAwaiter().GetResult();
            foreach (var doc in mapper.Map<List<Document>>(documentDtos))
            {
                doc.Store();
            }
        }

        /// <summary>
        /// Works the same way for images: a blocking fetch by owner hashcode, then Store for each
        /// mapped image.
        /// </summary>
        private static void GetAndSaveImages(IMapper mapper, IServiceProvider serviceProvider, string ownerHashcode)
        {
            if (serviceProvider == null)
            {
                return;
            }
            var imageDtos = Task.Run(() => serviceProvider.GetRequiredService<ImageClient>().GetByOwnerHashcodeAsync(ownerHashcode)).GetAwaiter().GetResult();
            foreach (var img in mapper.Map<List<Image>>(imageDtos))
            {
                img.Store();
            }
        }

        /// <summary>
        /// Marks changes for BelvidorExport to publish them on BelvidorOthersServer
        /// </summary>
        /// <param name="process"></param>
        public static void MarkChangesFromRevisionBeforeForBelvidorExport(DataCollection dataCollection, Process process)
        {
            // Processes without the export flag are left untouched and are not stored.
            if(process.BelvidorPartnerExport)
            {
                // The previous revision is the one with the highest revision number for the same
                // base name, not counting this process. It is loaded so that its positions are
                // available for comparison.
                var previousRevision = ProcessController.GetProcessWithHighestRevisionByRevisionBaseName(dataCollection, process.RevisionBaseName, process.Hashcode);
                if (previousRevision != null)
                {
                    previousRevision.Load();
                    var newPosHighlightText = dataCollection.GetTranslation("BelvidorExportHighlightTextNewPosition");
                    var deletedPosHighlightText = dataCollection.GetTranslation("BelvidorExportHighlightTextDeletedPosition");
                    var changedPricePosHighlightText = dataCollection.GetTranslation("BelvidorExportHighlightTextChangedPricePosition");
                    var changedAmountPosHighlightText = dataCollection.GetTranslation("BelvidorExportHighlightTextChangedAmountPosition");

                    // Only article and supply-article positions are compared. A position is
                    // matched to an old position by RootPositionHashcode.
                    foreach (var newPos in process.Positions)
                    {
                        if (newPos.PositionType == PositionType.Article || newPos.PositionType == PositionType.SupplyArticle)
                        {
                            // Positions already marked with the deleted-position text keep their
                            // highlight as it is.
                            if (newPos.HighlightInfo != deletedPosHighlightText)
                            {
                                // Any earlier highlight is cleared first, so the text below is
                                // rebuilt from scratch on every call instead of piling up.
                                if (!String.IsNullOrEmpty(newPos.HighlightInfo) && newPos.HighlightInfo != deletedPosHighlightText)
                                {
                                    newPos.IsHighlighted = false;
                                    newPos.HighlightInfo = "";
                                }
                                var oldPos = previousRevision.Positions.FirstOrDefault(p => p.RootPositionHashcode == newPos.RootPositionHashcode);
                                // A position with no match in the previous revision is marked as
                                // new.
                                if (oldPos == null)
                                {
                                    newPos.IsHighlighted = true;
                                    newPos.HighlightInfo = newPosHighlightText;
                                }
                                else
                                {
                                    if (newPos.SinglePrice != oldPos.SinglePrice)
                                    {
                                        // Values are rounded to whole numbers for display. For
                                        // example, an old SinglePrice of 99.6 and a new one of 120
                                        // add the price text followed by "100 -> 120" and a
                                        // newline.
                                        newPos.HighlightInfo += changedPricePosHighlightText + " " + Convert.ToInt32(oldPos.SinglePrice).ToString() + " -> " + Convert.ToInt32(newPos.SinglePrice).ToString() + "\n";
                                    }
                                    if (newPos.ChargedAmount != oldPos.ChargedAmount)
                                    {
                                        newPos.HighlightInfo += changedAmountPosHighlightText + " " + Convert.ToInt32(oldPos.ChargedAmount).ToString() + " -> " + Convert.ToInt32(newPos.ChargedAmount).ToString() + "\n";
                                    }
                                    // The highlight is set only if some change text was added. The
                                    // trailing newline is trimmed so the last line does not end
                                    // with a line break.
                                    if(!String.IsNullOrEmpty(newPos.HighlightInfo))
                                    {
                                        newPos.HighlightInfo = newPos.HighlightInfo.TrimEnd('\n');
                                        newPos.IsHighlighted = true;
                                    }
                                }
                            }
                        }
                    }
                }
                // The process is stored whenever export is flagged, even when no previous revision
                // exists and nothing was highlighted.
                StoringProcessor.HandleStorable(process);
            }
        }
    }   
}
