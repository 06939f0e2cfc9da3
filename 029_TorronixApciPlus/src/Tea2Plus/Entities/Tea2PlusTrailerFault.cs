/*
 * Represents one diagnostic fault reported for a trailer node: a DTC with its status byte,
 * severity and functional unit, tagged with a fault id built from the node id. It is created from
 * raw decoded values or from a towing fault, can render itself as a small XML document, and
 * compares and hashes by all of its properties. Cloning is not supported.
 */
using System;
using System.Xml.Linq;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Communication.Iso11992.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class Tea2PlusTrailerFault : IFault
    {
        public DtcStatusByte DtcStatusByte { get; }
        public DtcSeverity DtcSeverity { get; }
        public DtcFunctionalUnit DtcFunctionalUnit { get; }
        public TrailerDtc Dtc { get; }

        public IFaultId Id { get; }
        
        public Tea2PlusTrailerFault(Tea2PlusNodeId nodeId, Dtc dtc, DtcStatusByte dtcStatus, DtcSeverity dtcSeverity, DtcFunctionalUnit dtcFunctionalUnit)
        {
            Id = new Tea2PlusTrailerFaultId(nodeId);
            // Only the high, middle and failure-type bytes of the incoming DTC are carried into a
            // new TrailerDtc.
            Dtc = new TrailerDtc(dtc.HighByte, dtc.MiddleByte, dtc.FailureTypeByte);
            DtcSeverity = dtcSeverity;
            DtcStatusByte = dtcStatus;
            DtcFunctionalUnit = dtcFunctionalUnit;
        }

        internal Tea2PlusTrailerFault(Tea2PlusFaultForTowing fault)
        {
            Id = new Tea2PlusTrailerFaultId(fault.NodeId);
            Dtc = new TrailerDtc(fault.Dtc.HighByte, fault.Dtc.MiddleByte, fault.Dtc.FailureTypeByte);
            DtcSeverity = fault.DtcSeverity;
            DtcStatusByte = fault.DtcStatusByte;
            DtcFunctionalUnit = fault.DtcFunctionalUnit;
        }

        [Obsolete("Not Supported,Implemented due to Interface")]
        public object Clone()
        {
            // Every call throws, so code cloning faults through the interface cannot use it for
            // this type.
            throw new NotSupportedException("Not Supported,Implemented due to Interface");
        }

        public XDocument GetXDocument()
        {
            // Builds a root element named Tea2PlusTrailerFault holding Status, Severity and
            // FunctionalUnit as their text form and the DTC as hex without a prefix.
            return new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                new XElement("Tea2PlusTrailerFault",
                    new XElement("Status", DtcStatusByte),
                    new XElement("Severity", DtcSeverity),
                    new XElement("FunctionalUnit", DtcFunctionalUnit),
                    new XElement("Dtc", Dtc.ToUnprefixedHexString())));
        }

        protected bool Equals(Tea2PlusTrailerFault other)
        {
            return DtcStatusByte == other.DtcStatusByte && DtcSeverity == other.DtcSeverity && DtcFunctionalUnit == other.DtcFunctionalUnit && Dtc.Equals(other.Dtc) && Equals(Id, other.Id);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact runtime type must match, so a subclass instance never equals a base
            // instance even with the same data.
            if (obj.GetType() != this.GetType()) return false;
            return Equals((Tea2PlusTrailerFault)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (int)DtcStatusByte;
                hashCode = (hashCode * 397) ^ (int)DtcSeverity;
                hashCode = (hashCode * 397) ^ (int)DtcFunctionalUnit;
                hashCode = (hashCode * 397) ^ Dtc.GetHashCode();
                // Both constructors set Id to a Tea2PlusTrailerFaultId, which the next line's cast
                // relies on; the node id thus enters the hash twice, once via the id struct and
                // once directly.
                hashCode = (hashCode * 397) ^ (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Id != null ? ((Tea2PlusTrailerFaultId)Id).Id.GetHashCode() : 0);
                return hashCode;
            }
        }
    }
}
