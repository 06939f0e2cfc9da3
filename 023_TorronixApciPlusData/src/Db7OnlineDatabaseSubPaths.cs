namespace Torronix.ApciPlus.Data;

///<summary>
///Utility class to create correct paths to the bin-files based on a foldername where CdbV3 is installed.
///This is the same as Db7FileSubPaths, but without the .cache extension. <seealso cref="Db7File"/>
///</summary>
/// <exclude/>
internal static class Db7OnlineDatabaseSubPaths
{
    internal static string GetPathToCaptionFolder(string db7Path)
    {
        return Path.Combine(db7Path, "Cap");
    }

    internal static string GetPathToTea2CaptionFolder(string db7Path)
    {
        return Path.Combine(db7Path, "Tea2Cap");
    }

    internal static string GetPathToTea2MswFolder(string db7Path)
    {
        return Path.Combine(db7Path, "Tea2Msw");
    }

    internal static string GetPathToTea2MswFile(string db7Path, string partNumber)
    {
        return Path.Combine(GetPathToTea2MswFolder(db7Path), partNumber + ".bin");
    }

    internal static string GetPathToLanguageFile(string db7Path, string languageCode)
    {
        return Path.Combine(GetPathToCaptionFolder(db7Path), languageCode);
    }

    internal static string GetPathToParameterBin(string db7Path)
    {
        return Path.Combine(db7Path, "Par");
    }

    internal static string GetPathToPartnumberBin(string db7Path)
    {
        return Path.Combine(db7Path, "PN");
    }

    internal static string GetPathToMswBin(string db7Path)
    {
        // Case-only difference from other "Msw" names; both can resolve to the same entry on
        // case-insensitive file systems.
        return Path.Combine(db7Path, "msw");
    }

    internal static string GetPathToMetadataBinFile(string db7Path)
    {
        return Path.Combine(db7Path, "metadata.bin");
    }

    internal static string GetPathToTea2MetadataBinFile(string db7Path)
    {
        return Path.Combine(db7Path, "tea2metadata.bin");
    }
}
