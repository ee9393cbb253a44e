/*
 * Event arguments carrying a single settable string, IncomingPhoneNumber.
 */
using System;

namespace IxriNo.DataWarehouse.Controller
{
 public class TAPIEventArgs : EventArgs
 {
  public string IncomingPhoneNumber { get; set; }
 }
}
