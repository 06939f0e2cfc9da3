/*
 * Lists removable disks, copies files to one chosen by name as an observable stream of uint
 * values, and unmounts a disk by name.
 */
using System;
using System.Collections.Generic;
using Dordera.ProdCom.Types.Model.Disk;
using Dordera.ProdCom.Types.Model.File;

namespace Dordera.ProdCom.Types.Services.DiskManager;

public interface IDiskManagerService
{
    public IReadOnlyList<IDiskInformation> GetRemovableDisks();

    public IObservable<uint> TransferFilesToDisk(string diskName, params IFileInformation[] filesInformation);

    public void UnmountDisk(string name);
}
