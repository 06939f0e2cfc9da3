/*
 * Result of identifying a product: the chassis identifier, VIN, optional make and model, the
 * product type and an optional list of inconsistencies. Each inconsistency pairs a node identifier
 * with a product identifier, and both are read through converters.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Product;

public class IdentifyProductReadout : ValueObjectBase<IdentifyProductReadout, IIdentifyProductReadout>, IIdentifyProductReadout
{
    [JsonConverter(typeof(ChassisIdentifierConverter))]
    public IChassisIdentifier ChassisIdentifier { get; set; } = default!;
    public string Vin { get; set; } = default!;
    public string? Make { get; set; }
    public string? Model { get; set; }
    /// <summary>
    /// A nullable list. Each element goes through InconsistentProductInformationConverter.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(InconsistentProductInformationConverter))]
    public IReadOnlyList<IInconsistentProductInformation>? Inconsistencies { get; set; }
    public ProductType ProductType { get; set; } = default!;
}

/// <summary>
/// Pairs a node identifier with a product identifier. Each is read and written by its own converter
/// because both are interface-typed.
/// </summary>
public class InconsistentProductInformation : ValueObjectBase<InconsistentProductInformation, IInconsistentProductInformation>, IInconsistentProductInformation
{
    [JsonConverter(typeof(NodeIdentifierConverter))]
    public INodeIdentifier NodeIdentifier { get; set; } = default!;
    [JsonConverter(typeof(ProductIdentifierConverter))]
    public IProductIdentifier ProductIdentifier { get; set; } = default!;
}
