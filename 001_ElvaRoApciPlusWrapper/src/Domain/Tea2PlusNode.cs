/*
 * Holds a TEA2Plus ECU node as a settable record: identification, parameters, fingerprints,
 * faults, on-vehicle tests, capabilities and DTC settings, keyed by a Tea2PlusNodeId whose
 * physical address prints as "PA:" plus the number. Its only behaviour is exposing the typed Id
 * through INode. FaultCount is stored apart from Faults, and nothing here keeps the two
 * consistent.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2Plus ECU node.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusNode : ITea2PlusNode
    {
        /// <inheritdoc/>
        INodeId INode.Id
        {
            // Returns the same instance as Id, so a caller holding INode and one holding
            // ITea2PlusNode see one identifier, null until assigned.
            get => Id;
        }

        /// <inheritdoc/>
        public INodeName NodeName { get; set; }

        /// <inheritdoc/>
        public ITea2PlusEcuIdentification Identification { get; set; }

        /// <inheritdoc/>
        public ITea2PlusNodeId Id { get; set; }

        /// <inheritdoc/>
        public IReadOnlyList<IParameter> Parameters { get; set; }

        /// <inheritdoc/>
        public IReadOnlyList<IFingerprints> Fingerprints { get; set; }

        /// <inheritdoc/>
        public IReadOnlyList<IFault> Faults { get; set; }

        /// <inheritdoc/>
        public ushort FaultCount { get; set; }

        /// <inheritdoc/>
        public IReadOnlyList<IOnVehicleTest> Tests { get; set; }

        /// <inheritdoc/>
        public string MswPartnumber { get; set; }

        /// <inheritdoc/>
        public IParameterContext ParameterContext { get; set; }

        /// <inheritdoc/>
        public ICapabilities Capabilities { get; set; }

        /// <inheritdoc/>
        public DtcFormat DtcFormat { get; set; }

        /// <inheritdoc/>
        public DtcStatusByte DtcStatusAvailabilityMask { get; set; }

        /// <inheritdoc/>
        public IAssembly Assembly { get; set; }

        /// <inheritdoc/>
        public bool IsTea2PlusEcu { get; set; }

        /// <inheritdoc/>
        public IMaximumResetTimes MaximumResetTimes { get; set; }
    }
}
