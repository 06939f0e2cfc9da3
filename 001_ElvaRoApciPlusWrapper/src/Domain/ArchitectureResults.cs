/*
 * Gathers one result list for each of three architectures, one Iso13400Result and a
 * FoundAnyArchitecture flag into a single settable record.
 */
using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public class ArchitectureResults : IArchitectureResults
    {
        public ArchitectureResults()
        { }

        /// <summary>
        /// Stores each argument as given, with no copy and no check. FoundAnyArchitecture is taken
        /// as passed, not derived from the lists. The chained empty constructor does nothing.
        /// </summary>
        public ArchitectureResults(
            IReadOnlyList<IIso15765Result> iso15765Results,
            IReadOnlyList<IJ1587Result> j1587Results,
            IReadOnlyList<IJ1939Result> j1939Results,
            IIso13400Result iso13400Result,
            bool foundAnyArchitecture) : this()
        {
            Iso15765Results = iso15765Results;
            J1587Results = j1587Results;
            J1939Results = j1939Results;
            Iso13400Result = iso13400Result;
            FoundAnyArchitecture = foundAnyArchitecture;
        }
        public IReadOnlyList<IIso15765Result> Iso15765Results { get; set; }
        public IReadOnlyList<IJ1587Result> J1587Results { get; set; }
        public IReadOnlyList<IJ1939Result> J1939Results { get; set; }
        public bool FoundAnyArchitecture { get; set; }
        public IIso13400Result Iso13400Result { get; set; }
    }
}
