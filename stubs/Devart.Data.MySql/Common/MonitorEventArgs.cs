// Stand-in for Devart dotConnect for MySQL, handing on to MySqlConnector.
using System;

namespace Devart.Common
{
    /// <summary>
    /// One traced step of a database call, as a monitor reports it.
    /// </summary>
    public class MonitorEventArgs : EventArgs
    {
        public MonitorEventArgs(MonitorTracePoint tracePoint, string description, string extraInfo)
        {
            TracePoint = tracePoint;
            Description = description;
            ExtraInfo = extraInfo;
        }

        public MonitorTracePoint TracePoint { get; }

        public string Description { get; }

        public string ExtraInfo { get; }
    }

    public enum MonitorTracePoint
    {
        BeforeEvent,
    }
}
