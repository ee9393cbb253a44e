// Stand-in for SharePoint CSOM: site, web, folders, files and list items as client objects whose requests the context queues.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.SharePoint.Client
{
    public abstract class ClientObject
    {
        protected ClientObject(ClientRuntimeContext context)
        {
            Context = context;
        }

        public ClientRuntimeContext Context { get; }
    }

    public class Site : ClientObject
    {
        internal Site(ClientContext context) : base(context)
        {
            // ServerRelativeUrl is worked out here from the path of the context URL, so no Load or
            // ExecuteQuery is needed. In CSOM, reading a property that was not loaded throws.
            ServerRelativeUrl = new Uri(context.Url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(context.Url).AbsolutePath.TrimEnd('/') : context.Url;
        }

        public string ServerRelativeUrl { get; }
    }

    public class Web : ClientObject
    {
        internal Web(ClientContext context) : base(context)
        {
        }

        public Folder GetFolderByServerRelativeUrl(string serverRelativeUrl)
        {
            return new Folder(Context, serverRelativeUrl);
        }

        public File GetFileByServerRelativeUrl(string serverRelativeUrl)
        {
            return new File(Context, serverRelativeUrl);
        }
    }

    public class Folder : ClientObject
    {
        internal Folder(ClientRuntimeContext context, string serverRelativeUrl) : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
            Name = serverRelativeUrl?.TrimEnd('/').Substring(serverRelativeUrl.TrimEnd('/').LastIndexOf('/') + 1);
            Folders = new FolderCollection(context, this);
            Files = new FileCollection(context, this);
        }

        public string ServerRelativeUrl { get; }

        public string Name { get; }

        public FolderCollection Folders { get; }

        public FileCollection Files { get; }

        public void MoveTo(string newUrl)
        {
            Context.AddQuery("MoveFolder " + ServerRelativeUrl + " -> " + newUrl);
        }

        public void DeleteObject()
        {
            Context.AddQuery("DeleteFolder " + ServerRelativeUrl);
        }
    }

    public class FolderCollection : ClientObject, IEnumerable<Folder>
    {
        private readonly Folder _parent;
        private readonly List<Folder> _items = new List<Folder>();

        internal FolderCollection(ClientRuntimeContext context, Folder parent) : base(context)
        {
            _parent = parent;
        }

        /// <summary>
        /// Nothing in this class ever adds to _items, so Count is always 0 and enumerating yields
        /// nothing, even after Add. CSOM fills a loaded collection from the server.
        /// </summary>
        public int Count => _items.Count;

        public Folder this[int index] => _items[index];

        public Folder Add(string url)
        {
            Context.AddQuery("AddFolder " + _parent.ServerRelativeUrl + "/" + url);
            return new Folder(Context, _parent.ServerRelativeUrl + "/" + url);
        }

        public IEnumerator<Folder> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class FileCollection : ClientObject, IEnumerable<File>
    {
        private readonly Folder _parent;
        private readonly List<File> _items = new List<File>();

        internal FileCollection(ClientRuntimeContext context, Folder parent) : base(context)
        {
            _parent = parent;
        }

        public File Add(FileCreationInformation parameters)
        {
            // Overwrite is never read in this stub. In CSOM, adding a file that already exists
            // without Overwrite fails when the query runs.
            Context.AddQuery("AddFile " + parameters.Url + " (" + (parameters.Content?.Length ?? 0) + " bytes)");
            return new File(Context, parameters.Url);
        }

        public IEnumerator<File> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class File : ClientObject
    {
        internal File(ClientRuntimeContext context, string serverRelativeUrl) : base(context)
        {
            ServerRelativeUrl = serverRelativeUrl;
            Name = serverRelativeUrl?.Substring(serverRelativeUrl.LastIndexOf('/') + 1);
            ListItemAllFields = new ListItem(context);
        }

        public string ServerRelativeUrl { get; }

        public string Name { get; }

        public ListItem ListItemAllFields { get; }

        public void MoveTo(string newUrl, MoveOperations flags)
        {
            Context.AddQuery("MoveFile " + ServerRelativeUrl + " -> " + newUrl + " " + flags);
        }

        public void DeleteObject()
        {
            Context.AddQuery("DeleteFile " + ServerRelativeUrl);
        }

        /// <summary>The stream is filled by ExecuteQuery.</summary>
        public ClientResult<Stream> OpenBinaryStream()
        {
            Context.AddQuery("OpenBinaryStream " + ServerRelativeUrl);
            return new ClientResult<Stream>();
        }
    }

    public class ListItem : ClientObject
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        internal ListItem(ClientRuntimeContext context) : base(context)
        {
        }

        public object this[string fieldName]
        {
            // A field that was never set gives null here, whereas CSOM throws for a field that was
            // not loaded.
            get => _values.TryGetValue(fieldName, out var value) ? value : null;
            set => _values[fieldName] = value;
        }

        public void Update()
        {
            Context.AddQuery("UpdateListItem");
        }
    }

    public class FileCreationInformation
    {
        public byte[] Content { get; set; }

        public bool Overwrite { get; set; }

        public string Url { get; set; }
    }

    [Flags]
    public enum MoveOperations
    {
        None = 0,
        Overwrite = 1,
    }
}
