namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    /// <summary>
    /// Result of a flow control parameter change. Only Ok means the value was taken.
    /// </summary>
    public enum ResultChangeParameter
    {
        /// <summary>
        /// Requested value accepted
        /// </summary>
        Ok,

        /// <summary>
        /// CF already received when trying to change separationTimeMin
        /// </summary>
        RxOn,

        /// <summary>
        /// Wrong parameter to change
        /// </summary>
        WrongParameter,

        /// <summary>
        /// Parameter value not accepted
        /// </summary>
        WrongValue,
    }

}
