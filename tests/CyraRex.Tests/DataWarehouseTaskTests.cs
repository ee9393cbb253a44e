/*
 * Configures each scheduled task from stored parameters, runs it directly and checks its effects
 * on the data collection, the database, files, the captured SMTP mail or a local POP3 listener.
 * Configured stores a task through DataWarehouseSchedulerTests.CreateTask, loads a fresh object by
 * hashcode and prepares it, so the task is set up only from what was stored. Helpers store staff
 * users, customers, number ranges and reminder settings and add them to the data collection's
 * lists. Unique suffixes keep records from different tests apart in the shared database.
 */
using System;
using System.IO;
using System.Linq;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Controller.STM.Scheduler;
using IxriNo.DataWarehouse.Controller.STM.Tasks;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using OfficeOpenXml;
using Parameter = IxriNo.DataWarehouse.Models.STM.Parameter;
using Xunit;

namespace CyraRex.Tests
{
    /// <summary>Scheduled tasks, each configured and stored as the scheduled task dialog does, then run.</summary>
    [Collection(DataWarehouseCollection.Name)]
    public class DataWarehouseTaskTests : IDisposable
    {
        private readonly DataWarehouseFixture _fixture;
        private readonly StmLogin _login;

        public DataWarehouseTaskTests(DataWarehouseFixture fixture)
        {
            _fixture = fixture;
            // A new login per test, disposed after it through Dispose.
            _login = new StmLogin(fixture);
        }

        public void Dispose() => _login.Dispose();

        /// <summary>
        /// Appends eight hex characters of a new GUID.
        /// </summary>
        private static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>The task of a stored scheduled task, set up from its stored parameters as STMController.RunTask does.</summary>
        private static T Configured<T>(params (string Name, string Value)[] parameters) where T : ITask
        {
            // Daily at the end of the day: due later today.
            var created = DataWarehouseSchedulerTests.CreateTask(typeof(T).Name, typeof(T), typeof(WeeklyScheduler), parameters, new[] { ("Weekdays", "0,1,2,3,4,5,6"), ("IntervalShift", "1"), ("TimeSpan", "23:59:59") }, enabled: false);
            // A new object that carries only the hashcode, so Load fills everything else from the
            // database.
            var stored = new ScheduledTask { Hashcode = created.Hashcode };
            stored.Load();
            stored.PrepareForExecution();
            // The cast throws if the stored task is not of type T.
            return (T)stored.Task;
        }

        private PersonUser StaffMember()
        {
            // Username and address use separate Unique calls, so they differ in their suffix.
            var user = new PersonUser { Username = Unique("staff"), Firstname = "Sven", Lastname = "Staff", Email = Unique("staff") + "@cyrarex.test", IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(user));
            _fixture.DataCollection.PersonUser.Add(user);
            return user;
        }

        private Customer StoredCustomer(string company)
        {
            // The street, zip code, city and account number are the values the address book export
            // test checks.
            var customer = new Customer { Company = company, Lastname = "Kunde", PersonVariation = PersonVariation.Company, CustomerNumber = Unique("K"), Street = "Hauptstraße 1", Zipcode = "8010", City = "Graz", AccountNumber = "200100", IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(customer));
            _fixture.DataCollection.AddPersonToCollection(customer);
            return customer;
        }

        /// <summary>A customer number range as the number range settings set one up (if none is there yet).</summary>
        private void CustomerNumberRange() => NumberRange(GenericNumberTargetType.CustomerNumber, "K-$C$");

        private void NumberRange(GenericNumberTargetType target, string pattern)
        {
            // Returns early when a range for the target exists, so the pattern given applies only
            // when none is set up.
            if (GenericNumberAssignment.GetGenericNumber(_fixture.DataCollection.GenericNumberAssignments, target) != null)
            {
                return;
            }
            // The range's counter starts at 1000.
            var range = new GenericNumber { Name = target.ToString(), Pattern = pattern, DbCounter = 1000, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(range));
            var assignment = new GenericNumberAssignment { GenericNumber = range, TargetType = target, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(assignment));
            _fixture.DataCollection.GenericNumberAssignments.Add(assignment);
        }

