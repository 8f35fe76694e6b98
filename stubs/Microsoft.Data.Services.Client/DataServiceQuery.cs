// Stand-in for WCF Data Services 5 (Microsoft.Data.Services.Client): a query is composed as LINQ composes it and fails when it is run, as no data service answers.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace System.Data.Services.Client
{
    public class DataServiceQuery<TElement> : IQueryable<TElement>, IQueryProvider
    {
        private readonly DataServiceContext _context;

        internal DataServiceQuery(DataServiceContext context, Expression expression)
        {
            _context = context;
            Expression = expression ?? Expression.Constant(this);
        }

        public Type ElementType => typeof(TElement);
        public Expression Expression { get; }
        public IQueryProvider Provider => this;
        public IEnumerator<TElement> GetEnumerator() => throw _context.NoAnswer();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        IQueryable<T> IQueryProvider.CreateQuery<T>(Expression expression) => new DataServiceQuery<T>(_context, expression);
        /// <summary>
        /// This non-generic CreateQuery throws here, while the library's provider builds a query
        /// from the expression; only the generic overload composes.
        /// </summary>
        IQueryable IQueryProvider.CreateQuery(Expression expression) => throw new NotSupportedException();
        T IQueryProvider.Execute<T>(Expression expression) => throw _context.NoAnswer();
        object IQueryProvider.Execute(Expression expression) => throw _context.NoAnswer();
    }

    public enum TrackingMode { None }

    public class DataServiceCollection<T> : ObservableCollection<T>
    {
        public DataServiceCollection(IEnumerable<T> items, TrackingMode trackingMode) : base(items ?? Enumerable.Empty<T>()) { }
    }
}
