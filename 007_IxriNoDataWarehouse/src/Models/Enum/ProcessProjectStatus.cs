/*
 * Defines nine project statuses as static instances numbered from 0 to 8, each with a translation
 * key. Undefined holds 0 and has an empty key, unlike the others.
 */
using System;

namespace IxriNo.DataWarehouse.Models.Enum
{
    public class ProcessProjectStatus : TranslatableEnum
    {
        public ProcessProjectStatus()
        {

        }

        /// <summary>
        /// The remaining statuses follow in numeric order: Requested, InPlanning, Confirmed,
        /// Preparing, InProcess, Invoiced and Finished, with Declined last at 8, so numeric order
        /// does not place Declined before the finished states.
        /// </summary>
        public static ProcessProjectStatus Undefined = new ProcessProjectStatus() { NumericValue = 0, TranslationKey = "" };
        public static ProcessProjectStatus Requested = new ProcessProjectStatus() { NumericValue = 1, TranslationKey = "ProcessProjectStatusRequested" };
        public static ProcessProjectStatus InPlanning = new ProcessProjectStatus() { NumericValue = 2, TranslationKey = "ProcessProjectStatusInPlanning" };
        public static ProcessProjectStatus Confirmed = new ProcessProjectStatus() { NumericValue = 3, TranslationKey = "ProcessProjectStatusConfirmed" };
        public static ProcessProjectStatus Preparing = new ProcessProjectStatus() { NumericValue = 4, TranslationKey = "ProcessProjectStatusPreparing" };
        public static ProcessProjectStatus InProcess = new ProcessProjectStatus() { NumericValue = 5, TranslationKey = "ProcessProjectStatusInProcess" };
        public static ProcessProjectStatus Invoiced = new ProcessProjectStatus() { NumericValue = 6, TranslationKey = "ProcessProjectStatusInvoiced" };
        public static ProcessProjectStatus Finished = new ProcessProjectStatus() { NumericValue = 7, TranslationKey = "ProcessProjectStatusFinished" };
        public static ProcessProjectStatus Declined = new ProcessProjectStatus() { NumericValue = 8, TranslationKey = "ProcessProjectStatusDeclined" };
    }
}
