// Stand-in for Traysoft AddTapi.NET: a call and the event arguments that carry it.
using System;

namespace Traysoft.AddTapi
{
    public enum TapiCallDirection
    {
        Unknown = 0,
        Inbound = 1,
        Outbound = 2,
    }

    public class TapiCall
    {
        public TapiCall(TapiLine line, TapiCallDirection direction, string callerId, string calledId)
        {
            Line = line;
            Direction = direction;
            CallerID = callerId ?? string.Empty;
            CalledID = calledId ?? string.Empty;
        }

        public TapiLine Line { get; }

        public TapiCallDirection Direction { get; }

        public string CallerID { get; }

        public string CalledID { get; }

        public bool IsConnected { get; private set; } = true;

        public void Transfer(string number)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("The call is no longer connected.");
            }
            // This stub throws even while the call is connected, unlike AddTapi.NET, which
            // transfers the call to the given number.
            throw new InvalidOperationException("No telephony device is available to transfer the call.");
        }

        public void Disconnect()
        {
            // Only the flag changes in this stub; AddTapi.NET also drops the call on the telephony
            // device.
            IsConnected = false;
        }
    }

    public class TapiEventArgs : EventArgs
    {
        public TapiEventArgs(TapiLine line, TapiCall call)
        {
            Line = line;
            Call = call;
        }

        public TapiLine Line { get; }

        public TapiCall Call { get; }
    }

    public class TapiErrorEventArgs : EventArgs
    {
        public TapiErrorEventArgs(TapiLine line, int tapiError)
        {
            Line = line;
            TapiError = tapiError;
        }

        public TapiLine Line { get; }

        /// <summary>TAPI error code.</summary>
        public int TapiError { get; }
    }
}
