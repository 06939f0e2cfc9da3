namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

/// <summary>
/// Stage of a software download; each architecture has its own steps.
/// </summary>
public interface ISoftwareDownloadStage
{
}
