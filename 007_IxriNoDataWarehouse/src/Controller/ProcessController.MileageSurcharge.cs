/*
 * Works out a surcharge rate from how much an article's mileage grew during a process, measured
 * against hours derived from the process's event days. It returns the baseline hours, the mileage
 * difference and the rate as out parameters.
 */
using System.Linq;
using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;
using IxriNo.DataWarehouse.Controller.NodeNetwork;

namespace IxriNo.DataWarehouse.Controller
{
    public partial class ProcessController
    {

        public static void CalculateSurchagePercentForMileageDifference
            (ArticleInstance articleInstance, Process process, decimal mileageOldValue, 
            out decimal regularUsingHours, out decimal mileageDiff, out decimal surchargePercent)
        {
            // Only event days that are not deleted count.
            var actualProcessDays = process.WorkingDays.Where(wd => wd.IsEventDay && !wd.IsDeleted).ToList().Count;

            regularUsingHours = actualProcessDays * 8;

            var higherUsingHours65km = actualProcessDays * 2 * 8;

            var actualMileage = articleInstance.Mileage;

            mileageDiff = actualMileage - mileageOldValue;


            surchargePercent = 0;

            // With 3 days the bounds are 24 and 48, so a difference of 30 gives 0.15.
            if(mileageDiff >= regularUsingHours && mileageDiff <= higherUsingHours65km)
            {
                surchargePercent = 0.15M;
            }

            // A difference of exactly 48 meets both checks, and this later one sets 0.30. Anything
            // under 24, including a negative difference, leaves the rate at 0.
            if (mileageDiff >= higherUsingHours65km )
            {
                surchargePercent = 0.30M;
            }

        }

    }

}
