/*
 * Groups the errors raised while checking an ISO 14229 input/output control response. An abstract
 * base holds the DID as a string beside the message. Four subtypes cover an empty status record, a
 * status record of the wrong length, a wrong control parameter and a wrong DID in the response.
 */
using System;

namespace Torronix.ApciPlus.Error
{
    public abstract class IoControlExecutionException : Exception
    {
        /// <summary>
        /// Subtypes build their message in a static helper because constructor initializer
        /// arguments cannot use instance state.
        /// </summary>
        protected IoControlExecutionException(string did, string message)
            : base(message)
        {
            Did = did;
        }

        public string Did { get; private set; }
    }

    public class IoControlStatusRecordNullException : IoControlExecutionException
    {
        public IoControlStatusRecordNullException(string did)
            : base(did, GetMessage())
        { }

        private static string GetMessage()
        {
            return "ISO 14229 InputOutputControlStatusRecord is unexpectedly empty.";
        }
    }

    public class IoControlStatusRecordLengthException : IoControlExecutionException
    {
        /// <summary>
        /// The message is fixed. The expected and actual lengths are kept only in the properties,
        /// so log output shows them only if they are added explicitly.
        /// </summary>
        public IoControlStatusRecordLengthException(string did, ushort expectedLength, ushort actualLength)
            : base(did, GetMessage())
        {
            ExpectedLength = expectedLength;
            ActualLength = actualLength;
        }

        public ushort ExpectedLength { get; private set; }
        public ushort ActualLength { get; private set; }

        private static string GetMessage()
        {
            return "ISO 14229 InputOutputControlStatusRecord has unexpected length.";
        }
    }

    public class InvalidIoParameterControlException : IoControlExecutionException
    {
        public InvalidIoParameterControlException(string did, byte expectedIoParameterControl, byte ioParameterControl)
            : base(did, GetMessage(expectedIoParameterControl, ioParameterControl))
        {
            IoParameterControl = ioParameterControl;
            ExpectedIoParameterControl = expectedIoParameterControl;
        }

        public byte IoParameterControl { get; private set; }
        public byte ExpectedIoParameterControl { get; private set; }

        private static string GetMessage(byte expectedIoParameterControl, byte ioParameterControl)
        {
            // Prints the received value first and the expected one second, both in decimal.
            return string.Format("Invalid ISO 14229 InputOutputControlParameter {0}, expected {1}", ioParameterControl,
                           expectedIoParameterControl);
        }
    }

    public class InvalidDidIoControlException : IoControlExecutionException
    {
        /// <summary>
        /// The Did property gets the expected DID as a decimal string, so 0x1234 becomes "4660".
        /// The response DID appears only in the message.
        /// </summary>
        public InvalidDidIoControlException(ushort expectedDid, ushort responseDid) :
           base(expectedDid.ToString(), GetMessage(expectedDid, responseDid))
        { }

        private static string GetMessage(ushort expectedDid, ushort responseDid)
        {
            return string.Format("Wrong ISO 14229 Did {0} in response, expected {1}", responseDid, expectedDid);

        }
    }
}
