// The backend stand-in's offiser/v1/offline (see Program.cs). prepare packs, for the chassis of the request, an
// offline package (a zip holding offline.json: per chassis its package id, chassis and, as the stand-in keeps no
// recorded exchanges, no files or resources) into <data>/filedist, where filedist/v1 serves it, and answers its
// file id and size. confirm/download lists as failed each package that was not prepared here; report takes
// the usage reports of a prepared package only.
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Text.Json.Nodes;

namespace BackendApi;

public static partial class Program
{
    static partial void MapOffiser(RouteGroupBuilder api, string dataFolder)
    {
        var packages = new ConcurrentDictionary<Guid, DateTime>();

        api.MapPost("/offiser/v1/offline/prepare", (JsonObject request) =>
        {
            var packageId = Guid.NewGuid();
            var offline = new JsonObject();
            foreach (var info in request["preparationInfos"]!.AsArray())
            {
                var chassis = info!["chassisId"]!.AsObject();
                offline[$"{(string?)chassis["series"],-5}{((string?)chassis["number"] ?? "0").PadLeft(6, '0')}"] = new JsonObject
                {
                    ["offiserPackageId"] = packageId,
                    ["chassisId"] = chassis.DeepClone(),
                    ["files"] = new JsonArray(),
                    ["resources"] = new JsonArray(),
                };
            }

            var fileId = $"offline-{packageId}.zip";
            var file = Path.Combine(Directory.CreateDirectory(Path.Combine(dataFolder, "filedist")).FullName, fileId);
            using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(zip.CreateEntry("offline.json").Open()))
                writer.Write(offline.ToJsonString());
            packages[packageId] = DateTime.UtcNow;

            return Results.Json(new
            {
                offiserPackageId = packageId,
                errors = Array.Empty<object>(),
                fileResponse = new
                {
                    fileId,
                    size = new FileInfo(file).Length,
                    expirationDateUtc = DateTime.UtcNow.AddDays(1),
                    isZipped = true,
                },
            });
        });

        api.MapPost("/offiser/v1/offline/confirm/download", (JsonObject request) =>
        {
            var failed = request["packages"]!.AsArray()
                .Where(package => !packages.ContainsKey((Guid)package!["id"]!))
                .Select(package => new JsonObject { ["id"] = package!["id"]!.DeepClone(), ["chassisId"] = package["chassisId"]?.DeepClone(), ["reason"] = "Package not prepared" })
                .ToList();
            return Results.Json(new { success = failed.Count == 0, failedOffiserPackages = failed });
        });

        api.MapPost("/offiser/v1/offline/report", (JsonObject request) =>
            Guid.TryParse((string?)request["offiserPackageId"], out var packageId) && packages.ContainsKey(packageId)
                ? Results.Ok() : Results.NotFound());
    }
}
