/*
 * Holds a TEA2 ECU node as a settable record of identification, parameters, fingerprints and
 * faults, with no logic beyond exposing the typed Id through INode. Mid and Id.Mid are separate
 * properties that nothing here keeps equal, so code that fills a node sets both.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents a TEA2 ECU node.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2Node : ITea2Node
    {
        /// <inheritdoc />
        public ITea2EcuIdentification Identification { get; set; }

        /// <inheritdoc />
        public byte Mid { get; set; }

        /// <inheritdoc />
        public ITea2NodeId Id { get; set; }

        /// <inheritdoc />
        public string Ds1Partnumber { get; set; }

        /// <inheritdoc />
        public string MidCaption { get; set; }

        /// <inheritdoc />
        INodeId INode.Id
        {
            // Returns the same object as Id, so both views see one identifier, or null when it is
            // unset.
            get => Id;
        }

        /// <inheritdoc />
        public IReadOnlyList<IParameter> Parameters { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IFingerprints> Fingerprints { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<IFault> Faults { get; set; }

        /// <inheritdoc />
        public ushort FaultCount { get; set; }

        /// <inheritdoc />
        public string MswPartnumber { get; set; }

        /// <inheritdoc />
        public IParameterContext ParameterContext { get; set; }
    }
}
