using RenreTra.TransferModels.Attributes;
using RenreTra.TransferModels.Base;
using System;

namespace RenreTra.TransferModels.DTOs
{
	/// <summary>
	/// Partner who pays for a process or project over a date range at a daily rate.
	/// </summary>
	public class ProcessBillingCustomerDto: EntityDto
    {
        /// <summary>
        /// Link fields and amounts are skipped by the default partner import and export, so only
        /// the partner data moves there.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ProcessHashcode { get; set; }

        /// <summary>
        /// Project link; also skipped by the default partner import and export.
        /// </summary>
        [Import(cascadeConvert: true)]
        [Export(cascadeConvert: false)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public string ProcessProjectHashcode { get; set; }

        /// <summary>
        /// Customer
        /// </summary>
        [Import(cascadeExport: true)]
        [Export(cascadeConvert: true)]
        public PersonDto Customer { get; set; }

        /// <summary>
        /// Start of period
        /// </summary>
        [Import]
        [Export]
        public DateTime StartDate { get; set; }

        /// <summary>
        /// End of period
        /// </summary>
        [Import]
        [Export]
        public DateTime EndDate { get; set; }

        /// <summary>
        /// Amount to bill per day if full paying is selected
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal AmountPerDayFullPaying { get; set; }

        /// <summary>
        /// Amount to bill per day if different paying is selected
        /// </summary>
        [Import]
        [Export]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public decimal AmountPerDayDifferentPaying { get; set; }


        /// <summary>
        /// Define wether the partner wants the invoice via sepa
        /// </summary>
        [Import(cascadeConvert: false)]
        [Export(cascadeConvert: false)]
        [IgnoredOnBaseImportExport(Constants.IgnoreFlag.DefaultPartnerImportExport)]
        public bool IsSepa { get; set; }

        /// <summary>
        /// comment for partner
        /// </summary>
        [Import]
        [Export]
        public string Comment { get; set; }
    }
}
