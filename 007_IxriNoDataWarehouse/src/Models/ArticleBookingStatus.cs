/*
 * Holds one article's booked count together with the process, root process, process variation
 * number and working day it refers to.
 */
using IxriNo.DataWarehouse.Models.Storable;

namespace IxriNo.DataWarehouse.Models
{
    public class ArticleBookingStatus
    {
        public string ArticleHashcode;
        public int Booked;
        public string ProcessHashcode;
        public string RootProcessHashcode;
        public int ProcessVariation;
        public WorkingDay WorkingDay;
    }
}
