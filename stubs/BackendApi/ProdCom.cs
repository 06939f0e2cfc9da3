// Stand-in for the backend's prodcom/v3 calls (see Program.cs), computed from the request and two data files:
// concepts.json (the concept version and its concepts) and metadata.json (the ISO 14229 information of the units
// it knows, in the shape of the node information response; every entry that names a main software belongs to it).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace BackendApi;

public static partial class Program
{
    static JsonObject ReadData(string dataFolder, string name) =>
        JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, name)))!.AsObject();

    static partial void MapProdCom(RouteGroupBuilder api, string dataFolder)
    {
        var prodCom = api.MapGroup("/prodcom/v3");

        // Up to date (no concepts) when the client holds this version and as many concepts as it has.
        prodCom.MapGet("/concepts/loadconcepts", (string? conceptVersion, int? totalConceptsCount) =>
        {
            var data = ReadData(dataFolder, "concepts.json");
            var version = (string)data["conceptVersion"]!;
            var concepts = data["concepts"]!.AsArray();
            var upToDate = conceptVersion == version && totalConceptsCount == concepts.Count;
            var conceptsJson = upToDate ? "" : new JsonObject { ["concepts"] = concepts.DeepClone() }.ToJsonString();
            return Results.Json(new JsonObject
            {
                ["conceptsJson"] = conceptsJson,
                ["hash"] = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(conceptsJson))),
                ["conceptVersion"] = version,
                ["type"] = "LoadConcepts",
            });
        });

        prodCom.MapPost("/metadata/getnodeinformation", (JsonObject request, HttpRequest http) => Results.Json(new JsonObject
        {
            ["sessionId"] = http.Headers["x-dordera-session-id"].FirstOrDefault() ?? Guid.NewGuid().ToString(),
            ["iso14229Information"] = NodeInformation(ReadData(dataFolder, "metadata.json"), request["nodes"]?.AsArray() ?? []),
            ["type"] = "NodeInformation",
        }));

        // A key only for a main software and access level that the metadata holds.
        prodCom.MapPost("/key/calculatekey", (JsonObject request) =>
        {
            var partNumber = (string?)request["partNumber"];
            var accessLevel = (byte?)request["accessLevel"];
            var known = ReadData(dataFolder, "metadata.json")["securityData"]!.AsArray().Any(security =>
                (string?)security!["mainSoftware"] == partNumber &&
                security["accessLevels"]!.AsArray().Any(level => (byte)level! == accessLevel));
            if (!known || request["seed"] is null)
            {
                return Results.NotFound($"No security data for main software {partNumber}, access level {accessLevel}");
            }
            var seed = Convert.FromBase64String((string)request["seed"]!);
            return Results.Json(new JsonObject { ["key"] = Convert.ToBase64String(SeedKey.Key(seed, accessLevel!.Value)), ["type"] = "CalculateKey" });
        });

        // The URL names the upload below; an uploaded file is kept in the uploads folder beside the data.
        var uploads = Path.Combine(dataFolder, "uploads");
        prodCom.MapPost("/resource/getresourceurl", (JsonObject request, HttpRequest http) =>
        {
            var fileName = Path.GetFileName((string?)request["fileName"]);
            var resourceType = (string?)request["resourceType"];
            return string.IsNullOrWhiteSpace(fileName) || string.IsNullOrWhiteSpace(resourceType)
                ? Results.BadRequest("fileName and resourceType are required")
                : Results.Json(new JsonObject
                {
                    ["url"] = $"{http.Scheme}://{http.Host}{http.PathBase}/api/prodcom/v3/resource/upload/{resourceType}/{Uri.EscapeDataString(fileName)}",
                    ["fileName"] = fileName,
                });
        });
        prodCom.MapPost("/resource/upload/{resourceType}/{fileName}", async (string resourceType, string fileName, HttpRequest http) =>
        {
            var folder = Directory.CreateDirectory(Path.Combine(uploads, Path.GetFileName(resourceType)));
            await using var file = File.Create(Path.Combine(folder.FullName, Path.GetFileName(fileName)));
            await http.Body.CopyToAsync(file);
            return Results.Created();
        });
    }

    /// <summary>
    /// The metadata's ISO 14229 information for the main softwares, hardware and bootloaders of the requested nodes:
    /// bindings and security data of those main softwares, the parameters and routines they bind, and all shared
    /// lists (units, enums, formulas, physical dimensions).
    /// </summary>
    static JsonObject NodeInformation(JsonObject metadata, JsonArray nodes)
    {
        HashSet<string> PartNumbers(string member) =>
            nodes.Select(node => (string?)node?[member]).OfType<string>().ToHashSet();
        var mainSoftwares = PartNumbers("mainSoftware");
        JsonArray Select(string list, string member, HashSet<string> keep) =>
            new((metadata[list]?.AsArray() ?? []).Where(item => keep.Contains((string?)item![member] ?? "")).Select(item => item!.DeepClone()).ToArray());

        var information = metadata.DeepClone().AsObject();
        information["parameterBindings"] = Select("parameterBindings", "mainSoftware", mainSoftwares);
        information["routineBindings"] = Select("routineBindings", "mainSoftware", mainSoftwares);
        information["securityData"] = Select("securityData", "mainSoftware", mainSoftwares);
        information["hardwareInformations"] = Select("hardwareInformations", "partnumber", PartNumbers("mainHardware"));
        information["primaryBootloaderInformations"] = Select("primaryBootloaderInformations", "partnumber", PartNumbers("primaryBootloader"));
        HashSet<string> Codes(string list, string member) =>
            information[list]!.AsArray().Select(item => (string)item![member]!).ToHashSet();
        information["parameterMetadatas"] = Select("parameterMetadatas", "parameterCode", Codes("parameterBindings", "parameterCode"));
        information["routineMetadatas"] = Select("routineMetadatas", "routineCode", Codes("routineBindings", "routineCode"));
        return information;
    }
}
