using System.Reactive.Linq;
using ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;
using ElvaRo.ApciPlusWrapper.Domain;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;
using ElvaRo.ApciPlusWrapper.Extensions;
using ParameterCodeFilter = Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Commands.VehicleParameterUpdate.Tea2Plus;

/// <summary>
/// Represents the handler processing parameter update requests in the ElvaRo.ApciPlusWrapper framework.
/// </summary>
/// <remarks>
/// Inherits from the <see cref="RequestHandlerBase{TRequest,TResponse}"/> class, leveraging its infrastructure for
/// parameter update handling.
/// Extends functionality to process and execute tea2plus-specific vehicle parameter updates. The class integrates with the
/// underlying framework and
/// interacts with ApciPlus tea2plus-specific services to apply the necessary operations.
/// Note that updating tea2 parameters may require special handling since some parameters may be protected by
/// communication level-specific security keys.
/// </remarks>
internal class Tea2PlusVehicleParameterUpdateHandler : RequestHandlerBase<Tea2PlusVehicleParameterUpdateRequest, ITea2PlusParameterUpdateResponse>
{
    /// <summary>
    /// Initializes an instance of the <see cref="Tea2PlusVehicleParameterUpdateHandler"/> class.
    /// </summary>
    /// <param name="mapperService">The service used to map objects, providing a seamless conversion between types.</param>
    public Tea2PlusVehicleParameterUpdateHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    /// <summary>
    /// Handles an asynchronous parameter update operation for a vehicle, processing the request and providing progress
    /// updates and results.
    /// </summary>
    /// <param name="request">The request object containing details of the tea2plus-specific parameter update operation to be executed.</param>
    /// <param name="cancellationToken">Propagates notification to cancel the parameter update operation.</param>
    /// <returns>An observable providing updates on the progress and results of the tea2 parameter update operation.</returns>
    public override async Task<IObservable<ITea2PlusParameterUpdateResponse>> Handle(Tea2PlusVehicleParameterUpdateRequest request, CancellationToken cancellationToken)
    {
        // The null check runs before any mapping or metadata query, so a null request fails with a
        // clear argument error.
        ArgumentNullException.ThrowIfNull(request);

        var tea2PlusVehicleParameterUpdate = MapperService.Map<Tea2PlusVehicleParameterUpdate>(request);

        // All requested codes go into a single code filter, so metadata is fetched in one
        // data-source call rather than once per parameter.
        var filter = new List<ParameterCodeFilter>
        {
            new(request.Parameters.Select(x => x.Id.Code).ToList())
        }.And<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>();

        var metas = request.DataSource.GetParameterMetadata(filter);

        foreach (var parameter in request.Parameters)
        {
            // When no metadata matches, the parameter is skipped; a request with codes A, B and C
            // where only A and C have metadata updates just A and C.
            var meta = metas.FirstOrDefault(x => x.Definition.ParameterCode == parameter.Id.Code);
            if (meta == null) continue;     // We can not update a parameter that we don't have metadata for

            // The value record comes from the metadata definition, so the value is encoded by the
            // data source's definition rather than by the caller.
            meta.Definition.ValueRecord.SetValue(parameter.Value);
            // The mapper combines the request parameter with the definition and its filled value
            // record into the type the update expects.
            var tea2PlusParameter = MapperService.Map<ITea2PlusParameter, Torronix.ApciPlus.Architecture.ValueRecord.IParameterDefinition, Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter>(parameter, meta.Definition);
            tea2PlusVehicleParameterUpdate.Parameters.Add(tea2PlusParameter);
        }

        // This check only fires when every parameter was skipped; a partial match still executes
        // without reporting the skipped codes.
        if (!tea2PlusVehicleParameterUpdate.Parameters.Any())
        {
            throw new ParameterUpdateMissingParameterMetadataException("No metadata found for Tea2+ parameters.");
        }

        // Nothing reaches the vehicle until the observable built by the base class runs the task
        // below.
        return await Task.FromResult<IObservable<ITea2PlusParameterUpdateResponse>>(FromApciPlusAsync<VehicleParameterUpdateProgress, IVehicleParameterUpdateResults>(
            ApciTask, cancellationToken));

        Task<IVehicleParameterUpdateResults> ApciTask(IProgress<VehicleParameterUpdateProgress> progress, CancellationToken ct)
        {
            return tea2PlusVehicleParameterUpdate.ExecuteAsync(progress, ct);
        }
    }
}
