/*
 * Holds a switch for using DoIP and the IP address to use with it.
 */
using System.Net;

namespace Torronix.ApciPlus.Architecture.Commands.FileTransfer;

public interface IFileTransferControl
{
	bool UseDoip { get; }
	IPAddress TcpIpForDoip { get; }
}
