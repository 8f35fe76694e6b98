// Stand-in for WCF Data Services 5 (Microsoft.Data.Services.Client): queries run as LINQ to objects over the entities the context keeps.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace System.Data.Services.Client
{
    public class DataServiceQuery<TElement> : IQueryable<TElement>
    {
        private readonly IQueryable<TElement> _rows;

        internal DataServiceQuery(IEnumerable<TElement> rows) { _rows = rows.AsQueryable(); }

        public Type ElementType => typeof(TElement);
        public Expression Expression => _rows.Expression;
        public IQueryProvider Provider => _rows.Provider;
        public IEnumerator<TElement> GetEnumerator() => _rows.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public enum TrackingMode { None }

    public class DataServiceCollection<T> : ObservableCollection<T>
    {
        public DataServiceCollection(IEnumerable<T> items, TrackingMode trackingMode) : base(items ?? Enumerable.Empty<T>()) { }
    }
}
