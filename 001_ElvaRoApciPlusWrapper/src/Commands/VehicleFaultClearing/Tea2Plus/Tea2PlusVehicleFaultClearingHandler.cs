using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Commands.FaultClearing;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFaultClearing.Tea2Plus;

/// <summary>
/// Represents the handler processing requests for clearing new fault codes in a Vehicle using the Tea2+ communication protocol.
/// </summary>
/// <remarks>
/// Inherits from the <see cref="RequestHandlerBase{TRequest,TResponse}"/> class, leveraging its infrastructure for
/// fault clearing.
/// Extends functionality to process and execute Tea2+ fault clearing specific operations.
/// The class integrates with the underlying framework and
/// interacts with ApciPlus services to apply the necessary operations.
/// </remarks>
internal class Tea2PlusVehicleFaultClearingHandler : RequestHandlerBase<Tea2PlusVehicleFaultClearingRequest, ITea2PlusVehicleFaultClearingResponse>
{
    /// <summary>
    /// Initializes an instance of the <see cref="Tea2PlusVehicleFaultClearingHandler"/> class.
    /// </summary>
    /// <param name="mapperService">The service used to map objects, providing a seamless conversion between types.</param>
    public Tea2PlusVehicleFaultClearingHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    /// <summary>
    /// Handles an asynchronous Tea2+-specific fault operation for a vehicle, processing the request and providing
    /// progress updates and results.
    /// </summary>
    /// <param name="request">The request object containing details of the Tea2+-specific fault operation to be executed.</param>
    /// <param name="cancellationToken">Propagates notification to cancel the fault operation.</param>
    /// <returns>An observable providing updates on the progress and results of the fault operation.</returns>
    public override async Task<IObservable<ITea2PlusVehicleFaultClearingResponse>> Handle(Tea2PlusVehicleFaultClearingRequest request, CancellationToken cancellationToken)
    {
        // The null check runs before mapping; the request carries only a connection and a filter.
        ArgumentNullException.ThrowIfNull(request);

        // The mapped command is built once and captured below; it does not run until the
        // observable calls the task.
        var vehicleFaultClearing = MapperService.Map<Tea2PlusVehicleFaultClearing>(request);

        // There are no priority or vehicle fields on this request, so the mapper works from the
        // connection and filter alone.
        return await Task.FromResult<IObservable<ITea2PlusVehicleFaultClearingResponse>>(FromApciPlusAsync<VehicleFaultClearingProgress, IFaultClearingResults>(ApciTask, cancellationToken));

        // The local function lets the base class supply the progress sink and cancellation token
        // when it starts the clearing.
        Task<IFaultClearingResults> ApciTask(IProgress<VehicleFaultClearingProgress> progress, CancellationToken ct)
        {
            return vehicleFaultClearing.ExecuteAsync(progress, ct);
        }
    }
}
