// ElvaRo.Core.ActorModel's SOVD vehicle update executor throws it when the update execution ends in a failed state.
using System;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    [ErrorCode(30028)]
    [Serializable]
    public class SovdVehicleUpdateExecutionFailedException : ProdComException
    {
        public SovdVehicleUpdateExecutionFailedException(string updatePackageId, string state, string? errorMessage)
            : base($"Execution of update package {updatePackageId} failed in state {state}: {errorMessage}")
        {
        }
    }
}
