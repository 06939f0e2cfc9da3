/*
 * Holds the API, DLL and firmware version strings, or an Error. The error constructor leaves all
 * three strings null, so callers should test Error before reading them.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ReadDetailedVersionResponse : IResponse
{
    public ReadDetailedVersionResponse(string apiVersionInfo, string dllVersionInfo, string fwVersionInfo)
    {
        ApiVersionInfo = apiVersionInfo;
        DllVersionInfo = dllVersionInfo;
        FwVersionInfo = fwVersionInfo;
    }
    
    public ReadDetailedVersionResponse(Error error)
    {
        Error = error;
    }

    public string ApiVersionInfo { get; }
    
    public string DllVersionInfo { get; }

    public string FwVersionInfo { get; }
    
    public Error Error { get; }
}
