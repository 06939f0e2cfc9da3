using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Thrown when no vehicle report bulk-data items are found on the SOVD component.
    /// </summary>
    [ErrorCode(30077)]
    [Serializable]
    public class SovdVehicleReportBulkDataEmptyException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="SovdVehicleReportBulkDataEmptyException" /> class.
        /// </summary>
        public SovdVehicleReportBulkDataEmptyException()
            : base("No vehicle report bulk-data items were found.")
        {
        }
    }
}
