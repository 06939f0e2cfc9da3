/*
 * Exposes a slice of a hardware-identification message. The base class keeps the whole buffer plus
 * a start offset, and MessageData and ToString read Length bytes from that offset.
 * Tea2PlusHardwareComponents parses the block at the offset: it checks the five-byte make "TEA2+",
 * reads a count byte and creates one HardwareComponent per 20-byte entry. Its constructor moves
 * the caller's index past the block, so blocks can be read one after another from the same buffer.
 * Once the header is valid, parse problems are stored in Exception instead of thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Torronix.ApciPlus.Tea2Plus.Commands.NodeRequest;
using Torronix.ApciPlus.Tea2Plus.ValueRecord;

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public abstract class HardwareComponentsBase : IHardwareComponents
    {
        protected byte[] messageData;
        protected int start;

        internal HardwareComponentsBase(byte[] messageData, int index)
        {
            this.messageData = messageData;
            this.start = index;
        }

        public abstract bool IsTea2Plus { get; }
        public byte[]? MessageData
        {
            // Returns a copy of the slice, or null when no buffer was given.
            get { return this.messageData?.Skip(start).Take(Length).ToArray(); }
        }

        /// <summary>
        /// Defaults to everything from start to the end of the buffer; the derived class narrows
        /// this.
        /// </summary>
        protected virtual int Length => this.messageData.Length - start;

        public Exception? Exception { get; protected set; }

        public override string ToString()
        {
            var data = MessageData;
            if (data is null || data.Length == 0)
            {
                return "";
            }
            // Decodes the slice as Latin-1 text; a null or empty slice gives an empty string.
            return VehicleAndEcuIdentification.IsoLatin1.GetString(data);
        }
    }

    public sealed class Tea2PlusHardwareComponents : HardwareComponentsBase
    {
        /// <summary>
        /// Layout relative to start: the make in bytes 0 to 4, the record count at byte 5, and
        /// entries from byte 6, each 20 bytes long.
        /// </summary>
        const int MakeIndex = 0;
        const int MakeLength = 5;
        const int RecordCountIndex = MakeIndex + MakeLength;
        const int HardwareComponentsStart = RecordCountIndex + 1;
        const int HardwareComponentLength = 20;

        private List<HardwareComponent> components = new List<HardwareComponent>();

        internal Tea2PlusHardwareComponents(byte[] messageData, ref int index) : base(messageData, index)
        {
            this.messageData = messageData;
            this.start = index;

            // At least the five make bytes plus the count byte, six bytes in all, must remain
            // after start.
            if (messageData.Length - start < HardwareComponentsStart)
            {
                throw new FormatException($"To create an instance of TEA2PlusECUHardwarePartNumber" +
                     $" the supplied data must contain 'TEA2+' ");
            }

            var potentialMake = VehicleAndEcuIdentification.IsoLatin1.GetString(messageData, this.start, MakeLength);

            if (potentialMake != "TEA2+")
            {
                throw new ArgumentException($"To create an instance of TEA2PlusECUHardwarePartNumber" +
                    $" the supplied data must contain 'TEA2+' ");
            }

            IsTea2Plus = true;
            int numberOfIdENtifications = messageData[this.start + RecordCountIndex];

            // Stops at the first entry that starts beyond the buffer or whose HardwareComponent
            // reports incomplete data; that incomplete entry is not added.
            for (int i = 0; i < numberOfIdENtifications; i++)
            {
                int componentStart = this.start + HardwareComponentsStart + (i * HardwareComponentLength);

                if (componentStart < messageData.Length)
                {
                    var hardwarePartNumber = new HardwareComponent(messageData, componentStart);

                    if (hardwarePartNumber.Exception is Error.ComponentIdentificationDataException)
                    {
                        this.Exception = new FormatException($"There was not enough data in the array when interpreting data from did F191." +
                            $" The last entry in {nameof(Components)} is not complete.", hardwarePartNumber.Exception);
                        break;
                    }

                    this.components.Add(hardwarePartNumber);
                }
                else
                {
                    this.Exception = new FormatException($"The number of Hardware identification records, {numberOfIdENtifications}, is to large." +
                            $" Number of records found = {this.components.Count}");
                    break;
                }
            }

            if (Exception == null)
            {
                // Example: start 10 with two entries puts the components at 16 and 36, moves index
                // to 56 and sets Length to 46.
                index = this.start + HardwareComponentsStart + (numberOfIdENtifications * HardwareComponentLength);
                this.Length = HardwareComponentsStart + (this.Components.Count * HardwareComponentLength);
            }
            else
            {
                // After a problem, the rest of the buffer is counted as part of this block.
                index = messageData.Length;
                this.Length = messageData.Length - this.start;
            }
        }

        public override bool IsTea2Plus { get; }
        public string Make => VehicleAndEcuIdentification.IsoLatin1.GetString(this.messageData, this.start, MakeLength);

        public IList<HardwareComponent> Components => this.components;

        /// <summary>
        /// Assigned only in the constructor; MessageData reads it through the virtual Length of the
        /// base class.
        /// </summary>
        protected override int Length { get; }
    }
}
