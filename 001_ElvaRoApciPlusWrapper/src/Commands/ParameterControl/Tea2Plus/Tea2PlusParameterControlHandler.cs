using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Extensions;
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterControl.Tea2Plus;

/// <summary>
/// Turns a parameter control request into a library parameter control command, attaching metadata
/// and a write binding looked up from the request's data source.
/// </summary>
internal class Tea2PlusParameterControlHandler : RequestHandlerBase<Tea2PlusParameterControlRequest, ITea2PlusParameterControlResponse>
{
    public Tea2PlusParameterControlHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusParameterControlResponse>> Handle(Tea2PlusParameterControlRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        var tea2PlusParameterControl = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusParameterControl>(request);

        var parameterId = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameterId>(request.InputOutput.Id);
        var node = MapperService.Map<Torronix.ApciPlus.Architecture.Entities.INode>(request.Node);

        var filters = new List<Torronix.ApciPlus.Architecture.Commands.ParameterRequest.IParameterFilter>()
        {
            new Torronix.ApciPlus.Architecture.Commands.ParameterRequest.ParameterCodeFilter(new[]{ request.InputOutput.Id.Code }) };
        // Combines the filters into one filter, which selects metadata by the parameter code only.
        var parameterFilter = filters.And();
        var metadata = request.DataSource.GetParameterMetadata(parameterFilter)
            ?.FirstOrDefault();
        // A null metadata list and an empty one both end up here and throw, so no command is built
        // without a definition.
        if (metadata is null)
        {
            throw new Exceptions.ParameterMetadataNotFoundException($"ParameterMetadata is not found for {parameterId} on node {(node as Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode)?.NodeName}.");
        }

        // A binding with DID access (input output control by identifier) is preferred; without a binding the node cannot take the value,
        // so the request throws before anything is sent.
        var parameterBinding = request.DataSource.GetParameterBindings(parameterFilter, node, Torronix.ApciPlus.Architecture.ValueRecord.ParameterAccessType.DIDParameter)
            .FirstOrDefault();
        if (parameterBinding is null)
        {
            throw new Exceptions.ParameterBindingMissingException($"ParameterBinding is missing for {parameterId} on node {(node as Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusNode)?.NodeName} and MSWPartNumber {node?.MswPartnumber}.");
        }

        var parameter = new Torronix.ApciPlus.Tea2Plus.Entities.Tea2PlusParameter(parameterId, metadata.Definition, parameterBinding);
        // The requested value is set on the definition's value record once the parameter wraps it
        // (building the parameter clears the record's data), so the parameter carries the value to write.
        metadata.Definition.ValueRecord.SetValue(request.InputOutput.Value);
        tea2PlusParameterControl.InputOutput = parameter;

        // The command runs only when the returned stream is subscribed, and progress and results
        // are reported through that stream.
        return await Task.FromResult(FromApciPlusAsync<Torronix.ApciPlus.Architecture.Commands.ParameterControl.ParameterControlProgress, Torronix.ApciPlus.Architecture.Results.IParameterControlResults>(
            (progress, ct) => tea2PlusParameterControl.ExecuteAsync(progress, ct), cancellationToken));
    }
}
