namespace AdapterLocate.Windows.Constants;

public static class FileLocation
{
    public const string VocomLocateDllFilePath = @"C:\Program Files (x86)\ACTIA I+ME GmbH\Communication Unit VOCOM II\VocomLocate.dll";
    
    /// <summary>
    /// Fixed Windows location of the RP1210 driver list file.
    /// </summary>
    public const string Rp1210IniFilePath = @"C:\Windows\RP121032.INI";

    /// <summary>
    /// Folder of the RP1210 list file, where each vendor's own INI file stands too.
    /// </summary>
    public const string WindowsFolderPath = @"C:\Windows";
}
