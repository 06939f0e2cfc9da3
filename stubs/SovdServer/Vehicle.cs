// Part of the SOVD vehicle stand-in (see Program.cs): the vehicle's state, from its vehicle file and what the
// requests change, and the paths that answer from it.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;

namespace SovdServer;

internal sealed class Vehicle
{
    private const string SoftwarePackages = "vehicle-update-software-packages";
    private const string VehiclePackages = "vehicle-update-vehicle-packages";
    private const string VehicleReports = "vehicle-update-vehicle-reports";

    /// <summary>The lifetime (seconds) of a trigger whose request gives none.</summary>
    private const int DefaultTriggerLifetime = 3600;

    private readonly object gate = new();
    private readonly JsonObject file;
    private readonly Dictionary<string, JsonObject> updates = new();
    private readonly Dictionary<string, Execution> executions = new();
    private readonly Dictionary<string, JsonObject> updateTriggers = new();
    private readonly Dictionary<string, JsonObject> dltTriggers = new();
    private readonly Dictionary<string, List<JsonObject>> bulkData = new() { [SoftwarePackages] = [], [VehiclePackages] = [], [VehicleReports] = [] };
    private readonly List<Certificate> certificates;
    private readonly List<string> log = [];
    private readonly int stepMilliseconds;
    private TaskCompletionSource logged = NewSignal();
    private int nextId;

    public Vehicle(JsonObject file)
    {
        this.file = file;
        stepMilliseconds = (int?)file["execution_step_ms"] ?? 200;
        foreach (var update in file["updates"]?.AsArray() ?? [])
        {
            Register(update!.AsObject().DeepClone().AsObject());
        }

        certificates = (file["certificates"]?.AsArray() ?? []).Select(entry => new Certificate(entry!.AsObject())).ToList();
    }

    public string Vin => (string?)file["vin"] ?? string.Empty;

    public string ChassisId => (string?)file["chassis_id"] ?? string.Empty;

    public string Identification => (string?)file["identification"] ?? string.Empty;

    public static IResult Error(int status, string code, string message) =>
        Results.Json(new JsonObject { ["error_code"] = code, ["message"] = message }, statusCode: status);

    /// <summary>Adds a line to the vehicle's log, which apps/dlt/logs streams.</summary>
    public void Log(string line)
    {
        lock (gate)
        {
            log.Add($"{DateTime.UtcNow:O} SovdServer {line}\n");
            logged.SetResult();
            logged = NewSignal();
        }
    }

    public void Map(WebApplication app)
    {
        app.MapGet("functions/node-request", () => Results.Json(new JsonObject
        {
            ["vin"] = Vin,
            ["brand"] = (string?)file["brand"],
            ["chassis_id"] = ChassisId,
            ["nodes"] = file["nodes"]?.DeepClone(),
        }));

        MapTriggers(app, "apps/dlt/triggers", dltTriggers);
        app.MapGet("apps/dlt/logs", StreamLog);
        MapTriggers(app, "apps/vehicle-update/triggers", updateTriggers);
        app.MapGet("apps/vehicle-update/triggers/{id}/events", StreamStatus);

        app.MapGet("updates", () => { lock (gate) return Results.Json(new JsonObject { ["items"] = new JsonArray(updates.Keys.Select(id => (JsonNode)id).ToArray()) }); });
        app.MapGet("updates/{id}", (string id) => { lock (gate) return updates.TryGetValue(id, out var update) ? Results.Json(update.DeepClone()) : NoUpdate(id); });
        app.MapGet("updates/{id}/status", (string id) => { lock (gate) return executions.TryGetValue(id, out var execution) ? Results.Json(execution.Status.DeepClone()) : NoUpdate(id); });
        app.MapPost("updates/{id}/execute", Execute);
        app.MapPost("updates/actions/generate-sovd-vehicle-report", GenerateReport);

        app.MapGet("apps/vehicle-update/bulk-data", () => Results.Json(new JsonObject { ["items"] = new JsonArray(SoftwarePackages, VehiclePackages, VehicleReports) }));
        app.MapGet("apps/vehicle-update/bulk-data/{category}", (string category) =>
        {
            lock (gate)
                return bulkData.TryGetValue(category, out var items)
                    ? Results.Json(new JsonObject { ["items"] = new JsonArray(items.Select(item => item.DeepClone()).ToArray()) })
                    : Error(StatusCodes.Status404NotFound, "vendor-specific", $"No bulk-data category {category}.");
        });
        app.MapPost("apps/vehicle-update/bulk-data/{category}", Upload);

        app.MapPut("time", (JsonObject body) => Configure(body, "date", "time", value => DateTimeOffset.TryParse(value, out _)));
        app.MapPut("configurations/well-known-factory", (JsonObject body) => Configure(body, "url", "well-known factory", value => Uri.IsWellFormedUriString(value, UriKind.Absolute)));

        app.MapGet("certificates-status-for-installation", CertificateStatus);
        app.MapPost("certificates/actions/force-csr", () => ForceCsr(certificates.Select(c => c.Ecu).Distinct().ToList(), false));
        app.MapPost("components/{ecu}/certificates/actions/force-csr", (string ecu) => ForceCsr([ecu], true));
        app.MapPost("certificates/actions/bulk-installation", (JsonObject body) => Install(body));
        app.MapPost("certificates/actions/ra-feedback", (JsonObject body) => Acknowledge(body));
    }

