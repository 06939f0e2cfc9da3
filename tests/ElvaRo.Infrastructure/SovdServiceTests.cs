using System.Net;
using System.Text;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces.Results;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate;
using ElvaRo.Core.ValueObjects.FaultAggregate.Iso15765;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.SovdAggregate;
using ElvaRo.Core.ValueObjects.ValueAggregate;
using ElvaRo.Infrastructure.Services;
using ElvaRo.SharedKernel.Exceptions;
using Xunit;

namespace Tests.Infrastructure;

/// <summary>
/// The SOVD client (SovdService over SovdHttpService and the SOVD mappings) against a handler that
/// plays the vehicle's SOVD server.
/// </summary>
public class SovdServiceTests
{
    private sealed class Vehicle(HttpStatusCode status, string body) : HttpMessageHandler
    {
        public List<(HttpRequestMessage Request, string? Body)> Requests { get; } = [];

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Requests.Add((request, request.Content is null ? null : await request.Content.ReadAsStringAsync(cancellationToken)));
            return new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private sealed class NoLog : ILogService
    {
        public void Trace(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Debug(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Info(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Warn(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
        public void Error(string message, string filePath = "", string memberName = "", int lineNumber = 0) { }
    }

    /// <summary>
    /// The access URL has no scheme. The token expires an hour from now, so it is still valid
    /// during the test.
    /// </summary>
    private static readonly ISovdConnection Connection = new SovdConnection
    {
        AccessUrl = "vehicle.test/sovd",
        SovdToken = new SovdToken { AccessToken = "tok", ExpiresAt = DateTime.UtcNow.AddHours(1) }
    };

    private static SovdService CreateService(Vehicle vehicle)
    {
        var log = new NoLog();
        // The constructor needs a backend client; every request checked here goes to the vehicle
        // handler.
        var backend = new BackendHttpService(new NoHeaders(), log, new BackendOptions { ApiEndpointUrl = "https://backend.test" });
        return new SovdService(log, new SovdHttpService(log, vehicle), backend, new ElvaRo.Core.Services.Serializer(), new MapperService(),
            new DownloadOptions { StorageDirectory = new DirectoryInfo(Path.GetTempPath()) });
    }

    private sealed class NoHeaders : IHeaderRepository
    {
        public void AddOrUpdate(ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader header) { }
        public void Delete() { }
        public ElvaRo.Core.ValueObjects.ProdComAggregate.IHeader Get() => new ElvaRo.Core.ValueObjects.ProdComAggregate.Header();
    }

    [Fact]
    public async Task GetVehicleFaults_SendsFilterAndFlags_AndReadsFaultsPerNode()
    {
        var vehicle = new Vehicle(HttpStatusCode.OK, """
            {
              "ok": [ { "node_id": "18.1.0", "data": { "faults": [
                { "code": "P012345", "display_code": "P0123-45", "ftb": "45", "doid": "D1",
                  "environment_data": { "extended_data": { "occurrence_counter": 3 } } } ] } } ],
              "not_ok": [ { "node_id": "24.2.0", "status_code": 504, "message": "timeout" } ]
            }
            """);

        // IncludeActive becomes status[aggregatedStatus]=failed; true and false set the extended
        // and snapshot data flags.
        var results = await CreateService(vehicle).GetVehicleFaultsAsync(Connection, FaultStatusFilter.IncludeActive, true, false);

        var (request, _) = Assert.Single(vehicle.Requests);
        Assert.Equal(HttpMethod.Get, request.Method);
        // The access URL has no scheme: https is put in front of it.
        Assert.Equal("https://vehicle.test/sovd/faults", request.RequestUri!.GetLeftPart(UriPartial.Path));
        // The query is compared unescaped because the brackets are percent-encoded in the URI.
        Assert.Equal("?status[aggregatedStatus]=failed&include-extended-data=true&include-snapshot-data=false", Uri.UnescapeDataString(request.RequestUri.Query));
        Assert.Equal("Bearer tok", request.Headers.GetValues("Authorization").Single());

        // One result per fault under "ok" plus one per node under "not_ok": 1 + 1 = 2.
        Assert.Equal(2, results.Count);
        var fault = Assert.IsType<Iso15765Fault>(results[0].Fault);
        Assert.Equal("D1", fault.Doid);
        Assert.Equal((NodeName)"18.1.0", fault.NodeId);
        // The ftb string "45" is read as hexadecimal: 0x45.
        Assert.Equal(0x45, fault.Dtc.FailureTypeByte);
        Assert.Equal(3, fault.FaultExtendedData!.OccurrenceCount);
        // A node that did not answer becomes an error result naming it.
        Assert.Null(results[1].Fault);
        Assert.Contains("24.2.0", results[1].Error!.Message);
    }

    [Fact]
    public async Task WriteNodeParameter_PutsTheValue_AndARefusalBecomesTheResultsError()
    {
        var vehicle = new Vehicle(HttpStatusCode.OK, "{}");

        // The parameter name contains a space.
        var written = await CreateService(vehicle).WriteNodeParameters(Connection, "18.1.0", "speed limit", new DoubleValue { Value = 80 });

        var (request, body) = Assert.Single(vehicle.Requests);
        Assert.Equal(HttpMethod.Put, request.Method);
        // The space is escaped as %20 in the path segment.
        Assert.Equal("https://vehicle.test/sovd/components/18.1.0/data/speed%20limit", request.RequestUri!.AbsoluteUri);
        Assert.Contains("80", body);
        Assert.Null(written.Error);
        // A successful write reports progress 100 and no error.
        Assert.Equal(100u, written.Progress);

        // A 409 answer with a SOVD error body does not throw; it becomes an ErrorResponseException
        // in the result.
        var refusing = new Vehicle(HttpStatusCode.Conflict, """{ "error_code": "error-response", "message": "ECU busy" }""");
        var refused = await CreateService(refusing).WriteNodeParameters(Connection, "18.1.0", "speed limit", new DoubleValue { Value = 80 });

        Assert.IsType<ErrorResponseException>(refused.Error);
        Assert.Contains("ECU busy", refused.Error!.Message);
    }

    [Fact]
    public async Task BroadcastParameters_ANodeThatFailedTheRead_IsNamedInTheFailedResult()
    {
        // The read of "speed" failed on one node. The result carries MissingParameterException and
        // a value entry naming that node.
        var vehicle = new Vehicle(HttpStatusCode.OK, """{ "parameters": [ { "id": "speed", "not_ok": [ { "node_id": "24.2.0" } ] } ] }""");

        var results = await CreateService(vehicle).GetBroadcastParametersAsync(Connection, ["speed"]);

        var result = Assert.Single(results);
        Assert.IsType<MissingParameterException>(result.Error);
        Assert.Equal((NodeName)"24.2.0", Assert.Single(result.Parameter!.ParameterValues!).NodeId);
    }

    [Fact]
    public async Task AnswerWithoutSovdError_ThrowsHttpCommunicationExceptionWithTheStatus()
    {
        // This body is not SOVD error JSON, so the 404 surfaces as an HttpCommunicationException.
        // Its inner HttpRequestException keeps the status.
        var vehicle = new Vehicle(HttpStatusCode.NotFound, "no such route");

        var error = await Assert.ThrowsAsync<HttpCommunicationException>(() => CreateService(vehicle).GetFaultByCodeAsync(Connection, "18.1.0", "P012345"));

        Assert.Equal(HttpStatusCode.NotFound, Assert.IsType<HttpRequestException>(error.InnerException).StatusCode);
        Assert.Equal("https://vehicle.test/sovd/components/18.1.0/faults/P012345", Assert.Single(vehicle.Requests).Request.RequestUri!.AbsoluteUri);
    }
}