        /// <summary>The settings dialog's reminder section: switched on for the given user.</summary>
        private void ReminderSettingFor(SettingsReminderSettingName name, PersonUser user)
        {
            // Single fails unless exactly one setting has this name.
            var setting = _fixture.DataCollection.SettingsReminderSettings.Single(s => s.SettingName == name);
            setting.IsActive = true;
            setting.DueIn = 0;
            // Leaves the given user as the only recipient.
            setting.PersonUserHashcodes.Clear();
            setting.PersonUserHashcodes.Add(user.Hashcode);
            // Marked as changed before it is stored.
            setting.HasChanged = true;
            Assert.True(StoringProcessor.HandleStorable(setting));
        }

        [Fact]
        public void ReminderMailsGoToEachStaffMemberOnceAndAgainOnlyWhenTheReminderIsDue()
        {
            var staff = StaffMember();
            // Stores an open reminder for the staff member on the given date and adds it to the
            // reminder list.
            Reminder Open(DateTime date)
            {
                var reminder = new Reminder { Subject = Unique("Rückruf "), Date = date, ReminderStatus = ReminderStatus.Open, ReminderType = ReminderType.Reminder, IsLoaded = true };
                reminder.ForPersonUsers.Add(staff);
                Assert.True(StoringProcessor.HandleStorable(reminder));
                _fixture.DataCollection.Reminders.Add(reminder);
                return reminder;
            }
            var due = Open(DateTime.Now.AddHours(-1));
            // One reminder is due an hour ago and one in three days.
            var later = Open(DateTime.Now.AddDays(3));
            var task = Configured<ReminderMailNotification>(("SendEmailsMultipleTimes", "False"));

            task.Run();
            var mail = StmLogin.Smtp.WaitFor(staff.Email);
            Assert.Equal("scheduler@cyrarex.test", mail.From.Mailboxes.Single().Address);
            // Both reminders get the creation mail flag, but only the due one gets the reminder
            // mail flag.
            Assert.True(FlagsController.IsFlagged(due, FlagType.ReminderCreationEmailSent));
            Assert.True(FlagsController.IsFlagged(due, FlagType.ReminderEmailSent));
            Assert.True(FlagsController.IsFlagged(later, FlagType.ReminderCreationEmailSent));
            Assert.False(FlagsController.IsFlagged(later, FlagType.ReminderEmailSent));

            // Both have had their mail; the later one is mailed again on its day only.
            task.Run();
            // After two runs there is still a single mail to the staff member, so the second run
            // sent nothing.
            Assert.Single(StmLogin.Smtp.To(staff.Email));
        }

