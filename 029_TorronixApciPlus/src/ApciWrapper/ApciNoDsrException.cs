/*
 * Reports a failed APCI function together with its return code and the no-DSR reason, all three of
 * which also form the message.
 */
namespace Torronix.ApciPlus.ApciWrapper
{
    [Serializable]
    public class ApciNoDsrException : Exception
    {
        internal ApciNoDsrException(Apci.ReturnCode returnCode, Apci.Function function, Apci.ReasonForNoDsr reasonForNoDsr)
        :base($"APCI function {function} returned {returnCode}. {reasonForNoDsr}.")
        {
            ReturnCode = returnCode;
            Function = function;
            ReasonForNoDsr = reasonForNoDsr;
        }
        /// <summary>
        /// Kept as a property so callers can act on the reason without parsing the message text.
        /// </summary>
        public Apci.ReasonForNoDsr ReasonForNoDsr { get; }

        public Apci.Function Function { get;  }

        public Apci.ReturnCode ReturnCode { get; }
    }
}
