/*
 * A disposable connection bound to one chassis, holding a SOVD token and the access URL used to
 * reach it.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.SovdAggregate;

namespace ElvaRo.Core.ValueObjects.ArchitectureAggregate
{
    public interface ISovdConnection : IDisposable
    {
        public IChassisIdentifier ChassisIdentifier { get; }
        public ISovdToken SovdToken { get; }
        public string AccessUrl { get; }
    }
}
