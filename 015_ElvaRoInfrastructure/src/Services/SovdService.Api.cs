// SovdService's fields, constructor, endpoints and the ISovdService members of no other piece,
// each a request to the vehicle's SOVD server (ISO 17978, over SovdHttpService) or, for the token and the time, to the backend.
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.ServerSentEvents;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Interfaces.Commands;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.CertificateHandlerAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ParameterAggregate;
using ElvaRo.Core.ValueObjects.RoutineAggregate;
using ElvaRo.Core.ValueObjects.SovdAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Core.ValueObjects.VehicleUpdateAggregate;
using ElvaRo.Infrastructure.Domain;
using ElvaRo.Infrastructure.Domain.Sovd;
using ElvaRo.Infrastructure.Domain.SovdOperations;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.SharedKernel.Exceptions;
using Sovd.Types;
using Sovd.Types.Interfaces;

namespace ElvaRo.Infrastructure.Services;

internal partial class SovdService
{
    // Backend (relative to the API endpoint)
    internal const string SovdTokenEndpoint = "sovd-operations/v1/api/token";
    internal const string BackendUtcTimeEndpoint = "sovd-operations/v1/api/utctime";

    // Vehicle (relative to the connection's access URL)
    internal const string VersionInfoEndpoint = "version-info";
    internal const string NodeRequestEndpoint = "functions/node-request";
    internal const string VehicleFaultsEndpoint = "faults";
    internal const string VehicleDataEndpoint = "data";
    internal const string ComponentFaultsEndpointTemplate = "components/{0}/faults";
    internal const string ComponentFaultEndpointTemplate = "components/{0}/faults/{1}";
    internal const string ComponentDataEndpointTemplate = "components/{0}/data";
    internal const string ComponentDataValueEndpointTemplate = "components/{0}/data/{1}";
    internal const string OperationEndpointTemplate = "components/{0}/operations/{1}";
    internal const string OperationExecutionsEndpointTemplate = "components/{0}/operations/{1}/executions";
    internal const string OperationExecutionEndpointTemplate = "components/{0}/operations/{1}/executions/{2}";
    internal const string CyclicSubscriptionsEndpointTemplate = "components/{0}/cyclic-subscriptions";
    internal const string CyclicSubscriptionDeleteEndpointTemplate = "components/{0}/cyclic-subscriptions/{1}";
    internal const string NodeResetEndpointTemplate = "components/{0}/reset";
    internal const string UpdatesEndpoint = "updates";
    internal const string UpdateEndpointTemplate = "updates/{0}";
    internal const string UpdateStatusEndpointTemplate = "updates/{0}/status";
    internal const string UpdateExecuteEndpointTemplate = "updates/{0}/execute";
    internal const string GenerateVehicleReportEndpoint = "updates/actions/generate-sovd-vehicle-report";
    internal const string CertificateStatusEndpoint = "certificates-status-for-installation";
    internal const string ForceCsrAllEndpoint = "certificates/actions/force-csr";
    internal const string ForceCsrForEcuEndpointTemplate = "components/{0}/certificates/actions/force-csr";
    internal const string BulkInstallationCertificatesEndpoint = "certificates/actions/bulk-installation";
    internal const string RaFeedbackEndpoint = "certificates/actions/ra-feedback";
    internal const string TimeEndpoint = "time";
    internal const string WellKnownFactoryEndpoint = "configurations/well-known-factory";
    internal const string DltTriggersEndpoint = "apps/dlt/triggers";
    internal const string DltTriggerEndpointTemplate = "apps/dlt/triggers/{0}";
    internal const string DltStreamResourceEndpoint = "apps/dlt/logs";
    internal const string VehicleUpdateTriggersEndpoint = "apps/vehicle-update/triggers";
    internal const string VehicleUpdateBulkDataEndpoint = "apps/vehicle-update/bulk-data";
    internal const string VehicleUpdateSoftwarePackagesCategory = "vehicle-update-software-packages";
    internal const string VehicleUpdateVehiclePackageCategory = "vehicle-update-vehicle-packages";
    internal const string VehicleUpdateVehicleReportsCategory = "vehicle-update-vehicle-reports";

    /// <summary>
    /// How long a vehicle-update status trigger lives on the server.
    /// </summary>
    private const int VehicleUpdateTriggerLifetimeSeconds = 3600;

    private static readonly TimeSpan DetectTimeout = TimeSpan.FromSeconds(5);

    private readonly ILogService logService;
    private readonly ISovdHttpService sovdHttpService;
    private readonly IBackendHttpService backendHttpService;
    private readonly ISerializer serializer;
    private readonly IMapperService mapperService;
    private readonly DownloadOptions downloadOptions;

    public SovdService(
        ILogService logService,
        ISovdHttpService sovdHttpService,
        IBackendHttpService backendHttpService,
        ISerializer serializer,
        IMapperService mapperService,
        DownloadOptions downloadOptions)
    {
        // Every dependency is required. A null fails construction at once instead of at the first
        // request.
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(sovdHttpService);
        ArgumentNullException.ThrowIfNull(backendHttpService);
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(downloadOptions);

        this.logService = logService;
        this.sovdHttpService = sovdHttpService;
        this.backendHttpService = backendHttpService;
        this.serializer = serializer;
        this.mapperService = mapperService;
        this.downloadOptions = downloadOptions;
    }

