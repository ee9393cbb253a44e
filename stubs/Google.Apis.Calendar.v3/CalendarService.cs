// Stand-in for Google.Apis.Calendar.v3: the Calendar API v3 service, built on the served Google.Apis client library.
using System.Collections.Generic;
using Google.Apis.Services;

namespace Google.Apis.Calendar.v3
{
    public class CalendarService : BaseClientService
    {
        public CalendarService(Initializer initializer) : base(initializer)
        {
            Events = new EventsResource(this);
        }

        public EventsResource Events { get; }

        public override string Name => "calendar";

        public override string BaseUri => "https://www.googleapis.com/calendar/v3/";

        public override string BasePath => "calendar/v3/";

        public override string BatchUri => "https://www.googleapis.com/batch/calendar/v3";

        public override string BatchPath => "batch/calendar/v3";

        public override IList<string> Features => new string[0];

        /// <summary>OAuth 2.0 scopes of the Calendar API.</summary>
        public static class Scope
        {
            public const string Calendar = "https://www.googleapis.com/auth/calendar";
        }
    }
}
