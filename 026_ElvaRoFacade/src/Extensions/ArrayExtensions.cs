// The grouping of write inputs per node that ProdComService.WriteParameters calls.
using Dordera.ProdCom.Types.Model.Parameter;
using ElvaRo.Facade.Domain;

namespace ElvaRo.Facade.Extensions;

internal static class ArrayExtensions
{
    /// <summary>
    /// One group per distinct node, in the order the nodes first appear, holding each parameter of
    /// that node with its value.
    /// </summary>
    public static IReadOnlyList<IWriteParameterInputGroup> Group(IWriteParameterInput[] parameterInputs)
        => parameterInputs
            .GroupBy(wpi => wpi.NodeIdentifier)
            .Select(g => (IWriteParameterInputGroup)new WriteParameterInputGroup
            {
                NodeIdentifier = g.Key,
                Parameters = g.ToDictionary(wpi => wpi.ParameterIdentifier, wpi => wpi.Value)
            })
            .ToList();
}
