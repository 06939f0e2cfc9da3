using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Logging;
using TestExecutionStatus = Torronix.ApciPlus.Architecture.Results.TestExecutionStatus;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    /// <summary>
    /// A node in Tea2+
    /// </summary>
    public class Tea2PlusNode : Tea2PlusNodeBase, INodeEx
    {
        /// <summary>
        /// Placeholder address 0; every constructor overwrites it.
        /// </summary>
        private Tea2PlusNodeId id = new Tea2PlusNodeId(0);

        /// <summary>
        /// Every constructor sets this. NodeName, Captions and IsTea2PlusEcu read through it
        /// without a null check.
        /// </summary>
        internal EcuIdentification identification;
        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="id">The node Id</param>
        public Tea2PlusNode(Tea2PlusNodeId id)
        {
            this.id = id;
            this.identification = new EcuIdentification();
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="physicalAddress">The physical address</param>
        public Tea2PlusNode(ushort physicalAddress) : this(new Tea2PlusNodeId(physicalAddress))
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="other">The other node</param>
        public Tea2PlusNode(Tea2PlusNode other) : base(other)
        {
            // Only the id, DTC format, availability mask and identification are taken over, and
            // the identification object is shared with the source. The base copy constructor
            // carries only reset times and capabilities, so parameters, faults, prefailed DTCs,
            // tests and fingerprints start empty.
            this.id = other.id;
            this.dtcFormat = other.dtcFormat;
            this.dtcStatusAvailabilityMask = other.dtcStatusAvailabilityMask;
            this.Identification = other.Identification;
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="mswPartNumber">The part number of the moule software</param>
        /// <param name="nodeName">The node name</param>
        /// <param name="physicalAddress">The physical address</param>
        public Tea2PlusNode(string mswPartNumber, NodeName nodeName, ushort physicalAddress) : this(mswPartNumber, nodeName, physicalAddress, new MaximumResetTimes())
        {
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="mswPartNumber">The part number of the moule software</param>
        /// <param name="nodeName">The node name</param>
        /// <param name="physicalAddress">The physical address</param>
        /// <param name="maximumResetTimes">Maximum reset times</param>
        public Tea2PlusNode(string mswPartNumber, NodeName nodeName, ushort physicalAddress, MaximumResetTimes maximumResetTimes) : base(maximumResetTimes)
        {
            // The MSW entry is the only software component here; the overload with a PBL part
            // number appends the PBL after it.
            this.id = new Tea2PlusNodeId(physicalAddress);
            this.identification = new EcuIdentification
            {
                NodeName = nodeName,
                SoftwareComponents = new ApplicationComponents(ModuleType.MSW, mswPartNumber, string.Empty)
            };
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="physicalAddress">The physical address</param>
        /// <param name="pblPartNumber">The part number of the Product Boot Loader</param>
        public Tea2PlusNode(ushort physicalAddress, string pblPartNumber) : base(new MaximumResetTimes())
        { 
            // NodeName stays unset and no MSW entry exists, so MswPartnumber is null and
            // ToLongString prints only the address.
            this.id = new Tea2PlusNodeId(physicalAddress);
            this.identification = new EcuIdentification
            {
                SoftwareComponents = new ApplicationComponents(ModuleType.PBL, pblPartNumber, string.Empty)
            };
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="nodeName">The node name</param>
        /// <param name="physicalAddress">The physical address</param>
        /// <param name="pblPartNumber">The part number of the Product Boot Loader</param>
        public Tea2PlusNode(NodeName nodeName, ushort physicalAddress, string pblPartNumber) : this(nodeName, physicalAddress, (new MaximumResetTimes()), pblPartNumber)
        {
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="nodeName">The node name</param>
        /// <param name="physicalAddress">The physical address</param>
        /// <param name="maximumResetTimes">Maximum reset times</param>
        /// <param name="pblPartNumber">The part number of the Product Boot Loader</param>
        public Tea2PlusNode(NodeName nodeName, ushort physicalAddress, MaximumResetTimes maximumResetTimes, string pblPartNumber) : base(maximumResetTimes)
        {
            this.id = new Tea2PlusNodeId(physicalAddress);
            this.identification = new EcuIdentification
            {
                NodeName = nodeName,
                SoftwareComponents = new ApplicationComponents(ModuleType.PBL, pblPartNumber, string.Empty)
            };
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="mswPartNumber">The part number of the moule software</param>
        /// <param name="nodeName">The node name</param>
        /// <param name="physicalAddress">The physical address</param>
        /// <param name="pblPartNumber">The part number of the Product Boot Loader</param>
        public Tea2PlusNode(string mswPartNumber, NodeName nodeName, ushort physicalAddress, string pblPartNumber) : this(mswPartNumber, nodeName, physicalAddress, (new MaximumResetTimes()), pblPartNumber)
        {
        }

        /// <summary>
        /// Create an instance of <see cref="Tea2PlusNode"/>
        /// </summary>
        /// <param name="mswPartNumber">The part number of the moule software</param>
        /// <param name="nodeName">The node name</param>
        /// <param name="physicalAddress">The physical address</param>
        /// <param name="maximumResetTimes">Maximum reset times</param>
        /// <param name="pblPartNumber">The part number of the Product Boot Loader</param>
        public Tea2PlusNode(string mswPartNumber, NodeName nodeName, ushort physicalAddress, MaximumResetTimes maximumResetTimes, string pblPartNumber) :
            this(mswPartNumber, nodeName, physicalAddress, maximumResetTimes)
        {
            // Appends the PBL after the MSW entry made by the chained constructor, so
            // MswPartnumber still finds exactly one MSW.
            this.identification.SoftwareComponents.Add(ModuleType.PBL, pblPartNumber, string.Empty);
        }

        /// <summary>
        /// Implementation of <see cref="object.Equals(object)" />
        /// </summary>
        public override bool Equals(object obj)
        {
            Tea2PlusNode other = obj as Tea2PlusNode;
            // Identity is the physical address alone. Nodes with different names or part numbers
            // at the same address are equal and hash alike.
            return other != null && other.id.Equals(this.id);
        }

        /// <summary>
        /// Implementation of <see cref="object.GetHashCode" />
        /// </summary>
        public override int GetHashCode()
        {
            return this.id.GetHashCode();
        }
        /// <summary>
        /// Implementation of <see cref="object.ToString" />
        /// </summary>
        public override string ToString()
        {
            return id.ToString();
        }

        /// <summary>
        /// Gets all the node name details
        /// </summary>
        public string ToLongString()
        {
            StringBuilder builder = new StringBuilder();
            // X2 is a minimum width: 0x0A gives "0x0A" and 0x1234 gives "0x1234". Part number and
            // name follow, comma separated, and each is skipped when null.
            builder.Append(string.Format("0x{0:X2}", id.PhysicalAddress));

            if (this.MswPartnumber != null)
            {
                builder.Append(',');
                builder.Append(this.MswPartnumber);
            }

            if (this.NodeName != null)
            {
                builder.Append(',');
                builder.Append(this.NodeName.ToString());
            }

            return builder.ToString();
        }

        /// <summary>
        /// Implementation of <see cref="ICloneable"/>
        /// </summary>
        public object Clone()
        {
            return new Tea2PlusNode(this);
        }

        /// <summary>
        /// Gets the id of the node
        /// </summary>
        Architecture.Entities.INodeId Architecture.Entities.INode.Id
        {
            get
            {
                // Boxes the struct id; each call returns a separate boxed copy.
                return (Architecture.Entities.INodeId)this.Id;
            }
        }

        /// <summary>
        /// Gets the id of the node
        /// </summary>
        /// <remarks>Identification by this should eventually be left behind. Use NodeAccess instead where NodeName
        /// and such is known</remarks>.
        public Tea2PlusNodeId Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets the Node name
        /// </summary>
        public NodeName NodeName => this.identification.NodeName;

        /// <summary>
        /// Gets the Names of the nodes in information captions
        /// </summary>
        public NodeNameCaptions Captions => this.identification.NodeNameCaptions;

        /// <summary>
        /// Gets a value indicating whether this is a TEA2Plus ECU
        /// </summary>
        public bool IsTea2PlusEcu
        {
            get
            {
                // A node with no hardware identification yet counts as not Tea2Plus.
                if (identification.HardwareComponents == null)
                {
                    return false;
                }

                return identification.HardwareComponents.IsTea2Plus;
            }
        }

        /// <summary>
        /// Gets the identification of the node.
        /// </summary>
        public override IEcuIdentification Identification
        {
            // The setter accepts only EcuIdentification; any other IEcuIdentification throws
            // InvalidCastException.
            get { return identification; } internal set  { identification = (EcuIdentification)value;  } 
        }

        /// <summary>
        /// This method does not meet our contracts to much and can only be used for test purposes.
        /// </summary>
        public static Tea2PlusNode CreateNode(IDataSource dataProvider, string mswPartNumber, NodeName nodeName, byte physicalAddress)
        {
            // The byte address widens to ushort unchanged.
            Tea2PlusNode newNode = new Tea2PlusNode(mswPartNumber, nodeName, physicalAddress);
            if (dataProvider != null)
            {
                // With a null provider the node is returned without captions.
                NodeNameCaptions nodeNameCaptions = ((INodeNameCaptionSource)dataProvider).GetCaptions(nodeName);
                ((EcuIdentification)newNode.Identification).NodeNameCaptions = nodeNameCaptions;
                PartNumberFilter partNumberFilter = new PartNumberFilter(new List<string> { mswPartNumber });
                // The constructor above added an MSW component with exactly this part number, so
                // the lookup by part number below finds it. Only the first returned caption is
                // applied.
                IDictionary<string, IComponentCaption> captions = ((IComponentCaptionDataSource)dataProvider).GetCaptions(new SingleExpression<IComponentFilter>(partNumberFilter));

                // Only modify captions if we have at least one caption, we might not have any captions for the action component
                if (captions.Any())
                {
                    ((EcuIdentification)newNode.Identification).SoftwareComponents.First(c => c.PartNumber == mswPartNumber).SetCaption(captions.First().Value.Caption);
                }
            }
            return newNode;
        }

    }
}
