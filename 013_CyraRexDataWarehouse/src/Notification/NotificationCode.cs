using System;

namespace CyraRex.DataWarehouse.Notification
{
    /// <summary>
    /// One text and the code it is looked up by.
    /// </summary>
    [Serializable]
    public class NotificationCode
    {
        public string ID { get; set; }
        public string Message { get; set; }
    }
}
