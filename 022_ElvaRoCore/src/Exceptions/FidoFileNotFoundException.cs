using System;
using System.IO;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Fido file not found exception.
    /// </summary>
    [ErrorCode(30018)]
    [Serializable]
    public class FidoFileNotFoundException : ProdComException
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="FidoFileNotFoundException" /> class.
        /// </summary>
        /// <param name="fileName">Name of file.</param>
        /// <param name="storageDirectory">Storage directory.</param>
        public FidoFileNotFoundException(string fileName, DirectoryInfo storageDirectory)
            : base($" File '{fileName}' NOT found in '{storageDirectory}'.")
        {
            // The file name doubles as FileId, but Data stores it under "FileName" rather than
            // "FileId".
            FileId = fileName;
            Data["FileName"] = fileName;
            // A null directory gives a null Data value rather than throwing; the message still
            // prints the directory as given.
            Data["StorageDirectory"] = storageDirectory?.FullName;
        }

        /// <summary>
        ///     Gets the id of the file impacted by this exception.
        /// </summary>
        public string FileId { get; }
    }
}
