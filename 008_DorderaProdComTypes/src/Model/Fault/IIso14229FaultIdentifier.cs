using System;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Fault
{
    public interface IIso14229FaultIdentifier : IFaultIdentifier, IEquatable<IIso14229FaultIdentifier>
    {
        /// <summary>
        /// Kept as a string, not a number, so it is compared and shown as given.
        /// </summary>
        public string DiagnosticObjectIdentifier { get; }

        /// <summary>
        /// Pairs with the diagnostic object identifier to single out one failure mode.
        /// </summary>
        public byte FailureTypeByte { get; }

        // In case of MID 128 fault, it is the flash memory address in hex (ex. “1A2B3C4D)”
        // In case of MID 144 fault, the node address (SA) in hex (ex. “7E”, “80”)
        public string FailureComponentIdentifierDisplayValue { get; }
    }
}
