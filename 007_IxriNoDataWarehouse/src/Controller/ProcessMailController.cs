/*
 * Links mails to processes through ProcessMail records. A link is either stored at once or parked
 * in a static Waiting list until SaveFromWaitingList is called with the process's Hashcode.
 * Storing adds the link to dataCollection.ProcessMails and persists it through StoringProcessor,
 * skipping any process and mail pair already present there. Removal finds links by Hashcode, marks
 * them deleted and persists that state, while CloneForProcess copies the mail links of one process
 * to another.
 */
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;
using System.Linq;

namespace IxriNo.DataWarehouse.Controller
{
    public class ProcessMailController
    {
        /// <summary>
        /// Entries are matched later by Process.Hashcode; CreateNewProcessMail adds only links
        /// whose process is not null.
        /// </summary>
        public static List<ProcessMail> Waiting { get; set; } = new List<ProcessMail>();

        /// <summary>
        /// Returns null and does nothing when process or mail is null. store and putInWaitingList
        /// act independently: with both true, the link is stored now and also queued, and
        /// SaveFromWaitingList later skips it as already present.
        /// </summary>
        public static ProcessMail CreateNewProcessMail(DataCollection dataCollection, Process process, Mail mail, bool store, bool putInWaitingList)
        {
            if (process == null || mail == null)
                return null;

            var processMail = new ProcessMail();
            processMail.IsLoaded = true;
            processMail.Process = process;
            processMail.Mail = mail;

            if (store)
                ProcessMailController.StoreProcessMail(dataCollection, processMail);

            if (putInWaitingList)
                Waiting.Add(processMail);

            return processMail;
        }


        public static void SaveFromWaitingList(DataCollection dataCollection, string processHashcode)
        {
            // Stores each waiting link for the hashcode, then drops all of them from Waiting,
            // including those skipped as duplicates.
            foreach (var item in Waiting.Where(w => w.Process.Hashcode == processHashcode).ToList())
                StoreProcessMail(dataCollection, item);

            RemoveFromWaitingList(processHashcode);
        }
        private static void StoreProcessMail(DataCollection dataCollection, ProcessMail processMail)
        {
            // The duplicate check compares Process and Mail with ==, while RemoveProcessMail
            // matches by Hashcode.
            if (!dataCollection.ProcessMails.Any(pm => pm.Process == processMail.Process && pm.Mail == processMail.Mail))
            {
                dataCollection.ProcessMails.Add(processMail);
                StoringProcessor.HandleStorable(processMail);
            }
        }

        public static void RemoveFromWaitingList(string processHashcode)
        {
            Waiting.RemoveAll(w => w.Process.Hashcode == processHashcode);
        }

        public static void CloneForProcess(DataCollection dataCollection, Process sourceProcess, Process targetProcess)
        {
            // Creates stored links, not waiting ones, for each mail returned by
            // GetMailsForProcess; pairs already linked to the target are skipped by
            // StoreProcessMail.
            List<Mail> mails = dataCollection.GetMailsForProcess(sourceProcess.Hashcode);

            foreach(Mail mail in mails)
            {
                CreateNewProcessMail(dataCollection, targetProcess, mail, true, false);
            }
        }

        public static void RemoveProcessMail(DataCollection dataCollection, Process process, Mail mail)
        {
            if (process == null || mail == null)
                return;

            // ToList takes a snapshot of the matches so they can be removed from ProcessMails
            // inside the loop. Each removed link is flagged IsDeleted and passed to HandleStorable
            // so the deletion is persisted.
            foreach (var pm in dataCollection.ProcessMails.Where(pm => pm.Process != null && pm.Process.Hashcode == process.Hashcode && pm.Mail != null && pm.Mail.Hashcode == mail.Hashcode).ToList())
            {
                dataCollection.ProcessMails.Remove(pm);
                pm.IsDeleted = true;

                StoringProcessor.HandleStorable(pm);
            }
        }
    }
}
