// Stand-in for WCF Data Services 5 (Microsoft.Data.Services.Client): the context tracks the entities the program adds or attaches until they are detached, and keeps no change; every query, Execute and SaveChanges fails, as no data service answers.
using System.Collections.Generic;
using System.Net;

namespace System.Data.Services.Client
{
    public enum MergeOption { AppendOnly, OverwriteChanges }

    public enum SaveChangesOptions { None, ContinueOnError = 2 }

    public class DataServiceContext
    {
        private readonly Uri _serviceRoot;
        private readonly HashSet<object> _tracked = new HashSet<object>();

        public DataServiceContext(Uri serviceRoot) { _serviceRoot = serviceRoot; }

        public ICredentials Credentials { get; set; }
        public int Timeout { get; set; }
        public bool IgnoreResourceNotFoundException { get; set; }
        public MergeOption MergeOption { get; set; }
        public event EventHandler<SendingRequest2EventArgs> SendingRequest2;

        public DataServiceQuery<T> CreateQuery<T>(string entitySetName) => new DataServiceQuery<T>(this, null);

        public IEnumerable<T> Execute<T>(Uri requestUri) => throw NoAnswer();

        /// <summary>
        /// Adding or attaching an entity that is already tracked does nothing here, while the
        /// library throws InvalidOperationException.
        /// </summary>
        public void AddObject(string entitySetName, object entity) => _tracked.Add(entity);

        public void AttachTo(string entitySetName, object entity) => _tracked.Add(entity);

        public void Detach(object entity) => _tracked.Remove(entity);

        public EntityDescriptor GetEntityDescriptor(object entity) => _tracked.Contains(entity) ? new EntityDescriptor() : null;

        /// <summary>
        /// UpdateObject and DeleteObject change no state here, even for entities the context does
        /// not track; for those the library throws InvalidOperationException.
        /// </summary>
        public void UpdateObject(object entity) { }

        public void DeleteObject(object entity) { }

        public void SaveChanges() => throw NoAnswer();

        public void SaveChanges(SaveChangesOptions options) => throw NoAnswer();

        internal InvalidOperationException NoAnswer() => new InvalidOperationException($"Unter '{_serviceRoot}' antwortet kein Datendienst.");
    }

    public sealed class EntityDescriptor
    {
        internal EntityDescriptor() { }
    }

    public class SendingRequest2EventArgs : EventArgs
    {
        public HttpWebRequestMessage RequestMessage { get; }
    }

    public class HttpWebRequestMessage
    {
        public HttpWebRequest HttpWebRequest { get; }
    }
}
