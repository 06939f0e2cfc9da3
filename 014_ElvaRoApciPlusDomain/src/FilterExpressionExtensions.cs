using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;
using ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;

namespace ElvaRo.ApciPlus.Domain;

/// <summary>
/// Builds the parameter filter expressions that the full data sources apply to their main software
/// containers.
/// </summary>
public static class FilterExpressionExtensions
{
    /// <summary>
    /// Adds the vehicle's main softwares and node names to the filter; a missing filter gives the
    /// vehicle's filter alone. A vehicle without such nodes narrows nothing.
    /// </summary>
    public static FilterExpression<IParameterFilter> And(this FilterExpression<IParameterFilter>? filterExpression, IVehicle vehicle)
    {
        var vehicleFilter = new ParameterMswNodeNameFilter(vehicle);
        if (vehicleFilter.MswsAndNodeNames.Count == 0)
        {
            return filterExpression ?? new TrueConstant<IParameterFilter>();
        }
        return filterExpression is null
            ? new SingleExpression<IParameterFilter>(vehicleFilter)
            : FilterExpression<IParameterFilter>.And(filterExpression, vehicleFilter);
    }

    /// <summary>
    /// A filter keeping the main softwares whose part numbers are listed, with all their parameters.
    /// </summary>
    public static FilterExpression<IParameterFilter> CreateFilterExpression(this IReadOnlyList<string> mswList)
    {
        return new SingleExpression<IParameterFilter>(
            new ParameterMswNodeNameFilter(mswList.Select(msw => new Pair<string, NodeName>(msw, null!))));
    }
}
