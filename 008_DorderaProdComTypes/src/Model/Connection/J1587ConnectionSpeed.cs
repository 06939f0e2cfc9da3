#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding the J1587 connection speed.
    /// </summary>
    public class J1587ConnectionSpeed : ValueObjectBase<J1587ConnectionSpeed, IJ1587ConnectionSpeed, IConnectionSpeed>, IJ1587ConnectionSpeed
    {
        /// <summary>
        /// This speed carries only its protocol; unlike the ISO14229 and J1939 speeds, it has no
        /// channel or speed value.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.J1587;
    }
}
