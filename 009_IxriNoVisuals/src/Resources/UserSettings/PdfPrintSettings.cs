using System;
using System.Collections.Generic;

namespace IxriNo.Visuals.Resources.UserSettings
{
    /// <summary>
    /// The settings of the PDF print control that are kept on this computer.
    /// </summary>
    [Serializable]
    public class PdfPrintSettings
    {
        public List<ProcessSetting> PreferredTemplateLanguages { get; set; } = new List<ProcessSetting>();
    }
}
