using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleMode.Tea2Plus;

/// <summary>
/// Represents the handler processing vehicle mode requests using tea2plus.
/// </summary>
/// <remarks>
/// Inherits from the <see cref="RequestHandlerBase{TRequest,TResponse}"/> class, leveraging its infrastructure for
/// request handling.
/// Extends functionality to process and execute tea2plus-specific vehicle mode operations.
/// The class integrates with the underlying framework and
/// interacts with ApciPlus services to apply the necessary operations.
/// </remarks>
internal class Tea2PlusVehicleModeRequestHandler : RequestHandlerBase<Tea2PlusVehicleModeRequest, ITea2PlusVehicleModeResponse>
{
    /// <summary>
    /// Initializes an instance of the <see cref="Tea2PlusVehicleModeRequestHandler"/> class.
    /// </summary>
    /// <param name="mapperService">The service used to map objects, providing a seamless conversion between types.</param>
    public Tea2PlusVehicleModeRequestHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    /// <summary>
    /// Handles an asynchronous tea2plus-specific vehicle mode operation for a vehicle, processing the request and providing
    /// progress updates and results.
    /// </summary>
    /// <param name="request">The request object containing details of the tea2plus-specific vehicle mode operation to be executed.</param>
    /// <param name="cancellationToken">Propagates notification to cancel the operation.</param>
    /// <returns>An observable providing updates on the progress and results of the vehicle mode operation.</returns>
    public override async Task<IObservable<ITea2PlusVehicleModeResponse>> Handle(Tea2PlusVehicleModeRequest request, CancellationToken cancellationToken)
    {
        // The null check runs before the request is mapped onto the tea2plus vehicle mode command.
        ArgumentNullException.ThrowIfNull(request);

        // The wrapper request and the mapped command share the type name, so the command type is
        // fully qualified.
        var tea2PlusVehicleModeRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusVehicleModeRequest>(request);

        // The command returns general results, so IResults is the result type handed to the base
        // class along with the mode-specific progress.
        return await Task.FromResult<IObservable<ITea2PlusVehicleModeResponse>>(FromApciPlusAsync<Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest.VehicleModeRequestProgress, IResults>(ApciTask, cancellationToken));

        // The local function captures the mapped command so the base class can run it later with
        // its own progress sink and token.
        Task<IResults> ApciTask(IProgress<Torronix.ApciPlus.Tea2Plus.Commands.VehicleModeRequest.VehicleModeRequestProgress> progress, CancellationToken ct)
        {
            return tea2PlusVehicleModeRequest.ExecuteAsync(progress, ct);
        }
    }
}
