using System;
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Notification
{
    /// <summary>
    /// The notification texts of one language, grouped in areas.
    /// </summary>
    [Serializable]
    public class Notification
    {
        public NotificationLanguage Language { get; set; }
        public List<NotificationArea> NotificationArea { get; set; }
    }
}
