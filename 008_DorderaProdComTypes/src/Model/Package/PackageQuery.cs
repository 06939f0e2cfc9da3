/*
 * Pairs an HTTP call, given as a URI and a method, with one input query and one output query. Both
 * queries are interface-typed, so each is read and written through its own converter.
 */
using Dordera.ProdCom.Types.Converters;
using Dordera.ProdCom.Types.Infrastructure;
using Newtonsoft.Json;

namespace Dordera.ProdCom.Types.Model.Package;

public class PackageQuery : ValueObjectBase<PackageQuery, IPackageQuery>, IPackageQuery
{
    public string Uri { get; set; } = default!;
    public HttpMethodType Method { get; set; }
    [JsonConverter(typeof(InputQueryConverter))]
    public IInputQuery Input { get; set; } = default!;
    [JsonConverter(typeof(OutputQueryConverter))]
    public IOutputQuery Output { get; set; } = default!;
}
