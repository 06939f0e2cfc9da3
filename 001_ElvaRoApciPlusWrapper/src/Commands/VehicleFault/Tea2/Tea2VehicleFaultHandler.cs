using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.Fault;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleFault.Tea2;

/// <summary>
/// Represents the handler processing fault requests using tea2 on vehicles.
/// </summary>
/// <remarks>
/// Inherits from the <see cref="RequestHandlerBase{TRequest,TResponse}"/> class, leveraging its infrastructure for
/// fault handling.
/// Extends functionality to process and execute tea2-specific fault operations.
/// The class integrates with the underlying framework and
/// interacts with ApciPlus services to apply the necessary operations.
/// </remarks>
internal class Tea2VehicleFaultHandler : RequestHandlerBase<Tea2VehicleFaultRequest, ITea2VehicleFaultResponse>
{
    /// <summary>
    /// Initializes an instance of the <see cref="Tea2VehicleFaultHandler"/> class.
    /// </summary>
    /// <param name="mapperService">The service used to map objects, providing a seamless conversion between types.</param>
    public Tea2VehicleFaultHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    /// <summary>
    /// Handles an asynchronous tea2-specific fault operation for a vehicle, processing the request and providing
    /// progress updates and results.
    /// </summary>
    /// <param name="request">The request object containing details of the tea2-specific fault operation to be executed.</param>
    /// <param name="cancellationToken">Propagates notification to cancel the operation.</param>
    /// <returns>An observable providing updates on the progress and results of the fault operation.</returns>
    public override async Task<IObservable<ITea2VehicleFaultResponse>> Handle(Tea2VehicleFaultRequest request, CancellationToken cancellationToken)
    {
        // The null check runs before mapping, so a null request fails here rather than inside the
        // mapper.
        ArgumentNullException.ThrowIfNull(request);

        // Filter, properties and vehicle are carried over by the mapper; nothing is added to the
        // command after mapping.
        var tea2VehicleFault = MapperService.Map<Torronix.ApciPlus.Tea2.VehicleFaultRequest>(request);

        // The handler returns at once; the fault read runs inside the observable and reports
        // progress and results through it.
        return await Task.FromResult<IObservable<ITea2VehicleFaultResponse>>(FromApciPlusAsync<FaultRequestProgress, IFaultResults>(ApciTask, cancellationToken));

        // The local function defers execution until the base class supplies the progress sink and
        // cancellation token.
        Task<IFaultResults> ApciTask(IProgress<FaultRequestProgress> progress, CancellationToken ct)
        {
            return tea2VehicleFault.ExecuteAsync(progress, ct);
        }
    }
}
