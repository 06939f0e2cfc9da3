/*
 * Carries the per-protocol result lists of an architecture request; the ISO 13400 and SOVD results
 * can be set only from inside the assembly.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture.Commands;

namespace Torronix.ApciPlus.Tools
{
    public class ArchitectureResults : IArchitectureResults
    {
        public ArchitectureResults(List<Iso15765Result> iso15765Results, List<J1587Result> j1587Results, List<J1939Result> j1939Results)
        {
            Iso15765Results = iso15765Results;
            J1587Results = j1587Results;
            J1939Results = j1939Results;
            Iso13400Result = null;
        }
        
        public List<Iso15765Result> Iso15765Results { get; }

        public List<J1587Result> J1587Results { get; }

        public List<J1939Result> J1939Results { get; }

        public Iso13400Result Iso13400Result { get; internal set; }

        public SovdResult SovdResult { get; internal set; }

        public bool FoundAnyArchitecture
        {
            // Only null is tested, so an empty list still counts as a found architecture.
            get { return (J1587Results != null || Iso15765Results != null || J1939Results != null || Iso13400Result != null || SovdResult != null); }
        }
    }
}
