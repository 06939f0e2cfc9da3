/*
 * Handles a Tea2Plus parameter update in two passes. First it fetches metadata for every requested
 * code in a single data-source query. Then, for each node/parameter pair, it either queues a
 * missing-metadata error response or writes the value into the definition's value record, maps the
 * node and parameter, and adds them to the library's Tea2PlusParameterUpdate. The command's
 * ExecuteAsync then goes to the base helper.
 */
using System.Linq;

using Torronix.ApciPlus.Architecture.Commands.ParameterRequest;
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Tea2Plus.Commands;
using Torronix.ApciPlus.Tea2Plus.Entities;
using ElvaRo.ApciPlusWrapper.Interfaces;
using ElvaRo.ApciPlusWrapper.Extensions;

using ElvaRo.ApciPlusWrapper.Exceptions;
using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;
using ITea2PlusParameter = ElvaRo.ApciPlusWrapper.Domain.ITea2PlusParameter;
using ParameterUpdateResults = ElvaRo.ApciPlusWrapper.Domain.ParameterUpdateResults;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2Plus;

internal class
    Tea2PlusParameterUpdateHandler : RequestHandlerBase<Tea2PlusParameterUpdateRequest,
        ITea2PlusParameterUpdateResponse>
{
    public Tea2PlusParameterUpdateHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusParameterUpdateResponse>> Handle(Tea2PlusParameterUpdateRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        var internalRequest = MapperService.Map<Tea2PlusParameterUpdate>(request);

        // Builds one And-combined filter over all requested codes. For example, pairs with codes
        // A, B and A give a single ParameterCodeFilter over [A, B, A].
        FilterExpression<IParameterFilter> filter = new List<IParameterFilter>
        {
            new ParameterCodeFilter(request.Parameters.Select(x => x.Value.Id.Code).ToList())
        }.And();

        var parameterMetadata = request.DataSource.GetParameterMetadata(filter);

        foreach (var kvp in request.Parameters)
        {
            try
            {
                // FirstOrDefault takes the first definition whose ParameterCode matches, so if the
                // metadata has more than one entry for a code, the earliest one wins.
                var definition =
                    parameterMetadata.FirstOrDefault(x => x.Definition.ParameterCode == kvp.Value.Id.Code)?
                                     .Definition;
                if (definition is null)
                {
                    // Missing metadata does not stop the update. It is recorded as an extra
                    // response that holds a ParameterUpdateMissingParameterMetadataException with
                    // progress 99, and the loop moves on to the next pair.
                    AdditionalResponses.Add(new Tea2PlusParameterUpdateResponse
                    {
                        ParameterUpdateResults = new ParameterUpdateResults
                        {
                            Errors = new List<ParameterException>
                            {
                                new(new ParameterUpdateMissingParameterMetadataException(kvp.Value.Id),
                                    MapperService)
                            }
                        },
                        Progress = 99
                    });
                    continue;
                }

                var node = MapperService.Map<Tea2PlusNode>(kvp.Key);
                // The value is written into the definition before mapping, so the mapping receives
                // a definition that already carries the new value.
                definition.ValueRecord.SetValue(kvp.Value.Value);
                var parameter = MapperService.Map<ITea2PlusParameter, IParameterDefinition, Tea2PlusParameter>(kvp.Value,
                    definition);

                internalRequest.AddParameter(node, parameter);
            }
            catch (Exception ex)
            {
                // Errors from mapping or SetValue end the handler as a ParameterSetValueException
                // carrying the code. Only missing metadata becomes a response instead.
                throw new ParameterSetValueException(kvp.Value.Id.Code, ex);
            }
        }

        return FromApciPlusAsync<ParameterUpdateProgress, IParameterUpdateResults>((progress,
                                                                                    ct) => internalRequest.ExecuteAsync(progress, ct),
                                                                                   cancellationToken);
    }
}
