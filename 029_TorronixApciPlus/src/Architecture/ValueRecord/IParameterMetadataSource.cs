/*
 * Returns metadata for the parameters that match a filter on a given vehicle.
 */
using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    public interface IParameterMetadataSource
        : IDataSource
    {
        IList<IParameterMetadata> GetParameterMetadata(FilterExpression<IParameterFilter> filter, IVehicle vehicle);

        /// <summary>
        /// Overload whose two flags choose whether diagnostic object groups and translated texts
        /// are included in the result.
        /// </summary>
        IList<IParameterMetadata> GetParameterMetadata(
            FilterExpression<IParameterFilter> filter,
            bool includeDiagnosticObjectGroups,
            bool includeTranslatedTexts,
            IVehicle vehicle);
    }
}
