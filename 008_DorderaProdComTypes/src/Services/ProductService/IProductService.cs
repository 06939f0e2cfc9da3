using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Dordera.ProdCom.Types.Model.Connection;
using Dordera.ProdCom.Types.Model.Fault;
using Dordera.ProdCom.Types.Model.File;
using Dordera.ProdCom.Types.Model.Node;
using Dordera.ProdCom.Types.Model.Parameter;
using Dordera.ProdCom.Types.Model.Routine;
using Dordera.ProdCom.Types.Model.Sovd.CertificateHandler;
using Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate;

namespace Dordera.ProdCom.Types.Services.ProductService;

/// <summary>
/// This service implements communication with target system.
/// </summary>
public interface IProductService
{
    /// <summary>
    /// Every call in this service takes the header, which supplies the adapter, the token and the
    /// session.
    /// </summary>
    public IObservable<IIdentifyProductResponse> IdentifyProduct(IHeader header);

    /// <summary>
    /// By default a node list obtained earlier may be returned; set forcePhysicalReadout to read
    /// the nodes again. With no node identifiers, an empty array is passed.
    /// </summary>
    public IObservable<INodeResponse> ListNodes(
        IHeader header,
        bool forcePhysicalReadout = false,
        params INodeIdentifier[] nodeIdentifiers);

    /// <summary>
    /// partnerIdentifier selects the target node for the write.
    /// </summary>
    public IObservable<IWriteNodeResponse> WriteNode(
        IHeader header,
        string partnerIdentifier,
        IWriteNodeInput writeNodeInput);

    /// <summary>
    /// disableDtcControl must be given positionally before the params inputs can follow.
    /// </summary>
    public IObservable<IParameterResponse> ListParameters(
        IHeader header,
        string partnerIdentifier,
        bool disableDtcControl = false,
        params IReadParameterInput[] readParameterInputs);

    /// <summary>
    /// Controls the given parameters on the node selected by partnerIdentifier.
    /// </summary>
    public IObservable<IControlParameterResponse> ControlParameters(
        IHeader header,
        string partnerIdentifier,
        params IControlParameterInput[] controlParameterInputs);

    /// <summary>
    /// Reads repeatedly, once per monitoringInterval, until cancellationToken is cancelled.
    /// </summary>
    public IObservable<IParameterResponse> MonitorParameters(
        IHeader header,
        string partnerIdentifier,
        TimeSpan monitoringInterval,
        CancellationToken cancellationToken,
        params IMonitorParameterInput[] monitorParameterInputs);

    /// <summary>
    /// Each response carries the write error for a parameter, if any.
    /// </summary>
    public IObservable<IWriteParameterResponse> WriteParameters(
        IHeader header,
        string partnerIdentifier,
        params IWriteParameterInput[] parameterInputs);

    /// <summary>
    /// Read the current state and reason of the vehicles power management.
    /// </summary>
    /// <param name="header"> The service header information. </param>
    /// <returns> The response via the observer pattern. </returns>
    public IObservable<IVehiclePowerStateResponse> ReadVehiclePowerState(IHeader header);

    /// <summary>
    /// The cancellationToken lets a long-running routine be abandoned.
    /// </summary>
    public IObservable<IExecuteRoutineResponse> ExecuteRoutine(
        IHeader header,
        IRoutineSpecification routineSpecification,
        CancellationToken cancellationToken);

    /// <summary>
    /// faultIdentifiers is an ordinary array rather than params, so it must be passed explicitly
    /// before the node identifiers.
    /// </summary>
    public IObservable<IFaultResponse> ListFaults(
        IHeader header,
        FaultReadoutType faultReadoutType,
        bool shouldReadExtendedData,
        IFaultIdentifier[] faultIdentifiers,
        bool snapshot,
        params INodeIdentifier[] nodeIdentifiers);

    /// <summary>
    /// As in ListFaults, the fault identifiers come before the params node list.
    /// </summary>
    public IObservable<IResponse> ClearFaults(
        IHeader header,
        IFaultIdentifier[] faultIdentifiers,
        params INodeIdentifier[] nodeIdentifiers);

