/*
 * Turns rotated log files into zip archives, uploads them, and removes expired leftovers, all in
 * three subfolders of the log directory. Old logs move from the log directory into a timestamped
 * folder in Temp. That folder is zipped into ToUpload together with its header log. After upload,
 * the folder moves to ToDelete, which the cleanup pass empties at the end. Construction starts one
 * compression pass in the background. UploadFiles and CompressStoredLogs share lockThis for folder
 * creation and cleanup, but the upload loop itself runs outside the lock. The expiry used by
 * cleanup is the configured log file age counted back from the current UTC time.
 */
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO.Compression;
using ElvaRo.Core.Domain;
using ElvaRo.Core.Interfaces;
using ElvaRo.Infrastructure.Domain.Logging;
using ElvaRo.Infrastructure.Domain.ProdComOnline;
using ElvaRo.Infrastructure.Interfaces;

namespace ElvaRo.Infrastructure.Services.Logging;

internal class LogStorageService : ILogStorageService
{
    /// <summary>
    /// Serializes folder creation, compression and cleanup between the background pass and
    /// UploadFiles, so one call cannot delete Temp or ToUpload while the other is filling them.
    /// </summary>
    private readonly Lock lockThis = new();
    private readonly DirectoryInfo TempDirectory;
    private readonly DirectoryInfo ToUploadDirectory;
    private readonly DirectoryInfo ToDeleteDirectory;
    /// <summary>
    /// Set only by Dispose; each public entry point checks it before doing any work.
    /// </summary>
    private bool isDisposed;

    private readonly ILogService logService;
    private readonly LogOptions logOptions;
    private readonly IProdComOnlineService prodComOnlineService;
    private readonly IDorderaLoggerWrapper dorderaLoggerWrapper;
    private readonly ISerializer serializer;

    public LogStorageService(
        [DisallowNull]   ILogService         logService,
        [DisallowNull]   LogOptions          logOptions,
        [DisallowNull]   IProdComOnlineService prodComOnlineService,
        [DisallowNull]   IDorderaLoggerWrapper  dorderaLoggerWrapper,
        [DisallowNull] ISerializer          serializer)
    {
        ArgumentNullException.ThrowIfNull(logService);
        ArgumentNullException.ThrowIfNull(logOptions);
        ArgumentNullException.ThrowIfNull(prodComOnlineService);
        ArgumentNullException.ThrowIfNull(dorderaLoggerWrapper);
        ArgumentNullException.ThrowIfNull(serializer);

        this.logService            = logService;
        this.logOptions            = logOptions;
        this.prodComOnlineService  = prodComOnlineService;
        this.dorderaLoggerWrapper     = dorderaLoggerWrapper;
        this.serializer            = serializer;

        // These are only paths here; PrepareDirectories creates the folders, and DeleteOldFiles
        // may remove them again.
        TempDirectory     = new(Path.Combine(logOptions.File.Directory.FullName, "Temp"));
        ToUploadDirectory = new(Path.Combine(logOptions.File.Directory.FullName, "ToUpload"));
        ToDeleteDirectory = new(Path.Combine(logOptions.File.Directory.FullName, "ToDelete"));

        // The task is not awaited, so a call to UploadFiles made right after construction can run
        // while this pass is still under way. It then waits only at the lock-protected steps.
        _ = Task.Run(() =>
        {
            CompressStoredLogs();
        });
    }

    #region Cleanup current logs.

    /// <summary>
    /// Step order matters. The folders must exist before logs move into Temp, zipping reads Temp,
    /// and cleanup runs last so it sees the new ToUpload entries. The folder preparation and the
    /// cleanup in UploadFiles share lockThis with this pass.
    /// </summary>
    public void CompressStoredLogs()
    {
        // The check runs before the lock is taken, so a disposed instance throws instead of
        // waiting.
        ObjectDisposedException.ThrowIf(isDisposed, this);

        lock (lockThis)
        {
            try
            {
                PrepareDirectories(TempDirectory, ToUploadDirectory, ToDeleteDirectory);
                MoveAllLogFilesIntoTemp();

                CreateZipFiles();

                DeleteOldFiles();
            }
            catch (Exception ex)
            {
                // Any failure stops the pass at the failing step and is written to the console,
                // not to logService. The later steps wait for the next call.
                Console.WriteLine($"CompressLogs failed: {ex.CreateReport()}");
            }
        }
    }

