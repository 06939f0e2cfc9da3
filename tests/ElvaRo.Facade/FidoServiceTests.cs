using System.Reactive.Linq;
using ElvaRo.Facade;
using ElvaRo.Facade.Services;
using Xunit;
using CoreFile = ElvaRo.Core.ValueObjects.FileAggregate;

namespace Tests.Facade;

/// <summary>
/// The FIDO download job: the facade maps the files for the core and evens out its progress.
/// </summary>
public class FidoServiceTests
{
    private sealed class CoreFido(params uint[] progress) : ElvaRo.Core.Interfaces.IFidoService
    {
        public List<string> Requested { get; } = [];

        public IObservable<uint> DownloadFiles(params string[] fileIdentifiers) => throw new NotSupportedException();

        public IObservable<uint> DownloadFiles(params CoreFile.IFileInformation[] filesInformation)
        {
            Requested.AddRange(filesInformation.Select(f => f.FileIdentifier));
            return progress.ToObservable();
        }

        public IObservable<uint> DeleteFiles(params string[] fileIdentifiers) => throw new NotSupportedException();

        public IObservable<uint> WriteFile(string fileIdentifier, string content) => throw new NotSupportedException();

        public FileInfo GetFileInfo(string fileIdentifier) => throw new NotSupportedException();

        public Stream GetFile(string fileIdentifier, string? destinationName) => throw new NotSupportedException();
    }

    [Fact]
    public void DownloadFiles_ProgressRisesToOneHundredOnlyAtCompletion()
    {
        // The core reports 10, 10, 5, 100 and 120 before it completes.
        var core = new CoreFido(10, 10, 5, 100, 120);
        var service = new FidoService(core, new Log(), new Serializer(), new MapperService());

        var progress = service.DownloadFiles("F1", "F2").ToEnumerable().ToList();

        Assert.Equal(["F1", "F2"], core.Requested);
        // The repeat (10) and the fall (5) are dropped. The 100 and 120 reported before completion
        // show as 99, and 100 comes only when the core's sequence ends.
        Assert.Equal([10u, 99u, 100u], progress);
    }
}
