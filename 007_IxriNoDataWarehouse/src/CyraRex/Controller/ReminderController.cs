using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Controller;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Enum;
using System;
using System.Linq;
using IxriNo.DataWarehouse.Models.Storable.Generator;
using IxriNo.Core.Storing;


namespace CyraRex.Controller
{
    public static class ReminderController
    {
        #region create and store reminder for reminder settings

        public static void CreateAndStoreReminderForReminderSettings(DataCollection dataCollection,
                                                                     ReminderType type,
                                                                     string subject,
                                                                     DateTime? date,
                                                                     string details,
                                                                     SettingsReminderSettingName settingName,
                                                                     Process process = null,
                                                                     Person person = null,
                                                                     Process process2 = null,
                                                                     ArticleSummary articleSummary = null,
                                                                     ArticleInstance article = null)
        {
            Reminder reminder = CreateAndReturnReminderForReminderSettings(dataCollection,
                                                                           type,
                                                                           subject,
                                                                           date,
                                                                           details,
                                                                           settingName,
                                                                           process,
                                                                           person,
                                                                           process2,
                                                                           articleSummary,
                                                                           article);
            if(reminder != null)
            {
                dataCollection.Reminders.Add(reminder);
                dataCollection.Storables.Enqueue(reminder);
            }
        }

        public static void CreateAndStoreReminderForReminderSettings(DataCollection dataCollection,
                                                                     ReminderType type,
                                                                     string subject,
                                                                     DateTime? date,
                                                                     string details,
                                                                     SettingsReminderSettings setting,
                                                                     Process process = null,
                                                                     Person person = null,
                                                                     Process process2 = null,
                                                                     ArticleSummary articleSummary = null,
                                                                     ArticleInstance article = null)
        {
            Reminder reminder = CreateAndReturnReminderForReminderSettings(dataCollection,
                                                                           type,
                                                                           subject,
                                                                           date,
                                                                           details,
                                                                           setting,
                                                                           process,
                                                                           person,
                                                                           process2,
                                                                           articleSummary,
                                                                           article);
            if(reminder != null)
            {
                dataCollection.Reminders.Add(reminder);
                dataCollection.Storables.Enqueue(reminder);
            }
        }

        public static Reminder CreateAndReturnReminderForReminderSettings(DataCollection dataCollection,
                                                                          ReminderType type,
                                                                          string subject,
                                                                          DateTime? date,
                                                                          string details,
                                                                          SettingsReminderSettingName settingName,
                                                                          Process process = null,
                                                                          Person person = null,
                                                                          Process process2 = null,
                                                                          ArticleSummary articleSummary = null,
                                                                          ArticleInstance article = null)
        {
            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == settingName);

            return CreateAndReturnReminderForReminderSettings(dataCollection,
                                                              type,
                                                              subject,
                                                              date,
                                                              details,
                                                              setting,
                                                              process,
                                                              person,
                                                              process2,
                                                              articleSummary,
                                                              article);
        }

        public static Reminder CreateAndReturnReminderForReminderSettings(DataCollection dataCollection,
                                                                          ReminderType type,
                                                                          string subject,
                                                                          DateTime? date,
                                                                          string details,
                                                                          SettingsReminderSettings setting,
                                                                          Process process = null,
                                                                          Person person = null,
                                                                          Process process2 = null,
                                                                          ArticleSummary articleSummary = null,
                                                                          ArticleInstance article = null)
        {
            //Reminder erstellen
            if(setting == null || !setting.IsActive)
            {
                return null;
            }

            //Personen die benachrichtigt werden sollen holen
            StorableDictionary<PersonUser> forPersons = new StorableDictionary<PersonUser>();
            StorableDictionary<PersonUserGroup> forPersonUserGroups = new StorableDictionary<PersonUserGroup>();
            foreach(PersonUser personUser in dataCollection.PersonUser)
            {
                if(setting.PersonUserHashcodes.Contains(personUser.Hashcode))
                {
                    forPersons.Add(personUser);
                }
                else
                {
                    foreach(PersonUserGroup personUserGroup in personUser.PersonUserGroups)
                    {
                        if(setting.PersonUserGroupHashcodes.Contains(personUserGroup.Hashcode))
                        {
                            forPersons.Add(personUser);
                            forPersonUserGroups.Add(personUserGroup);
                            break;
                        }
                    }
                }
            }

            if(!date.HasValue)
            {
                //Datum in Setting gespeichert
                date = DateTime.Now.AddHours((double)setting.DueIn);
            }

            return CreateAndReturnReminder(dataCollection,
                                           type,
                                           subject,
                                           date.Value,
                                           details,
                                           forPersons,
                                           forPersonUserGroups,
                                           process, 
                                           person,
                                           process2,
                                           articleSummary,
                                           article,
                                           setting);
        }

