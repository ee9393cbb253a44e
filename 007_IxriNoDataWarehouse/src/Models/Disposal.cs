/*
 * Plain record of one date with five integer counts: charged, reserved, booked, rented and
 * missing.
 */
using System;

namespace IxriNo.DataWarehouse.Models
{
    public class Disposal
    {
        public DateTime Date { get; set; }
        public int Charged { get; set; }
        public int Reserved { get; set; }
        public int Booked { get; set; }
        public int Rented { get; set; }
        public int Missing { get; set; }
    }
}
