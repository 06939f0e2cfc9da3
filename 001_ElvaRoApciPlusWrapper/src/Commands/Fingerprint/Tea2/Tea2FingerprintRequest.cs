using ElvaRo.ApciPlusWrapper.Domain;

namespace ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2
{
    /// <summary>
    ///     Queries for nodes connected to the vehicle and their corresponding fingerprints.
    /// </summary>
    public class Tea2FingerprintRequest : IRequest<ITea2FingerprintResponse>
    {
        /// <summary>
        ///     Gets or sets the node to read fingerprints from.
        /// </summary>
        public ITea2Node Node { get; set; }

        /// <summary>
        ///     Gets or sets the connection to read the parameters through.
        /// </summary>
        public IConnection Connection { get; set; }

        /// <summary>
        ///     Gets or sets the catalog filter.
        /// </summary>
        public IFilter FingerprintFilter { get; }

        /// <summary>
        ///     Gets and sets the priority of the <see cref="Tea2FingerprintRequest" />.
        /// </summary>
        public int Priority { get; set; }

        /// <summary>
        ///     Gets or sets the result from the FingerprintCollector.
        /// </summary>
        public IReadOnlyList<IFingerprints> FingerprintResults { get; set; }
    }
}
