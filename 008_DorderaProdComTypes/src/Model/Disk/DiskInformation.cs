#nullable enable
namespace Dordera.ProdCom.Types.Model.Disk
{
    using Dordera.ProdCom.Types.Infrastructure;

    /// <summary>
    ///     Object holding the information of a disk.
    /// </summary>
    public class DiskInformation : ValueObjectBase<DiskInformation, IDiskInformation>, IDiskInformation
    {
        public string Name { get; set; } = null!;

        public string FileSystem { get; set; } = null!;

        public long AvailableFreeSpace { get; set; }
    }
}