        #endregion



        #region create and store reminder

        public static void CreateAndStoreReminder(DataCollection dataCollection,
                                                  ReminderType type,
                                                  string subject,
                                                  DateTime date,
                                                  string details,
                                                  StorableDictionary<PersonUser> forPersons = null,
                                                  StorableDictionary<PersonUserGroup> forPersonUserGroups = null,
                                                  Process process = null,
                                                  Person person = null,
                                                  Process process2 = null,
                                                  ArticleSummary articleSummary = null,
                                                  ArticleInstance article = null,
                                                  SettingsReminderSettings settings = null)
        {
            Reminder reminder = CreateAndReturnReminder(dataCollection,
                                                        type,
                                                        subject,
                                                        date,
                                                        details,
                                                        forPersons,
                                                        forPersonUserGroups,
                                                        process, 
                                                        person,
                                                        process2,
                                                        articleSummary,
                                                        article,
                                                        settings);

            if(reminder != null)
            {
                dataCollection.Reminders.Add(reminder);
                dataCollection.Storables.Enqueue(reminder);
            }
        }

        public static Reminder CreateAndReturnReminder(DataCollection dataCollection,
                                                       ReminderType type,
                                                       string subject,
                                                       DateTime date,
                                                       string details,
                                                       StorableDictionary<PersonUser> forPersons = null,
                                                       StorableDictionary<PersonUserGroup> forPersonUserGroups = null,
                                                       Process process = null,
                                                       Person person = null,
                                                       Process process2 = null,
                                                       ArticleSummary articleSummary = null,
                                                       ArticleInstance article = null,
                                                       SettingsReminderSettings settings = null)
        {
            if(string.IsNullOrWhiteSpace(subject))
            {
                return null;
            }

            if(forPersons == null)
            {
                forPersons = new StorableDictionary<PersonUser>();
            }

            Reminder reminder = new Reminder(type);
            reminder.Subject = subject;
            reminder.ForPersonUsers = forPersons;
            reminder.ForPersonUserGroups = forPersonUserGroups;
            reminder.Date = date;
            reminder.Details = details;
            reminder.Process = process;
            reminder.Process2 = process2;
            reminder.ArticleSummaryHashcode = (articleSummary != null) ? articleSummary.Hashcode : null;
            reminder.ArticleHashcode = (article != null) ? article.Hashcode : null;
            reminder.Person = person;
            reminder.ReminderStatus = ReminderStatus.Open;
            reminder.IsLoaded = true;

            if(settings?.SettingName.Value == "ARTICLE_TRANSLATION")
            {
                reminder.CompletionCondition = ReminderAutomaticCompletionCondition.ArticleIsChecked;
                reminder.CompletionConditionObjectHashcode = article?.SummaryHashcode;
            }

            if(settings?.SettingName.Value == "ORDER_WITHOUT_ORDER_CONFIRMATION")
            {
                reminder.CompletionCondition = ReminderAutomaticCompletionCondition.OrderHasConfirmation;
                reminder.CompletionConditionObjectHashcode = process2.Hashcode;
            }

            if(settings?.SettingName.Value == "RELEASESTATUS_CHANGED" || settings?.SettingName.Value == "POSITION_TECHNICAL_CHECKED")
            {
                reminder.CompletionCondition = ReminderAutomaticCompletionCondition.ReleaseStatusChanged;
            }

            return reminder;
        }

