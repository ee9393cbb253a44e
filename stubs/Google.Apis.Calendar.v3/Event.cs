// Stand-in for Google.Apis.Calendar.v3: the event resource as sent and received in JSON.
using System;
using System.Collections.Generic;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.Calendar.v3.Data
{
    /// <summary>
    /// This stub keeps only these eight fields. The library's Event also has fields such as status,
    /// attendees and recurrence, and Json.NET drops any other field when it reads a body into this
    /// class.
    /// </summary>
    public class Event : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public virtual string Id { get; set; }

        [JsonProperty("summary")]
        public virtual string Summary { get; set; }

        [JsonProperty("location")]
        public virtual string Location { get; set; }

        [JsonProperty("description")]
        public virtual string Description { get; set; }

        [JsonProperty("start")]
        public virtual EventDateTime Start { get; set; }

        [JsonProperty("end")]
        public virtual EventDateTime End { get; set; }

        [JsonProperty("reminders")]
        public virtual RemindersData Reminders { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }

        public class RemindersData
        {
            [JsonProperty("useDefault")]
            public virtual bool? UseDefault { get; set; }

            [JsonProperty("overrides")]
            public virtual IList<EventReminder> Overrides { get; set; }
        }
    }

    public class EventDateTime
    {
        /// <summary>Sent as RFC 3339 with the local offset when it has no kind.</summary>
        [JsonProperty("dateTime")]
        public virtual DateTime? DateTime { get; set; }

        [JsonProperty("date")]
        public virtual string Date { get; set; }

        [JsonProperty("timeZone")]
        public virtual string TimeZone { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }
    }

    public class EventReminder
    {
        [JsonProperty("method")]
        public virtual string Method { get; set; }

        [JsonProperty("minutes")]
        public virtual int? Minutes { get; set; }

        [JsonProperty("etag")]
        public virtual string ETag { get; set; }
    }
}
