#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;
    using Dordera.ProdCom.Types.Converters;
    using Newtonsoft.Json;

    /// <summary>
    ///     Object holding the information of a located SOVD adapter.
    /// </summary>
    public class SovdInfo : ValueObjectBase<SovdInfo, ISovdInfo, IAdapterInfo>, ISovdInfo
    {
        /// <summary>
        /// Fixed by the class, so this info always reports Sovd.
        /// </summary>
        public AdapterType AdapterType => AdapterType.Sovd;

        public bool IsDoipSupported { get; set; }

        public string PhysicalId { get; set; } = null!;

        public string IpAddress { get; set; } = null!;

        public string AccessUrl { get; set; } = null!;

        public int Port { get; set; }

        /// <summary>
        /// The converter chooses the concrete IProductIdentifier type, which Json.NET cannot create
        /// from the interface alone.
        /// </summary>
        [JsonConverter(typeof(ProductIdentifierConverter))]
        public IProductIdentifier ProductIdentifier { get; set; } = null!;
    }
}
