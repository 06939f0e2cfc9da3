/*
 * Builds boolean predicate expression trees and combines them, so a filter can be put together
 * step by step before it is compiled or translated. Or and And invoke the second lambda on the
 * first lambda's parameters. The result therefore keeps the first lambda's parameter list. Not
 * negates the body and reuses the same parameters.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Torronix.ApciPlus.LinqKit
{
    internal static class PredicateBuilder
    {
        /// <summary>
        /// True is a neutral seed for chaining And calls, and False is a neutral seed for chaining
        /// Or calls.
        /// </summary>
        public static Expression<Func<T, bool>> True<T>() { return f => true; }
        public static Expression<Func<T, bool>> False<T>() { return f => false; }

        public static Expression<Func<T, bool>> Or<T>
            (this Expression<Func<T, bool>> expr1,
            Expression<Func<T, bool>> expr2)
        {
            // Invoking expr2 on expr1's parameters avoids rewriting expr2's body, whose own
            // parameter objects differ from expr1's. OrElse and AndAlso short-circuit.
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.OrElse(expr1.Body, invokedExpr), expr1.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>
            (this Expression<Func<T, bool>> expr1,
            Expression<Func<T, bool>> expr2)
        {
            var invokedExpr = Expression.Invoke(expr2, expr1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.AndAlso(expr1.Body, invokedExpr), expr1.Parameters);
        }

        public static Expression<Func<T, bool>> Not<T>
            (this Expression<Func<T, bool>> expr)
        {
            return Expression.Lambda<Func<T, bool>>
                  (Expression.Not(expr.Body), expr.Parameters);
        }
    }
}
