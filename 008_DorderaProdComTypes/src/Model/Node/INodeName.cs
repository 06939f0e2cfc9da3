using System;

namespace Dordera.ProdCom.Types.Model.Node
{
    /// <summary>
    /// Three-part unit name that ISO 14229 identifiers carry next to the address.
    /// </summary>
    public interface INodeName : IEquatable<INodeName>
    {
        /// <summary>
        /// Scope of device on the network
        /// </summary>
        public int Family { get; }
        /// <summary>
        /// Specific type so node is able to identify wich message is to it 
        /// </summary>
        public int Type { get; }
        /// <summary>
        /// Location/position of the module
        /// </summary>
        public int Position { get; }
    }
}
