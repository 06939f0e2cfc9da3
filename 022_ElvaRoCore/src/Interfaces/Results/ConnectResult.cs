/*
 * Collects the outcome of a connect: progress, an optional error, and connection details per
 * protocol. Three protocols are held as lists and ISO 13400 as a single optional value.
 */
using ElvaRo.SharedKernel.Exceptions;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;

namespace ElvaRo.Core.Interfaces.Results
{
    internal class ConnectResult : IConnectResult
    {
        public uint Progress { get; set; }

        public ExceptionBase? Error { get; set; }

        public IReadOnlyList<IIso15765ConnectionInformation>? Iso15765ConnectionInformations { get; set; }

        public IReadOnlyList<IJ1587ConnectionInformation>? J1587ConnectionInformations { get; set; }

        public IReadOnlyList<IJ1939ConnectionInformation>? J1939ConnectionInformations { get; set; }

        public IIso13400ConnectionInformation? Iso13400ConnectionInformation { get; set; }

        /// <summary>
        /// Builds a fresh read-only list on every read, in the order ISO 15765, J1587, J1939, then
        /// ISO 13400. OfType drops a null ISO 13400 entry. For example, two ISO 15765 entries, one
        /// J1939 entry and a set ISO 13400 value give four items in that order.
        /// </summary>
        public IReadOnlyList<IConnectionInformation> AllConnectionInformations
        {
            get
            {
                List<IConnectionInformation> items = new List<IConnectionInformation>();
                items.AddRange(
                    Iso15765ConnectionInformations.ToEmptyIfNull().Cast<IConnectionInformation>()
                    .Concat(J1587ConnectionInformations.ToEmptyIfNull())
                    .Concat(J1939ConnectionInformations.ToEmptyIfNull())
                    .Concat(new[]{Iso13400ConnectionInformation}.OfType<IConnectionInformation>()));

                return items.AsReadOnly();
            }
        }
    }
}
