using System;


namespace Dordera.ProdCom.Types.Model.Parameter
{
    /// <summary>
    /// A flags enum, so Unknown is 0 and new kinds must be new bits.
    /// </summary>
    [Flags]
    public enum ReadParameterType
    {
        /// <summary>
        /// Only used for outgoing communication from our controllers
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Parameters that we can re-transfer to a remote node of same type
        /// </summary>
        Transferable = 1 << 0
    }
}
