using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;

namespace Dordera.ProdCom.Types.Model.Software
{
    /// <summary>
    /// J1587 programming package for one unit.
    /// </summary>
    public interface IJ1587NodeProgrammingPackage : INodeProgrammingPackage, IEquatable<IJ1587NodeProgrammingPackage>
    {
        public CommunicationProtocol CommunicationProtocol { get; }

        public IReadOnlyList<string> ContentReferenceList { get; }

        /// <summary>
        /// Typed node; hides the base Node.
        /// </summary>
        public IJ1587Node Node { get; }

        /// <summary>
        /// For multiple dependencies.
        /// Key: Software part number, Value: Content file reference.
        /// The contents of the reference can be a ShortXmlSoftwarePackage as specified in PR.SWUP.01 and SAE Standard J2534-2
        /// </summary>
        public IDictionary<string, string> SoftwarePackageReferences { get; }

        /// <summary>
        /// Null leaves speed as it is; true or false forces it.
        /// </summary>
        public bool? ForceLowSpeedProgramming { get; }

        /// <summary>
        /// Parameter writes made as part of programming.
        /// </summary>
        public IReadOnlyList<IWriteParameterInput> PatchableParameters { get; }
    }
}
