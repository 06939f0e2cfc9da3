#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Newtonsoft.Json;
    using Converters;

    /// <summary>
    ///     Object holding the product identifier.
    /// </summary>
    public class ProductIdentifier : ValueObjectBase<ProductIdentifier, IProductIdentifier>, IProductIdentifier
    {
        /// <summary>
        ///     <inheritdoc cref="IProductIdentifier.ChassisIdentifier" />
        /// </summary>
        [JsonConverter(typeof(ChassisIdentifierConverter))]
        public IChassisIdentifier? ChassisIdentifier { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IProductIdentifier.Vin" />
        /// </summary>
        public string? Vin { get; set; }

        /// <summary>
        ///     <inheritdoc cref="IProductIdentifier.Make" />
        /// </summary>
        public string? Make { get; set; }
    }
}
