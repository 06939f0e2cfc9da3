using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when the node reports no routine with the requested code for its main software.
    /// </summary>
    [ErrorCode(30021)]
    [Serializable]
    public class RoutineNotFoundException : ProdComException
    {
        /// <param name="routineCode">The requested routine code.</param>
        /// <param name="softwarePartNumber">The part number of the node's main software.</param>
        public RoutineNotFoundException(string? routineCode, string? softwarePartNumber)
            : base($"Routine {routineCode} not found for software part number {softwarePartNumber}.")
        {
            RoutineCode = routineCode;
            SoftwarePartNumber = softwarePartNumber;
        }

        /// <summary>
        ///     Gets the requested routine code.
        /// </summary>
        public string? RoutineCode { get; }

        /// <summary>
        ///     Gets the part number of the node's main software.
        /// </summary>
        public string? SoftwarePartNumber { get; }
    }
}
