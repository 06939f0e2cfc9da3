/*
 * Turns one filter node into a predicate expression tree over Table, which a query provider can
 * translate rather than only execute.
 */
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Utilities;
// Expressions: https://docs.microsoft.com/en-us/dotnet/api/system.linq.expressions.expressiontype?view=net-5.0#fields
internal interface IExpressionBuilder<Table, Filter>
    where Filter : IFilter
{
    Expression<Func<Table, bool>> GetExpression( SingleExpression<Filter> filterNode );
}
