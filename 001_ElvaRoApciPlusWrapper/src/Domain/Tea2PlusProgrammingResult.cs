using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Represents an exception that occurred (could be the cause of) while programming/updating a software/parameter/file(s) on vehicle.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class Tea2PlusProgrammingResult : ITea2PlusProgrammingResult
    {
        /// <inheritdoc />
        public IReadOnlyList<ApciPlusWrapperException> Exceptions { get; set; }
    }
}
