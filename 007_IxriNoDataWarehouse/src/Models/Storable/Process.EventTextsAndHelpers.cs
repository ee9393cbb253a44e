/*
 * Extends the stored process record with helpers built on its own fields and on a DataCollection.
 * It maps a process variation code to a history participator type and caches the list of
 * participator types used for processes. It composes display text for the event from the name,
 * address and detail fields, and builds a sample process for previews, in which all positions must
 * be added before the process working days are derived from them. It copies pre and post text
 * blocks with their translations, and resolves document folders from network path settings or the
 * process project. It loads process hashcodes for a person, relinks parent hashcodes among copied
 * positions, and embeds e-invoice XML into a PDF.
 */
namespace IxriNo.DataWarehouse.Models.Storable
{
    using IxriNo.Core.Storing;
    using IxriNo.Core.Storing.Attributes;
    using IxriNo.DataWarehouse.Controller;
    using IxriNo.DataWarehouse.Interfaces;
    using IxriNo.DataWarehouse.Models.Config;
    using IxriNo.DataWarehouse.Models.Enum;
    using IxriNo.DataWarehouse.Models.Export;
    using IxriNo.DataWarehouse.Models.Storable.Generator;
    using IxriNo.DataWarehouse.Models.Storable.Generic;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using System.Text;

    /// <summary>
    /// This class represents the table processes.
    /// </summary>
    public partial class Process : StorableBase, IStorable, IStorableBase, IExportable, IProcessTemplateList, IIdentifiable, IPropertyValueHolder, IComparable
    {
        #region Constant, Static and Readonly Fields

