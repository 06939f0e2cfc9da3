using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using System.Net;

namespace Torronix.ApciPlus.Tea2Plus.Commands.FileTransfer;

/// <summary>
/// Special parameters for file transfer.
/// </summary>
public class FileTransferControl : IFileTransferControl
{
    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="useDoip">Use DoIP</param>
    /// <param name="tcpIpForDoip">TCP/IP address if using DoIP</param>
    public FileTransferControl(bool useDoip = false, IPAddress? tcpIpForDoip = null)
    {
        UseDoip = useDoip;
        // When no address is given the property is null even though its type is not nullable.
        TcpIpForDoip = tcpIpForDoip!;
    }

    /// <summary>
    /// Use DoIP?
    /// </summary>
    public bool UseDoip { get; }

    /// <summary>
    /// TCP/IP address if using DoIP.
    /// </summary>
    public IPAddress TcpIpForDoip { get; }
}