        #endregion

        public static Reminder CreateReminderSubjectAbsence(Process process)
        {
            Reminder reminder = new Reminder(ReminderType.Reminder);
            reminder.Subject = string.Format(Configuration.Instance.TranslationCollection.GetTranslation("ReminderSubjectAbsence"), process.AbsenceProcessType);
            reminder.Date = DateTime.Now;

            StringBuilder details = new StringBuilder();
            details.Append(Configuration.Instance.TranslationCollection.GetTranslation("FormStart"));
            details.AppendLine(string.Format(" {0}", process.FirstWorkingDay));
            details.Append(Configuration.Instance.TranslationCollection.GetTranslation("FormEnd"));
            details.AppendLine(string.Format(" {0}", process.LastWorkingDay));
            details.AppendLine();
            details.Append(process.Comment);
            reminder.Details = details.ToString();

            reminder.Process = process;
            reminder.Person = process.Person;

            reminder.ReminderStatus = ReminderStatus.Open;
            reminder.IsLoaded = true;
            return reminder;
        }

        public static void AutomaticCompletion(DataCollection dataCollection, ReminderAutomaticCompletionCondition condition, string objectHashcode)
        {
            foreach(Reminder reminder in dataCollection.Reminders.Where(r => r.CompletionCondition == condition && r.CompletionConditionObjectHashcode == objectHashcode))
            {
                if(reminder.ReminderStatus != ReminderStatus.Done)
                {
                    reminder.SetToDone();
                    StorableEventDispatcher.Invoke(null, reminder, EventType.Changed);
                }
            }
        }


        #region SendReminder

        public static void SendReminderPositionIsRequestable(DataCollection dataCollection, Process process)
        {
            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.PositionIsRequestable;
            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

            if(setting == null || !setting.IsActive || process == null || process.Positions == null)
            {
                return;
            }

            StringBuilder titleBuilder = new StringBuilder();
            string title = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderTitlePositionIsRequestable");
            string message = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderMessagePositionIsRequestable");
            titleBuilder.AppendLine(message);

            bool hasNoPosition = true;

            foreach(Position position in process.Positions)
            {
                if(position.IsRequestable && !position.IsRequestableDatabaseValue)
                {
                    hasNoPosition = false;
                    position.IsRequestableDatabaseValue = true;

                    string positionSubGroup = (position.PositionSubGroup == null) ? "-" : position.PositionSubGroup.Name;

                    titleBuilder.AppendLine(position.PosColumn + ": " + position.Name + " (" + positionSubGroup + ")");
                }
            }

            if(!hasNoPosition)
            {
                CreateAndStoreReminderForReminderSettings(dataCollection,
                                                          ReminderType.Reminder,
                                                          title,
                                                          null,
                                                          titleBuilder.ToString(),
                                                          reminderSettings,
                                                          process);
            }
        }

