/*
 * Copies a Process's data into a caller-supplied Process, so a new process can be derived from an
 * existing one. Plain fields and shared references are assigned directly. Owned children such as
 * addresses, timetable entries, positions, subgroups, expenditures, documents, images, notices and
 * link records are rebuilt as fresh objects that point at the target. Some of those children are
 * also queued for storing and added to the lists of DataCollection.CurrentInstance, so calling
 * Clone twice produces two sets of such records. The target's Hashcode must already be set,
 * because many copied children record it as their owner.
 */
using IxriNo.Core.Storing.Attributes;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Export;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable.Generic;
using IxriNo.DataWarehouse.Interfaces;

namespace IxriNo.DataWarehouse.Models.Storable
{
    public partial class Process : StorableBase, IExportable, IProcessTemplateList
    {
        /// <summary>
        /// Fills clonedProcess from this process; the ref parameter is written through and never
        /// replaced. The flags pick which child collections are copied: positionsToCopy and
        /// subGroupsToCopy narrow the positions and subgroups when given. The order matters:
        /// positions must be in place before subgroups are remapped and before expenditures look up
        /// their copied position, and clonedProcess.Hashcode is read by several later steps. Copied
        /// children are marked IsLoaded true, IsStored false and HasChanged false, so they count as
        /// loaded in memory but not yet persisted.
        /// </summary>
        public void Clone(ref Process clonedProcess,
            bool cloneImages = true,
            bool cloneDocuments = true,
            bool cloneNotices = true,
            bool clonePositions = true,
            IEnumerable<Position> positionsToCopy = null,
            bool cloneIdentifier = false,
            bool cloneCrewTransportDispositions = false,
            bool cloneDisposedQuantity = false,
            List<PositionSubGroup> subGroupsToCopy = null)
        {
            // Filled only when there are subgroups to copy, and then used to translate old
            // subgroup hashcodes into the hashcodes of the copies.
            List<PositionSubGroup> copiedPositionSubGroups;

            // Reference-typed values assigned here and below are shared with the source rather
            // than duplicated; only the blocks that build new objects create independent copies.
            clonedProcess.Client = Client;
            clonedProcess.ProcessType = ProcessType;
            clonedProcess.ProcessVariation = ProcessVariation;
            clonedProcess.AbsenceProcessType = AbsenceProcessType;
            clonedProcess.ProcessProjectHashcode = ProcessProjectHashcode;
            clonedProcess.IsAdditionalProcess = IsAdditionalProcess;

            // When cloneIdentifier is false the target keeps whatever _identifier it already had.
            if (cloneIdentifier)
                clonedProcess._identifier = _identifier;

            clonedProcess.Project = Project;

            // Set through SetPerson only when a person exists, so a target that had a person keeps
            // it when the source has none; the same pattern applies to tax, shipping, payment and
            // terms below.
            if (Person != null)
                clonedProcess.SetPerson(Person);

            // Alternate addresses are deep-copied into a new Customer, so later edits to the copy
            // do not touch the source's address object.
            if (AlternateShippingAddress != null)
            {
                Person alternateShippingAdress = new Customer();
                AlternateShippingAddress.Clone(ref alternateShippingAdress);
                // The copy is forced to the Address variation, whatever variation the source
                // address had.
                alternateShippingAdress.PersonVariation = Enum.PersonVariation.Address;
                clonedProcess.AlternateShippingAddress = alternateShippingAdress;
            }

            if (AlternateReturnShippingAddress != null)
            {
                Person alternateReturnShippingAdress = new Customer();
                AlternateReturnShippingAddress.Clone(ref alternateReturnShippingAdress);
                alternateReturnShippingAdress.PersonVariation = Enum.PersonVariation.Address;
                clonedProcess.AlternateReturnShippingAddress = alternateReturnShippingAdress;
            }

            clonedProcess.OfferAvailabilityWeeks = OfferAvailabilityWeeks;

            // With UpdateProcessDateOnCopy the copy is re-dated to now. The offer availability is
            // recomputed from the week count: 2 weeks gives now plus 14 days.
            if (DataCollection.CurrentInstance.IxriNoSettings.UpdateProcessDateOnCopy)
            {
                clonedProcess.Date = DateTime.Now;
                clonedProcess.OfferAvailabilityDateTime = DateTime.Now.AddDays(OfferAvailabilityWeeks * 7);
                // The reminder keeps its distance from the process date. If the source was dated
                // ten days ago and its reminder was three days after that date, the new reminder
                // lands three days after now. A null or MinValue reminder is left unset on the
                // target.
                if (OfferReminderDate != null && OfferReminderDate != DateTime.MinValue)
                    clonedProcess.OfferReminderDate = OfferReminderDate.Value.Add((clonedProcess.Date - Date).Value);
            }
            else
            {
                // Without the setting, all three dates are copied unchanged, including a null or
                // MinValue reminder.
                clonedProcess.Date = Date;
                clonedProcess.OfferAvailabilityDateTime = OfferAvailabilityDateTime;
                clonedProcess.OfferReminderDate = OfferReminderDate;
            }

            clonedProcess.ManufacturingArticleSummary = ManufacturingArticleSummary;
            clonedProcess.ManufacturingArticleAmount = ManufacturingArticleAmount;
            clonedProcess.DeliveryDate = DeliveryDate;
            clonedProcess.PickupDate = PickupDate;
            clonedProcess.ExpectedInvoiceDate = ExpectedInvoiceDate;
            clonedProcess.DeliveryDateConfirmed = DeliveryDateConfirmed;
            clonedProcess.DeliveryRelease = DeliveryRelease;
            clonedProcess.ExcludeFromBalanceCalculation = ExcludeFromBalanceCalculation;

            // OverwriteAgentOnConversion hands the copy to the currently logged-in user instead of
            // the source's agent.
            if (DataCollection.CurrentInstance.IxriNoSettings.OverwriteAgentOnConversion)
                clonedProcess.SetAgent(DataCollection.CurrentInstance.CurrentUser);
            else
                clonedProcess.SetAgent(Agent);

            // Project manager and alternative invoice recipient are passed on without the null
            // check used for person, tax and shipping.
            clonedProcess.SetProjectManager( ProjectManager);

            clonedProcess.SetAlternativeInvoiceRecipient(AlternativeInvoiceRecipient);

            clonedProcess.PriceGroup = PriceGroup;
            clonedProcess.BillCollectionDate = BillCollectionDate;
            clonedProcess.ValidUntil = ValidUntil;
            clonedProcess.Priority = Priority;
            clonedProcess.Probability = Probability;
            clonedProcess.AdditionalCollectingOffersDays = AdditionalCollectingOffersDays;
            clonedProcess.EnableOrderWorkflowBypass = EnableOrderWorkflowBypass;

            clonedProcess.ProjectFeeScale = ProjectFeeScale;
            clonedProcess.Insurance = Insurance;
            clonedProcess.ProjectFeeScaleHashcode = ProjectFeeScaleHashcode;
            clonedProcess.SecurityDepositRate = SecurityDepositRate;

            if (Tax != null)
                clonedProcess.SetTax(Tax);

            if (Shipping != null)
                clonedProcess.SetShipping(Shipping);

            if (ShippingReturn != null)
                clonedProcess.SetShippingReturn(ShippingReturn);

            if (Payment != null)
                clonedProcess.SetPayment(Payment);

            if (Terms != null)
                clonedProcess.SetTerms(Terms);

            clonedProcess.Valuta = Valuta;

            clonedProcess.CostCenter = CostCenter;
            clonedProcess.CounterCostCenter = CounterCostCenter;
            clonedProcess.IsGrossPrice = IsGrossPrice;
            clonedProcess.Currency = Currency;
            clonedProcess.CurrencyExchangeFactor = CurrencyExchangeFactor;

            clonedProcess.ProcessStatus = ProcessStatus;
            clonedProcess.Comment = Comment;
            clonedProcess.Comment2 = Comment2;
            clonedProcess.Comment3 = Comment3;

            clonedProcess.ExternalIdentifier = ExternalIdentifier;

            clonedProcess.ReceiptDeliveryNoteNumber = ReceiptDeliveryNoteNumber;
            clonedProcess.ReceiptComment = ReceiptComment;

            clonedProcess.EventProductionType = EventProductionType;
            clonedProcess.EventName = EventName;
            clonedProcess.EventName2 = EventName2;
            clonedProcess.EventStreet = EventStreet;
            clonedProcess.EventZipcode = EventZipcode;
            clonedProcess.EventCity = EventCity;
            clonedProcess.EventCountry = EventCountry;
            clonedProcess.EventAddressAddition = EventAddressAddition;
            clonedProcess.EventAddressAddition2 = EventAddressAddition2;
            clonedProcess.EventAddressAddition3 = EventAddressAddition3;

            clonedProcess.Venue = Venue;
            clonedProcess.VenueName = VenueName;
            clonedProcess.VenueContactName = VenueContactName;
            clonedProcess.VenueContactPhone = VenueContactPhone;
            clonedProcess.VenueContactMail = VenueContactMail;
            clonedProcess.VenueContact2Name = VenueContact2Name;
            clonedProcess.VenueContact2Phone = VenueContact2Phone;
            clonedProcess.VenueContact2Mail = VenueContact2Mail;

            clonedProcess.EventRequirements = EventRequirements;

            clonedProcess.VenueDetails = VenueDetails;
            clonedProcess.VenueDetails2 = VenueDetails2;
            clonedProcess.VenueDetails3 = VenueDetails3;

            clonedProcess.EndBreakdown = EndBreakdown;
            clonedProcess.StartBreakdown = StartBreakdown;
            clonedProcess.EndConstruction = EndConstruction;
            clonedProcess.StartConstruction = StartConstruction;

            // Timetable entries are cloned one by one so the copy owns its own entries; an empty
            // timetable leaves the target's timetable untouched.
            if (Timetable.Count > 0)
            {
                List<TimetableEntry> entries = new List<TimetableEntry>();
                for (int i = 0; i < Timetable.Count; i++)
                {
                    TimetableEntry copiedEntry = new TimetableEntry();
                    Timetable[i].Clone(ref copiedEntry);
                    copiedEntry.IsLoaded = true;
                    copiedEntry.IsStored = false;
                    copiedEntry.HasChanged = false;
                    entries.Add(copiedEntry);
                }
                clonedProcess.Timetable = entries;
            }

            clonedProcess.EventDetails = EventDetails;
            clonedProcess.EventDetails2 = EventDetails2;
            clonedProcess.EventDetails3 = EventDetails3;
            clonedProcess.ValidationStatusPrecalculated = ValidationStatusPrecalculated;
            clonedProcess.ValidationStatusPrecalculationDate = ValidationStatusPrecalculationDate;

            // Pre and post texts get new TextBlock objects with the same plain and formatted text,
            // so editing one process's text does not change the other's.
            if (PreText != null)
                clonedProcess.PreText = new TextBlock { Text = PreText.Text, TextFormatted = PreText.TextFormatted };

            if (PostText != null)
                clonedProcess.PostText = new TextBlock { Text = PostText.Text, TextFormatted = PostText.TextFormatted };

            // Translations are copied after the new text blocks exist. The call runs even when a
            // text block is null on either side.
            TranslationController.CopyTranslations(PreText, clonedProcess.PreText);
            TranslationController.CopyTranslations(PostText, clonedProcess.PostText);

            clonedProcess.FormattedText = FormattedText;

            clonedProcess.BillingType = BillingType;
            clonedProcess.DefaultDiscountForFlatRates = DefaultDiscountForFlatRates;

            clonedProcess.CounterProcess = CounterProcess;
            clonedProcess.BelvidorPartnerClientHashcode = BelvidorPartnerClientHashcode;


            // Marked as loaded before positions are added, so the target counts as having its
            // positions in memory even when clonePositions is false.
            clonedProcess.PositionsLoaded = true;

            // With clonePositions false, the target's Positions is left as the caller provided it.
            // Those positions are still re-pointed at the target below.
            if (clonePositions)
            {
                // A non-empty positionsToCopy replaces the source's own positions as the set to
                // copy. A null or empty one falls back to copying every position of this process.
                if (positionsToCopy != null && positionsToCopy.Count() > 0)
                {

                    foreach (Position p in positionsToCopy)
                    {
                        Position copiedPosition = new Position();
                        p.Clone(ref copiedPosition, cloneCrewTransportDispositions:cloneCrewTransportDispositions, cloneDisposedQuantity: cloneDisposedQuantity);
                        // Only in this selective branch does the copy's ChargedAmount take the
                        // source position's CountedAmount; the full copy below keeps what
                        // Position.Clone produced.
                        copiedPosition.ChargedAmount = p.CountedAmount;
                        copiedPosition.IsLoaded = true;
                        copiedPosition.IsStored = false;
                        copiedPosition.HasChanged = false;

                        clonedProcess.Positions.Add(copiedPosition);
                        p.HasChanged = true;
                    }
                    
                }
                else
                    if (Positions.Count > 0)
                    {
                        // Full copy: each source position is cloned with the same crew-transport
                        // and disposed-quantity options and added to the target.
                        foreach (Position p in Positions)
                        {
                            Position copiedPosition = new Position();
                            p.Clone(ref copiedPosition, cloneCrewTransportDispositions: cloneCrewTransportDispositions, cloneDisposedQuantity: cloneDisposedQuantity);
                            copiedPosition.IsLoaded = true;
                            copiedPosition.IsStored = false;
                            copiedPosition.HasChanged = false;

                            clonedProcess.Positions.Add(copiedPosition);
                        }
                    }

                // Runs over the target's positions after all copies exist, so that
                // cross-references between copied positions can be resolved among the copies.
                ReplaceReferenceParentHashcodeFromCopiedPosition(clonedProcess.Positions);
            }

            clonedProcess.CashBook = CashBook;

            // Every position in the target, whether copied here or already present, is given the
            // target as its owning process.
            foreach (Position p in clonedProcess.Positions)
            {
                p.Process = clonedProcess;
            }

  
            // A null subGroupsToCopy means all of this process's subgroups. An explicit list
            // limits the copy to those groups.
            clonedProcess.UsePositionSubGroups = UsePositionSubGroups;
            if (subGroupsToCopy == null)
                subGroupsToCopy = PositionSubGroups;

            // With no subgroups to copy, positions keep whatever SubGroupHashcode their clone gave
            // them, and the target's subgroup list is not replaced.
            if (subGroupsToCopy != null && subGroupsToCopy.Count > 0)
            {
                copiedPositionSubGroups = new List<PositionSubGroup>();
                for (int i = 0; i < subGroupsToCopy.Count; i++)
                {
                    PositionSubGroup psg = new PositionSubGroup();
                    subGroupsToCopy[i].Clone(ref psg);
                    psg.IsLoaded = true;
                    psg.IsStored = false;
                    psg.HasChanged = false;
                    psg.Process = clonedProcess;
                    copiedPositionSubGroups.Add(psg);
                }

                // Each position's SubGroupHashcode is translated from an original group to its
                // copy. A position whose group is not among subGroupsToCopy ends up with an empty
                // hashcode.
                clonedProcess.Positions.ForEach<string, Position>(p => p.SubGroupHashcode = GetCopiedPositionSubGroupHashcodeForPosition(subGroupsToCopy, copiedPositionSubGroups, p.SubGroupHashcode));
                // The object reference is then resolved from the translated hashcode, so this step
                // must follow the one above.
                clonedProcess.Positions.ForEach<string, Position>(p => p.PositionSubGroup = copiedPositionSubGroups.FirstOrDefault(psg => psg.Hashcode == p.SubGroupHashcode));

                // Parent links between subgroups are remapped the same way. A parent outside the
                // copied set becomes an empty hashcode, and the new subgroup then has no parent.
                copiedPositionSubGroups.ToList().ForEach(psg => psg.ParentPositionSubGroupHashcode = GetCopiedPositionSubGroupHashcodeForPosition(subGroupsToCopy, copiedPositionSubGroups, psg.ParentPositionSubGroupHashcode));
                // Parent objects are looked up only among the copies, so no copied subgroup keeps
                // a reference into the source process's tree.
                copiedPositionSubGroups.ToList().ForEach(psg => psg.ParentPositionSubGroup = copiedPositionSubGroups.FirstOrDefault(p => p.Hashcode == psg.ParentPositionSubGroupHashcode));


                clonedProcess.PositionSubGroups = copiedPositionSubGroups;
                clonedProcess.PositionSubGroupsLoaded = true;
            }


            // Working days are cloned through the controller rather than shared, so the copy gets
            // its own working-day entries.
            clonedProcess.WorkingDays = WorkingDayController.CloneWorkingDays(WorkingDays, null);
            clonedProcess.DayFactorType = DayFactorType;
            clonedProcess.OverwrittenDayFactor = OverwrittenDayFactor;
            clonedProcess.DayFactorPrecalculated = DayFactorPrecalculated;

            // Automatic offer reminders are switched off on every copy, regardless of the source's
            // setting.
            clonedProcess.AutomateOfferReminder = false;

            clonedProcess.Assignment = Assignment;

            clonedProcess.DirectoryDocumentPath = DirectoryDocumentPath;

            clonedProcess.ProcessDiscount = ProcessDiscount;

            // The Sharepoint path and folder values are copied by the same public helper that
            // other callers can use on their own.
            CloneSharepointValues(ref clonedProcess);

            clonedProcess.SourceWarehouse = SourceWarehouse;
            clonedProcess.TargetWarehouse = TargetWarehouse;

            clonedProcess.BoardingMail = BoardingMail;

            clonedProcess.KickbackReceiver = KickbackReceiver;
            clonedProcess.KickbackReceiver2 = KickbackReceiver2;

            // Mail data is handed over by the controller, which receives the current data
            // collection, the source and the target.
            ProcessMailController.CloneForProcess(DataCollection.CurrentInstance, this, clonedProcess);

            // Exchange rates are found by the source's Hashcode and each one is cloned and saved
            // under the target's Hashcode. The target's Hashcode must therefore be final at this
            // point.
            List<ExchangeRate> exchangeRates = DataCollection.CurrentInstance.GetAllExchangeRatesForOwner(Hashcode);
            foreach (var exchangeRate in exchangeRates)
            {
                exchangeRate.CloneAndSave(clonedProcess.Hashcode);
            }

            // Expenditures are copied after positions, because each copy is attached to the copied
            // position it belongs to.
            if (Expenditures != null && this.Expenditures.Count > 0)
            {
                List<Expenditure> copiedExpenditures = new List<Expenditure>();

                for (int i = 0; i < Expenditures.Count; i++)
                {
                    Expenditure copiedExpenditure = new Expenditure(Configuration, _dbClient);
                    Expenditures[i].Clone(ref copiedExpenditure);
                    copiedExpenditure.IsLoaded = true;
                    copiedExpenditure.IsStored = false;
                    copiedExpenditure.HasChanged = false;
                    // The copied position is found by matching its SourcePositionHashcode against
                    // the expenditure's PositionHashcode. When no copied position matches, for
                    // example because that position was left out of positionsToCopy, Position
                    // stays null.
                    copiedExpenditure.Position = clonedProcess.Positions.FirstOrDefault(p => p.SourcePositionHashcode == copiedExpenditure.PositionHashcode);
                    
                    copiedExpenditure.Process = clonedProcess;

                    copiedExpenditures.Add(copiedExpenditure);

                    // Copies are queued for storing and registered globally only when a current
                    // data collection exists.
                    if (DataCollection.CurrentInstance != null)
                    {
                        DataCollection.CurrentInstance.Storables.Enqueue(copiedExpenditure);
                        DataCollection.CurrentInstance.Expenditures.Add(copiedExpenditure);
                    }

                    // The expenditure is also added to its position's own list, so the position
                    // and the process both reach it.
                    if(copiedExpenditure.Position != null)
                    {
                        copiedExpenditure.Position.Expenditures.Add(copiedExpenditure);
                    }
                }

                clonedProcess.Expenditures = copiedExpenditures;
            }

            // Required-document group links are rebuilt with the same group hashcode but the
            // target as owner. Each one is passed straight to the storing processor and added to
            // the global list.
            if (ProcessRequiredDocumentDefinitionGroups.Count > 0)
            {
                List<ProcessRequiredDocumentDefinitionGroup> copiedProcessRequiredDocumentDefinitionGroups = new List<ProcessRequiredDocumentDefinitionGroup>();
                for (int i = 0; i < ProcessRequiredDocumentDefinitionGroups.Count; i++)
                {
                    ProcessRequiredDocumentDefinitionGroup copiedProcessRequiredDocumentDefinitionGroup = new ProcessRequiredDocumentDefinitionGroup();
                    copiedProcessRequiredDocumentDefinitionGroup.RequiredDocumentDefinitionGroupHashcode = 
                        ProcessRequiredDocumentDefinitionGroups[i].RequiredDocumentDefinitionGroupHashcode;
                    copiedProcessRequiredDocumentDefinitionGroup.ProcessHashcode = clonedProcess.Hashcode;
                    copiedProcessRequiredDocumentDefinitionGroup.IsLoaded = true;
                    copiedProcessRequiredDocumentDefinitionGroup.IsStored = false;
                    copiedProcessRequiredDocumentDefinitionGroup.HasChanged = false;
                    copiedProcessRequiredDocumentDefinitionGroups.Add(copiedProcessRequiredDocumentDefinitionGroup);
                    StoringProcessor.HandleStorable(copiedProcessRequiredDocumentDefinitionGroup);
                    DataCollection.CurrentInstance.ProcessRequiredDocumentDefinitionGroups.Add(copiedProcessRequiredDocumentDefinitionGroup);
                }
                clonedProcess.ProcessRequiredDocumentDefinitionGroups = copiedProcessRequiredDocumentDefinitionGroups;
            }

            // Only Blob documents are copied; documents of any other type are dropped. Even when
            // no document qualifies, the target's document list is replaced by an empty list.
            if (cloneDocuments && Documents.Count > 0)
            {
                List<Document> copiedDocuments = new List<Document>();
                for (int i = 0; i < Documents.Count; i++)
                {
                    if (Documents[i].DocumentType == Enum.DocumentType.Blob)
                    {
                        // A Blob whose content is missing or empty is loaded first, so the clone
                        // receives the file content.
                        if (Documents[i].File == null || Documents[i].File.Length == 0)
                        {
                            Documents[i].LoadFile();
                        }
                        Document copiedDocument = new Document();
                        Documents[i].Clone(ref copiedDocument);
                        copiedDocument.IsLoaded = true;
                        copiedDocument.IsStored = false;
                        copiedDocument.HasChanged = false;
                        copiedDocuments.Add(copiedDocument);
                    }

                }
                clonedProcess.Documents = copiedDocuments;
            }

            // Images are copied only when cloneImages is set. An image with no file content in
            // memory is loaded before cloning.
            if (cloneImages && Images.Count > 0)
            {
                List<Image> copiedImages = new List<Image>();

                for (int i = 0; i < Images.Count; i++)
                {
                    if (Images[i].File == null)
                    {
                        Images[i].LoadFile();
                    } 

                    Image copiedImage = new Image();
                    Images[i].Clone(ref copiedImage);
                    copiedImage.IsLoaded = true;
                    copiedImage.IsStored = false;
                    copiedImage.HasChanged = false;
                    copiedImages.Add(copiedImage);
                }

                clonedProcess.Images = copiedImages;
            }

            // Notices are cloned when cloneNotices is set, each into a new Notice that is not yet
            // stored.
            if (cloneNotices && Notices.Count > 0)
            {
                List<Notice> copiedNotices = new List<Notice>();

                for (int i = 0; i < Notices.Count; i++)
                {
                    Notice copiedNotice = new Notice();
                    Notices[i].Clone(ref copiedNotice, false);
                    copiedNotice.IsLoaded = true;
                    copiedNotice.IsStored = false;
                    copiedNotice.HasChanged = false;
                    copiedNotices.Add(copiedNotice);
                }

                clonedProcess.Notices = copiedNotices;
            }

            // Templates are copied by the process controller, again given the current data
            // collection, the source and the target.
            ProcessController.CloneTemplatesForProcess(DataCollection.CurrentInstance, this, clonedProcess);


            // User assignments are rebuilt rather than cloned: only the user and the additional
            // user group are carried over, with the owner set to the target's Hashcode.
            if (this.ProcessUser.Count > 0)
            {
                List<ProcessUser> copiedProcessUsers = new List<ProcessUser>();

                for (int i = 0; i < this.ProcessUser.Count; i++)
                {
                    ProcessUser copiedProcessUser = new ProcessUser();
                    copiedProcessUser.User = this.ProcessUser[i]?.User;
                    copiedProcessUser.ProcessHashcode = clonedProcess.Hashcode;
                    copiedProcessUser.AdditionalUserGroup = this.ProcessUser[i].AdditionalUserGroup;
                         
                    copiedProcessUser.IsLoaded = true;
                    copiedProcessUser.IsStored = false;
                    copiedProcessUser.HasChanged = false;
                    copiedProcessUsers.Add(copiedProcessUser);
                    // Each new assignment is handed to the storing processor and added to the
                    // global ProcessUser list as well as to the target.
                    StoringProcessor.HandleStorable(copiedProcessUser);
                    DataCollection.CurrentInstance.ProcessUser.Add(copiedProcessUser);


                }

                clonedProcess.ProcessUser = copiedProcessUsers;
            }

            // Warehouse user links copy just the user and are owned by the target. Like user
            // assignments, they are stored and registered globally at once.
            if (this.ProcessWarehouseUser.Count > 0)
            {
                List<ProcessWarehouseUser> copiedProcessWarehouseUsers = new List<ProcessWarehouseUser>();

                for (int i = 0; i < this.ProcessWarehouseUser.Count; i++)
                {
                    ProcessWarehouseUser copiedProcessWarehouseUser = new ProcessWarehouseUser();
                    copiedProcessWarehouseUser.User = this.ProcessWarehouseUser[i].User;


                    copiedProcessWarehouseUser.ProcessHashcode = clonedProcess.Hashcode;

                    copiedProcessWarehouseUser.IsLoaded = true;
                    copiedProcessWarehouseUser.IsStored = false;
                    copiedProcessWarehouseUser.HasChanged = false;
                    copiedProcessWarehouseUsers.Add(copiedProcessWarehouseUser);
                    StoringProcessor.HandleStorable(copiedProcessWarehouseUser);
                    DataCollection.CurrentInstance.ProcessWarehouseUser.Add(copiedProcessWarehouseUser);


                }

                clonedProcess.ProcessWarehouseUser = copiedProcessWarehouseUsers;
            }

            // Warehouse pairs keep the source and target warehouse of each entry. They get the
            // target as owner and are stored and registered in the same way.
            if (this.ProcessWarehouses.Count > 0)
            {
                List<ProcessWarehouse> copiedProcessWarehouses = new List<ProcessWarehouse>();

                for (int i = 0; i < this.ProcessWarehouses.Count; i++)
                {
                    ProcessWarehouse copiedProcessWarehouse = new ProcessWarehouse();
                    copiedProcessWarehouse.SourceWarehouse = this.ProcessWarehouses[i].SourceWarehouse;
                    copiedProcessWarehouse.TargetWarehouse = this.ProcessWarehouses[i].TargetWarehouse;

                    copiedProcessWarehouse.ProcessHashcode = clonedProcess.Hashcode;

                    copiedProcessWarehouse.IsLoaded = true;
                    copiedProcessWarehouse.IsStored = false;
                    copiedProcessWarehouse.HasChanged = false;
                    copiedProcessWarehouses.Add(copiedProcessWarehouse);

                    StoringProcessor.HandleStorable(copiedProcessWarehouse);
                    DataCollection.CurrentInstance.ProcessWarehouses.Add(copiedProcessWarehouse);


                }

                clonedProcess.ProcessWarehouses = copiedProcessWarehouses;
            }

            // Supplier target warehouse links carry only the warehouse hashcode over to the
            // target, and are stored and added to the global list.
            if (this.ProcessSupplierTargetWarehouses.Count > 0)
            {
                List<ProcessSupplierTargetWarehouse> copiedProcessSupplierTargetWarehouse = new List<ProcessSupplierTargetWarehouse>();

                for (int i = 0; i < this.ProcessSupplierTargetWarehouses.Count; i++)
                {
                    ProcessSupplierTargetWarehouse copiedProcesSupplierTargetWarehouses = new ProcessSupplierTargetWarehouse();
                    copiedProcesSupplierTargetWarehouses.WarehouseHashcode = this.ProcessSupplierTargetWarehouses[i].WarehouseHashcode;

                    copiedProcesSupplierTargetWarehouses.ProcessHashcode = clonedProcess.Hashcode;

                    copiedProcesSupplierTargetWarehouses.IsLoaded = true;
                    copiedProcesSupplierTargetWarehouses.IsStored = false;
                    copiedProcesSupplierTargetWarehouses.HasChanged = false;
                    copiedProcessSupplierTargetWarehouse.Add(copiedProcesSupplierTargetWarehouses);

                    StoringProcessor.HandleStorable(copiedProcesSupplierTargetWarehouses);
                    DataCollection.CurrentInstance.ProcessSupplierTargetWarehouses.Add(copiedProcesSupplierTargetWarehouses);
                }

                clonedProcess.ProcessSupplierTargetWarehouses = copiedProcessSupplierTargetWarehouse;
            }

            // Property values are cloned with the current client and re-owned by the target.
            // Unlike the link records above, they are not queued for storing here.
            if(PropertyValues != null && PropertyValues.Count > 0)
            {
                List<IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValue> copiedPropertyValues = new List<IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValue>();
                for (int i = 0; i < PropertyValues.Count; i++)
                {
                    IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValue copiedPropertyValue = new IxriNo.DataWarehouse.Models.Storable.Generic.PropertyValue(Configuration, DataCollection.CurrentInstance.Client);
                    PropertyValues[i].Clone(ref copiedPropertyValue);
                    copiedPropertyValue.IsLoaded = true;
                    copiedPropertyValue.IsStored = false;
                    copiedPropertyValue.HasChanged = false;
                    copiedPropertyValue.OwnerHashcode = clonedProcess.Hashcode;
                    copiedPropertyValues.Add(copiedPropertyValue);
                }

                clonedProcess.PropertyValues = copiedPropertyValues;
            }

            clonedProcess.ExternalProjectNumber = ExternalProjectNumber;
        }

