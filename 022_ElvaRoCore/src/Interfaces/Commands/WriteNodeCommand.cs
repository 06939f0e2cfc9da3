/*
 * Describes a node write: the write input, the partner id and a header. Each is stored as given,
 * with no null or empty checks.
 */
using ElvaRo.Core.ValueObjects.NodeAggregate;
using ElvaRo.Core.ValueObjects.ProdComAggregate;

namespace ElvaRo.Core.Interfaces.Commands
{
    public class WriteNodeCommand : IWriteNodeCommand
    {
        public WriteNodeCommand(IWriteNodeInput writeNodeInput, string partnerId, IHeader header)
        {
            WriteNodeInput = writeNodeInput;
            PartnerId = partnerId;
            Header = header;
        }

        public IWriteNodeInput WriteNodeInput { get; }

        public string PartnerId { get; }

        public IHeader Header { get; }
    }
}
