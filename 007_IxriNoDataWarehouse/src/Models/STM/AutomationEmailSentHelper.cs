/*
 * Packs a hashcode and an hours delay into one pipe-separated string and reads them back. For
 * example, hashcode "abc" with HoursDelay 24 serializes to "abc|24".
 */
using System;

namespace IxriNo.DataWarehouse.Models.STM
{
    public class AutomationEmailSentHelper
    {
        public bool IsSelected { get; set; }
        public string AutomationEmailTaskHashcode { get; set; }
        public string AutomationEmailName { get; set; }
        public int HoursDelay { get; set; }


        /// <summary>
        /// Only the hashcode and HoursDelay are written; IsSelected and AutomationEmailName are
        /// left out.
        /// </summary>
        public string Serialize()
        {
            return AutomationEmailTaskHashcode + "|" + this.HoursDelay.ToString();
        }

        public void Deserialize(string input)
        {
            var fields = input.Split(new char[] { '|' });
            // Input that does not split into exactly two fields leaves the object unchanged, and
            // int.Parse throws if the second field is not an integer.
            if(fields.Length == 2)
            {
                this.AutomationEmailTaskHashcode = fields[0];
                this.HoursDelay = int.Parse(fields[1]);
            }
        }

    }

}
