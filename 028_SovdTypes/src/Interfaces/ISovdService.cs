using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.SovdAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Sovd.Types.Interfaces;

public interface ISovdService
{
    /// <summary>
    /// Resolves to true when a SOVD server is found at the given address, false otherwise.
    /// </summary>
    Task<bool> DetectSovd(string vocomIp);
    Task<ISovdToken> GetTokenAsync(string query);

    //Reset
    Task ClearFaults(string componentId, ISovdConnection connection);

    // Routines/Operations
    Task<OperationMetadata> GetOperationMetadataAsync(
        ISovdConnection connection,
        string componentId,
        string operationId
    );
    
    /// <summary>
    /// TResult is chosen by the caller and must match the shape the operation returns, since the
    /// call runs to completion before returning.
    /// </summary>
    Task<TResult> ExecuteSyncOperationAsync<TResult>(
        ISovdConnection connection,
        string componentId,
        string operationId,
        IValue parameters
    );
    
    /// <summary>
    /// Returns only the execution id; pass it to the status, stop, delete and capability calls
    /// below to follow the same execution.
    /// </summary>
    Task<string> StartAsyncOperationAsync(
        ISovdConnection connection,
        string componentId,
        string operationId,
        IValue parameters
    );
    
    /// <summary>
    /// Call repeatedly with the id from StartAsyncOperationAsync to follow an asynchronous
    /// execution until it finishes.
    /// </summary>
    Task<ExecuteRoutineResult> GetOperationExecutionStatusAsync(
        ISovdConnection connection,
        string componentId,
        string operationId,
        string executionId
    );
    
    /// <summary>
    /// Yields the ids of executions the server still holds for this operation.
    /// </summary>
    Task<IReadOnlyList<string>> GetOperationExecutionsAsync(
        ISovdConnection connection,
        string componentId,
        string operationId
    );
    
    /// <summary>
    /// The returned flag reports whether the stop request was accepted.
    /// </summary>
    Task<bool> StopOperationExecutionAsync(
        ISovdConnection connection,
        string componentId,
        string operationId,
        string executionId
    );
    
    /// <summary>
    /// Removes the execution resource itself, so its id can no longer be queried afterwards.
    /// </summary>
    Task DeleteOperationExecutionAsync(
        ISovdConnection connection,
        string componentId,
        string operationId,
        string executionId
    );
    
    /// <summary>
    /// Sends a control action such as a stop or freeze, together with an optional value, to a
    /// running execution.
    /// </summary>
    Task ExecuteCapabilityOnOperationExecutionAsync(
        ISovdConnection connection,
        string componentId,
        string operationId,
        string executionId,
        IValue value,
        ControlAction controlAction
    );
    //Faults
    Task<IReadOnlyList<FaultResult>> GetFaultsForNodeAsync(
        ISovdConnection connection,
        string componentId,
        FaultStatusFilter statusFilter
    );

    /// <summary>
    /// Looks up a single fault by its code within one component, unlike the filtered list calls
    /// around it.
    /// </summary>
    Task<FaultResult> GetFaultByCodeAsync(
        ISovdConnection connection,
        string componentId,
        string faultCode
    );

    /// <summary>
    /// Reads faults across the whole vehicle; the two flags widen each result with extended and
    /// snapshot data.
    /// </summary>
    Task<IReadOnlyList<FaultResult>> GetVehicleFaultsAsync(
        ISovdConnection connection,
        FaultStatusFilter statusFilter,
        bool includeExtendedData,
        bool includeSnapshotData
    );

    //Nodes
    Task<IReadOnlyList<ListNodesResult>> GetNodeFunctionRequestAsync(
        ISovdConnection connection
    );

    //node params
    Task<IReadOnlyList<ListParametersResult>> GetParameterMetadataAsync(ISovdConnection connection, string nodeId, IReadOnlyList<IListParameterFilter>? filters = null);
    /// <summary>
    /// The result is nullable, so callers must handle a parameter for which no value comes back.
    /// </summary>
    Task<ListParametersResult?> GetParameterValueAsync(ISovdConnection connection, string nodeId, string parameterId);
    /// <summary>
    /// Reads several parameters by id in one request, rather than one node and one parameter per
    /// call.
    /// </summary>
    Task<IReadOnlyList<ListParametersResult>> GetBroadcastParametersAsync(ISovdConnection connection, IReadOnlyList<string> parameterIds);
    //node write
    Task<WriteParametersResult> WriteNodeParameters(ISovdConnection connection, string componentId, string dataId, IValue value);
    //vehicle write
    Task<IReadOnlyList<WriteParametersResult>> WriteVehicleParameters(ISovdConnection connection, IReadOnlyDictionary<string, IValue> parameters);
    // cyclic Subscription
    Task<CyclicSubscriptionResult> CreateCyclicSubscriptionAsync(ISovdConnection connection, string componentId, string parameterId, TimeSpan interval);
    
    // SSE parameter monitoring
    IAsyncEnumerable<MonitorParametersResult> MonitorParametersAsync(ISovdConnection connection, string eventSourceUrl, [EnumeratorCancellation] CancellationToken cancellationToken);

    // Vehicle Software Updates

