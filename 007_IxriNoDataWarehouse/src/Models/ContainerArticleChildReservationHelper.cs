/*
 * Converts piece counts for available, booked and reserved stock into counts of containers by
 * dividing by ContainerAmount when it is positive. With a zero or negative ContainerAmount, the
 * raw piece counts are returned unchanged.
 */
namespace IxriNo.DataWarehouse.Models
{
    public class ContainerArticleChildReservationHelper
    {
        public string SummaryHashcode { get; set; }
        public decimal ContainerAmount { get; set; }
        public decimal Available { get; set; }
        public decimal ContainerAmountAvailable
        {
            get
            {
                decimal containerAmountAvailable = Available;
                // Available values of int.MaxValue or more are passed through undivided. For
                // example, Available 20 with ContainerAmount 4 gives 5, and the same 20 with
                // ContainerAmount 0 gives 20.
                if (ContainerAmount > decimal.Zero && containerAmountAvailable < int.MaxValue)
                {
                    containerAmountAvailable = Available / ContainerAmount;
                }
                return containerAmountAvailable;
            }
        }
        public decimal Booked { get; set; }
        public decimal ContainerAmountBooked
        {
            get
            {
                decimal containerAmountBooked = Booked;
                // No upper-bound check here, unlike the available case. The result is not rounded:
                // 7 booked with ContainerAmount 2 gives 3.5.
                if (ContainerAmount > decimal.Zero)
                {
                    containerAmountBooked = Booked / ContainerAmount;
                }
                return containerAmountBooked;
            }
        }
        public decimal Reserved { get; set; }
        public decimal ContainerAmountReserved
        {
            get
            {
                decimal containerAmountReserved = Reserved;
                // Same rule as booked: 9 reserved with ContainerAmount 3 gives 3, and with
                // ContainerAmount 0 stays 9.
                if (ContainerAmount > decimal.Zero)
                {
                    containerAmountReserved = Reserved / ContainerAmount;
                }
                return containerAmountReserved;
            }
        }
    }
}
