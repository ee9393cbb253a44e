/*
 * CSV export row for incoming invoices; unlike most DTOs here it has no EntityDto base, and Betrag
 * is a string, so the caller decides its formatting.
 */
using System;

namespace RenreTra.TransferModels.DTOs.Export
{
    public class IncomingInvoiceCsvExportDto
    {
        public string Belegnummer { get; set; }
        public DateTime? Belegdatum { get; set; }
        public string Steuerschluessel { get; set; }
        public string Kostenstelle { get; set; }
        public string Betrag { get; set; }
    }
}
