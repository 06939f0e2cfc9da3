/*
 * Data source that returns relations for the parameters matching a filter on a given vehicle.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IMinMaxParameterSource
        : IDataSource
    {
        IRelationsResult GetRelations(FilterExpression<IParameterFilter> filter, IVehicle vehicle);
    }
}
