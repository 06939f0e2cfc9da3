namespace Dordera.ProdCom.Types.Model.Connection
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the readout of a connection.
    /// </summary>
    public class MonitorConnectionReadout : ValueObjectBase<MonitorConnectionReadout, IMonitorConnectionReadout>, IMonitorConnectionReadout
    {
        public ConnectionStatus ConnectionStatus { get; set; }
    }
}
