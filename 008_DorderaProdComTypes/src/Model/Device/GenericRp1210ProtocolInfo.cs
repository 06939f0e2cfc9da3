#nullable enable
namespace Dordera.ProdCom.Types.Model.Device
{
    using System.Collections.Generic;
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the information of a generic RP1210 protocol.
    /// </summary>
    public class GenericRp1210ProtocolInfo : ValueObjectBase<GenericRp1210ProtocolInfo, IGenericRp1210ProtocolInfo>, IGenericRp1210ProtocolInfo
    {
        public int ProtocolId { get; set; }

        /// <summary>
        /// The strings stay null until assigned; null! only silences the nullable warning.
        /// </summary>
        public string ProtocolDescription { get; set; } = null!;

        /// <summary>
        /// The speed is kept as text, not as a number.
        /// </summary>
        public string ProtocolSpeed { get; set; } = null!;

        public string ProtocolString { get; set; } = null!;

        public string ProtocolParams { get; set; } = null!;

        /// <summary>
        /// Device ids as ints, the same type as GenericRp1210DeviceInfo.DeviceId.
        /// </summary>
        public IReadOnlyList<int> Devices { get; set; } = null!;
    }
}
