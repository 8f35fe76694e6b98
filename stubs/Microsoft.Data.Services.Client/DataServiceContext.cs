// Stand-in for WCF Data Services 5 (Microsoft.Data.Services.Client): the context keeps the entities added or attached to it in memory; it sends nothing.
using System.Collections.Generic;
using System.Data.Services.Common;
using System.Linq;
using System.Net;

namespace System.Data.Services.Client
{
    public enum MergeOption { AppendOnly, OverwriteChanges }

    public enum SaveChangesOptions { None, ContinueOnError = 2 }

    public class DataServiceContext
    {
        private enum EntityState { Unchanged, Added, Deleted }
        private sealed class Entry { public string EntitySet; public EntityState State; }
        private readonly Dictionary<object, Entry> _entities = new Dictionary<object, Entry>();

        public DataServiceContext(Uri serviceRoot) { }

        public ICredentials Credentials { get; set; }
        public int Timeout { get; set; }
        public bool IgnoreResourceNotFoundException { get; set; }
        public MergeOption MergeOption { get; set; }
        public event EventHandler<SendingRequest2EventArgs> SendingRequest2;

        public DataServiceQuery<T> CreateQuery<T>(string entitySetName) => new DataServiceQuery<T>(Stored<T>(entitySetName));

        public IEnumerable<T> Execute<T>(Uri requestUri) => Stored<T>(null);

        public void AddObject(string entitySetName, object entity) => _entities.Add(entity, new Entry { EntitySet = entitySetName, State = EntityState.Added });

        public void AttachTo(string entitySetName, object entity) => _entities.Add(entity, new Entry { EntitySet = entitySetName, State = EntityState.Unchanged });

        public bool Detach(object entity) => _entities.Remove(entity);

        public void UpdateObject(object entity) => Tracked(entity);

        public void DeleteObject(object entity)
        {
            if (Tracked(entity).State == EntityState.Added) _entities.Remove(entity);
            else _entities[entity].State = EntityState.Deleted;
        }

        public void SaveChanges() => SaveChanges(SaveChangesOptions.None);

        /// <summary>
        /// Takes the pending changes as done: deleted entities leave the context, added ones get the next free
        /// number as their single int key when it is still 0, as the data service does on insert.
        /// </summary>
        public void SaveChanges(SaveChangesOptions options)
        {
            foreach (var e in _entities.Where(e => e.Value.State == EntityState.Deleted).ToList()) _entities.Remove(e.Key);
            foreach (var e in _entities.Where(e => e.Value.State == EntityState.Added).ToList()) SetNewKey(e.Key);
            foreach (var entry in _entities.Values) entry.State = EntityState.Unchanged;
        }

        private Entry Tracked(object entity) => _entities.TryGetValue(entity, out var entry) ? entry : throw new InvalidOperationException("The context is not currently tracking the entity.");

        /// <summary>
        /// The entities held as stored (not those only added), read anew on every enumeration; a null set name means all sets.
        /// </summary>
        private IEnumerable<T> Stored<T>(string entitySetName)
        {
            foreach (var entity in _entities.Where(e => e.Value.State != EntityState.Added && (entitySetName == null || e.Value.EntitySet == entitySetName)).Select(e => e.Key).OfType<T>().ToList())
                yield return entity;
        }

        private void SetNewKey(object entity)
        {
            var keys = ((DataServiceKeyAttribute)Attribute.GetCustomAttribute(entity.GetType(), typeof(DataServiceKeyAttribute)))?.KeyNames;
            var key = keys?.Count == 1 ? entity.GetType().GetProperty(keys[0]) : null;
            if (key?.PropertyType != typeof(int) || (int)key.GetValue(entity) != 0) return;
            key.SetValue(entity, _entities.Keys.Where(key.DeclaringType.IsInstanceOfType).Max(o => (int)key.GetValue(o)) + 1);
        }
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
