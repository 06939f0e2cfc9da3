/*
 * Models the generic DoIP header negative acknowledgement, whose payload is a single byte holding
 * the nack code. The byte-array constructor parses a received message, and the other builds one
 * from a code.
 */
namespace Torronix.ApciPlus.DoIP.Iso13400.Messages;

internal class GenericDoipHeaderNegativeAck : DoipMessageBase
{
    private const uint ThisPayloadMinLength = 1;


    public GenericDoipHeaderNegativeAck(byte[] data)
        : base(data, PayloadType.GenericDoipHeaderNegativeAck, ThisPayloadMinLength)
    {

    }

    public GenericDoipHeaderNegativeAck(GenericDoipHeaderNackCode nackCode)
        : base(PayloadType.GenericDoipHeaderNegativeAck, CreatePayload(nackCode))
    {

    }

    #region Public Properties
    /// <summary>
    /// Reads payload byte 0 and casts it to the nack code enum.
    /// </summary>
    public GenericDoipHeaderNackCode NackCode { get { return (GenericDoipHeaderNackCode)PayloadToByte(0); } }
    #endregion

    #region Private Methods
    private static List<byte> CreatePayload(GenericDoipHeaderNackCode nackCode)
    {
        return
        [
            (byte)nackCode
        ];
    }

    #endregion

}