    private static TaskCompletionSource NewSignal() => new(TaskCreationOptions.RunContinuationsAsynchronously);

    private static IResult NoUpdate(string id) => Error(StatusCodes.Status404NotFound, "vendor-specific", $"No update package {id}.");

    private static JsonObject Status(string phase, string status, int progress, string state, string? step) =>
        new() { ["phase"] = phase, ["status"] = status, ["progress"] = progress, ["step"] = step, ["state"] = state };

    private string NextId(string prefix) => $"{prefix}-{Interlocked.Increment(ref nextId)}";

    private void Register(JsonObject update)
    {
        var id = (string)update["id"]!;
        updates[id] = update;
        executions[id] = new Execution { Status = Status("prepare", "pending", 0, "registered", null) };
    }

    private void MapTriggers(WebApplication app, string path, Dictionary<string, JsonObject> triggers)
    {
        app.MapGet(path, () => { lock (gate) return Results.Json(new JsonObject { ["items"] = new JsonArray(triggers.Values.Select(t => t.DeepClone()).ToArray()) }); });
        app.MapPost(path, (JsonObject body) =>
        {
            if ((string?)body["resource"] is not { } resource)
            {
                return Error(StatusCodes.Status400BadRequest, "incomplete-request", "A trigger needs a resource.");
            }

            var id = NextId("trigger");
            var trigger = new JsonObject
            {
                ["id"] = id,
                ["observed_resource"] = resource,
                ["event_source"] = $"{path}/{id}/events",
                ["lifetime"] = (int?)body["lifetime"] is > 0 and var lifetime ? lifetime : DefaultTriggerLifetime,
                ["protocol"] = "sse",
                ["status"] = "active",
                ["trigger_condition"] = body["trigger_condition"]?.DeepClone(),
            };
            lock (gate) triggers[id] = trigger;
            return Results.Json(trigger.DeepClone(), statusCode: StatusCodes.Status201Created);
        });
        app.MapPut(path + "/{id}", (string id, JsonObject body) =>
        {
            lock (gate)
            {
                if (!triggers.TryGetValue(id, out var trigger)) return Error(StatusCodes.Status404NotFound, "vendor-specific", $"No trigger {id}.");
                trigger["lifetime"] = (int?)body["lifetime"] is > 0 and var lifetime ? lifetime : DefaultTriggerLifetime;
                return Results.Json(trigger.DeepClone());
            }
        });
        app.MapDelete(path + "/{id}", (string id) =>
        {
            lock (gate) return triggers.Remove(id) ? Results.NoContent() : Error(StatusCodes.Status404NotFound, "vendor-specific", $"No trigger {id}.");
        });
    }

    private async Task StreamLog(HttpContext context)
    {
        context.Response.ContentType = "text/plain";
        var sent = 0;
        try
        {
            while (true)
            {
                string[] lines;
                Task next;
                lock (gate)
                {
                    lines = log.Skip(sent).ToArray();
                    next = logged.Task;
                }

                sent += lines.Length;
                await context.Response.WriteAsync(string.Concat(lines), context.RequestAborted);
                await context.Response.Body.FlushAsync(context.RequestAborted);
                await next.WaitAsync(context.RequestAborted);
            }
        }
        catch (OperationCanceledException)
        {
            // The client closed the stream.
        }
    }