    #region Helpers

    /// <summary>
    /// Every id placed in a path goes through here. An id such as "a/b" becomes "a%2Fb" and stays
    /// one segment.
    /// </summary>
    private static string Escape(string value) => Uri.EscapeDataString(value);

    private static string AppendQueryParam(string url, string key, string value)
    {
        // The first parameter gets '?' and later ones '&'. Key and value are both escaped. For
        // example, "faults" with Confirmed gives "faults?status%5BaggregatedStatus%5D=Confirmed",
        // and a second call appends "&include-extended-data=...".
        var separator = url.Contains('?') ? '&' : '?';
        return $"{url}{separator}{Uri.EscapeDataString(key)}={Uri.EscapeDataString(value)}";
    }

    /// <summary>
    /// The server's message from a SOVD error body ({"error_code": ..., "message": ...}), or null
    /// when the body holds none.
    /// </summary>
    private string? ExtractSovdError(string? json) => TryDeserialize<GenericError>(json)?.Message;

    /// <summary>
    /// The exception that the SOVD error code of an error body stands for, or null when the body
    /// holds no error the mapping knows.
    /// </summary>
    private ExceptionBase? ExtractSovdException(string? json)
    {
        var error = TryDeserialize<GenericError>(json);
        // A body without a message counts as no SOVD error, so the caller falls back to a generic
        // exception.
        if (error?.Message is null)
        {
            return null;
        }

        try
        {
            return mapperService.Map<ExceptionBase>(error);
        }
        catch (Exception ex)
        {
            // A code the mapper cannot translate is logged and treated as no known error, never
            // thrown from here.
            logService.Warn($"Unmapped SOVD error '{error.Error_code}': {ex.Message}");
            return null;
        }
    }

    private T? TryDeserialize<T>(string? json) where T : class
    {
        if (string.IsNullOrWhiteSpace(json))
        {
            return null;
        }

        try
        {
            return serializer.DeserializeFromJson<T>(json);
        }
        catch (Exception)
        {
            // Any deserialization failure yields null. A non-JSON error body then falls back to
            // the status-based message instead of hiding the failed status.
            return null;
        }
    }

    private StringContent ToJsonContent(object body)
    {
        // The content type replaces StringContent's default text/plain header, dropping its
        // charset parameter; the body bytes are still UTF-8.
        var content = new StringContent(serializer.SerializeToJson(body, false), System.Text.Encoding.UTF8);
        content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
        return content;
    }

    /// <summary>
    /// Reads the body of a SOVD answer; a failure status throws the server's own exception when
    /// its error names one, otherwise an HttpCommunicationException with the server's message.
    /// </summary>
    private async Task<string> ReadSovdAnswerAsync(HttpResponseMessage response, string method, ISovdConnection connection, string endpoint)
    {
        // The body is read before the status check so a failure can report the server's error
        // text.
        var body = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
        if (response.IsSuccessStatusCode)
        {
            return body;
        }

        var exception = ExtractSovdException(body);
        // The message comes from the mapped exception first, then the raw SOVD message, then the
        // bare status code.
        var message = exception?.Message ?? ExtractSovdError(body) ?? $"SOVD request failed. Status: {response.StatusCode}";
        logService.Error($"{method} {endpoint}: {message}, Response: {body ?? string.Empty}");
        // The mapped server exception wins. Without one, the status failure becomes an
        // HttpCommunicationException carrying the status code. The ?? compiles only because
        // HttpCommunicationException converts to ExceptionBase, so callers catching ExceptionBase
        // see both kinds.
        throw exception ?? new HttpCommunicationException(method, BuildAbsoluteUrl(connection, endpoint), new HttpRequestException(message, null, response.StatusCode));
    }

    private async Task<string> GetSovdContentAsync(ISovdConnection connection, string endpoint)
    {
        logService.Debug($"GET {endpoint}");
        var response = await sovdHttpService.GetAsync(connection, endpoint).ConfigureAwait(false);
        return await ReadSovdAnswerAsync(response, "GET", connection, endpoint).ConfigureAwait(false);
    }

    private async Task<T> GetSovdAsync<T>(ISovdConnection connection, string endpoint) where T : class
    {
        var json = await GetSovdContentAsync(connection, endpoint).ConfigureAwait(false);
        // An empty answer throws here rather than reaching callers as null.
        return serializer.DeserializeFromJson<T>(json)
            ?? throw new InvalidOperationException($"SOVD answer of GET {endpoint} was empty.");
    }

    private async Task<string> PostSovdAsync(ISovdConnection connection, string endpoint, object body)
    {
        logService.Debug($"POST {endpoint}");
        using var content = ToJsonContent(body);
        var response = await sovdHttpService.PostAsync(connection, endpoint, content).ConfigureAwait(false);
        return await ReadSovdAnswerAsync(response, "POST", connection, endpoint).ConfigureAwait(false);
    }

