/*
 * Reports the vehicle report info, settable only within this assembly, with public progress and
 * error.
 */
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Interfaces.Results;

internal class VehicleReportResult : IVehicleReportResult
{
    public uint Progress { get; set; }

    public ExceptionBase Error { get; set; }

    public IVehicleReportInfo VehicleReportInfo { get; internal set; }
}
