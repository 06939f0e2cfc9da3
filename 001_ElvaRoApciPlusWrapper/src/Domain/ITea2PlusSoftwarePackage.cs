using System.Collections.Generic;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// TEA2Plus software downoad package.
    /// </summary>
    public interface ITea2PlusSoftwarePackage
    {
        /// <summary>
        /// ProgrammingSpecificationXml contents.
        /// </summary>
        string ProgrammingSpecificationXml { get; }

        /// <summary>
        /// Node ProgrammingSpecificationXml was built for.
        /// </summary>
        ITea2PlusNode Node { get; }

        /// <summary>
        /// References to contents of the ProgrammingSpecificationXml file (path/filename).
        /// </summary>
        IReadOnlyList<string> ContentReferenceList { get; }
    }
}
