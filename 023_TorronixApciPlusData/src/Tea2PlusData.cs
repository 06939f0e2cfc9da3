/*
 * Opens the data behind a keyed shared context, either from a local .db7 file with an extracted
 * cache directory or from an online cache path, and hands back the Tea2PlusData attached to that
 * context. Static entry points fetch the context for a key, reset it when a reload is needed,
 * attach a new instance, decrypt and deserialize metadata, build the parameter and partnumber
 * trees, open the Tea2 data context and refresh cached views, in that order. PatchLocker read and
 * write locks guard each step. A static per-key map tracks the background patch thread, and a
 * static map holds pending filter updates per path.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using static Torronix.ApciPlus.ApciWrapper.ApciDb;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data.Cache;
using Torronix.ApciPlus.Data.Json;
using Torronix.ApciPlus.Data.Licensing;
using static Torronix.ApciPlus.Data.TEACoreContext;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Shared;
using Torronix.ApciPlus.Tea2Plus;
using Torronix.ApciPlus.Utilities;
using Torronix.ApciPlus.Data.Exceptions;
using Torronix.ApciPlus.Data.Entities;

namespace Torronix.ApciPlus.Data;
// ReSharper disable once UseNameofExpression

/// <summary>
/// This class is the main class for accessing the TeaCore database.
/// </summary>
/// <remarks>
/// This class creates a brand new context for accessing the database, and not allowing parallell instances.
/// </remarks>

public partial class Tea2PlusData : IParameterMetadataSource, IDataSource, IDisposable, IWantCaptions, IParameterBindingSource, IParameterDataSource,
    IParameterPresentationSource, ILanguageData, IDtcDataSource, IFailureComponentDataSource, ISecuritySource, INodeNameCaptionSource,
    IParameterDidInfoSource, IMinMaxParameterSource, IOnVehicleTestDataSource, IComponentCaptionDataSource, IUnitDataSource, ITextDataSource,
    IDiagnosticObjectGroupDataSource, IHardwareInformationSource, ISoftwareInformationSource, IDtcImplementationInfoSource, IParameterCodesSource,
    IT3DataSource, IAuthorizedUsageGroupSource
{
    /// <summary>
    /// Key of the shared context this instance belongs to. Each instance-side lookup of the context
    /// resolves this key anew instead of holding a context reference.
    /// </summary>
    private readonly string _teacoreContextKey;

    /// <summary>
    /// Assigned only by the static OpenTea2Data(db7Path, dbKey) overload. The TEACoreContext
    /// property does not read it and goes through the key instead.
    /// </summary>
    private TEACoreContextClass? _TEACoreContext;

    /// <summary>
    /// Background patch thread per context key, shared by all instances. A null entry means no
    /// thread is registered. Both reload paths interrupt and null the entry before resetting the
    /// context, so the thread started for the old context is stopped before the context is
    /// replaced.
    /// </summary>
    private static Dictionary<string, Thread>? _RunPatchThread;

    /// <summary>
    /// Cache wrapper built in the constructor from the context that is current for the key at that
    /// moment. It answers IsMswRegulated and carries the PreventOnline switch.
    /// </summary>
    private CacheContext cacheContext;

    internal TEACoreContextClass GetTEACoreContext()
    {
        return TEACoreContextClass.GetInstance(_teacoreContextKey);
    }

    private static TEACoreContextClass GetTEACoreContext(string teaCoreContextKey)
    {
        return TEACoreContextClass.GetInstance(teaCoreContextKey);
    }

    /// <summary>
    /// Resolved on every access. After ResetInstance for the same key it therefore yields the new
    /// context, not the one that existed when this instance was built.
    /// </summary>
    private TEACoreContextClass TEACoreContext => GetTEACoreContext();

    [System.Diagnostics.DebuggerHidden]
    internal Tea2PlusData(string teacoreContextKey)
    {
        _teacoreContextKey = teacoreContextKey;
        // The key must be stored first, because the TEACoreContext property reads it to supply the
        // context for the cache wrapper.
        cacheContext = new CacheContext(TEACoreContext, teacoreContextKey);
    }

    /// <summary>
    /// Builds an in-memory database for tests on the default key. The write lock keeps readers out
    /// while the context is reset and filled.
    /// </summary>
    internal static Tea2PlusData GetEmptyDatabase()
    {
        using (TEACoreContextClass.PatchLocker.WaitUntilOkayToWrite(GlobalConstants.DefaultTEACoreContextKey))
        {
            TEACoreContextClass.ResetInstance(GlobalConstants.DefaultTEACoreContextKey);
            var emptyDatabase = new Tea2PlusData(GlobalConstants.DefaultTEACoreContextKey);
            // Fetched after ResetInstance, so the fresh context is the one configured below, not
            // the discarded one.
            var teaCoreContext = TEACoreContextClass.GetInstance();
            teaCoreContext.Language = teaCoreContext.DefaultLanguage;
            teaCoreContext.Tea2PlusData = emptyDatabase;
            teaCoreContext.DbOpenType = DbOpenType.DummyInTests;
            teaCoreContext.CachedDatabaseAll = new DatabaseAll(teaCoreContext);
            // RefreshStuff runs last, once language, data owner, open type and DatabaseAll are in
            // place on the context it receives.
            teaCoreContext.CachedDatabaseAll.RefreshStuff(teaCoreContext);
            // Blocks online lookups through this instance's cache context.
            emptyDatabase.cacheContext.PreventOnline = true;
            return emptyDatabase;
        }
    }

    /// <summary>
    /// Attaches a data owner to the context for dbKey on first use, then lets the context produce
    /// the string from the seed.
    /// </summary>
    public static string GetRandomString(byte[] seed, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        var iTEACoreContext = GetTEACoreContext(dbKey);
        if (iTEACoreContext.Tea2PlusData == null)
        {
            iTEACoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
        }

        return iTEACoreContext.GetRandomString(seed);
    }

    public static bool IsMswRegulated(string mswPartnumber, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        // The static form asks the cache context of the data owner stored for dbKey. The instance
        // form below uses this object's own cache context, which may belong to a different key.
        return TEACoreContextClass.GetInstance(dbKey).Tea2PlusData.cacheContext.IsMswRegulated(mswPartnumber);
    }

    public bool IsMswRegulated(string mswPartnumber)
    {
        return cacheContext.IsMswRegulated(mswPartnumber);
    }

    [Obsolete("This doesn't work on Unified yet")]
    public static byte[] GetRandomSeed(string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        throw new NotSupportedException("This doesn't work on Unified yet");
    }

    /// <summary>
    /// Replaces the random value held by the authorization office of the context for dbKey.
    /// </summary>
    public static void SetRandomString(string r, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        GetTEACoreContext(dbKey).authorizationOffice.OverrideRandom(r);
    }


    /// <summary>
    /// Stores the random seed so that it can be accessed by the backend later on, if the random calculation were to move.
    /// </summary>
    /// <param name="r">The random that is calculated.</param>
    /// <param name="dbKey">The database key to use, will default to the dafult database.</param>
    public static void SetRandomStringForBackend(string r, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        GetTEACoreContext(dbKey).authorizationOffice.OverrideRandomForBackend(r);
    }

    /// <summary>
    /// Opens data in online mode for dbKey. Non-PRV requests throw. A context that is already
    /// online returns its current data owner without a reload. Otherwise the context is torn down
    /// and rebuilt under the write lock.
    /// </summary>
    public static Tea2PlusData GetOnlineDatasource(IApciUpdateRelayer? relayer, bool isPrv, string cachePath, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        var TEACoreContext = GetTEACoreContext(dbKey);
        if (TEACoreContext.Tea2PlusData == null)
        {
            TEACoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
        }

        // This check runs after the lazy creation above, so a rejected call still leaves a data
        // owner attached to the context.
        if (isPrv == false)
        {
            throw log.Error(new DatabaseException(TEACoreContext.Db7Path, "Released data is not supported yet, only PRV.", null));
        }

        // Returns early without taking any lock, so repeating an online open for the same key does
        // no work.
        if (TEACoreContext.DbOpenType == DbOpenType.Online)
        {
            return TEACoreContext.Tea2PlusData;
        }

        using (TEACoreContextClass.PatchLocker.WaitUntilOkayToWrite(dbKey))
        {
            // Stops the patch thread registered for this key before its context is disposed.
            if (_RunPatchThread != null && _RunPatchThread.ContainsKey(dbKey) && _RunPatchThread[dbKey] != null)
            {
                _RunPatchThread[dbKey].Interrupt();
                _RunPatchThread[dbKey] = null;
            }

            TeaCoreLogger.CloudLog.Log("Opening Online with DB7 in RAM - clear!");
            TEACoreContext.DisposeStuffAndPrepareForNewConnection();
            TEACoreContext.CachedDatabaseAll = null;
            TeaCoreLogger.CloudLog.Log("Opening Online with DB7 in RAM - cleared!");
            // After ResetInstance the local variable still refers to the discarded context. It is
            // fetched again on the next line, and everything below configures the new one.
            TEACoreContextClass.ResetInstance(dbKey);

            TEACoreContext = GetTEACoreContext(dbKey);

            TEACoreContext.Tea2PlusData = new Tea2PlusData(dbKey);

            TEACoreContext.DbOpenType = DbOpenType.Online;
            TEACoreContext.Db7Path = null;
            TEACoreContext.Relayer = relayer;
            TEACoreContext.ReleaseId = "";
            TEACoreContext.DatabaseType = DatabaseType.Aftermarket;
            TEACoreContext.Db7Path = cachePath;


            TEACoreContext.CachedDatabaseAll = new DatabaseAll(TEACoreContext);

            // Metadata is optional in online mode. When the encrypted metadata file exists, it is
            // decrypted with the context's key and then decompressed and deserialized as JSON.
            // When it is absent, the context keeps an empty DatabaseAll.
            if (File.Exists(Db7OnlineDatabaseSubPaths.GetPathToMetadataBinFile(TEACoreContext.Db7Path)))
            {
                var metadata = File.ReadAllBytes(Db7OnlineDatabaseSubPaths.GetPathToMetadataBinFile(TEACoreContext.Db7Path));
                var decr = new SymmetricCrypto(TEACoreContext.GetEncryptionKey()).Decrypt(metadata);
                TEACoreContext.CachedDatabaseAll.DatabaseMetadata = JsonUtil.DecompressAndDeserializeJson<DatabaseMetadata>(decr, new DatabaseMetadataJsonContext());
            }
            else
            {
                TEACoreContext.CachedDatabaseAll = new DatabaseAll(TEACoreContext);
            }

            // The tree files are located from Db7Path, so these lines must follow the assignment
            // of cachePath above.
            TEACoreContext.ParameterCTree = new ParameterCTree(Db7OnlineDatabaseSubPaths.GetPathToParameterBin(TEACoreContext.Db7Path) + ".ctree", TEACoreContext._sc);
            TEACoreContext.PartnumberCTree = new PartnumberCTree(Db7OnlineDatabaseSubPaths.GetPathToPartnumberBin(TEACoreContext.Db7Path) + ".ctree", TEACoreContext._sc, TEACoreContext);

            // Definitions are split and languages set up before OpenTea2Data opens the data
            // context. The online patch runs next, and RefreshStuff recomputes the cached views
            // last.
            TEACoreContext.SplitParameterDataDefinitions();
            TEACoreContext.SetupLanguages();
            TEACoreContext.Tea2PlusData.OpenTea2Data(dbKey);
            TEACoreContext.PatchOnlineDatabase();
            TEACoreContext.CachedDatabaseAll.RefreshStuff(TEACoreContext);

            return TEACoreContext.Tea2PlusData;
        }
    }

    /// <summary>
    /// Opens the Tea2 data context for dbKey once. A later call finds it set and returns SUCCESS
    /// without reopening. The back link to the context is set before DBOpenDb7, which receives the
    /// same context.
    /// </summary>
    internal APCIDBReturnCodes OpenTea2Data(string dbKey)
    {
        var teaCoreContext = TEACoreContextClass.GetInstance(dbKey);
        if (teaCoreContext.Tea2ApciDataContext != null)
        {
            TeaCoreLogger.CloudLog.Log("OpenTea2Data, already open!");
            return APCIDBReturnCodes.SUCCESS;
        }

        teaCoreContext.Tea2ApciDataContext = new Tea2ApciDataContext();
        teaCoreContext.Tea2ApciDataContext.TEACoreContext = teaCoreContext;
        teaCoreContext.Tea2Data = new Tea2Data(teaCoreContext.Tea2ApciDataContext);

        return teaCoreContext.Tea2ApciDataContext.DBOpenDb7(teaCoreContext);
    }

    /// <summary>
    /// Reuses the open data context only when the stored path equals db7Path. Otherwise it attaches
    /// a new data owner, opens the file and throws ApcidbException, carrying the return code as a
    /// byte, on any result other than SUCCESS.
    /// </summary>
    internal static Tea2ApciDataContext OpenTea2Data(string db7Path, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        var TEACoreContext = TEACoreContextClass.GetInstance(dbKey);

        if (TEACoreContext.Tea2ApciDataContext != null &&TEACoreContext.Db7Path == db7Path)
        {
            return TEACoreContext.Tea2ApciDataContext;
        }

        TEACoreContext.Tea2PlusData = new Tea2PlusData(dbKey);

        TEACoreContext.Tea2ApciDataContext = new Tea2ApciDataContext();
        TEACoreContext.Tea2ApciDataContext.TEACoreContext = TEACoreContext;
        TEACoreContext.Tea2ApciDataContext.TEACoreContext.Db7Path = db7Path;
        var returnCode = TEACoreContext.Tea2ApciDataContext.DBOpenDb7(TEACoreContext);
        if (returnCode != APCIDBReturnCodes.SUCCESS)
        {
            throw new Torronix.ApciPlus.ApciWrapper.ApciDb.ApcidbException("Test database could not be opened, " + db7Path, (byte)returnCode);
        }

        // This is the only place that fills the instance's _TEACoreContext field.
        TEACoreContext.Tea2PlusData._TEACoreContext = TEACoreContext;
        return TEACoreContext.Tea2ApciDataContext;
    }

    public Tea2Data GetTea2Data(string dbKey)
    {
        return TEACoreContextClass.GetInstance(dbKey).Tea2Data;
    }

    /// <summary>
    /// Snapshot of full path, size and UTC last write time, used to tell whether the db7 file
    /// changed since its cache was extracted. Returns null when the file is missing.
    /// </summary>
    private static Db7FileInfo? GetFileInfo(string db7Path)
    {
        var fileInfo = new FileInfo(db7Path);
        if (!fileInfo.Exists)
        {
            return null;
        }

        return new Db7FileInfo()
        {
            FullPath = fileInfo.FullName,
            FileSize = fileInfo.Length,
            ModifiedDate = fileInfo.LastWriteTimeUtc
        };
    }

    /// <summary>
    /// Writes the snapshot as JSON to a file named fileinfo inside the "&lt;db7Path&gt;.cache"
    /// directory. Does nothing when the db7 file is missing.
    /// </summary>
    private static void SaveFileInfo(string db7Path)
    {
        var fileInfo = GetFileInfo(db7Path);
        if (fileInfo == null)
        {
            return;
        }

        var json = fileInfo.Serialize(new Db7FileInfoJsonContext());
        File.WriteAllText(Path.Combine(db7Path + ".cache", "fileinfo"), json);
    }

    /// <summary>
    /// Returns true only when the stored snapshot matches the current file on all three fields. A
    /// missing or unreadable fileinfo, a null result or any exception gives false, which the caller
    /// treats as a stale cache. Example: same path and size but a later write time returns false.
    /// </summary>
    private static bool CompareFileInfo(string db7Path)
    {
        try
        {
            var newFileinfo = JsonUtil.DeserializeJson<Db7FileInfo>(File.ReadAllText(Path.Combine(db7Path + ".cache", "fileinfo")), new Db7FileInfoJsonContext());
            if (newFileinfo == null)
            {
                return false;
            }

            var d7fInfo = GetFileInfo(db7Path);
            if (newFileinfo.FullPath == d7fInfo?.FullPath && newFileinfo.FileSize == d7fInfo?.FileSize && newFileinfo.ModifiedDate == d7fInfo?.ModifiedDate)
            {
                return true;
            }

            return false;
        }
        catch (Exception _)
        {
            return false;
        }
    }

    /// <summary>
    /// Disposes the connection resources of the context for dbKey, but only when that context has
    /// no data owner attached.
    /// </summary>
    public void CloseFileHandlers(string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        var TEACoreContext = GetTEACoreContext(dbKey);
        if (TEACoreContext.Tea2PlusData == null)
        {
            TeaCoreLogger.CloudLog.Log("CloseConnections, start");
            TEACoreContext.DisposeStuffAndPrepareForNewConnection();
        }
    }

    /// <summary>
    /// Convenience overload: aftermarket data, empty release id and a four-hour update frequency.
    /// </summary>
    public static Tea2PlusData GetDatasourceDb7(IApciUpdateRelayer? relayer, string db7Path, bool acceptingPrvWithoutLicense, TimeSpan maxAgeOnDataBeforeForcePatch,
        string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        return GetDatasourceDb7(relayer, db7Path, "", DatabaseType.Aftermarket, acceptingPrvWithoutLicense, maxAgeOnDataBeforeForcePatch, TimeSpan.FromHours(4), dbKey);
    }

    /// <summary>
    /// Script builder overload: forced patch once the data is older than two days, a four-hour
    /// update frequency, and the script builder flag set on the context.
    /// </summary>
    public static Tea2PlusData GetDatasourceDb7ScriptBuilder(IApciUpdateRelayer? relayer, string db7Path, bool acceptingPrvWithoutLicense,
        string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        return GetDatasourceDb7(relayer, db7Path, "", DatabaseType.Aftermarket, acceptingPrvWithoutLicense, TimeSpan.FromDays(2), TimeSpan.FromHours(4), dbKey, true);
    }

    /// <summary>
    /// Compares the SHA-256 of the last UpdateInfo in the loaded metadata with the hash stored in
    /// the latest-update file at the last load. A missing file means the cache is not the same.
    /// Last() throws on an empty UpdateInfos list, so loaded metadata is required.
    /// </summary>
    private static bool IsSameDb7Cache(TEACoreContextClass TEACoreContext, string db7Path)
    {
        var cachedFilePath = Db7FileSubPaths.GetPathToLatestUpdateBinFile(db7Path);
        if (!File.Exists(cachedFilePath))
        {
            return false;
        }

        var latestUpdateInfo = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Last();
        var latestUpdateHash = JsonAux.GetSha256(JsonSerializer.SerializeToUtf8Bytes(latestUpdateInfo, typeof(UpdateInfo), new UpdateInfoJsonContext()));
        var cachedHash = File.ReadAllText(cachedFilePath);
        return latestUpdateHash == cachedHash;
    }

    /// <summary>
    /// Opens a db7 in two phases. Under the read lock, it returns the current data owner when the
    /// context already serves this path and the cache hash is unchanged. Otherwise, under the write
    /// lock and _lockObjOpen, it resets the context, extracts the cache if needed, loads metadata
    /// and trees, checks the PRV license, opens the data context and may start the patch thread.
    /// </summary>
    public static Tea2PlusData GetDatasourceDb7(IApciUpdateRelayer? relayer, string db7Path, string releaseId, DatabaseType databaseType,
        bool acceptingPrvWithoutLicense, TimeSpan maxAgeOnDataBeforeForcePatch, TimeSpan updateFrequency, string dbKey = GlobalConstants.DefaultTEACoreContextKey, bool iAmScriptbuilder = false)
    {
        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, start");
        TEACoreContextClass? TEACoreContext = GetTEACoreContext(dbKey);
        if (TEACoreContext.Tea2PlusData == null)
        {
            TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, start");
            TEACoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
        }

        // When this is first called, db7Path is from the Sharpevo (the consumer), we must lock on that path
        string lockFilePath = JsonAux.GetLockFilePath(db7Path + ".cache");
        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, waiting until read");
        using (TEACoreContextClass.PatchLocker.WaitUntilOkayToRead(dbKey))
        {
            bool cacheDeleted = false;
            // Onboard only: polls once per second while another party's lock file exists, giving
            // up after 300 polls, about five minutes. It then deletes the whole cache directory
            // when the recorded snapshot no longer matches the db7 file.
            if(TEACoreContextClass.IAmOnboard())
            {
                int waited = 0;
                while (File.Exists(lockFilePath))
                {
                    TeaCoreLogger.CloudLog.Log("IAmOnboard && File.Exists(lockFile)");
                    waited++;
                    if (waited >= 300)
                    {
                        TeaCoreLogger.CloudLog.Log("Timeout reached after 5 minutes. Exiting wait loop.");
                        break;
                    }

                    Thread.Sleep(1000);
                }

                if (!CompareFileInfo(db7Path))
                {
                    if (Directory.Exists(db7Path + ".cache"))
                    {
                        Directory.Delete(db7Path + ".cache", true);
                    }

                    // A deleted cache skips the fast path and forces the reload below, which
                    // extracts the cache again.
                    cacheDeleted = true;
                }
            }

            if (!cacheDeleted)
            {
                TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, got read");

                // Fast path: the requested path is the one already loaded.
                if (TEACoreContext.Db7Path == db7Path)
                {
                    // When this is NOT first called, db7Path is the cached download + .cache, if we didn't unlock after first call
                    // or the original path on vehicle open.
                    if (TEACoreContext.Db7Path == db7Path && TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.Count > 0)
                    {
                        // The license is checked here as well, because a cached PRV database
                        // returned from this branch never reaches the check in the reload branch.
                        if (acceptingPrvWithoutLicense == false && TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.First().Flags == DatabaseStatus.PRV)
                        {
                            TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.checking prv license1");
                            CheckPrvDesignLicense();
                        }

                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.checking prv license1 - done");

                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, IsSameDb7Cache, before");

                        // An unchanged latest-update hash means the loaded data is current. The
                        // method returns, releasing the read lock, and no reload happens.
                        if (IsSameDb7Cache(TEACoreContext, db7Path))
                        {
                            TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, IsSameDb7Cache - TRUE");
                            return TEACoreContext.Tea2PlusData;
                        }
                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7, IsSameDb7Cache - FALSE");  

                    }
                    else
                    {
                        TeaCoreLogger.CloudLog.Log($"DB7 File Path differs! Previous: {TEACoreContext.Db7Path}, New: {db7Path}");
                    }
                }
            }

            // Reaching this line means a reload: a different path, no status entries, a changed
            // cache hash or a deleted cache.
            TeaCoreLogger.CloudLog.Log("At reload");
        }

        // The write lock keeps readers of this key out while its context is replaced. _lockObjOpen
        // is a single static object, so it also serialises this block across all keys.
        using (TEACoreContextClass.PatchLocker.WaitUntilOkayToWrite(dbKey))
        {
            try
            {
                lock (_lockObjOpen)
                {
                    if (_RunPatchThread != null && _RunPatchThread.ContainsKey(dbKey) && _RunPatchThread[dbKey] != null)
                    {
                        _RunPatchThread[dbKey].Interrupt();
                        _RunPatchThread[dbKey] = null;
                    }

                    TeaCoreLogger.CloudLog.Log("Nulling CachedDatabaseAll, start");
                    TEACoreContext.DisposeStuffAndPrepareForNewConnection();
                    TEACoreContext.CachedDatabaseAll = null;
                    TeaCoreLogger.CloudLog.Log("Nulling CachedDatabaseAll, done");
                    // Same refetch as in the online path: the reset leaves the local variable
                    // pointing at the old context until the next assignment.
                    TEACoreContextClass.ResetInstance(dbKey);

                    TEACoreContext = GetTEACoreContext(dbKey);

                    TEACoreContext.Tea2PlusData = new Tea2PlusData(dbKey);
                    TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.in lock");
                    // Only paths ending in ".db7" are accepted. The check runs after the reset, so
                    // a rejected path still leaves a fresh, unloaded context behind.
                    if (!db7Path.EndsWith(".db7"))
                    {
                        throw log.Error(new DatabaseException(TEACoreContext.Db7Path, "Not correct file format.", null));
                    }

                    TEACoreContext.Db7Path = db7Path;
                    TEACoreContext.IAmScriptBuilder = iAmScriptbuilder;

                    TEACoreContext.Relayer = relayer;
                    TEACoreContext.ReleaseId = releaseId;
                    TEACoreContext.DatabaseType = databaseType;

                    TEACoreContext.UpdateFrequency = updateFrequency;

                    // Db7Path is cleared before throwing, so the context does not keep pointing at
                    // a missing file.
                    if (!File.Exists(db7Path))
                    {
                        TEACoreContext.Db7Path = "";
                        throw log.Error(new DatabaseException(TEACoreContext.Db7Path, "File does not exist", null));
                    }

                    // The cache is extracted only when the ".cache" directory is absent. The file
                    // snapshot is saved right after, so a later onboard open can tell whether the
                    // db7 changed.
                    if (!Directory.Exists(db7Path + ".cache"))
                    {
                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.!Directory.Exists");
                        InstallDb7(db7Path, dbKey, TEACoreContextClass.IAmOnboard());
                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.!Directory.InstallDb7.Done");
                        SaveFileInfo(db7Path);
                    }

                    TEACoreContext.DbOpenType = DbOpenType.Db7;

                    TEACoreContext.CachedDatabaseAll = new DatabaseAll(TEACoreContext);

                    // MSW lookups start empty on every reload.
                    TEACoreContext.CachedDatabaseAll.DatabaseMsw.MainSoftwareDict = new ConcurrentDictionary<string, MainSoftware>();
                    TEACoreContext.CompressedMsws = new Dictionary<string, byte[]>();

                    var encr = new SymmetricCrypto(TEACoreContext.GetEncryptionKey());
                    UpdateInfo updateInfo;
                    try
                    {
                        TEACoreContext.SetupLanguages();

                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.read cache - start");
                        byte[] metadata;
                        // The file from GetPathToMetadataBinParFile is read when it exists.
                        // Otherwise the file from GetPathToMetadataBinFile is used.
                        if (File.Exists(Db7FileSubPaths.GetPathToMetadataBinParFile(db7Path)))
                        {
                            metadata = File.ReadAllBytes(Db7FileSubPaths.GetPathToMetadataBinParFile(db7Path));
                        } else
                        {
                            metadata = File.ReadAllBytes(Db7FileSubPaths.GetPathToMetadataBinFile(db7Path));
                        }
                        var decr = encr.Decrypt(metadata);
                        try
                        {
                            TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: Exclusive decompress of decr....");
                            TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: ...done");
                        }
                        catch
                        {
                        }

                        try
                        {
                            // A decompression or deserialization failure is logged with the
                            // decrypted length, or a note that it is null, plus the path. It is
                            // then rethrown to the outer handler.
                            TEACoreContext.CachedDatabaseAll.DatabaseMetadata = JsonUtil.DecompressAndDeserializeJson<DatabaseMetadata>(decr, new DatabaseMetadataJsonContext());
                        }
                        catch (Exception ex)
                        {
                            TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: Got exception when trying to use JsonUtil.DecompressAndDeserializeJson");
                            TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: Got exception {ex}");
                            TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: Inner exception: {ex.InnerException}");
                            TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: decr is:");
                            if(decr == null)
                            {
                                TeaCoreLogger.CloudLog.Log($"GetDatasourceDb7: decr is null");
                            } else
                            {
                                TeaCoreLogger.CloudLog.Log($"decr.Lenght={decr.Length}");
                            }
                            TeaCoreLogger.CloudLog.Log("db7Path=" + db7Path);
                            throw;
                        }

                        // The trees are built only after metadata is loaded, so a bad key or
                        // corrupt metadata stops the load before any tree file is opened.
                        TEACoreContext.ParameterCTree = new ParameterCTree(Db7FileSubPaths.GetPathToParameterBin(db7Path) + ".ctree", TEACoreContext._sc);
                        TEACoreContext.PartnumberCTree = new PartnumberCTree(Db7FileSubPaths.GetPathToPartnumberBin(db7Path) + ".ctree", TEACoreContext._sc, TEACoreContext);

                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.read cache - done");

                        // The last UpdateInfo drives both the stored cache hash and the age check
                        // for the forced patch.
                        updateInfo = TEACoreContext.CachedDatabaseAll.DatabaseMetadata.UpdateInfos.Last();

                        TEACoreContext.SplitParameterDataDefinitions();

                        // Same hash computation as IsSameDb7Cache, so the next call with an
                        // unchanged cache takes the fast path.
                        var updateInfoHash = JsonAux.GetSha256(JsonSerializer.SerializeToUtf8Bytes(updateInfo, typeof(UpdateInfo), new UpdateInfoJsonContext()));
                        File.WriteAllText(Db7FileSubPaths.GetPathToLatestUpdateBinFile(db7Path), updateInfoHash);

                        // The lock file is removed once the cache has been read. The finally block
                        // below also removes it on every exit.
                        if (File.Exists(lockFilePath))
                        {
                            File.Delete(lockFilePath);
                        }

                    }
                    catch (Exception ex)
                    {
                        TeaCoreLogger.CloudLog.Log("Just before Wrong password: " + ex.Message + "\n\n" + ex.StackTrace);
                        throw log.Error(new DatabaseException(TEACoreContext.Db7Path, "Wrong password, Message = " + ex.Message + ", inner exception = " + ex.InnerException + "\n\nStackTrace = " + ex.StackTrace, null));
                    }

                    // Views are refreshed only after metadata and trees are in place.
                    TEACoreContext.CachedDatabaseAll.RefreshStuff(TEACoreContext);

                    TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.refresh done");
                    TeaCoreLogger.CloudLog.Log("TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.First().Flags: " + TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.First().Flags.ToString());
                    TeaCoreLogger.CloudLog.Log("acceptingPrvWithoutLicense: " + acceptingPrvWithoutLicense.ToString());

                    // Uses the first status entry. First() throws when the metadata has no status
                    // entries.
                    if (acceptingPrvWithoutLicense == false &&
                        TEACoreContext.CachedDatabaseAll.DatabaseMetadata.DatabaseStatuss.First().Flags == DatabaseStatus.PRV)
                    {
                        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.checking prv license");
                        CheckPrvDesignLicense();
                    }

                    TeaCoreLogger.CloudLog.Log("GetDatasourceDb7.checking prv license - done");

                    // The map is created on first use. TryAdd keeps an entry that already exists
                    // for the key and otherwise adds a null one.
                    if (_RunPatchThread == null)
                    {
                        _RunPatchThread = new Dictionary<string, Thread>();
                    }

                    _RunPatchThread.TryAdd(dbKey, null);

                    // The data context is opened before any patch thread is started for this key.
                    TEACoreContext.Tea2PlusData.OpenTea2Data(dbKey);

                    // A thread is started only when none is registered and the user is logged in.
                    // A registered thread is interrupted and removed when the user is logged out.
                    if (_RunPatchThread[dbKey] == null)
                    {
                        if (TEACoreContext.IsLoggedIn())
                        {
                            // Example: with a maximum age of two days and a last local update
                            // three days ago, the difference exceeds the limit, so
                            // RunFirstPatchAfterInstall runs on this thread before the background
                            // thread starts.
                            TimeSpan timeSinceLastUpdate = DateTime.Now - updateInfo.LocalUpdateTime;

                            // Sets the last patch time to the file-time origin, the same reset
                            // UpdateTeaCoreFilters applies when filters change.
                            TEACoreContext._lastPatchTime = DateTime.FromFileTime(0);

                            if (timeSinceLastUpdate > maxAgeOnDataBeforeForcePatch)
                            {
                                TEACoreContext.RunFirstPatchAfterInstall();
                            }

                            _RunPatchThread[dbKey] = new Thread(TEACoreContext.RunPatchThread);
                            // Marked as background, so it does not keep the process alive on exit.
                            _RunPatchThread[dbKey].IsBackground = true;
                            _RunPatchThread[dbKey].Start();
                        }
                    }
                    else if (TEACoreContext.IsLoggedIn() == false)
                    {
                        _RunPatchThread[dbKey].Interrupt();
                        _RunPatchThread[dbKey] = null;
                    }

                    return TEACoreContext.Tea2PlusData;
                }
            }
            catch (Exception ex)
            {
                TeaCoreLogger.CloudLog.Log("ERROR!!!!! GetDatasourceDb7!\n\n" + ex.Message + "\n\n" + ex.StackTrace);
                TeaCoreLogger.CloudLog.Log(ex.ToString());
                throw;
            }
            finally
            {
                // Runs on success and on failure, so a lock file left by this call never survives
                // it.
                if (File.Exists(lockFilePath))
                {
                    File.Delete(lockFilePath);
                }
            }
        }
    }

    /// <summary>
    /// Runs the PRV license check. Any exception passes through log.Error, and the exception it
    /// returns is thrown.
    /// </summary>
    private static void CheckPrvDesignLicense()
    {
        try
        {
            PrvLicenseVerifier.Instance.CheckLicense();
        }
        catch (Exception exc)
        {
            throw log.Error(exc);
        }
    }

    /// <summary>
    /// Records filters per db7 path in the static FilterUpdates map. If the default context already
    /// serves this path, identical filters return without storing, and different ones first reset
    /// the last patch time.
    /// </summary>
    public static void UpdateTeaCoreFilters(string path, List<string> contexts, List<string> languages, List<string> nodes)
    {
        var tcf = new TEACoreContext.TeaCoreFilter
        {
            Contexts = contexts,
            Languages = languages,
            Nodes = nodes
        };

        var TEACoreContext = GetTEACoreContext(GlobalConstants.DefaultTEACoreContextKey);

        if (TEACoreContext.Db7Path == path)
        {
            if (!TEACoreContextClass.AreFiltersIdentical(TEACoreContext.GetFilter(), tcf))
            {
                TEACoreContext._lastPatchTime = DateTime.FromFileTime(0);
            }
            else
            {
                return;
            }
        }

        if (TEACoreContextClass.FilterUpdates == null)
        {
            TEACoreContextClass.FilterUpdates = new Dictionary<string, TEACoreContext.TeaCoreFilter>();
        }

        // After these two lines the path maps to tcf, whether or not it was present before.
        TEACoreContextClass.FilterUpdates.TryAdd(path, tcf);

        TEACoreContextClass.FilterUpdates[path] = tcf;
    }

    /// <summary>
    /// Opens without a relayer and with a forced-patch age of 50 × 365 = 18,250 days, so the age
    /// check practically never forces a first patch. A logged-in user still gets a background patch
    /// thread.
    /// </summary>
    public static Tea2PlusData GetDatasourceDb7NoUpdates(string db7Path, bool acceptingPrvWithoutLicense, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7NoUpdates GetTEACoreContext");
        var _ = GetTEACoreContext(dbKey);
        TeaCoreLogger.CloudLog.Log("GetDatasourceDb7NoUpdates.start");
        TeaCoreLogger.CloudLog.Log("acceptingPrvWithoutLicense (before): " + acceptingPrvWithoutLicense.ToString());
        var ret = GetDatasourceDb7(null, db7Path, "", DatabaseType.Aftermarket, acceptingPrvWithoutLicense, TimeSpan.FromDays(50 * 365), TimeSpan.FromHours(4), dbKey);
        TeaCoreLogger.CloudLog.Log("acceptingPrvWithoutLicense (after): " + acceptingPrvWithoutLicense.ToString());
        return ret;
    }

    /// <summary>
    /// Under the write lock for dbKey, deletes any existing "&lt;db7Path&gt;.cache" directory and
    /// extracts the db7 anew. useLocking is passed through to the extraction.
    /// </summary>
    public static void InstallDb7(string db7Path, string dbKey = GlobalConstants.DefaultTEACoreContextKey, bool useLocking = false)
    {
        using (TEACoreContextClass.PatchLocker.WaitUntilOkayToWrite(dbKey))
        {
            if (Directory.Exists(db7Path + ".cache"))
            {
                Directory.Delete(db7Path + ".cache", true);
            }

            JsonAux.ExtractDb7(db7Path, useLocking);
        }
    }


    /// <summary>
    /// Takes the write lock for dbKey and delegates to the longer overload with aftermarket type,
    /// empty release id and three fixed boolean flags.
    /// </summary>
    public static UpdateInformation GetNewDatasourceFromFilters(IApciUpdateRelayer? relayer, string db7Path, bool isPrv, bool isOtd, bool isDtr,
        bool isRmi, List<string> contexts, List<string> languages, List<string> nodes, string dbKey = GlobalConstants.DefaultTEACoreContextKey)
    {
        using (TEACoreContextClass.PatchLocker.WaitUntilOkayToWrite(dbKey))
        {
            return GetNewDatasourceFromFilters(relayer, db7Path, isPrv, isOtd, isDtr, isRmi, contexts, languages, nodes, "", DatabaseType.Aftermarket, dbKey, false, false, true);
        }
    }
}
