/*
 * Models an offline package for one chassis: an id, an expiry time, a state, extra key/value data
 * and an ordered list of operation packages. The interface-typed members rely on Newtonsoft
 * converters, because Json.NET cannot create interface instances on its own.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Dordera.ProdCom.Types.Model.Node;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Dordera.ProdCom.Types.Model.Package;

public class OfflinePackage : ValueObjectBase<OfflinePackage, IOfflinePackage>, IOfflinePackage
{
    public string Id { get; set; } = default!;

    [JsonConverter(typeof(ChassisIdentifierConverter))]
    public IChassisIdentifier ChassisIdentifier { get; set; } = default!;

    public DateTime ExpirationDate { get; set; }

    /// <summary>
    /// ItemConverterType applies the converter to each list element rather than to the list itself.
    /// </summary>
    [JsonProperty(ItemConverterType = typeof(OperationPackageConverter))]
    public IReadOnlyList<IOperationPackage> Operations { get; set; } = default!;

    public PackageState State { get; set; }

    public IReadOnlyDictionary<string, string> ExtraInformation { get; set; }
}
