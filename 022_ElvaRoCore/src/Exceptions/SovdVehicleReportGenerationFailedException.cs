// ElvaRo.Infrastructure's SovdService throws it when the vehicle refuses to generate or list its SOVD vehicle report.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30091)]
    [Serializable]
    public class SovdVehicleReportGenerationFailedException : ProdComException
    {
        public SovdVehicleReportGenerationFailedException(string message)
            : base(message)
        {
        }
    }
}
