// Thrown by the facade (and the SOVD service) when a SOVD vehicle update push does not hold exactly one vehicle package.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30087)]
    [Serializable]
    public class SovdVehicleUpdatePushFilesInvalidVehiclePackageCountException : ProdComException
    {
        public SovdVehicleUpdatePushFilesInvalidVehiclePackageCountException(int count)
            : base($"Exactly one vehicle package must be pushed, {count} were given.")
        {
            Count = count;
        }

        public int Count { get; }
    }
}
