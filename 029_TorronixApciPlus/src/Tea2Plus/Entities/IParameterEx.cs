/*
 * Parameter contract that adds settable raw bytes with their data layout, and binding members
 * typed as IParameterBinding.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Entities;

public interface IParameterEx : IParameter
{
    byte[] RawData { get; set; }

    DataLayout RawDataLayout { get; }
    /// <summary>
    /// The new keyword hides the base member of the same name with this typed version.
    /// </summary>
    new Architecture.ValueRecord.IParameterBinding ParameterBinding { get; }

    new IReadOnlyDictionary<Tea2PlusNodeId, Architecture.ValueRecord.IParameterBinding> SourceNodesAndBindings
    { get; }
}
