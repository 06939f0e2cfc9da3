/*
 * Pairs a file identifier string with a destination name string.
 */
using System;

namespace Dordera.ProdCom.Types.Model.File
{
    public interface IFileInformation : IEquatable<IFileInformation>
    {
        public string FileIdentifier { get; }

        public string DestinationName { get; }
    }
}
