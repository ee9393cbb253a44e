/*
 * One named group of notification codes within a language's notification set.
 */
using System;
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Notification
{
    [Serializable]
    public class NotificationArea
    {
        public string Name { get; set; }
        public List<NotificationCode> Codes { get; set; }
    }
}
