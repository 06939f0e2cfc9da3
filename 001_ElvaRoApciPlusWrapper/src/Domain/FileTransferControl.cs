/*
 * Settings for a file transfer: whether to use DoIP and the required IP address used for it.
 */
using System.Net;

namespace ElvaRo.ApciPlusWrapper.Domain;

public class FileTransferControl : IFileTransferControl
{
    public required bool UseDoip { get; set; }

    public required IPAddress TcpIpForDoip { get; set; }
}
