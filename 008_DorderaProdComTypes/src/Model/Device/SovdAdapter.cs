#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding a SOVD adapter to connect through.
    /// </summary>
    public class SovdAdapter : ValueObjectBase<SovdAdapter, ISovdAdapter, IAdapter>, ISovdAdapter
    {
        public string IpAddress { get; set; } = null!;

        public string AccessUrl { get; set; } = null!;

        public AdapterType AdapterType => AdapterType.Sovd;
    }
}
