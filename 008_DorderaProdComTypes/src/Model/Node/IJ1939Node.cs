using System;
using Dordera.ProdCom.Types.Model.Connection;

namespace Dordera.ProdCom.Types.Model.Node
{
    /// <summary>
    /// J1939 unit; part and serial numbers are text here, unlike IHardware's numeric part number.
    /// </summary>
    public interface IJ1939Node : INode<IJ1939NodeIdentifier, IJ1939ConnectionSpeed>, IEquatable<IJ1939Node>
    {
        // Current MDF5 properties
        public string PartNumber { get; }

        /// <summary>
        /// For telling units apart; use this and not SoftwareIdentification.
        /// </summary>
        public string SerialNumber { get; }

        // MDF5 identifier META properties (for Supplier Finder)
        public string Location { get; } // MDF5 locator
        /// <summary>
        /// Family label from the format, not the C# type of the node.
        /// </summary>
        public string Type { get; } // MDF5 family property

        public string ManufacturerName { get; } // MDF5 identifier.props.manufacturerName

        // (for Supplier Finder) Refers to original serial number ONLY, we need to use the serial number instead
        public string SoftwareIdentification { get; } // MDF5 identifier.props.softwareIdentification
    }
}
