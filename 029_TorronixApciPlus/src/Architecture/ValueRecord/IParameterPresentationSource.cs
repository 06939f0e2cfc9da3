/*
 * Returns the presentation entries for the parameters that match a filter on a given vehicle.
 */
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IParameterPresentationSource
        : IDataSource
    {
        IList<IParameterPresentation> GetParameterPresentations(FilterExpression<IParameterFilter> filter, IVehicle vehicle);
    }
}
