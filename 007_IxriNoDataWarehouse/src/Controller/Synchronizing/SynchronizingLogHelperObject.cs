/*
 * Holds one synchronization log entry as four settable text fields: user, hashcode, object and
 * action.
 */
using System;

namespace IxriNo.DataWarehouse.Controller.Synchronizing
{
   public class SynchronizingLogHelperObject
   {
       public string User { get; set; }
       public string Hashcode { get; set; }
       public string Object { get; set; }
       public string Action { get; set; }
   }
}
