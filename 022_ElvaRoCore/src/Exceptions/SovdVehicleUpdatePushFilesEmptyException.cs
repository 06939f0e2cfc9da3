// Thrown by the facade (and the SOVD service) when a SOVD vehicle update push names no file.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30086)]
    [Serializable]
    public class SovdVehicleUpdatePushFilesEmptyException : ProdComException
    {
        public SovdVehicleUpdatePushFilesEmptyException()
            : base("No files were given to push to the vehicle.")
        {
        }
    }
}
