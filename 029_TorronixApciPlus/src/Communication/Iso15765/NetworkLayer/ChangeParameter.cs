/*
 * Declares the callback that reports a parameter-change outcome. It echoes the message type, AI
 * and parameter alongside a ResultChangeParameter.
 */
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Communication.Iso15765.NetworkLayer
{
    public static class ChangeParameter
    {
        #region Delegates
        public delegate void ConfirmDelegate(
            MessageType messageType,
            AI ai,
            Parameter parameter,
            ResultChangeParameter result);
        #endregion
    }
}
