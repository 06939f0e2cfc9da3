using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ElvaRo.ApciPlusWrapper.Exceptions;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    /// <summary>
    /// Contains the parameter update results.
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ParameterUpdateResults : IParameterUpdateResults
    {
        /// <inheritdoc />
        public IReadOnlyList<IUpdateNode> UpdateNodes { get; set; }

        /// <inheritdoc />
        public IReadOnlyList<ParameterException> Errors { get; set; }
    }
}
