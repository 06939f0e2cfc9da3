/*
 * Downloads concept definitions and writes each one as its own JSON file in a "Concepts" subfolder
 * of the configured directory. It also keeps a client version in a text file beside those files.
 * DownloadConcepts reads the stored version and counts the existing JSON files, then passes both
 * to the subclass's LoadConceptsAsync. It then writes every received concept, deletes files for
 * concepts no longer sent and saves the version from the response. Each helper rebuilds the same
 * folder path from the options, and AreConceptsDownloaded reports whether the last run that
 * received data finished without an exception.
 */
using Newtonsoft.Json.Linq;

using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.ArchitectureAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;

using ProdComOnline.Types.Features.Concepts;

namespace ElvaRo.Core.ActorModel.Services.Concept;

internal abstract class ConceptServiceBase : IConceptService
{
    #region Constants

    /// <summary>
    /// Relative endpoint for loading concepts; the offline subclass uses it as the query URI for
    /// stored packages.
    /// </summary>
    protected const string RelativePath = "prodcom/v3/concepts/loadconcepts";

    private readonly DownloadOptions options;
    /// <summary>
    /// Written and returned when no version file exists; a stored 0 also stops DownloadConcepts
    /// from deleting stale files.
    /// </summary>
    private readonly long DefaultConceptVersion = 0L;

    #endregion Constants

    protected readonly ILogService LogService;
    protected readonly ISerializer Serializer;

    protected ConceptServiceBase(ILogService logService, ISerializer serializer, DownloadOptions options)
    {
        this.options = options;
        LogService = logService;
        Serializer = serializer;
    }

    /// <summary>
    /// Set true only after a run writes concepts and saves the version, and false when the run
    /// throws; an empty response leaves it unchanged.
    /// </summary>
    public bool AreConceptsDownloaded { get; protected set; }