    /// <summary>The status of the update that the trigger observes, as an event at once and on each change, until it ends.</summary>
    private async Task StreamStatus(HttpContext context)
    {
        var triggerId = (string)context.Request.RouteValues["id"]!;
        Execution? execution = null;
        lock (gate)
        {
            if (updateTriggers.TryGetValue(triggerId, out var trigger) && Uri.TryCreate((string?)trigger["observed_resource"], UriKind.Absolute, out var resource))
            {
                var segments = resource.AbsolutePath.Split('/');
                var at = Array.LastIndexOf(segments, "updates");
                if (at >= 0 && at + 2 < segments.Length && segments[at + 2] == "status") executions.TryGetValue(Uri.UnescapeDataString(segments[at + 1]), out execution);
            }
        }

        if (execution is null)
        {
            await Error(StatusCodes.Status404NotFound, "vendor-specific", $"Trigger {triggerId} observes no update status.").ExecuteAsync(context);
            return;
        }

        context.Response.ContentType = "text/event-stream";
        try
        {
            while (true)
            {
                JsonObject status;
                Task next;
                lock (gate)
                {
                    status = execution.Status;
                    next = execution.Changed.Task;
                }

                await context.Response.WriteAsync($"data: {status.ToJsonString()}\n\n", context.RequestAborted);
                await context.Response.Body.FlushAsync(context.RequestAborted);
                if ((string?)status["status"] is "completed" or "failed") return;
                await next.WaitAsync(context.RequestAborted);
            }
        }
        catch (OperationCanceledException)
        {
            // The client closed the stream.
        }
    }

    private IResult Execute(string id)
    {
        lock (gate)
        {
            if (!executions.TryGetValue(id, out var execution)) return NoUpdate(id);
            if ((string?)execution.Status["status"] == "inProgress")
            {
                return Error(StatusCodes.Status409Conflict, "update-execution-in-progress", $"Update package {id} is being executed.");
            }

            Set(execution, Status("execute", "inProgress", 0, "executing", "starting"));
        }

        _ = RunExecution(id);
        return Results.Accepted();
    }

    /// <summary>Installs the package step by step: executing, installing, then deployed and completed.</summary>
    private async Task RunExecution(string id)
    {
        Execution execution;
        string name;
        lock (gate)
        {
            execution = executions[id];
            name = (string?)updates[id]["update_name"] ?? id;
        }

        for (var progress = 25; progress < 100; progress += 25)
        {
            await Task.Delay(stepMilliseconds);
            lock (gate) Set(execution, Status("execute", "inProgress", progress, progress < 50 ? "executing" : "installing", $"installing {name}"));
        }

        await Task.Delay(stepMilliseconds);
        lock (gate) Set(execution, Status("execute", "completed", 100, "deployed", $"{name} deployed"));
        Console.WriteLine($"update {id} completed");
    }

    private static void Set(Execution execution, JsonObject status)
    {
        execution.Status = status;
        execution.Changed.SetResult();
        execution.Changed = NewSignal();
    }

    /// <summary>Writes a report of the vehicle's nodes and update states into the reports' bulk-data.</summary>
    private IResult GenerateReport()
    {
        lock (gate)
        {
            var report = new JsonObject
            {
                ["vin"] = Vin,
                ["nodes"] = file["nodes"]?.DeepClone(),
                ["updates"] = new JsonObject(executions.Select(e => KeyValuePair.Create(e.Key, (JsonNode?)e.Value.Status.DeepClone()))),
            };
            var id = $"sovd-vehicle-report-{bulkData[VehicleReports].Count + 1}.json";
            bulkData[VehicleReports].Add(Descriptor(id, "application/json", Encoding.UTF8.GetByteCount(report.ToJsonString())));
            Console.WriteLine($"report {id} generated");
            return Results.Json(new JsonObject { ["id"] = id });
        }
    }

    private static JsonObject Descriptor(string id, string mimetype, long size) =>
        new() { ["id"] = id, ["mimetype"] = mimetype, ["size"] = size, ["creation_date"] = DateTimeOffset.UtcNow.ToString("O") };

