/*
 * Turns a tree of parameter filters into one LINQ expression predicate over Parameter entities,
 * testing the parameter's own columns directly. GetPredicate gives a new builder to a
 * PredicateVisitior, lets the filter tree Accept it, and returns PredicateExpression.
 * GetExpression maps one single-filter node to a predicate according to its filter object's
 * runtime type. The flag branches compose their predicates with LinqKit's PredicateBuilder.
 */
using Torronix.ApciPlus.Architecture;
using System;
using System.Linq;
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data
{
    internal class BuildPredicateParameter : IExpressionBuilder<Parameter, IParameterFilter>
    {
        public static Expression<Func<Parameter, bool>> GetPredicate(FilterExpression<IParameterFilter> filter)
        {
            var transform = new PredicateVisitior<Parameter, IParameterFilter>(
                new BuildPredicateParameter());
            filter.Accept(transform);
            return transform.PredicateExpression;
        }

        public Expression<Func<Parameter, bool>> GetExpression(SingleExpression<IParameterFilter> filterNode)
        {
            // A node with no filter object is rejected before any type test.
            if (filterNode.FilterObject is null)
            {
                throw new NullReferenceException("The Filter container did not contain a filter.");
            }

            if (filterNode.FilterObject is ParameterCodeFilter codeFilter)
            {
                // Matches parameters whose ParameterCode is in the filter's list. codeFilter is
                // captured, so the list is read when the expression is evaluated.
                return p => codeFilter.ParameterCodes.Contains(p.ParameterCode);
            }
            if (filterNode.FilterObject is ParameterAccessModeFilter accessModeFilter)
            {
                return p => accessModeFilter.ParameterAccessModes.Contains(p.AccessMode);
            }
            if (filterNode.FilterObject is ParameterPolicyFilter policyFilter)
            {
                // The False seed makes the result true when any listed policy matches. An empty
                // list, or one holding only NoFlags policies, yields a predicate that matches
                // nothing.
                Expression<Func<Parameter, bool>> policyExpr = LinqKit.PredicateBuilder.False<Parameter>();
                foreach (var policy in policyFilter.Policies)
                {
                    var policyMask = policy.Flags;
                    if (policyMask != PolicyFlags.NoFlags)
                    {
                        // All bits of the mask must be present. Mask 0b0011 matches flags 0b0111,
                        // since the AND gives 0b0011, but not flags 0b0001. policyMask is a
                        // per-iteration local, so each lambda keeps its own mask.
                        policyExpr = LinqKit.PredicateBuilder.Or(policyExpr, parameter => ((PolicyFlags)policyMask & parameter.PolicyFlags) == policyMask);
                    }
                }

                return policyExpr;
            }
            if (filterNode.FilterObject is ParameterPresentationFilter presentationFilter)
            {
                Expression<Func<Parameter, bool>> presentationExpr = LinqKit.PredicateBuilder.False<Parameter>();
                foreach (var presentation in presentationFilter.Presentations)
                {
                    var presentationMask = presentation.Flags;
                    if (presentationMask != PresentationFlags.NoFlags)
                    {
                        // This uses the same all-bits rule as the policy branch, applied to
                        // PresentationFlags and ORed across the filter's presentations.
                        presentationExpr = LinqKit.PredicateBuilder.Or(presentationExpr, parameter => (parameter.PresentationFlags & (PresentationFlags)presentationMask) == presentationMask);
                    }
                }

                return presentationExpr;
            }
            if (filterNode.FilterObject is ParameterControllableFilter controllableFilter)
            {
                // This is an exact equality on the parameter's Controllable value.
                return p => p.Controllable == controllableFilter.IsControllable;
            }

            // Filter types with no branch here end in this exception, including
            // ParameterRequestAccessTypeFilter, which is handled only by the MswToParameter
            // builder.
            throw new ArgumentOutOfRangeException($"Unknown filter type: {filterNode.FilterObject.GetType()}");
        }
    }
}
