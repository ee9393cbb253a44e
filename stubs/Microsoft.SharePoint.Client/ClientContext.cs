// Stand-in for SharePoint CSOM: the client context. Requests are queued as in CSOM; there is no SharePoint server to run them, so ExecuteQuery refuses.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Microsoft.SharePoint.Client
{
    public class ClientRuntimeContext : IDisposable
    {
        private readonly List<string> _pending = new List<string>();

        public ClientRuntimeContext(string webFullUrl)
        {
            Url = webFullUrl;
        }

        public string Url { get; }

        /// <summary>
        /// In this stub, the retrieval expressions are ignored, and only the type name is queued.
        /// </summary>
        public void Load<T>(T clientObject, params Expression<Func<T, object>>[] retrievals)
        {
            if (clientObject == null)
            {
                throw new ArgumentNullException(nameof(clientObject));
            }
            _pending.Add("Load " + typeof(T).Name);
        }

        internal void AddQuery(string query)
        {
            _pending.Add(query);
        }

        /// <summary>Sends the queued requests: no SharePoint server answers here.</summary>
        public void ExecuteQuery()
        {
            // Each call clears the queue and throws without sending anything. CSOM instead sends
            // the batch and fills in the loaded objects.
            int count = _pending.Count;
            _pending.Clear();
            throw new ServerException($"No SharePoint server is reachable at {Url} ({count} request(s) not sent).", 0);
        }

        public void Dispose()
        {
            _pending.Clear();
        }
    }

    public class ClientContext : ClientRuntimeContext
    {
        public ClientContext(string webFullUrl) : base(webFullUrl)
        {
            Web = new Web(this);
            Site = new Site(this);
        }

        public Web Web { get; }

        public Site Site { get; }
    }

    public class ServerException : Exception
    {
        public ServerException(string message, int serverErrorCode) : base(message)
        {
            ServerErrorCode = serverErrorCode;
        }

        public int ServerErrorCode { get; }
    }

    public class ClientResult<T>
    {
        public T Value { get; internal set; }
    }
}