    /// <summary>Takes a file into a bulk-data category when its SHA-256 is the one given; a vehicle package becomes an update package.</summary>
    private async Task<IResult> Upload(string category, HttpRequest request)
    {
        if (category is not (SoftwarePackages or VehiclePackages))
        {
            return Error(StatusCodes.Status405MethodNotAllowed, "vendor-specific", $"Nothing can be uploaded to {category}.");
        }

        var form = await request.ReadFormAsync();
        if (form.Files["file"] is not { } upload)
        {
            return Error(StatusCodes.Status400BadRequest, "incomplete-request", "The upload has no file.");
        }

        await using var content = upload.OpenReadStream();
        var sha256 = Convert.ToHexString(await SHA256.HashDataAsync(content));
        if (!string.Equals(sha256, form["sha256"], StringComparison.OrdinalIgnoreCase))
        {
            return Error(StatusCodes.Status400BadRequest, "invalid-signature", $"The SHA-256 of {upload.FileName} is {sha256}, not {form["sha256"]}.");
        }

        var id = upload.FileName;
        lock (gate)
        {
            bulkData[category].Add(Descriptor(id, upload.ContentType, upload.Length));
            if (category == VehiclePackages)
            {
                id = Path.GetFileNameWithoutExtension(upload.FileName);
                Register(new JsonObject { ["id"] = id, ["update_name"] = upload.FileName, ["origins"] = new JsonArray("Proximity"), ["size"] = upload.Length });
            }
        }

        Console.WriteLine($"received {category}/{upload.FileName} ({upload.Length} bytes)");
        return Results.Json(new JsonObject { ["id"] = id });
    }

    private IResult Configure(JsonObject body, string member, string what, Func<string, bool> valid)
    {
        if ((string?)body[member] is not { } value || !valid(value))
        {
            return Error(StatusCodes.Status400BadRequest, "incomplete-request", $"No valid {member} given.");
        }

        lock (gate) file[member] = value;
        Console.WriteLine($"{what} set to {value}");
        return Results.NoContent();
    }

    private IResult CertificateStatus()
    {
        lock (gate)
            return Results.Json(new JsonObject
            {
                ["id"] = "certificates-status-for-installation",
                ["version"] = (string?)file["certificates_version"] ?? "1",
                ["data"] = new JsonArray(certificates.Select(c => (JsonNode)new JsonObject
                {
                    ["ecu"] = c.Ecu,
                    ["tenant"] = c.Tenant,
                    ["certificate_type"] = (string?)c.Entry["certificate_type"],
                    ["status"] = c.Serial is null ? "nok" : "ok",
                    ["operating_environment"] = (string?)c.Entry["operating_environment"],
                    ["additional_status_info"] = new JsonObject { ["status_message"] = c.Message, ["retries"] = 0 },
                }).ToArray()),
            });
    }

    /// <summary>A new key and certificate signing request for each tenant of the ECUs, grouped by ECU.</summary>
    private IResult ForceCsr(IReadOnlyList<string> ecus, bool oneEcu)
    {
        lock (gate)
        {
            var entries = ecus.Select(ecu => new JsonObject
            {
                ["ecu"] = ecu,
                ["tenants"] = new JsonArray(certificates.Where(c => c.Ecu == ecu).Select(c => (JsonNode)new JsonObject
                {
                    ["response"] = new JsonObject { ["csrs"] = new JsonArray(new JsonObject { ["csr"] = c.NewSigningRequest(Vin) }) },
                }).ToArray()),
            }).ToList();
            if (entries.Any(entry => entry["tenants"]!.AsArray().Count == 0))
            {
                return Error(StatusCodes.Status404NotFound, "vendor-specific", "An ECU holds no certificates.");
            }

            Console.WriteLine($"CSRs generated for {string.Join(", ", ecus)}");
            return Results.Json(oneEcu ? entries[0] : new JsonObject { ["ecus"] = new JsonArray(entries.ToArray<JsonNode>()) });
        }
    }

    /// <summary>Installs each certificate whose public key is that of its request's key, with a signed acknowledgement.</summary>
    private IResult Install(JsonObject body)
    {
        lock (gate)
        {
            var feedback = new JsonArray();
            foreach (var item in body["certificates"]?.AsArray() ?? [])
            {
                var requestId = (string?)item?["request_id"];
                var certificate = certificates.FirstOrDefault(c => c.RequestId == requestId && requestId != null);
                var installed = certificate?.Install((string?)item?["certificate_data"]);
                feedback.Add(installed ?? new JsonObject { ["request_id"] = requestId, ["acknowledgement_result_enum"] = 1 });
                if (installed != null) Console.WriteLine($"certificate installed for {certificate!.Ecu} {certificate.Tenant}");
            }

            return Results.Json(new JsonObject { ["installation_feedback"] = feedback });
        }
    }

