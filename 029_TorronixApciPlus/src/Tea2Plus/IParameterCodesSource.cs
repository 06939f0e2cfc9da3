/*
 * Data source that returns, as a read-only list, the parameter codes matching a parameter filter
 * expression for a vehicle.
 */
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Tea2Plus;

public interface IParameterCodesSource : IDataSource
{
    ReadOnlyCollection<string> GetParameterCodes(
        FilterExpression<IParameterFilter> filter,
        IVehicle vehicle);
}
