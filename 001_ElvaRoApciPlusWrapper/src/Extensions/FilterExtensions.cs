using Torronix.ApciPlus.Architecture;

namespace ElvaRo.ApciPlusWrapper.Extensions;

internal static class FilterExtensions
{
    /// <summary>
    /// Joins the filters with And into one expression of the stack: one filter stands alone, and an
    /// empty list gives the True constant, which every item matches.
    /// </summary>
    public static FilterExpression<TFilter> And<TFilter>(this IEnumerable<TFilter> filters)
        where TFilter : IFilter
    {
        FilterExpression<TFilter>? expression = null;
        foreach (var filter in filters)
        {
            expression = expression is null ? new SingleExpression<TFilter>(filter) : FilterExpression<TFilter>.And(expression, filter);
        }

        return expression ?? FilterExpression<TFilter>.True();
    }
}
