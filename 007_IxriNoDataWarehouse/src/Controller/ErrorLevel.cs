/*
 * Bit flags for error severity, so levels can be combined and tested.
 */
using System;

namespace IxriNo.DataWarehouse.Controller
{
    [Flags]
    public enum ErrorLevel
    {
        None = 0,
        Info = 1,
        Warning = 2,
        Error = 4,
        Exception = 8
    }
}
