/*
 * Download sequence settings: programming bus speed, whether to program over DoIP and at which IP
 * address, whether to include pre-programming, and whether to continue after errors.
 */
using System.IO.Compression;
using System.Net;

namespace Torronix.ApciPlus.Tea2Plus.Commands.SoftwareDownload;

public interface ISequenceControl
{
    ProgrammingBusSpeed ProgrammingBusSpeed { get; set; }
    bool UseDoipForProgrammingStep { get; set; }
    bool IncludePreProgrammingStep { get; set; }
    bool ContinueDespiteError { get; set; }
    IPAddress TcpIpForDoipProgrammingStep { get; set; }
}
