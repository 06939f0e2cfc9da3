#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding the Iso14229 connection speed.
    /// </summary>
    public class Iso14229ConnectionSpeed : ValueObjectBase<Iso14229ConnectionSpeed, IIso14229ConnectionSpeed, IConnectionSpeed>, IIso14229ConnectionSpeed
    {
        /// <summary>
        /// Fixed by the class and not settable, so the protocol always matches the concrete type.
        /// </summary>
        public CommunicationProtocol CommunicationProtocol => CommunicationProtocol.ISO14229;

        /// <summary>
        /// Null until assigned, although declared non-nullable; null! only silences the compiler
        /// warning.
        /// </summary>
        public IReadOnlyList<uint> CanIdList { get; set; } = null!;

        public uint Channel { get; set; }

        public uint Speed { get; set; }
    }
}
