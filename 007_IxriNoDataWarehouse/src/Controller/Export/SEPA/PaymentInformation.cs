using System;

namespace IxriNo.DataWarehouse.Controller.Export.SEPA
{
    public class PaymentInformation
    {
        /// <summary>
        /// Credit-transfer and direct-debit blocks assign a fresh id in their constructors.
        /// </summary>
        public string PaymentInformationId { get; set; }

        public decimal CheckSum { get; set; }

        public PaymentTypeInformation PaymentTypeInformation { get; set; } = new PaymentTypeInformation();

        /// <summary>
        /// The execution date defaults to two days after the object is created, including the time
        /// of day, but only the date part is written.
        /// </summary>
        public DateTime ExecutionDate { get; set; } = DateTime.Now.AddDays(2);

    }
}
