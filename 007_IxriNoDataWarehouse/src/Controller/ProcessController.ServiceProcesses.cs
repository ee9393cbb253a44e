/*
 * Gathers the temporary articles of a process, looks up which processes reference given temporary
 * articles through a stored procedure, removes a process's temporary mass storage entries, and
 * checks whether a process has confirmed temporary articles. It also builds history entries and
 * turns crew and transport positions into one table row per assigned resource or unfilled slot,
 * with the span of its working days. CopyProcessData gives a cloned process fresh copies of the
 * main process's user and warehouse links. CreateServiceProcessForArticle calls
 * CreateServiceProcess, then CreateServicePositionForArticle, which calls
 * CreateServicePositionArticle. Most changed or new objects are handed to
 * StoringProcessor.HandleStorable, and CopyProcessData also adds its new links to
 * DataCollection.CurrentInstance.
 */
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using RenreTra.LocalData;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {
        /// <summary>
        /// Collects temporary instances for every position from two sources: instances in the data
        /// collection that the position's PositionArticles point to, and the position's own
        /// TemporaryArticles list. Nothing is deduplicated, so an instance found in both sources
        /// appears twice in the result.
        /// </summary>
        private static List<ArticleInstance> GetTemporaryArticlesOfProcess(DataCollection dataCollection, Process target)
        {
            var temporaryArticles = new List<ArticleInstance>();

            foreach (var pos in target.Positions)
            {
                // Contains uses default equality on the article references, and the inner Select
                // is re-enumerated for each candidate instance, so cost grows with instances times
                // position articles.
                var positionArticles = dataCollection.ArticleInstances
                                                    .Where(a => pos.Articles.Select(pa => pa.Article).Contains(a))
                                                    .ToList()
                                                    .Where(a => a.IsTemporary)
                                                    .ToList();
                temporaryArticles.AddRange(positionArticles);

                // The IsTemporary filter applies here too, so non-temporary entries in
                // TemporaryArticles are ignored.
                temporaryArticles.AddRange(pos.TemporaryArticles.Where(a => a.IsTemporary));
            }

            return temporaryArticles;
        }

        /// <summary>
        /// Returns the hashcodes of the processes the stored procedure reports for the given
        /// article hashcodes, read from the "hashcode" column of each result row.
        /// </summary>
        private static List<string> GetProcessesForTempArticles(DataCollection dataCollection, List<string> articleHashcodes)
        {
            // One named parameter per hashcode: three hashcodes give "@hashcode0, @hashcode1,
            // @hashcode2", which replaces the "@hashcodes" placeholder so every value is passed as
            // a parameter rather than pasted into the text. An empty input replaces the
            // placeholder with an empty string.
            var parameterNames = articleHashcodes
                                    .Select((aHash, index) => $"@hashcode{index}")
                                    .ToList();
            var articleHashcodesString = string.Join(", ", parameterNames);

            List<string> processHashs = new List<string>();
            // The callback fills processHashs; the list returned below holds whatever rows the
            // callback has added by then.
            dataCollection.Client.QueueDbStoredProcCommand("FIND_PROCESSES_FOR_TEMP_ARTICLE", (command) =>
            {
                command.CommandText = command.CommandText.Replace("@hashcodes", articleHashcodesString);
                // Parameter names and values share the same index, so parameterNames[i] always
                // carries articleHashcodes[i].
                for (int i = 0; i < articleHashcodes.Count; i++)
                {
                    var parameter = command.CreateParameter();
                    parameter.ParameterName = parameterNames[i];
                    parameter.Value = articleHashcodes[i];
                    command.Parameters.Add(parameter);
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        processHashs.Add(ReaderConversion.ToString(reader, "hashcode"));
                    }
                }
            });
            return processHashs;
        }

		/// <summary>
		/// Deletes all temporary MassArticles for given process.
		/// there's no way to perfectly link a temporary mass article to position, because masters are stored in PositionArticles as well
		/// therefore, an article will have to be deleted from object context by search of linked process because primary key ArticleSummaryMassLocationXWarehouseStoragePlace doesn't feature columns for PositionHashcode
		/// </summary>
		/// <param name="target">Target process wherin articles are to be deleted</param>
		private static void DeleteTemporaryMassArticleForProcess(Process target)
        {
            // Only positions with an ArticleSummary are touched. Storage place entries are matched
            // by OrderHashcode against the process hashcode, because the entries carry no position
            // hashcode.
            foreach (Position position in target.Positions)
            {
                ArticleSummary articleSummary = position.ArticleSummary;
                if (articleSummary != null)
                {
                    // ToList takes a snapshot first, so removing entries from
                    // WarehouseStoragePlaces inside the loop does not change the sequence being
                    // enumerated.
                    var toDelete = articleSummary.WarehouseStoragePlaces
                                                           .ToList()
                                                           .Where(w => w.OrderHashcode == target.Hashcode).ToList();
                    foreach (var massLocationXWarehouseItem in toDelete)
                    {
                        if (massLocationXWarehouseItem != null)
                        {
                            // The entry is flagged deleted before it is detached, so the flag is
                            // set on the object that leaves the summary's collection.
                            massLocationXWarehouseItem.IsDeleted = true;
                            articleSummary.WarehouseStoragePlaces.Remove(massLocationXWarehouseItem);
                        }
                    }
					// Runs for every position with a summary, even when no entry matched the
					// process.
					StoringProcessor.HandleStorable(articleSummary);
                }
			}
        }

        /// <summary>
        /// Marks if temporary Articles exist for Order
        /// </summary>
        /// <param name="dataCollection">Data Context</param>
        /// <param name="proces">Order</param>
        /// <returns>True if exists, false if not</returns>
        public static bool TemporaryArticlesExistForOrder(DataCollection dataCollection, Process proces)
        {
            // Only instances that are both temporary and confirmed count, and positions whose
            // article reference is null are skipped. The dataCollection argument plays no part in
            // the result.
            List<ArticleInstance> ret = new List<ArticleInstance>();
            foreach (var pos in proces.Positions)
            {
                ret.AddRange(pos.Articles
                                     .Select(pa => pa.Article)
                                     .Where(a => a != null)
                                     .ToList()
                                     .Where(a => a.IsTemporary && a.IsConfirmed).ToList());
            }
            return ret.Count > 0;
        }

        /// <summary>
        /// Creates a new History Item for the given Process
        /// </summary>
        /// <param name="dataCollection">Data Context</param>
        /// <param name="process">Process for History</param>
        /// <param name="action">History Action</param>
        /// <returns>New Instance of Process History</returns>
        public static History CreateHistoryForProcess(DataCollection dataCollection, Process process, HistoryAction action)
        {
            // The history takes the collection's configuration, client and EnableHistory setting,
            // and is stamped with local time.
            History history = new History(dataCollection.Configuration, dataCollection.Client, dataCollection.IxriNoSettings.EnableHistory)
            {
                DateTime = DateTime.Now,
                Action = action,
            };
            // The source is the process's customer. SourceHashcode is the hashcode of the person
            // the process person was copied from (set in CreateServiceProcess), and the name reads
            // like "PersonType: Firstname Lastname (Company)".
            history.Source.Hashcode = process.Person.SourceHashcode;
            history.Source.Type = HistoryParticipatorType.Customer;
            history.Source.Name = $"{process.Person.PersonType.DisplayName}: {process.Person.Firstname} {process.Person.Lastname} ({process.Person.Company})";

            // The target is the process itself, and its participator type comes from the process
            // and the configuration.
            history.Target.Hashcode = process.Hashcode;
            history.Target.Type = process.GetHistoryParticipatorType(dataCollection.Configuration);
            history.Target.Name = $"{process.ProcessType.DisplayName}: {process.ProcessVariation.DisplayName} ({process.Identifier})";

            history.PersonUser = dataCollection.CurrentUser;

            return history;
        }

        /// <summary>
        /// Turns crew positions into table rows. Each assigned crew article gives one entry per
        /// working day of its position, and each slot still unfilled (charged amount minus assigned
        /// articles) gives placeholder entries. Entries are then grouped by GroupOverride, and each
        /// group becomes one row with its distinct working days.
        /// </summary>
        public static List<TableEntry> GetPhysicalCrewsForProcess(IEnumerable<Position> positions)
        {
            List<WorkingEntry> allWorkingEntries = new List<WorkingEntry>();

            foreach (var position in positions)
            {
                if (position.ArticleSummary != null)
                {
                    if (position.ArticleSummary.ArticleType == ArticleType.Crew)
                    {
                        // The charged amount is truncated: 3.7 charged with 2 articles gives 1
                        // placeholder slot, and a zero or negative result gives none.
                        // Articles.Count includes position articles whose Article is null.
                        var missingArticles = (int)position.ChargedAmount - position.Articles.Count;

                        foreach (var positionArticle in position.Articles.Where(pa => pa.Article != null))
                        {
                            // The position's summary is checked through the ArticleType enum
                            // value, while each instance's own summary type is checked by its
                            // Value "CREW". Summary?. lets instances without a summary pass
                            // through without being counted.
                            if (positionArticle.Article.Summary?.ArticleType != null && positionArticle.Article.Summary.ArticleType.Value == "CREW")
                            {
                                foreach (var workingDay in position.WorkingDays)
                                {
                                    WorkingEntry workingEntry = new WorkingEntry();
                                    workingEntry.Article = positionArticle.Article;
                                    workingEntry.WorkingDay = workingDay;
                                    workingEntry.Person = workingEntry.Article.Person;
                                    // The person's hashcode is the group key, so the same person
                                    // on several positions ends up in one row. Without a person,
                                    // the position article hashcode keeps that article separate.
                                    workingEntry.GroupOverride = workingEntry.Article.Person != null ? workingEntry.Article.Person.Hashcode : positionArticle.Hashcode;

                                    // Skips an entry when one with the same person and date
                                    // already exists. With no person, null equals null, so a
                                    // second person-less crew instance on the same date from any
                                    // position is dropped.
                                    if (!allWorkingEntries.Any(e => e.Person == workingEntry.Article.Person && e.WorkingDay.Date == workingEntry.WorkingDay.Date))
                                    {
                                        allWorkingEntries.Add(workingEntry);
                                    }
                                }
                            }
                        }

                        // Placeholder slots are keyed by position hashcode plus index, for example
                        // hashcode "ABC" gives groups "ABC0" and "ABC1". They carry the summary
                        // but no article or person.
                        for (int i = 0; i < missingArticles; i++)
                        {
                            foreach (var workingDay in position.WorkingDays)
                            {
                                WorkingEntry workingEntry = new WorkingEntry();
                                workingEntry.ArticleSummary = position.ArticleSummary;
                                workingEntry.WorkingDay = workingDay;
                                workingEntry.GroupOverride = position.Hashcode + i.ToString();
                                allWorkingEntries.Add(workingEntry);
                            }
                        }
                    }
                }
            }

            // Every group produces exactly one TableEntry, in the order its key first appeared.
            var grOfWorkingEntries = allWorkingEntries.GroupBy(entry => entry.GroupOverride);
            var result = new List<TableEntry>();

            foreach (var grOfWorkingEntry in grOfWorkingEntries)
            {
                // Distinct relies on WorkingDay equality, so duplicate days from several positions
                // collapse before the span string is built.
                List<WorkingDay> workingDays = grOfWorkingEntry.ToList()
                                                                .Select(workingEntry => workingEntry.WorkingDay)
                                                                .Distinct()
                                                                .ToList();

                TableEntry tableEntry = new TableEntry();

                // The row's identity comes from the group's first entry, and entries in a group
                // share their key, so they normally share the person too.
                var crew = grOfWorkingEntry.First().Person;
                var articleInstance = grOfWorkingEntry.First().Article;

                if (crew != null)
                {
                    // The person is cast to Crew, so the person of a crew article is expected to
                    // be a Crew instance.
                    tableEntry.Crew = (Crew)crew;
                    tableEntry.Name = crew.Name;
                    tableEntry.Number = crew.CustomerNumber;
                }
                else if (articleInstance != null)
                {
                    tableEntry.Name = articleInstance.Summary.Name;
                }

                tableEntry.WorkingDays = WorkingDay.GetWorkingDaysTimeSpanString(workingDays, false);
                result.Add(tableEntry);
            }

            return result;
        }

        /// <summary>
        /// Mirrors GetPhysicalCrewsForProcess for transport positions, keyed on the article's
        /// Transport instead of its Person. Here the instance's Summary is read without a null
        /// check, and placeholder entries carry no ArticleSummary.
        /// </summary>
        public static List<TableEntry> GetPhysicalTransportsForProcess(IEnumerable<Position> positions)
        {
            List<WorkingEntry> allWorkingEntries = new List<WorkingEntry>();

            foreach (var position in positions)
            {
                if (position.ArticleSummary != null)
                {
                    if (position.ArticleSummary.ArticleType == ArticleType.Transport)
                    {
                        // Same truncated slot count as for crews: charged amount as int minus
                        // assigned position articles.
                        var missingArticles = (int)position.ChargedAmount - position.Articles.Count;

                        foreach (var positionArticle in position.Articles.Where(pa => pa.Article != null))
                        {
                            if (positionArticle.Article.Summary.ArticleType != null && positionArticle.Article.Summary.ArticleType.Value == "TRANSPORT")
                            {
                                foreach (var workingDay in position.WorkingDays)
                                {
                                    WorkingEntry workingEntry = new WorkingEntry();
                                    workingEntry.Article = positionArticle.Article;
                                    workingEntry.WorkingDay = workingDay;
                                    workingEntry.Transport = workingEntry.Article.Transport;
                                    workingEntry.GroupOverride = workingEntry.Article.Transport != null ? workingEntry.Article.Transport.Hashcode : positionArticle.Hashcode;

                                    // Dedupes by transport and date. As with crews, transport-less
                                    // instances on the same date match each other through null
                                    // equality.
                                    if (!allWorkingEntries.Any(e => e.Transport == workingEntry.Article.Transport && e.WorkingDay.Date == workingEntry.WorkingDay.Date))
                                    {
                                        allWorkingEntries.Add(workingEntry);
                                    }
                                }
                            }
                        }

                        for (int i = 0; i < missingArticles; i++)
                        {
                            foreach (var workingDay in position.WorkingDays)
                            {
                                WorkingEntry workingEntry = new WorkingEntry();
                                workingEntry.WorkingDay = workingDay;
                                workingEntry.GroupOverride = position.Hashcode + i.ToString();
                                allWorkingEntries.Add(workingEntry);
                            }
                        }
                    }
                }
            }

            var grOfWorkingEntries = allWorkingEntries.GroupBy(entry => entry.GroupOverride);
            var result = new List<TableEntry>();

            foreach (var grOfWorkingEntry in grOfWorkingEntries)
            {
                List<WorkingDay> workingDays = grOfWorkingEntry.ToList()
                                                                .Select(workingEntry => workingEntry.WorkingDay)
                                                                .Distinct()
                                                                .ToList();

                TableEntry tableEntry = new TableEntry();

                // The row number comes from the transport's LicenceNumber instead of a customer
                // number.
                var crew = grOfWorkingEntry.First()?.Transport;
                var articleInstance = grOfWorkingEntry.First()?.Article;

                if (crew != null)
                {
                    tableEntry.Transport = crew;
                    tableEntry.Name = crew.Name;
                    tableEntry.Number = crew.LicenceNumber;
                }
                else if (articleInstance != null)
                {
                    tableEntry.Name = articleInstance.Summary.Name;
                }

                tableEntry.WorkingDays = WorkingDay.GetWorkingDaysTimeSpanString(workingDays, false);
                result.Add(tableEntry);
            }
            return result;
        }

        /// <summary>
        /// Gives the cloned process new ProcessUser, ProcessWarehouse and
        /// ProcessSupplierTargetWarehouse objects that copy the main process's values but point at
        /// the cloned hashcode. Each new object is handed to HandleStorable and added to
        /// DataCollection.CurrentInstance, not to the dataCollection argument. A list on the clone
        /// is replaced only when the main process has entries for it, otherwise the clone keeps its
        /// current list.
        /// </summary>
        public static void CopyProcessData(DataCollection dataCollection, Process mainProcess, Process clonedProcess)
        {
            if (mainProcess.ProcessUser.Count > 0)
            {
                List<ProcessUser> processUsers = new List<ProcessUser>();
                for (int i = 0; i < mainProcess.ProcessUser.Count; i++)
                {
                    // New link objects start as loaded, not stored and unchanged, the same flags
                    // CreateServicePositionForArticle gives a new position.
                    ProcessUser pc = new ProcessUser();
                    pc.User = mainProcess.ProcessUser[i]?.User;
                    pc.ProcessHashcode = clonedProcess.Hashcode;
                    pc.AdditionalUserGroup = mainProcess.ProcessUser[i].AdditionalUserGroup;
                    pc.IsLoaded = true;
                    pc.IsStored = false;
                    pc.HasChanged = false;
                    processUsers.Add(pc);
                    StoringProcessor.HandleStorable(pc);
                    DataCollection.CurrentInstance.ProcessUser.Add(pc);
                }
                clonedProcess.ProcessUser = processUsers;
            }

            if (mainProcess.ProcessWarehouses.Count > 0)
            {
                List<ProcessWarehouse> processWarehouses = new List<ProcessWarehouse>();
                for (int i = 0; i < mainProcess.ProcessWarehouses.Count; i++)
                {
                    ProcessWarehouse pw = new ProcessWarehouse();
                    // Source and target warehouse references are shared with the main process's
                    // entry, not copied.
                    pw.SourceWarehouse = mainProcess.ProcessWarehouses[i].SourceWarehouse;
                    pw.TargetWarehouse = mainProcess.ProcessWarehouses[i].TargetWarehouse;
                    pw.ProcessHashcode = clonedProcess.Hashcode;
                    pw.IsLoaded = true;
                    pw.IsStored = false;
                    pw.HasChanged = false;
                    processWarehouses.Add(pw);
                    StoringProcessor.HandleStorable(pw);
                    DataCollection.CurrentInstance.ProcessWarehouses.Add(pw);
                }
                clonedProcess.ProcessWarehouses = processWarehouses;
            }

            if (mainProcess.ProcessSupplierTargetWarehouses.Count > 0)
            {
                List<ProcessSupplierTargetWarehouse> processWarehouses = new List<ProcessSupplierTargetWarehouse>();
                for (int i = 0; i < mainProcess.ProcessSupplierTargetWarehouses.Count; i++)
                {
                    ProcessSupplierTargetWarehouse pw = new ProcessSupplierTargetWarehouse();
                    pw.WarehouseHashcode = mainProcess.ProcessSupplierTargetWarehouses[i].WarehouseHashcode;
                    pw.ProcessHashcode = clonedProcess.Hashcode;
                    pw.IsLoaded = true;
                    pw.IsStored = false;
                    pw.HasChanged = false;
                    processWarehouses.Add(pw);
                    StoringProcessor.HandleStorable(pw);
                    DataCollection.CurrentInstance.ProcessSupplierTargetWarehouses.Add(pw);
                }
                clonedProcess.ProcessSupplierTargetWarehouses = processWarehouses;
            }
            // The clone is marked changed and handled last, after all of its links have been
            // handed over.
            clonedProcess.HasChanged = true;
            StoringProcessor.HandleStorable(clonedProcess);

        }

        /// <summary>
        /// Builds a confirmation-variation service process through CreateDefaultProcess and copies
        /// the customer into process.Person through Clone(ref). It records the customer's hashcode
        /// as SourceHashcode, which CreateHistoryForProcess later uses as the history source.
        /// </summary>
        public static Process CreateServiceProcess(DataCollection dataCollection, Client client, Person customer, GenericNumber number, string processProjectHashcode)
        {
            Process process = CreateDefaultProcess(dataCollection, ProcessType.ServiceProcess, ProcessVariation.Confirmation, client, number, true);
            process.ProcessProjectHashcode = processProjectHashcode;

            Person person = process.Person;
            customer.Clone(ref person);

            process.Person.SourceHashcode = customer.Hashcode;

            process.EventName = dataCollection.Configuration.TranslationCollection.GetTranslation("ServiceEventNameArticlesBrokenAuto");
            process.SetTax(customer.ServiceTax);
            // Each fallback checks the property after the setter has run, so a settings default
            // applies whenever the customer's service value leaves the property null. The same
            // pattern repeats for shipping, return shipping, payment, terms and currency.
            if (process.Tax == null)
            {
                process.SetTax(dataCollection.IxriNoSettings.DefaultTax);
            }

            process.SetShipping(customer.ServiceShipping);
            if (process.Shipping == null)
            {
                process.SetShipping(dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess));
            }

            process.SetShippingReturn(customer.ServiceShippingReturn);
            if (process.ShippingReturn == null)
            {
                // Return shipping falls back to the same service-process default as outbound
                // shipping.
                process.SetShippingReturn(dataCollection.IxriNoSettings.GetDefaultShipping(ProcessType.ServiceProcess));
            }

            process.SetPayment(customer.ServicePayment);
            if (process.Payment == null)
            {
                process.SetPayment(dataCollection.IxriNoSettings.GetDefaultPayment(ProcessType.ServiceProcess));
            }

            process.SetTerms(customer.ServiceTerms);
            if (process.Terms == null)
            {
                process.SetTerms(dataCollection.IxriNoSettings.GetDefaultTerms(ProcessType.ServiceProcess));
            }

            process.Currency = customer.Currency;
            if (process.Currency == null)
            {
                process.Currency = dataCollection.IxriNoSettings.DefaultCurrency;
            }

            return process;
        }

        /// <summary>
        /// Creates a service process for one broken article. The default event name is overwritten
        /// with the "ArticleBrokenAuto" text formatted with the article's summary name, and any
        /// positions are replaced by a single service position charged at amount 1 that links the
        /// article.
        /// </summary>
        public static Process CreateServiceProcessForArticle(DataCollection dataCollection, Client client, Person customer, ArticleInstance article, string notice, GenericNumber number, string processProjectHashcode)
        {
            Process process = CreateServiceProcess(dataCollection, client, customer, number, processProjectHashcode);

            process.EventName = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ArticleBrokenAuto"), article.Summary.Name);

            List<Position> positions = new List<Position>();
            positions.Add(CreateServicePositionForArticle(dataCollection, process, article.Summary, 1, notice, article));
            process.Positions.Clear();
            process.Positions.AddRange(positions);

            return process;
        }

        /// <summary>
        /// Builds an unsaved service position priced at zero. It ignores the day factor, uses
        /// dynamic amount 1 and the "GENERAL" calculation base, and takes tax, currency, exchange
        /// factor and price presentation from the process.
        /// </summary>
        public static Position CreateServicePositionForArticle(DataCollection dataCollection, Process process, ArticleSummary summary, decimal chargedAmount, string notice, ArticleInstance articleInstance = null)
        {
            Position position = new Position();
            position.IsLoaded = true;
            position.IsStored = false;
            position.HasChanged = false;
            position.PositionType = PositionType.Service;
            position.ArticleSummary = summary;
            // The barcode is looked up for the process's client. The summary's cost centers take
            // precedence, and the process's cost centers are only the fallback.
            position.ArticleNumber = summary.GetBarcode(process?.Client);
            position.Name = summary.Name;
            position.IsCharged = true;
            position.IsDisposed = true;
            position.ChargedAmount = chargedAmount;
            position.SetTax(process.Tax, false);
            position.CostCenter = summary.CostCenter ?? process.CostCenter;
            position.CounterCostCenter = summary.CounterCostCenter ?? process.CounterCostCenter;
            position.DayFactorType = PositionDayFactorType.IgnoreDayFactor;
            position.DynamicAmount = 1;
            position.CalculationBase = CalculationBase.GetCalculationBase(dataCollection.Configuration, "GENERAL");
            position.Currency = process.Currency;
            position.CurrencyExchangeFactor = process.CurrencyExchangeFactor;
            position.PricePresentation = PricePresentation.GetPricePresentation(dataCollection.Configuration, process.IsGrossPrice);
            // IsCharged was set true earlier, and this later false is the value that remains.
            position.IsCharged = false; //not printed on outputs
            position.SinglePrice = 0;
            // The notice is used both as plain and formatted info and is made visible.
            position.Info = notice;
            position.FormattedInfo = notice;
            position.InfoVisibility = true;
            // An article instance is linked only when given, and its warranty flag is computed
            // against the process date.
            if (articleInstance != null)
            {
                position.Articles.Add(CreateServicePositionArticle(articleInstance, process.Date));
            }
            // The current user must be set, because both creator and last modifier come from it.
            position.CreatedByHashcode = dataCollection.CurrentUser.Hashcode;
            position.LastModifiedByHashcode = dataCollection.CurrentUser.Hashcode;

            return position;
        }

        /// <summary>
        /// IsWarranty is true only when both the warranty end and the process date are present and
        /// the warranty end is not earlier than the process date. A warranty ending exactly at the
        /// process date still counts, and a missing date on either side gives false.
        /// </summary>
        public static PositionArticle CreateServicePositionArticle(ArticleInstance articleInstance, DateTime? processDate)
        {
            PositionArticle positionArticle = new PositionArticle(articleInstance)
            {
                IsWarranty = articleInstance.ServiceWarrantyUntilDate != null && processDate != null ? articleInstance.ServiceWarrantyUntilDate.Value >= processDate.Value : false,
            };
            return positionArticle;
        }
    }
}
