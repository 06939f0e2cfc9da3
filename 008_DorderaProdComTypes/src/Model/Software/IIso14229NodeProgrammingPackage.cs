/*
 * ISO 14229 programming package: narrows the node to an ISO 14229 node and adds the software
 * package XML plus erase, bootloader-step and CAN programming options.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;

namespace Dordera.ProdCom.Types.Model.Software
{
    public interface IIso14229NodeProgrammingPackage : INodeProgrammingPackage, IEquatable<IIso14229NodeProgrammingPackage>
    {
        public CommunicationProtocol CommunicationProtocol { get; }

        public IReadOnlyList<string> ContentReferenceList { get; }

        /// <summary>
        /// Shares its name with INodeProgrammingPackage.Node but has a narrower type, so an
        /// implementer must supply both members.
        /// </summary>
        public IIso14229Node Node { get; }

        public String SoftwarePackageXml { get; }

        public bool EraseSoftware { get; }

        public bool IgnorePblProgrammingStep { get; }

        /// <summary>
        /// Nullable, so null leaves the choice unset, which differs from an explicit false.
        /// </summary>
        public bool? ForceCanProgramming { get; }
    }
}
