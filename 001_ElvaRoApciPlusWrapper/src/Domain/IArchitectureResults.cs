/*
 * Architecture results by protocol: lists for ISO 15765, J1587 and J1939, one ISO 13400 result,
 * and FoundAnyArchitecture as a summary flag.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IArchitectureResults
    {
        IReadOnlyList<IIso15765Result> Iso15765Results { get; }
        IReadOnlyList<IJ1587Result> J1587Results { get; }
        IReadOnlyList<IJ1939Result> J1939Results { get; }
        IIso13400Result Iso13400Result { get; }
        bool FoundAnyArchitecture { get; }
    }
}
