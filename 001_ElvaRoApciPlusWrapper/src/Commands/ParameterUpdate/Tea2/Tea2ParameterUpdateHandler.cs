/*
 * Handles a Tea2 parameter update. The request is mapped onto the library's Tea2 ParameterUpdate
 * command, and then each node/parameter pair is converted and added to it. The command's
 * ExecuteAsync is then handed to the base helper, which reports ParameterUpdateProgress and the
 * final IParameterUpdateResults as observable responses.
 */
using Torronix.ApciPlus.Architecture.Commands.ParameterUpdate;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2;
using ElvaRo.ApciPlusWrapper.Exceptions;
using ElvaRo.ApciPlusWrapper.Interfaces;

using ApciPlusParameterUpdate = Torronix.ApciPlus.Tea2.ParameterUpdate;
using IDataSource = ElvaRo.ApciPlusWrapper.Domain.IDataSource;

namespace ElvaRo.ApciPlusWrapper.Commands.ParameterUpdate.Tea2;

internal class
    Tea2ParameterUpdateHandler : RequestHandlerBase<Tea2ParameterUpdateRequest, ITea2ParameterUpdateResponse>
{
    public Tea2ParameterUpdateHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2ParameterUpdateResponse>> Handle(Tea2ParameterUpdateRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);
        var internalRequest = MapperService.Map<ApciPlusParameterUpdate>(request);

        // Pairs are added in list order after the base mapping. The first pair that fails ends the
        // handler before anything runs.
        foreach (var kvp in request.Parameters)
        {
            try
            {
                var node = MapperService.Map<Tea2Node>(kvp.Key);
                var parameter = MapperService.Map<Tea2Parameter>(kvp.Value);

                // The mapped parameter's value record is set from the wrapper value. If the record
                // is null or the value is rejected, an exception is thrown and the catch below
                // wraps it.
                parameter.Value!.SetValue(kvp.Value.Value);

                internalRequest.AddParameter(node, parameter);
            }
            catch (Exception ex)
            {
                // Rethrows any failure as a ParameterSetValueException that carries the failing
                // parameter's code and the original exception.
                throw new ParameterSetValueException(kvp.Value.Id.Code, ex);
            }
        }

        return FromApciPlusAsync<ParameterUpdateProgress, IParameterUpdateResults>((progress,
                                                                                    ct) => internalRequest.ExecuteAsync(progress, ct),
                                                                                   cancellationToken);
    }
}
