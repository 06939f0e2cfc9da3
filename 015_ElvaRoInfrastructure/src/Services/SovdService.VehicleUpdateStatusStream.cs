/*
 * Streams vehicle update statuses from an event source on the given connection. Each payload goes
 * through the EnumerateSseAsync helper, is deserialized as Response8, and is mapped to
 * IVehicleUpdateStatus.
 */
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using Sovd.Types;
using Sovd.Types.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ElvaRo.Infrastructure.Services
{
    internal partial class SovdService : ISovdService
    {
        /// <summary>
        /// [EnumeratorCancellation] routes a token supplied through WithCancellation into this
        /// iterator, so it also reaches the inner enumeration.
        /// </summary>
        public async IAsyncEnumerable<IVehicleUpdateStatus> GetVehicleUpdateStatusStreamAsync(
            ISovdConnection connection,
            string eventSourceUrl,
            [EnumeratorCancellation] CancellationToken cancellationToken = default)
        {
            await foreach (var status in EnumerateSseAsync<IVehicleUpdateStatus>(
                connection,
                eventSourceUrl,
                data =>
                {
                    var response = serializer.DeserializeFromJson<Response8>(data);
                    // A null deserialization result skips mapping, and null is returned to the
                    // helper.
                    return response is not null
                        ? mapperService.Map<IVehicleUpdateStatus>(response)
                        : null;
                },
                (byte?)0,
                (TimeSpan?)null,
                true,
                cancellationToken).ConfigureAwait(false))
            {
                // Items are yielded one by one as the helper produces them, so the caller consumes
                // the stream lazily.
                yield return status;
            }
        }
    }
}
