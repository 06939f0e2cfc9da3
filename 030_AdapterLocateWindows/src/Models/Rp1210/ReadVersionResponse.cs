/*
 * Holds the DLL and API major and minor versions as strings, or an Error. Success leaves Error
 * null, and failure leaves all four version strings null, so callers should test Error before
 * reading them.
 */
namespace AdapterLocate.Windows.Models.Rp1210;

public class ReadVersionResponse : IResponse
{
    public ReadVersionResponse(
        string dllMajorVersion,
        string dllMinorVersion,
        string apiMajorVersion,
        string apiMinorVersion)
    {
        DllMajorVersion = dllMajorVersion;
        DllMinorVersion = dllMinorVersion;
        ApiMajorVersion = apiMajorVersion;
        ApiMinorVersion = apiMinorVersion;
    }
    
    public ReadVersionResponse(Error error)
    {
        Error = error;
    }

    public string DllMajorVersion { get; }

    public string DllMinorVersion { get; }

    public string ApiMajorVersion { get; }

    public string ApiMinorVersion { get; }
    
    public Error Error { get; }
}