        /// <summary>
        /// Gets the currently valid participator types for the process.
        /// </summary>
        public static List<HistoryParticipatorType> HistoryParticipartorTypesForProcess
        {
            // The list is built on the first read, stored in _historyParticipatorTypesForProcess
            // and returned as the same instance on every later read, so a caller that adds or
            // removes entries changes it for all callers. It holds eleven types;
            // GetHistoryParticipatorType can also return types not in it, such as ProFormaInvoice
            // and the incoming and cancelled types.
            get
            {
                List<HistoryParticipatorType> historyParticipatorTypesForProcess = null;

                // The cached field is reused once it is set; only the first call reaches the else
                // branch.
                if (_historyParticipatorTypesForProcess != null)
                {
                    historyParticipatorTypesForProcess = _historyParticipatorTypesForProcess;
                }
                else
                {
                    // The list is assigned to the static field before it is returned, so the next
                    // read takes the branch above.
                    _historyParticipatorTypesForProcess = new List<HistoryParticipatorType>()
                    {
                        HistoryParticipatorType.OrderConfirmation,
                        HistoryParticipatorType.CreditNote,
                        HistoryParticipatorType.DeliveryNote,
                        HistoryParticipatorType.Inquiry,
                        HistoryParticipatorType.Invoice,
                        HistoryParticipatorType.Offer,
                        HistoryParticipatorType.Order,
                        HistoryParticipatorType.ReLi,
                        HistoryParticipatorType.Reminder,
                        HistoryParticipatorType.ReturnDelivery,
                        HistoryParticipatorType.Process,
                    };
                    historyParticipatorTypesForProcess = _historyParticipatorTypesForProcess;
                }

                return historyParticipatorTypesForProcess;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sums TotalGrossVolume over the positions whose IgnoreForDelivery is false. For example,
        /// volumes 2.5, 1.0 (ignored) and 0.5 give 3.0. An empty sequence, or one where every
        /// position is ignored, gives 0.
        /// </summary>
        public static decimal CalculateTotalGrossVolume(IEnumerable<Position> positions)
        {
            decimal result;

            result = 0;

            // ToList takes a snapshot of the filtered positions before summing, so the source is
            // enumerated once; a null sequence makes Where throw.
            foreach (Position p in positions.Where(p => p.IgnoreForDelivery == false).ToList())
            {
                result += p.TotalGrossVolume;
            }

            return result;
        }

        /// <summary>
        /// Detects the extra type depending on the processvariation.
        /// </summary>
        /// <returns></returns>
        public HistoryParticipatorType GetHistoryParticipatorType(Configuration configuration)
        {
            // Compares the variation code exactly and case-sensitively. A code missing from the
            // cases, or a null Value, falls to default and gives Process. A null ProcessVariation
            // throws before any case is tested. The configuration argument is not read here.
            switch (ProcessVariation.Value)
            {

                case "CONFIRMATION":
                    return HistoryParticipatorType.OrderConfirmation;


                case "CREDITNOTE":
                    return HistoryParticipatorType.CreditNote;


                case "DELIVERYNOTE":
                    return HistoryParticipatorType.DeliveryNote;


                case "INQUIRY":
                    return HistoryParticipatorType.Inquiry;


                case "INVOICE":
                    return HistoryParticipatorType.Invoice;


                case "OFFER":
                    return HistoryParticipatorType.Offer;


                case "ORDER":
                    return HistoryParticipatorType.Order;


                // ProFormaInvoice is mapped here, but it is not part of
                // HistoryParticipartorTypesForProcess.
                case "PROFORMAINVOICE":
                    return HistoryParticipatorType.ProFormaInvoice;


                case "RELI":
                    return HistoryParticipatorType.ReLi;


                case "REMINDER":
                    return HistoryParticipatorType.Reminder;


                case "RETURNDELIVERY":
                    return HistoryParticipatorType.ReturnDelivery;
                // The incoming and cancelled variations, handled from here on, each map to their
                // own type.
                case "INCOMINGINVOICE":
                    return HistoryParticipatorType.IncomingInvoice;
                case "INCOMINGCREDITNOTE":
                    return HistoryParticipatorType.IncomingCreditNote;
                case "CANCELLEDINVOICE":
                    return HistoryParticipatorType.CancelledInvoice;
                case "CANCELLEDINCOMINGINVOICE":
                    return HistoryParticipatorType.CancelledIncomingInvoice;
                case "CANCELLEDCREDITNOTE":
                    return HistoryParticipatorType.CancelledCreditNote;
                case "CANCELLEDINCOMINGCREDITNOTE":
                    return HistoryParticipatorType.CancelledIncomingCreditNote;
                default:
                    // Any unmatched code ends up here, so a new variation needs its own case or it
                    // is treated as a plain process.
                    return HistoryParticipatorType.Process;
            }
        }

        /// <summary>
        /// Builds a one-line label of the form "type variation: names person project identifier ".
        /// For example, short names "T" and "V", EventName "Fair", no EventName2, no person or
        /// project, and Identifier "P-1" give "T V: Fair ( P-1 ) ". Each optional part that is
        /// present is followed by a space, so a non-empty tail ends with a space. ProcessType and
        /// ProcessVariation must not be null.
        /// </summary>
        public string GetEventName()
        {
            var result = new StringBuilder();

            result.Append(ProcessType.ShortDisplayName);
            result.Append(" ");
            result.Append(ProcessVariation.DisplayShortName);
            result.Append(": ");
            if (String.IsNullOrEmpty(EventName) == false)
            {
                result.Append(EventName);
                result.Append(" ");
            }

            if (String.IsNullOrEmpty(EventName2) == false)
            {
                result.Append(EventName2);
                result.Append(" ");
            }

            // The person is rendered through its own ToString, so the label text depends on that
            // override.
            if (Person != null)
            {
                result.Append(Person.ToString());
                result.Append(" ");
            }

            if (String.IsNullOrEmpty(ProjectPrecalculated) == false)
            {
                result.Append(ProjectPrecalculated);
                result.Append(" ");
            }

            // When the identifier is empty, no identifier and no brackets are written.
            if (!String.IsNullOrEmpty(Identifier))
            {
                // Brackets are added only when one of the two event names is present. A label
                // carrying just the person, project and identifier shows the identifier bare, for
                // example "T V: P-1 ".
                bool useBrackets = String.IsNullOrEmpty(EventName) == false || String.IsNullOrEmpty(EventName2) == false;

                if (useBrackets)
                {
                    result.Append("( ");
                }

                result.Append(Identifier);

                if (useBrackets)
                {
                    result.Append(" )");
                }

                result.Append(" ");
            }

            return result.ToString();
        }

        /// <summary>
        /// Builds a single-line event address: street, then the zip and city, then the country's
        /// display name, separated by spaces. For example, "Main 1", "12345", "Town" and a country
        /// shown as "Land" give "Main 1 12345 Town Land". Without a country the result ends with a
        /// space, and with every field empty it is "". The address additions are not included here,
        /// unlike the multi-line form.
        /// </summary>
        public string GetEventAddress()
        {
            StringBuilder sb = new StringBuilder();

            if (String.IsNullOrEmpty(EventStreet) == false)
            {
                sb.Append(EventStreet);
                sb.Append(" ");
            }

            // The three branches cover zip with city, zip only and city only; when both are empty
            // none matches and nothing is written. The "!= false" tests mean the value is null or
            // empty.
            if (String.IsNullOrEmpty(EventZipcode) == false && String.IsNullOrEmpty(EventCity) == false)
            {
                // The format string already ends with a space, so no separate space is appended in
                // this branch.
                sb.Append(String.Format("{0} {1} ", EventZipcode, EventCity));
            }
            else if (String.IsNullOrEmpty(EventZipcode) == false
                && String.IsNullOrEmpty(EventCity) != false)
            {
                sb.Append(EventZipcode);
                sb.Append(" ");
            }
            else if (String.IsNullOrEmpty(EventZipcode) != false
                && String.IsNullOrEmpty(EventCity) == false)
            {
                sb.Append(EventCity);
                sb.Append(" ");
            }

            // The country is an object, so both the reference and its DisplayName are checked, and
            // nothing follows it.
            if (EventCountry != null && String.IsNullOrEmpty(EventCountry.DisplayName) == false)
            {
                sb.Append(EventCountry.DisplayName);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds the event address with one part per line: street, up to three address additions,
        /// zip and city, and country. Each present part is written with AppendLine, so a non-empty
        /// result ends with a line break and an empty one is "". The zip and city line keeps the
        /// trailing space from its format string, for example "12345 Town " followed by the line
        /// break.
        /// </summary>
        public string GetEventAddressMultiLine()
        {
            StringBuilder sb = new StringBuilder();

            if (String.IsNullOrEmpty(EventStreet) == false)
            {
                sb.AppendLine(EventStreet);
            }

            if (String.IsNullOrEmpty(EventAddressAddition) == false)
            {
                sb.AppendLine(EventAddressAddition);
            }

            if (String.IsNullOrEmpty(EventAddressAddition2) == false)
            {
                sb.AppendLine(EventAddressAddition2);
            }

            if (String.IsNullOrEmpty(EventAddressAddition3) == false)
            {
                sb.AppendLine(EventAddressAddition3);
            }

            // Same zip and city choice as the single-line form: both, only zip, only city, or
            // nothing.
            if (String.IsNullOrEmpty(EventZipcode) == false && String.IsNullOrEmpty(EventCity) == false)
            {
                sb.AppendLine(String.Format("{0} {1} ", EventZipcode, EventCity));
            }
            else if (String.IsNullOrEmpty(EventZipcode) == false
                && String.IsNullOrEmpty(EventCity) != false)
            {
                sb.AppendLine(EventZipcode);
            }
            else if (String.IsNullOrEmpty(EventZipcode) != false
                && String.IsNullOrEmpty(EventCity) == false)
            {
                sb.AppendLine(EventCity);
            }

            if (EventCountry != null && String.IsNullOrEmpty(EventCountry.DisplayName) == false)
            {
                sb.AppendLine(EventCountry.DisplayName);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds a block of text from the person, the two event names and three detail fields.
        /// Each part goes on its own line, and the header part and each detail are followed by a
        /// line holding a single space. For example, only a person and EventDetails "Stage" give
        /// the person line, " ", "Stage", " ". With every field empty the result is "".
        /// </summary>
        public string GetEventDescription()
        {
            StringBuilder sb = new StringBuilder();

            if (Person != null)
            {
                sb.AppendLine(Person.ToString());
            }

            if (String.IsNullOrEmpty(EventName) == false)
            {
                sb.AppendLine(EventName);
            }
            if (String.IsNullOrEmpty(EventName2) == false)
            {
                sb.AppendLine(EventName2);
            }
            // sb.Length > 0 here means at least one of the person or names was written, so the
            // separator line appears only after a header and never leads the text.
            if (sb.Length > 0)
            {
                sb.AppendLine(" ");
            }

            // Each detail field adds its own trailing " " line, so the details stay separated even
            // when no header was written.
            if (String.IsNullOrEmpty(EventDetails) == false)
            {
                sb.AppendLine(EventDetails);
                sb.AppendLine(" ");
            }

            if (String.IsNullOrEmpty(EventDetails2) == false)
            {
                sb.AppendLine(EventDetails2);
                sb.AppendLine(" ");
            }

            if (String.IsNullOrEmpty(EventDetails3) == false)
            {
                sb.AppendLine(EventDetails3);
                sb.AppendLine(" ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Adds the weeks as whole days and keeps the time of day. For example, 2 weeks adds 14
        /// days, and a negative count moves the date back. Dates outside the DateTime range make
        /// AddDays throw.
        /// </summary>
        public static DateTime CalculateOfferAvailabilityDateTime(DateTime date, int weeks)
        {
            return date.AddDays(weeks * 7);
        }

        /// <summary>
        /// Assembles a sample process from fixed values and the dummy factories of related types.
        /// It has an offer header and five positions built from three article summaries: a rental
        /// article with a subposition and a referencing position cloned from it, a crew article and
        /// a transport article. It also gets three timetable entries, three position subgroups and
        /// two down payments. Dates are taken relative to DateTime.Now, so each call gives
        /// different dates.
        /// </summary>
        public static Process GetDummyProcess(Configuration configuration, DatabaseApi.Adapter.Database client)
        {
            Process process = new Process();

            // Header
            process.Identifier = "ABC-52342";
            process.EventName = "Event";
            process.Client = new Client() { Company = "Client1" };
            process.Date = DateTime.Now;
            process.Currency = Currency.GetCurrency("EUR");
            process.ProcessType = ProcessType.SellingProcess;
            process.ProcessVariation = ProcessVariation.Offer;
            // Agent, project manager and alternative invoice recipient each get a separately
            // created dummy user, not a shared one.
            process.SetAgent(PersonUser.GetDummyPersonUser(configuration, client));
            process.SetProjectManager(PersonUser.GetDummyPersonUser(configuration, client));
            process.SetAlternativeInvoiceRecipient(PersonUser.GetDummyPersonUser(configuration, client));
            process.SetPerson(Customer.GetDummyCustomer(configuration, client));
            // The pre and post texts come from the translation collection by key, so their wording
            // follows the configured translations.
            process.PreText = new TextBlock() { Text = configuration.TranslationCollection.GetTranslation("DummyProcessPreText"), Name = "PreText" };
            process.PostText = new TextBlock() { Text = configuration.TranslationCollection.GetTranslation("DummyProcessPostText"), Name = "PostText" };

            Tax tax = Storable.Tax.GetDummyTax();
            ArticleSummary articleSummary = ArticleController.GetDummyArticleSummaryRental(configuration, client);

            // Position 1
            Position position1 = new Position();
            position1.PositionType = PositionType.Article;
            position1.Name = articleSummary.Name;
            position1.SetTax(tax, false);
            position1.InfoVisibility = true;
            position1.Info2Visibility = true;
            position1.Info3Visibility = true;
            // The three working days fall 7, 8 and 9 days from now, each beginning and ending on
            // the same day.
            WorkingDay position1WorkingDay1 = new WorkingDay();
            position1WorkingDay1.Date = DateTime.Now.AddDays(7);
            position1WorkingDay1.EndDate = DateTime.Now.AddDays(7);
            WorkingDay position1WorkingDay2 = new WorkingDay();
            position1WorkingDay2.Date = DateTime.Now.AddDays(8);
            position1WorkingDay2.EndDate = DateTime.Now.AddDays(8);
            WorkingDay position1WorkingDay3 = new WorkingDay();
            position1WorkingDay3.Date = DateTime.Now.AddDays(9);
            position1WorkingDay3.EndDate = DateTime.Now.AddDays(9);
            position1.WorkingDays.Add(position1WorkingDay1);
            position1.WorkingDays.Add(position1WorkingDay2);
            position1.WorkingDays.Add(position1WorkingDay3);
            position1.Info = articleSummary.Info;
            position1.Info2 = articleSummary.Info2;
            position1.Info3 = articleSummary.Info3;
            position1.FormattedInfo = articleSummary.FormattedInfo;
            position1.FormattedInfo2 = articleSummary.FormattedInfo2;
            position1.FormattedInfo3 = articleSummary.FormattedInfo3;
            position1.Pos = 1;
            position1.DisplayIndex = 1;
            // FirstOrDefault()?. means an article summary without instances leaves the number and
            // currency null and the quantity 0 instead of throwing.
            position1.ArticleNumber = articleSummary.ArticleInstances.FirstOrDefault()?.ArticleNumber;
            position1.Currency = articleSummary.ArticleInstances.FirstOrDefault()?.PurchasingCurrency;
            position1.OrderedQuantity = articleSummary.ArticleInstances.FirstOrDefault()?.Position.OrderedQuantity ?? 0m;
            position1.Unit = articleSummary.Unit;
            position1.SecondaryUnit = articleSummary.SecondaryUnit;
            position1.SecondaryUnitExchangeFactor = articleSummary.SecondaryUnitExchangeFactor;
            position1.DeliveryDate = articleSummary.ArticleInstances.FirstOrDefault()?.Position.DeliveryDate;
            position1.FirstWorkingDay = articleSummary.ArticleInstances.FirstOrDefault()?.Position.FirstWorkingDay;
            position1.LastWorkingDay = articleSummary.ArticleInstances.FirstOrDefault()?.Position.LastWorkingDay;
            position1.Articles.Add(new PositionArticle(articleSummary.ArticleInstances.FirstOrDefault()));

            process.Positions.Add(position1);

            // Subposition 1.1
            Position subPosition1_1 = new Position();
            // The clone is taken before position1.Name gets " Set" appended below. For example, an
            // article name "X" ends up as "X Set" on position1, "X" on this subposition and "X
            // Stand" on the referencing position.
            position1.Clone(ref subPosition1_1, true, true, false, false, false, false);
            // The parent link is the literal hashcode "abc", not read from position1.Hashcode; the
            // referencing position below uses the same literal in ReferenceParentPositionHashcode.
            subPosition1_1.ParentPositionHashcode = "abc";
            // The subposition is added to the process before its numbering and article fields are
            // set; those assignments still apply because the same object is in the list.
            process.Positions.Add(subPosition1_1);
            subPosition1_1.Pos = 2;
            subPosition1_1.DisplayIndex = 2;
            subPosition1_1.ArticleNumber = articleSummary.ArticleInstances.FirstOrDefault()?.ArticleNumber;
            subPosition1_1.Currency = articleSummary.ArticleInstances.FirstOrDefault()?.PurchasingCurrency;
            subPosition1_1.OrderedQuantity = articleSummary.ArticleInstances.FirstOrDefault()?.Position.OrderedQuantity ?? 0m;
            subPosition1_1.Unit = articleSummary.Unit;
            subPosition1_1.SecondaryUnit = articleSummary.SecondaryUnit;
            subPosition1_1.SecondaryUnitExchangeFactor = articleSummary.SecondaryUnitExchangeFactor;
            subPosition1_1.DeliveryDate = articleSummary.ArticleInstances.FirstOrDefault()?.Position.DeliveryDate;
            subPosition1_1.FirstWorkingDay = articleSummary.ArticleInstances.FirstOrDefault()?.Position.FirstWorkingDay;
            subPosition1_1.LastWorkingDay = articleSummary.ArticleInstances.FirstOrDefault()?.Position.LastWorkingDay;

            // Referencing Position 1.1
            Position position1_1_Reference = new Position();
            position1.Clone(ref position1_1_Reference, true, true, false, false, false, false);
            position1_1_Reference.Name += " Stand";
            // ReferenceParentPositionHashcode marks a referencing link, distinct from the parent
            // link set on the subposition.
            position1_1_Reference.ReferenceParentPositionHashcode = "abc";
            process.Positions.Add(position1_1_Reference);
            position1.Name += " Set";
            // Pos and DisplayIndex are set by hand rather than taken from list order: the list
            // order is 1, 2, 3, 10, 4 for position1, the subposition, the referencing position,
            // position2 and position3.
            position1_1_Reference.Pos = 3;
            position1_1_Reference.DisplayIndex = 3;
            position1_1_Reference.ArticleNumber = articleSummary.ArticleInstances.FirstOrDefault()?.ArticleNumber;
            position1_1_Reference.Currency = articleSummary.ArticleInstances.FirstOrDefault()?.PurchasingCurrency;
            position1_1_Reference.OrderedQuantity = articleSummary.ArticleInstances.FirstOrDefault()?.Position.OrderedQuantity ?? 0m;
            position1_1_Reference.Unit = articleSummary.Unit;
            position1_1_Reference.SecondaryUnit = articleSummary.SecondaryUnit;
            position1_1_Reference.SecondaryUnitExchangeFactor = articleSummary.SecondaryUnitExchangeFactor;
            position1_1_Reference.DeliveryDate = articleSummary.ArticleInstances.FirstOrDefault()?.Position.DeliveryDate;
            position1_1_Reference.FirstWorkingDay = articleSummary.ArticleInstances.FirstOrDefault()?.Position.FirstWorkingDay;
            position1_1_Reference.LastWorkingDay = articleSummary.ArticleInstances.FirstOrDefault()?.Position.LastWorkingDay;

            // Position 2
            ArticleSummary crewArticleSummary = ArticleController.GetDummyArticleSummaryCrew(configuration, client);
            Position position2 = new Position();
            position2.PositionType = PositionType.Article;
            position2.Name = crewArticleSummary.Name;
            position2.SetTax(tax, false);
            position2.ArticleSummary = crewArticleSummary;
            // Position 2 and position 3 receive the same WorkingDay objects as position1, so a
            // change to one day's dates shows on all three positions.
            position2.WorkingDays.Add(position1WorkingDay1);
            position2.WorkingDays.Add(position1WorkingDay2);
            position2.WorkingDays.Add(position1WorkingDay3);
            position2.Info = articleSummary.Info;
            position2.Info2 = articleSummary.Info2;
            position2.Info3 = articleSummary.Info3;
            position2.Pos = 10;
            position2.DisplayIndex = 10;
            position2.ArticleNumber = crewArticleSummary.ArticleInstances.FirstOrDefault()?.ArticleNumber;
            position2.Currency = crewArticleSummary.ArticleInstances.FirstOrDefault()?.PurchasingCurrency;
            position2.OrderedQuantity = 0m;
            position2.Unit = crewArticleSummary.Unit;
            position2.SecondaryUnit = crewArticleSummary.SecondaryUnit;
            position2.SecondaryUnitExchangeFactor = crewArticleSummary.SecondaryUnitExchangeFactor;
            // Here Position is also null-checked with ?., so an instance without a position yields
            // a null delivery date.
            position2.DeliveryDate = crewArticleSummary.ArticleInstances.FirstOrDefault()?.Position?.DeliveryDate;
            position2.Articles.Add(new PositionArticle(crewArticleSummary.ArticleInstances.FirstOrDefault()));

            process.Positions.Add(position2);

            // Position 3
            ArticleSummary transportArticleSummary = ArticleController.GetDummyArticleSummaryTransport(configuration, client);
            Position position3 = new Position();
            position3.PositionType = PositionType.Article;
            position3.Name = transportArticleSummary.Name;
            position3.SetTax(tax, false);
            position3.WorkingDays.Add(position1WorkingDay1);
            position3.WorkingDays.Add(position1WorkingDay2);
            position3.WorkingDays.Add(position1WorkingDay3);
            position3.Info = articleSummary.Info;
            position3.Info2 = articleSummary.Info2;
            position3.Info3 = articleSummary.Info3;
            position3.Pos = 4;
            position3.DisplayIndex = 4;
            position3.ArticleNumber = transportArticleSummary.ArticleInstances.FirstOrDefault()?.ArticleNumber;
            position3.Currency = transportArticleSummary.ArticleInstances.FirstOrDefault()?.PurchasingCurrency;
            position3.OrderedQuantity = 0m;
            position3.Unit = transportArticleSummary.Unit;
            position3.SecondaryUnit = transportArticleSummary.SecondaryUnit;
            position3.SecondaryUnitExchangeFactor = transportArticleSummary.SecondaryUnitExchangeFactor;
            position3.DeliveryDate = transportArticleSummary.ArticleInstances.FirstOrDefault()?.Position?.DeliveryDate;
            position3.Articles.Add(new PositionArticle(transportArticleSummary.ArticleInstances.FirstOrDefault()));

            process.Positions.Add(position3);
           
            process.Project = Project.GetDummyProject(configuration);
            process.SetShipping(Storable.Shipping.GetDummyShipping());
            process.SetTax(tax);
            // The process working days are derived from the positions, so this must run after
            // every position has been added to process.Positions.
            process.WorkingDays = WorkingDay.GetWorkingDaysForProcessFromPositions(configuration, client, process.Positions);

            // Special Dummy for downpayment
            DownPayment downPayment1 = DownPayment.GetDummyDownPayment();
            downPayment1.Process = process;

            // The three timetable entries and the three subgroups each come from a fresh factory
            // call.
            for (int i = 0; i < 3; i++)
            {
                process.Timetable.Add(TimetableEntry.GetDummyTimetableEntry());
            }

            for (int i = 0; i < 3; i++)
            {
                process.PositionSubGroups.Add(PositionSubGroup.GetDummyPositionSubGroup(configuration, client));
            }

            // The cash register entry gets a fixed signature string so that its fields have
            // content in the sample.
            process.CashRegisterEntry = new CashRegisterEntry();
            process.CashRegisterEntry.Signature = "eyJhbGciOiJFUzI1NiJ9.X1IxLUFUMF9ERU1PLUNBU0gtQk9YNTI0XzM2NjU5Nl8yMDE1LTEyLTE3VDExOjIzOjQ0XzAsMDBfMCwwMF8zLDY0Xy0yLDYwXzEsNzlfVkZKQl80N2JlNzM3Y2IxZjZkMWYxX1p2TnhKdzZhMUE0PQ.J7YC28zquHfHzMpx02TqElbXOTSgXQu5JAA9Xu1Xzzu5p8eUYT-sgmyhzRps5nYyEp5Yh8ATIa9130zmuiACHw";

            // DownPayments is replaced with a new list of two payments of 133 each, due 7 and 14
            // days from now, 266 in total.
            process.DownPayments = new List<DownPayment>();
            DownPayment downpayment1 = new DownPayment();
            downpayment1.DueDate = DateTime.Now.AddDays(7);
            downpayment1.Name = "Anzahlung";
            downpayment1.Value = 133M;
            process.DownPayments.Add(downpayment1);

            DownPayment downpayment2 = new DownPayment();
            downpayment2.DueDate = DateTime.Now.AddDays(14);
            downpayment2.Name = "Anzahlung";
            downpayment2.Value = 133M;
            process.DownPayments.Add(downpayment2);

            return process;
        }

        /// <summary>
        /// Gives the process its own copy of the text block, so later edits to the process text do
        /// not change the source block. Translations are copied onto the clone after it is
        /// assigned. A null process or block leaves the process unchanged.
        /// </summary>
        public static void SetPretext(DataCollection dataCollection, Process process, TextBlock textBlock)
        {
            if (process != null && textBlock != null)
            {
                TextBlock clone = new TextBlock();
                textBlock.Clone(ref clone);
                process.PreText = clone;
                // Copying after the assignment targets process.PreText, which at this point is the
                // clone.
                TranslationController.CopyTranslations(textBlock, process.PreText);
            }
        }

        /// <summary>
        /// Mirrors SetPretext for the post text: it clones the block, assigns the clone and then
        /// copies its translations, and does nothing when either argument is null.
        /// </summary>
        public static void SetPostText(DataCollection dataCollection, Process process, TextBlock textBlock)
        {
            if (process != null && textBlock != null)
            {
                TextBlock clone = new TextBlock();
                textBlock.Clone(ref clone);
                process.PostText = clone;
                TranslationController.CopyTranslations(textBlock, process.PostText);
            }
        }

        /// <summary>
        /// Returns the identifier that names a process folder. A process with RootProcessHashcode
        /// uses its root's identifier, so processes derived from one root share a folder name. A
        /// root hashcode that dataCollection cannot resolve gives an empty string, and a process
        /// without a root uses its own Identifier, which may itself be null. A null process throws.
        /// </summary>
        public static string GetFolderNameForProcess(DataCollection dataCollection, Process process)
        {
            string result = String.Empty;

            if (!String.IsNullOrEmpty(process.RootProcessHashcode))
            {
                Process rootProcess = dataCollection.GetProcess(process.RootProcessHashcode);
                result = rootProcess != null ? rootProcess.Identifier : String.Empty;
            }
            else
            {
                result = process.Identifier;
            }

            return result;
        }

        /// <summary>
        /// Gets the right root folder for every existing type (selling, service, charter, rental, manufactoring).
        /// </summary>
        /// <returns></returns>
        public static string GetRootFolderForType(DataCollection dataCollection, Process process)
        {
            string folder = String.Empty;

            // The general settings are the default; a client can replace them as a whole, not
            // field by field.
            INetworkPathSettings networkPathSettings = dataCollection.IxriNoSettings;

            if (process.Client != null && process.Client.OverwriteGeneralNetworkPathSettings)
            {
                networkPathSettings = process.Client;
            }

            ProcessProject processProject = null;
            // The project path is only used when the chosen settings enable it and the process has
            // a project hashcode; otherwise processProject stays null.
            if (networkPathSettings.EnableRelativeToProcessProjectPath == true && !String.IsNullOrEmpty(process.ProcessProjectHashcode))
            {
                processProject = dataCollection.ProcessProjects[process.ProcessProjectHashcode];
            }

            // Without a project, or with a project lacking DirectoryDocumentPath, the folder comes
            // straight from the settings.
            if (processProject == null || String.IsNullOrEmpty(processProject.DirectoryDocumentPath))
            {
                // The cancelled-invoice check comes before the type checks, so a cancelled invoice
                // uses that folder whatever its process type is. A type matching no branch leaves
                // the folder empty.
                if (process.ProcessVariation == ProcessVariation.CancelledInvoice)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessCancelledInvoice;
                }
                else if (process.ProcessType == ProcessType.RentalProcess)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessRental;
                }
                else if (process.ProcessType == ProcessType.ManufacturingProcess)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessManufacturing;
                }
                else if (process.ProcessType == ProcessType.InstallationProcess)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessInstallation;
                }
                else if (process.ProcessType == ProcessType.SellingProcess)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessSelling;
                }
                else if (process.ProcessType == ProcessType.PurchaseProcess)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessPurchase;
                }
                else if (process.ProcessType == ProcessType.CharterProcess)
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessCharter;
                }
                else if (process.ProcessType.Value == "SERVICEPROCESS")
                {
                    folder = networkPathSettings.DefaultNetworkPathProcessService;
                }
            }
            else
            {
                // Here each setting is combined with the project directory. Path.Combine returns
                // the second argument alone when it is rooted and the first alone when the second
                // is empty. The cancelled-invoice and rental cases read the
                // DefaultNetworkRelativePath settings, while the other cases read the same
                // DefaultNetworkPath settings as the branch above.
                if (process.ProcessVariation == ProcessVariation.CancelledInvoice)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkRelativePathProcessCancelledInvoice);
                }
                else if (process.ProcessType == ProcessType.RentalProcess)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkRelativePathProcessRental);
                }
                else if (process.ProcessType == ProcessType.ManufacturingProcess)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkPathProcessManufacturing);
                }
                else if (process.ProcessType == ProcessType.InstallationProcess)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkPathProcessInstallation);
                }
                else if (process.ProcessType == ProcessType.SellingProcess)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkPathProcessSelling);
                }
                else if (process.ProcessType == ProcessType.PurchaseProcess)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkPathProcessPurchase);
                }
                else if (process.ProcessType == ProcessType.CharterProcess)
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkPathProcessCharter);
                }
                else if (process.ProcessType.Value == "SERVICEPROCESS")
                {
                    folder = Path.Combine(processProject.DirectoryDocumentPath, networkPathSettings.DefaultNetworkPathProcessService);
                }
            }


            return folder;
        }

        /// <summary>
        /// Runs the stored procedure through the client's command queue and collects the "Hashcode"
        /// column of each returned row into the list, which the callback fills. Any exception is
        /// logged and swallowed, so a failure yields whatever rows were read before it, possibly
        /// none, and never throws to the caller.
        /// </summary>
        public static List<string> LoadProcessHashcodesForPerson(DataCollection dataCollection, string personHashcode)
        {
            List<string> result = new List<string>();

            try
            {
                dataCollection.Client.QueueDbStoredProcCommand("PUBLIC_PROCESS_GET_PROCESSES_FOR_PERSON",
                    command =>
                    {
                        // The person hashcode is the only parameter the procedure gets.
                        command.Parameters.Add(
                            dataCollection.Client.CreateParameter("@personHashcode", personHashcode));

                        // The reader is disposed by the using block even if reading a row throws.
                        using (IDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result.Add(
                                    Core.Storing.Controller.ReaderConversion.ToString(reader, "Hashcode"));
                            }
                        }
                    });
            }
            catch (Exception e)
            {
                e.Log();
            }

            return result;
        }

        /// <summary>
        /// Repoints the reference parent, parent and planning parent links of copied positions to
        /// the copies themselves. Each link is looked up among the copies by Hashcode or by
        /// SourcePositionHashcode. A match replaces the link with the copy's Hashcode, and no match
        /// clears it to null, so links to positions outside the copied set are dropped. For
        /// example, a copy with SourcePositionHashcode "a1" and Hashcode "n1" turns a link "a1" on
        /// a sibling into "n1".
        /// </summary>
        public static void ReplaceReferenceParentHashcodeFromCopiedPosition(IEnumerable<Position> copiedPositions)
        {
            // The lookups read only Hashcode and SourcePositionHashcode, which this loop never
            // changes, so the result does not depend on the order of the positions. The sequence
            // is enumerated again for every lookup, so it should be a materialized collection: a
            // deferred query that creates new objects on each pass would not keep these changes.
            // The work grows with the square of the count.
            foreach (Position copiedPosition in copiedPositions)
            {
                if (!String.IsNullOrEmpty(copiedPosition.ReferenceParentPositionHashcode))
                {
                    // FirstOrDefault takes the first match, so when several copies share a
                    // hashcode or source hashcode the earliest one in the sequence wins.
                    Position originalPosition = copiedPositions.FirstOrDefault(cp => cp.Hashcode == copiedPosition.ReferenceParentPositionHashcode || cp.SourcePositionHashcode == copiedPosition.ReferenceParentPositionHashcode);

                    if (originalPosition != null)
                    {
                        copiedPosition.ReferenceParentPositionHashcode = originalPosition.Hashcode;
                    }
                    else
                    {
                        // Clearing rather than keeping the old value means a copy never points
                        // back to a position that was not copied.
                        copiedPosition.ReferenceParentPositionHashcode = null;
                    }
                }

                // The parent and planning parent links follow the same find-or-clear rule as the
                // reference link above.
                if (!String.IsNullOrEmpty(copiedPosition.ParentPositionHashcode))
                {
                    Position originalPosition = copiedPositions.FirstOrDefault(cp => cp.Hashcode == copiedPosition.ParentPositionHashcode || cp.SourcePositionHashcode == copiedPosition.ParentPositionHashcode);

                    if (originalPosition != null)
                    {
                        copiedPosition.ParentPositionHashcode = originalPosition.Hashcode;
                    }
                    else
                    {
                        copiedPosition.ParentPositionHashcode = null;
                    }
                }

                if (!String.IsNullOrEmpty(copiedPosition.ParentPlanningPositionHashcode))
                {
                    Position originalPosition = copiedPositions.FirstOrDefault(cp => cp.Hashcode == copiedPosition.ParentPlanningPositionHashcode || cp.SourcePositionHashcode == copiedPosition.ParentPlanningPositionHashcode);

                    if (originalPosition != null)
                    {
                        copiedPosition.ParentPlanningPositionHashcode = originalPosition.Hashcode;
                    }
                    else
                    {
                        copiedPosition.ParentPlanningPositionHashcode = null;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Embeds the e-invoice data of this process (ZUGFeRD XML, built from the process) into a
        /// printed PDF. With inPlace the PDF itself is changed and outFilePath set to it; otherwise
        /// the PDF is copied to outFilePath first. The template columns the PDF was printed with
        /// play no part in the XML. A failure is logged and gives false.
        /// </summary>
        public bool CreateZugferd(DataCollection dataCollection, string pdfFilePath, ref string outFilePath, List<TemplateColumn> templateColumns, bool inPlace)
        {
            try
            {
                // The XML goes to a temp path made by appending ".xml" to a temp file name, and it
                // is written before the PDF is touched, so a failure while generating it leaves
                // the PDF unchanged.
                var xmlFilePath = TempFileController.GetTempFileName() + ".xml";
                IxriNo.DataWarehouse.Controller.Export.EInvoiceController.GenerateZUGFeRDXml(dataCollection, xmlFilePath, this);
                // With inPlace, the incoming outFilePath is ignored and replaced by pdfFilePath;
                // without it, the caller's outFilePath must be a writable target, and an existing
                // file there is overwritten.
                if (inPlace)
                {
                    outFilePath = pdfFilePath;
                }
                else
                {
                    File.Copy(pdfFilePath, outFilePath, true);
                }
                // The XML is always attached to outFilePath, which by now is either the original
                // PDF or the fresh copy.
                IxriNo.DataWarehouse.Controller.Export.PDF.PdfController.AttachZugferd(outFilePath, xmlFilePath);
                return true;
            }
            catch (Exception exception)
            {
                exception.Log();
                return false;
            }
        }

        /// <summary>
        /// The setter goes through SetPropertyField with nameof(Collisions), so the name passed
        /// along stays correct if the property is renamed.
        /// </summary>
        public List<ProcessPositionCollisionHelper> Collisions 
        { 
            get => _collisions; 
            set => SetPropertyField(ref _collisions, value, nameof(Collisions)); 
        }
    }
}
