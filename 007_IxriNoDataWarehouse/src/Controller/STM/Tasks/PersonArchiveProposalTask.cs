/*
 * Notifies that customers may be archived when they have had no process activity for a configured
 * number of days. Run skips customers created after the cutoff and customers that are neither a
 * person nor a company. It then loads the customer's processes and takes the latest Changed time
 * among them. CreateNotification stores a reminder under the PersonArchiveProposal setting with
 * the customer's name and last activity date, or "-" when there are no processes.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using DynamicConfiguration = IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;
using CyraRex.Controller;
using IxriNo.DataWarehouse.Controller.Filter;

using System;
namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    ///<summary>
    /// Infoe when a person's last Process was longer that the given value in the past.
    /// DO NOT SET TO ARCHIVED
    ///</summary>
    public class PersonArchiveProposalTask : ITask
    {
        #region ITask-Implementation

        public string Hashcode { get; set; }

        [DynamicConfiguration.IntProperty("FormDaysInaktive")]
        public int DaysInactive { get; set; }

        public FailureBehavior FailureBehavior { get { return FailureBehavior.Ignore; } }

        public void Run()
        {
            DataCollection dataCollection = DataCollection.CurrentInstance;

            if (dataCollection == null || dataCollection.PersonCustomer == null || dataCollection.Processes == null) return;

            // The cutoff is DaysInactive days back from now. With 365, only customers created
            // before this moment a year ago, and idle since then, are reported.
            DateTime compareDateTime = DateTime.Now.AddDays(DaysInactive * -1);

            foreach (Person customer in dataCollection.PersonCustomer)
            {
                // A customer created exactly at the cutoff is still checked, because the test is
                // strictly later.
                if (customer.Created > compareDateTime) continue; // customer has been created recently, don't propose to archive

                if(customer.PersonVariation != PersonVariation.Person && customer.PersonVariation != PersonVariation.Company)
                    continue; // only allow Person and Company (avoid agents, shippinginformation...)

                int count;

                // The customer is passed as a filter argument, so that customer's processes are
                // loaded before the in-memory Processes list is read.
                ProcessSqlFilter.Filter(dataCollection, null, false, false, false, false, null, customer, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 0, null, null, null, null, null, null, null, null, out count);

                // Processes are tied to the customer through the process person's SourceHashcode.
                List<Process> processesPerson = dataCollection.Processes.Where(p => p.Person != null && p.Person.SourceHashcode == customer.Hashcode).ToList();

                if (processesPerson == null || processesPerson.Count == 0)
                {
                    // Customer does not have a process, suggest to archive
                    CreateNotification(dataCollection, customer);
                }
                else
                {
                    // The newest Changed time is used. With processes changed 400 and 20 days ago
                    // and a 365-day cutoff, lastActive is 20 days ago and no notification is made.
                    DateTime lastActive = processesPerson.OrderByDescending(p => p.Changed).FirstOrDefault().Changed;
                    // The test is strict, so activity exactly at the cutoff does not trigger a
                    // notification.
                    if (lastActive < compareDateTime)
                    {
                        CreateNotification(dataCollection, customer, lastActive);
                    }
                }
            }
        }

        /// <summary>
        /// lastActive is omitted for customers without processes. The details then show "-" instead
        /// of a date.
        /// </summary>
        private void CreateNotification(DataCollection dataCollection, Person person, DateTime? lastActive = null)
        {
            string subject = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderPersonArchiveProposalSubject");
            string details = dataCollection.Configuration.TranslationCollection.GetTranslation("ReminderPersonArchiveProposalDetails");
            string lastActiveString = "-";
            if (lastActive != null)
            {
                lastActiveString = lastActive.Value.ToShortDateString();
            }
            // The details template receives the company/first/last name as {0} and the short-date
            // last activity as {1}.
            details = string.Format(details, person.CompanyFirstnameLastname, lastActiveString);
            SettingsReminderSettingName reminderSettings = SettingsReminderSettingName.PersonArchiveProposal;
            SettingsReminderSettings useSettings = DataCollection.CurrentInstance.SettingsReminderSettings.FirstOrDefault(s => s.SettingName == reminderSettings);
            
            // The person is passed as the related object of the reminder.
            ReminderController.CreateAndStoreReminderForReminderSettings(DataCollection.CurrentInstance, ReminderType.Notification, subject, null, details, useSettings.SettingName, null, person, null, null, null);
        }

        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        #endregion
    }
}