    /// <summary>
    /// Catches every exception, so callers never see an error; failures show up only in the log and
    /// in AreConceptsDownloaded.
    /// </summary>
    public async Task DownloadConcepts(
        string userLanguage,
        IChassisIdentifier chassisIdentifier)
    {
        LogService.Info("Starting to download concepts.");
        var sw = System.Diagnostics.Stopwatch.StartNew();
        try
        {
            string conceptDirectory = Path.Combine(options.ConceptsDirectory.FullName, "Concepts");
            LogService.Info($"conceptDirectory: {conceptDirectory}");

            if (!Directory.Exists(conceptDirectory))
                Directory.CreateDirectory(conceptDirectory);

            // Reads the version file or creates one; text that is not a number makes long.Parse
            // throw, and the outer catch ends the run.
            var clientVersion = await GetClientConceptVersion();
            // Counted before anything is written, so the number covers files left by earlier runs,
            // stale ones included.
            var totalConceptsCount = await GetClientConceptCount(conceptDirectory);
            var response = await LoadConceptsAsync(userLanguage, chassisIdentifier, clientVersion, totalConceptsCount);

            // On a null response or blank JSON, returns early without touching files, the version
            // or AreConceptsDownloaded.
            if (string.IsNullOrWhiteSpace(response?.ConceptsJson))
            {
                LogService.Warn("No concepts were received in the response from ProdCom-Online. Client version matches with Server version.");
                return;
            }

            int writtenConceptsCount = 0;
            var jsonConceptData = JObject.Parse(response.ConceptsJson);
            // The response must contain a "concepts" property; without it this line throws and the
            // whole run fails.
            var concepts = jsonConceptData["concepts"]!.Children();
            LogService.Info($"{concepts.Count()} Concepts received, Writing  Concepts into folder: {conceptDirectory}");

            using var cancellationTokenSource = new CancellationTokenSource();
            // Names are compared case-insensitively, so a received "Engine" keeps a file named
            // "engine.json" when stale files are deleted.
            var writtenConceptNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            foreach (var concept in concepts)
            {
                try
                {
                    var conceptName = concept["conceptName"]!.Value<string>();

                    // Throws for names that resolve outside the folder; the catch below logs the
                    // error and skips that concept without counting it.
                    var conceptFile = GetConceptFilePath(conceptDirectory, conceptName);

                    if (conceptName is not null)
                    {
                        // The name is added before the file is written, so a concept whose write
                        // fails still keeps its older file from being deleted as stale.
                        writtenConceptNames.Add(conceptName);
                    }

                    // FileMode.Create overwrites the existing file for the same concept, and each
                    // concept is written unindented.
                    using (var stream = new FileStream(conceptFile, FileMode.Create, FileAccess.Write, FileShare.None))
                    using (var textWriter = new StreamWriter(stream))
                    using (var jsonWriter = new Newtonsoft.Json.JsonTextWriter(textWriter)
                    {
                        Formatting = Newtonsoft.Json.Formatting.None
                    })
                    {
                        await concept.WriteToAsync(jsonWriter, cancellationTokenSource.Token);
                        await jsonWriter.FlushAsync(cancellationTokenSource.Token);
                    }

                    writtenConceptsCount++;
                }
                catch (Exception exception)
                {
                    LogService.Warn($"Writing Concept {concept["conceptName"]?.Value<string>()} failed: {exception.CreateReport()}");
                }
            }

            LogService.Info($"{writtenConceptsCount} Concepts written.");

            /*
                If the 'clientVersion' from GetClientConceptVersion() == 0, then, this is the first time running after a new version installation
                Update the clientVersion to newest server version downloaded
            */
            if (clientVersion != 0L && clientVersion == long.Parse(response.ConceptVersion))
            {
                // Because && short-circuits, the response version is parsed only when the stored
                // version is nonzero; text that is not a number then throws and fails the run
                // before the version is saved. Example: stored 5 with response "5" deletes stale
                // files, while stored 5 with response "6" keeps every file.
                CheckAndDeleteStaleConceptFiles(conceptDirectory, writtenConceptNames);
            }
            // Saved only after the writes, so a run that throws earlier keeps the old version and
            // the next run asks again with it.
            await UpdateClientVersion(response.ConceptVersion);

            LogService.Debug($"Concepts saved to '{conceptDirectory}'");

            AreConceptsDownloaded = true;
            LogService.Debug($"Download status has been set to : {AreConceptsDownloaded}");
        }
        catch (Exception exception)
        {
            AreConceptsDownloaded = false;
            LogService.Error($"Error in DownloadConcepts: {exception.CreateReport()}");
        }
        finally
        {
            sw.Stop();
            LogService.Info($"Finished downloading concepts. Total time taken: {sw.Elapsed}");
        }
    }

    /// <summary>
    /// Implemented once per connectivity mode; it receives the stored version and the local JSON
    /// file count, and a null result makes the caller stop early.
    /// </summary>
    protected abstract Task<ILoadConceptsResponse?> LoadConceptsAsync(
        string userLanguage,
        IChassisIdentifier chassisIdentifier,
        long conceptVersion,
        int totalConceptsCount);

    private async Task UpdateClientVersion(string newVersion)
    {
        // A blank version leaves the existing file as it is, so the next run sends the previous
        // version again.
        if (string.IsNullOrWhiteSpace(newVersion))
        {
            LogService.Info("Skipped Updating client concept version.");
            return;
        }

        LogService.Info("Updating client concept version.");

        string conceptVersionFilePath = GetClientConceptVersionFilePath();

        // Save the new version to the file
        await File.WriteAllTextAsync(conceptVersionFilePath, newVersion);

        LogService.Info($"Client concept version updated and saved to {conceptVersionFilePath}");
    }

