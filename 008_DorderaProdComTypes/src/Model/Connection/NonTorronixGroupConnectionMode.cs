#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the NonTorronixGroup connection mode.
    /// </summary>
    public class NonTorronixGroupConnectionMode : ValueObjectBase<NonTorronixGroupConnectionMode, INonTorronixGroupConnectionMode, IConnectionMode>, INonTorronixGroupConnectionMode
    {
        /// <summary>
        /// The mode type is fixed by the class; this mode carries no further settings.
        /// </summary>
        public ConnectionModeType Type => ConnectionModeType.NonTorronixGroup;
    }
}
