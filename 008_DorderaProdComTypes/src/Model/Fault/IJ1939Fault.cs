using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault
{
    /// <summary>
    /// Fault read over J1939, keyed by the source address and the SPN/FMI identifier.
    /// </summary>
    public interface IJ1939Fault : IFault<IJ1939NodeIdentifier, IJ1939FaultIdentifier>, IEquatable<IJ1939Fault>
    {
    }
}
