/*
 * Carries one outgoing diagnostic message: its type, address, payload bytes with an explicit valid
 * Length, the suppress-positive-response flag and the timing parameters.
 */
using Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer;
using Torronix.ApciPlus.Communication.Iso15765.NetworkLayer;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Handlers.Iso15765.ApplicationLayer.LocalHandler;

internal class MessageRequest : ICloneable
{
    public MessageRequest(MessageType messageType, AI ai, byte[] data, uint length, bool suppressPositiveAnswer,
        TimingParameters timeout)
    {
        AI = ai;
        MessageType = messageType;
        MessageData = data;
        Length = length;
        SuppressPositiveAnswer = suppressPositiveAnswer;
        Timing = timeout;
    }

    public AI AI { get; set; }
    public byte[] MessageData { get; set; }
    /// <summary>
    /// Length counts the valid bytes of MessageData and is set separately, so it need not equal the
    /// array's length.
    /// </summary>
    public uint Length { get; set; }
    public MessageType MessageType { get; set; }
    public bool SuppressPositiveAnswer { get; set; }
    public TimingParameters Timing { get; set; }

    /// <summary>
    /// The clone reuses the same MessageData array, so changing its bytes affects both copies.
    /// </summary>
    public object Clone()
    {
        return new MessageRequest(MessageType, AI, MessageData, Length, SuppressPositiveAnswer, Timing);
    }
}
