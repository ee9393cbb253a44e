/*
 * Each test builds its own warehouse, articles or customers with names tagged by _tag, stores them
 * through StoringProcessor and adds them to the DataCollection's lists as the dialogs do. It then
 * calls a controller and checks both the objects in memory and the rows read back with Scalar. The
 * constructor records how long the run's exception log is, so NewErrors returns only text logged
 * since then, and several tests end by requiring it to be empty. Work that a controller hands to a
 * background thread is polled with Eventually for up to ten seconds. The device movement tests
 * book placeholder issues and returns with DeviceMovementController.Book and follow how returns
 * release older issues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>
    /// Warehouses, storage places and stock, inventory counting and device movements, driven through
    /// 007's controllers as the handlers of 006/009 call them.
    /// </summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseWarehouseTests
    {
        private readonly DataWarehouseFixture _fixture;
        /// <summary>
        /// xUnit creates a new class instance for each test, so every test gets its own
        /// eight-character tag.
        /// </summary>
        private readonly string _tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        private readonly int _logLength;

        public DataWarehouseWarehouseTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            // Only the log's length is kept; NewErrors cuts that prefix off, so errors logged
            // before this test are not counted.
            _logLength = fixture.LoggedErrors().Length;
        }

        /// <summary>What this test added to the run's exception log.</summary>
        private string NewErrors() => _fixture.LoggedErrors().Substring(_logLength);

        private object Scalar(string sql) => _fixture.Scalar(sql);

        /// <summary>A warehouse with storage places, stored and known to the data collection as the warehouse dialog leaves them.</summary>
        private (Warehouse, WarehouseStoragePlace[]) NewWarehouse(params string[] places)
        {
            var dc = _fixture.DataCollection;
            var warehouse = new Warehouse { Name = "Lager " + _tag, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(warehouse));
            dc.Warehouse.Add(warehouse);
            // The warehouse is stored first, and every place refers to it.
            var storagePlaces = places.Select(p => new WarehouseStoragePlace { Warehouse = warehouse, StoragePlace = p, IsLoaded = true }).ToArray();
            foreach (var place in storagePlaces)
            {
                Assert.True(StoringProcessor.HandleStorable(place));
                // The places are added to the DataCollection's list because the controllers search
                // that list, for example UpdateDefaultWarehouseStoragePlace.
                dc.WarehouseStoragePlaces.Add(place);
            }
            return (warehouse, storagePlaces);
        }

        private ArticleSummary NewSummary(string name, ArticleManagementType managementType)
        {
            // The summary is only registered, not stored; callers store it, alone or together with
            // its instances. The empty WarehouseStoragePlaces list lets tests add stock entries to
            // it.
            var summary = new ArticleSummary { Name = name + " " + _tag, ManagementType = managementType, WarehouseStoragePlaces = new List<WarehouseStoragePlaceArticle>() };
            _fixture.DataCollection.ArticleSummaries.Add(summary);
            return summary;
        }

        private ArticleInstance NewInstance(ArticleSummary summary, string serial, WarehouseStoragePlace place)
        {
            // The serial is tagged as well, and the instance starts available at the given place.
            var article = new ArticleInstance { Summary = summary, SerialNumber = serial + _tag, WarehouseStoragePlace = place, IsAvailable = true, IsLoaded = true };
            summary.ArticleInstances.Add(article);
            _fixture.DataCollection.ArticleInstances.Add(article);
            return article;
        }

        /// <summary>Waits for work the controllers hand to a background thread.</summary>
        private static void Eventually(Func<bool> condition)
        {
            // The condition is polled every 50 ms for at most 10 s; it is checked once more after
            // the loop, so a condition that turns true just at the deadline still passes and a
            // false one fails the test.
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                System.Threading.Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void DefaultStoragePlaceIsUniquePerWarehouse()
        {
            var (_, places) = NewWarehouse("Halle 1", "Halle 2");

            // WarehouseStoragePlaceHandler marks a place as the default of its warehouse.
            WarehouseStoragePlace.UpdateDefaultWarehouseStoragePlace(_fixture.Client, _fixture.DataCollection.WarehouseStoragePlaces, places[0]);
            WarehouseStoragePlace.UpdateDefaultWarehouseStoragePlace(_fixture.Client, _fixture.DataCollection.WarehouseStoragePlaces, places[1]);

            Assert.False(places[0].IsDefault);
            // GROUP_CONCAT joins all default rows of this warehouse; it equals the single hashcode
            // only if exactly one row is default, because two rows would give "a,b".
            Assert.Equal(places[1].Hashcode, Scalar($"SELECT GROUP_CONCAT(Hashcode) FROM warehousestorageplace WHERE WarehouseHashcode = '{places[0].Warehouse.Hashcode}' AND IsDefault = 1"));
        }

        [Fact]
        public void RunningInventoryHoldsItsArticlesInOneProcessPerWarehouseUntilFinished()
        {
            var dc = _fixture.DataCollection;
            var (warehouse, places) = NewWarehouse("C-03", "C-04");
            var speakers = NewSummary("Boxen", ArticleManagementType.Instance);
            var speaker1 = NewInstance(speakers, "BX1-", places[0]);
            var speaker2 = NewInstance(speakers, "BX2-", places[0]);
            var cables = NewSummary("Kabel", ArticleManagementType.MassArticle);
            // Both speaker instances, their summary and the cable summary are stored in one call.
            Assert.True(StoringProcessor.HandleStorable(new List<IStorableBase> { speakers, speaker1, speaker2, cables }));

            // The inventory runs from today to tomorrow, so it counts as current when
            // ArticleIsInCurrentInventory is asked below.
            var inventory = new Inventory { Name = "Inventur " + _tag, Date = DateTime.Today, EndDate = DateTime.Today.AddDays(1), IsLoaded = true, InventoryArticles = new List<InventoryArticle>() };
            inventory.InventoryArticles.Add(new InventoryArticle { IsLoaded = true, Inventory = inventory, Article = speaker1, ArticleSummary = speakers });
            inventory.InventoryArticles.Add(new InventoryArticle { IsLoaded = true, Inventory = inventory, Article = speaker2, ArticleSummary = speakers });
            // The cables are counted as a mass article with 25 pieces, at C-03 only.
            inventory.InventoryArticles.Add(new InventoryArticle { IsLoaded = true, Inventory = inventory, IsMassArticle = true, ArticleSummary = cables, WarehouseStoragePlaceHashcode = places[0].Hashcode, Amount = 25 });

            // The setting is saved and switched on for this test and restored in finally, so tests
            // that run later see the earlier value.
            var notAvailable = dc.IxriNoSettings.InventoryArticleNotAvailable;
            dc.IxriNoSettings.InventoryArticleNotAvailable = true;
            try
            {
                // InventoryHandler.Save, first save.
                Assert.True(StoringProcessor.HandleStorable(inventory));
                // The articles and the inventory are added to the DataCollection, where
                // CreateInventoryProcesses and the lookups below find them.
                dc.InventoryArticles.AddUniqueRange(inventory.InventoryArticles);
                dc.Inventories.Add(inventory);
                InventoryController.CreateInventoryProcesses(dc, inventory);

                // The inventory's process is found by its type, by an Identifier equal to the
                // inventory's hashcode, and by not being deleted. SingleOrDefault throws if there
                // are two such processes, so a second process for the one warehouse fails the
                // test.
                Process InventoryProcess() => dc.Processes.SingleOrDefault(p => p.ProcessType == ProcessType.InventoryProcess && p.Identifier == inventory.Hashcode && !p.IsDeleted);
                Eventually(() => InventoryProcess() != null);
                var process = InventoryProcess();
                Assert.Same(warehouse, process.SourceWarehouse);
                // 2 is one speaker position covering both instances; 25 is the counted cable
                // amount.
                Assert.Equal(2m, process.Positions.Single(p => p.ArticleSummary == speakers).ChargedAmount);
                Assert.Equal(25m, process.Positions.Single(p => p.ArticleSummary == cables).ChargedAmount);
                // Exactly one undeleted process row must exist, since all counted articles lie in
                // one warehouse.
                Assert.Equal(1L, Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM processes WHERE Identifier = '{inventory.Hashcode}' AND Deleted = 0")));

                // The inventory holds its articles while it runs (ConvertProcessToDeliveryNoteHandler locks them).
                Assert.True(ArticleDeliveryInventoryController.ArticleIsInCurrentInventory(dc, new[] { speaker1 })[speaker1], Scalar($"SELECT CONCAT_WS('|', i.Date, i.EndDate, i.IsFinished, i.Deleted, ia.ArticleHashcode, NOW()) FROM inventoryarticles ia LEFT JOIN inventory i ON i.Hashcode=ia.InventoryHashcode WHERE ia.InventoryHashcode = '{inventory.Hashcode}' LIMIT 1")?.ToString() + "/" + speaker1.Hashcode + "/" + NewErrors());
                // The cables are counted at C-03 only, so only that slot is locked. (The helper is made without
                // its constructor, whose WPF brushes cannot be made here.)
                var cableRows = (ArticleDeliveryStatusHelper)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ArticleDeliveryStatusHelper));
                cableRows.Summary = cables;
                // One stock row per place, for C-03 and then C-04.
                cableRows.WarehouseStoragePlaceArticles = places.Select(p => new WarehouseStoragePlaceArticle { WarehouseStoragePlace = p }).ToList();
                ArticleDeliveryInventoryController.LockInventoryInstances(dc, new List<ArticleDeliveryStatusHelper> { cableRows });
                // C-03, where the cables are counted, becomes unselectable; C-04 stays selectable.
                Assert.Equal(new[] { false, true }, cableRows.WarehouseStoragePlaceArticles.Select(w => w.IsSelectable));

                // Finishing: InventoryHandler.Save with IsFinished.
                inventory.IsFinished = true;
                inventory.HasChanged = true;
                Assert.True(StoringProcessor.HandleStorable(inventory));
                InventoryController.UpdateInventoryProcesses(dc, inventory);
                InventoryController.DeleteInventoryProcesses(dc, inventory);

                // The deletion also completes in the background, so the test waits until no
                // undeleted process row is left.
                Eventually(() => Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM processes WHERE Identifier = '{inventory.Hashcode}' AND Deleted = 0")) == 0);
                Assert.False(ArticleDeliveryInventoryController.ArticleIsInCurrentInventory(dc, new[] { speaker1 })[speaker1]);
            }
            finally
            {
                dc.IxriNoSettings.InventoryArticleNotAvailable = notAvailable;
            }
            // This check runs after finally, so the setting has already been restored even when it
            // fails.
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        /// <summary>A customer, an article and a release group (14 rent-free days) for device movements.</summary>
        private (Customer, ArticleSummary, ReleaseGroup) DeviceStock()
        {
            // The customer is stored and the radios are managed as instances; the release group
            // gives 14 rent-free days and is added to DataCollection.ReleaseGroups, where the
            // device movements look it up.
            var customer = new Customer { Company = "Kunde " + _tag, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(customer));
            var radios = NewSummary("Funkgerät", ArticleManagementType.Instance);
            Assert.True(StoringProcessor.HandleStorable(radios));
            var group = new ReleaseGroup { Name = "Funk " + _tag, RentFreeDays = 14, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(group));
            _fixture.DataCollection.ReleaseGroups.Add(group);
            return (customer, radios, group);
        }

        /// <summary>
        /// DeviceMovementHandler.Save for placeholder devices (dummy serial), booked as plausible:
        /// article, group, amount (before the person, which reads it), person, date.
        /// </summary>
        private static DeviceMovement Placeholders(Customer customer, ArticleSummary summary, ReleaseGroup group, int amount, DateTime date, bool regulate = true, bool skipRegulation = false)
        {
            var movement = new DeviceMovement { IsLoaded = true };
            // No instance is passed, only the summary, because placeholder devices carry the DUMMY
            // serial instead of a real article.
            movement.SetArticle(null, summary);
            movement.ReleaseGroup = group;
            movement.Amount = amount;
            movement.Person = customer;
            movement.BookingDate = date;
            movement.IsPlausible = true;
            movement.IsDummySerial = true;
            movement.SerialNumber = DeviceMovement.DUMMY;
            // regulate decides whether the issue counts toward the regulated stock; skipRegulation
            // releases it as soon as it is booked.
            movement.RegulateDeviceStock = regulate;
            movement.SkipRegulation = skipRegulation;
            movement.BookingVariation = BookingVariation.Normal;
            return movement;
        }

        [Fact]
        public void PlaceholderDevicesIssuedToACustomerAreReleasedOldestFirstByReturnsWhereTheyRegulateTheStock()
        {
            var dc = _fixture.DataCollection;
            var (customer, radios, group) = DeviceStock();
            // This issue is kept in a variable so its ReleasedDate can be checked after booking.
            var skipped = Placeholders(customer, radios, group, 1, new DateTime(2024, 2, 29), skipRegulation: true);
            // Issues: 28 February with 1 unregulated, 29 February with 1 skipped, 1 March with 1,
            // and 2 March with 2, booked in that order.
            foreach (var issue in new[] { Placeholders(customer, radios, group, 1, new DateTime(2024, 2, 28, 9, 0, 0), regulate: false), skipped,
                Placeholders(customer, radios, group, 1, new DateTime(2024, 3, 1, 9, 0, 0)), Placeholders(customer, radios, group, 2, new DateTime(2024, 3, 2, 9, 0, 0)) })
            {
                DeviceMovementController.Book(dc, issue);
            }
            // Skipping the regulation releases the issue at once; an unregulated one never counts.
            Assert.Equal(new DateTime(2024, 2, 29), skipped.ReleasedDate);
            // 4 open pieces: 5 were issued, minus the skipped one already released on 29 February.
            Assert.Equal(4, DeviceMovementController.GroupByReleaseGroup(dc, customer.Hashcode).Single().Amount);

            // A return of 2 pieces on 10 March.
            DeviceMovementController.Book(dc, Placeholders(customer, radios, group, -2, new DateTime(2024, 3, 10, 15, 0, 0)));

            // Sorted by booking date; within one date, released issues come first because false
            // sorts before true.
            var issues = dc.GetDeviceMovementsForPerson(customer.Hashcode).Where(m => m.Amount > 0).OrderBy(m => m.BookingDate).ThenBy(m => m.ReleasedDate == null).ToList();
            // The two single issues split from one booking share their date; either may be the one released.
            Assert.Equal(new DateTime?[] { null, new DateTime(2024, 2, 29), new DateTime(2024, 3, 10), new DateTime(2024, 3, 10), null }, issues.Select(m => m.ReleasedDate));
            // 1 March plus 14 rent-free days counted from the booking day inclusive: 1 to 14
            // March, so RentFreeUntil is 14 March.
            Assert.Equal(new DateTime(2024, 3, 14), issues[2].RentFreeUntil);
            // 2 pieces stay open: the 28 February issue and one 2 March piece.
            Assert.Equal(2, DeviceMovementController.GroupByReleaseGroup(dc, customer.Hashcode).Single().Amount);
            // Only one entry is expected, dated 2 March, although the 28 February issue is also
            // still unreleased.
            var open = Assert.Single(DeviceMovementController.GroupByReleaseGroupAndDates(dc, customer.Hashcode, false, false));
            Assert.Equal(new DateTime(2024, 3, 2), open.BookingDate);
            // The table agrees with this: two issued rows of this customer have no ReleasedDate.
            Assert.Equal(2L, Convert.ToInt64(Scalar($"SELECT COUNT(*) FROM devicemovements WHERE PersonHashcode = '{customer.Hashcode}' AND Amount > 0 AND ReleasedDate IS NULL")));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public void RentOfADeviceReturnedBeforeTheDueDateIsChargedUpToItsReturn()
        {
            var dc = _fixture.DataCollection;
            var (customer, radios, group) = DeviceStock();
            // Each day after the rent-free period is charged at 2.5.
            group.PricePerDay = 2.5m;
            DeviceMovementController.Book(dc, Placeholders(customer, radios, group, 1, new DateTime(2024, 3, 1, 9, 0, 0)));
            // Returned on the 20th; the 14 rent-free days end on the 14th.
            DeviceMovementController.Book(dc, Placeholders(customer, radios, group, -1, new DateTime(2024, 3, 20, 15, 0, 0)));
            var issue = dc.GetDeviceMovementsForPerson(customer.Hashcode).Single(m => m.Amount > 0);
            // ReleasedDate takes the return's date without its time.
            Assert.Equal(new DateTime(2024, 3, 20), issue.ReleasedDate);

            // The rent due today (DeviceMovementController.HandleDueRentals, LongTermRentalsTask).
            issue.GetRentalPaymentInformation(out var amount, out var days, out var start, out var end, DateTime.Today);
            // Rent-free through 14 March, then charged from 15 to 20 March inclusive: 6 days times
            // 2.5 is 15.
            Assert.Equal((6, 15m), (days, amount));
            // The charge starts the day after the rent-free period and ends on the day of the
            // return.
            Assert.Equal((new DateTime(2024, 3, 15), new DateTime(2024, 3, 20)), (start, end));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        /// <summary>A number range (device check protocols, rental orders), set up as in the settings (GenericNumberAssignmentUserControl) where missing.</summary>
        private GenericNumber Numbers(GenericNumberTargetType targetType, string name, string pattern)
        {
            var dc = _fixture.DataCollection;
            // A range already assigned to the target type is returned unchanged, so the name and
            // pattern passed here apply only when none exists yet.
            var number = GenericNumberAssignment.GetGenericNumber(dc.GenericNumberAssignments, targetType);
            if (number == null)
            {
                number = new GenericNumber { Name = name, Pattern = pattern, IsLoaded = true };
                Assert.True(StoringProcessor.HandleStorable(number));
                var assignment = new GenericNumberAssignment { TargetType = targetType, GenericNumber = number, IsLoaded = true };
                // The assignment is stored and then added to the DataCollection's list, so the
                // next lookup for this target type finds it instead of making another one.
                assignment.HandleStorable();
                dc.GenericNumberAssignments.AddUnique(assignment);
            }
            return number;
        }

        [Fact]
        public void DeviceCheckProtocolClearsTheDueCheckOfItsDevices()
        {
            var dc = _fixture.DataCollection;
            var (_, places) = NewWarehouse("Prüfplatz");
            var template = new DeviceCheckTemplate { Name = "Sicherheitsprüfung " + _tag, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(template));
            var dimmers = NewSummary("Dimmer", ArticleManagementType.Instance);
            dimmers.ArticleType = ArticleType.Rental;
            dimmers.ArticleVariation = ArticleVariation.Regular;
            // The dimmers need the template's check every 30 days.
            dimmers.ArticleSummaryDeviceCheckTemplates = new List<ArticleSummaryDeviceCheckTemplate> { new ArticleSummaryDeviceCheckTemplate { IsLoaded = true, ArticleSummary = dimmers, DeviceCheckTemplate = template, IntervalDays = 30 } };
            var dimmer = NewInstance(dimmers, "DM-", places[0]);
            // The summary and its instance are stored together.
            Assert.True(StoringProcessor.HandleStorable(new List<IStorableBase> { dimmers, dimmer }));

            // DeviceCheckUserControl lists the devices due for a check: never checked, so due.
            var due = Assert.Single(DeviceCheckController.GetArticlesNeedToBeChecked(dc, new List<ArticleInstance> { dimmer }));
            Assert.Same(dimmer, due.ArticleInstance);

            // DeviceCheckProtocolHandler.Save(finish) for a new protocol: an article without readings is done.
            var protocol = new DeviceCheckProtocol { IsLoaded = true, DateTimeStart = DateTime.Now, DeviceCheckArticles = new List<DeviceCheckArticle> { due } };
            // Only articles not yet done and without readings are marked done and linked to the
            // protocol; the due dimmer has no readings, so it qualifies.
            foreach (var article in protocol.DeviceCheckArticles.Where(a => !a.IsDone && a.DeviceCheckTemplatePropertyValues.Count == 0))
            {
                article.DeviceCheckProtocol = protocol;
                article.IsDone = true;
            }
            protocol.IsSuccessful = true;
            protocol.IsDone = true;
            protocol.DateTimeEnd = DateTime.Now;
            // The identifier is reserved from the protocol range before the protocol is stored.
            protocol.Identifier = Numbers(GenericNumberTargetType.DeviceCheckProtocol, "Prüfprotokolle", "PP-$C$").ReserveNumber();
            dc.DeviceCheckProtocols.Add(protocol);
            // This HandleStorable call also receives the DataCollection and a synchronizing log
            // data access object built from it.
            Assert.True(StoringProcessor.HandleStorable(dc, new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(dc), protocol));

            Assert.StartsWith("PP-", protocol.Identifier);
            // The dimmer's protocol article row must be linked to this protocol and not be
            // deleted.
            Assert.Equal(protocol.Hashcode, Scalar($"SELECT DeviceCheckProtocolHashcode FROM devicecheckprotocolarticles WHERE ArticleHashcode = '{dimmer.Hashcode}' AND Deleted = 0"));
            // Once it is checked, the dimmer is no longer due within its 30-day interval.
            Assert.Empty(DeviceCheckController.GetArticlesNeedToBeChecked(dc, new List<ArticleInstance> { dimmer }));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public void RentalSupplyOfAnOrderProposalIsOrderedFromItsSupplier()
        {
            var dc = _fixture.DataCollection;
            // The signed-in user stays in place until the end of the method, where disposing
            // signedIn puts the previous one back.
            using var signedIn = DataWarehouseInvoices.SignIn(dc);
            // A warehouse without storage places is enough, since only its stock levels are used.
            var (warehouse, _) = NewWarehouse();
            var supplier = DataWarehouseInvoices.NewSupplier(dc);
            var tents = NewSummary("Zelt", ArticleManagementType.MassArticle);
            // The minimum is 2 and the maximum 6, and nothing is stored, so the proposal fills the
            // stock up to 6.
            tents.WarehouseArticles.Add(new WarehouseArticle { Warehouse = warehouse, Summary = tents, MinimumStockLevel = 2, MaximumStockLevel = 6 });
            // IsPurchase false makes this a rental supply from the supplier.
            tents.Supplies.Add(new Supply { Summary = tents, Supplier = supplier, IsPurchase = false });
            Assert.True(StoringProcessor.HandleStorable(tents));
            // The range for renting orders is set up before the order is made.
            Numbers(GenericNumberTargetType.RentingOrder, "Anmietungen", "AM-$C$");

            // OrderProposalsHandler.CreateOrder for the proposal of the article (its default client is the signed-in user's here).
            var proposals = ArticleController.GetOrderProposals(dc, new List<ArticleSummary> { tents });
            var supplies = ArticleController.SelectDefaultSupplies(dc, proposals.Select(p => p.Summary).ToList());
            ArticleController.SetChargedAmountForSupplies(supplies, proposals);
            // Only supplies with a selected quantity above zero are passed on, and exactly one
            // order must come out.
            var order = Assert.Single(ProcessController.CreateProcessesFromSupplies(dc, dc.CurrentClient, supplies.Where(s => s.SelectedQuantity > 0).ToList(), ProcessVariation.Order, new List<ArticleInstance>(), new List<WorkingDay>(), true, false, null, null, null, null, false, null, null, false, false, null));

            Assert.Equal(ProcessType.CharterProcess, order.ProcessType);
            // The order's person is matched to the supplier through its SourceHashcode.
            Assert.Equal(supplier.Hashcode, order.Person.SourceHashcode);
            // 6 is the maximum stock level, because the stock is empty.
            Assert.Equal(6m, Assert.Single(order.Positions).ChargedAmount);
        }

        [Fact]
        public void OrdersChangedFromAConfirmationAreEachNotifiedOnce()
        {
            var dc = _fixture.DataCollection;
            using var signedIn = DataWarehouseInvoices.SignIn(dc);
            // The reminder setting is switched on for this test and restored in finally.
            var setting = dc.SettingsReminderSettings.Single(s => s.SettingName == SettingsReminderSettingName.OrderChanged);
            var wasActive = setting.IsActive;
            setting.IsActive = true;
            try
            {
                var confirmation = DataWarehouseInvoices.NewSource(dc, ProcessType.SellingProcess, ProcessVariation.Confirmation, DataWarehouseInvoices.NewCustomer(dc), 14, false, 100m);
                // Two purchase processes from two different suppliers, with 40 and 60 net.
                var orders = new List<Process>
                {
                    DataWarehouseInvoices.NewSource(dc, ProcessType.PurchaseProcess, ProcessVariation.Undefined, DataWarehouseInvoices.NewSupplier(dc), 14, false, 40m),
                    DataWarehouseInvoices.NewSource(dc, ProcessType.PurchaseProcess, ProcessVariation.Undefined, DataWarehouseInvoices.NewSupplier(dc), 14, false, 60m),
                };

                // OrderPreviewHandler with order change on, for the two purchase processes it made.
                ProcessController.ManageInquiryChange(dc, confirmation, orders);

                // Every order must have exactly one reminder, not one for each change or none at
                // all.
                Assert.All(orders, o => Assert.Single(dc.Reminders, r => r.Process == o));
            }
            finally
            {
                setting.IsActive = wasActive;
            }
        }

        [Fact]
        public void OrderWorkingDaysOfPositionsAtOtherHoursOfOneDayAreMerged()
        {
            var dc = _fixture.DataCollection;
            // CreateProcessesFromSupplies: the order's working days are gathered from its positions.
            Position At(int fromHour, int toHour) => new Position { IsLoaded = true, PositionType = PositionType.SupplyArticle, WorkingDays = new List<WorkingDay> { new WorkingDay { Date = new DateTime(2030, 6, 1, fromHour, 0, 0), EndDate = new DateTime(2030, 6, 1, toHour, 0, 0) } } };
            // 10–18 and 8–12 on the same day must merge into a single working day.
            var day = Assert.Single(WorkingDay.GetWorkingDaysForProcessFromPositions(dc.Configuration, dc.Client, new[] { At(10, 18), At(8, 12) }));
            // The merged day runs from the earliest start, 8:00, to the latest end, 18:00.
            Assert.Equal((new DateTime(2030, 6, 1, 8, 0, 0), new DateTime(2030, 6, 1, 18, 0, 0)), (day.Date, day.EndDate));
        }

        [Fact]
        public void OrderWithNothingReceivedYetHasPositionsNotReceived()
        {
            var dc = _fixture.DataCollection;
            using var signedIn = DataWarehouseInvoices.SignIn(dc);
            // The range for purchase orders is set up before the inquiry is converted into an
            // order.
            Numbers(GenericNumberTargetType.PurchaseOrder, "Bestellungen", "BE-$C$");
            var inquiry = DataWarehouseInvoices.NewSource(dc, ProcessType.PurchaseProcess, ProcessVariation.Undefined, DataWarehouseInvoices.NewSupplier(dc), 14, false, 250m);
            var order = DataWarehouseInvoices.Convert(dc, inquiry, ProcessVariation.Order, DateTime.Today);

            // ProcessHandler's save: the order status is worked out before the order is stored.
            ProcessController.CalculateOrderStatus(dc, order);
            order.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(order));

            Assert.False(order.OrderCompletelyReceived);
            Assert.True(order.HasOrderedPositionsNotReceived);
            // The stored flag reads back as 1.
            Assert.Equal(1, Convert.ToInt32(Scalar($"SELECT HasOrderedPositionsNotReceived FROM processes WHERE Hashcode = '{order.Hashcode}'")));
        }

        [Fact]
        public void CountingMoreOfAMassArticleThanStoredAddsOnlyTheDifferenceAtItsPlace()
        {
            var dc = _fixture.DataCollection;
            var (_, places) = NewWarehouse("D-01");
            var cables = NewSummary("Kabel", ArticleManagementType.MassArticle);
            // Free stock and stock held for a process on the same place: 8 stored there.
            var free = new WarehouseStoragePlaceArticle { IsLoaded = true, ArticleSummary = cables, WarehouseStoragePlace = places[0], Amount = 5 };
            var held = new WarehouseStoragePlaceArticle { IsLoaded = true, ArticleSummary = cables, WarehouseStoragePlace = places[0], ProcessHashcode = Guid.NewGuid().ToString("N"), Amount = 3 };
            cables.WarehouseStoragePlaces.Add(free);
            cables.WarehouseStoragePlaces.Add(held);
            Assert.True(StoringProcessor.HandleStorable(cables));

            var inventory = new Inventory { Name = "Inventur " + _tag, Date = DateTime.Today, EndDate = DateTime.Today.AddDays(1), IsLoaded = true, InventoryArticles = new List<InventoryArticle>() };
            // 10 pieces were counted at D-01.
            var counted = new InventoryArticle { IsLoaded = true, Inventory = inventory, IsMassArticle = true, ArticleSummary = cables, WarehouseStoragePlaceHashcode = places[0].Hashcode, DetectedQuantity = 10 };
            inventory.InventoryArticles.Add(counted);
            Assert.True(StoringProcessor.HandleStorable(inventory));

            // InventoryOverviewHandler: the counted articles are transferred, then what the action collected is stored.
            var transfer = ControllerActionExecuter.Execute<IxriNo.DataWarehouse.Controller.Actions.TransferInventoryArticlesAction, InventoryArticle>(new List<InventoryArticle> { counted }, errorLevel: ErrorLevel.Warning);
            Assert.True(StoringProcessor.HandleStorable(transfer.StorablesToStore));

            // 10 counted minus 8 stored leaves a difference of 2, which goes to the free entry (5
            // becomes 7); the held 3 stay unchanged.
            Assert.Equal(new[] { 7m, 3m }, new[] { free.Amount, held.Amount });
            // 7 plus 3 gives 10 undeleted pieces in the table, matching the count.
            Assert.Equal(10m, Convert.ToDecimal(Scalar($"SELECT SUM(Amount) FROM warehousestorageplacearticles WHERE ArticleHashcode = '{cables.Hashcode}' AND WarehouseStoragePlaceHashcode = '{places[0].Hashcode}' AND Deleted = 0")));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }

        [Fact]
        public void EachReceiptOfAChartedRentalArticleAddsToItsConfirmedStock()
        {
            var dc = _fixture.DataCollection;
            var (_, places) = NewWarehouse("Rampe");
            var tents = NewSummary("Zelt", ArticleManagementType.MassArticle);
            tents.ArticleType = ArticleType.Rental;
            // The order is never stored; only its Hashcode is used to link the stock entry.
            var order = new Process { ProcessType = ProcessType.CharterProcess, ProcessVariation = ProcessVariation.Order, IsLoaded = true };
            // What ProcessController.UpdateBookedComingQuantityForArticles books for the ordered 6: a temporary, unconfirmed entry.
            var ordered = new WarehouseStoragePlaceArticle { IsLoaded = true, ArticleSummary = tents, WarehouseStoragePlace = places[0], Order = order, OrderHashcode = order.Hashcode, IsTemporary = true, IsConfirmed = false, Amount = 6 };
            tents.WarehouseStoragePlaces.Add(ordered);
            Assert.True(StoringProcessor.HandleStorable(tents));

            // ProcessSupplyArticleReceiptReturnHandler.HandleQuantityAssignment, for two receipts of 2 each on the same place.
            ArticleDeliveryController.ArticleAddQuantity(dc, tents, places[0], 2, null, null, order);
            ArticleDeliveryController.ArticleAddQuantity(dc, tents, places[0], 2, null, null, order);

            var confirmed = Assert.Single(tents.WarehouseStoragePlaces.Where(w => w.IsConfirmed));
            // The temporary entry falls from 6 to 2, and both receipts add to one confirmed entry,
            // which now holds 4.
            Assert.Equal(new[] { 2m, 4m }, new[] { ordered.Amount, confirmed.Amount });
            // 2 plus 4 makes 6: the receipts move quantity from the temporary entry to the
            // confirmed one without changing the total.
            Assert.Equal(6m, Convert.ToDecimal(Scalar($"SELECT SUM(Amount) FROM warehousestorageplacearticles WHERE ArticleHashcode = '{tents.Hashcode}' AND Deleted = 0")));
            Assert.True(NewErrors() == string.Empty, NewErrors());
        }
    }
}
