namespace Torronix.ApciPlus.Communication.Iso15765.ApplicationLayer
{
    /// <summary>
    /// Constants of the application layer.
    /// </summary>
    public static class AppLayerConstants
    {
        /// <summary>
        /// Address extension 0xFF: the request carries no extension of its own, the layers below
        /// give the one they use.
        /// </summary>
        public const ushort CanFF_Filled_By_Lower_Layers = 0xFF;
    }
}
