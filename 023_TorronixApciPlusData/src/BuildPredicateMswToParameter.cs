/*
 * Turns a tree of parameter filters into a single LINQ expression predicate over MswToParameter
 * rows, reaching parameter attributes through each row's Parameter navigation. GetPredicate gives
 * a fresh builder to a PredicateVisitior, lets the filter tree Accept it, and returns the
 * visitor's PredicateExpression. GetExpression produces the predicate for one single-filter node,
 * picking a branch by the runtime type of its filter object.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data
{
    internal class BuildPredicateMswToParameter : IExpressionBuilder<MswToParameter, IParameterFilter>
    {
        public static Expression<Func<MswToParameter, bool>> GetPredicate(FilterExpression<IParameterFilter> filter)
        {
            var transform = new PredicateVisitior<MswToParameter, IParameterFilter>(
                new BuildPredicateMswToParameter());
            filter.Accept(transform);
            return transform.PredicateExpression;
        }

        public Expression<Func<MswToParameter, bool>> GetExpression(SingleExpression<IParameterFilter> filterNode)
        {
            // A node without a filter object is rejected first, so none of the type tests below
            // ever see null.
            if (filterNode.FilterObject is null)
            {
                throw new NullReferenceException("The Filter container did not contain a filter.");
            }

            if (filterNode.FilterObject is ParameterCodeFilter codeFilter)
            {
                // Matches rows whose ParameterCodeFk is in the filter's code list. The lambda
                // captures codeFilter itself, so the list is read when the expression is
                // evaluated, not when it is built here.
                return p => codeFilter.ParameterCodes.Contains(p.ParameterCodeFk);
            }

            if (filterNode.FilterObject is ParameterAccessModeFilter accessModeFilter)
            {
                return p => accessModeFilter.ParameterAccessModes.Contains(p.Parameter.AccessMode);
            }

            if (filterNode.FilterObject is ParameterPolicyFilter policyFilter)
            {
                // Starting from False turns the Or chain into an "any listed policy matches" test.
                // If the list is empty or every policy is NoFlags, nothing is added and the
                // predicate rejects every row.
                Expression<Func<MswToParameter, bool>> policyExpr = LinqKit.PredicateBuilder.False<MswToParameter>();
                foreach (var policy in policyFilter.Policies)
                {
                    var policyMask = policy.Flags;
                    if (policyMask != PolicyFlags.NoFlags)
                    {
                        // A policy matches only when all of its bits are set on the parameter.
                        // With mask 0b0110, flags 0b1110 give 0b0110 == mask and match, while
                        // flags 0b0100 give 0b0100 and fail. policyMask is declared inside the
                        // loop, so each lambda keeps its own mask.
                        policyExpr = LinqKit.PredicateBuilder.Or(policyExpr, parameter => ((PolicyFlags)policyMask & parameter.Parameter.PolicyFlags) == policyMask);
                    }
                }

                return policyExpr;
            }
            if (filterNode.FilterObject is ParameterPresentationFilter presentationFilter)
            {
                Expression<Func<MswToParameter, bool>> presentationExpr = LinqKit.PredicateBuilder.False<MswToParameter>();
                foreach (var presentation in presentationFilter.Presentations)
                {
                    var presentationMask = presentation.Flags;
                    if (presentationMask != PresentationFlags.NoFlags)
                    {
                        // This is the same all-bits test as for policies, applied to presentation
                        // flags and ORed across the filter's presentations.
                        presentationExpr = LinqKit.PredicateBuilder.Or(presentationExpr, parameter => (parameter.Parameter.PresentationFlags & (PresentationFlags)presentationMask) == presentationMask);
                    }
                }

                return presentationExpr;
            }
            if (filterNode.FilterObject is ParameterControllableFilter controllableFilter)
            {
                return p => p.Parameter.Controllable == controllableFilter.IsControllable;
            }

            if (filterNode.FilterObject is ParameterRequestAccessTypeFilter typeFilter)
            {
                // Unlike the flag filters, this matches on any overlapping bit. RequestMethods
                // 0b011 with access type 0b010 gives 0b010 > 0 and matches, while access type
                // 0b100 gives 0 and the row is excluded.
                return p => (p.RequestMethods & (Architecture.ValueRecord.ParameterAccessType)typeFilter.AccessType) > 0;
            }

            // Any filter object type without a branch above ends here, so each new filter kind
            // needs its own case.
            throw new ArgumentOutOfRangeException($"Unknown filter type: {filterNode.FilterObject.GetType()}");
        }
    }
}
