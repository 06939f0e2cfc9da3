/*
 * Packs byte payloads into single-entry ZIP archives and reads them back, hashes data to lowercase
 * SHA-256 hex, and keeps an extracted folder copy of a ZIP file beside it. Every decompress path
 * goes through DecompressToMemoryStream, which requires exactly one entry. ExtractDb7 unpacks the
 * archive into a sibling folder ending in .cache, either directly or through a .cache.temp folder
 * guarded by a lock file, so concurrent callers wait instead of extracting twice. PackDb7 reverses
 * this by zipping that folder back over the archive file.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;

namespace Torronix.ApciPlus.Shared;

public class JsonAux
{
  private const CompressionLevel Level = CompressionLevel.Fastest;
  private const string EntryName = "x";
  private const string CacheDirectorySuffix = ".cache";

  public static string DecompressString(byte[] data)
  {
    var bytes = DecompressByte(data);
    return Encoding.UTF8.GetString(bytes);
  }

  public static byte[] DecompressByte(byte[] data)
  {
    using var stream = DecompressToMemoryStream(data);
    {
      return stream.ToArray();
    }
  }

  public static Stream Decompress(byte[] data)
  {
    // The caller owns the returned stream, which is already rewound to position 0, and must
    // dispose it.
    return DecompressToMemoryStream(data);
  }

  public static byte[] Compress(byte[] data)
  {
    using var ms = new MemoryStream();
    {
      // leaveOpen is true so ms outlives the archive; the archive's closing data is written only
      // when it is disposed, which is why ToArray runs after this block.
      using (var archive = new ZipArchive(ms, ZipArchiveMode.Create, true))
      {
        var demoFile = archive.CreateEntry(EntryName, Level);
        using (var entryStream = demoFile.Open())
        {
          entryStream.Write(data, 0, data.Length);
        }
      }
      return ms.ToArray();
    }
  }

  private static MemoryStream DecompressToMemoryStream(byte[] data)
  {
    var ms = new MemoryStream();
    using var ms0 = new MemoryStream(data);
    using var zipArchive = new ZipArchive(ms0, ZipArchiveMode.Read);
    // Single throws if the archive has zero entries or more than one; the entry name is not
    // checked.
    using var entryStream = zipArchive.Entries.Single().Open();
    entryStream.CopyTo(ms);
    ms.Position = 0;
    return ms;
  }

  internal static string GetLockFilePath(string db7Path)
  {
    return Path.Combine(db7Path, ".lock");
  }

  internal static void RenameFolder(string sourcePath, string targetPath)
  {
    var counter = 0;
    while (true)
    {
      try
      {
        Directory.Move(sourcePath, targetPath);
        break;
      }
      catch (IOException)
      {
        // Only IOException is retried, once a second for up to 300 failed attempts (about five
        // minutes), and then TimeoutException is thrown.
        if (++counter >= 300) // 5 minutes
        {
          throw new TimeoutException($"Failed to move directory '{sourcePath}' → '{targetPath}' within 5 minutes.");
        }
        Thread.Sleep(1000);      
      }
    }   
  }

  internal static void ExtractDb7(string db7Path, bool useLock)
  {
    if (!useLock)
    {
      ExtractDb7WithoutLock(db7Path);
      return;
    }
    ExtractDb7WithLock(db7Path);
  }

  private static void ExtractDb7WithoutLock(string db7Path)
  {
    // Clears the folders the locked path uses as well, then extracts straight into the final
    // folder, overwriting files.
    DeleteDirectoryIfExists(db7Path + ".cache.temp");
    DeleteDirectoryIfExists(db7Path + ".cache.bak");
    DeleteDirectoryIfExists(db7Path + CacheDirectorySuffix);

    Directory.CreateDirectory(db7Path + CacheDirectorySuffix);
    using (var archive = ZipFile.OpenRead(db7Path))
    {
      archive.ExtractToDirectory(db7Path + CacheDirectorySuffix, true);
    }
          Thread.Sleep(2000);
  }
  
  private static void ExtractDb7WithLock(string db7Path)
  {
    var cachePath = db7Path + CacheDirectorySuffix;
    var cachePathTemp = db7Path + ".cache.temp";
    // The lock sits inside the temp folder, so renaming that folder to the cache folder turns it
    // into lockFilePathFinal; waiters therefore check both paths.
    var lockFilePath = GetLockFilePath(cachePathTemp);
    var lockFilePathFinal = GetLockFilePath(cachePath);

    if (File.Exists(lockFilePath))
    {
      WaitForLockRelease(lockFilePath, lockFilePathFinal);
      // If the temp lock is gone, another caller has finished. If it is still there after the wait
      // times out, it is treated as stale.
      if (!File.Exists(lockFilePath))
      {
        return; // Cache extracted by the other caller, exit
      }
      MoveTempCacheToErrorFolderIfExists(cachePathTemp); // Stale lock left by a crash, extract again
    }

    Directory.CreateDirectory(cachePathTemp);
    
    // CreateNew fails if another caller created the lock between the check above and here, so only
    // one caller extracts.
    if (!TryCreateLockFile(lockFilePath))
    {
      WaitForLockRelease(lockFilePath, lockFilePathFinal);
      return; // Cahce already exists or is being extracted, exit
    }

    try
    {
      using (var archive = ZipFile.OpenRead(db7Path))
      {
        archive.ExtractToDirectory(cachePathTemp);
      }
      RenameFolder(cachePathTemp, cachePath);
      Thread.Sleep(2000);
    }
    finally
    {
      // After a successful rename the temp folder no longer exists, so this acts only when
      // extraction or the rename failed.
      MoveTempCacheToErrorFolderIfExists(cachePathTemp);
      DeleteFileIfExists(lockFilePath);
      DeleteFileIfExists(lockFilePathFinal);
    }
  }

  private static bool TryCreateLockFile(string lockFilePath)
  {
    try
    {
      using var fs = new FileStream(lockFilePath, FileMode.CreateNew, FileAccess.Write, FileShare.None);
      return true;
    }
    catch (IOException)
    {
      return false;
    }
  }

  private static void WaitForLockRelease(string lockFilePath, string lockFilePathFinal)
  {
    var counter = 0;
    while (File.Exists(lockFilePath) || File.Exists(lockFilePathFinal))
    {
      // Gives up without an error after 300 one-second checks, and callers then return or continue
      // as if the lock were released.
      if (++counter >= 300) // 5 minutes
      {
        break;
      }
      Thread.Sleep(1000);
    }
  }

  private static void DeleteDirectoryIfExists(string path)
  {
    if (Directory.Exists(path)) Directory.Delete(path, true);
  }

  private static void DeleteFileIfExists(string path)
  {
    if (File.Exists(path)) File.Delete(path);
  }

  private static void MoveTempCacheToErrorFolderIfExists(string tempCachePath)
  {
    // Sometimes the temp cache folder still exists, scenario where the extractioon is not writing to the underlying file system, but to a virtual one, e.g. SharePoint.
    if (Directory.Exists(tempCachePath))
    {
      // The random suffix keeps repeated failures from colliding with earlier error folders.
      Directory.Move(tempCachePath, tempCachePath + ".error." + Guid.NewGuid().ToString());
    }
  }

  internal static void PackDb7(string db7Path)
  {
    // The existing archive is deleted first, and the new one stores the folder's contents, not the
    // folder itself, with no compression.
    if (File.Exists(db7Path))
    {
      File.Delete(db7Path);
    }
    // we consider packing as optional so we don't need to react to any exception.
    ZipFile.CreateFromDirectory(db7Path + CacheDirectorySuffix, db7Path, CompressionLevel.NoCompression, false);
  }

  public static string GetSha256(byte[] bytes)
  {
    var SHA256 = System.Security.Cryptography.SHA256.Create();
    var builder = new StringBuilder();
    var hashValue = SHA256.ComputeHash(bytes);
    foreach (byte x in hashValue)
    {
      // Two lowercase hex digits per byte give 64 characters for the 32-byte hash.
      builder.Append($"{x:x2}");
    }
    return builder.ToString();
  }

  public static string GetSha256(string str)
  {
    // Null or empty input returns an empty string, not the hash of zero bytes.
    if (string.IsNullOrEmpty(str)) return "";
    return GetSha256(Encoding.UTF8.GetBytes(str));
  }
}
