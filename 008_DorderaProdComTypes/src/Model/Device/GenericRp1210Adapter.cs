#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding a generic RP1210 adapter to connect through.
    /// </summary>
    public class GenericRp1210Adapter : ValueObjectBase<GenericRp1210Adapter, IGenericRp1210Adapter, IAdapter>, IGenericRp1210Adapter
    {
        /// <summary>
        /// Fixed by the class, so this adapter always reports GenericRp1210.
        /// </summary>
        public AdapterType AdapterType => AdapterType.GenericRp1210;

        public string Description { get; set; } = null!;

        /// <summary>
        /// A short here, while GenericRp1210DeviceInfo.DeviceId is an int, so copying ids into it
        /// only keeps values from -32768 to 32767.
        /// </summary>
        public short DeviceId { get; set; }

        public string DllPath { get; set; } = null!;

        public string Name { get; set; } = null!;

        public string Rp1210Name { get; set; } = null!;
    }
}
