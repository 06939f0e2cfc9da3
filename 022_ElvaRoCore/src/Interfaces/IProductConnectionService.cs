/*
 * Diagnostic service facade: each operation takes a command object, or nothing, and returns an
 * IObservable of results, so callers subscribe and may get several results from one call, each
 * carrying a Progress and an optional Error from IResult. The interface itself sets no order
 * between calls. SOVD members cover vehicle updates, reports, certificates, time and factory
 * configuration. The service is IDisposable, so whoever holds it disposes it.
 */
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.ProductAggregate;

namespace ElvaRo.Core.Interfaces;

/// <summary>
/// The primary service for all Prodcom diagnostic and service operations.
/// </summary>
public interface IProductConnectionService : IDisposable
{
  IObservable<IConnectResult> Connect(IConnectCommand command);
  IObservable<IMonitorConnectionResult> MonitorConnection(IMonitorConnectionCommand command);
  IObservable<IDisconnectResult> Disconnect(IDisconnectCommand command);

  /// <summary>
  /// Each IListNodesResult carries at most one node, which may be null, so a node list arrives as
  /// several emissions.
  /// </summary>
  IObservable<IListNodesResult> ListNodes(IListNodesCommand command);
  IObservable<IIdentifyProductResult> IdentifyProduct(IIdentifyProductCommand command);

  /// <summary>
  /// IFaultResult holds a single fault, so a set of faults arrives as a sequence of results.
  /// </summary>
  IObservable<IFaultResult> ListFaults(IListFaultsCommand command);
  IObservable<IClearFaultResult> ClearFaults(IClearFaultsCommand command);

  /// <summary>
  /// Each list result holds one parameter, so many parameters mean many emissions.
  /// </summary>
  IObservable<IListParametersResult> ListParameters(IListParametersCommand command);
  IObservable<IMonitorParametersResult> MonitorParameters(IMonitorParametersCommand command);
  IObservable<IWriteParametersResult> WriteParameters(IWriteParametersCommand command);

  IObservable<IExecuteRoutineResult> ExecuteRoutine(IExecuteRoutineCommand command);
  IObservable<IExecuteSessionPumpResult> ExecuteSessionPump(IExecuteSessionPumpCommand command);

  IObservable<IResetNodeResult> ResetNode(IResetNodeCommand command);
  IObservable<IWriteNodeResult> WriteNode(IWriteNodeCommand command);
  /// <summary>
  /// Power state, lamp listing and GetStatus take no command, so they have no per-call options.
  /// </summary>
  IObservable<IProductPowerStateResult> ReadProductPowerState();
  IObservable<ISetBroadcastResult> SetBroadcast(ISetBroadcastCommand command);
  IObservable<IControlParametersResult> ControlParameters(IControlParametersCommand command);

  IObservable<ISetNodeNormalModeResult> SetNodeNormalMode(ISetNodeNormalModeCommand command);

  IObservable<IFileTransferResult> TransferFiles(ITransferFilesCommand command);
  IObservable<IListLampsResult> ListLamps();

  /// <summary>
  /// GetStatus returns the same result type as MonitorConnection but takes no command.
  /// </summary>
  IObservable<IMonitorConnectionResult> GetStatus();
  // SOVD specific

  IObservable<IVehicleUpdateListResult> SovdVehicleUpdateList(ISovdVehicleUpdateListCommand command);
  IObservable<IVehicleUpdateExecuteResult> SovdVehicleUpdateExecute(ISovdVehicleUpdateExecuteCommand command);
  IObservable<IFilePushResult> SovdVehicleUpdatePushFiles(ISovdVehicleUpdatePushFilesCommand command);

  IObservable<IVehicleReportResult> SovdVehicleReport(ISovdVehicleReportCommand command);

  IObservable<ICertificateStatusResult> SovdCertificateStatus(ISovdCertificateStatusCommand command);
  IObservable<IForceCsrResult> SovdForceCsr(ISovdForceCsrCommand command);
  IObservable<ISetTimeResult> SovdSetTime(ISovdSetTimeCommand command);
  IObservable<ISetWellKnownFactoryResult> SovdSetWellKnownFactory(ISovdSetWellKnownFactoryCommand command);
}