        [Fact]
        public void LeadMailsBecomeCustomersTheMailboxIsEmptiedAndASummaryIsSent()
        {
            // A local POP3 mailbox with this user and password, disposed when the test ends.
            using var pop3 = new Pop3Listener("leads", "lead-secret");
            var company = Unique("Zeltbau ");
            // Only this message starts with the lead marker and carries the company, city and zip
            // code lines; the newsletter does not.
            var lead = new MimeMessage { Subject = "Neue Anfrage", Body = new TextPart("plain") { Text = $"AUTOMATIC_GENERATED_LEAD\r\nCompany: {company}\r\nCity: Linz\r\nZipcode: 4020\r\n" } };
            lead.From.Add(new MailboxAddress("Web", "web@cyrarex.test"));
            pop3.Deliver(lead);
            var other = new MimeMessage { Subject = "Newsletter", Body = new TextPart("plain") { Text = "Kein Lead" } };
            other.From.Add(new MailboxAddress("News", "news@example.test"));
            pop3.Deliver(other);
            // Gives the imported customer a number from a range.
            CustomerNumberRange();
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Unique("leads"))).FullName;
            var sales = Unique("sales") + "@cyrarex.test";
            var boss = Unique("boss") + "@cyrarex.test";
            try
            {
                // MailTo holds two addresses separated by ';'.
                var task = Configured<EmailCustomerImportTask>(("FilePath", folder), ("MailTo", sales + ";" + boss), ("Host", pop3.Host), ("Port", pop3.Port.ToString()),
                    ("UseSsl", "False"), ("User", pop3.User), ("Password", pop3.Password));
                task.Run();

                // Both mails, lead or not, are saved as .eml files in the Mails subfolder.
                Assert.Equal(2, Directory.GetFiles(Path.Combine(folder, "Mails"), "*.eml").Length);
            }
            finally
            {
                // The folder is deleted even when the run or the assertion fails.
                Directory.Delete(folder, true);
            }
            // Single fails unless exactly one customer with the unique company name was imported.
            var customer = _fixture.DataCollection.PersonCustomer.Single(c => c.Company == company);
            Assert.Equal("Linz", customer.City);
            Assert.StartsWith("K-", customer.CustomerNumber);
            Assert.Equal(company, _fixture.Scalar($"SELECT Company FROM person WHERE Hashcode = '{customer.Hashcode}'"));
            // The mailbox holds no messages after the run.
            Assert.Equal(0, pop3.Count);
            var summary = StmLogin.Smtp.WaitFor(sales);
            Assert.Equal(sales, summary.To.Mailboxes.Single().Address);
            // The same captured message is found for the second address, so one summary reaches
            // both.
            Assert.Same(summary, StmLogin.Smtp.WaitFor(boss));
        }

        [Fact]
        public void AddressBookExportWritesEachCustomerInTheFixedLayoutCutToItsColumnWidths()
        {
            // The name is 43 characters plus an 8-character suffix, 51 in all, longer than the 40
            // the export keeps.
            var company = Unique("Festzelt- und Bühnenverleih Oberösterreich ");
            var customer = StoredCustomer(company);
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Unique("export"))).FullName;
            try
            {
                // Registered only where the settings switch the data warehouse export on, so set up here as RunTask would.
                var task = new DataWarehouseAddressbookExportTask();
                // Parameters are set on the task object directly, without a stored task.
                ScheduledTask.SetParameters(task, new[] { ("ExportPath", folder), ("CsvDelimiter", ";"), ("FirstLineIsHeader", "True"), ("ExportAsExcel", "False") }
                    .Select(p => new Parameter("") { Name = p.Item1, Value = p.Item2 }).ToList());
                task.Run();

                // Single fails unless the run wrote exactly one file into the folder.
                var lines = File.ReadAllLines(Directory.GetFiles(folder).Single());
                Assert.Equal("CustomerCode;CodeType;Name;Address;Zip;City;SP;CustClass;Vat;Seller;LegalStatus;PayInstr;PayTerm;IvoiceCode", lines[0]);
                // Finds the customer's line by its leading number and splits it into the 14 header
                // columns.
                var row = lines.Single(l => l.StartsWith(customer.CustomerNumber + ";")).Split(';');
                Assert.Equal(company.Substring(0, 40), row[2]);
                Assert.Equal("C", row[1]);
                // row[3..7] takes indices 3 to 6: address, zip code, city and SP.
                Assert.Equal(new[] { "Hauptstraße 1", "8010", "Graz", "SP0" }, row[3..7]);
                // Seller is column 9 and IvoiceCode column 13, which holds the customer's account
                // number.
                Assert.Equal(("SE1", "200100"), (row[9], row[13]));

                // As an Excel workbook: the same layout, cut the same way.
                task.ExportAsExcel = true;
                // The folder now holds the text file and the workbook, hence the "*.xlsx" filter
                // below.
                task.Run();
                using var package = new ExcelPackage(new FileInfo(Directory.GetFiles(folder, "*.xlsx").Single()));
                var sheet = package.Workbook.Worksheets.First();
                // Searches rows 2 to the last used row, past the header, for the customer number
                // in column 1, and reads the name from column 3.
                Assert.Equal(company.Substring(0, 40), sheet.Cells[Enumerable.Range(2, sheet.Dimension.End.Row - 1).Single(r => sheet.Cells[r, 1].Text == customer.CustomerNumber), 3].Text);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ArchiveProposalNotifiesTheChosenStaffAboutCustomersInactiveForTheGivenDays()
        {
            var staff = StaffMember();
            // Only this staff member receives archive proposals.
            ReminderSettingFor(SettingsReminderSettingName.PersonArchiveProposal, staff);
            var dormant = StoredCustomer(Unique("Ruhend "));
            // Backdated two years, beyond the 365 inactive days given below; the other customer is
            // created now.
            dormant.Created = DateTime.Now.AddYears(-2);
            var recent = StoredCustomer(Unique("Neu "));

            Configured<PersonArchiveProposalTask>(("DaysInactive", "365")).Run();
            _fixture.DataCollection.WaitForQueue();

            // Single fails unless exactly one reminder refers to the dormant customer.
            var proposal = _fixture.DataCollection.Reminders.Single(r => r.Person == dormant);
            Assert.Equal(ReminderType.Notification, proposal.ReminderType);
            Assert.Same(staff, proposal.ForPersonUsers.Single());
            Assert.DoesNotContain(_fixture.DataCollection.Reminders, r => r.Person == recent);
            // The proposal is stored in the database exactly once.
            Assert.Equal(1L, Convert.ToInt64(_fixture.Scalar($"SELECT COUNT(*) FROM reminders WHERE Hashcode = '{proposal.Hashcode}'")));
        }

        [Fact]
        public void OfferFollowUpMailListsTheOffersDueForEachAssignmentsStaff()
        {
            var team = new Assignment { Name = Unique("Vertrieb "), IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(team));
            _fixture.DataCollection.Assignments.Add(team);
            var seller = StaffMember();
            // Puts the seller into the new team, whose offers the task mails about.
            seller.AssignedAssignment = team;
            Process Offer(DateTime followUp)
            {
                var offer = new Process { ProcessType = ProcessType.RentalProcess, ProcessVariation = ProcessVariation.Offer, Identifier = Unique("AN-"), EventName = "Sommerfest", Date = DateTime.Today, OfferReminderDate = followUp, Assignment = team, Person = new ProcessPersonCopy { Company = "Gast GmbH" }, IsLoaded = true };
                Assert.True(StoringProcessor.HandleStorable(offer));
                _fixture.DataCollection.Processes.Add(offer);
                return offer;
            }
            Offer(DateTime.Now.AddDays(-1));
            // The first follow-up date is past and the second lies five days ahead, so only one
            // offer is due.
            Offer(DateTime.Now.AddDays(5));

            Configured<OfferReminderTask>().Run();

            // One mail with one line per offer due (the line's text is the OfferReminderTaskMailBody translation).
            var mail = StmLogin.Smtp.WaitFor(seller.Email);
            var body = _fixture.Configuration.TranslationCollection.GetTranslation("OfferReminderTaskMailBody");
            // Exactly one line of the mail starts with the translated body, one for the single due
            // offer.
            Assert.Single(mail.TextBody.Split('\n'), line => line.StartsWith(body));
            // The seller gets a single mail for the whole team.
            Assert.Single(StmLogin.Smtp.To(seller.Email));
        }

        [Fact]
        public void CycleRepeatsEachOfItsProcessesAsANewOpenProcessDatedToday()
        {
            // A rental confirmation range, so the repeated process gets an "AB-" identifier.
            NumberRange(GenericNumberTargetType.RentalConfirmation, "AB-$C$");
            var cycle = new CycleProcess { Name = Unique("Monatlich "), CycleProcessType = CycleProcessType.CycleProcess, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(cycle));
            _fixture.DataCollection.CycleProcesses.Add(cycle);
            var customer = StoredCustomer(Unique("Stammkunde "));
            // The template is a delivered confirmation from a month ago, linked to the cycle and
            // the customer.
            var template = new Process { ProcessType = ProcessType.RentalProcess, ProcessVariation = ProcessVariation.Confirmation, Identifier = Unique("AB-"), EventName = "Wochenmarkt", Date = DateTime.Today.AddMonths(-1), CycleProcess = cycle, ProcessStatus = ProcessStatus.Delivered,
                Person = new ProcessPersonCopy { SourceHashcode = customer.Hashcode, Company = customer.Company }, IsLoaded = true };
            Assert.True(StoringProcessor.HandleStorable(template));
            _fixture.DataCollection.Processes.Add(template);

            // Runs the cycle with delivery set three days after the run.
            Configured<CycleProcessTask>(("CycleProcessHashcode", cycle.Hashcode), ("DeliveryDateAddDays", "3")).Run();

            // Single fails unless the run added exactly one other process for this customer.
            var repeated = _fixture.DataCollection.Processes.Single(p => p != template && p.Person?.SourceHashcode == customer.Hashcode);
            Assert.StartsWith("AB-", repeated.Identifier);
            Assert.Equal(DateTime.Today, repeated.Date);
            Assert.Equal(DateTime.Today.AddDays(3), repeated.DeliveryDate);
            Assert.Equal(ProcessStatus.Open, repeated.ProcessStatus);
            Assert.EndsWith(" Wochenmarkt", repeated.EventName);
            // The new identifier is also in the database.
            Assert.Equal(repeated.Identifier, _fixture.Scalar($"SELECT Identifier FROM processes WHERE Hashcode = '{repeated.Hashcode}'"));
        }
    }
}
