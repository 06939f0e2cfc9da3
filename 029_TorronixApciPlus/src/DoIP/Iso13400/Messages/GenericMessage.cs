/*
 * Untyped message over an exact byte range, which the factory uses to read the header before
 * choosing a typed class.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages
{
    internal class GenericMessage : DoipMessageBase
    {
        public GenericMessage(byte[] bytes, uint startIndex, uint length) :
            base(bytes, startIndex, length)
        {
        }
    }
}
