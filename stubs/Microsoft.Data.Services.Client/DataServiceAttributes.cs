// Stand-in for WCF Data Services 5 (Microsoft.Data.Services.Client): the attributes that name an entity's set and key.
using System.Collections.ObjectModel;

namespace System.Data.Services.Common
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EntitySetAttribute : Attribute
    {
        public EntitySetAttribute(string entitySet) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DataServiceKeyAttribute : Attribute
    {
        public DataServiceKeyAttribute(string keyName) : this(new[] { keyName }) { }
        public DataServiceKeyAttribute(params string[] keyNames) { KeyNames = new ReadOnlyCollection<string>(keyNames); }
        public ReadOnlyCollection<string> KeyNames { get; }
    }
}
