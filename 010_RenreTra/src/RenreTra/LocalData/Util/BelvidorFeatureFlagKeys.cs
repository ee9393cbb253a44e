/*
 * Holds string constants that name feature flags and session-store entries, so every caller uses
 * the same spelling of each key. Feature flag keys form a dot-separated hierarchy under the
 * "BelviDor" prefix. Session keys sit in a separate class, with a nested group for two view
 * settings.
 */
using System;

namespace RenreTra.LocalData.Util
{
    /// <summary>
    /// These are const fields, so their values are copied into each calling assembly at compile
    /// time, and changing a value means rebuilding every assembly that uses it.
    /// </summary>
    public static class BelvidorFeatureFlagKeys
    {
        public const string BELVIDOR_ARCTILES = "BelviDor.Articles";

        public const string BELVIDOR_CUSTOMERS = "BelviDor.Customers";
        public const string BELVIDOR_SUPPLIERS = "BelviDor.Suppliers";
        public const string BELVIDOR_INVENTORIES = "BelviDor.Inventories";

        public const string BELVIDOR_MONITORS = "BelviDor.Monitors";
        /// <summary>
        /// Child flags use the parent key plus a dot-separated suffix, such as "BelviDor.Monitors" and
        /// "BelviDor.Monitors.TimeClock".
        /// </summary>
        public const string BELVIDOR_MONITORS_TIMECLOCK = "BelviDor.Monitors.TimeClock";
        public const string BELVIDOR_MONITORS_TEAMDASCHBOARD = "BelviDor.Monitors.TeamDashboard";

        public const string BELVIDOR_PROCESSES = "BelviDor.Processes";

        public const string BELVIDOR_PAYMENTS = "BelviDor.Payments";

        public const string BELVIDOR_REMINDERS = "BelviDor.Reminders";

        public const string BELVIDOR_ARTICLELOCATIONPROTOCOLS = "BelviDor.ArticleLocationProtocols";
        
        public const string BELVIDOR_SETTINGS = "BelviDor.Settings";
        public const string BELVIDOR_SETTINGS_SMTP = "BelviDor.Settings.SMTP";
        public const string BELVIDOR_SETTINGS_TEMPLATES = "BelviDor.Settings.Templates";
        
        public const string BELVIDOR_RESOURCES = "BelviDor.Resources";
        public const string BELVIDOR_RESOURCES_CREW = "BelviDor.Resources.Crew";
        public const string BELVIDOR_RESOURCES_ARTICLEGROUPS = "BelviDor.Resources.ArticleGroups";
        public const string BELVIDOR_RESOURCES_PERSONGROUPS = "BelviDor.Resources.PersonGroups";

        /// <summary>
        /// TimeTrackings has the most child keys, five in all. Each child adds one suffix to the
        /// parent key.
        /// </summary>
        public const string BELVIDOR_TIMETRACKINGS = "BelviDor.TimeTrackings";
        public const string BELVIDOR_TIMETRACKINGS_PRESETS = "BelviDor.TimeTrackings.Presets";
        public const string BELVIDOR_TIMETRACKINGS_EDITOR = "BelviDor.TimeTrackings.Editor";
        public const string BELVIDOR_TIMETRACKINGS_STOPWATCH = "BelviDor.TimeTrackings.Stopwatch";
        public const string BELVIDOR_TIMETRACKINGS_REPORTS = "BelviDor.TimeTrackings.Reports";
        public const string BELVIDOR_TIMETRACKINGS_MASSENTRY = "BelviDor.TimeTrackings.MassEntry";
    }

    /// <summary>
    /// These values carry no "BelviDor." prefix, so no session key can equal a feature flag key.
    /// </summary>
    public static class SessionStoreKeys
    {
        /// <summary>
        /// The stored key "BelvidorToken" differs in case from the constant name, so a token saved
        /// earlier is found only while this value stays unchanged.
        /// </summary>
        public const string BelviDorToken = "BelvidorToken";

        /// <summary>
        /// Callers reach these keys through the nested name, as in
        /// SessionStoreKeys.TtpSettings.Summarize.
        /// </summary>
        public static class TtpSettings
        {
            /// <summary>
            /// Obsolete without the error argument gives a compiler warning, not an error, at each
            /// use, so existing callers still build.
            /// </summary>
            [Obsolete("Zukünftig durch Usersettings ersetzen.")]
            public const string OnlyFavorites = "OnlyFavorites";
            
            [Obsolete("Zukünftig durch Usersettings ersetzen.")]
            public const string Summarize = "Summarize";
        }
    }
}
