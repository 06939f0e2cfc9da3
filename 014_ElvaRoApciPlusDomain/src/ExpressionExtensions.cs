using System.Linq.Expressions;

namespace ElvaRo.ApciPlus.Domain;

public static class ExpressionExtensions
{
    /// <summary>
    /// Name of the method or property that the lambda's body calls, e.g. "GetUnits" for
    /// s => s.GetUnits(id); the body's text when it is neither.
    /// </summary>
    public static string GetMethodName(this LambdaExpression expression)
    {
        ArgumentNullException.ThrowIfNull(expression);

        return expression.Body switch
        {
            MethodCallExpression call => call.Method.Name,
            MemberExpression member => member.Member.Name,
            UnaryExpression { Operand: MethodCallExpression call } => call.Method.Name,
            _ => expression.Body.ToString(),
        };
    }
}