    /// <summary>
    /// Retrieves all available (not yet installed) software update packages.
    /// GET {vehicleBasePath}/updates
    /// </summary>
    Task<IReadOnlyList<IUpdatePackage>> GetAvailableUpdatePackagesAsync(ISovdConnection connection);

    /// <summary>
    /// Uploads the files of a package to the vehicle package endpoint.
    /// POST {vehicleBasePath}/updates/{updatePackageId}/files
    /// </summary>
    /// <param name="connection">The SOVD connection</param>
    IAsyncEnumerable<IFilePushResult> PushVehicleUpdateFilesAsync(ISovdConnection connection, IReadOnlyList<ISovdVehicleUpdatePushFile> files, [EnumeratorCancellation] CancellationToken cancellationToken = default);

    /// <summary>
    /// Gets the current status of a software update package.
    /// GET {vehicleBasePath}/updates/{updatePackageId}/status
    /// </summary>
    Task<IVehicleUpdateStatus> GetVehicleUpdateStatusAsync(ISovdConnection connection, string updatePackageId);

    /// <summary>
    /// Triggers execution of an uploaded package. The server validates and starts applying.
    /// POST {vehicleBasePath}/updates/{updatePackageId}/execute
    /// </summary>
    /// <param name="connection">The SOVD connection</param>
    /// <param name="updatePackageId">The package ID</param>
    Task ExecuteVehiclePackageAsync(ISovdConnection connection, string updatePackageId);

    /// <summary>
    /// Creates an SSE subscription and returns the event-source URL for streaming progress.
    /// POST {vehicleBasePath}/updates/{updatePackageId}/triggers
    /// </summary>
    Task<string> CreateSseTriggerAsync(ISovdConnection connection, string updatePackageId);

    /// <summary>
    /// Streams SSE events from the given event-source URL and yields parsed status updates.
    /// </summary>
    IAsyncEnumerable<IVehicleUpdateStatus> StreamSseStatusAsync(ISovdConnection connection, string eventSourceUrl, CancellationToken cancellationToken = default);

    /// <summary>
    /// Generates an SOVD vehicle report. POST {vehicleBasePath}/updates/actions/generate-sovd-vehicle-report (SOVD.01.01).
    /// Returns immediately with GenerateReportId and ReportReference.
    /// </summary>
    Task<IVehicleReportInfo> GenerateVehicleReportAsync(ISovdConnection connection);
    /// <summary>
    /// Gets certificate status. GET {vehicleBasePath}/certificates-status-for-installation (SOVD.01.03.01).
    /// </summary>
    Task<ICertStatusInfo> GetCertificateStatusAsync(ISovdConnection connection);
    /// <summary>
    /// POST force CSR for all ECUs (SOVD.02.01)
    /// </summary>
    Task<(ForceCsrAllResponse Response, string ResponseBodyXml)> ForceGenerationCsrAllAsync(ISovdConnection connection);
    /// <summary>
    /// POST force CSR for a specific ECU (SOVD.02.02.01)
    /// </summary>
    Task<(ForceCsrForEcuResponse Response, string Soap)> ForceGenerationCsrForEcuAsync(ISovdConnection connection, string ecu);
    /// <summary>
    /// POST bulk installation of certificates (SOVD.02.03)
    /// </summary>
    Task<BulkInstallationCertificatesResponse> ForceBulkInstallationCertificatesAsync(ISovdConnection connection, BulkInstallationCertificatesRequest request);
    /// <summary>
    /// POST RA feedback (SOVD.02.04)
    /// </summary>
    Task<RaAcksResponse> BulkInstallationCertificatesRaFeedbackAsync(ISovdConnection connection, RaAcksRequest request);

    /// <summary>
    /// POST reset a node (SOVD.03.01.01 soft / SOVD.03.01.02 hard).
    /// </summary>
    Task ResetNode(ISovdConnection connection, INodeName nodeName, NodeResetType resetType);

    /// <summary>
    /// POST set vehicle time (SOVD.04.01.02).
    /// </summary>
    Task SetTimeAsync(ISovdConnection connection);

    /// <summary>
    /// POST set well-known factory URL (SOVD.04.01.03).
    /// </summary>
    Task SetWellKnownFactoryAsync(ISovdConnection connection, string wellKnownConfigUrl);

    /// <summary>
    /// POST create DLT trigger (SOVD.05.01.01).
    /// </summary>
    Task<DltTriggerResponse> CreateDltTriggerAsync(ISovdConnection connection, int lifetimeSeconds);

    /// <summary>
    /// PUT update trigger lifetime only (SOVD.05.01.02).
    /// </summary>
    Task UpdateDltTriggerLifetimeAsync(ISovdConnection connection, string triggerId, int lifetimeSeconds);

    /// <summary>
    /// DELETE trigger (SOVD.05.01.03).
    /// </summary>
    Task DeleteDltTriggerAsync(ISovdConnection connection, string triggerId);

    /// <summary>
    /// Receive DLT stream (SOVD.05.01.04). filePathFactory returns path per file.
    /// </summary>
    Task StreamDltLogsAsync(ISovdConnection connection, string observedResourceUrl, Func<string> filePathFactory, long fileSizeLimit, CancellationToken cancellationToken);
}