    private async Task<long> GetClientConceptVersion()
    {
        LogService.Info("Retrieving client concept version.");
        string conceptVersionFilePath = GetClientConceptVersionFilePath();

        if (File.Exists(conceptVersionFilePath))
        {
            LogService.Info("Found existing client concept version file.");
            var conceptVersion = await File.ReadAllTextAsync(conceptVersionFilePath);
            LogService.Info($"Client concept version loaded from file: {conceptVersion}");
            return long.Parse(conceptVersion);
        }
        else
        {
            LogService.Info("Client concept version file not found. Generating new concept version.");
            // With no file, writes "0" and returns 0, which DownloadConcepts treats as a first
            // run.
            return await GenerateAndSaveNewConceptVersion(conceptVersionFilePath);
        }
    }

    /// <summary>
    /// Counts only the *.json files directly inside the concepts folder, so the version .txt file
    /// is not included.
    /// </summary>
    private async Task<int> GetClientConceptCount(string conceptVersionFilePath)
    {
        string conceptDirectory = Path.Combine(options.ConceptsDirectory.FullName, "Concepts");

        // Count the number of files in the concept directory
        return Directory.GetFiles(conceptDirectory, "*.json").Length;
    }

    private async Task<long> GenerateAndSaveNewConceptVersion(string conceptVersionFilePath)
    {
        string conceptDirectory = Path.Combine(options.ConceptsDirectory.FullName, "Concepts");

        if (!Directory.Exists(conceptDirectory))
            Directory.CreateDirectory(conceptDirectory);

        await File.WriteAllTextAsync(conceptVersionFilePath, DefaultConceptVersion.ToString());
        LogService.Info($"New client concept version saved to {conceptVersionFilePath}.");

        return DefaultConceptVersion;
    }

    /// <summary>
    /// Adds a trailing separator to the folder before the prefix check, so a sibling folder such as
    /// "ConceptsOld" cannot pass as being inside "Concepts". Example: the name "../x" resolves to
    /// "x.json" in the parent folder, fails StartsWith and throws.
    /// </summary>
    private static string GetConceptFilePath(string conceptDirectory, string? conceptName)
    {
        var baseDirectory = Path.GetFullPath(conceptDirectory);
        if (!Path.EndsInDirectorySeparator(baseDirectory))
            baseDirectory += Path.DirectorySeparatorChar;

        var conceptFile = Path.GetFullPath(Path.Combine(baseDirectory, conceptName + ".json"));
        if (!conceptFile.StartsWith(baseDirectory, StringComparison.OrdinalIgnoreCase))
            throw new InvalidOperationException($"Concept name '{conceptName}' resolves outside of '{conceptDirectory}'.");

        return conceptFile;
    }

    /// <summary>
    /// Deletes every *.json file whose name without extension is not among the names just received;
    /// a failed deletion is logged and the loop moves on to the next file.
    /// </summary>
    private void CheckAndDeleteStaleConceptFiles(string conceptDirectory, HashSet<string> writtenConceptNames)
    {
        var staleFiles = Directory.GetFiles(conceptDirectory, "*.json")
            .Where(f => !writtenConceptNames.Contains(Path.GetFileNameWithoutExtension(f)));

        if (staleFiles.Any())
        {
            LogService.Warn($"{staleFiles.Count()} Stale concept files found.");

            foreach (var file in staleFiles)
            {
                try
                {
                    File.Delete(file);
                    LogService.Info($"Deleted stale concept file: {Path.GetFileName(file)}");
                }
                catch (Exception exception)
                {
                    LogService.Warn($"Failed to delete stale concept file '{Path.GetFileName(file)}': {exception.CreateReport()}");
                }
            }
        }
    }

    /// <summary>
    /// Returns the full path to the txt file that holds the
    /// Client Version of concept. The concept directory
    /// gets created if it doesn't exist.
    /// </summary>
    private string GetClientConceptVersionFilePath()
    {
        string conceptDirectory = Path.Combine(options.ConceptsDirectory.FullName, "Concepts");

        if (!Directory.Exists(conceptDirectory))
            Directory.CreateDirectory(conceptDirectory);

        // The version is kept in a .txt file, so the count in GetClientConceptCount and the
        // stale-file filter both ignore it.
        return Path.Combine(conceptDirectory, "clientConceptVersion.txt");
    }
}