    #endregion

    #region Upload Files.

    /// <summary>
    /// Each subfolder of ToUpload must hold a .zip and a .log file. Each non-blank line of the .log
    /// is a JSON LogMetadata record. The zip is uploaded once, one Info entry is written per
    /// record, and the folder is then moved to ToDelete.
    /// </summary>
    public async Task UploadFiles()
    {
        ObjectDisposedException.ThrowIf(isDisposed, this);

        Stopwatch sw = Stopwatch.StartNew();
        logService.Info("UploadFiles started");
        long uploadLength = 0;
        try
        {
            lock (lockThis)
            {
                // Only ToDelete is created here; if ToUpload does not exist, the loop is skipped
                // and only cleanup runs.
                PrepareDirectories(ToDeleteDirectory);
            }

            if (Directory.Exists(ToUploadDirectory.FullName))
            {
                List<string> directories = [.. Directory.GetDirectories(ToUploadDirectory.FullName)];

                foreach (string dirToUpload in directories)
                {
                    DirectoryInfo dirInfo  = new DirectoryInfo(dirToUpload);
                    // The ToDelete target is named from the current UTC time down to the
                    // millisecond.
                    DirectoryInfo toDelete = new(Path.Combine(ToDeleteDirectory.FullName, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff")));
                    try
                    {
                        List<FileInfo> files =
                        [
                            .. Directory.GetFiles(dirToUpload).Select(f => new FileInfo(f)),
                        ];

                        // The extension comparison is case-sensitive and takes the first match in
                        // the order GetFiles returns.
                        FileInfo? zipFile = files.FirstOrDefault(fi => fi.Extension == ".zip");
                        FileInfo? logFile = files.FirstOrDefault(fi => fi.Extension == ".log");

                        // A folder missing either file is moved to ToDelete without uploading, so
                        // it is discarded when cleanup runs.
                        if (string.IsNullOrWhiteSpace(zipFile?.FullName) || string.IsNullOrWhiteSpace(logFile?.FullName))
                        {
                            logService.Warn($"No zip files in '{dirInfo.FullName}'");
                            Directory.Move(dirToUpload, toDelete.FullName);
                            continue;
                        }

                        string[] logMetadataContents = await File.ReadAllLinesAsync(logFile.FullName);

                        if (logMetadataContents.IsNullOrEmpty())
                        {
                            logService.Warn($"No valid content in '{logFile.FullName}'");
                            Directory.Move(dirToUpload, toDelete.FullName);
                            continue;
                        }

                        // uploadLength sums the zip sizes for the closing log line. resource is
                        // reported as the download URL of every record from this folder.
                        string resource = await prodComOnlineService.UploadFile(zipFile, ResourceType.Logs);
                        uploadLength += zipFile.Length;

                        // A record that fails to deserialize or log produces a warning only; the
                        // other records still go out, and the folder is still moved.
                        foreach (string l in logMetadataContents.Where(ch => !string.IsNullOrWhiteSpace(ch)))
                        {
                            try
                            {
                                LogMetadata? meta = serializer.DeserializeFromJson<LogMetadata>(l);
                                Dictionary<string, string> customDimensions = new()
                                {
                                    { "prodcom.log.fileName", zipFile.Name },
                                    { "prodcom.log.length", $"{zipFile.Length}" },
                                    { "prodcom.log.fileDownloadUrl", resource },
                                };

                                dorderaLoggerWrapper.Info($"{$"ProdCom Log File uploaded:\n{zipFile.Name}\n{resource}"}", meta, customDimensions);
                            }
                            catch (Exception ex)
                            {
                                logService.Warn($"Failed to Log: '{l}'.\n{ex.CreateReport()}");
                            }
                        }

                        // The move happens only after upload and logging succeed. If the upload
                        // throws, the catch below leaves the folder in ToUpload, where cleanup
                        // keeps it unless its zip has expired.
                        Directory.Move(dirToUpload, toDelete.FullName);
                    }
                    catch (Exception ex)
                    {
                        logService.Error($"Failed to upload: '{dirInfo.Name}'.\n{ex.CreateReport()}");
                    }
                }
            }
        }
        catch (Exception ex)
        {
            logService.Error($"Error uploading logs: {ex.CreateReport()}");
        }
        finally
        {
            // Cleanup runs even after a failure. It deletes ToDelete, including the folders this
            // call just moved there.
            lock (lockThis)
            {
                DeleteOldFiles();
            }
            sw.Stop();
            logService.Info($"{$"UploadFiles finished: {uploadLength} Bytes in '{sw.Elapsed}'"}");
        }
    }

    #endregion

    #region Upload private functions.

    ///<summary>Prepares directories.</summary>
    private static void PrepareDirectories(params DirectoryInfo[] directories)
    {
        // Existing folders are left as they are; only missing ones are created.
        if (directories == null || directories.Length == 0)
        {
            return;
        }

        foreach (DirectoryInfo dir in directories.Where(dir => !Directory.Exists(dir.FullName)))
        {
            Directory.CreateDirectory(dir.FullName);
        }
    }

    /// <summary>
    /// Moves all log-files, last modified older then <see cref="global::ProdCom.SharedKernel.Constants.TimeProvider.StartupDateTime"/>.
    /// </summary>
    private void MoveAllLogFilesIntoTemp()
    {
        // Only .log files directly in the log directory are taken, and only those last written
        // before startup time, so files the current session is still writing stay in place.
        List<FileInfo> logFiles = [.. logOptions.File.Directory.GetFiles("*.log").Where(fi => fi.LastWriteTime < global::ElvaRo.SharedKernel.Constants.TimeProvider.StartupDateTime)];

        if (logFiles == null || logFiles.Count == 0)
        {
            return;
        }

        // The Temp subfolder is named after the earliest creation time, in UTC, of the files being
        // moved.
        string timeStamp  = logFiles.OrderBy(lf => lf.CreationTimeUtc).Select(lf => lf.CreationTimeUtc.ToString("yyyyMMddHHmmssfff")).First();
        DirectoryInfo tFi = new DirectoryInfo(Path.Combine(TempDirectory.FullName, timeStamp));

        if (!tFi.Exists)
        {
            tFi.Create();
        }

        foreach (FileInfo fi in logFiles)
        {
            FileInfo dstFi = new(Path.Combine(tFi.FullName, fi.Name));
            // Overwrite is on, so a file with the same name already in that subfolder is replaced.
            fi.MoveTo(dstFi.FullName, true);
        }
    }

    /// <summary>Creates zip files of rotated logs in the Temp directory.</summary>
    private void CreateZipFiles()
    {
        List<string> tempFiles = [.. Directory.GetFiles(TempDirectory.FullName)];

        if (tempFiles != null && tempFiles.Count > 0)
        {
            foreach (string tf in tempFiles)
            {
                FileInfo fi   = new(tf);
                string moveTo = Path.Combine(TempDirectory.FullName, fi.Name);
                File.Move(tf, moveTo, true);
            }
        }

        // Each timestamped subfolder of Temp becomes at most one zip. A subfolder that is handled
        // without error then moves to ToDelete, whether or not a zip was made.
        foreach (string dir in Directory.GetDirectories(TempDirectory.FullName))
        {
            string dirToDel;
            try
            {
                DirectoryInfo dInfo = new(dir);

                // Zero-length files are removed first. A folder left empty is skipped and stays in
                // Temp, where cleanup moves it to ToDelete because it holds no logs.
                List<string> emptyFiles = [.. Directory.GetFiles(dir).Select(f => new { f, fi = new FileInfo(f) }).Where(c => c.fi.Length <= 0).Select(c => c.f)];
                foreach (string bf in emptyFiles)
                {
                    File.Delete(bf);
                }

                if (Directory.GetFiles(dir).Length == 0)
                {
                    continue;
                }

                // The first non-empty Header_*.log file supplies metadata from its first line. If
                // none exists, or the line deserializes to null, no zip is made and the logs are
                // discarded with the folder.
                FileInfo? headerFi = Directory.GetFiles(dir, "Header_*.log").Select(f => new { f, fi = new FileInfo(f) }).Where(c => c.fi.Length > 0).Select(c => c.fi).FirstOrDefault();
                if (headerFi != null)
                {
                    string header       = File.ReadAllLines(headerFi.FullName)[0];
                    LogMetadata? serLog = serializer.DeserializeFromJson<LogMetadata>(header);
                    if (serLog != null)
                    {
                        string ulDir = Path.Combine(ToUploadDirectory.FullName, dInfo.Name);
                        if (!Directory.Exists(ulDir))
                        {
                            Directory.CreateDirectory(ulDir);
                        }

                        // The earliest creation time of the folder's files is stamped on the zip
                        // and the header below, so the expiry check in DeleteOldFiles measures age
                        // from the oldest log, not from when the zip was made.
                        DateTime earliestCreationTimeUtc = Directory.GetFiles(dir).Select(f => new { f, fi = new FileInfo(f) }).OrderBy(c => c.fi.CreationTimeUtc).Select(c => c.fi.CreationTimeUtc).First();
                        // For UserId "u1" and folder "F" the name is "u1_F.zip"; a blank UserId
                        // gives "F.zip".
                        string resourceName   = string.IsNullOrWhiteSpace(serLog.UserId) ? $"{dInfo.Name}.zip" : $"{serLog.UserId}_{dInfo.Name}.zip";
                        string zipFileName    = Path.Combine(TempDirectory.FullName, resourceName);
                        FileInfo ztFi         = new FileInfo(zipFileName);
                        // A zip left over from an earlier attempt is removed first, because
                        // CreateFromDirectory throws when the destination exists. The zip is built
                        // in Temp, outside the source folder, so it does not include itself.
                        if (File.Exists(zipFileName))
                        {
                            File.Delete(zipFileName);
                        }

                        // With includeBaseDirectory false, the entries sit at the archive root.
                        // The header file is still in the folder at this point, so it is packed
                        // too and then placed beside the zip.
                        ZipFile.CreateFromDirectory(dir, zipFileName, CompressionLevel.SmallestSize, false);
                        string moveTo = Path.Combine(ulDir, ztFi.Name);

                        File.Move(zipFileName, moveTo, true);
                        File.SetCreationTimeUtc(moveTo, earliestCreationTimeUtc);

                        string headerMoveTo = Path.Combine(ulDir, headerFi.Name);
                        // This move does not overwrite; if the header already exists in the upload
                        // folder it throws, the catch logs it, and the Temp folder stays in place.
                        File.Move(headerFi.FullName, headerMoveTo);
                        File.SetCreationTimeUtc(headerMoveTo, earliestCreationTimeUtc);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the folder is left in Temp and not moved to ToDelete.
                logService.Warn($"Unable to handle '{dir}'.\n{ex.CreateReport()}");
                continue;
            }

            dirToDel = Path.Combine(ToDeleteDirectory.FullName, DateTime.UtcNow.ToString("yyyyMMddHHmmssfff") ?? "");
            Directory.Move(dir, dirToDel);
        }
    }

    /// <summary>
    /// With an age of seven days, anything created more than seven days before now counts as
    /// expired. Files directly in the log directory are deleted by creation time, whatever their
    /// extension. Loose files in ToUpload and Temp are always deleted.
    /// </summary>
    private void DeleteOldFiles()
    {
        DateTime expiryDateUtc = DateTime.UtcNow - logOptions.File.Age;

        List<string> lfl = [.. Directory.GetFiles(logOptions.File.Directory.FullName).Select(f => new { f, ctUtc = File.GetCreationTimeUtc(f) }).Where(c => c.ctUtc < expiryDateUtc).Select(c => c.f)];

        foreach (string f in lfl)
        {
            File.Delete(f);
        }

        if (Directory.Exists(ToUploadDirectory.FullName))
        {
            List<string> upFiles = [.. Directory.GetFiles(ToUploadDirectory.FullName)];
            foreach (string upf in upFiles)
            {
                File.Delete(upf);
            }

            List<string> dirs = [.. Directory.GetDirectories(ToUploadDirectory.FullName)];
            // An upload folder with no zip, or with a zip stamped older than the expiry, moves to
            // ToDelete under its own name.
            foreach (string dir in dirs)
            {
                DirectoryInfo info = new(dir);
                string newD        = Path.Combine(ToDeleteDirectory.FullName, info.Name);
                string? zip        = Directory.GetFiles(dir, "*.zip").FirstOrDefault();
                if (zip == null)
                {
                    Directory.Move(dir, newD);
                    continue;
                }

                if (File.GetCreationTimeUtc(zip) < expiryDateUtc)
                {
                    Directory.Move(dir, newD);
                }
            }

            // ToUpload is removed once it has no subfolders left, and the next compression pass
            // recreates it.
            if (Directory.GetDirectories(ToUploadDirectory.FullName).ToList().Count == 0)
            {
                Directory.Delete(ToUploadDirectory.FullName, true);
            }
        }

        if (Directory.Exists(TempDirectory.FullName))
        {
            List<string> tempFiles = [.. Directory.GetFiles(TempDirectory.FullName)];

            foreach (string tf in tempFiles)
            {
                File.Delete(tf);
            }

            List<string> tempDirs = [.. Directory.GetDirectories(TempDirectory.FullName)];
            foreach (string td in tempDirs)
            {
                DirectoryInfo info  = new(td);
                string delDir       = Path.Combine(ToDeleteDirectory.FullName, info.Name);
                // A Temp folder with no .log files is discarded. Otherwise it expires when its
                // oldest log's creation time is older than the expiry.
                List<FileInfo> logs = [.. Directory.GetFiles(td, "*.log").Select(f => new { f, fi = new FileInfo(f) }).Select(c => c.fi)];

                if (logs.IsNullOrEmpty())
                {
                    Directory.Move(td, delDir);
                    continue;
                }

                if (logs.OrderBy(lfi => lfi.CreationTimeUtc).Select(lfi => lfi.CreationTimeUtc).First() < expiryDateUtc)
                {
                    Directory.Move(td, delDir);
                }
            }

            if (Directory.GetDirectories(TempDirectory.FullName).ToList().Count == 0)
            {
                Directory.Delete(TempDirectory.FullName, true);
            }
        }

        // Deleting ToDelete last removes everything moved there by this method, by UploadFiles,
        // and by CreateZipFiles.
        if (Directory.Exists(ToDeleteDirectory.FullName))
        {
            Directory.Delete(ToDeleteDirectory.FullName, true);
        }
    }

    #endregion

    #region IDisposable impl.

    ~LogStorageService()
    {
        // The finalizer passes false, so the flush message is not logged from the finalizer
        // thread.
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Repeat calls return early. Disposal only logs a message and sets the flag; the background
    /// compression task is not stopped.
    /// </summary>
    private void Dispose(bool isDisposing)
    {
        if (isDisposed)
        {
            return;
        }

        if (isDisposing && logService is not null)
        {
            logService.Info("Flushing Logs.");
        }

        isDisposed = true;
    }

    #endregion
}
