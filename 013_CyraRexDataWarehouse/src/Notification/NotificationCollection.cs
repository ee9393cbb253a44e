/*
 * Holds one shared list of notifications and looks up message text by language and code. Callers
 * get the single object from Instance, fill it with Add or through the Notifications list, and
 * then read text with GetAt.
 */
using System;
using System.Collections.Generic;

namespace CyraRex.DataWarehouse.Notification
{
    [Serializable]
    public class NotificationCollection
    {
        private List<Notification> _notifications;
        private static NotificationCollection _instance;
        private NotificationCollection()
        {
            _notifications = new List<Notification>();
        }

        public void Add(Notification notification)
        {
            _notifications.Add(notification);
        }

        public string GetAt(NotificationLanguage language, string code)
        {
            string result = null;
            foreach (Notification notification in _notifications)
            {
                if (notification.Language == language)
                {
                    foreach (NotificationArea area in notification.NotificationArea)
                    {
                        foreach (NotificationCode message in area.Codes)
                        {
                            // The break leaves only the innermost loop, so the search continues
                            // through later areas and notifications and the last match wins; with
                            // no match, null is returned.
                            if (message.ID == code)
                            {
                                result = message.Message;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        public List<Notification> Notifications
        {
            get { return _notifications; }
        }

        public static NotificationCollection Instance()
        {
            // Created on the first call; every later call returns the same object.
            if (_instance == null)
            {
                _instance = new NotificationCollection();
            }
            return _instance;
        }
    }
}
