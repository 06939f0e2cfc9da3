/*
 * Pairs a node identifier with the new hardware part number, held as an int, and a serial number.
 */
using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Vswd;

public interface IReplaceNodeInformation : IEquatable<IReplaceNodeInformation>
{
    public INodeIdentifier NodeIdentifier { get; }

    public int NewHardwarePartnumber { get; }

    public string SerialNumber { get; }
}
