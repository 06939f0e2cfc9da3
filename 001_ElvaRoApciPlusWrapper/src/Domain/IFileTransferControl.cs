/*
 * Whether a file transfer uses DoIP, and the IPAddress to use for it.
 */
using System.Net;

namespace ElvaRo.ApciPlusWrapper.Domain
{
    public interface IFileTransferControl
    {
        bool UseDoip { get; }
        IPAddress TcpIpForDoip { get; }
    }
}
