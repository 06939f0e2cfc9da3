#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding the J1939 connection speed.
    /// </summary>
    public class J1939ConnectionSpeed : ValueObjectBase<J1939ConnectionSpeed, IJ1939ConnectionSpeed, IConnectionSpeed>, IJ1939ConnectionSpeed
    {
        /// <summary>
        /// Fixed by the class and not settable, so it always reports J1939.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1939;

        /// <summary>
        /// Unlike the ISO14229 speed, there is no CAN id list here.
        /// </summary>
        public uint Channel { get; set; }

        public uint Speed { get; set; }
    }
}
