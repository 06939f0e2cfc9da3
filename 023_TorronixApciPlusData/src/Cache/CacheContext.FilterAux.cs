using System.Text;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Data.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;

namespace Torronix.ApciPlus.Data.Cache;

internal partial class CacheContext
{
    /// <summary>
    /// True when the filter has a leaf whose result depends on the binding rather than on the
    /// parameter (or a leaf of a type the parameter filters do not know). The predicate-based path
    /// keeps every binding of a parameter code that any binding matched; judging each binding on
    /// its own gives the same result only when every leaf looks at the parameter alone. Each such
    /// leaf is written to sb.
    /// </summary>
    private static bool ContainsAnyWeirdFilterExpressions(FilterExpression<IParameterFilter> filter, StringBuilder sb)
    {
        switch (filter)
        {
            case SingleExpression<IParameterFilter> single:
                if (single.FilterObject is ParameterCodeFilter or ParameterAccessModeFilter or ParameterPolicyFilter
                    or ParameterPresentationFilter or ParameterControllableFilter)
                {
                    return false;
                }
                sb.Append(single.ToString()).Append(';');
                return true;
            case UnaryExpression<IParameterFilter> unary:
                return ContainsAnyWeirdFilterExpressions(unary.Child, sb);
            case BinaryExpression<IParameterFilter> binary:
                // Both sides are searched so that sb names every such leaf.
                bool left = ContainsAnyWeirdFilterExpressions(binary.Left, sb);
                bool right = ContainsAnyWeirdFilterExpressions(binary.Right, sb);
                return left || right;
            default:
                // The true and false constants hold no leaf.
                return false;
        }
    }

    /// <summary>
    /// Judges one binding: it passes the filter's predicate, and its main software and node family
    /// are those of a node in the vehicle (nodes whose main software is unknown, id 0, count for none).
    /// </summary>
    private sealed class MswToParameterFilterAux
    {
        private readonly Func<MswToParameter, bool> predicate;
        private readonly HashSet<(int msw, ushort nodeFamily)> mswsAndNodeFamilies;

        internal MswToParameterFilterAux(FilterExpression<IParameterFilter> filter, CacheContext cache, List<INode> nodes, TEACoreContext context)
        {
            predicate = cache.GetPredicate(filter).Compile();
            mswsAndNodeFamilies = cache.GetMswAndNodeFamilies(nodes).Where(n => n.first != 0).Select(n => (n.first, n.second)).ToHashSet();
        }

        internal bool IsOk(MswToParameter binding)
        {
            return mswsAndNodeFamilies.Contains((binding.MainSoftwarePartNumberFk, binding.NodeFamily)) && predicate(binding);
        }
    }
}
