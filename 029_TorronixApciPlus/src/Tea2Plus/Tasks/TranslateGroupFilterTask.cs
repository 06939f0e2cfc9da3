using System;
using System.Collections.ObjectModel;
using System.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Tasks;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  /// <summary>
  /// Transforms the group filters into parameter filters (simple and/or complex/expression)
  /// </summary>
  internal class TranslateGroupFilterTask : DataSourceObjectTask<FilterExpression<IParameterFilter>>
  {
    private static BothLogs log = new BothLogs(new DoubleLog(typeof(ParameterPresentationTask)));

    private IDiagnosticObjectGroupDataSource dogDataSource;

    private FilterExpression<IParameterFilter> parameterFilter;

    internal TranslateGroupFilterTask(IDiagnosticObjectGroupDataSource dataSource, FilterExpression<IParameterFilter> parameterFilter, int priority)
      : base(priority)
    {
      Check.NotNull.Require(log, dataSource, "dataSource");
      Check.NotNull.Require(log, parameterFilter, "parameterFilter");

      this.dogDataSource = dataSource;
      this.parameterFilter = parameterFilter;
    }

    protected override void Query()
    {
      // Step 1: Expression tree cloning, this maintains the original expression tree, because the filter passed is a Clone it can be replaced no issue.
      FilterExpression<IParameterFilter> newParameterFilter = parameterFilter.Clone();


      // Each group filter in the cloned tree is replaced in turn, so a later group filter is
      // searched for in a tree that already holds earlier replacements.
      foreach (DiagnosticObjectGroupFilter groupFilter in (newParameterFilter.GetFilters<DiagnosticObjectGroupFilter>()))
      {
        // Step 2: Get the inc/excl collection from the data source
        ReadOnlyCollection<string> inclusiveParameters = QueryDogParameters(groupFilter.Inclusive);
        ReadOnlyCollection<string> exclusiveParameters = QueryDogParameters(groupFilter.Exclusive);

        // Step 3: Transform the data we got from the data source into simple/complex filters, which can return an or/and/not operator (expression), a simple filter (true/false), or a combination
        ParameterCodeFilter inclusiveFilter = null;
        ParameterCodeFilter exclusiveFilter = null;

        FilterExpression<IParameterFilter> replacementFilterExpr = null;

        // A null or empty lookup result counts as no codes at all, so no filter is built for that
        // side.
        if ((inclusiveParameters != null) && (inclusiveParameters.Count > 0))
        {
          inclusiveFilter = new ParameterCodeFilter(inclusiveParameters);
        }

        if ((exclusiveParameters != null) && (exclusiveParameters.Count > 0))
        {
          exclusiveFilter = new ParameterCodeFilter(exclusiveParameters);
        }

        // With both sides present the result is the set difference, e.g. inclusive {A,B,C} and
        // exclusive {B} gives a single code filter on {A,C}. If every inclusive code is excluded,
        // the code filter is built from an empty list.
        if ((inclusiveFilter != null) && (exclusiveFilter != null))
        {
          replacementFilterExpr = new SingleExpression<IParameterFilter>(
            new ParameterCodeFilter(inclusiveParameters.Where(p => !exclusiveParameters.Contains(p)).ToList()));
        }
        else if (inclusiveFilter != null)
        {
          replacementFilterExpr = new SingleExpression<IParameterFilter>(inclusiveFilter);
        }
        else if (exclusiveFilter != null)
        {
          // With only exclusions, everything not in the excluded codes matches.
          replacementFilterExpr = FilterExpression<IParameterFilter>.Not(new SingleExpression<IParameterFilter>(exclusiveFilter));
        }
        else
        {
          // both collections are empty
          if (IsNullOrEmpty(groupFilter.Inclusive) && IsNullOrEmpty(groupFilter.Exclusive))
          {  // inc[] excl[] => False
            replacementFilterExpr = FilterExpression<IParameterFilter>.False();
          }
          else if (IsNullOrEmpty(groupFilter.Inclusive) && !IsNullOrEmpty(groupFilter.Exclusive))
          {  // inc[] excl[..] => True
            replacementFilterExpr = FilterExpression<IParameterFilter>.True();
          }
          else if (!IsNullOrEmpty(groupFilter.Inclusive) && IsNullOrEmpty(groupFilter.Exclusive))
          {  // inc[..] excl[] => False
            replacementFilterExpr = FilterExpression<IParameterFilter>.False();
          }
          else if (!IsNullOrEmpty(groupFilter.Inclusive) && !IsNullOrEmpty(groupFilter.Exclusive))
          {  // inc[..] excl[..] => inc/excl not defined => False
            replacementFilterExpr = FilterExpression<IParameterFilter>.False();
          }
        }

        // Step 4: Replace the current Group filter in the expression tree with the newly created filter
        // the surrounding expression (AND/OR operator) and the side of the filter (left/right) is already stored inside the class itself.
        // this means we don't need the context of the group filter/above expression to replace the filter, it has everything stored within its self.
        // we do need the support for the filter currently being at the root (because there is no operators above it)
        SingleExpression<IParameterFilter> singleFilter = newParameterFilter as SingleExpression<IParameterFilter>;
        // A group filter at the root has no parent operator to call Replace on, so the whole
        // expression is swapped instead.
        if ((singleFilter != null) && (singleFilter.FilterObject.Equals(groupFilter)))
        {
          newParameterFilter = replacementFilterExpr;
        }
        else
        {
          // because we don't want to replace the whole filter object, we need to call the recursive function, which searches for the filter object in the left and right filter objects and replaces this with the new filter
          TraverseAndReplaceGroupFilterInExpressionTree(groupFilter, replacementFilterExpr, newParameterFilter);
        }
      }

      // The result is the rewritten clone; the filter passed to the constructor keeps its group
      // filters.
      result = newParameterFilter;
    }

    private bool IsNullOrEmpty(DiagnosticObjectGroupCollection collection)
    {
      if (collection == null)
      {
        return true;
      }

      return collection.Count == 0 ? true : false;
    }

    private ReadOnlyCollection<string> QueryDogParameters(DiagnosticObjectGroupCollection collection)
    {
      try
      {
        return dogDataSource.GetParameterCodes(collection);
      }
      catch (Exception ex)
      {
        // Any data source failure is logged and rethrown wrapped, with the interface and method
        // named for diagnosis.
        throw log.Error(new DataSourceQueryException(dogDataSource, "IDiagnosticObjectGroupDataSource", "GetParameterCodes", ex));
      }
    }

    /// <summary>
    /// Walks the tree and replaces every leaf whose filter object equals the group filter, matching
    /// by Equals rather than by reference.
    /// </summary>
    private static void TraverseAndReplaceGroupFilterInExpressionTree(DiagnosticObjectGroupFilter dogFilter,
                                                                      FilterExpression<IParameterFilter> replacementFilterExpr,
                                                                      FilterExpression<IParameterFilter> targetFilterExpression)
    {
      // Case for Unary operation 
      UnaryExpression<IParameterFilter> un = targetFilterExpression as UnaryExpression<IParameterFilter>;
      // A unary node only checks its direct child; a leaf child that does not match ends the
      // search on this branch.
      if (un != null)
      {
        SingleExpression<IParameterFilter> child = un.Child as SingleExpression<IParameterFilter>;
        if (child != null)
        {
          if (child.FilterObject.Equals(dogFilter))
          {
            un.Replace(replacementFilterExpr);
          }
        }
        else
        {
          // the child is again an expression, so just call traverse in order to replace the dogFilter
          TraverseAndReplaceGroupFilterInExpressionTree(dogFilter, replacementFilterExpr, un.Child);
        }
        return;
      }

      // Case for Binary operation
      BinaryExpression<IParameterFilter> bin = targetFilterExpression as BinaryExpression<IParameterFilter>;
      // A leaf or any other node type has no children to search.
      if (bin == null)
      {
        return;
      }

      // Handle DOG filter on the left side of the binary expression
      SingleExpression<IParameterFilter> leftFilter = bin.Left as SingleExpression<IParameterFilter>;
      if ((leftFilter != null) && (leftFilter.FilterObject.Equals(dogFilter)))
      {
        bin.ReplaceLeft(replacementFilterExpr);
      }

      // Handle DOG filter on the right side of the binary expression
      SingleExpression<IParameterFilter> rightFilter = bin.Right as SingleExpression<IParameterFilter>;
      if ((rightFilter != null) && (rightFilter.FilterObject.Equals(dogFilter)))
      {
        bin.ReplaceRight(replacementFilterExpr);
      }

      // Both children are still visited after a replacement; a child that was just replaced is
      // searched again, which finds nothing further when the replacement holds no equal group
      // filter.
      TraverseAndReplaceGroupFilterInExpressionTree(dogFilter, replacementFilterExpr, bin.Left);
      TraverseAndReplaceGroupFilterInExpressionTree(dogFilter, replacementFilterExpr, bin.Right);
    }

    protected override string MeasurementName
    {
      get
      {
        return "ParamTranslateGroupFilterTask";
      }
    }
  }
}
