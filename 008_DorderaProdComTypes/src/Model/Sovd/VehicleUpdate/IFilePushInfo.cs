/*
 * Describes a file to push: its name, its file type and a SHA-256 hash string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.Sovd.VehicleUpdate
{
    public interface IFilePushInfo : IEquatable<IFilePushInfo>
    {
        public string Name { get; }

        public FilePushFileType Type { get; }

        public string Sha256 { get; }
    }
}
