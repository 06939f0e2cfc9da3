/*
 * Decides whether it handles a package query against a file map, and runs that query to a string.
 */
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;

namespace ElvaRo.Infrastructure.Interfaces;

internal interface IEdgeService
{
    bool IsMatch(IPackageQuery packageQuery, FileMap fileMap);

    string ExecuteQuery(IPackageQuery packageQuery, FileMap fileMap);
}
