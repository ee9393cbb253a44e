// Stand-in for Traysoft AddTapi.NET: a line device. Without a telephony device no call can be placed.
using System;
using System.Collections.Generic;

namespace Traysoft.AddTapi
{
    public class TapiLine
    {
        public TapiLine(string name)
        {
            Name = name;
            Addresses = new List<TapiAddress>();
        }

        public string Name { get; }

        public bool IsOpen { get; private set; }

        public int RingsToAnswer { get; set; }

        public IList<TapiAddress> Addresses { get; }

        public void Open(bool monitorCalls, TapiMediaMode? mediaMode)
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        public TapiCall Dial(string number, bool waitForConnect)
        {
            return Dial(number, waitForConnect, TapiMediaMode.InteractiveVoice, null);
        }

        public TapiCall Dial(string number, bool waitForConnect, TapiMediaMode mediaMode, TapiAddress address)
        {
            if (!IsOpen)
            {
                throw new InvalidOperationException("Line " + Name + " is not open.");
            }
            // This stub refuses every dial on an open line, unlike AddTapi.NET, which places the
            // call and returns it.
            throw new InvalidOperationException("No telephony device is available to dial on line " + Name + ".");
        }
    }

    public class TapiAddress
    {
        public TapiAddress(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    public enum TapiMediaMode
    {
        Unknown = 0,
        InteractiveVoice = 4,
        AutomatedVoice = 8,
        DataModem = 16,
    }
}
