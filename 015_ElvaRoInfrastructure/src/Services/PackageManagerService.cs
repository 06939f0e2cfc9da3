/*
 * Stores offline packages per chassis under a PackageStorage folder, encrypting files with AES
 * keys that are wrapped by platform RSA keys named after the chassis. PrepareOffline runs a
 * four-step pipeline. It requests metadata from the Offiser service, downloads and unzips the
 * metadata archive while re-encrypting its entries, and downloads shared resources. It then moves
 * each chassis's bodies into its own folder with an encrypted index.json and confirms the
 * download, or unconfirms it on failure. GetStoredPackages and GetStoredResources read the index
 * back, decrypting bodies and filtering them through query matching. SaveReport and SendReport
 * write numbered encrypted reports, upload them and delete the package. Files with a key header
 * start with 256 bytes of wrapped AES key and 256 bytes of wrapped IV, followed by AES-CBC
 * ciphertext.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Akka.Util.Internal;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Core.ValueObjects.FileAggregate;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.PackageAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;
using ElvaRo.Infrastructure.Domain.Offiser;
using ElvaRo.Infrastructure.Domain.PackageManager;
using ElvaRo.Infrastructure.Interfaces;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Infrastructure.Services;

/// <summary>
/// All persistent state lives in the storage folder on disk; the fields are assigned once in the
/// constructor and never replaced.
/// </summary>
internal class PackageManagerService : IPackageManagerService
{
    /// <summary>
    /// GetOfflineMetadata expects this file directly inside each chassis folder and unwraps its
    /// keys with the platform key named after that folder.
    /// </summary>
    private const string IndexFileName = "index.json";

    private readonly IOffiserService offiserService;
    private readonly IFidoService fidoService;
    private readonly IEdgeServiceFactory edgeServiceFactory;
    private readonly IMapperService mapperService;
    private readonly ILogService logService;
    private readonly ISerializer serializer;
    /// <summary>
    /// Root of the chassis folders, StorageDirectory/PackageStorage. Resource file names are
    /// resolved against its parent, StorageDirectory itself, so resources sit outside the chassis
    /// folders and can be listed by several chassis.
    /// </summary>
    private readonly DirectoryInfo storageFolder;
    /// <summary>
    /// Used both as the subfolder inside a chassis folder and as the report file prefix, giving
    /// paths like &lt;chassis&gt;/Report/Report_3.json.
    /// </summary>
    private readonly string reportFolderName;
    /// <summary>
    /// Supplies the named CNG keys, looked up by chassis string or TestKey, that wrap and unwrap
    /// every stored AES key and IV.
    /// </summary>
    private readonly IPlatformKeyProvider platformKeyProvider;

    /// <summary>
    /// Validates every dependency and runs the startup decryption check. The storage folder is not
    /// created here; only PersistOfflinePackagesIntoFiles creates it.
    /// </summary>
    public PackageManagerService(IOffiserService offiserService,
        IFidoService fidoService,
        IEdgeServiceFactory edgeServiceFactory,
        IMapperService mapperService,
        ILogService logService,
        ISerializer serializer,
        DownloadOptions downloadOptions, 
        IPlatformKeyProvider platformKeyProvider)
    {
        ArgumentNullException.ThrowIfNull(offiserService);
        ArgumentNullException.ThrowIfNull(fidoService);
        ArgumentNullException.ThrowIfNull(edgeServiceFactory);
        ArgumentNullException.ThrowIfNull(mapperService);
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(serializer);
        ArgumentNullException.ThrowIfNull(downloadOptions);
        ArgumentNullException.ThrowIfNull(platformKeyProvider);

        this.offiserService = offiserService;
        this.fidoService = fidoService;
        this.edgeServiceFactory = edgeServiceFactory;
        this.mapperService = mapperService;
        this.logService = logService;
        this.serializer = serializer;
        this.platformKeyProvider = platformKeyProvider;

        storageFolder
            = new DirectoryInfo(Path.Combine(downloadOptions.StorageDirectory.FullName, "PackageStorage"));
        
        // Startup check: every index.json that cannot be decrypted with the TPM key named after
        // its folder causes that folder to be deleted. A missing or different platform key
        // therefore wipes the stored packages. Any exception other than DecryptionException or a
        // CryptographicException from unwrapping the keys, such as an index shorter than 512
        // bytes, propagates out of the constructor.
        if (storageFolder.Exists)
        {
            // The search is recursive, so an index.json nested at any depth is checked too, using
            // its own parent folder's name as the key name.
            storageFolder.GetFiles(PackageManagerService.IndexFileName, SearchOption.AllDirectories)
                .ForEach(file =>
                {
                    try
                    {
                        var encryptedBytes       = File.ReadAllBytes(file.FullName);
                        this.ReadKeys(file.Directory.Name, encryptedBytes, out var aesKey, out var aesIv);
                    
                        // Decryption that succeeds but yields blank text counts as a failure as
                        // well.
                        if (string.IsNullOrWhiteSpace(this.DecryptFile(file.FullName, encryptedBytes, aesKey, aesIv, true)))
                        {
                            logService.Warn("Package could NOT be decrypted '" + file.Directory.Name + "' 🤦.");
                            Directory.Delete(file.Directory.FullName, true);
                        }
                    }
                    catch (Exception exception) when (exception is DecryptionException or CryptographicException)
                    {
                        logService.Warn("Package could NOT be decrypted '" + file.Directory.Name + "' 🤦.");
                        Directory.Delete(file.Directory.FullName, true);
                    }
                });
        }

        reportFolderName = "Report";
    }

    /// <summary>
    /// Arguments are validated eagerly, but all work is deferred until subscription, and each
    /// subscriber reruns the whole pipeline against the services. The subscriber receives progress
    /// snapshots, then OnCompleted, or OnError after rollback.
    /// </summary>
    public IObservable<IPrepareOfflineOutput> PrepareOffline(IHeader header,
        IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs)
    {
        ArgumentNullException.ThrowIfNull(prepareOfflineInputs);

        // Empty input is rejected because the first input supplies the chassis id and key name for
        // the shared metadata below.
        if (prepareOfflineInputs.Count == 0)
        {
            throw new ArgumentException("prepareOfflineInputs can NOT be Empty.");
        }

        // The lambda returns Disposable.Empty, so disposing a subscription does not stop an
        // operation that is already running.
        return Observable.Create<IPrepareOfflineOutput>(async observer =>
        {
            // Declared outside the try so the catch can tell whether the Offiser call succeeded
            // and an unconfirm must be sent.
            PrepareOfflineResponse? offiserResponse = null;
            // Set just before persisting, so a failure during or after writing chassis folders
            // triggers folder rollback, while earlier failures leave existing chassis folders
            // untouched.
            var persistStarted = false;
            try
            {
                prepareOfflineInputs.ForEach(input =>
                {
                    // Fresh ids are written onto the caller's package objects;
                    // RetrieveOfflinePackagesInformation later joins metadata files to these
                    // packages by the ids' string form.
                    input.Packages.ForEach(package => { package.Id = Guid.NewGuid(); });
                });

                // Only the first input's chassis is used for the progress context and as the key
                // name that protects the extracted archive and offline.json.
                var chassisId = prepareOfflineInputs.Select(poi => poi.ChassisIdentifier).First();
                // The four steps are Retrieve Metadata, Download Metadata, Download Resources and
                // Confirm Download, advanced by the helper methods in that order.
                var context = new PrepareOfflineContext { TotalStepsNumber = 4, ChassisIdentifier = chassisId };
                // Retrieve downloads information
                offiserResponse = await RetrieveMetadataInformation(prepareOfflineInputs, header, observer, context);

                // Retrieve metadata information - Download metadata, read metadata and add information to individual object
                var zipMetadataFile = DownloadMetadata(offiserResponse.FileResponse.FileId, observer, context);
                // Extracts the archive into a sibling folder, re-encrypting its entries under one
                // new AES key, then deletes the zip.
                var directoryInfo = DecompressMetadata(zipMetadataFile, chassisId.ToString());
                var offlinePackages = RetrieveOfflinePackagesInformation(directoryInfo, prepareOfflineInputs,
                    offiserResponse.OffiserPackageId);

                // Download resources associated to packages
                DownloadResources(offlinePackages, observer, context);

                // Persist download information ans resources
                persistStarted = true;
                // Confirmation is sent only after the files are persisted. If ConfirmDownload
                // throws, the catch unconfirms and also deletes the folders just written.
                PersistOfflinePackagesIntoFiles(directoryInfo, offlinePackages);

                // Confirm downloads information for all packages
                await ConfirmDownload(offiserResponse, prepareOfflineInputs, header, observer, context);

                observer.OnCompleted();
            }
            catch (Exception exception)
            {
                if (offiserResponse is not null)
                {
                    try
                    {
                        await UnconfirmDownload(offiserResponse, prepareOfflineInputs, header);
                    }
                    catch (Exception unconfirmEx)
                    {
                        logService.Error($"UnconfirmDownload failed: {unconfirmEx.CreateReport()}");
                        // Do not rethrow; preserve original download error
                    }
                }

                // Rollback removes every requested chassis folder once persisting has begun.
                if (persistStarted)
                {
                    // Folders are deleted for every input, whether or not this run wrote them.
                    foreach (var input in prepareOfflineInputs)
                    {
                        try
                        {
                            var chassisString = input.ChassisIdentifier.ToString();
                            var folder = new DirectoryInfo(Path.Combine(storageFolder.FullName, chassisString));
                            if (folder.Exists)
                            {
                                folder.Delete(true);
                            }
                        }
                        catch (Exception deleteEx)
                        {
                            logService.Error($"Failed to delete package folder for chassis '{input.ChassisIdentifier}': {deleteEx.CreateReport()}");
                            // Continue cleanup; do not mask original exception
                        }
                    }
                }

                // OnError is raised only after unconfirm and deletion have finished, so
                // subscribers see the failure once cleanup is done.
                observer.OnError(exception);
            }

            return Disposable.Empty;
        });
    }

    /// <summary>
    /// A null or empty chassis id means all chassis and is passed on as a null list; otherwise the
    /// id is wrapped in a one-element list.
    /// </summary>
    public IReadOnlyList<IOfflinePackage> GetStoredPackages(IChassisIdentifier? chassisId = null,
        IPackageQuery? query = null, IReadOnlyList<string>? omitFields = null)
    {
        if (!ChassisIdentifier.IsNullOrEmpty(chassisId))
        {
            return GetStoredPackages(new[] { chassisId }, query, omitFields);
        }

        // The cast selects the list overload; a bare null would match both overloads.
        return GetStoredPackages((IReadOnlyList<IChassisIdentifier>?)null, query, omitFields);
    }

    /// <summary>
    /// Returns one OfflinePackage per chassis folder that has at least one matching file. Folder
    /// names are matched to the requested ids ignoring case, and a missing storage folder yields an
    /// empty list.
    /// </summary>
    public IReadOnlyList<IOfflinePackage> GetStoredPackages(IReadOnlyList<IChassisIdentifier>? chassisIds = null,
        IPackageQuery? query = null, IReadOnlyList<string>? omitFields = null)
    {
        var stopwatch = Stopwatch.StartNew();

        if (!Directory.Exists(storageFolder.FullName))
        {
            return Array.Empty<IOfflinePackage>();
        }

        var directoryInfos = Directory.GetDirectories(storageFolder.FullName).Select(d => new DirectoryInfo(d))
            .ToList();

        // A null or empty chassisIds list means no chassis filter is applied.
        var queryChassisIds = chassisIds.IsNullOrEmpty()
            ? null
            : chassisIds.Select((chassisId) => chassisId.ToString()).Distinct().ToList();

        var chassisFolderResults = directoryInfos.Where(f =>
                queryChassisIds.IsNullOrEmpty() || queryChassisIds.Contains(f.Name,
                    StringComparer.InvariantCultureIgnoreCase))
            .ToList();

        var offlinePackages = new List<IOfflinePackage>();
        foreach (var chassisFolderFound in chassisFolderResults)
        {
            try
            {
                var stopwatchMetadata = Stopwatch.StartNew();
                // Reads index.json and unwraps the folder's AES key and IV, which stay attached to
                // metadata to decrypt each response body below.
                var metadata = this.GetOfflineMetadata(chassisFolderFound);
                stopwatchMetadata.Stop();
                logService.Debug($"Get Offline Metadata elapsed time for uri {query?.Uri}: {stopwatchMetadata.Elapsed}");

                var offlineOperationPackages = new List<IOperationPackage>();
                foreach (var storedOfflineFile in metadata.Files)
                {
                    var newFileInfo = new FileInfo(Path.Combine(chassisFolderFound.FullName,
                        storedOfflineFile.ResponseBodyFileName));
                    // Entries whose body file is absent are skipped without error.
                    if (File.Exists(newFileInfo.FullName))
                    {
                        storedOfflineFile.ResponseFileInfo = newFileInfo;

                        var decryptedResponseBody = string.Empty;
                        // Files with .dll in the name were extracted unencrypted, so their body is
                        // left empty instead of going through AES.
                        if (!newFileInfo.FullName.Contains(".dll"))
                        {
                            decryptedResponseBody =
                                DecryptFile(newFileInfo.FullName, metadata.AesKey, metadata.AesIv, false);
                        }

                        storedOfflineFile.ResponseBody = decryptedResponseBody;

                        // HasMatches sees the decrypted body. On a match, the edge service
                        // replaces the body with the query result before the entry is mapped.
                        if (HasMatches(storedOfflineFile, query))
                        {
                            var edgeService = this.edgeServiceFactory.Get(query);
                            storedOfflineFile.ResponseBody = edgeService.ExecuteQuery(query, storedOfflineFile);
                            var operationPackage = this.mapperService.Map<IOperationPackage>(storedOfflineFile);
                            offlineOperationPackages.Add(operationPackage);
                        }

                        // Clearing the body keeps decrypted text off the FileMap once it has been
                        // mapped or rejected.
                        storedOfflineFile.ResponseBody = null;
                    }
                }

                // A chassis folder with no matching file produces no entry, so a query can return
                // fewer packages than there are folders.
                if (offlineOperationPackages.Count > 0)
                {
                    // omitFields entries are compared with the property names ignoring case; for
                    // example, ["operations"] leaves Operations null while ExtraInformation is
                    // still filled.
                    var offlinePackage = new OfflinePackage
                    {
                        ChassisIdentifier = new ChassisIdentifier(chassisFolderFound.Name),
                        ExpirationDate = metadata.ExpirationDate,
                        ExtraInformation = omitFields != null &&
                                           omitFields.Any(field =>
                                               string.Equals(field, nameof(OfflinePackage.ExtraInformation),
                                                   StringComparison.OrdinalIgnoreCase))
                            ? null
                            : metadata.ExtraInformation,
                        State = metadata.State,
                        Operations = omitFields != null &&
                                     omitFields.Any(field =>
                                         string.Equals(field, nameof(OfflinePackage.Operations),
                                             StringComparison.OrdinalIgnoreCase))
                            ? null
                            : offlineOperationPackages.ToList()
                    };

                    offlinePackages.Add(offlinePackage);
                }
            }
            catch (Exception exception)
            {
                // Any failure skips only this folder. Only a DecryptionException, which comes from
                // AES decryption of index.json or a body, deletes the folder. Other errors, such
                // as a missing index.json or a key unwrap failure, leave the folder on disk.
                logService.Warn($"Package could NOT be decrypted '{chassisFolderFound.Name}' 🤦. " + exception.CreateReport());
                if (exception is DecryptionException)
                {
                    chassisFolderFound.Delete(true);
                }
            }
        }

        stopwatch.Stop();
        logService.Debug($"Get Stored Packages elapsed time: {stopwatch.Elapsed} for uri {query?.Uri}");

        return offlinePackages;
    }

    /// <summary>
    /// Returns a Base64 resource for each stored listing whose URL is in uris and whose file exists
    /// under the storage folder's parent. A resource listed by several chassis appears once per
    /// listing, and an unreadable index.json throws out of this call.
    /// </summary>
    public IReadOnlyList<IResource> GetStoredResources(IReadOnlyList<string> uris)
    {
        if (!Directory.Exists(storageFolder.FullName))
        {
            return Array.Empty<IResource>();
        }

        return (from directory in Directory.GetDirectories(storageFolder.FullName).Select(d => new DirectoryInfo(d))
                    .ToList()
                select this.GetOfflineMetadata(directory)
                into offlineMetadata
                where offlineMetadata.Resources.Any()
                from resource in offlineMetadata.Resources
                where !string.IsNullOrWhiteSpace(resource.Url) && uris.Contains(resource.Url)
                where !string.IsNullOrWhiteSpace(resource.FileName) &&
                      File.Exists(Path.Combine(storageFolder.Parent!.FullName, resource.FileName))
                select new ElvaRo.Core.ValueObjects.PackageAggregate.Resource
                {
                    Uri = resource.Url,
                    Base64EncodedContent = ReadFileAsBase64String(resource)
                }).ToList();
    }

    /// <summary>
    /// Runs synchronously despite being async. Each input is written as the next numbered report,
    /// encrypted with its own fresh AES key wrapped by the chassis key. Inputs before a failing one
    /// stay saved.
    /// </summary>
    public async Task<IPackageManagerOutput> SaveReport(IReadOnlyList<IOperationReportInput> reportInputs)
    {
        ArgumentNullException.ThrowIfNull(reportInputs);

        if (reportInputs.Count == 0)
        {
            throw new ArgumentException("reportInputs can NOT be Empty.");
        }
        
        // A missing storage folder is rejected before any input is processed.
        if (!Directory.Exists(storageFolder.FullName))
        {
            throw new ArgumentException(storageFolder.FullName + " folder can NOT be empty.");
        }

        foreach (var reportInput in reportInputs)
        {
            ArgumentNullException.ThrowIfNull(reportInput.ChassisIdentifier);

            var offlinePackageFolder =
                new DirectoryInfo(Path.Combine(storageFolder.FullName, reportInput.ChassisIdentifier.ToString()));
            if (!Directory.Exists(offlinePackageFolder.FullName))
            {
                throw new ArgumentException($"{storageFolder.FullName} folder not found for Chassis: {reportInput.ChassisIdentifier}");
            }

            var reportFolder = new DirectoryInfo(Path.Combine(offlinePackageFolder.FullName, this.reportFolderName));
            if (!Directory.Exists(reportFolder.FullName))
            {
                Directory.CreateDirectory(reportFolder.FullName);
            }

            var reportContent = serializer.SerializeToJson(reportInput, true);
            // With Report_1.json and Report_2.json present this returns 2, so the new file is
            // Report_3.json. An empty Report folder yields 0 and Report_1.json.
            var lastReportNumber = GetReportFileNumber(reportFolder.FullName);
            var newReport = new FileInfo(Path.Combine(reportFolder.FullName, $"{this.reportFolderName}_{lastReportNumber + 1}.json"));
            
            this.EncryptFile(reportContent, newReport.FullName, reportInput.ChassisIdentifier.ToString());

            var metadata = this.GetOfflineMetadata(offlinePackageFolder);
            // The state moves forward only from Cached, so saving more reports never moves the
            // state back from a later stage.
            if (metadata.State == PackageState.Cached)
            {
                metadata.State = PackageState.ReportPending;
                this.WriteOfflineMetadata(offlinePackageFolder, reportInput.ChassisIdentifier.ToString(), metadata);
            }
        }

        return new PackageManagerOutput(true, null);
    }

    /// <summary>
    /// Handles each requested chassis that has a folder: marks its index Reported, collects its
    /// decrypted reports, sends them in one request with package and chassis ids taken from
    /// metadata, then removes its files. Ids without a folder are ignored, and a missing storage
    /// folder makes Directory.GetDirectories throw.
    /// </summary>
    public async Task<IPackageManagerOutput> SendReport(IReadOnlyList<IChassisIdentifier> chassisIds, IHeader header)
    {
        // Rejects a null list, an empty list or a list holding only nulls; null entries mixed with
        // real ids are dropped below.
        if (chassisIds is null || !chassisIds.Any() || chassisIds.All(x => x is null))
        {
            throw new ArgumentException("chassisIds can NOT be Empty.");
        }

        var directoryInfos = Directory.GetDirectories(storageFolder.FullName).Select(d => new DirectoryInfo(d))
            .ToList();

        // Ids are deduplicated by their string form, then matched to folder names ignoring case.
        var queryChassisIds = chassisIds
            .Where(ci => ci is not null)
            .DistinctBy(x => x.ToString())
            .Select(coreChassisId =>
            {
                var offiserChassisId = mapperService.Map<ChassisId>(coreChassisId!);
                return new { coreChassisId, offiserChassisId };
            })
            .Select(c => c.coreChassisId.ToString())
            .Distinct()
            .ToList();

        var chassisFolderResults = directoryInfos.Where(f =>
            queryChassisIds.Contains(f.Name, StringComparer.InvariantCultureIgnoreCase)).ToList();

        foreach (var chassisFolderFound in chassisFolderResults)
        {
            var metadata = GetOfflineMetadata(chassisFolderFound);
            // The Reported state is written before the reports are sent. If the send throws, the
            // exception leaves this folder marked Reported and undeleted, and later folders are
            // not processed.
            metadata.State = PackageState.Reported;
            WriteOfflineMetadata(chassisFolderFound, chassisFolderFound.Name, metadata);
            
            var reportInputs = this.GetReportInputs(chassisFolderFound);

            var request = mapperService.Map<ReportUsageRequest>(reportInputs);
            request.OffiserPackageId = metadata.OffiserPackageId.ToString();
            request.ChassisIdentifier = metadata.ChassisId;

            await offiserService.SendReport(request, header);

            // Deletion errors are only logged inside DeleteDownloadedFiles, so this call still
            // reports success.
            DeleteDownloadedFiles(storageFolder, chassisFolderFound, metadata);
        }

        return new PackageManagerOutput(true, null);
    }

    /// <summary>
    /// Sets the status of the file whose Id equals id and rewrites index.json with the same AES
    /// key, re-wrapped by the chassis key. A missing folder throws ArgumentException and an unknown
    /// id throws ArgumentNullException.
    /// </summary>
    public async Task<IPackageManagerOutput> UpdateOperationPackageStatus(IChassisIdentifier chassisIdentifier,
        string id,
        OperationPackageStatus status)
    {
        ArgumentNullException.ThrowIfNull(chassisIdentifier);
        // This local variable shadows the field and names the chassis folder.
        var storageFolder = new DirectoryInfo(Path.Combine(this.storageFolder.FullName, chassisIdentifier.ToString()));
        if (!Directory.Exists(storageFolder.FullName))
        {
            throw new ArgumentException(storageFolder.FullName + " folder not found");
        }

        var metadata = GetOfflineMetadata(storageFolder);
        var file = metadata.Files.FirstOrDefault(x => x.Id == id);
        ArgumentNullException.ThrowIfNull(file);
        file.Status = status;

        WriteOfflineMetadata(storageFolder, storageFolder.Name, metadata);
        return await Task.FromResult(new PackageManagerOutput(true, null));
    }

    /// <summary>
    /// Offline preparation is allowed only when a full encrypt and decrypt round trip with a
    /// platform key succeeds.
    /// </summary>
    public bool CanPrepareOffline()
    {
        return this.IsTpmAvailable();
    }

    /// <summary>
    /// Encrypts a fixed text with the public part of the TestKey platform key and decrypts it with
    /// the full key. Any exception is logged and yields false.
    /// </summary>
    private bool IsTpmAvailable()
    {
        const string testTextToEncryptDecrypt = "Test";
        try
        {
            var entropy = this.platformKeyProvider.GetOrCreateKey("TestKey");
            var clientPublicKey  = CreateTpmPublicKey(entropy);
            var toBeEncrypted        = Encoding.UTF8.GetBytes(testTextToEncryptDecrypt);
            var encryptedBytes       = EncryptWithPublicKey(clientPublicKey, toBeEncrypted);
            using var rsa       = new RSACng(entropy);
            rsa.KeySize = 2048;
            var decryptedBytes  = PackageManagerService.DecryptWithTpm(rsa, encryptedBytes);
            return Encoding.UTF8.GetString(decryptedBytes).Equals(testTextToEncryptDecrypt);
        }
        catch (Exception e)
        {
            this.logService.Error($"TPM is NOT available: {e.CreateReport()}");
            return false;
        }
    }

    /// <summary>
    /// Resource file names are resolved against the storage folder's parent, the same base that
    /// GetStoredResources uses for its existence check.
    /// </summary>
    private string ReadFileAsBase64String(ElvaRo.Infrastructure.Domain.Offiser.Resource resource)
    {
        return Convert.ToBase64String(
            File.ReadAllBytes(Path.Combine(storageFolder.Parent!.FullName, resource.FileName)));
    }

    /// <summary>
    /// Reads index.json, unwraps its AES key and IV with the key named after the folder, decrypts
    /// and deserializes the JSON, and attaches the key and IV so callers can decrypt bodies or
    /// rewrite the index. A missing index throws FileNotFoundException, and a bad ciphertext throws
    /// DecryptionException.
    /// </summary>
    private OfflineMetadata GetOfflineMetadata(DirectoryInfo directoryInfo)
    {
        var indexFileInfo      = new FileInfo(Path.Combine(directoryInfo.FullName, IndexFileName));
        var encryptedBytes     = File.ReadAllBytes(indexFileInfo.FullName);
        var stopwatch = Stopwatch.StartNew();
        this.ReadKeys(directoryInfo.Name, encryptedBytes, out var aesKey, out var aesIv);
        stopwatch.Stop();
        logService.Debug($"ReadKeys time elapsed: {stopwatch.Elapsed}");
        var decryptedContent   = this.DecryptFile(indexFileInfo.FullName, encryptedBytes, aesKey, aesIv, true);
        var metadata           = serializer.DeserializeFromJson<OfflineMetadata>(decryptedContent)!;
        metadata.AesKey  = aesKey;
        metadata.AesIv   = aesIv;

        return metadata;
    }
    
    /// <summary>
    /// Overwrites index.json with the metadata's own AES key and IV, wrapped by keyName's public
    /// key, followed by the encrypted JSON. Reusing metadata.AesKey keeps the body files readable,
    /// because they were encrypted with that same key.
    /// </summary>
    private void WriteOfflineMetadata(DirectoryInfo directoryInfo, string keyName, OfflineMetadata metadata)
    {
        var indexFileInfo    = new FileInfo(Path.Combine(directoryInfo.FullName, IndexFileName));
        var tpmEntropy       = platformKeyProvider.GetOrCreateKey(keyName);
        var clientPublicKey  = CreateTpmPublicKey(tpmEntropy);
        var encryptedAesKey  = EncryptWithPublicKey(clientPublicKey, metadata.AesKey);
        var encryptedAesIv   = EncryptWithPublicKey(clientPublicKey, metadata.AesIv);
        var contentString    = serializer.SerializeToJson(metadata, true);
        var contentArray     = Encoding.UTF8.GetBytes(contentString);
        using var inputFileStream  = new MemoryStream(contentArray);
        using var outputFileStream = new FileStream(indexFileInfo.FullName,
            FileMode.Create,
            FileAccess.ReadWrite);
        // The header must be written first. The CryptoStream appends the ciphertext after it and,
        // when disposed, flushes the final block and closes the file stream.
        PackageManagerService.WriteEncryptedKeysInTheBeginingOfFile(encryptedAesKey, encryptedAesIv, outputFileStream);
        this.EncryptFileWithAes(inputFileStream, outputFileStream, metadata.AesKey, metadata.AesIv);
    }

    /// <summary>
    /// Globs for Report_*.json, extracts the digits with the regex and returns the largest number,
    /// or 0 when no file matches the glob.
    /// </summary>
    public int GetReportFileNumber(string folderPath)
    {
        var files = Directory.GetFiles(folderPath, $"{this.reportFolderName}_*.json");

        if (files.Length == 0)
        {
            return 0;
        }

        var regex = new Regex($@"{this.reportFolderName}_(\d+)\.json");

        return files.Select(file => regex.Match(Path.GetFileName(file)))
            .Where(match => match.Success)
            .Select(match => int.Parse(match.Groups[1].Value))
            .Max();
    }

    /// <summary>
    /// Each report carries its own wrapped key, so keys are unwrapped per file with the chassis
    /// key. Reports that deserialize to null are skipped, a missing Report folder gives an empty
    /// list, and Directory.GetFiles returns files in no guaranteed order.
    /// </summary>
    private IReadOnlyList<IOperationReportInput> GetReportInputs(DirectoryInfo directoryInfo)
    {
        var reportFolder = new DirectoryInfo(Path.Combine(directoryInfo.FullName, this.reportFolderName));
        if (!Directory.Exists(reportFolder.FullName))
        {
            return Array.Empty<IOperationReportInput>();
        }

        var reportFiles = Directory.GetFiles(reportFolder.FullName, $"{this.reportFolderName}_*.json");
        List<IOperationReportInput> reportInputs = new List<IOperationReportInput>();
        foreach (var file in reportFiles)
        {
            var encryptedBytes           = File.ReadAllBytes(file);
            this.ReadKeys(directoryInfo.Name, encryptedBytes, out var aesKey, out var aesIv);
            var decryptedContent = this.DecryptFile(file, encryptedBytes, aesKey, aesIv, true);
            var reportInput = serializer.DeserializeFromJson<OperationReportInput?>(decryptedContent);
            if (reportInput is not null)
            {
                reportInputs.Add(reportInput);
            }
        }

        return reportInputs;
    }

    /// <summary>
    /// Deletes this package's resource files unless another chassis folder's index lists the same
    /// file name and that file exists. It then deletes the chassis folder and any resource
    /// directory left empty. For example, if chassis A and B both list img/a.png, deleting A keeps
    /// img/a.png. Any exception is logged and swallowed, leaving the remaining steps undone.
    /// </summary>
    private void DeleteDownloadedFiles(DirectoryInfo storageFolder, DirectoryInfo chassisFolder,
        OfflineMetadata deleteItem)
    {
        try
        {
            // This is a lazy query, so it is enumerated again at each use below.
            var fileNameSearchList = deleteItem.Resources.Select(resource => resource.FileName);

            // Read all remaining resources (used by other packages)
            var directoryInfos = Directory.GetDirectories(storageFolder.FullName).Select(d => new DirectoryInfo(d))
                .Where(x => x.FullName != chassisFolder.FullName).ToList();

            // Reads every other chassis folder's index, so each of those folders needs a readable
            // index.json for this step to succeed.
            var remainingResources = directoryInfos
                .Select(this.GetOfflineMetadata)
                .Where(offlineMetadata => offlineMetadata.Resources.Any())
                .SelectMany(offlineMetadata => offlineMetadata.Resources)
                .Where(resource => !string.IsNullOrWhiteSpace(resource.FileName) &&
                                   fileNameSearchList.Any(searchItem => searchItem == resource.FileName))
                .Where(resource => File.Exists(Path.Combine(storageFolder.Parent!.FullName, resource.FileName)))
                .Select(resource => resource.FileName);

            // Exclude Resources that are only used by this offline package
            var resourcesToDelete = fileNameSearchList.Except(remainingResources);

            // Delete Resources
            var itemsToDelete = new List<string>();
            foreach (var itemToDelete in resourcesToDelete)
            {
                File.Delete(Path.Combine(storageFolder.Parent!.FullName, itemToDelete));
                // Forward slashes are converted to the platform separator before taking the
                // directory part, so img/a.png yields img.
                var directoryName = Path.GetDirectoryName(itemToDelete.Replace('/', Path.DirectorySeparatorChar));
                if (!string.IsNullOrWhiteSpace(directoryName))
                {
                    itemsToDelete.Add(directoryName);
                }
            }

            // Delete Offline Metadata file
            Directory.Delete(chassisFolder.FullName, true);

            // Clean up empty directories
            var directoriesToDelete = itemsToDelete.Distinct();
            foreach (var directoryToDelete in directoriesToDelete)
            {
                var fullName = Path.Combine(storageFolder.Parent!.FullName, directoryToDelete);
                // Only the immediate directories of deleted files are checked, and each is removed
                // only if empty; their parent directories are not visited.
                if (!Directory.EnumerateFileSystemEntries(fullName).Any())
                {
                    Directory.Delete(fullName, true);
                }
            }
        }
        catch (Exception ex)
        {
            logService.Error($"Error in Deleting Downloaded Files: {ex.CreateReport()}");
        }
    }

    /// <summary>
    /// A null query matches every file. Otherwise the file's Url must end with query.Uri, ignoring
    /// case, so Uri "status" matches Url "/api/status", and the methods must be equal ignoring
    /// case. The edge service checks content only when Input or Output is set.
    /// </summary>
    private bool HasMatches(FileMap fileMap, IPackageQuery? query = null)
    {
        if (query is null)
        {
            return true;
        }

        if (!string.IsNullOrWhiteSpace(query.Uri) &&
            !fileMap.Url.EndsWith(query.Uri, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        if (query.Method is not null &&
            !(query.Method.Method).Equals(fileMap.Method, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        if (query.Input is null && query.Output is null)
        {
            return true;
        }

        var edgeService = this.edgeServiceFactory.Get(query);
        return edgeService.IsMatch(query, fileMap);
    }

    /// <summary>
    /// For each chassis, replaces any existing folder, moves each extracted body into it under a
    /// new GUID name with the same extension, and points the matching metadata entry at that name.
    /// It then writes the encrypted index.json, and finally removes the whole extraction folder.
    /// </summary>
    private void PersistOfflinePackagesIntoFiles(DirectoryInfo directoryInfo,
        IReadOnlyDictionary<string, OfflineMetadata> offlinePackages)
    {
        if (!Directory.Exists(storageFolder.FullName))
        {
            Directory.CreateDirectory(storageFolder.FullName);
        }

        foreach (var offlinePackage in offlinePackages)
        {
            var chassisIdFolder = new DirectoryInfo(Path.Combine(storageFolder.FullName, offlinePackage.Key));
            if (Directory.Exists(chassisIdFolder.FullName))
            {
                Directory.Delete(chassisIdFolder.FullName, true);
            }

            Directory.CreateDirectory(chassisIdFolder.FullName);

            // A body file with no metadata entry of the same name makes First throw, leaving the
            // chassis folder partly filled.
            foreach (var sourceFileInfo in Directory.GetFiles(offlinePackage.Value.Directory.FullName)
                         .Select(f => new FileInfo(f)))
            {
                var newBodyFileName = Guid.NewGuid().ToString() + sourceFileInfo.Extension;
                // GetDirectoryName of a bare file name is empty, so the path is just the new name
                // and the file lands directly in the chassis folder.
                var newBodyFilePath = Path.Combine(Path.GetDirectoryName(sourceFileInfo.Name)!, newBodyFileName);
                var file = offlinePackage.Value.Files.First(file => file.ResponseBodyFileName == sourceFileInfo.Name);
                file.ResponseBodyFileName = newBodyFileName;
                var newFileInfo = new FileInfo(Path.Combine(chassisIdFolder.FullName, newBodyFilePath));
                File.Move(sourceFileInfo.FullName, newFileInfo.FullName);
            }

            WriteOfflineMetadata(chassisIdFolder, offlinePackage.Key, offlinePackage.Value);
        }

        if (Directory.Exists(directoryInfo.FullName))
        {
            Directory.Delete(directoryInfo.FullName, true);
        }
    }

    /// <summary>
    /// The first step reports progress before and after the Offiser PrepareOffline call. It maps
    /// all inputs into a single request tagged with the user's language.
    /// </summary>
    private async Task<PrepareOfflineResponse> RetrieveMetadataInformation(
        IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs, IHeader header,
        IObserver<IPrepareOfflineOutput> observer, PrepareOfflineContext context)
    {
        context.CurrentStepName = "Retrieve Metadata";
        observer.OnNext(context.Clone());

        var firstStepRequest = mapperService.Map<PrepareOfflineRequest>(prepareOfflineInputs);
        firstStepRequest.Language = header.UserLanguage;

        var offiserResponse = await offiserService.PrepareOffline(firstStepRequest);

        context.CurrentProgress = 100;
        observer.OnNext(context.Clone());

        return offiserResponse;
    }

    /// <summary>
    /// Blocks the calling thread until the download observable errors or completes, forwarding
    /// progress values cast to int. An error is rethrown as a plain Exception that wraps the
    /// original. Completion sets progress to 100 without emitting an extra update.
    /// </summary>
    private FileInfo DownloadMetadata(string fileId, IObserver<IPrepareOfflineOutput> observer,
        PrepareOfflineContext context)
    {
        context.BumpStep("Download Metadata");
        context.State = PackageState.Downloading;

        Exception? exceptionToReport = null;
        // The event makes this method wait for either terminal callback, so an observable that
        // never terminates blocks it indefinitely.
        var autoResetEvent = new AutoResetEvent(false);
        fidoService.DownloadFiles(new[] { fileId }).Subscribe(next =>
            {
                context.CurrentProgress = (int)next;
                observer.OnNext(context.Clone());
            },
            error =>
            {
                exceptionToReport = error;
                autoResetEvent.Set();
            }, () =>
            {
                context.CurrentProgress = 100;
                autoResetEvent.Set();
            });

        autoResetEvent.WaitOne();

        if (exceptionToReport is not null)
        {
            throw new Exception(exceptionToReport.Message, exceptionToReport);
        }

        return fidoService.GetFileInfo(fileId);
    }

    /// <summary>
    /// Assumes 2048-bit RSA, where each wrapped value is exactly 256 bytes: the key occupies bytes
    /// 0 to 255 and the IV bytes 256 to 511. Shorter content throws from the range slices, which
    /// return new arrays.
    /// </summary>
    static private (byte[] aesKey, byte[] aesIv) ReadEncryptedAesKeyAndIV(byte[] contentBytes)
    {
        byte[] encryptedAesKey = contentBytes[..256];
        byte[] encryptedAesIv = contentBytes[256..512];
        return (encryptedAesKey, encryptedAesIv);
    }

    /// <summary>
    /// An AES or decoding failure is logged and rethrown as a DecryptionException carrying the file
    /// name; the constructor and GetStoredPackages use that type to decide on deletion. Every
    /// U+FEFF byte order mark character is removed from the text.
    /// </summary>
    string DecryptFile(string filePath, byte[] encryptedBytes, byte[] aesKey, byte[] aesIv, bool fileHaveKeys)
    {
        try
        {
            var cleared = this.DecryptFileWithAes(encryptedBytes, aesKey, aesIv, fileHaveKeys);
            return cleared.Replace("\uFEFF", string.Empty);
        }
        catch (Exception exception)
        {
            var fileInfo = new FileInfo(filePath);
            this.logService.Error($"Error decrypting file: {exception.CreateReport()}");
            throw new DecryptionException(fileInfo.Name, exception);
        }
    }

    /// <summary>
    /// Reads the whole file first; response bodies go through this overload with fileHaveKeys false
    /// because they carry no header.
    /// </summary>
    string DecryptFile(string filePath, byte[] aesKey, byte[] aesIv, bool fileHaveKeys)
    {
        byte[] encryptedBytes = File.ReadAllBytes(filePath);
        return this.DecryptFile(filePath, encryptedBytes, aesKey, aesIv, fileHaveKeys);
    }

    /// <summary>
    /// Unwraps the 512-byte header with the private key named keyName, which must be the name used
    /// when the values were wrapped.
    /// </summary>
    void ReadKeys(string keyName, byte[] encryptedBytes, out byte[] aesKey, out byte[] aesIv)
    {
        var (encryptedAesKeyBytes, encryptedAesIvBytes) = ReadEncryptedAesKeyAndIV(encryptedBytes);
        using var rsa = new RSACng(this.platformKeyProvider.GetOrCreateKey(keyName));
        rsa.KeySize = 2048;
        aesKey = DecryptWithTpm(rsa, encryptedAesKeyBytes);
        aesIv = DecryptWithTpm(rsa, encryptedAesIvBytes);
    }

    private static byte[] DecryptWithTpm(RSACng rsa, byte[] toBeDecrypted)
    {
        return rsa.Decrypt(toBeDecrypted, RSAEncryptionPadding.Pkcs1);
    }

    /// <summary>
    /// Skips the 512-byte header when fileHaveKeys is true, decrypts the rest with AES-CBC and
    /// PKCS7 padding, and decodes the plaintext as UTF-8.
    /// </summary>
    string DecryptFileWithAes(byte[] inputBytes, byte[] aesKey, byte[] aesIV, bool fileHaveKeys)
    {
        using var aes = PackageManagerService.CreateAes(aesKey, aesIV);
        using var inputBytesMemory = new MemoryStream(inputBytes)
        {
            Position = fileHaveKeys ? 512 : 0
        };
        
        using var cryptoStream = new MemoryStream();

        using var decryptor =
            new CryptoStream(inputBytesMemory, aes.CreateDecryptor(), CryptoStreamMode.Read);
        decryptor.CopyTo(cryptoStream);

        return Encoding.UTF8.GetString(cryptoStream.ToArray());
    }

    /// <summary>
    /// Extracts next to the zip into a folder named after it, so meta.zip becomes meta,
    /// re-encrypting entries under a key wrapped with keyName. ToEnumerable().ToList() blocks until
    /// the file service's delete observable completes.
    /// </summary>
    private DirectoryInfo DecompressMetadata(FileInfo fileInfo, string keyName)
    {
        var decompressedDirPath =
            Path.Combine(fileInfo.Directory.FullName, Path.GetFileNameWithoutExtension(fileInfo.FullName));

        UnzipAndEncryptFiles(fileInfo.FullName, decompressedDirPath, keyName);

        fidoService.DeleteFiles(new[] { fileInfo.Name }).ToEnumerable().ToList();

        return new DirectoryInfo(decompressedDirPath);
    }

    /// <summary>
    /// The Aes.Create defaults give a 256-bit key and a 128-bit IV, both small enough to wrap with
    /// 2048-bit RSA under PKCS#1 padding, which allows at most 245 bytes.
    /// </summary>
    private (byte[] Key, byte[] IV) GenerateAesKeyAndIV()
    {
        using var aes = Aes.Create();
        aes.GenerateKey();
        aes.GenerateIV();

        return (aes.Key, aes.IV);
    }

    /// <summary>
    /// Returns an undisposed Aes set to CBC with PKCS7 padding, which the caller owns. If setting
    /// the key or IV throws, for example on a wrong length, the instance is disposed before
    /// rethrowing.
    /// </summary>
    private static Aes CreateAes(byte[] aesKey, byte[] aesIV)
    {
        var aes = Aes.Create();

        try
        {
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = aesKey;
            aes.IV = aesIV;

            return aes;
        }
        catch
        {
            aes.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Exports only the public part of the platform key; wrapping needs nothing more.
    /// </summary>
    static private byte[] CreateTpmPublicKey(CngKey tpmKey)
    {
        return tpmKey.Export(CngKeyBlobFormat.GenericPublicBlob);
    }

    /// <summary>
    /// Imports the public blob into a temporary RSACng and encrypts with PKCS#1 v1.5 padding; a
    /// 2048-bit key yields the 256-byte blocks that the header layout expects.
    /// </summary>
    static private byte[] EncryptWithPublicKey(byte[] publicKey, byte[] toBeEncrypted)
    {
        using var rsaProvider = new RSACng(CngKey.Import(publicKey, CngKeyBlobFormat.GenericPublicBlob));
        return rsaProvider.Encrypt(toBeEncrypted, RSAEncryptionPadding.Pkcs1);
    }

    /// <summary>
    /// Disposing the CryptoStream writes the final padded block and also closes outputFileStream,
    /// so nothing can be written to it afterwards.
    /// </summary>
    private void EncryptFileWithAes(Stream inputFileStream, Stream outputFileStream, byte[] aesKey, byte[] aesIV)
    {
        using (var aes = PackageManagerService.CreateAes(aesKey, aesIV))
        {
            using var encryptor = new CryptoStream(outputFileStream, aes.CreateEncryptor(), CryptoStreamMode.Write);
            inputFileStream.CopyTo(encryptor);
        }
    }

    /// <summary>
    /// All file entries share one freshly generated AES key. Only offline.json gets the wrapped-key
    /// header; the other encrypted entries depend on the key that
    /// RetrieveOfflinePackagesInformation recovers from offline.json. Entries with .dll in the name
    /// are extracted unencrypted.
    /// </summary>
    private void UnzipAndEncryptFiles(string zipFilePath, string outputFolder, string keyName)
    {
        this.GenerateEncryptedAesKey(
            keyName,
            out var aesKey,
            out var aesIV,
            out var encryptedAesKey,
            out var encryptedAesIv);

        using var archive = ZipFile.OpenRead(zipFilePath);

        var outputRoot = Path.GetFullPath(outputFolder);
        // The trailing separator makes the prefix check exact: with root C:\out\, an entry
        // resolving to C:\out2\x fails, whereas the bare C:\out would accept it.
        if (!Path.EndsInDirectorySeparator(outputRoot))
        {
            outputRoot += Path.DirectorySeparatorChar;
        }

        foreach (var entry in archive.Entries)
        {
            // Directory entries have an empty Name and are skipped; their folders are created from
            // the parent paths of file entries.
            if (string.IsNullOrWhiteSpace(entry.Name))
            {
                continue;
            }

            var destinationPath = Path.GetFullPath(Path.Combine(outputRoot, entry.FullName));
            // An entry such as ../x that resolves outside the extraction folder aborts the
            // extraction with InvalidDataException.
            if (!destinationPath.StartsWith(outputRoot, StringComparison.Ordinal))
            {
                throw new InvalidDataException(
                    $"Archive entry '{entry.FullName}' resolves outside of the extraction folder.");
            }

            var parent = Directory.GetParent(destinationPath)?.FullName;

            if (string.IsNullOrWhiteSpace(parent))
            {
                continue;
            }

            Directory.CreateDirectory(parent);

            if (entry.Name.Contains(".dll"))
            {
                entry.ExtractToFile(destinationPath, overwrite: true);
            }
            else
            {
                using var entryInputStream = entry.Open();

                // This stream is not in a using block; it is closed explicitly on both paths, and
                // EncryptFileWithAes already closes it when disposing its CryptoStream.
                var outputStream = new FileStream(destinationPath, FileMode.Create);
                try
                {
                    // Only offline.json carries the header, because
                    // RetrieveOfflinePackagesInformation unwraps the shared key from this file.
                    if (entry.Name.Equals("offline.json",
                            StringComparison.InvariantCultureIgnoreCase))
                    {
                        PackageManagerService.WriteEncryptedKeysInTheBeginingOfFile(encryptedAesKey,
                            encryptedAesIv, outputStream);
                    }

                    this.EncryptFileWithAes(entryInputStream, outputStream, aesKey, aesIV);
                    outputStream.Close();
                }
                catch (Exception)
                {
                    outputStream.Close();
                    throw;
                }
            }
        }
    }

    /// <summary>
    /// Encrypts content into destinationPath after a 512-byte wrapped-key header. Without an Aes,
    /// it generates a new key and IV and wraps them with keyName. With an Aes, it uses that
    /// instance's key and IV and the wrapped values the caller passes. SaveReport uses the first
    /// form, giving each report its own key.
    /// </summary>
    private void EncryptFile(string content,
        string destinationPath,
        string keyName,
        Aes? aes = null,
        byte[]? encryptedAesKey = null,
        byte[]? encryptedAesIv = null)
    {
        byte[] aesKey;
        byte[] aesIV;
        if (aes is null)
        {
            this.GenerateEncryptedAesKey(
                keyName,
                out aesKey,
                out aesIV,
                out encryptedAesKey,
                out encryptedAesIv);
        }
        else
        {
            aesKey = aes.Key;
            aesIV = aes.IV;
        }

        using var inputFileStream = new MemoryStream(Encoding.UTF8.GetBytes(content));
        using var outputFileStream = new FileStream(destinationPath,
                               FileMode.Create);
        
        PackageManagerService.WriteEncryptedKeysInTheBeginingOfFile(encryptedAesKey, encryptedAesIv, outputFileStream);

        this.EncryptFileWithAes(inputFileStream,
            outputFileStream, aesKey, aesIV);
    }

    /// <summary>
    /// Writes the two wrapped blobs back to back at the current position, which is the start of a
    /// freshly created stream; readers expect exactly 256 + 256 bytes.
    /// </summary>
    private static void WriteEncryptedKeysInTheBeginingOfFile(byte[] encryptedAesKey, byte[] encryptedAesIv,
        FileStream outputStream)
    {
        outputStream.Write(encryptedAesKey, 0, encryptedAesKey.Length);
        outputStream.Write(encryptedAesIv, 0, encryptedAesIv.Length);
    }

    /// <summary>
    /// Creates a fresh AES key and IV and wraps each with the public part of the keyName platform
    /// key, returning both the plain and the wrapped forms.
    /// </summary>
    private void GenerateEncryptedAesKey(
        string keyName,
        out byte[] aesKey,
        out byte[] aesIV,
        out byte[] encryptedAesKey,
        out byte[] encryptedAesIv)
    {
        var tpmEntropy       = this.platformKeyProvider.GetOrCreateKey(keyName);
        var clientPublicKey  = PackageManagerService.CreateTpmPublicKey(tpmEntropy);
        (aesKey, aesIV)      = this.GenerateAesKeyAndIV();
        encryptedAesKey  = EncryptWithPublicKey(clientPublicKey, aesKey);
        encryptedAesIv   = EncryptWithPublicKey(clientPublicKey, aesIV);
    }

    /// <summary>
    /// Downloads all distinct resource files in one batch, blocking until the observable terminates
    /// and forwarding progress. It returns null without downloading when no package lists a
    /// resource. On error it throws DownloadResourcesException with the failing file id, taken from
    /// FidoException.FileId or the exception's Data["FileId"] entry.
    /// </summary>
    private DirectoryInfo DownloadResources(IReadOnlyDictionary<string, OfflineMetadata> offlinePackages,
        IObserver<IPrepareOfflineOutput> observer, PrepareOfflineContext context)
    {
        context.BumpStep("Download Resources");

        if (!HasAnyResource(offlinePackages))
        {
            return null;
        }

        IFileInformation[] filesToDownload = RetrieveResourceList(offlinePackages);

        Exception exceptionToReport = null;
        var autoResetEvent = new AutoResetEvent(false);
        fidoService.DownloadFiles(filesToDownload).Subscribe(next =>
            {
                context.CurrentProgress = (int)next;
                observer.OnNext(context.Clone());
            },
            error =>
            {
                exceptionToReport = error;
                autoResetEvent.Set();
            }, () =>
            {
                context.CurrentProgress = 100;
                observer.OnNext(context.Clone());
                autoResetEvent.Set();
            });

        autoResetEvent.WaitOne();

        if (exceptionToReport is not null)
        {
            var fileId = exceptionToReport is FidoException fex
                ? fex.FileId
                : exceptionToReport.Data["FileId"]?.ToString();

            throw new DownloadResourcesException(exceptionToReport.Message, fileId, exceptionToReport);
        }

        // Returns the directory that the file service reports for the first downloaded file.
        return fidoService.GetFileInfo(filesToDownload[0].DestinationName).Directory;
    }

    private static bool HasAnyResource(IReadOnlyDictionary<string, OfflineMetadata> offlinePackages)
    {
        return offlinePackages.Values.Any(offlineMetadata => !offlineMetadata.Resources.IsNullOrEmpty());
    }

    /// <summary>
    /// offline.json decrypts to a dictionary keyed by chassis string. Its AES key, unwrapped with
    /// the first input's chassis key as in UnzipAndEncryptFiles, is attached to every package
    /// because all extracted bodies share it. Packages joined to an input receive the Offiser
    /// package id, chassis id, extracted folder, a 28-day UTC expiry, state Cached, and per-file
    /// display text and extra information.
    /// </summary>
    private IReadOnlyDictionary<string, OfflineMetadata> RetrieveOfflinePackagesInformation(DirectoryInfo directoryInfo,
        IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs, Guid offiserPackageId)
    {
        // Read and Decrypt offline.json file - contents metadata information
        var infoFileInfo = new FileInfo(Path.Combine(directoryInfo.FullName, "offline.json"));
        var encryptedBytes = File.ReadAllBytes(infoFileInfo.FullName);
        this.ReadKeys(prepareOfflineInputs[0].ChassisIdentifier.ToString(),
            encryptedBytes, out var aesKey, out var aesIv);
        var decryptedContent = this.DecryptFile(infoFileInfo.FullName, encryptedBytes, aesKey, aesIv, true);
        // Transform decrypted content from Json to OfflinePackage
        var offlinePackages = serializer.DeserializeFromJson<Dictionary<string, OfflineMetadata>>(decryptedContent);

        offlinePackages.Values.ForEach(offlinePackage =>
        {
            offlinePackage.AesKey = aesKey;
            offlinePackage.AesIv = aesIv;
        });

        // Chassis strings are joined by exact comparison. Files match input packages only when the
        // file Id equals the Guid's default lowercase hyphenated string. Duplicate chassis among
        // the inputs make ToDictionary throw.
        var offlinePackagesWithHashes = prepareOfflineInputs
            .Join(offlinePackages,
                input => input.ChassisIdentifier.ToString(),
                offlinePackage => offlinePackage.Key,
                (input, offlinePackage) => KeyValuePair.Create(input.ChassisIdentifier.ToString(), new
                {
                    input.ExtraInformation,
                    OfflinePackage = offlinePackage.Value,
                    Files = offlinePackage.Value.Files
                        .Join(input.Packages,
                            storedOfflineFile => storedOfflineFile.Id,
                            inputOperation => inputOperation.Id.ToString(),
                            (storedOfflineFile, inputOperation) => new
                            {
                                StoredOfflineFile = storedOfflineFile,
                                inputOperation.DisplayText,
                                inputOperation.ExtraInformation
                            })
                }))
            .ToDictionary();

        foreach (var offlinePackage in offlinePackagesWithHashes)
        {
            var chassisFolderName = new DirectoryInfo(Path.Combine(directoryInfo.FullName, offlinePackage.Key));
            offlinePackage.Value.OfflinePackage.OffiserPackageId = offiserPackageId;
            offlinePackage.Value.OfflinePackage.ChassisId = (ChassisId)offlinePackage.Key;
            offlinePackage.Value.OfflinePackage.Directory = chassisFolderName;
            offlinePackage.Value.OfflinePackage.ExpirationDate = DateTime.UtcNow.AddDays(28);
            offlinePackage.Value.OfflinePackage.State = PackageState.Cached;

            // Add extra information to offample package also to stored offline file
            offlinePackage.Value.Files.ForEach(file =>
            {
                file.StoredOfflineFile.ExtraInformation = file.ExtraInformation;
                file.StoredOfflineFile.DisplayText = file.DisplayText;
            });
        }

        // Returns the whole deserialized dictionary, so chassis without a matching input are
        // included with only their deserialized values and the shared key.
        return offlinePackages;
    }

    /// <summary>
    /// Merges resources across packages by FileName, so a file listed by several chassis is
    /// downloaded once using its first listing. For example, if A and B both list img/a.png with
    /// Url /r/a and a blank DestinationName, one entry results, with identifier /r/a and
    /// destination img/a.png. Blank file names are dropped.
    /// </summary>
    private static IFileInformation[] RetrieveResourceList(
        IReadOnlyDictionary<string, OfflineMetadata> offlinePackages)
    {
        var filesToDownload = offlinePackages
            .SelectMany(op => op.Value.Resources, (op, r) => new { op, r })
            .GroupBy(c => c.r.FileName, c => c.r)
            .Select(g => new { g, first = g.First() })
            .Where(c => !string.IsNullOrWhiteSpace(c.first.FileName))
            .Select(c => new FileInformation
            {
                FileIdentifier = string.IsNullOrWhiteSpace(c.first.Url) ? c.first.FileName : c.first.Url,
                DestinationName =
                    string.IsNullOrWhiteSpace(c.first.DestinationName) ? c.first.FileName : c.first.DestinationName
            })
            .ToArray();

        return filesToDownload;
    }

    /// <summary>
    /// The final step confirms success to Offiser, then emits a Finished snapshot with state Cached
    /// and progress 100. If the confirm call throws, no Finished snapshot is emitted and
    /// PrepareOffline rolls back.
    /// </summary>
    private async Task ConfirmDownload(PrepareOfflineResponse prepareOfflineResponse,
        IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs, IHeader header,
        IObserver<IPrepareOfflineOutput> observer,
        PrepareOfflineContext context)
    {
        context.BumpStep("Confirm Download");
        await SendConfirmDownload(prepareOfflineResponse, prepareOfflineInputs, true, header);

        context.CurrentStepName = "Finished";
        context.CurrentProgress = 100;
        context.State = PackageState.Cached;
        observer.OnNext(context.Clone());
    }

    private async Task UnconfirmDownload(PrepareOfflineResponse prepareOfflineResponse,
        IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs, IHeader header)
    {
        await SendConfirmDownload(prepareOfflineResponse, prepareOfflineInputs, false, header);
    }

    /// <summary>
    /// Builds one OffiserPackage per input, each with the shared Offiser package id, the chassis
    /// number and series, and the isDownloaded flag; an unconfirm is the same request with false.
    /// </summary>
    private async Task SendConfirmDownload(PrepareOfflineResponse prepareOfflineResponse,
        IReadOnlyList<IPrepareOfflineInput> prepareOfflineInputs, bool isDownloaded, IHeader header)
    {
        ConfirmDownloadRequest firstStepRequest = new ConfirmDownloadRequest
        {
            Packages = prepareOfflineInputs.Select(input => new OffiserPackage
            {
                Id = prepareOfflineResponse.OffiserPackageId,
                ChassisId = new ChassisId
                {
                    Number = input.ChassisIdentifier.Number,
                    Series = input.ChassisIdentifier.Series
                },
                IsSuccessful = isDownloaded
            }).ToList()
        };
        
        await offiserService.ConfirmDownload(firstStepRequest, header);
    }
}
