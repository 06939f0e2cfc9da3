/*
 * Reports an update status that only this assembly can set, plus publicly settable progress and
 * error.
 */
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class VehicleUpdateExecuteResult : IVehicleUpdateExecuteResult
{
    public uint Progress { get; set; }

    public ExceptionBase Error { get; set; }

    public IVehicleUpdateStatus VehicleUpdateStatus { get; internal set; }
}
