#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the information of a generic RP1210 device.
    /// </summary>
    public class GenericRp1210DeviceInfo : ValueObjectBase<GenericRp1210DeviceInfo, IGenericRp1210DeviceInfo>, IGenericRp1210DeviceInfo
    {
        /// <summary>
        /// An int, wider than the short DeviceId of GenericRp1210Adapter.
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        /// The string properties stay null until assigned; null! only silences the nullable
        /// warning.
        /// </summary>
        public string DeviceDescription { get; set; } = null!;

        public string DeviceName { get; set; } = null!;

        public string DeviceParams { get; set; } = null!;

        public int MultiCanChannels { get; set; }

        public int MultiJ1939Channels { get; set; }

        public int MultiIso15765Channels { get; set; }

        public int MultiJ2284Channels { get; set; }

        public int MultiIescanChannels { get; set; }
    }
}
