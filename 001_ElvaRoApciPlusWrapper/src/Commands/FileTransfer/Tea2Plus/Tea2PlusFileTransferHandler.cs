using ElvaRo.ApciPlusWrapper.Interfaces;
using Torronix.ApciPlus.Architecture.Commands.FileTransfer;
using Torronix.ApciPlus.Architecture.Results;
using Torronix.ApciPlus.Tea2Plus.Commands;

namespace ElvaRo.ApciPlusWrapper.Commands.FileTransfer.Tea2Plus;

internal class Tea2PlusFileTransferHandler : RequestHandlerBase<Tea2PlusFileTransferRequest, ITea2PlusFileTransferResponse>
{
    public Tea2PlusFileTransferHandler(IMapperService mapperService) : base(mapperService)
    {
    }

    public override async Task<IObservable<ITea2PlusFileTransferResponse>> Handle(Tea2PlusFileTransferRequest request, CancellationToken cancellationToken)
    {
        ArgumentNullException.ThrowIfNull(request);

        // Maps the wrapper request onto the library's Tea2PlusFileTransfer command.
        var fileTransfer = MapperService.Map<Tea2PlusFileTransfer>(request);

        // The transfer executes only when the lambda is invoked, reporting FileTransferProgress
        // and finally IFileTransferResults.
        return await Task.FromResult(FromApciPlusAsync<FileTransferProgress, IFileTransferResults>(
            (progress, ct) => fileTransfer.ExecuteAsync(progress, ct), cancellationToken));
    }
}
