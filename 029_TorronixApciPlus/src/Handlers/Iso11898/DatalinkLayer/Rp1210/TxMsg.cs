namespace Torronix.ApciPlus.Handlers.Iso11898.DatalinkLayer.Rp1210
{
    using System;
    using Torronix.ApciPlus.Communication.Iso11898.DatalinkLayer;
    using Torronix.ApciPlus.Handlers.Common.RP1210;

    /// <summary>
    /// A datalink layer TxMessage.
    /// </summary>
    internal sealed class TxMsg : Rp1210TxMsg
    {
        /// <summary>
        /// The identifier
        /// </summary>
        private Identifier identifier;

        /// <summary>
        /// Initializes a new instance of the <see cref="TxMsg" /> class.
        /// </summary>
        /// <param name="identifier">The identifier.</param>
        /// <param name="dlc">The DLC.</param>
        /// <param name="data">The data.</param>
        public TxMsg(Identifier identifier, byte dlc, byte[] data)
        {
            this.identifier = identifier;
            this.Dlc = dlc;
            this.Data = data;
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public override int Size
        {
            get
            {
                // Only the low 4 bits count, and any value of 8 to 15 is capped at 8. Example: a
                // DLC of 0x1A gives 10, which becomes 8.
                byte dataLength = (byte)(this.Dlc & 15);
                if (dataLength > 7)
                {
                    dataLength = 8;
                }

                // Header: 1 indicator byte plus 2 identifier bytes, or 4 for an extended
                // identifier. Example: extended with DLC 8 gives 5 + 8 = 13.
                byte frameHeader = sizeof(byte) + sizeof(UInt16);
                if (this.identifier.ExtensionFlag != 0)
                {
                    frameHeader += sizeof(UInt16);
                }

                return frameHeader + dataLength;
            }
        }

        /// <summary>
        /// Gets the RP1210 data.
        /// </summary>
        /// <value>
        /// The RP1210 data.
        /// </value>
        public override byte[] Rp1210Data
        {
            get
            {
                byte dataLength = (byte)(this.Dlc & 15);
                if (dataLength > 7)
                {
                    dataLength = 8;
                }

                byte frameHeader = sizeof(byte) + sizeof(UInt16);
                if (this.identifier.ExtensionFlag != 0)
                {
                    frameHeader += sizeof(UInt16);
                }

                byte[] payload = new byte[frameHeader + dataLength];

                if (this.identifier.ExtensionFlag == 0)
                {
                    payload[0] = 0;
                    // Standard frame: the 11-bit identifier is written big-endian in 2 bytes, with
                    // the high 3 bits in byte 1.
                    payload[1] = (byte)((this.identifier.BaseIdentifier >> 8) & 7);
                    payload[2] = (byte)(this.identifier.BaseIdentifier & 255);
                }
                else
                {
                    payload[0] = 1;
                    // Extended frame: 29 bits spread across 4 bytes. The top 5 base bits go in
                    // byte 1, the low 6 base bits are shifted into the top of byte 2, and the
                    // extension's bits 17..16 fill byte 2's low 2 bits.
                    payload[1] = (byte)((this.identifier.BaseIdentifier >> 6) & 31);
                    payload[2] = (byte)((this.identifier.BaseIdentifier & 63) << 2);
                    payload[2] |= (byte)((this.identifier.IdentifierExtension >> 16) & 3);
                    payload[3] = (byte)((this.identifier.IdentifierExtension >> 8) & 255);
                    payload[4] = (byte)(this.identifier.IdentifierExtension & 255);
                }

                if (this.Dlc > 7)
                {
                    // This getter changes Dlc. After the first read, a DLC above 7 stays at 8.
                    this.Dlc = 8;
                }

                // The copy loop uses Dlc, not the masked length, so Data must hold at least Dlc
                // bytes. Request callers have checked this against data.Length.
                for (byte i = 0; i < this.Dlc; i++)
                {
                    payload[frameHeader + i] = this.Data[i];
                }

                return payload;
            }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public Identifier Identifier
        {
            get
            {
                return this.identifier;
            }
        }

        /// <summary>
        /// Gets the DLC.
        /// </summary>
        /// <value>
        /// The DLC.
        /// </value>
        public byte Dlc { get; private set; }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public byte[] Data { get; private set; }
    }
}
