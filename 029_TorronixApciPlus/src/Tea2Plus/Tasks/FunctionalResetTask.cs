using Torronix.ApciPlus.Communication.Iso14229.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities;


namespace Torronix.ApciPlus.Tea2Plus.Tasks
{
  /// <summary>
  /// Changes bus speed to 500K and sends a functional ECUReset to every node. Needed for nodes that end up in programming mode after FBL-R reprogramming at 125K. (BFHCMOCU700-517)
  /// Slowdown is disabled because of buses (FBL) with large nodecounts: the change message might end up too late.
  /// </summary>
  internal class FunctionalResetTask : DefaultBusSpeedTask
  {
    public EcuResetTask EcuResetTask
    {
      get { return (EcuResetTask)TransitionTask; }
    }

    /// <summary>
    /// The reset is wrapped in a bus speed change back to the connection's original speed; the
    /// false argument turns off the slowdown described above.
    /// </summary>
    internal FunctionalResetTask(IDiagnosticServices appLayer, ushort sa, int priority) :
      base(CreateResetTask(appLayer, sa, priority), false, GetOriginalBusSpeed(appLayer), priority)
    { }

    private static ServiceTask CreateResetTask(IDiagnosticServices appLayer, ushort sa, int priority)
    {
      // Sent functionally to the broadcast address; the true and the value 2 are passed through as
      // given to the reset task.
      return new EcuResetTask(appLayer, sa, ConnectionToAddress<BroadcastAddress>.Instance.Get(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer)), TAType.Functional, true, (byte)2, priority);
    }

    private static BaudrateIdentifier GetOriginalBusSpeed(IDiagnosticServices appLayer)
    {
      return ServiceTask.Translate(Tea2PlusContext.CommunicationBroker.GetConnection(appLayer).OriginalBusSpeed);
    }

    /// <summary>
    /// The speed restore continues even when the reset fails, so a failing node does not leave the
    /// bus at another speed.
    /// </summary>
    protected override bool ContinueDespiteFailure(ServiceTask task)
    {
      return true;
    }
  }
}
