// Stand-in for Google.Apis.Calendar.v3: the events resource (get, insert, update, delete) as REST requests of the Google.Apis library.
using Google.Apis.Calendar.v3.Data;
using Google.Apis.Discovery;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Util;

namespace Google.Apis.Calendar.v3
{
    /// <summary>
    /// In this stub, the events resource offers only get, insert, update and delete. The library's
    /// resource also has list, patch, move, quickAdd, import, instances and watch.
    /// </summary>
    public class EventsResource
    {
        private readonly IClientService _service;

        public EventsResource(IClientService service)
        {
            _service = service;
        }

        public GetRequest Get(string calendarId, string eventId)
        {
            return new GetRequest(_service, calendarId, eventId);
        }

        public InsertRequest Insert(Event body, string calendarId)
        {
            return new InsertRequest(_service, body, calendarId);
        }

        public UpdateRequest Update(Event body, string calendarId, string eventId)
        {
            return new UpdateRequest(_service, body, calendarId, eventId);
        }

        public DeleteRequest Delete(string calendarId, string eventId)
        {
            return new DeleteRequest(_service, calendarId, eventId);
        }

        /// <summary>A request on one calendar, with the calendar id as path parameter.</summary>
        public abstract class CalendarRequest<TResponse> : ClientServiceRequest<TResponse>
        {
            protected CalendarRequest(IClientService service, string calendarId) : base(service)
            {
                CalendarId = calendarId;
            }

            [RequestParameter("calendarId", RequestParameterType.Path)]
            public virtual string CalendarId { get; private set; }

            /// <summary>
            /// Only the calendarId and eventId path parameters are registered. So none of the
            /// library's optional query parameters can be set here, such as sendUpdates on insert,
            /// update and delete, or timeZone on get.
            /// </summary>
            protected override void InitParameters()
            {
                base.InitParameters();
                AddPathParameter("calendarId");
            }

            protected void AddPathParameter(string name)
            {
                RequestParameters.Add(name, new Parameter { Name = name, IsRequired = true, ParameterType = "path" });
            }
        }

        /// <summary>A request on one event of a calendar.</summary>
        public abstract class EventRequest<TResponse> : CalendarRequest<TResponse>
        {
            protected EventRequest(IClientService service, string calendarId, string eventId) : base(service, calendarId)
            {
                EventId = eventId;
            }

            [RequestParameter("eventId", RequestParameterType.Path)]
            public virtual string EventId { get; private set; }

            public override string RestPath => "calendars/{calendarId}/events/{eventId}";

            protected override void InitParameters()
            {
                base.InitParameters();
                AddPathParameter("eventId");
            }
        }

        public class GetRequest : EventRequest<Event>
        {
            public GetRequest(IClientService service, string calendarId, string eventId) : base(service, calendarId, eventId)
            {
                InitParameters();
            }

            public override string MethodName => "get";

            public override string HttpMethod => "GET";
        }

        public class InsertRequest : CalendarRequest<Event>
        {
            private readonly Event _body;

            public InsertRequest(IClientService service, Event body, string calendarId) : base(service, calendarId)
            {
                _body = body;
                InitParameters();
            }

            public override string MethodName => "insert";

            public override string HttpMethod => "POST";

            public override string RestPath => "calendars/{calendarId}/events";

            protected override object GetBody() => _body;
        }

        public class UpdateRequest : EventRequest<Event>
        {
            private readonly Event _body;

            public UpdateRequest(IClientService service, Event body, string calendarId, string eventId) : base(service, calendarId, eventId)
            {
                _body = body;
                InitParameters();
            }

            public override string MethodName => "update";

            public override string HttpMethod => "PUT";

            protected override object GetBody() => _body;
        }

        public class DeleteRequest : EventRequest<string>
        {
            public DeleteRequest(IClientService service, string calendarId, string eventId) : base(service, calendarId, eventId)
            {
                InitParameters();
            }

            public override string MethodName => "delete";

            public override string HttpMethod => "DELETE";
        }
    }
}