    private IResult Acknowledge(JsonObject body)
    {
        lock (gate)
        {
            var acknowledged = 0;
            foreach (var ack in body["ra_acks"]?.AsArray() ?? [])
            {
                if (certificates.FirstOrDefault(c => c.RequestId == (string?)ack?["request_id"] && c.Serial != null) is not { } certificate) continue;
                certificate.Message = $"installed, renewal check in {(int?)ack!["time_until_renewal_check_in_seconds"] ?? 0} s";
                acknowledged++;
            }

            return Results.Json(new JsonObject { ["acknowledged"] = acknowledged });
        }
    }

    private sealed class Execution
    {
        public required JsonObject Status { get; set; }

        public TaskCompletionSource Changed { get; set; } = NewSignal();
    }

    /// <summary>One certificate slot of an ECU's tenant: its key, pending request and installed certificate.</summary>
    private sealed class Certificate(JsonObject entry)
    {
        private ECDsa? key;

        public JsonObject Entry => entry;

        public string Ecu => (string?)entry["ecu"] ?? string.Empty;

        public string Tenant => (string?)entry["tenant"] ?? string.Empty;

        public string? RequestId { get; private set; }

        public string? Serial { get; private set; }

        public string Message { get; set; } = "no certificate installed";

        public JsonObject NewSigningRequest(string vin)
        {
            key?.Dispose();
            key = ECDsa.Create(ECCurve.NamedCurves.nistP256);
            var request = new CertificateRequest(new X500DistinguishedName($"CN={Ecu} {Tenant}, SERIALNUMBER={vin}"), key, HashAlgorithmName.SHA256);
            var der = request.CreateSigningRequest();
            RequestId = Guid.NewGuid().ToString("N");
            Message = "certificate signing request generated";
            return new JsonObject
            {
                ["request_id"] = RequestId,
                ["certificate_signing_request"] = Convert.ToBase64String(der),
                ["root_certificate_subject_key_identifier"] = (string?)entry["root_certificate_subject_key_identifier"],
                ["endorsement_public_key"] = Convert.ToBase64String(key.ExportSubjectPublicKeyInfo()),
                ["reason_for_requesting_certificate"] = "production",
                ["csr_timestamp"] = DateTimeOffset.UtcNow.ToString("O"),
                ["endorsement_signature"] = Convert.ToBase64String(key.SignData(der, HashAlgorithmName.SHA256)),
                ["endorsement_signature_algorithm"] = "ecdsa-with-SHA256",
            };
        }

        /// <summary>The installation feedback, or null when the PEM chain's first certificate is not for this slot's key.</summary>
        public JsonObject? Install(string? pem)
        {
            if (key is null || string.IsNullOrWhiteSpace(pem)) return null;
            var chain = new X509Certificate2Collection();
            try
            {
                chain.ImportFromPem(pem);
            }
            catch (CryptographicException)
            {
                return null;
            }

            using var publicKey = chain.Count > 0 ? chain[0].GetECDsaPublicKey() : null;
            if (publicKey is null || !publicKey.ExportSubjectPublicKeyInfo().AsSpan().SequenceEqual(key.ExportSubjectPublicKeyInfo())) return null;
            Serial = chain[0].SerialNumber;
            Message = "installed";
            var authorityKey = chain[0].Extensions.OfType<X509AuthorityKeyIdentifierExtension>().FirstOrDefault()?.KeyIdentifier;
            return new JsonObject
            {
                ["request_id"] = RequestId,
                ["certificate_serial_number"] = Serial,
                ["authority_key_identifier"] = authorityKey is { } id ? Convert.ToHexString(id.Span) : null,
                ["ack_signature"] = Convert.ToBase64String(key.SignData(Encoding.ASCII.GetBytes(Serial), HashAlgorithmName.SHA256)),
                ["ack_signature_algorithm"] = "ecdsa-with-SHA256",
                ["acknowledgement_result_enum"] = 0,
            };
        }
    }
}
