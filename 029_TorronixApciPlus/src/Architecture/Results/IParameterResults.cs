/*
 * Parameter results are filled from a node and read by position or parameter id, and they also
 * expose parameter errors and the ParameterContext they carry.
 */
using System.Collections;
using System.Collections.ObjectModel;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Results;

public interface IParameterResults : IResults, IEnumerable, ICanHaveErrors, IEnumerable<IParameter>
{
    void Fill(INode node);
    IParameter this[int index] { get; }
    IParameter this[IParameterId parameterId] { get; }
    bool Contains(IParameterId parameterId);
    ReadOnlyCollection<ParameterException> Errors { get; }
    ParameterContext ParameterContext { get; }
}
