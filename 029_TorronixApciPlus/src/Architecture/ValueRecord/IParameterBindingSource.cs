using System.Collections.Generic;

using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.ValueRecord
{
    /// <summary>
    /// Source of parameter bindings for a single node or for a whole vehicle.
    /// </summary>
    public interface IParameterBindingSource
        : IDataSource
    {
        /// <summary>
        /// Gets the parameter bindings for the given parameter codes using an <see cref="INode"/>.
        /// </summary>
        IList<IParameterBinding> GetParameterBindings(
            FilterExpression<IParameterFilter> filter,
            INode node, 
            ParameterAccessType preferredReadAccess);

        /// <summary>
        /// Gets the parameter bindings for the given parameter codes using a <see cref="IVehicle"/>.
        /// </summary>
        IList<IParameterBinding> GetParameterBindings(
            FilterExpression<IParameterFilter> filter,
            IVehicle vehicle,
            ParameterAccessType preferredReadAccess);
    }
}
