/*
 * An operation applied to a list of filters. TFilter is covariant, so an expression over a derived
 * filter type converts to one over its base filter type.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFilterExpression<out TFilter> where TFilter : IFilter
    {
        FilterOperation OpType { get; }
        IReadOnlyList<TFilter> Filters { get; }
    }
}
