using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Connection;

namespace Dordera.ProdCom.Types.Model.Node
{
    /// <summary>
    /// Common view of a unit, whatever the protocol; the generic INode adds typed identifier and
    /// speed.
    /// </summary>
    public interface INode : IEquatable<INode>
    {
        /*
        Hardware is represented by three levels:
        1) Main Hardware - Base Hardware representation for its own project ('root' level)
        2) Data - Hardware Data information as part of its direct Main Hardware ('1st' level - Main Hardware)
        3) Sub Hardware - Hardware directly related to Main Hardware, but not being its Child ('1st' level not related to Main Hardware)

        Examples
        1) EECUX - Child -> EECUX_Calibration; EECUX_Bootloader; EECUX_VBF; YAS552_EngineElectricCurrentUpper; 2074; DiagInWork; Template

        Software is represented by three levels:
        1) Main Software - Base Software representation for its own project ('root' level)
        2) Data - Software Data information as part of its direct Main Software ('1st' level from Main Software)
        3) Sub Software:
        3.1) Contains EcuBootloader, Template, YAS filter, Child - ('2nd' level - '1st' level related to Main Software as Sub Set)
        3.2) Contains VBF and Child - ('2nd' level - '1st' level not related to Main Hardware as Sub Set)
        3.3) Contains DiagInWork and Template ('1st' level - '2nd' level as Sub Set)
         */
        public int NodeTemplateDocumentNumber { get; }

        /// <summary>
        /// Hidden in INode&lt;,&gt; by a typed property of the same name.
        /// </summary>
        public INodeIdentifier NodeIdentifier { get; }

        /// <summary>
        /// Root of the software tree; DataList and ComplementarySoftwareList hang from it.
        /// </summary>
        public ISoftware MainSoftware { get; }

        /// <summary>
        /// Root of the hardware tree; SubHardwareList lists hardware next to it, not below it.
        /// </summary>
        public IHardware MainHardware { get; }

        /// <summary>
        /// Data items that belong to the main software.
        /// </summary>
        public IReadOnlyList<ISoftware> DataList { get; }

        /// <summary>
        /// Hardware related to the main hardware but not part of it.
        /// </summary>
        public IReadOnlyList<IHardware> SubHardwareList { get; }

        public IReadOnlyList<ISoftware> ComplementarySoftwareList { get; }

        /*
         * A node could be seen as a collection of hardware and software components.
         * Setting in place the concept of Root, this class reflects those parts of a node's hardware and software tree that we must identify as unique.
         *
         * The set of information of a node in this class will uniquely identify the node since it's all the information needed to distinguish
         *  one node from another node of "the same" type, for example two modules of the same type but with different VINs.
         *
         * The following properties, part and serial numbers, are supposed to be enough to distinguish one node from another.
         */
        public IProductIdentifier ProductIdentifier { get; }

        /// <summary>
        /// Must match NodeIdentifier's protocol.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol { get; }

        /// <summary>
        /// Typed here as IConnectionSpeed; the generic interface gives the typed version.
        /// </summary>
        public IConnectionSpeed ConnectionInformation { get; }
    }
}