    /// <summary>
    /// resetType selects how the given nodes are reset.
    /// </summary>
    public IObservable<IResponse> ResetNodes(IHeader header, NodeResetType resetType, params INodeIdentifier[] nodeIdentifiers);

    /// <summary>
    /// Turns broadcast on or off for the given nodes.
    /// </summary>
    public IObservable<IResponse> SetBroadcast(IHeader header, bool enabled, params INodeIdentifier[] nodeIdentifiers);

    /// <summary>
    /// Runs the session pump for the given duration.
    /// </summary>
    public IObservable<IResponse> ExecuteSessionPump(IHeader header, TimeSpan duration);

    /// <summary>
    /// Transfer a list of files to a target.
    /// </summary>
    /// <param name="header"> Service header. </param>
    /// <param name="path"> Target path. Just the file name in destination side will be used. </param>
    /// <param name="nodeIdentifier"> Target identifier (Server)  that it is going expecting the files. </param>
    /// <param name="fileInformations"> List of files to be uploaded. </param>
    /// <returns> Progress of the transfer files operation. </returns>
    public IObservable<IResponse> TransferFiles(
        IHeader header,
        string path,
        INodeIdentifier nodeIdentifier,
        params IFileInformation[] fileInformations);

    /// <summary>
    /// Set a target node to normal mode.
    /// </summary>
    /// <param name="header"> Service header. </param>
    /// <param name="nodeIdentifier"> Target identifier. </param>
    /// <returns> Progress of the operation. </returns>
    public IObservable<IResponse> SetNodeNormalMode(IHeader header, INodeIdentifier nodeIdentifier);

    /// <summary>
    /// Every connection setting is optional, and null leaves the choice to the implementation.
    /// </summary>
    public IObservable<IResponse> Connect(
        IHeader header,
        IConnectionSpeed[] connectionSpeed = null,
        IConnectionMode connectionMode = null,
        ConnectionType? connectionType = null,
        IChassisIdentifier chassisIdentifier = null);

    /// <summary>
    /// Ends the connection opened by Connect.
    /// </summary>
    public IObservable<IResponse> Disconnect(IHeader header);

    /// <summary>
    /// Returns the lamp states.
    /// </summary>
    public IObservable<IListLampsResponse> ListLamps(IHeader header);

    /// <summary>
    /// Streams connection readouts.
    /// </summary>
    public IObservable<IMonitorConnectionResponse> MonitorConnection(IHeader header);

    // SOVD OEM Extension: Vehicle Update
    public IObservable<IUpdatePackageInfo> SovdVehicleUpdateListAvailableUpdatePackages(IHeader header);

    /// <summary>
    /// Runs the update package identified by updatePackageId and reports its status.
    /// </summary>
    public IObservable<IExecuteStatus> SovdVehicleUpdateExecuteVehiclePackage(IHeader header, string updatePackageId);

    /// <summary>
    /// Returns a generated vehicle report.
    /// </summary>
    public IObservable<IVehicleReport> SovdVehicleUpdateGenerateVehicleReport(IHeader header);

    /// <summary>
    /// Returns a Task rather than an observable, because no progress is reported.
    /// </summary>
    public Task SovdVehicleUpdateSetTime(IHeader header);

    /// <summary>
    /// Sets the well-known configuration URL.
    /// </summary>
    public Task SovdVehicleUpdateSetWellKnownFactory(IHeader header, string wellKnownConfigUrl);

    /// <summary>
    /// Reports a push status for the files being pushed.
    /// </summary>
    public IObservable<IFilePushStatus> SovdVehicleUpdatePushFiles(IHeader header, params IFilePushInfo[] files);

    // SOVD OEM Extension: Certificate Handler
    public Task<ICertificateStatus>  SovdCertificateHandlerGetCertificateStatus(IHeader header);

    /// <summary>
    /// A null ecus list is the default; what it covers is decided by the implementation.
    /// </summary>
    public IObservable<int> SovdCertificateHandlerForceGenerationCsr(
        IHeader header,
        IReadOnlyList<string> ecus = null);

}