        public static void SendReminderAmountChangedForRequestedPosition(DataCollection dataCollection, Process process, Position position)
        {
            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.AmountChangeRequestedPosition;
            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

            if(setting == null || !setting.IsActive || process == null || position == null)
            {
                return;
            }

            StringBuilder titleBuilder = new StringBuilder();
            string title = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderAmountChangedRequestedPositionDetails");
            string message = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderAmountChangedRequestedPositionSubject");
            titleBuilder.AppendLine(title);

            bool hasNoPosition = true;


            if(position.ChargedAmountBefore2 != null && position.ChargedAmountBefore2 != position.ChargedAmount && ProcessController.GetAllConnectedOrders(dataCollection, position, true).Count > 0)
            {
                hasNoPosition = false;

                string positionSubGroup = (position.PositionSubGroup == null) ? "-" : position.PositionSubGroup.Name;

                if(position.ChargedAmount < position.OrderedQuantity)
                {   string positionsWrongAmount = "\n" + position.PosColumn + ": " + position.Name + " (" + positionSubGroup + ")";
                    throw new InvalidOperationException(string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ErrorChangeAmoundBelowOrderedAmount"),positionsWrongAmount));
                }
                titleBuilder.AppendLine(string.Format("{0}: {1} ({2}) {3} -> {4}", position.PosColumn, position.Name, positionSubGroup, position.ChargedAmountBefore2, position.ChargedAmount));
                position.ChargedAmountBefore2 = position.ChargedAmount;
            }

            if(!hasNoPosition)
            {
                CreateAndStoreReminderForReminderSettings(dataCollection,
                                                          ReminderType.Reminder,
                                                          message,
                                                          null,
                                                          titleBuilder.ToString(),
                                                          reminderSettings,
                                                          process);
            }
        }


        public static void SendNotificationForChangeOffer(DataCollection dataCollection, Process process, Process project)
        {
            List<Position> handledPositions = process.Positions.Where(p => p.CheckedTechnicallyChangeOffer && p.initialStatusCheckedTechnically != ReleaseStatus.ChangeOffer).ToList();


            if(handledPositions.Count() > 0)
            {
                SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.ChangeOfferSelected;
                string title = dataCollection.Configuration.TranslationCollection.GetTranslation("ReleaseStatusChangeOfferReminderHeadline");
                StringBuilder details = new StringBuilder();
                foreach(Position position in handledPositions)
                {
                    details.AppendLine(position.Name);
                }
                string about = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDetailsChangeOfferRequested"),process.Identifier) + "\n";
                string message = string.Format("{0}{1}", about, details);
                if(!String.IsNullOrEmpty(message))
                {
                    //Reminder anlegen
                    ReminderController.CreateAndStoreReminderForReminderSettings(dataCollection,
                                                                                 ReminderType.Notification,
                                                                                 title,
                                                                                 null,
                                                                                 message,
                                                                                 reminderSettings,
                                                                                 project);
                }
                handledPositions.ForEach(rp => rp.CheckedTechnicallyChangeOffer = false);
            }
        }

        public static void SendNotificationForPositionTechnicalChecked(DataCollection dataCollection, Process process, Process project)
        {
            List<Position> technicallyCheckedPositions = process.Positions.Where(p => p.IsCheckedTechnically == ReleaseStatus.Approval && p.IsCheckedTechnicallyDatabaseValue != ReleaseStatus.Approval).ToList();

            if(technicallyCheckedPositions.Count() > 0)
            {
                SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.PositionTechnicallyChecked;
                SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);
                string title = dataCollection.Configuration.TranslationCollection.GetTranslation("PositionTechnicalCheckedHeadline");
                StringBuilder details = new StringBuilder();
                foreach(Position position in technicallyCheckedPositions)
                {
                    details.AppendLine(position.Name);
                }
                string about = string.Format(dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderDetailsPositionTechnicalChecked"),process.Identifier) + "\n";
                string message = string.Format("{0}{1}", about, details);

                StorableDictionary<PersonUser> personReleaseStatusChange = dataCollection.PersonUser
                   .Where(u => ProcessController.CheckUserRightsforFinancialRelease(dataCollection, project, u))
                   .ToStorableDictionary();

                if(!String.IsNullOrEmpty(message) && personReleaseStatusChange.Count > 0)
                {
                    ReminderController.CreateAndStoreReminder(dataCollection,
                                                              ReminderType.Notification,
                                                              title,
                                                              DateTime.Now,
                                                              message,
                                                              personReleaseStatusChange,
                                                              null,
                                                              project,
                                                              null,
                                                              null,
                                                              null,
                                                              null,
                                                              setting);
                }
            }
        }

        public static void SendNotificationForOfferDocumentAddedToInquiry(DataCollection dataCollection,
                                                                          Process process)
        {
            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.OfferDocumentAddedToInquiry;
            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);
            string title = dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationForOfferDocumentAddedToInquirySubject");
            string message = dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationForOfferDocumentAddedToInquiryDetails") + process.Identifier;

            StorableDictionary<PersonUser> releasePersons = dataCollection.PersonUser.Where(u => ProcessController.CheckUserRightsforOrderRelease(dataCollection,process,u)).ToStorableDictionary();
           
            if(!String.IsNullOrEmpty(message) && releasePersons.Count > 0)
            {
                ReminderController.CreateAndStoreReminder(dataCollection,
                                                          ReminderType.Notification,
                                                          title,
                                                          DateTime.Now,
                                                          message,
                                                          releasePersons,
                                                          null,
                                                          process,
                                                          null,
                                                          null,
                                                          null,
                                                          null,
                                                          setting);
            }
        }

