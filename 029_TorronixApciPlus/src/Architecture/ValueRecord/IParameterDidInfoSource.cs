using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Source that resolves parameter codes to their DID and data size for a vehicle.
    /// </summary>
    public interface IParameterDidInfoSource
        : IDataSource
    {
        /// <summary>
        /// Gets a list of <see cref="IParameterDidInfo"/> for the given parameter codes and a
        /// given <see cref="IVehicle"/>.
        /// </summary>
        IList<IParameterDidInfo> GetDidInfo(IParameterFilter filter, IVehicle vehicle);
    }
}
