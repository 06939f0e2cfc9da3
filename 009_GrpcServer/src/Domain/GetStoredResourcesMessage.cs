/*
 * Holds a list of URI strings identifying stored resources to fetch.
 */
using System.Collections.Generic;

namespace GrpcServer.Domain
{

    class GetStoredResourcesMessage
    {
        public IReadOnlyList<string> Uris { get; set; }
    }
}
