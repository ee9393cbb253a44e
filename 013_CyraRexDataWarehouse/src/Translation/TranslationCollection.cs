using System;
using System.Collections.Generic;
using CyraRex.DataWarehouse.Notification;

namespace CyraRex.DataWarehouse.Translation
{
    /// <summary>
    /// The texts of one language, read from and written to a ".lang" file with XmlSerializer.
    /// </summary>
    [Serializable]
    public class TranslationCollection
    {
        public string Language { get; set; }
        public List<NotificationCode> Notifications { get; set; }

        /// <summary>
        /// The message of the first entry with this code; an unknown code comes back as itself.
        /// </summary>
        public string GetTranslation(string code)
        {
            if (Notifications != null)
            {
                for (int i = 0; i < Notifications.Count; i++)
                {
                    if (Notifications[i].ID == code)
                    {
                        return Notifications[i].Message;
                    }
                }
            }

            return code;
        }
    }
}
