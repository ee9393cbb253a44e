/*
 * Builds SEPA direct-debit and credit-transfer exports from processes, and checks whether
 * processes, persons and clients have the bank data they need. Invoices become direct debits, with
 * the client as creditor and the person as debitor; incoming invoices become credit transfers,
 * with the client paying the person. Each process yields one payment block holding one
 * transaction, filled with the parties, the amount, the remittance text and, for debits, the
 * mandate. When the GroupSEPAData setting is on, blocks that share the client-side IBAN are
 * merged. The export is serialized with XmlSerializer, stored as UTF-8, and the processes are then
 * flagged as exported.
 */
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using IxriNo.DataWarehouse.Models;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    public static class SEPAController
    {
        /// <summary>
        /// All is true for an empty sequence, and each process loads its person through the
        /// single-process overload.
        /// </summary>
        public static bool HasSEPAData(IEnumerable<Process> processes) {
            return processes.All(p => HasSEPAData(p));
        }

        /// <summary>
        /// Invoices, which become direct debits, need IBAN, BIC, mandate number and mandate date on
        /// the person; other variations need only IBAN and BIC. A person that cannot be found gives
        /// false.
        /// </summary>
        public static bool HasSEPAData(Process process, Person originalPerson = null) {
            if (originalPerson == null)
                originalPerson = DataCollection.CurrentInstance.GetPerson(process.Person?.SourceHashcode, true);
            if (originalPerson == null)
                return false;

            if (process.ProcessVariation == ProcessVariation.Invoice) {
                if (HasSEPAData(originalPerson) && !string.IsNullOrEmpty(originalPerson.BankSEPAMandateNumber))
                    return originalPerson.BankSEPAMandateDate.HasValue;
                return false;
            }
            else
                return HasSEPAData(originalPerson);
        }

        /// <summary>
        /// Sets the initiating name only when the export already has a header, and uses the company
        /// name without replacing newlines.
        /// </summary>
        public static void SetInitializingClient(SEPADirectDebitExport export, Client client) {
            if (export.Header != null)
                export.Header.InitiatingName = client.Company;
        }

        public static void SetInitializingClient(SEPACreditTransferExport export, Client client) {
            if (export.Header != null)
                export.Header.InitiatingName = client.Company;
        }

        public static void SetCreditor(DirectDebitPaymentInformation transaction, Client client) {
            // Only the exact Environment.NewLine sequence is replaced, so on Windows "A\r\nB"
            // becomes "A B" while a lone "\n" is kept.
            transaction.CreditorName = client.Company?.Replace(Environment.NewLine, " ");
            transaction.CreditorBIC = client.BankBIC;
            transaction.CreditorIBAN = client.BankIBAN;
            transaction.CreditorIdentifier = client.BankSEPAIdentifier;
        }

        public static void SetDebitor(CreditTransferPaymentInformation transaction, Client client)
        {
            transaction.DebitorName = client.Company?.Replace(Environment.NewLine, " ");
            transaction.DebitorBIC = client.BankBIC;
            transaction.DebitorIBAN = client.BankIBAN;
        }

        public static void SetDebitor(DirectDebitTransactionInformation transaction, Person person) {
            transaction.DebitorName = person.Company?.Replace(Environment.NewLine, " ");
            transaction.DebitorBIC = person.BankBIC;
            transaction.DebitorIBAN = person.BankIBAN;
        }

        /// <summary>
        /// Credit-transfer creditors use the person's Name, whereas direct-debit debitors use the
        /// person's Company.
        /// </summary>
        public static void SetCreditor(CreditTransferTransactionInformation transaction, Person person) {
            transaction.CreditorName = person.Name?.Replace(Environment.NewLine, " ");
            transaction.CreditorBIC = person.BankBIC;
            transaction.CreditorIBAN = person.BankIBAN;
        }

        public static void SetDebitor(DirectDebitTransactionInformation transaction, Client client) {
            transaction.DebitorName = client.Company?.Replace(Environment.NewLine, " ");
            transaction.DebitorBIC = client.BankBIC;
            transaction.DebitorIBAN = client.BankIBAN;
        }

        /// <summary>
        /// Serializes the runtime type of obj, so a null obj throws NullReferenceException. The
        /// bytes are decoded as UTF-8, which matches the StreamWriter's default encoding.
        /// </summary>
        public static string SerializeToString<T>(T obj)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(ms))
                {
                    XmlSerializer serializer = new XmlSerializer(obj.GetType());
                    serializer.Serialize(writer, obj);
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
        }

        /// <summary>
        /// Flags are set on every process passed in, including those the Invoice filter skipped,
        /// and only after StoreFile returns. An exception while storing leaves the processes
        /// unflagged.
        /// </summary>
        public static void CreateSEPADirectDebitExportFile(string fileName, IEnumerable<Process> data) {
            string export = SerializeToString(CreateSEPADirectDebitExport(data));
            FileController.StoreFile(Encoding.UTF8.GetBytes(export), fileName, false, FileOptions.None);
            FlagsController.SetFlags(data, FlagType.SEPAExport);
        }

        public static void CreateSEPACreditTransferExportFile(string fileName, IEnumerable<Process> data)
        {
            string export = SerializeToString(CreateSEPACreditTransferExport(data));
            FileController.StoreFile(Encoding.UTF8.GetBytes(export), fileName, false, FileOptions.None);
            FlagsController.SetFlags(data, FlagType.SEPAExport);
        }

        public static SEPADirectDebitExport CreateSEPADirectDebitExport(IEnumerable<Process> data) {
            var export = new SEPADirectDebitExport();
            SetInitializingClient(export, DataCollection.CurrentInstance.CurrentClient);

            // Only Invoice processes are exported, and each becomes its own payment block before
            // the optional grouping.
            foreach (var process in data.Where(p => p.ProcessVariation == ProcessVariation.Invoice)) {
                export.Payments.Add(CreateSEPADirectDebit(process));
            }

            if (DataCollection.CurrentInstance.IxriNoSettings.GroupSEPAData)
                GroupSepaExport(export);

            return export;
        }

        public static SEPACreditTransferExport CreateSEPACreditTransferExport(IEnumerable<Process> data)
        {
            var export = new SEPACreditTransferExport();
            SetInitializingClient(export, DataCollection.CurrentInstance.CurrentClient);

            // Only IncomingInvoice processes are exported here.
            foreach (var process in data.Where(p => p.ProcessVariation == ProcessVariation.IncomingInvoice))
            {
                export.Payments.Add(CreateSEPACreditTransfer(process));
            }

            if (DataCollection.CurrentInstance.IxriNoSettings.GroupSEPAData)
                GroupSepaExport(export);

            return export;
        }

        private static void SetPaymentData(TransactionInformation paymentInfo, Process process)
        {
            // Währungsbetrag
            paymentInfo.Currency = process.Currency;
            // The Sum setter rounds the total, so 97.005 + 2.5 = 99.505 is stored as 99.50.
            paymentInfo.Sum = process.TotalPrecalculated + process.SkontoPrecalculated;

            // Reference:
            OwnerType ownerType = OwnerType.GetTypeForObject(DataCollection.CurrentInstance.Configuration, process, false);
            // Only text properties that belong directly to this process type, not to a
            // sub-object, can be used as placeholders in the reference.
            List<Property> exportableProperties = DataCollection.CurrentInstance.ExportableProperties.Where(ep => ep.ContentType == Property.PropertyContentType.String && ep.OwnerType == ownerType && string.IsNullOrEmpty(ep.SubObject)).ToList();

            var textReplacements = new TextReplacementList();
            foreach (var exportableProperty in exportableProperties)
            {
                // A null property value is replaced by an empty string.
                string content = process.GetProperty(exportableProperty.PropertyName)?.ToString() ?? string.Empty;
                textReplacements.Add(exportableProperty.RtfPlaceholder, content);
            }

            // Each placeholder in the SEPAReasonFormat setting is replaced by the process's value
            // of the matching string property.
            paymentInfo.Reason = textReplacements.Replace(DataCollection.CurrentInstance.IxriNoSettings.SEPAReasonFormat);

            paymentInfo.EndToEndId = process.Identifier;

            // Mandate data for direct debits comes from the PersonCustomer entry, not from the
            // Person checked in HasSEPAData. With no entry, MandateId becomes null; without a
            // mandate date, DateOfSignature stays default.
            if (paymentInfo is DirectDebitTransactionInformation ddi)
            {
                if (!string.IsNullOrEmpty(process.Person?.SourceHashcode))
                {
                    Customer cust = DataCollection.CurrentInstance.PersonCustomer[process.Person.SourceHashcode];
                    if (cust != null && cust.BankSEPAMandateDate != null)
                    {
                        ddi.DateOfSignature = cust.BankSEPAMandateDate.Value;
                    }
                    ddi.MandateId = cust?.BankSEPAMandateNumber;
                }
            }
        }

        /// <summary>
        /// The client pays, so it is set as debitor of the block, and the person is the creditor of
        /// the single transaction. incomingInvoice.Person must be set.
        /// </summary>
        private static CreditTransferPaymentInformation CreateSEPACreditTransfer(Process incomingInvoice)
        {
            var export = new CreditTransferPaymentInformation();
            var transactionInformation = new CreditTransferTransactionInformation();
            export.Transactions.Add(transactionInformation);
            SetDebitor(export, incomingInvoice.Client);
            SetCreditor(transactionInformation, DataCollection.CurrentInstance.GetPerson(incomingInvoice.Person.SourceHashcode, true));
            SetPaymentData(transactionInformation, incomingInvoice);
            // CheckSum is copied after SetPaymentData has set Sum; copying it earlier would give
            // 0.
            export.CheckSum = transactionInformation.Sum;

            return export;
        }

        /// <summary>
        /// Mirrors the credit transfer: the client is creditor of the block and the person is
        /// debitor of the transaction.
        /// </summary>
        private static DirectDebitPaymentInformation CreateSEPADirectDebit(Process invoice) {
            var export = new DirectDebitPaymentInformation();
            var transactionInformation = new DirectDebitTransactionInformation();
            export.Transactions.Add(transactionInformation);
            SetCreditor(export, invoice.Client);
            SetDebitor(transactionInformation, DataCollection.CurrentInstance.GetPerson(invoice.Person.SourceHashcode, true));
            SetPaymentData(transactionInformation, invoice);
            export.CheckSum = transactionInformation.Sum;

            return export;
        }

        public static bool UserHasSEPAData(IEnumerable<Process> processes) {
            // Checks the client of every process, and is true for an empty sequence.
            return processes.All(p => UserHasSEPAData(p.Client));
        }

        public static bool HasSEPAData(Person person) {
            return !string.IsNullOrEmpty(person.BankIBAN) && !string.IsNullOrEmpty(person.BankBIC);
        }

        public static bool UserHasSEPAData(Client client) {
            return !string.IsNullOrEmpty(client.BankIBAN) && !string.IsNullOrEmpty(client.BankBIC);
        }

        public static bool IsPersonBlocked(Person originalPerson) {
            // A missing person counts as blocked.
            bool personBlocked = true;
            if (originalPerson != null)
                personBlocked = originalPerson.Block;
            return personBlocked;
        }

        /// <summary>
        /// Dunning is possible only when DunningBlockInfo is null or empty.
        /// </summary>
        public static bool IsDunningPossible(Process process) {
            return String.IsNullOrEmpty(process.DunningBlockInfo);
        }

        /// <summary>
        /// Merges blocks with the same DebitorIBAN into the first block of each group, which keeps
        /// its id, parties and execution date and takes all the transactions; CheckSum is then
        /// recomputed. For example, blocks A 10.00, A 5.50 and B 7.00 become A with two
        /// transactions and 15.50, and B with 7.00. Groups follow first-occurrence order, and a
        /// null IBAN forms its own group.
        /// </summary>
        public static void GroupSepaExport(SEPACreditTransferExport export)
        {
            var paymentInformations = new List<CreditTransferPaymentInformation>();
            foreach (var pmtinfs in export.Payments.GroupBy(pmtinf => pmtinf.DebitorIBAN))
            {
                var pmtinfsList = pmtinfs.ToList();
                var first = pmtinfsList.First();
                first.Transactions = pmtinfsList.SelectMany(p => p.Transactions).ToList();
                first.CheckSum = first.Transactions.Sum(tr => tr.Sum);
                paymentInformations.Add(first);
            }
            export.Payments = paymentInformations;
        }

        /// <summary>
        /// Same merge for direct debits, keyed on CreditorIBAN.
        /// </summary>
        public static void GroupSepaExport(SEPADirectDebitExport export)
        {
            var paymentInformations = new List<DirectDebitPaymentInformation>();
            foreach (var pmtinfs in export.Payments.GroupBy(pmtinf => pmtinf.CreditorIBAN))
            {
                var pmtinfsList = pmtinfs.ToList();
                var first = pmtinfsList.First();
                first.Transactions = pmtinfsList.SelectMany(p => p.Transactions).ToList();
                first.CheckSum = first.Transactions.Sum(tr => tr.Sum);
                paymentInformations.Add(first);
            }
            export.Payments = paymentInformations;
        }
    }
}
