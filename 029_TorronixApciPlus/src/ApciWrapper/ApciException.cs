namespace Torronix.ApciPlus.ApciWrapper
{
    /// <summary>
    /// Thrown when a native APCI call returns a failing code; the message is built from the
    /// function and return code rather than passed to the base class.
    /// </summary>
    public class ApciException : Exception
    {
        /// <summary>
        /// The base constructor gets no message, so Message is overridden to supply one.
        /// </summary>
        internal ApciException(Apci.ReturnCode returnCode, Apci.Function function)
        {
            ReturnCode = returnCode;
            Function = function;
        }

        public Apci.ReturnCode ReturnCode { get; }

        public Apci.Function Function { get; }

        // Callers that only log the message still get the function and return code.
        public override string Message => ToString();

        public override string ToString()
        { 
            return $"APCI function {Function.ToString()} returned {ReturnCode.ToString()}.";
        }
    }
}
