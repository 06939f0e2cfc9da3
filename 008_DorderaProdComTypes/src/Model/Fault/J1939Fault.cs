#nullable enable
namespace Dordera.ProdCom.Types.Model.Fault
{
    using Dordera.ProdCom.Types.Model.Node;

    /// <summary>
    ///     Object holding a fault read over J1939.
    /// </summary>
    public class J1939Fault : FaultBase<IJ1939NodeIdentifier, IJ1939FaultIdentifier>, IJ1939Fault
    {
        public J1939Fault() : base(CommunicationProtocol.J1939)
        {
        }

        public bool Equals(IJ1939Fault? other) => base.Equals(other);
    }
}