        public static void SendNotificationForArticleUsedAsPosition(DataCollection dataCollection, Position position)
        {
            if(dataCollection == null || position == null || position.Process == null)
            {
                return;
            }

            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.ArticleUsedAsPosition;
            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

            if(setting != null && position.ArticleSummary != null && position.ArticleSummary.Hashcode == setting.OwnerHashcode && position.Process != null)
            {
                Process order = position.Process;

                if(order.ProcessVariation == ProcessVariation.Confirmation)
                {
                    DateTime execution = DateTime.Now;

                    if(order.DeliveryDate != null && order.DeliveryDate.Value.Date > DateTime.Now.AddDays(1).Date)
                    {
                        execution = order.DeliveryDate.Value.AddDays(-1);
                    }

                    ArticleSummary articleSummary = position.ArticleSummary;
                    if(articleSummary != null)
                    {
                        string subject = dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationForArticleUsedAsPositionSubject");
                        string details = dataCollection.Configuration.TranslationCollection.GetTranslation("NotificationForArticleUsedAsPositionDetails");

                        subject = string.Format(subject, articleSummary.Name, position.ChargedAmount);
                        details = string.Format(details,
                                                articleSummary.Name,
                                                position.ChargedAmount,
                                                order.DeliveryDate?.ToString("dd.MM.yyyy"));

                        CreateAndStoreReminderForReminderSettings(dataCollection,
                                                                  ReminderType.Notification,
                                                                  subject,
                                                                  execution,
                                                                  details,
                                                                  reminderSettings,
                                                                  order,
                                                                  null,
                                                                  null,
                                                                  articleSummary,
                                                                  null);
                    }
                }
            }
        }

        public static Reminder PrepareProcessAccessRequestNotification(DataCollection dataCollection, Process process)
        {
            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.ProcessAccessRequest;
            SettingsReminderSettings setting = DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);
            string title = dataCollection.GetTranslation("NotificationProcessAccessRequestSubject");
            string message = dataCollection.GetTranslation("NotificationProcessAccessRequestDetails");
            message = string.Format(message, dataCollection.CurrentUser.ToString(), process.ToString());

            Reminder reminder = ReminderController.CreateAndReturnReminderForReminderSettings(dataCollection,
                                                                                              ReminderType.Notification,
                                                                                              title,
                                                                                              null,
                                                                                              message,
                                                                                              setting?.SettingName ?? reminderSettings,
                                                                                              process,
                                                                                              dataCollection.CurrentUser);


            if(reminder == null)
            {
                reminder = new Reminder();
                reminder.Subject = title;
                reminder.Details = message;
                reminder.Person = dataCollection.CurrentUser;
                reminder.Process = process;
                reminder.IsLoaded = true;
            }

            PersonUser projectManager = dataCollection.PersonUser[process.ProjectManager?.SourceHashcode];
            if(projectManager != null)
            {
                reminder.ForPersonUsers.Add(projectManager);
            }

