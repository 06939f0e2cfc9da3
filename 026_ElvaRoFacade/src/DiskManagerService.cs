/*
 * Implements the ProdCom disk manager contract where disk operations are unavailable: every member
 * throws OSNotSupportedException when called, and the serializer is only passed through to
 * ServiceBase.
 */
using Dordera.ProdCom.Types.Model.Disk;
using Dordera.ProdCom.Types.Services.DiskManager;
using ElvaRo.Core.Exceptions;
using ElvaRo.Core.Interfaces;

namespace ElvaRo.Facade
{
    internal class DiskManagerService
        : ServiceBase, IDiskManagerService
    {

        public DiskManagerService(ISerializer serializer) : base(serializer)
        { }

        public IReadOnlyList<IDiskInformation> GetRemovableDisks()
            => throw new OSNotSupportedException();

        public IObservable<uint> TransferFilesToDisk(string diskName, params Dordera.ProdCom.Types.Model.File.IFileInformation[] filesInformation)
            => throw new OSNotSupportedException();

        public void UnmountDisk(string name) => throw new OSNotSupportedException();

    }
}
