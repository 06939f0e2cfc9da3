/*
 * Builds the paths of the cache kept beside a db7 file. Every path starts from the db7 path with
 * ".cache" appended, which is then joined with a fixed sub-folder or file name, for example
 * "x.db7" gives "x.db7.cache/Msw/123.bin" for part number 123. All of this is string work only:
 * nothing here touches the disk or checks that the paths exist.
 */
namespace Torronix.ApciPlus.Data;

///<summary>
///Utility class to create correct paths to the bin-files based on a foldername where CdbV3 is installed. <seealso cref="Db7File"/>
///</summary>
/// <exclude/>
internal static class Db7FileSubPaths
{
    /// <summary>
    /// Concatenation rather than Path.Combine makes the cache a sibling of the db7 file, so "x.db7"
    /// becomes "x.db7.cache" instead of a folder inside it.
    /// </summary>
    internal static string GetPathToCacheFolder(string db7Path)
    {
        return db7Path + ".cache";
    }

    internal static string GetPathToCaptionFolder(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "Cap");
    }

    internal static string GetPathToTea2CaptionFolder(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "Tea2Cap");
    }

    /// <summary>
    /// The language code is used as the file name as is, with no extension added.
    /// </summary>
    internal static string GetPathToLanguageFile(string db7Path, string languageCode)
    {
        return Path.Combine(GetPathToCaptionFolder(db7Path), languageCode);
    }

    internal static string GetPathToMswFolder(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "Msw");
    }

    /// <summary>
    /// The part number is inserted unchanged, so separator characters in it would change the
    /// resulting folder.
    /// </summary>
    internal static string GetPathToMswFile(string db7Path, string partNumber)
    {
        return Path.Combine(GetPathToMswFolder(db7Path), partNumber + ".bin");
    }

    internal static string GetPathToTea2MswFolder(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "Tea2Msw");
    }

    internal static string GetPathToTea2MswFile(string db7Path, string partNumber)
    {
        return Path.Combine(GetPathToTea2MswFolder(db7Path), partNumber + ".bin");
    }

    internal static string GetPathToParameterBin(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "Par");
    }

    internal static string GetPathToPartnumberBin(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "PN");
    }

    internal static string GetPathToMswBin(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "msw");
    }

    internal static string GetPathToMetadataBinFile(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "metadata.bin");
    }

    internal static string GetPathToTea2MetadataBinFile(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "tea2metadata.bin");
    }

    internal static string GetPathToMetadataBinParFile(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "metadataPar.bin");
    }

    internal static string GetPathToLatestUpdateBinFile(string db7Path)
    {
        return Path.Combine(GetPathToCacheFolder(db7Path), "latestupdate.bin");
    }

    /// <summary>
    /// Gives a new name on every call, built from a GUID with '-' replaced by '_' and placed in the
    /// user's temp folder. No file is created.
    /// </summary>
    internal static string GenerateTempPatchFilePath()
    {
        return Path.Combine(Path.GetTempPath(), "ApciTempPatch_" + Guid.NewGuid().ToString().Replace('-', '_') + ".zip");
    }
}