        /// <summary>
        /// Translates a subgroup hashcode from the original set to the copied set. It first finds
        /// the original group by hashcode, then the copy whose CloneSourceHashcode equals that
        /// group's Hashcode.
        /// </summary>
        private string GetCopiedPositionSubGroupHashcodeForPosition(List<PositionSubGroup> oldSubGroups, List<PositionSubGroup> newSubGroups, string oldSubGroupHashcode)
        {
            string copiedHashcode = string.Empty;
            PositionSubGroup oldGroup = oldSubGroups.FirstOrDefault(psg => psg.Hashcode == oldSubGroupHashcode);
            if (oldGroup != null)
            {
                // This lookup only works if each copied group's CloneSourceHashcode holds the
                // hashcode of its original.
                PositionSubGroup newGroup = newSubGroups.FirstOrDefault(psg => psg.CloneSourceHashcode == oldGroup.Hashcode);
                if (newGroup != null)
                {
                    copiedHashcode = newGroup.Hashcode;
                }
            }

            // Returns an empty string when the hashcode names no group in oldSubGroups or when no
            // copy points back to that group; callers store that empty value as is.
            return copiedHashcode;
        }

        /// <summary>
        /// Copies the Sharepoint site and its 17 path and folder properties from this process onto
        /// targetProcess, overwriting the target's values.
        /// </summary>
        public void CloneSharepointValues(ref Process targetProcess)
        {
            targetProcess.SharepointSite = SharepointSite;
            targetProcess.SharepointSupplierPath = SharepointSupplierPath;
            targetProcess.SharepointSupplierInquiryFolder = SharepointSupplierInquiryFolder;
            targetProcess.SharepointSupplierOfferFolder = SharepointSupplierOfferFolder;
            targetProcess.SharepointSupplierOrderFolder = SharepointSupplierOrderFolder;
            targetProcess.SharepointSupplierOrderConfirmationFolder = SharepointSupplierOrderConfirmationFolder;
            targetProcess.SharepointLogisticDocumentsPath = SharepointLogisticDocumentsPath;
            targetProcess.SharepointDeliveryNoteFolder = SharepointDeliveryNoteFolder;
            targetProcess.SharepointProformaFolder = SharepointProformaFolder;
            targetProcess.SharepointRequiredDocumentsFolder = SharepointRequiredDocumentsFolder;
            targetProcess.SharepointConstructionReportsPath = SharepointConstructionReportsPath;
            targetProcess.SharepointConstructionReportDailyFolder = SharepointConstructionReportDailyFolder;
            targetProcess.SharepointConstructionReportWeeklyFolder = SharepointConstructionReportWeeklyFolder;
            targetProcess.SharepointConstructionReportMonthlyFolder = SharepointConstructionReportMonthlyFolder;
            targetProcess.SharepointConstructionReportDelayFolder = SharepointConstructionReportDelayFolder;
            targetProcess.SharepointPositionlistPath = SharepointPositionlistPath;
            targetProcess.SharepointMsProjectPath = SharepointMsProjectPath;
        }

        /// <summary>
        /// Registers five precompiled string indexes on a position dictionary, keyed by the names
        /// of Position's hashcode properties. Lookups by subgroup, parent, planning parent,
        /// reference parent or alternative parent can then use the index, and each name string must
        /// match the property it indexes.
        /// </summary>
        public static void AddPositionListIndizes(IndexedStorableDictionary<Position> positions)
        {
            positions.Index.AddPrecompiledIndex<string>("SubGroupHashcode", precompiledSubGroupIndex);
            positions.Index.AddPrecompiledIndex<string>("ParentPositionHashcode", precompiledParentPositionIndex);
            positions.Index.AddPrecompiledIndex<string>("ParentPlanningPositionHashcode", precompiledParentPlanningPositionIndex);
            positions.Index.AddPrecompiledIndex<string>("ReferenceParentPositionHashcode", precompiledReferenceParentPositionIndex);
            positions.Index.AddPrecompiledIndex<string>("AlternativeParentPositionHashcode", precompiledAlternativeParentPositionIndex);
        }
    }

}
