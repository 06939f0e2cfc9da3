/*
 * Turns a filter expression tree into one LINQ predicate over Table by keeping a stack of partial
 * predicates. Leaf and constant visits push a predicate, EndVisit of binary and unary nodes pops
 * operands and pushes the combined result, and PredicateExpression pops the final predicate. Only
 * the first exception is kept in Error, later visits then do nothing, and reading the result
 * rethrows it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.LinqKit;

namespace Torronix.ApciPlus.Utilities;

internal class PredicateVisitior<Table, Filter> : IExpressionVisitior<Filter> where Filter : IFilter
{
    private readonly Stack<Expression<Func<Table, bool>>> expressionStack =
        new Stack<Expression<Func<Table, bool>>>();

    /// <summary>
    /// Static, so every instance of the same closed generic type shares this one lock.
    /// </summary>
    public static readonly System.Threading.Lock _lockObjTest = new System.Threading.Lock();

    public Exception Error;
    private readonly IExpressionBuilder<Table, Filter> expressionBuilder;

    public PredicateVisitior(IExpressionBuilder<Table, Filter> expressionBuilder)
    {
        this.expressionBuilder = expressionBuilder;
    }

    public Expression<Func<Table, bool>> PredicateExpression
    {
        get
        {
            using var _ = _lockObjTest.EnterScope();
            if (Error != null)
            {
                throw Error;
            }

            // Pops the result, so it can be read only once; on an empty stack, Stack.Pop throws
            // InvalidOperationException.
            return expressionStack.Pop();
        }
    }

    public void Visit(BinaryExpression<Filter> node)
    {
    }

    public void EndVisit(BinaryExpression<Filter> node)
    {
        if (Error != null)
            return;
        try
        {
            using var _ = _lockObjTest.EnterScope();
            // The right operand comes off first because it was pushed last. For A And B the stack
            // holds A then B, so expr2 is B and expr1.And(expr2) keeps the order A And B. With
            // fewer than two entries nothing changes.
            if (expressionStack.Count >= 2)
            {
                var expr2 = expressionStack.Pop();
                var expr1 = expressionStack.Pop();

                if (node.OpType == FilterExpression<Filter>.Operation.And)
                {
                    expressionStack.Push(expr1.And(expr2));
                }
                else
                {
                    expressionStack.Push(expr1.Or(expr2));
                }
            }
        }
        catch (Exception e)
        {
            Error = e;
        }
    }

    public void Visit(UnaryExpression<Filter> node)
    {
    }

    public void EndVisit(UnaryExpression<Filter> node)
    {
        if (Error != null)
            return;
        try
        {
            using var _ = _lockObjTest.EnterScope();
            // With an empty stack the node is ignored.
            if (expressionStack.Count >= 1)
            {
                var expr = expressionStack.Pop();

                if (node.OpType == FilterExpression<Filter>.Operation.Not)
                {
                    expressionStack.Push(expr.Not());
                }
            }
        }
        catch (Exception e)
        {
            Error = e;
        }
    }

    public void Visit(SingleExpression<Filter> node)
    {
        if (Error != null)
            return;
        try
        {
            using var _ = _lockObjTest.EnterScope();
            // The leaf predicate comes from the injected builder, and a failure there is stored in
            // Error instead of propagating.
            expressionStack.Push(expressionBuilder.GetExpression(node));
        }
        catch (Exception e)
        {
            Error = e;
        }
    }

    public void Visit(TrueConstant<Filter> node)
    {
        if (Error != null)
            return;
        try
        {
            expressionStack.Push(PredicateBuilder.True<Table>());
        }
        catch (Exception e)
        {
            Error = e;
        }
    }

    public void Visit(FalseConstant<Filter> node)
    {
        if (Error != null)
            return;
        try
        {
            expressionStack.Push(PredicateBuilder.False<Table>());
        }
        catch (Exception e)
        {
            Error = e;
        }
    }
}
