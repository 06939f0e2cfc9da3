using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2Plus;

/// <summary>
/// Represents the handler processing fault requests using tea2plus on vehicles.
/// </summary>
/// <remarks>
/// Inherits from the <see cref="RequestHandlerBase{TRequest,TResponse}"/> class, leveraging its infrastructure for
/// fault handling.
/// Extends functionality to process and execute tea2plus-specific fault operations.
/// The class integrates with the underlying framework and
/// interacts with ApciPlus services to apply the necessary operations.
/// </remarks>
internal class Tea2PlusVehicleFaultHandler : RequestHandlerBase<Tea2PlusVehicleFaultRequest, ITea2PlusVehicleFaultResponse>
{
    /// <summary>
    /// Initializes an instance of the <see cref="Tea2PlusVehicleFaultHandler"/> class.
    /// </summary>
    /// <param name="mapperService">The service used to map objects, providing a seamless conversion between types.</param>
    public Tea2PlusVehicleFaultHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    /// <summary>
    /// Handles an asynchronous tea2plus-specific fault operation for a vehicle, processing the request and providing
    /// progress updates and results.
    /// </summary>
    /// <param name="request">The request object containing details of the tea2plus-specific fault operation to be executed.</param>
    /// <param name="cancellationToken">Propagates notification to cancel the fault operation.</param>
    /// <returns>An observable providing updates on the progress and results of the fault operation.</returns>
    public override async Task<IObservable<ITea2PlusVehicleFaultResponse>> Handle(Tea2PlusVehicleFaultRequest request, CancellationToken cancellationToken)
    {
        // The null check runs before mapping, so a null request fails here rather than inside the
        // mapper.
        ArgumentNullException.ThrowIfNull(request);

        // The wrapper request and the mapped command share the type name, so the command type is
        // fully qualified.
        var tea2PlusVehicleFault = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleFaultRequest>(request);

        // Fault progress and fault results are the types handed to the base class, matching the
        // return type of the base ExecuteAsync below.
        return await Task.FromResult<IObservable<ITea2PlusVehicleFaultResponse>>(FromApciPlusAsync<FaultRequestProgress, IFaultResults>(ApciTask, cancellationToken));

        Task<IFaultResults> ApciTask(IProgress<FaultRequestProgress> progress, CancellationToken ct)
        {
            // The cast calls ExecuteAsync as declared on Tea2PlusFaultRequestBase, so the task
            // yields IFaultResults as the local function requires; without it the call may resolve
            // to another overload.
            return tea2PlusVehicleFault.ExecuteAsync(progress, ct);
        }
    }
}
