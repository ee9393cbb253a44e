using CsvHelper;
using CsvHelper.Configuration;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;
using MimeKit;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    /// <summary>
    /// Scheduled task that mails a CSV of opted-out customers to the configured recipients and then
    /// flags each of them so the next run skips them.
    /// </summary>
    public class EmailOptOutReportTask : ITask
    {
        private const string FILE_NAME = "Opt-Out-Report.csv";

        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.Default;

        [EMailAddressesProperty("FormRecipients", ToolTip = "FormRecipientToolTip")]
        public MailboxAddress[] Recipients { get; set; }

        public void Run()
        {
            List<Person> optOutPersonHashcodes = SelectOptOutPersonHashcodes();

            // No opted-out persons means no file, no mail and no flags for this run.
            if (!optOutPersonHashcodes.Any())
            {
                return;
            }

            // The query returns only hashcodes, so each person is loaded here to fill the customer
            // number and e-mail written to the report.
            optOutPersonHashcodes.ForEach(p => p.Load(true, false, false, false, false));

            string reportFilePath = CreateExportFile(optOutPersonHashcodes);

            SendMailWithAttachment(reportFilePath);

            // Flags are set only after the mail call returns, so if building or sending the report
            // throws, the same persons are reported again next run.
            FlagsController.SetFlags(OwnerType.Person, optOutPersonHashcodes.Select(p => p.Hashcode), FlagType.OptOutReportEmailSent);
        }

        public string Validate()
        {
            return DataWarehouse.Controller.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        /// <summary>
        /// Returns Person objects holding just the hashcode column of the stored procedure result.
        /// </summary>
        private List<Person> SelectOptOutPersonHashcodes()
        {
            var optOutPersons = new List<Person>();

            DataWarehouse.Controller.DataCollection.CurrentInstance.Client.QueueDbStoredProcCommand("PUBLIC_SELECT_OPT_OUT_REPORT_TASK", command =>
            {
                var dataReader = command.ExecuteReader();

                while (dataReader.Read())
                {
                    var optOutPerson = new Person();
                    optOutPerson.Hashcode = ReaderConversion.ToString(dataReader, "Hashcode");

                    optOutPersons.Add(optOutPerson);
                };
            });

            return optOutPersons;
        }

        private string CreateExportFile(List<Person> optOutPersons)
        {
            var filePath = TempFileController.GetTempFileName(null);

            var config = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);
            // Every field is quoted so values containing the delimiter or quotes stay in one
            // column.
            config.ShouldQuote = (field, context) => true;

            using (MemoryStream stream = new MemoryStream())
            using (var writer = new StreamWriter(stream))
            using (var csv = new CsvWriter(writer, config))
            {
                // Header texts come from the translation table, so column titles follow the
                // configured language.
                csv.WriteField(DataWarehouse.Controller.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("CustomerNumber"));
                csv.WriteField(DataWarehouse.Controller.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("Email"));
                csv.NextRecord();

                foreach (var person in optOutPersons)
                {
                    // A person whose fields fail to write is logged and skipped rather than
                    // aborting the whole report.
                    try
                    {
                        csv.WriteField(person.CustomerNumber);
                        csv.WriteField(person.Email);
                    }
                    catch (Exception ex)
                    {
                        ex.Log();
                    }
                    finally
                    {
                        // The record is always ended so a failed person still yields one line and
                        // later rows stay aligned.
                        csv.NextRecord();
                    }
                }

                // The writer buffers, so it must be flushed before rewinding the stream or the
                // tail of the CSV is lost.
                writer.Flush();
                stream.Position = 0;

                string reportFileContent = new StreamReader(stream).ReadToEnd();

                // The text is re-encoded with the system default code page before being stored to
                // the temp file.
                DataWarehouse.Controller.Export.ExportFileController.StoreFile(Encoding.Default.GetBytes(reportFileContent), filePath, false);
            }

            return filePath;
        }

        private void SendMailWithAttachment(string attachmentPath)
        {
            // The stored temp file is attached under the fixed name Opt-Out-Report.csv, whatever
            // the temp file is called.
            MimePart attachment = new MimePart("text", "csv")
            {
                Content = new MimeContent(File.OpenRead(attachmentPath), ContentEncoding.Default),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = FILE_NAME
            };

            string subject = DataWarehouse.Controller.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("EmailOptOutReportMailSubject");
            string body = string.Format(DataWarehouse.Controller.DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));

            STMController.SendMimeMailWithAttachment(Recipients, null, null, new MimePart[] { attachment }, string.Empty, subject, body, false);
        }
    }
}
