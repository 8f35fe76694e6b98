// Stand-in for WCF Data Services 5 (Microsoft.Data.Services.Client): the attributes that name an entity's set and key.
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
        public DataServiceKeyAttribute(params string[] keyNames) { }
    }
}
