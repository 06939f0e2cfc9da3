#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the StandaloneNonTorronixGroup connection mode.
    /// </summary>
    public class StandaloneNonTorronixGroupConnectionMode : ValueObjectBase<StandaloneNonTorronixGroupConnectionMode, IStandaloneNonTorronixGroupConnectionMode, IConnectionMode>, IStandaloneNonTorronixGroupConnectionMode
    {
        /// <summary>
        /// The mode type is fixed by the class; only the tester address is settable.
        /// </summary>
        public ConnectionModeType Type => ConnectionModeType.StandaloneNonTorronixGroup;

        /// <summary>
        /// A byte, so the address ranges from 0 to 255.
        /// </summary>
        public byte TesterAddress { get; set; }
    }
}
