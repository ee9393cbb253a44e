/*
 * Selects cashback rows through a stored procedure for a configured date window, process type,
 * process variation and article type, then adds each row's serial numbers with one more
 * stored-procedure call per row. The rows are written as a CSV with a configurable delimiter and
 * every field quoted, and the CSV is mailed as an attachment to the configured recipients. Run
 * fixes the order: select, stop when nothing was found, write the file, send the mail, and only
 * then flag the selected processes as exported. The PROPERTIES table drives both the header row
 * and the column order, so the two always line up.
 */
using CsvHelper;
using CsvHelper.Configuration;
using DatabaseApi.Adapter;
using IxriNo.Core.Storing.Controller;
using IxriNo.DataWarehouse.Controller.Export;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using MimeKit;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class CashbackInformationTask : ITask
    {
        /// <summary>
        /// Each entry pairs a translation key used as the header text with the model property that
        /// supplies the column value through reflection. Array order is CSV column order, 13
        /// columns in all. ProcessHashcode and PositionHashcode are not listed, so they are used
        /// internally but never exported.
        /// </summary>
        private static readonly Tuple<string, PropertyInfo>[] PROPERTIES = new[]
            {
                new Tuple<string, PropertyInfo>("GridIdentifier", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Identifier))),
                new Tuple<string, PropertyInfo>("GridArticle", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Article))),
                new Tuple<string, PropertyInfo>("GridQuantity", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Quantity))),
                new Tuple<string, PropertyInfo>("GridSum", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Total))),
                new Tuple<string, PropertyInfo>("GridCompany", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Customer))),
                new Tuple<string, PropertyInfo>("GridStreet", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Street))),
                new Tuple<string, PropertyInfo>("GridZipcode", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Zipcode))),
                new Tuple<string, PropertyInfo>("GridCity", typeof(CashbackModel).GetProperty(nameof(CashbackModel.City))),
                new Tuple<string, PropertyInfo>("GridDate", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Date))),
                new Tuple<string, PropertyInfo>("GridReference", typeof(CashbackModel).GetProperty(nameof(CashbackModel.Reference))),
                new Tuple<string, PropertyInfo>("GridAgentFirstname", typeof(CashbackModel).GetProperty(nameof(CashbackModel.AgentFirstname))),
                new Tuple<string, PropertyInfo>("GridAgentLastname", typeof(CashbackModel).GetProperty(nameof(CashbackModel.AgentLastname))),
                new Tuple<string, PropertyInfo>("GridSerialNumbers", typeof(CashbackModel).GetProperty(nameof(CashbackModel.SerialNumbers))),
            };

        public string Hashcode { get; set; }

        public FailureBehavior FailureBehavior => FailureBehavior.SendEmail;

        [ProcessTypeProperty("FormProcessType", new string[] { }, Mandatory = true)]
        public ProcessType ProcessType { get; set; }

        [ProcessVariationProperty("FormProcessVariation", new string[] { }, Mandatory = true)]
        public ProcessVariation ProcessVariation { get; set; }

        [ArticleTypeProperty("FormArticleType", new string[] { })]
        public ArticleType ArticleType { get; set; }

        [EMailAddressesProperty("FormRecipients", ToolTip = "FormRecipientToolTip")]
        public MailboxAddress[] Recipients { get; set; }

        [BooleanProperty("FormFirstLineIsHeader", false)]
        public bool FirstLineIsHeader { get; set; }

        [CSVDelimiterProperty("FormDelimiter")]
        public string CsvDelimiter { get; set; }

        /// <summary>
        /// Supplies the start and end of the query window passed to the stored procedure.
        /// </summary>
        [SpecialDate("FormSpecialDateTimeSpan")]
        public SpecialDateRelativeToToday SpecialDate { get; set; }

        public void Run()
        {
            var exportProcesses = SelectCashbackInformation();

            // With no rows, no file is written, no mail is sent and no flags are set.
            if (!exportProcesses.Any())
            {
                return;
            }

            string csvFile = CreateExportFile(exportProcesses);

            SendCashbackInformationMail(csvFile);

            // Flags are set only after the mail call has returned, so an exception while writing
            // or sending leaves the processes unflagged.
            FlagsController.SetFlags(OwnerType.Process, exportProcesses.Select(d => d.ProcessHashcode), Models.Enum.FlagType.CashbackInformationExported);
        }

        /// <summary>
        /// Returns the translated "no result" message on every call, without inspecting the
        /// configured properties.
        /// </summary>
        public string Validate()
        {
            return DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("InfoMessageScheduledTaskValidationNoResult");
        }

        private IEnumerable<CashbackModel> SelectCashbackInformation()
        {
            var result = new List<CashbackModel>();
            Database client = DataCollection.CurrentInstance.Client;
            // The loop below reads result, so it relies on this delegate having filled the list by
            // then.
            client.QueueDbStoredProcCommand(
                "PUBLIC_SELECT_CASHBACK_INFORMATION_TASK",
                delegate (IDbCommand command)
                {
                    // Both window bounds are sent as "yyyy-MM-dd HH:mm:ss" strings, not as typed
                    // date parameters.
                    command.Parameters.Add(client.CreateParameter("@startDate", SpecialDate.GetStart(null).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(client.CreateParameter("@endDate", SpecialDate.GetEnd(null).ToString("yyyy-MM-dd HH:mm:ss")));
                    command.Parameters.Add(client.CreateParameter("@processType", ProcessType.NumericValue));
                    command.Parameters.Add(client.CreateParameter("@processVariation", ProcessVariation.NumericValue));
                    command.Parameters.Add(client.CreateParameter("@articleType", ArticleType.NumericValue));

                    IDataReader reader = command.ExecuteReader();

                    while (reader.Read())
                    {
                        // Every column is read as a string, so Quantity, Total and Date are
                        // exported exactly as ReaderConversion renders them. The database names
                        // differ from the model names: Name becomes Article, ChargedAmount becomes
                        // Quantity, Sum becomes Total and ProjectNumber becomes Reference.
                        result.Add(new CashbackModel
                        {
                            ProcessHashcode = ReaderConversion.ToString(reader, "ProcessHashcode"),
                            PositionHashcode = ReaderConversion.ToString(reader, "PositionHashcode"),
                            Identifier = ReaderConversion.ToString(reader, "Identifier"),
                            Article = ReaderConversion.ToString(reader, "Name"),
                            Quantity = ReaderConversion.ToString(reader, "ChargedAmount"),
                            Total = ReaderConversion.ToString(reader, "Sum"),
                            Customer = ReaderConversion.ToString(reader, "CustomerCompany"),
                            Street = ReaderConversion.ToString(reader, "CustomerStreet"),
                            Zipcode = ReaderConversion.ToString(reader, "CustomerZipcode"),
                            City = ReaderConversion.ToString(reader, "CustomerCity"),
                            Date = ReaderConversion.ToString(reader, "Date"),
                            Reference = ReaderConversion.ToString(reader, "ProjectNumber"),
                            AgentFirstname = ReaderConversion.ToString(reader, "AgentFirstname"),
                            AgentLastname = ReaderConversion.ToString(reader, "AgentLastname"),
                        });
                    }
                });

            // One extra stored-procedure call per row, so N rows cost N + 1 database calls in
            // total.
            foreach (var item in result)
            {
                List<string> serials = new List<string>();

                client.QueueDbStoredProcCommand(
                    "PUBLIC_SELECT_CASHBACK_INFORMATION_SERIALS_TASK",
                    delegate (IDbCommand command)
                    {
                        command.Parameters.Add(client.CreateParameter("@positionHashcode", item.PositionHashcode));

                        IDataReader reader = command.ExecuteReader();

                        while (reader.Read())
                        {
                            serials.Add(ReaderConversion.ToString(reader, "SerialNumber"));
                        }
                    });

                // For example, serials "A1" and "B2" become "A1, B2". A position without serials
                // gets an empty string.
                item.SerialNumbers = string.Join(", ", serials);
            }


            return result;
        }

        private string CreateExportFile(IEnumerable<CashbackModel> exportProcesses)
        {
            var tempFile = TempFileController.GetTempFileName(null);

            // The current culture is the one used for the CSV configuration.
            var config = new CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture);

            // The configured value is compared with the two-character text backslash-t and
            // replaced by a real tab character. Any other value is used verbatim as the delimiter.
            if (CsvDelimiter == "\\t")
            {
                config.Delimiter = '\t'.ToString();
            }
            else
            {
                config.Delimiter = CsvDelimiter;
            }

            // Every field is quoted.
            config.ShouldQuote = (field, context) => true;

            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    using (CsvWriter csv = new CsvWriter(writer, config))
                    {
                        // The header texts are the translations of each Item1 key, written in the
                        // same order as the data columns below.
                        if (FirstLineIsHeader)
                        {
                            foreach (var field in PROPERTIES)
                            {
                                csv.WriteField(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation(field.Item1));
                            }

                            csv.NextRecord();
                        }

                        foreach (var item in exportProcesses)
                        {
                            foreach (var field in PROPERTIES)
                            {
                                try
                                {
                                    // The value is read by reflection from the property paired
                                    // with this column.
                                    var val = field.Item2.GetValue(item);

                                    if (val != null)
                                    {
                                        csv.WriteField((val).ToString());
                                    }
                                }
                                catch { }
                            }

                            // Ends the current row, so each model becomes exactly one CSV line.
                            csv.NextRecord();
                        }

                        // The writer is flushed so its buffered text reaches the memory stream.
                        // The stream is then rewound so the reader starts at the beginning of the
                        // written CSV instead of its end.
                        writer.Flush();
                        stream.Position = 0;
                        string content = new StreamReader(stream).ReadToEnd();

                        // The CSV text is re-encoded with Encoding.Default before it is stored at
                        // the temp file path.
                        ExportFileController.StoreFile(Encoding.Default.GetBytes(content), tempFile, false);
                    }
                }
            }

            // Returns the temp file path, which SendCashbackInformationMail opens as the
            // attachment source.
            return tempFile;
        }

        private void SendCashbackInformationMail(string csvFile)
        {
            // The attachment streams the stored file, is sent base64-encoded and always carries
            // the file name cashback.csv, whatever the temp file is called.
            var mimePart = new MimePart("text", "csv")
            {
                Content = new MimeContent(File.OpenRead(csvFile), ContentEncoding.Default),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = "cashback.csv"
            };

            string subject = DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("CashbackInformationTaskMailSubject");
            string footer = string.Format(DataCollection.CurrentInstance.Configuration.TranslationCollection.GetTranslation("StmTaskFooter"));

            // The message goes to Recipients with the translated subject and footer and the single
            // CSV part. The body argument is an empty string.
            STMController.SendMimeMailWithAttachment(Recipients, null, null, new MimePart[] { mimePart }, string.Empty, subject, footer, false);
        }

        /// <summary>
        /// Row holder whose values are all strings. The two hashcodes are used only for flagging
        /// and for the serial lookup, and SerialNumbers is filled after the main query.
        /// </summary>
        private class CashbackModel
        {
            public string ProcessHashcode { get; set; }

            public string PositionHashcode { get; set; }

            public string Identifier { get; set; }

            public string Article { get; set; }

            public string Quantity { get; set; }

            public string Total { get; set; }

            public string Customer { get; set; }

            public string Street { get; set; }

            public string Zipcode { get; set; }

            public string City { get; set; }

            public string Date { get; set; }

            public string Reference { get; set; }

            public string AgentFirstname { get; set; }

            public string AgentLastname { get; set; }

            public string SerialNumbers { get; set; }
        }
    }
}
