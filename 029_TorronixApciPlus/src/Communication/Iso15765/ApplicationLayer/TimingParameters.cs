namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;

/// <summary>
/// See ISO 15765-3 and ISO 14229.
/// These are timing parameters as seen in Canoe.
/// </summary>
public struct TimingParameters
{
    /// <summary>
    /// Also known as S_r-P2client (S_client_request_timeout P2client),
    /// default is 1000ms.
    /// </summary>
    public int P2Client;

    /// <summary>
    /// Also known as S_r-P2*client (S_client_request_timeout P2*client),
    /// default is 6000ms (for J1939, pending responses are required every 2 secs or less).
    /// </summary>
    public int P2ClientExt;

    /// <summary>
    /// Also known as S_r-P2server (S_server_request_timeout P2server),
    /// default is 25ms (have to enforce the 50ms P2 timing on the server side. ISO 15765-3 48ms does not work.)
    /// Also used in chapter 22, where it is called Response Window Time.
    /// </summary>
    public int P2Server;

    /// <summary>
    /// Also known as S_r-P2*server (S_server_request_timeout P2*server),
    /// default is 500ms for ISO 15765-3, or 2500ms as seen in Canoe simulation.
    /// </summary>
    public int P2ServerExt;

    /// <summary>
    /// 0xffffffff for J1939, default is 800ms.
    /// </summary>
    public int P3CanFunctional;

    /// <summary>
    /// 0xffffffff for J1939, otherwise 800ms.
    /// Also known as S_c-P3physical (S_client_response_timeout P3physical).
    /// 0xfffffffff means do not expect response for physical nor functional,
    /// 0 means expect.
    /// </summary>
    public int P3CanPhysical;

    /// <summary>
    /// Also known as S_c-S3client, default is 2000ms.
    /// </summary>
    public int S3Client;

    /// <summary>
    /// Retry count, default is 2.
    /// 5.4.5.3 & 5.4.5.4.
    /// </summary>
    public ushort Retries;

    /// <summary>
    /// Timer triggered after sending an NRC 78.
    /// Can be Infinity (ie. arbitrarily big number) by setting it to <see cref="Infinity"/>.
    /// </summary>
    public uint Nrc78Timeout;

    /// <summary>
    /// Reference-typed field, so copying the struct shares one DetectionParameters instance.
    /// </summary>
    internal DetectionParameters DetectionMode;

    /// <summary>
    /// Indicates that a timer is infinitely large.
    /// </summary>
    public const uint Infinity = 0xffffffff;
    /// <summary>
    /// Used as Nrc78Timeout by the defaults constructor.
    /// </summary>
    internal const uint DefaultNrc78Timeout = 42000;

    /// <summary>
    /// Timer arguments are short, so each is limited to 32767 here and Infinity cannot be passed;
    /// set the fields directly for larger values. The p2CanPhysical argument is stored in
    /// P3CanPhysical.
    /// </summary>
    public TimingParameters(short p2Client, short p2ClientExt, short p2Server, short p2ServerExt,
        short p3CanFunctional, short p2CanPhysical, short s3Client, ushort retries, uint nrc78Timeout)
    {
        P2Client = p2Client;
        P2ClientExt = p2ClientExt;
        P2Server = p2Server;
        P2ServerExt = p2ServerExt;
        P3CanFunctional = p3CanFunctional;
        P3CanPhysical = p2CanPhysical;
        S3Client = s3Client;
        Retries = retries;
        Nrc78Timeout = nrc78Timeout;
        DetectionMode = null;
    }

    /// <summary>
    /// Default timing parameters.
    /// </summary>
    public TimingParameters(bool def)
    {
        // The bool argument is ignored; true and false both yield these values. A parameterless
        // new TimingParameters() gives all zeros instead.
        P2Client = 1000;
        P2ClientExt = 6000;
        P2Server = 25;
        P2ServerExt = 2500;
        P3CanFunctional = 800;
        P3CanPhysical = 800;
        S3Client = 2000;
        Retries = 2;
        Nrc78Timeout = DefaultNrc78Timeout;
        DetectionMode = null;
    }
}
