/*
 * Request body for the stored-packages query: which chassis to look in, the package query, and the
 * fields to leave out of the result.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Package;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrpcServer.Domain;

internal class GetStoredPackagesMessage
{

    /// <summary>
    /// Interface-typed items cannot be built by JSON alone, so each list element goes through a
    /// dedicated converter.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(ChassisIdentifierConverter))]
    public IReadOnlyList<IChassisIdentifier> ChassisIds { get; set; }
    /// <summary>
    /// Turns the JSON object into a concrete IPackageQuery instance.
    /// </summary>
    [JsonConverter(typeof(PackageQueryConverter))]
    public IPackageQuery Query { get; set; }
    public IReadOnlyList<string> OmitFields { get; set; }
}