    private async Task<string> PutSovdAsync(ISovdConnection connection, string endpoint, object body)
    {
        logService.Debug($"PUT {endpoint}");
        using var content = ToJsonContent(body);
        var response = await sovdHttpService.PutAsync(connection, endpoint, content).ConfigureAwait(false);
        return await ReadSovdAnswerAsync(response, "PUT", connection, endpoint).ConfigureAwait(false);
    }

    private async Task DeleteSovdAsync(ISovdConnection connection, string endpoint)
    {
        logService.Debug($"DELETE {endpoint}");
        var response = await sovdHttpService.DeleteAsync(connection, endpoint).ConfigureAwait(false);
        await ReadSovdAnswerAsync(response, "DELETE", connection, endpoint).ConfigureAwait(false);
    }

    private T Deserialize<T>(string json, string what) where T : class =>
        serializer.DeserializeFromJson<T>(json) ?? throw new InvalidOperationException($"{what} was empty.");

    private static string FaultsQuery(string endpoint, IEnumerable<AggregatedStatus> statuses)
    {
        foreach (var status in statuses)
        {
            // Each status becomes its own repeated query parameter. An empty set leaves the
            // endpoint unchanged, sending no status filter.
            endpoint = AppendQueryParam(endpoint, "status[aggregatedStatus]", status.ToString());
        }

        return endpoint;
    }

    /// <summary>
    /// A connection with an access URL reaches a SOVD server that takes file uploads.
    /// </summary>
    private static bool SupportsFilePush(ISovdConnection connection) => !string.IsNullOrWhiteSpace(connection.AccessUrl);

    /// <summary>
    /// Pushed files are named by the file name under which they were downloaded to the storage
    /// folder.
    /// </summary>
    private FileInfo ResolveStorageFile(string name)
    {
        var file = new FileInfo(Path.Combine(downloadOptions.StorageDirectory.FullName, name));
        if (!file.Exists)
        {
            throw new FileNotFoundException($"File to push '{name}' was not found in the storage folder.", file.FullName);
        }

        return file;
    }

    private static long CalculateUploadProgress(long uploadedBytes, long totalBytes) =>
        totalBytes <= 0 ? 100 : Math.Min(100, uploadedBytes * 100 / totalBytes);

    /// <summary>
    /// Uploads one file into a bulk-data category of the vehicle-update app as multipart form
    /// data, with its SHA-256; returns the answer's body.
    /// </summary>
    private async Task<string> UploadBulkDataAsync(ISovdConnection connection, string category, FileInfo file, string sha256, Action<long> onBytesRead)
    {
        var endpoint = $"{VehicleUpdateBulkDataEndpoint}/{Escape(category)}";
        logService.Debug($"Uploading {file.Name} ({file.Length} bytes): POST {endpoint}");

        // Declared before the form, so the file stream is disposed only after the form and request
        // are done with it.
        await using var fileStream = file.OpenRead();
        using var form = new MultipartFormDataContent();
        // ProgressStream reports bytes to onBytesRead as the form content is read for sending.
        var fileContent = new StreamContent(new ProgressStream(fileStream, onBytesRead));
        fileContent.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
        form.Add(fileContent, "file", file.Name);
        // The checksum travels as its own form field named "sha256", beside the file part.
        form.Add(new StringContent(sha256), "sha256");

        // The upload gets TimeSpan.MaxValue where detection gets DetectTimeout; a file's upload
        // time grows with its size.
        var response = await sovdHttpService.PostAsync(connection, endpoint, form, 0, TimeSpan.MaxValue).ConfigureAwait(false);
        return await ReadSovdAnswerAsync(response, "POST", connection, endpoint).ConfigureAwait(false);
    }

    private async Task UploadVehicleUpdateBulkDataSoftwarePackageAsync(ISovdConnection connection, FileInfo file, string sha256, Action<long> onBytesRead)
    {
        var categories = await GetVehicleUpdateBulkDataItemsAsync(connection).ConfigureAwait(false);
        // The server must list software among its bulk-data categories before the upload is
        // attempted.
        if (!categories.Contains(Items.Software))
        {
            throw new SovdBulkDataCategoryNotSupportedException(VehicleUpdateSoftwarePackagesCategory);
        }

        await UploadBulkDataAsync(connection, VehicleUpdateSoftwarePackagesCategory, file, sha256, onBytesRead).ConfigureAwait(false);
    }

    /// <summary>
    /// Uploads the vehicle package; the server registers it as an update package and answers
    /// with its id.
    /// </summary>
    private async Task<string> RegisterVehicleUpdatePackageAsync(ISovdConnection connection, FileInfo file, string sha256, Action<long> onBytesRead)
    {
        var body = await UploadBulkDataAsync(connection, VehicleUpdateVehiclePackageCategory, file, sha256, onBytesRead).ConfigureAwait(false);
        // The registration answer's id is the update package id used by the updates endpoints.
        var registered = Deserialize<IdItem>(body, "Vehicle package registration answer");
        return registered.Id;
    }