            PersonUser orderAgent = dataCollection.PersonUser[process.Agent?.SourceHashcode];
            if(orderAgent != null)
            {
                reminder.ForPersonUsers.Add(orderAgent);
            }

            reminder.CompletionCondition = ReminderAutomaticCompletionCondition.GrantProcessAccess;

            return reminder;

        }

        public static void SendNotificationForProcessReturnDeliveryOverdue(DataCollection dataCollection, Process rootProcess, Process deliveryNote)
        {
            if(dataCollection == null || deliveryNote == null)
            {
                return;
            }

            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.ProcessReturnDeliveryOverdue;

            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

            if(setting != null)
            {
                DateTime timeOfExecution = DateTime.Now;
                string title = null;
                string details = null;

                if(deliveryNote.ProcessType.In(ProcessType.CharterProcess))
                {
                    title = dataCollection.GetTranslation("NotificationProcessCharterReturnDeliveryOverDueAutomationSubject");
                    details = dataCollection.GetTranslation("NotificationProcessCharterReturnDeliveryOverDueAutomationDetails");

                }
                else
                {
                    title = dataCollection.GetTranslation("NotificationProcessReturnDeliveryOverDueAutomationSubject");
                    details = dataCollection.GetTranslation("NotificationProcessReturnDeliveryOverDueAutomationDetails");
                }

                title = string.Format(title, deliveryNote.IdentifierAndEventName);
                details = string.Format(details, deliveryNote.IdentifierAndEventName, rootProcess?.IdentifierAndEventName ?? dataCollection.GetTranslation("Unknown"));

                CreateAndStoreReminderForReminderSettings(dataCollection,
                                                          ReminderType.Notification,
                                                          title,
                                                          timeOfExecution,
                                                          details,
                                                          reminderSettings,
                                                          rootProcess,
                                                          null,
                                                          deliveryNote,
                                                          null);
            }
        }

        public static void SendReminderForPausedPartialRuntimeInvoice(DataCollection dataCollection, Process process, BillingBasket billingBasket)
        {
            if(dataCollection == null || process == null || billingBasket == null)
            {
                return;
            }

            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.PausedPartialRuntimeInvoice;
            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

            if(setting != null)
            {
                DateTime timeOfExecution = DateTime.Now;
                string title = null;
                string details = null;

                title = dataCollection.GetTranslation("ReminderForPausedPartialRuntimeInvoiceSubject");
                details = dataCollection.GetTranslation("ReminderForPausedPartialRuntimeInvoiceDetails");

                details = string.Format(details, process.IdentifierAndEventName, billingBasket.Name, billingBasket.NextAutoInvoice.Value.ToShortDateString());

                PersonUser personUser = process.Agent != null ? DataCollection.CurrentInstance.GetPersonUser(process.Agent.SourceHashcode) : null;
                Person personCustomer = DataCollection.CurrentInstance.GetPersonCustomer(process.CustomerHashcode);

                CreateAndStoreReminder(dataCollection,
                                       ReminderType.Reminder,
                                       title,
                                       timeOfExecution,
                                       details,
                                       personUser?.SingleObjectToStorableDictionary(),
                                       null,
                                       process,
                                       personCustomer,
                                       null,
                                       null,
                                       null,
                                       setting);
            }
        }

        public static void SendNotificationForProcessAutomateOrderExpiringReminder(DataCollection dataCollection, Process order)
        {
            if(dataCollection == null || order == null)
            {
                return;
            }

            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.ProcessOrderExpiring;

            SettingsReminderSettings setting = dataCollection.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);

            if(setting != null)
            {
                DateTime timeOfExecution = DateTime.Now;
                string title = dataCollection.GetTranslation("NotificationProcessOrderExpiringReminderAutomationSubject");
                string details = dataCollection.GetTranslation("NotificationProcessOrderExpiringReminderAutomationDetails");

                title = string.Format(title, order.IdentifierAndEventName);
                details = string.Format(details, order.IdentifierAndEventName);
                CreateAndStoreReminderForReminderSettings(dataCollection,
                                                          ReminderType.Notification,
                                                          title,
                                                          timeOfExecution,
                                                          details,
                                                          reminderSettings,
                                                          order,
                                                          null,
                                                          null,
                                                          null,
                                                          null);
            }
        }

        #endregion

        public static void ConvertReminderToNotice(DataCollection dataCollection, Reminder reminder)
        {
            try
            {
                if(reminder.ReminderStatus == ReminderStatus.Done && !reminder.WasDone && reminder.Person != null && !string.IsNullOrEmpty(reminder.Person.Hashcode))
                {
                    //Ja -> Hinweis erzeugen
                    StoringProcessor.HandleStorable(new Notice()
                    {
                          IsLoaded = true,
                          OwnerHashcode = reminder.Person.Hashcode,
                          OwnerType = OwnerType.Person,
                          Subject = reminder.Subject,
                          Text = reminder.Details,
                          Date = reminder.Date
                    });
                }
                if(reminder.ReminderStatus == ReminderStatus.Done)
                {
                    reminder.WasDone = true;
                }
            }
            catch(Exception ex)
            {
                ex.Log();
            }
        }


        public static string GenerateNoticeHistoryText(DataCollection dataCollection, List<Notice> notices)
        {
            string text = "";

            if(notices != null && notices.Count > 0)
            {

                //Info anlegen
                List<ReminderNoticeHistoryHelper> helper = new List<ReminderNoticeHistoryHelper>();
                foreach(Notice notice in notices)
                {
                    ReminderNoticeHistoryHelper h = new ReminderNoticeHistoryHelper();
                    h.DateTime = notice.Created;
                    h.Subject = notice.Subject;
                    h.Details = notice.Text;
                    helper.Add(h);
                }

                //Sortieren nach DateTime
                helper = helper.OrderByDescending(h => h.DateTime).ToList();

                //Texte zusammenbauen
                StringBuilder reminderHistory = new StringBuilder();
                foreach(ReminderNoticeHistoryHelper h in helper)
                {
                    reminderHistory.Append(h.DateTime.ToString("dd.MM.yyyy"));
                    reminderHistory.Append(": ");
                    reminderHistory.AppendLine(h.Subject);
                    if(!String.IsNullOrEmpty(h.Details))
                    {
                        reminderHistory.AppendLine(h.Details);
                    }
                    reminderHistory.AppendLine("——————————————————");
                }
                text = reminderHistory.ToString();
            }
            return text;

        }

        public static async Task<bool> SynchronizeRemindersCalendar()
        {
            bool success = true;

            int limit = 9999;
            foreach (ReminderCategory reminderCategory in DataCollection.CurrentInstance.ReminderCategories.Where(rc => rc.UseMicrosoftCalendar).ToList())
            {
                try
                {
                    List<ReminderCategory> allReminderCategories = DataCollection.CurrentInstance.ReminderCategories.ToList();
                    List<Reminder> allReminders = DataCollection.CurrentInstance.Reminders.ToList();
                    List<Reminder> remindersOfCategoryLoaded = DataCollection.CurrentInstance.Reminders.Where(r => r.ReminderCategory == reminderCategory).ToList();
                    MicrosoftCalendarServiceController serviceController = new MicrosoftCalendarServiceController(reminderCategory.ClientId, reminderCategory.ClientSecretDecrypted, reminderCategory.TenantId);
                    await serviceController.SyncRemindersFromCalendarAsync(reminderCategory.UserAccount, reminderCategory.CalendarName, allReminderCategories, allReminders, remindersOfCategoryLoaded, limit);
                }
                catch (Exception ex)
                {
                    ExceptionLog.Log(DataCollection.CurrentInstance.GetTranslation("ErrorMessageMicrosoftCalendarIntegrationBroken"));
                    ex.Log();
                    success = false;
                }
            }
            return success;
        }

    }
}
