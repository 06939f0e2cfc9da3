/*
 * Wraps a trailer node id as a fault id; its text form is the node id's own string.
 */
namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    using Architecture.Entities;

    public struct Tea2PlusTrailerFaultId : IFaultId
    {
        public Tea2PlusNodeId Id { get; }

        public Tea2PlusTrailerFaultId(Tea2PlusNodeId id)
        {
            Id = id;
        }

        public override string ToString()
        {
            return $"{Id}";
        }
    }
}
