using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Tea2;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2;

/// <summary>
/// Represents the handler processing parameter update requests in the ElvaRo.ApciPlusWrapper framework.
/// </summary>
/// <remarks>
/// Inherits from the <see cref="RequestHandlerBase{TRequest,TResponse}"/> class, leveraging its infrastructure for
/// parameter update handling.
/// Extends functionality to process and execute tea2-specific vehicle parameter updates. The class integrates with the
/// underlying framework and
/// interacts with ApciPlus tea2-specific services to apply the necessary operations.
/// Note that updating tea2 parameters may require special handling since some parameters may be protected by
/// communication level-specific security keys.
/// </remarks>
internal class Tea2VehicleParameterUpdateHandler : RequestHandlerBase<Tea2VehicleParameterUpdateRequest, ITea2ParameterUpdateResponse>
{
    /// <summary>
    /// Initializes an instance of the <see cref="Tea2VehicleParameterUpdateHandler"/> class.
    /// </summary>
    /// <param name="mapperService">The service used to map objects, providing a seamless conversion between types.</param>
    public Tea2VehicleParameterUpdateHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    /// <summary>
    /// Handles an asynchronous parameter update operation for a vehicle, processing the request and providing progress
    /// updates and results.
    /// </summary>
    /// <param name="request">The request object containing details of the tea2-specific parameter update operation to be executed.</param>
    /// <param name="cancellationToken">Propagates notification to cancel the parameter update operation.</param>
    /// <returns>An observable providing updates on the progress and results of the tea2 parameter update operation.</returns>
    public override async Task<IObservable<ITea2ParameterUpdateResponse>> Handle(Tea2VehicleParameterUpdateRequest request, CancellationToken cancellationToken)
    {
        // The null check runs before any mapping, so a null request fails here with a clear
        // argument error instead of inside the mapper.
        ArgumentNullException.ThrowIfNull(request);

        // The mapped update carries the request-level settings; parameters are added below, one by
        // one, after their values are set.
        var tea2ParameterUpdate = MapperService.Map<Torronix.ApciPlus.Tea2.VehicleParameterUpdate>(request);

        foreach (var parameter in request.Parameters)
        {
            // Each wrapped parameter's value record is set in place from the plain value before
            // the wrapped object is added, so the update sends the new value.
            parameter.Wrapped.Value.SetValue(parameter.Value);
            // No metadata lookup is done here; every request parameter is added, and an empty list
            // still goes on to execution.
            tea2ParameterUpdate.Parameters.Add(parameter.Wrapped);
        }
        // Task.FromResult only adapts the synchronous call to the async signature; the vehicle
        // work starts inside the returned observable, not here.
        return await Task.FromResult<IObservable<ITea2ParameterUpdateResponse>>(FromApciPlusAsync<VehicleParameterUpdateProgress, IVehicleParameterUpdateResults>(ApciTask, cancellationToken));

        // The local function captures the mapped update so the base class can run it later with
        // its own progress sink and token.
        Task<IVehicleParameterUpdateResults> ApciTask(IProgress<VehicleParameterUpdateProgress> progress, CancellationToken ct)
        {
            return tea2ParameterUpdate.ExecuteAsync(progress, ct);
        }
    }
}
