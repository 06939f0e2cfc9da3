using ElvaRo.Core.ValueObjects.ParameterAggregate;

namespace ElvaRo.Core.ValueObjects.NodeAggregate
{
    /// <summary>
    /// Represents an SAE J1587 node programming package.
    /// This package contains all information required to reprogram an SAE J1587 ECU.
    /// </summary>
    public interface IJ1587NodeProgrammingPackage : INodeProgrammingPackage<IJ1587Node>
    {
        /// <summary>
        /// Gets all software packages by their respective content reference.
        /// </summary>
        public IReadOnlyDictionary<string, string> SoftwarePackageReferences { get; }

        /// <summary>
        /// Specifies whether to force low-speed programming on this node. 
        /// When true, the node will use the low-speed network for programming.
        /// When false, the node will use the high-speed network for programming.
        /// If null, the programming speed is determined by Fault Replacement Library.
        /// </summary>
        public bool? ForceLowSpeedProgramming { get; }

        /// <summary>
        /// The patchable input parameters described by SAE J1587 device SOFTCONF.
        /// </summary>
        public IReadOnlyList<IWriteParameterInput> PatchableParameters { get; }
    }
}
