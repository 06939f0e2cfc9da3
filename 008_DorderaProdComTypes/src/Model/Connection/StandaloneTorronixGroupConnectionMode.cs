#nullable enable
namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the StandaloneTorronixGroup connection mode.
    /// </summary>
    public class StandaloneTorronixGroupConnectionMode : ValueObjectBase<StandaloneTorronixGroupConnectionMode, IStandaloneTorronixGroupConnectionMode, IConnectionMode>, IStandaloneTorronixGroupConnectionMode
    {
        /// <summary>
        /// The mode type is fixed by the class; this mode carries no further settings.
        /// </summary>
        public ConnectionModeType Type => ConnectionModeType.StandaloneTorronixGroup;
    }
}
