#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the TorronixGroup connection mode.
    /// </summary>
    public class TorronixGroupConnectionMode : ValueObjectBase<TorronixGroupConnectionMode, ITorronixGroupConnectionMode, IConnectionMode>, ITorronixGroupConnectionMode
    {
        /// <summary>
        /// The mode type is fixed by the class; this mode carries no further settings.
        /// </summary>
        public ConnectionModeType Type => ConnectionModeType.TorronixGroup;
    }
}
