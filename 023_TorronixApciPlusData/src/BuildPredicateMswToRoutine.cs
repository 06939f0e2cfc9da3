/*
 * Turns a tree of test filters into one LINQ expression predicate over MswToRoutine rows.
 * GetPredicate creates a builder carrying a CacheContext, lets the filter tree Accept a
 * PredicateVisitior wrapping it, and returns the resulting PredicateExpression. GetExpression
 * builds the predicate for one single-filter node. The main-software filters resolve their values
 * to integer ids through the cache before the expression is built, so the predicates compare
 * foreign keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data
{
    internal class BuildPredicateMswToRoutine : IExpressionBuilder<MswToRoutine, ITestFilter>
    {
        /// <summary>
        /// This field is set only through the object initializer in GetPredicate. GetExpression
        /// needs it for both main-software branches.
        /// </summary>
        private CacheContext _cacheContext;

        public static Expression<Func<MswToRoutine, bool>> GetPredicate(FilterExpression<ITestFilter> filter, CacheContext cacheContext)
        {
            var transform = new PredicateVisitior<MswToRoutine, ITestFilter>(
                new BuildPredicateMswToRoutine() { _cacheContext = cacheContext });
            filter.Accept(transform);
            return transform.PredicateExpression;
        }

        public Expression<Func<MswToRoutine, bool>> GetExpression(SingleExpression<ITestFilter> filterNode)
        {
            if (filterNode.FilterObject is null)
            {
                throw new NullReferenceException("The Filter container did not contain a filter.");
            }

            if (filterNode.FilterObject is TestMswFilter mswFilter)
            {
                // Ids are looked up once per node, in the filter's order, and then captured as a
                // plain list. Each row is then checked against that list, and the cache is not
                // called again per row.
                var mswIds = new List<int>();
                var mswList = mswFilter.MainSoftwares.ToList();

                foreach (var msw in mswList)
                {
                    var mswId = _cacheContext.LookupMswId(msw);
                    mswIds.Add(mswId);
                }

                return r => mswIds.AsEnumerable().Contains(r.MainSoftwarePartNumberFk);
            }

            if (filterNode.FilterObject is TestCodeFilter codeFilter)
            {
                // Matches routines whose DiagnosticObjectId is among the filter's OvtCodes.
                return r => codeFilter.OvtCodes.AsEnumerable().Contains(r.Routine.DiagnosticObjectId);
            }

            if (filterNode.FilterObject is TestMswNodeFamilyFilter mswNodeFamilyFilter)
            {
                // Each (main software, node family) pair becomes an AND test, and the pairs are
                // ORed onto a False seed. An empty pair list therefore matches no row.
                Expression<Func<MswToRoutine, bool>> mswAndFamilyExpr = LinqKit.PredicateBuilder.False<MswToRoutine>();
                foreach (var mswAndFamilyPair in mswNodeFamilyFilter.MswsAndFamilies)
                {
                    var mswId = _cacheContext.LookupMswId(mswAndFamilyPair.first);
                    var family = mswAndFamilyPair.second;

                    // mswId and family are locals declared inside the loop, so each ORed lambda
                    // keeps its own pair. For example, pairs (A, 1) and (B, 2) match rows with id
                    // of A and family 1, or id of B and family 2, but not id of A with family 2.
                    mswAndFamilyExpr = LinqKit.PredicateBuilder.Or(mswAndFamilyExpr, mswtoParameter => mswtoParameter.MainSoftwarePartNumberFk == mswId && mswtoParameter.NodeFamily == family);
                }

                return mswAndFamilyExpr;
            }

            // Test filter types not handled above are refused here.
            throw new ArgumentOutOfRangeException($"Unknown filter type: {filterNode.FilterObject.GetType()}");
        }
    }
}
