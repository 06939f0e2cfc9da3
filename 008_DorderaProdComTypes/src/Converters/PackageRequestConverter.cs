/*
 * Reads a package request by parsing its Type member, in any case, as a PackageRequestType, then
 * deserializes the object as the Vswd, Fault or Operation request class. The member name is passed
 * explicitly because the key differs from the enum type name; a missing or unknown value throws.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Package;
using Newtonsoft.Json.Linq;

namespace Dordera.ProdCom.Types.Converters
{
  public class PackageRequestConverter : JsonConverterBase<IPackageRequest>
  {
    protected override IPackageRequest Deserialize(JObject jObject, IReadOnlyList<string> memberNames)
    {
      var packageType = RetrieveEnum<PackageRequestType>(jObject, memberNames, nameof(IPackageRequest.Type));
      switch(packageType)
      {
        case PackageRequestType.Vswd:
          return jObject.ToObject<VswdPackageRequest>();
        case PackageRequestType.Fault:
          return jObject.ToObject<FaultPackageRequest>();
        case PackageRequestType.Operation:
          return jObject.ToObject<OperationPackageRequest>();
        default:
          throw new ArgumentOutOfRangeException(nameof(packageType), $"Unsupported communication protocol: {packageType}");
      }
    }
  }
}
