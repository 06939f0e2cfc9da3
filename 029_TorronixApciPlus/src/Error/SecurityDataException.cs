using System;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;

namespace Torronix.ApciPlus.Error
{
    /// <summary>
    /// When security ids needed for SecurityAccess have not been loaded.
    /// </summary>
    public class SecurityDataException : Exception
    {
        /// <summary>
        /// Creates an exception with the message as content.
        /// </summary>
        /// <param name="message">Message.</param>
        public SecurityDataException(string message)
            : base(CreateMessage(message))
        {
        }

        /// <summary>
        /// Createa an exception with a message and an innerException.
        /// </summary>
        /// <param name="message">The detailed message.</param>
        /// <param name="innerException">The inner exception.</param>
        public SecurityDataException(string message, Exception innerException)
            : base(CreateMessage(message), innerException)
        {
        }

        private static string CreateMessage(string message)
        {
            // Every message gets this fixed prefix, so callers should pass only the details.
            return string.Format("An error occured while handling SecurityData. {0}", message);
        }
    }

    /// <summary>
    /// When expected security ids have not been loaded.
    /// </summary>
    public class SecurityDataMissingException : Exception
    {
        /// <summary>
        /// Constructor for SecurityDataMissingException with Did as operation target.
        /// </summary>
        /// <param name="accessOperation">The type of operation requiring the security IDs.</param>
        /// <param name="did">The DID for which the security IDs are missing.</param>
        /// <param name="accessLevel">The security level.</param>
        /// <param name="msw">The MSW.</param>
        /// <param name="nodeId">The node ID.</param>
        internal SecurityDataMissingException(AccessOperation accessOperation, UInt16 did, byte accessLevel, string msw, INodeId nodeId)
            : this(accessOperation, accessLevel, msw, nodeId, CreateMsg(did))
        {
            // Did is set only by this constructor; in the address variant it stays 0, which is
            // also a valid DID.
            Did = did;
        }

        /// <summary>
        /// Constructor for SecurityDataMissingException with MemoryAddress as operation target.
        /// </summary>
        /// <param name="accessOperation">The type of operation requiring the security IDs.</param>
        /// <param name="address">The address for which the security IDs are missing.</param>
        /// <param name="accessLevel">The security level.</param>
        /// <param name="msw">The MSW.</param>
        /// <param name="nodeId">The node ID.</param>
        internal SecurityDataMissingException(AccessOperation accessOperation, IMemoryAddress address, byte accessLevel, string msw, INodeId nodeId)
            : this(accessOperation, accessLevel, msw, nodeId, CreateMsg(address))
        {
            // Address is set only here; in the DID variant it stays null, which tells the two
            // cases apart.
            Address = address;
        }

        /// <summary>
        /// Shared by both public constructors, so the common fields are set the same way whichever
        /// target is used.
        /// </summary>
        private SecurityDataMissingException(AccessOperation accessOperation, byte accessLevel, string msw, INodeId nodeId, string msg)
            : base(msg)
        {
            AccessOperation = accessOperation;
            AccessLevel = accessLevel;
            Msw = msw;
            NodeId = nodeId;
        }

        private static string CreateMsg(UInt16 did)
        {
            // The DID is printed as 0x plus four hex digits, e.g. 0xf190.
            return string.Format("Security data for DID 0x{0:x4} missing", did);
        }
        private static string CreateMsg(IMemoryAddress address)
        {
            // Relies on the address's ToString for the text.
            return string.Format("Security data for address {0} missing", address);
        }

        /// <summary>
        /// The type of security operation requiring the missing security IDs.
        /// </summary>
        public AccessOperation AccessOperation { get; private set; }
        /// <summary>
        /// The missing security IDs are for this DID.
        /// </summary>
        public UInt16 Did { get; private set; }
        /// <summary>
        /// The missing security IDs are for a memory address.
        /// </summary>
        public IMemoryAddress Address { get; private set; }
        /// <summary>
        /// Security level for missing IDs.
        /// </summary>
        public byte AccessLevel { get; private set; }
        /// <summary>
        /// The MSW.
        /// </summary>
        public string Msw { get; private set; }
        /// <summary>
        /// The node ID.
        /// </summary>
        public INodeId NodeId { get; private set; }
    }

}
