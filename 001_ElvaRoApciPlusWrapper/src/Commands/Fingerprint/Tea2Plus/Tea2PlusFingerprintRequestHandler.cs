/*
 * Converts a Tea2PlusFingerprintRequest into the library's Tea2Plus fingerprint command with the
 * mapper. It hands that command's execution to FromApciPlusAsync in the base class, using the same
 * progress and result types as the Tea2 handler, and returns the observable of Tea2Plus
 * fingerprint responses.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2Plus
{
    internal class Tea2PlusFingerprintRequestHandler : RequestHandlerBase<Tea2PlusFingerprintRequest, ITea2PlusFingerprintResponse>
    {
        public Tea2PlusFingerprintRequestHandler(IMapperService mapperService) 
            : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2PlusFingerprintResponse>> Handle(Tea2PlusFingerprintRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var tea2PlusFingerprintRequest = MapperService.Map<Torronix.ApciPlus.Tea2Plus.Commands.Tea2PlusFingerprintRequest>(request);
            // Mapping happens right away, but ExecuteAsync on the mapped command is deferred until
            // FromApciPlusAsync calls the lambda with its own progress and token.
            return await Task.FromResult(FromApciPlusAsync<FingerprintRequestProgress, IFingerprintResults>(
                (progress, cancellationToken) => tea2PlusFingerprintRequest.ExecuteAsync(progress, cancellationToken), 
                cancellationToken));
        }
    }
}
