/*
 * Bills due long-term rentals for each non-blocked customer and links up to three configured
 * templates to any process that results. Run passes the three configured minimum values to
 * DeviceMovementController.HandleDueRentals, which may return a new process through its out
 * parameter. That process then gets template links, a release group summary in Comment3, and a
 * delivery date equal to its date before it is stored. Validate changes nothing and lists every
 * customer whose summed rental payment amounts are non-zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.STM;
using IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using DynamicConfiguration = IxriNo.DataWarehouse.Models.STM.DynamicConfiguration;
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Controller.STM.Tasks
{
    public class LongTermRentalsTask : ITask
    {
        public string Hashcode { get; set; }
        /// <summary>
        /// Optional. An empty value means this template is not linked. The same applies to the
        /// second and third template.
        /// </summary>
        [DynamicConfiguration.TemplateHashcodeProperty("FormTemplate", null, 3)]
        public string TemplateHashcode { get; set; }

        [DynamicConfiguration.TemplateHashcodeProperty("FormTemplate2", null, 3)]
        public string Template2Hashcode { get; set; }
        
        [DynamicConfiguration.TemplateHashcodeProperty("FormTemplate3", null, 3)]
        public string Template3Hashcode { get; set; }

        /// <summary>
        /// The three mandatory integers are passed to HandleDueRentals as minimum charge, minimum
        /// charge period and minimum period, in that order.
        /// </summary>
        [DynamicConfiguration.IntProperty("FormMinimumChargePeriod", Mandatory = true)]
        public int MinimumChargePeriod { get; set; }

        [DynamicConfiguration.IntProperty("FormMinimumPeriodRentCalculation", Mandatory = true)]
        public int MinimumPeriod { get; set; }

        [DynamicConfiguration.IntProperty("FormMinimumChargeNoPeriod", Mandatory = true)]
        public int MinimumCharge { get; set; }

        public Customer Customer { get; set; }
        public FailureBehavior FailureBehavior { get { return FailureBehavior.Ignore; } }


        public void Run()
        {
            DataCollection dataCollection = DataCollection.CurrentInstance;

            if(dataCollection == null || dataCollection.PersonCustomer == null || dataCollection.Templates == null) return;

            // Configured templates are collected in order 1, 2, 3, so linked templates keep that
            // order.
            List<Template> templates = new List<Template>();

            if (!string.IsNullOrEmpty(TemplateHashcode))
            {
                templates.Add(dataCollection.Templates[TemplateHashcode]);
            }

            if (!string.IsNullOrEmpty(Template2Hashcode))
            {
                templates.Add(dataCollection.Templates[Template2Hashcode]);
            }
            
            if (!string.IsNullOrEmpty(Template3Hashcode))
            {
                templates.Add(dataCollection.Templates[Template3Hashcode]);
            }

            // Iterates a snapshot of the customer list.
            foreach (Customer customer in dataCollection.PersonCustomer.ToList())
            {
                if (customer.Block) continue;
                Process process;
                // Each customer is handled on its own. A null process means nothing was produced
                // for this customer and the customer is skipped.
                DeviceMovementController.HandleDueRentals(dataCollection, customer, null, MinimumCharge, MinimumChargePeriod, MinimumPeriod, out process);
                if (process != null && templates.Count > 0)
                {
                    // Any earlier ProcessTemplates list on the process is replaced, so only the
                    // configured templates stay linked.
                    process.ProcessTemplates = new List<ProcessTemplate>();
                    foreach (Template template in templates)
                    {
                        ProcessTemplate pt = new ProcessTemplate();
                        // Each link is keyed by the process hashcode. It is added both to the
                        // process and to the global ProcessTemplates collection, and stored on its
                        // own.
                        pt.OwnerHashcode = process.Hashcode;
                        pt.TemplateHashcode = template.Hashcode;
                        process.ProcessTemplates.Add(pt);

                        DataCollection.CurrentInstance.ProcessTemplates.Add(pt);

                        StoringProcessor.HandleStorable(pt);
                    }
                }

                if(process != null)
                {
                    // generate summary
                    process.Comment3 = DeviceMovementController.GenerateReleaseGroupSummaryString(dataCollection, customer.Hashcode);
                    // The delivery date is set to the process date, and the confirmation check is
                    // marked complete before the process is stored.
                    process.DeliveryDate = process.Date;
                    process.ConfirmationCheckComplete = true;
                    // Storing happens last, so the Comment3 summary and the date and flag changes
                    // are persisted with the process.
                    StoringProcessor.HandleStorable(process);
                }
            }
        }

        public string Validate()
        {
            StringBuilder sb = new StringBuilder();
            DataCollection dataCollection = DataCollection.CurrentInstance;

            foreach (Customer customer in dataCollection.PersonCustomer.ToList())
            {
                // Amounts from all device movements of one customer are summed into this total.
                decimal overdueAmount = 0;
                foreach (DeviceMovement dm in dataCollection.GetDeviceMovementsForPerson(customer.Hashcode))
                {
                    decimal positionAmount = 0;
                    int fromPeriodNumber = 0;
                    // These are placeholder values. The out arguments overwrite them, while
                    // overDueStart is passed by value as the current time.
                    DateTime fromPeriodStart = DateTime.Now;
                    DateTime toPeriodStart = DateTime.Now;
                    DateTime overDueStart = DateTime.Now;
                    dm.GetRentalPaymentInformation(out positionAmount, out fromPeriodNumber, out fromPeriodStart,out toPeriodStart, overDueStart );
                    overdueAmount += positionAmount;
                }

                // The test is non-zero rather than positive, so negative totals are listed too.
                if (overdueAmount != 0)
                {
                    sb.Append(customer.ToString());
                    sb.Append(" (");
                    // Formatted with two decimals under the current culture. In en-US, 1234.5
                    // becomes "1,234.50", followed by the default currency symbol.
                    sb.Append(overdueAmount.ToString("N2"));
                    sb.Append(dataCollection.IxriNoSettings.DefaultCurrency.Symbol);
                    sb.Append(")");
                    sb.Append(Environment.NewLine);
                }
            }

            // Returns an empty string when no customer has a non-zero amount.
            return sb.ToString();
        }
    }

    /// <summary>
    /// Plain data holder: person, release group, rent start and end dates, amount and booking date.
    /// </summary>
    public class LongTermRentalPositionHelper
    {
        public Person Person { get; set; }
        public ReleaseGroup ReleaseGroup { get; set; }
        public DateTime RentStartDate { get; set; }
        public DateTime RentEndDate { get; set; }
        public int Amount { get; set; }
        public DateTime BookingDate { get; set; }
    }
}
