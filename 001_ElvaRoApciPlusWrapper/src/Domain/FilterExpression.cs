/*
 * Combines one filter operation with any number of filters of one filter type into an expression
 * that cannot be changed after construction.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class FilterExpression<TFilter> : IFilterExpression<TFilter>
    where TFilter : IFilter
{
    public FilterExpression(FilterOperation operation, params TFilter[] filters)
    {
        if (filters.IsNullOrEmpty())
        {
            ArgumentNullException.ThrowIfNull(operation);
        }

        OpType = operation;
        // The params array is copied into a new list, so later changes to the caller's array never
        // reach Filters.
        Filters = new List<TFilter>(filters);
    }

    public FilterOperation OpType { get; }

    public IReadOnlyList<TFilter> Filters { get; }
}
