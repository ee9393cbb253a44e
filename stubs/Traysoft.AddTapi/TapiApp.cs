// Stand-in for Traysoft AddTapi.NET: the TAPI session. This machine has no telephony service, so it reports no lines and raises no events.
using System;
using System.Collections.Generic;

namespace Traysoft.AddTapi
{
    public static class TapiApp
    {
        private static readonly List<TapiLine> _lines = new List<TapiLine>();

        public static string SerialNumber { get; set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>Lines offered by the telephony service; empty without one.</summary>
        public static IList<TapiLine> Lines => _lines.AsReadOnly();

        public static event EventHandler<TapiErrorEventArgs> TapiError;
        public static event EventHandler<TapiEventArgs> IncomingCall;
        public static event EventHandler<TapiEventArgs> OutgoingCall;
        public static event EventHandler<TapiEventArgs> CallConnected;
        public static event EventHandler<TapiEventArgs> CallDisconnected;
        public static event EventHandler<TapiEventArgs> LineClosed;
        public static event EventHandler<TapiEventArgs> LineRemoved;

        public static void Initialize(string applicationName)
        {
            IsInitialized = true;
        }

        /// <summary>Closes every open line and ends the session; event handlers are dropped.</summary>
        public static void Shutdown()
        {
            foreach (var line in _lines)
            {
                if (line.IsOpen) line.Close();
            }
            _lines.Clear();
            TapiError = null;
            IncomingCall = null;
            OutgoingCall = null;
            CallConnected = null;
            CallDisconnected = null;
            LineClosed = null;
            LineRemoved = null;
            IsInitialized = false;
        }
    }
}
