namespace Torronix.ApciPlus.DoIP.Iso13400
{
    /// <summary>The doip layer will handle the DoIP adressing and Routing actiavtion.
    /// </summary>
    internal interface IIso13400EntityDoipLayer
    {
        event IndicationDelegate Indication;

        void Response(ushort sa, ushort ta, DoIp_TaType taType, byte[] message, uint length);
        void Ack(ushort sa, ushort ta, byte[] message = null);
        void Nack(ushort sa, ushort ta, DoIp_Result result, byte[] message = null);

        /// <summary>
        /// Routing activation must succeed before diagnostic messages are routed.
        /// </summary>
        bool IsRoutingActivated { get; }
    }
}
