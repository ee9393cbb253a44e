using System.Globalization;
using IxriNo.DataWarehouse;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Translation;
using System.Threading;

namespace IxriNo.Visuals.Controller
{
public static class CultureControls
    {
        /// <summary>
        /// Both overloads discard the culture and only apply it to the current thread.
        /// </summary>
        public static void InitializeCulture(DataCollection dataCollection)
        {
            InitializeCulture(dataCollection.Configuration);
        }

        public static void InitializeCulture(Configuration configuration)
        {
            GetInitializedCulture(configuration);
        }

        /// <summary>
        /// Builds a culture from the translation's ISO code, overlays the configured date patterns
        /// and separator, and sets it as the culture and UI culture of the calling thread only.
        /// </summary>
        public static CultureInfo GetInitializedCulture(Configuration configuration)
        {
            CultureInfo ci = new CultureInfo(configuration.TranslationCollection.IsoCode);
            ci.DateTimeFormat.ShortDatePattern = configuration.DateFormat.ShortDateFormat;
            ci.DateTimeFormat.LongDatePattern = configuration.DateFormat.DateFormat;
            ci.DateTimeFormat.DateSeparator = configuration.DateFormat.DateSeparator;
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            return ci;
        }
    }
}
