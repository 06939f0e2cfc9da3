/*
 * A node with its ID, parameters, fingerprint groups, faults and a separate fault count, its Msw
 * part number, and the context the parameters were requested in.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface INode
    {
        INodeId Id { get; }

        IReadOnlyList<IParameter> Parameters { get; }

        IReadOnlyList<IFingerprints> Fingerprints { get; }

        IReadOnlyList<IFault> Faults { get; }

        ushort FaultCount { get; }

        string MswPartnumber { get; }

        IParameterContext ParameterContext { get; }
    }
}
