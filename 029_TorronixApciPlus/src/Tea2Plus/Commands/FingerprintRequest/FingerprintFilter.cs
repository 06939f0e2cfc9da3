using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;

namespace Torronix.ApciPlus.Tea2Plus.Commands.FingerprintRequest
{
    /// <summary>
    /// Filter on did's for finger print.
    /// </summary>
    public class FingerprintFilter : IFingerprintFilter
    {
        /// <summary>
        /// Constructor without parameters to be able to serialize. The default value is an empty list
        /// </summary>
        public FingerprintFilter()
        {
            DataIdentifiers = new List<DataIdentifier>();
        }

        /// <summary>
        /// Constructor that sets the did list
        /// </summary>
        /// <param name="dataIdentifiers"></param>
        public FingerprintFilter(IList<DataIdentifier> dataIdentifiers)
        {
            DataIdentifiers = dataIdentifiers;
        }

        /// <summary>
        /// A list of did's to use when fingerprinting a network node
        /// </summary>
        public IList<DataIdentifier> DataIdentifiers { get; set; }

        object System.ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Copy the filter.
        /// </summary>
        /// <returns> Clone of filter. </returns>
        public FingerprintFilter Clone()
        {
            // The copy gets its own list holding the same identifiers.
            return new FingerprintFilter(DataIdentifiers == null ? null : new List<DataIdentifier>(DataIdentifiers));
        }
    }
}