    #endregion

    #region Connection

    /// <inheritdoc/>
    public async Task<bool> DetectSovd(string vocomIp)
    {
        // The server is addressed over HTTPS from the IP alone, without a connection. A
        // non-success status gives false.
        var url = $"{Uri.UriSchemeHttps}://{vocomIp}/{VersionInfoEndpoint}";
        logService.Debug($"Detecting SOVD: GET {url}");
        try
        {
            using var response = await sovdHttpService.GetAsync(url, 0, DetectTimeout).ConfigureAwait(false);
            return response.IsSuccessStatusCode;
        }
        catch (HttpCommunicationException ex)
        {
            logService.Debug($"No SOVD server at {vocomIp}: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// Asks the backend for a SOVD access token; query selects the vehicle (series and number),
    /// empty for none.
    /// </summary>
    public async Task<ISovdToken> GetTokenAsync(string query)
    {
        // The query is appended unescaped, so callers pass it already encoded and without a
        // leading '?'.
        var endpoint = string.IsNullOrEmpty(query) ? SovdTokenEndpoint : $"{SovdTokenEndpoint}?{query}";
        logService.Debug($"Requesting SOVD token: GET {endpoint}");
        var response = await backendHttpService.GetAsync(endpoint).ConfigureAwait(false);
        var json = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            logService.Error($"SOVD token request failed. Status: {response.StatusCode}, Response: {json ?? string.Empty}");
            // Backend errors are not SOVD errors, so no server exception is mapped; the status
            // alone is reported.
            throw new HttpCommunicationException("GET", endpoint, new HttpRequestException($"SOVD token request failed. Status: {response.StatusCode}", null, response.StatusCode));
        }

        var token = Deserialize<SovdTokenResponse>(json, "SOVD token answer");
        return mapperService.Map<ISovdToken>(token);
    }

    #endregion

    #region Faults

    public Task ClearFaults(string componentId, ISovdConnection connection) =>
        DeleteSovdAsync(connection, string.Format(ComponentFaultsEndpointTemplate, Escape(componentId)));

    public async Task<IReadOnlyList<FaultResult>> GetFaultsForNodeAsync(ISovdConnection connection, string componentId, FaultStatusFilter statusFilter)
    {
        var statuses = mapperService.Map<HashSet<AggregatedStatus>>(statusFilter);
        var endpoint = FaultsQuery(string.Format(ComponentFaultsEndpointTemplate, Escape(componentId)), statuses);
        var faults = await GetSovdAsync<GetFaultsResponse>(connection, endpoint).ConfigureAwait(false);
        // A missing item list gives an empty result rather than an exception.
        return (faults.Items ?? []).Select(fault => mapperService.Map<FaultResult>(fault)).ToList();
    }

    public async Task<FaultResult> GetFaultByCodeAsync(ISovdConnection connection, string componentId, string faultCode)
    {
        var endpoint = string.Format(ComponentFaultEndpointTemplate, Escape(componentId), Escape(faultCode));
        var fault = await GetSovdAsync<GetFaultResponse>(connection, endpoint).ConfigureAwait(false);
        return mapperService.Map<FaultResult>(fault);
    }

    public async Task<IReadOnlyList<FaultResult>> GetVehicleFaultsAsync(ISovdConnection connection, FaultStatusFilter statusFilter, bool includeExtendedData, bool includeSnapshotData)
    {
        var statuses = mapperService.Map<HashSet<AggregatedStatus>>(statusFilter);
        var endpoint = FaultsQuery(VehicleFaultsEndpoint, statuses);
        endpoint = AppendQueryParam(endpoint, "include-extended-data", includeExtendedData);
        endpoint = AppendQueryParam(endpoint, "include-snapshot-data", includeSnapshotData);
        var faults = await GetSovdAsync<VehicleFaultsGetResponse>(connection, endpoint).ConfigureAwait(false);
        return mapperService.Map<IReadOnlyList<FaultResult>>(faults);
    }

    #endregion

    #region Operations

    public async Task<OperationMetadata> GetOperationMetadataAsync(ISovdConnection connection, string componentId, string operationId)
    {
        var endpoint = string.Format(OperationEndpointTemplate, Escape(componentId), Escape(operationId));
        var operation = await GetSovdAsync<GetOperationResponse>(connection, endpoint).ConfigureAwait(false);
        return mapperService.Map<OperationMetadata>(operation);
    }

    private async Task<StartExecutionResponse> StartExecutionAsync(ISovdConnection connection, string componentId, string operationId, IValue parameters)
    {
        var endpoint = string.Format(OperationExecutionsEndpointTemplate, Escape(componentId), Escape(operationId));
        var request = new StartExecutionRequest { Parameters = mapperService.Map<SovdData>(parameters) };
        var json = await PostSovdAsync(connection, endpoint, request).ConfigureAwait(false);
        return Deserialize<StartExecutionResponse>(json, $"Answer to starting operation {operationId}");
    }

    public async Task<TResult> ExecuteSyncOperationAsync<TResult>(ISovdConnection connection, string componentId, string operationId, IValue parameters)
    {
        var response = await StartExecutionAsync(connection, componentId, operationId, parameters).ConfigureAwait(false);
        // A synchronous operation's result is mapped straight from the start answer; no status is
        // polled.
        return mapperService.Map<TResult>(response);
    }

    public async Task<string> StartAsyncOperationAsync(ISovdConnection connection, string componentId, string operationId, IValue parameters)
    {
        var response = await StartExecutionAsync(connection, componentId, operationId, parameters).ConfigureAwait(false);
        // An asynchronous operation is useless without its execution id, since status, stop and
        // delete all address it.
        return response.Id ?? throw new InvalidOperationException($"The server gave no execution id for operation {operationId}.");
    }

    public async Task<ExecuteRoutineResult> GetOperationExecutionStatusAsync(ISovdConnection connection, string componentId, string operationId, string executionId)
    {
        var endpoint = string.Format(OperationExecutionEndpointTemplate, Escape(componentId), Escape(operationId), Escape(executionId));
        var status = await GetSovdAsync<GetExecutionStatusResponse>(connection, endpoint).ConfigureAwait(false);
        return mapperService.Map<ExecuteRoutineResult>(status);
    }

    public async Task<IReadOnlyList<string>> GetOperationExecutionsAsync(ISovdConnection connection, string componentId, string operationId)
    {
        var endpoint = string.Format(OperationExecutionsEndpointTemplate, Escape(componentId), Escape(operationId));
        var executions = await GetSovdAsync<GetExecutionsResponse>(connection, endpoint).ConfigureAwait(false);
        // A missing item list gives an empty result.
        return (executions.Items ?? []).Select(item => item.Id).ToList();
    }

    public async Task<bool> StopOperationExecutionAsync(ISovdConnection connection, string componentId, string operationId, string executionId)
    {
        var endpoint = string.Format(OperationExecutionEndpointTemplate, Escape(componentId), Escape(operationId), Escape(executionId));
        using var content = ToJsonContent(new ExecutionCapabilityRequest { Capability = Capability.Stop });
        logService.Debug($"PUT {endpoint} (stop)");
        var response = await sovdHttpService.PutAsync(connection, endpoint, content).ConfigureAwait(false);
        // A refused stop is logged and returned as false, not thrown. Only exceptions from the
        // HTTP call itself propagate.
        if (!response.IsSuccessStatusCode)
        {
            var body = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
            logService.Warn($"Stopping execution {executionId} was refused. Status: {response.StatusCode}, Response: {body ?? string.Empty}");
        }

        return response.IsSuccessStatusCode;
    }

    public Task DeleteOperationExecutionAsync(ISovdConnection connection, string componentId, string operationId, string executionId) =>
        DeleteSovdAsync(connection, string.Format(OperationExecutionEndpointTemplate, Escape(componentId), Escape(operationId), Escape(executionId)));

    public async Task ExecuteCapabilityOnOperationExecutionAsync(ISovdConnection connection, string componentId, string operationId, string executionId, IValue value, ControlAction controlAction)
    {
        var endpoint = string.Format(OperationExecutionEndpointTemplate, Escape(componentId), Escape(operationId), Escape(executionId));
        var request = new ExecutionCapabilityRequest
        {
            Capability = mapperService.Map<Capability>(controlAction),
            Parameters = value is null ? null : mapperService.Map<SovdData>(value)
        };
        await PutSovdAsync(connection, endpoint, request).ConfigureAwait(false);
    }

    #endregion

    #region Nodes and parameters

    public async Task<IReadOnlyList<ListNodesResult>> GetNodeFunctionRequestAsync(ISovdConnection connection)
    {
        var nodes = await GetSovdAsync<GetNodeRequestResponse>(connection, NodeRequestEndpoint).ConfigureAwait(false);
        return mapperService.Map<IReadOnlyList<ListNodesResult>>(nodes);
    }

    /// <summary>
    /// The filters carry only the node, which nodeId already names.
    /// </summary>
    public async Task<IReadOnlyList<ListParametersResult>> GetParameterMetadataAsync(ISovdConnection connection, string nodeId, IReadOnlyList<IListParameterFilter>? filters = null)
    {
        var endpoint = string.Format(ComponentDataEndpointTemplate, Escape(nodeId));
        var data = await GetSovdAsync<GetAllDataResponse>(connection, endpoint).ConfigureAwait(false);
        return mapperService.Map<IReadOnlyList<ListParametersResult>>(data);
    }

    public async Task<ListParametersResult?> GetParameterValueAsync(ISovdConnection connection, string nodeId, string parameterId)
    {
        var endpoint = string.Format(ComponentDataValueEndpointTemplate, Escape(nodeId), Escape(parameterId));
        var json = await GetSovdContentAsync(connection, endpoint).ConfigureAwait(false);
        // Unlike GetSovdAsync, an empty value answer gives null instead of throwing; failure
        // statuses still throw in GetSovdContentAsync.
        var value = serializer.DeserializeFromJson<ReadValue>(json);
        return value is null ? null : mapperService.Map<ListParametersResult>(value);
    }

    public async Task<IReadOnlyList<ListParametersResult>> GetBroadcastParametersAsync(ISovdConnection connection, IReadOnlyList<string> parameterIds)
    {
        // The ids are joined before escaping, so the commas travel as %2C inside one value.
        // ["a","b"] gives "data?parameters=a%2Cb", and an empty list gives "data?parameters=".
        var endpoint = AppendQueryParam(VehicleDataEndpoint, "parameters", string.Join(",", parameterIds));
        var parameters = await GetSovdAsync<ReadVehicleParametersResponse>(connection, endpoint).ConfigureAwait(false);
        return mapperService.Map<IReadOnlyList<ListParametersResult>>(parameters);
    }

    /// <summary>
    /// A refused write comes back as the result's error rather than thrown.
    /// </summary>
    public async Task<WriteParametersResult> WriteNodeParameters(ISovdConnection connection, string componentId, string dataId, IValue value)
    {
        var endpoint = string.Format(ComponentDataValueEndpointTemplate, Escape(componentId), Escape(dataId));
        var result = new WriteParametersResult { ParameterId = new Doid { Code = dataId } };
        try
        {
            await PutSovdAsync(connection, endpoint, new WriteValueRequest { Data = mapperService.Map<SovdData>(value) }).ConfigureAwait(false);
            // Progress 100 marks success; a refused write leaves Progress unset and fills Error
            // instead.
            result.Progress = 100;
        }
        catch (ExceptionBase ex)
        {
            result.Error = ex;
        }

        return result;
    }

    /// <summary>
    /// One result per parameter: those the vehicle wrote, then those it refused, each with its
    /// error.
    /// </summary>
    public async Task<IReadOnlyList<WriteParametersResult>> WriteVehicleParameters(ISovdConnection connection, IReadOnlyDictionary<string, IValue> parameters)
    {
        var request = mapperService.Map<WriteVehicleParametersRequest>(parameters);
        var json = await PutSovdAsync(connection, VehicleDataEndpoint, request).ConfigureAwait(false);
        var response = Deserialize<WriteVehicleParametersBroadcastResponse>(json, "Answer to writing vehicle parameters");

        // Written results come first, then refused ones; within each group the server's order is
        // kept. A missing list counts as empty.
        var written = (response.Parameters?.Ok ?? []).Select(item => new WriteParametersResult
        {
            ParameterId = new Doid { Code = item.Id },
            Progress = 100
        });
        var refused = (response.Parameters?.Not_ok ?? []).Select(item => new WriteParametersResult
        {
            ParameterId = new Doid { Code = item.Id },
            Error = new HttpCommunicationException($"Failed to write parameter '{item.Id}'. Status: {item.Status_code}. Message: {item.Message}")
        });
        return written.Concat(refused).ToList();
    }

    public async Task<CyclicSubscriptionResult> CreateCyclicSubscriptionAsync(ISovdConnection connection, string componentId, string parameterId, TimeSpan interval)
    {
        var endpoint = string.Format(CyclicSubscriptionsEndpointTemplate, Escape(componentId));
        var request = new CyclicSubscriptionRequest
        {
            Resource = BuildAbsoluteUrl(connection, string.Format(ComponentDataValueEndpointTemplate, Escape(componentId), Escape(parameterId))),
            Interval = mapperService.Map<SubscriptionInterval>(interval)
        };
        var json = await PostSovdAsync(connection, endpoint, request).ConfigureAwait(false);
        var subscription = Deserialize<CyclicSubscriptionResponse>(json, "Cyclic subscription answer");
        return new CyclicSubscriptionResult
        {
            SubscriptionId = subscription.Id,
            EventSourceUrl = BuildAbsoluteUrl(connection, subscription.EventSource)
        };
    }

    /// <summary>
    /// Opens the subscription's event source and yields one result per event until the server
    /// closes it or the token is cancelled.
    /// </summary>
    public async IAsyncEnumerable<MonitorParametersResult> MonitorParametersAsync(
        ISovdConnection connection,
        string eventSourceUrl,
        [System.Runtime.CompilerServices.EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        logService.Debug($"Opening parameter SSE stream: GET {eventSourceUrl}");
        // ResponseHeadersRead makes the call return once headers arrive, so events can be read as
        // they come. Buffering the whole body would never finish on an open SSE stream.
        // TimeSpan.MaxValue stands where DetectSovd passes its five-second limit.
        using var response = await sovdHttpService.GetAsync(
            connection,
            eventSourceUrl,
            0,
            TimeSpan.MaxValue,
            HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
        if (!response.IsSuccessStatusCode)
        {
            // The status is not a success here, so this call always throws and the stream below is
            // never opened for a failed answer.
            await ReadSovdAnswerAsync(response, "GET", connection, eventSourceUrl).ConfigureAwait(false);
        }

        await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        var dataResourceResponse = new DataResourceResponse
        {
            ResponseStream = SseParser.Create(stream, static (_, bytes) => System.Text.Encoding.UTF8.GetString(bytes)).EnumerateAsync(cancellationToken)
        };

        // Parsing of the events is left to the overload taking a DataResourceResponse. The same
        // token is passed on so cancellation reaches it.
        await foreach (var result in MonitorParametersAsync(dataResourceResponse, eventSourceUrl, cancellationToken).ConfigureAwait(false))
        {
            yield return result;
        }
    }

    #endregion

    #region Vehicle update

    public async Task<IReadOnlyList<IUpdatePackage>> GetAvailableUpdatePackagesAsync(ISovdConnection connection)
    {
        var updates = await GetSovdAsync<GetUpdatesResponse>(connection, UpdatesEndpoint).ConfigureAwait(false);
        var packages = new List<IUpdatePackage>();
        // This costs one GET per package id, in sequence. A failure on any package throws and
        // drops those already read.
        foreach (var updatePackageId in updates.Items ?? [])
        {
            var package = await GetSovdAsync<Response7>(connection, string.Format(UpdateEndpointTemplate, Escape(updatePackageId))).ConfigureAwait(false);
            packages.Add(mapperService.Map<IUpdatePackage>(package));
        }

        return packages;
    }

    public IAsyncEnumerable<IFilePushResult> PushVehicleUpdateFilesAsync(ISovdConnection connection, IReadOnlyList<ISovdVehicleUpdatePushFile> files, CancellationToken cancellationToken = default)
    {
        // These checks run when the method is called, not on first enumeration, because this
        // method is not itself an iterator. An empty list, or any count of vehicle packages other
        // than exactly one, fails before any upload starts.
        ArgumentNullException.ThrowIfNull(files);
        if (files.Count == 0)
        {
            throw new SovdVehicleUpdatePushFilesEmptyException();
        }

        var vehiclePackages = files.Count(file => file.Type == SovdVehicleUpdatePushFileType.VehiclePackage);
        if (vehiclePackages != 1)
        {
            throw new SovdVehicleUpdatePushFilesInvalidVehiclePackageCountException(vehiclePackages);
        }

        return UploadVehicleUpdateFilesAsync(connection, new SovdVehicleUpdatePushFilesCommand(files), cancellationToken);
    }

    public async Task<IVehicleUpdateStatus> GetVehicleUpdateStatusAsync(ISovdConnection connection, string updatePackageId)
    {
        var json = await GetSovdContentAsync(connection, string.Format(UpdateStatusEndpointTemplate, Escape(updatePackageId))).ConfigureAwait(false);
        // A status that deserializes to nothing throws instead of returning null.
        return DeserializeVehicleUpdateStatus(json)
            ?? throw new InvalidOperationException($"The status of update package {updatePackageId} was empty.");
    }

    public Task ExecuteVehiclePackageAsync(ISovdConnection connection, string updatePackageId) =>
        PostSovdAsync(connection, string.Format(UpdateExecuteEndpointTemplate, Escape(updatePackageId)), new { });

    /// <summary>
    /// Replaces any trigger already observing the package's status with a new one and returns
    /// the new trigger's event source.
    /// </summary>
    public async Task<string> CreateSseTriggerAsync(ISovdConnection connection, string updatePackageId)
    {
        var statusResource = BuildAbsoluteUrl(connection, string.Format(UpdateStatusEndpointTemplate, Escape(updatePackageId)));
        // The same absolute status URL serves both to clear old triggers and as the new trigger's
        // resource, so both must be built the same way.
        await DeleteExistingSseTriggersAsync(connection, statusResource).ConfigureAwait(false);

        var request = new DltTriggerRequest
        {
            Resource = statusResource,
            TriggerCondition = new DltTriggerCondition { ConditionType = "OnChange" },
            Lifetime = VehicleUpdateTriggerLifetimeSeconds
        };
        var json = await PostSovdAsync(connection, VehicleUpdateTriggersEndpoint, request).ConfigureAwait(false);
        var trigger = Deserialize<DltTriggerResponse>(json, "Vehicle update trigger answer");
        return BuildAbsoluteUrl(connection, trigger.EventSource);
    }

    public IAsyncEnumerable<IVehicleUpdateStatus> StreamSseStatusAsync(ISovdConnection connection, string eventSourceUrl, CancellationToken cancellationToken = default) =>
        GetVehicleUpdateStatusStreamAsync(connection, eventSourceUrl, cancellationToken);

    /// <summary>
    /// Asks the vehicle for a report, then names the newest report in its report bulk-data.
    /// </summary>
    public async Task<IVehicleReportInfo> GenerateVehicleReportAsync(ISovdConnection connection)
    {
        // This call does not use ReadSovdAnswerAsync, because its fallback exception is
        // SovdVehicleReportGenerationFailedException rather than HttpCommunicationException. The
        // content is disposed before the report list is read.
        using (var content = ToJsonContent(new { }))
        {
            logService.Debug($"POST {GenerateVehicleReportEndpoint}");
            var response = await sovdHttpService.PostAsync(connection, GenerateVehicleReportEndpoint, content).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                var body = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
                var message = ExtractSovdError(body) ?? $"Failed to generate the vehicle report. Status: {response.StatusCode}";
                logService.Error($"{message}, Response: {body ?? string.Empty}");
                throw ExtractSovdException(body) ?? new SovdVehicleReportGenerationFailedException(message);
            }
        }

        var reports = await GetVehicleReportBulkDataItemsAsync(connection).ConfigureAwait(false);
        // A successful generation with no listed report is still a failure.
        if (reports.Count == 0)
        {
            throw new SovdVehicleReportBulkDataEmptyException();
        }

        // A report without a creation date sorts as DateTimeOffset.MinValue, so any dated report
        // beats it. OrderBy is stable, so among equal dates Last picks the one the server listed
        // last.
        var newest = reports.OrderBy(report => report.Creation_date ?? DateTimeOffset.MinValue).Last();
        return new VehicleReportInfo { ResourceName = newest.Id };
    }

    #endregion

    #region Certificates

    public async Task<ICertStatusInfo> GetCertificateStatusAsync(ISovdConnection connection)
    {
        var status = await GetSovdAsync<ResponseGetCertStatus>(connection, CertificateStatusEndpoint).ConfigureAwait(false);
        return mapperService.Map<ICertStatusInfo>(status);
    }

    /// <summary>
    /// Returns the answer and its body as the vehicle sent it.
    /// </summary>
    public async Task<(ForceCsrAllResponse Response, string ResponseBodyXml)> ForceGenerationCsrAllAsync(ISovdConnection connection)
    {
        var json = await PostSovdAsync(connection, ForceCsrAllEndpoint, new { }).ConfigureAwait(false);
        // The raw body is returned beside the parsed answer.
        return (Deserialize<ForceCsrAllResponse>(json, "Force CSR answer"), json);
    }

    public async Task<(ForceCsrForEcuResponse Response, string Soap)> ForceGenerationCsrForEcuAsync(ISovdConnection connection, string ecu)
    {
        var json = await PostSovdAsync(connection, string.Format(ForceCsrForEcuEndpointTemplate, Escape(ecu)), new { }).ConfigureAwait(false);
        return (Deserialize<ForceCsrForEcuResponse>(json, $"Force CSR answer of {ecu}"), json);
    }

    public async Task<BulkInstallationCertificatesResponse> ForceBulkInstallationCertificatesAsync(ISovdConnection connection, BulkInstallationCertificatesRequest request)
    {
        var json = await PostSovdAsync(connection, BulkInstallationCertificatesEndpoint, request).ConfigureAwait(false);
        return Deserialize<BulkInstallationCertificatesResponse>(json, "Certificate installation answer");
    }

    public async Task<RaAcksResponse> BulkInstallationCertificatesRaFeedbackAsync(ISovdConnection connection, RaAcksRequest request)
    {
        var json = await PostSovdAsync(connection, RaFeedbackEndpoint, request).ConfigureAwait(false);
        return Deserialize<RaAcksResponse>(json, "RA feedback answer");
    }

    #endregion

    #region Reset, time and factory

    public Task ResetNode(ISovdConnection connection, INodeName nodeName, NodeResetType resetType) =>
        PostSovdAsync(
            connection,
            string.Format(NodeResetEndpointTemplate, Escape(nodeName.ToString()!)),
            new ResetRequest { Reset_type = mapperService.Map<ResetType>(resetType) });

    /// <summary>
    /// Sets the vehicle's clock to the backend's UTC time.
    /// </summary>
    public async Task SetTimeAsync(ISovdConnection connection)
    {
        DateTime utcNow;
        try
        {
            var response = await backendHttpService.GetAsync(BackendUtcTimeEndpoint).ConfigureAwait(false);
            // A failure status throws HttpRequestException here, and the catch below wraps it with
            // the other read failures.
            response.EnsureSuccessStatusCode();
            var json = await response.ReadAsGzipStringAsync().ConfigureAwait(false);
            utcNow = Deserialize<UtcTimeResponse>(json, "Backend 'utctime' answer").ToDateTime();
        }
        catch (Exception ex) when (ex is not SovdSetTimeException)
        {
            throw new SovdSetTimeException("Failed to read the backend's UTC time.", ex);
        }

        try
        {
            // The round-trip "o" format with invariant culture keeps the text independent of the
            // machine's culture settings.
            await PutSovdAsync(connection, TimeEndpoint, new SetDateRequest { Date = utcNow.ToString("o", System.Globalization.CultureInfo.InvariantCulture) }).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is ExceptionBase or HttpRequestException)
        {
            throw new SovdSetTimeException("Failed to set the vehicle's time.", ex);
        }
    }

    public async Task SetWellKnownFactoryAsync(ISovdConnection connection, string wellKnownConfigUrl)
    {
        try
        {
            await PutSovdAsync(connection, WellKnownFactoryEndpoint, new WellKnownFactoryRequest { Url = wellKnownConfigUrl }).ConfigureAwait(false);
        }
        catch (Exception ex) when (ex is ExceptionBase or HttpRequestException)
        {
            throw new SovdSetWellKnownFactoryException("Failed to set the vehicle's well-known factory URL.", ex);
        }
    }

    #endregion
}
