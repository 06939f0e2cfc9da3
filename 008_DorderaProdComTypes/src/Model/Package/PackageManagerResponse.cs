#nullable enable
namespace Dordera.ProdCom.Types.Model.Package
{
    using Dordera.ProdCom.Types.Converters;
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Error;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the package programming response.
    /// </summary>
    public class PackageManagerResponse : ValueObjectBase<PackageManagerResponse, IPackageManagerResponse>, IPackageManagerResponse
    {
        /// <summary>
        ///     The package programming result.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        ///     Information about the ProdCom error, when the operation failed.
        /// </summary>
        [JsonConverter(typeof(ProdComErrorConverter))]
        public IProdComError? Error { get; set; }
    }
}
