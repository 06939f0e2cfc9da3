/*
 * Returns the edge service that handles a given package query.
 */
using ElvaRo.Core.ValueObjects.PackageAggregate;

namespace ElvaRo.Infrastructure.Interfaces;

internal interface IEdgeServiceFactory
{
    IEdgeService Get(IPackageQuery packageQuery);
}
