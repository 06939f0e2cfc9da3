// ElvaRo.Core.ActorModel's ISO 15765 file transferer reports the files that failed to transfer to a node.
using System;
using System.Collections.Generic;
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.SharedKernel.Exceptions;

namespace ElvaRo.Core.Exceptions
{
    /// <summary>
    ///     Exception thrown when a file transfer to a node ends with failed files; each failed file's
    ///     exception is kept in the inner aggregate.
    /// </summary>
    [ErrorCode(30025)]
    [Serializable]
    public class FileTransferException : ProdComException
    {
        public FileTransferException(INode node, IReadOnlyList<FileItemTransferException> errors)
            : base($"{errors.Count} files failed to transfer to node {node?.Id}.", new AggregateException(errors))
        {
        }
    }
}
