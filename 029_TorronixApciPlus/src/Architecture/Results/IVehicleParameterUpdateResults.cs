/*
 * Vehicle-wide parameter update results give parameters by position or id, parameter errors, and a
 * count of ECU resets for each node in NodeEcuResets.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Results
{
    public interface IVehicleParameterUpdateResults : IResults, IEnumerable, ICanHaveErrors, IEnumerable<IParameter>
    {
        IParameter this[int index] { get; }

        IParameter this[IParameterId parameterId] { get; }

        bool Contains(IParameterId parameterId);

        ReadOnlyCollection<ParameterException> Errors { get; }

        Dictionary<INodeId, int> NodeEcuResets { get; }
    }
}
