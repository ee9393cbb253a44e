using System;
using System.Xml.Serialization;

namespace IxriNo.Visuals.Resources.UserSettings
{
    /// <summary>
    /// A language chosen for the print templates: the combo box it is chosen in and the code of
    /// the chosen language. Only the language code is saved.
    /// </summary>
    [Serializable]
    public class ProcessSetting
    {
        /// <summary>
        /// The control that shows this setting; it tells the settings of several combo boxes apart.
        /// </summary>
        [XmlIgnore]
        public object Object { get; set; }

        public string LanguageCode { get; set; }
    }
}
