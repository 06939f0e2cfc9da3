/*
 * Maps nodes to packages, at most one package per node because keys are unique; disposable.
 */
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload;

public interface IDownloadSpecification : IDisposable
{
	IDictionary<INode, ISoftwarePackage> Packages { get; set; }
}
