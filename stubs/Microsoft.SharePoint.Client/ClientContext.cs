// Stand-in for the SharePoint client object model: objects hold their values; every round trip to the server fails, as no server answers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Microsoft.SharePoint.Client
{
    public class ClientContext : IDisposable
    {
        public ClientContext(string webFullUrl) { Url = webFullUrl; Web = new Web { Url = webFullUrl }; }
        public string Url { get; }
        public Web Web { get; }
        public int RequestTimeout { get; set; }
        public void Load<T>(T clientObject) { }
        /// <summary>
        /// The query is enumerated at once and its list returned, where the library returns a
        /// result that stays empty until ExecuteQuery fills it.
        /// </summary>
        public IEnumerable<T> LoadQuery<T>(IEnumerable<T> query) => query.ToList();
        public void ExecuteQuery() => throw new InvalidOperationException($"Unter '{Url}' antwortet kein SharePoint-Server.");
        public void Dispose() { }
    }

    public class Web
    {
        public string Url { get; set; }
        public ListCollection Lists { get; } = new ListCollection();
        public WebCollection Webs { get; } = new WebCollection();
        /// <summary>
        /// The template collection is always empty here, so Count is 0, while the library's is
        /// filled by ExecuteQuery.
        /// </summary>
        public WebTemplateCollection GetAvailableWebTemplates(uint lcid, bool doIncludeCrossLanguage) => new WebTemplateCollection();
        public void Update() { }
        public void DeleteObject() { }
    }

    public class WebCollection : IEnumerable<Web>
    {
        private readonly List<Web> _webs = new List<Web>();
        public Web Add(WebCreationInformation parameters)
        {
            var web = new Web { Url = parameters.Url };
            _webs.Add(web);
            return web;
        }
        public IEnumerator<Web> GetEnumerator() => _webs.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class WebCreationInformation
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public int Language { get; set; }
        public string WebTemplate { get; set; }
        public bool UseSamePermissionsAsParentSite { get; set; }
    }

    public class WebTemplateCollection
    {
        private readonly List<WebTemplate> _templates = new List<WebTemplate>();
        public int Count => _templates.Count;
        public WebTemplate this[int index] => _templates[index];
    }

    public class WebTemplate
    {
        public string Name { get; set; }
        public string Title { get; set; }
    }

    public class ListCollection
    {
        public List GetByTitle(string title) => new List { Title = title };
    }

    public class List
    {
        public string Title { get; set; }
        /// <summary>
        /// The item collection is always empty here, so indexing it throws
        /// ArgumentOutOfRangeException, while the library's is filled by ExecuteQuery.
        /// </summary>
        public ListItemCollection GetItems(CamlQuery query) => new ListItemCollection();
    }

    public class CamlQuery
    {
        public string ViewXml { get; set; }
    }

    public class ListItemCollection : IEnumerable<ListItem>
    {
        private readonly List<ListItem> _items = new List<ListItem>();
        public ListItem this[int index] => _items[index];
        public IEnumerator<ListItem> GetEnumerator() => _items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ListItem
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        public int Id { get; set; }
        public File File { get; set; }
        public object this[string fieldName] { get => _values.TryGetValue(fieldName, out var value) ? value : null; set => _values[fieldName] = value; }
        public void Update() { }
        public void DeleteObject() { }
    }

    public class File
    {
        public string Name { get; set; }
        public string ServerRelativeUrl { get; set; }
        public void CopyTo(string strNewUrl, bool bOverWrite) { }
        public static FileInformation OpenBinaryDirect(ClientContext context, string serverRelativeUrl) => throw new InvalidOperationException($"Unter '{context.Url}' antwortet kein SharePoint-Server.");
        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists) => throw new InvalidOperationException($"Unter '{context.Url}' antwortet kein SharePoint-Server.");
    }

    public class FileInformation : IDisposable
    {
        public Stream Stream { get; set; }
        public void Dispose() => Stream?.Dispose();
    }
}
