/*
 * Converts a Tea2FingerprintRequest into the library's Tea2 FingerprintRequest through the
 * injected mapper. It then passes execution to the base class's FromApciPlusAsync, with
 * FingerprintRequestProgress and IFingerprintResults as its type arguments, and returns the
 * observable of fingerprint responses that comes back.
 */
using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.FingerprintRequest;
using Torronix.ApciPlus.Architecture.Results;

namespace ElvaRo.ApciPlusWrapper.Commands.Fingerprint.Tea2
{
    internal class Tea2FingerprintRequestHandler : RequestHandlerBase<Tea2FingerprintRequest, ITea2FingerprintResponse>
    {
        public Tea2FingerprintRequestHandler(IMapperService mapperService) 
            : base(mapperService)
        {
        }

        public override async Task<IObservable<ITea2FingerprintResponse>> Handle(Tea2FingerprintRequest request, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var tea2FingerprintRequest = MapperService.Map<Torronix.ApciPlus.Tea2.FingerprintRequest>(request);
            // The lambda only captures the mapped request. ExecuteAsync runs when
            // FromApciPlusAsync calls the lambda, using the progress reporter and token it passes
            // in.
            return await Task.FromResult(FromApciPlusAsync<FingerprintRequestProgress, IFingerprintResults>(
                (progress, cancellationToken) => tea2FingerprintRequest.ExecuteAsync(progress, cancellationToken), 
                cancellationToken));
        }
    }
}
