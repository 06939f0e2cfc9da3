/*
 * Picks the edge service for a package query, first by matching the end of its Uri against
 * services discovered by reflection, then by the query's input and output types. All instances are
 * created once and shared across calls.
 */
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.Infrastructure.Services.Edge;

namespace ElvaRo.Infrastructure.Services
{
    internal class EdgeServiceFactory : IEdgeServiceFactory
    {
        /// <summary>
        /// Built once at type initialisation: each IEdgeService type in this assembly that declares
        /// EdgeServiceAttribute directly is instantiated through its parameterless constructor and
        /// keyed by the attribute's RelativeUrl. Two types with the same RelativeUrl make
        /// ToDictionary throw, which fails the type's initialisation.
        /// </summary>
        static readonly IReadOnlyDictionary<string, IEdgeService> cache = typeof(EdgeServiceFactory).Assembly.GetTypes()
            .Where(t => typeof(IEdgeService).IsAssignableFrom(t))
            .Select(t => new { t, esa = t.GetCustomAttributes(inherit: false).OfType<EdgeServiceAttribute>().ToList() })
            .Where(c => c.esa.Count > 0)
            .Select(c => new { c, es = c.esa.First() })
            .Select(c => new { c, instance = (IEdgeService)Activator.CreateInstance(c.c.t)! })
            .Select(c => new { c.c.es.RelativeUrl, EdgeServce = c.instance })
            .ToDictionary(x => x.RelativeUrl, x => x.EdgeServce);

        static readonly IEdgeService emptyEdgeService = new EmptyEdgeService();
        static readonly IEdgeService jsonEdgeService = new JsonEdgeService();
        static readonly IEdgeService gqlEdgeService = new GqlEdgeService();

        public IEdgeService Get(IPackageQuery packageQuery)
        {
            if (packageQuery == null) return emptyEdgeService;
            if (!string.IsNullOrWhiteSpace(packageQuery.Uri))
            {
                // Matches by suffix, ignoring case; if several keys match, the first in the
                // dictionary's enumeration wins.
                var edgeService = cache
                    .Where(edge => packageQuery.Uri.EndsWith(edge.Key, StringComparison.OrdinalIgnoreCase))
                    .Select(edge => edge.Value)
                    .FirstOrDefault();

                if (edgeService != null) return edgeService;
            }
            // GQL input is checked before JSON, so a query with GQL input and JSON output gets the
            // GQL service.
            if (packageQuery.Input is IGqlInputQuery) return gqlEdgeService;
            if (packageQuery.Input is IJsonInputQuery || packageQuery.Output is IJsonOutputQuery) return jsonEdgeService;
            return emptyEdgeService;
        }
    }
}
