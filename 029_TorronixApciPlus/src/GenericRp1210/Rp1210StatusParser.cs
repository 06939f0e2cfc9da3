/*
 * Parses the buffer returned by RP1210 GetHardwareStatus into typed two-byte entries: one for the
 * hardware device, one per vehicle link, and three vendor slots. The base constructor splits the
 * data into pairs in a fixed order that the private enum mirrors, so slot i always comes from
 * bytes 2i and 2i+1. Every typed property reads and writes the shared array by that enum index.
 * The device and link pairs read their low byte as a status bit field and their high byte as a
 * client count, and subclasses name the bits that apply to them. Equality, hashing and text output
 * all walk the slots in array order.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.GenericRp1210
{
    /// <summary>
    /// Count equals data.Length / 2. A slot the constructor does not fill stays null and is still
    /// yielded during enumeration.
    /// </summary>
    public abstract class Rp1210HardwareStatusBase : IEnumerable<BytePair>
    {
        private static readonly BothLogs log = new BothLogs(new DoubleLog(typeof(Rp1210HardwareStatusBase)));

        /// <summary>
        /// The definition of the byte pairs in the hardware status data by index.
        /// </summary>
        private enum BytePairIndex { HardwareDevice, SaeJ1939Link, SaeJ1708Link, IsoCanLink, SaeJ1850Link, Vendor1, Vendor2, Vendor3, Iso15765Link, Iso9141Link, Kwp2000Link, GmAldlLink }

        /// <summary>
        /// Set to data.Length / 2, so an odd trailing byte is dropped; for example, a 25-byte
        /// buffer yields 12 slots.
        /// </summary>
        private readonly int numberOfBytePairs;

        /// <summary>
        /// Backing store for every typed property, indexed by BytePairIndex.
        /// </summary>
        private readonly BytePair[] bytePairs;

        /// <summary>
        /// The first 18 bytes are always read, giving the nine slots up to ISO 15765, so data needs
        /// at least that many. The three later links are read only when 24 or more bytes are
        /// present.
        /// </summary>
        internal Rp1210HardwareStatusBase(byte[] data)
        {
            Check.NotNull.Require(log, data, nameof(data));

            Check.InRange.Require(log, data.Length >= 2 * numberOfBytePairs, nameof(data.Length), data.Length, "Array must have length >= {0}.", 2 * numberOfBytePairs);

            numberOfBytePairs = data.Length / 2;
            bytePairs = new BytePair[numberOfBytePairs];

            // Each setter stores into the slot its enum value names. HardwareDevice goes to slot
            // 0, with data[0] as status and data[1] as client count.
            HardwareDevice = new HardwareDevice(data[0], data[1]);
            SaeJ1939Link = new SaeJ1939Link(data[2], data[3]);
            SaeJ1708Link = new SaeJ1708Link(data[4], data[5]);
            IsoCanLink = new IsoCanLink(data[6], data[7]);
            SaeJ1850Link = new SaeJ1850Link(data[8], data[9]);
            // Vendor pairs carry their slot number, 1 to 3, which appears in their Name and takes
            // part in equality.
            Vendor1 = new VendorSpecificBytePair(data[10], data[11], 1);
            Vendor2 = new VendorSpecificBytePair(data[12], data[13], 2);
            Vendor3 = new VendorSpecificBytePair(data[14], data[15], 3);
            // Slot 8 comes from data[16] and data[17], so an 18-byte buffer ends here with nine
            // slots.
            Iso15765Link = new Iso15765Link(data[16], data[17]);

            // With 24 or more bytes, slots 9 to 11 are filled. A length of 20 or 22 still makes
            // slots past 8, and those stay null.
            if (data.Length >= 24)
            {
                Iso9141Link = new Iso9141Link(data[18], data[19]);
                Kwp2000Link = new Kwp2000Link(data[20], data[21]);
                GmAldlLink = new GmAldlLink(data[22], data[23]);
            }
        }


        /// <summary> An enumerator of <see cref="BytePair"/>s </summary>
        /// <example>
        /// The C# code (data is declared and instantiated elsewhere):
        ///    <code>
        ///        var hwStatus = new Rp1210HardwareStatus(data);
        ///        foreach (var bytePair in hwStatus)
        ///        {
        ///            Log.Console.Info(bytePair.Name);
        ///        }
        ///    </code>
        /// </example>
        /// <see cref="IEnumerator"/>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Raw slot access; throws IndexOutOfRangeException when index is below 0 or at least
        /// Count.
        /// </summary>
        public BytePair this[int index] => bytePairs[index];

        public int Count => bytePairs.Length;

        public HardwareDevice HardwareDevice
        {
            get => (HardwareDevice)bytePairs[(int)BytePairIndex.HardwareDevice];
            internal set => bytePairs[(int)BytePairIndex.HardwareDevice] = value;
        }

        public SaeJ1939Link SaeJ1939Link
        {
            get => (SaeJ1939Link)bytePairs[(int)BytePairIndex.SaeJ1939Link];
            internal set => bytePairs[(int)BytePairIndex.SaeJ1939Link] = value;
        }

        public SaeJ1708Link SaeJ1708Link
        {
            get => (SaeJ1708Link)bytePairs[(int)BytePairIndex.SaeJ1708Link];
            internal set => bytePairs[(int)BytePairIndex.SaeJ1708Link] = value;
        }

        public IsoCanLink IsoCanLink
        {
            get => (IsoCanLink)bytePairs[(int)BytePairIndex.IsoCanLink];
            internal set => bytePairs[(int)BytePairIndex.IsoCanLink] = value;
        }

        public SaeJ1850Link SaeJ1850Link
        {
            get => (SaeJ1850Link)bytePairs[(int)BytePairIndex.SaeJ1850Link];
            internal set => bytePairs[(int)BytePairIndex.SaeJ1850Link] = value;
        }

        public Iso15765Link Iso15765Link
        {
            get => (Iso15765Link)bytePairs[(int)BytePairIndex.Iso15765Link];
            internal set => bytePairs[(int)BytePairIndex.Iso15765Link] = value;
        }

        public VendorSpecificBytePair Vendor1
        {
            get => (VendorSpecificBytePair)bytePairs[(int)BytePairIndex.Vendor1];
            internal set => bytePairs[(int)BytePairIndex.Vendor1] = value;
        }

        public VendorSpecificBytePair Vendor2
        {
            get => (VendorSpecificBytePair)bytePairs[(int)BytePairIndex.Vendor2];
            internal set => bytePairs[(int)BytePairIndex.Vendor2] = value;
        }

        public VendorSpecificBytePair Vendor3
        {
            get => (VendorSpecificBytePair)bytePairs[(int)BytePairIndex.Vendor3];
            internal set => bytePairs[(int)BytePairIndex.Vendor3] = value;
        }

        /// <summary>
        /// These last three setters are public, while the earlier ones are internal.
        /// </summary>
        public GmAldlLink GmAldlLink
        {
            get => (GmAldlLink)bytePairs[(int)BytePairIndex.GmAldlLink];
            set => bytePairs[(int)BytePairIndex.GmAldlLink] = value;
        }

        public Kwp2000Link Kwp2000Link
        {
            get => (Kwp2000Link)bytePairs[(int)BytePairIndex.Kwp2000Link];
            set => bytePairs[(int)BytePairIndex.Kwp2000Link] = value;
        }

        public Iso9141Link Iso9141Link
        {
            get => (Iso9141Link)bytePairs[(int)BytePairIndex.Iso9141Link];
            set => bytePairs[(int)BytePairIndex.Iso9141Link] = value;
        }

        /// <summary> An enumerator of <see cref="BytePair"/>s </summary>
        /// <example>
        /// The C# code (data is declared and instantiated elsewhere):
        ///    <code>
        ///        var hwStatus = new Rp1210HardwareStatus(data);
        ///        foreach (var bytePair in hwStatus)
        ///        {
        ///            Log.Console.Info(bytePair.Name);
        ///        }
        ///    </code>
        /// </example>
        /// <see cref="IEnumerator"/>
        public IEnumerator<BytePair> GetEnumerator()
        {
            // Enumerates a List copy, so replacing a slot through a setter during a foreach does
            // not change that enumeration.
            return bytePairs.ToList().GetEnumerator();
        }

        public override bool Equals(object obj) { return Equals(obj as Rp1210HardwareStatusBase); }

        public bool Equals(Rp1210HardwareStatusBase other)
        {
            if (other == null) return false;
            // The exact runtime types must match. After that, SequenceEqual compares the slots in
            // order with each pair's own Equals, and a null slot matches only a null slot.
            if (GetType() != other.GetType()) return false;

            return this.SequenceEqual(other);
        }

        /// <summary>
        /// XOR of the pair hashes, with null slots adding 0. Statuses that are equal have the same
        /// pairs, so they hash alike.
        /// </summary>
        public override int GetHashCode() { return this.Aggregate(0, (acc, pair) => acc ^ (pair?.GetHashCode() ?? 0)); }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append("Hardware status: ");
            bool first = true;
            foreach (var item in this)
            {
                if (!first)
                {
                    sb.Append(", ");
                }
                first = false;
                // Each slot is bracketed and joined by ", ". For example: "Hardware status:
                // [Hardware Device: Status=0x01 ClientCount=0x02], [SAE J1939 Link: ...]". A null
                // slot prints as "[]".
                sb.Append($"[{item}]");
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Concrete status type, created only from within this assembly; it adds the interface to the
    /// base and nothing else.
    /// </summary>
    class Rp1210HardwareStatus : Rp1210HardwareStatusBase, IRp1210HardwareStatus
    {
        internal Rp1210HardwareStatus(byte[] data) : base(data) { }

    }

    /// <summary> A little-endian byte pair used in the C.3.11 Get Hardware Status function of RP1210B. </summary>
    public abstract class BytePair
    {
        public abstract string Name { get; }

        internal BytePair(byte lowByte, byte highByte)
        {
            LowByte = lowByte;
            HighByte = highByte;
        }

        public byte LowByte { get; internal set; }

        public byte HighByte { get; internal set; }

        public override bool Equals(object obj) { return Equals(obj as BytePair); }

        public bool Equals(BytePair other)
        {
            if (other == null) return false;
            // Pairs of different concrete types never compare equal, even with identical bytes;
            // for example, a J1708 pair and a J1850 pair that both hold 0x01/0x00 are not equal.
            if (GetType() != other.GetType()) return false;

            return LowByte == other.LowByte && HighByte == other.HighByte;
        }

        /// <summary>
        /// The shift binds tighter than |, so this packs HighByte &lt;&lt; 8 with LowByte. Low 0x05
        /// and high 0x02 give 0x0205.
        /// </summary>
        public override int GetHashCode() { return LowByte | HighByte << 8; }

        public override string ToString()
        {
            return $"{Name}: Low=0x{LowByte:x2} High=0x{HighByte:x2}";
        }
    }

    public class VendorSpecificBytePair : BytePair
    {
        internal VendorSpecificBytePair(byte lowByte, byte highByte, int vendorNumber) : base(lowByte, highByte)
        {
            VendorNumber = vendorNumber;
        }

        public override string Name => "Vendor specific #" + VendorNumber;

        public int VendorNumber { get; internal set; }

        public override bool Equals(object obj) { return Equals(obj as VendorSpecificBytePair); }

        public bool Equals(VendorSpecificBytePair other)
        {
            // base.Equals already rejects null and other runtime types, so other is non-null past
            // this check.
            if (!base.Equals(other)) return false;
            return VendorNumber == other.VendorNumber;
        }

        /// <summary>
        /// VendorNumber goes into bits 16 and up; vendor 2 with bytes 0x05/0x02 hashes to 0x20205.
        /// </summary>
        public override int GetHashCode() { return base.GetHashCode() | VendorNumber << 16; }
    }

    public abstract class StatusCountPair : BytePair
    {
        internal StatusCountPair(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        /// <summary>
        /// The low byte holds the status flag bits, and the high byte holds the number of clients
        /// on that device or link.
        /// </summary>
        public byte Status => LowByte;

        public byte ClientCount => HighByte;

        /// <value> A list of names of all active status flags. </value>
        public abstract System.Collections.Generic.IList<string> ActiveStatusFlags { get; }

        /// <summary>
        /// The shift binds tighter than &amp;, so this tests bit number index of Status. Status
        /// 0x05 has bits 0 and 2 set.
        /// </summary>
        public bool IsStatusFlagActive(int index) => (Status >> index & 1) != 0;

        public override string ToString()
        {
            return $"{Name}: Status=0x{Status:x2} ClientCount=0x{ClientCount:x2}";
        }
    }

    public class HardwareDevice : StatusCountPair
    {
        internal HardwareDevice(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        /// <summary>
        /// With Status 0x05, IsLocated and IsExternal are true and IsInternal is false, so
        /// ActiveStatusFlags gives "Located", "External".
        /// </summary>
        public bool IsLocated => IsStatusFlagActive(0);

        public bool IsInternal => IsStatusFlagActive(1);

        public bool IsExternal => IsStatusFlagActive(2);

        public override System.Collections.Generic.IList<string> ActiveStatusFlags
        {
            get
            {
                // A new list is built on each read, so callers and overriding getters can add to
                // it without changing later results.
                var status = new System.Collections.Generic.List<string>();

                if (IsLocated)
                    status.Add("Located");

                if (IsInternal)
                    status.Add("Internal");

                if (IsExternal)
                    status.Add("External");

                return status;
            }
        }

        public override string Name => "Hardware Device";
    }

    // Base class for datalink statuses
    public abstract class LinkStatusCount : StatusCountPair
    {
        internal LinkStatusCount(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        /// <summary>
        /// Link status uses bit 0 for activation and bit 1 for recent traffic; Status 0x02 gives
        /// only "Recent Traffic".
        /// </summary>
        public bool IsActivated => IsStatusFlagActive(0);

        public bool IsRecentTraffic => IsStatusFlagActive(1);

        public override System.Collections.Generic.IList<string> ActiveStatusFlags
        {
            get
            {
                var status = new System.Collections.Generic.List<string>();

                if (IsActivated)
                    status.Add("Activated");

                if (IsRecentTraffic)
                    status.Add("Recent Traffic");

                return status;
            }
        }
    }

    // CAN specific datalink status base class
    public abstract class CanBasedLinkStatusCount : LinkStatusCount
    {
        internal CanBasedLinkStatusCount(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public bool IsCanBusOff => IsStatusFlagActive(2);

        public override System.Collections.Generic.IList<string> ActiveStatusFlags
        {
            get
            {
                // Relies on the base building a fresh List on each read, so appending the bit-2
                // flag changes only this result. Status 0x07 yields "Activated", "Recent Traffic",
                // "CAN Bus Off".
                var status = base.ActiveStatusFlags;

                if (IsCanBusOff)
                    status.Add("CAN Bus Off");

                return status;
            }
        }
    }

    /// <summary>
    /// The J1939, ISO CAN and ISO 15765 links derive from the CAN base and report the bus-off bit.
    /// The other links report only bits 0 and 1.
    /// </summary>
    public class SaeJ1939Link : CanBasedLinkStatusCount
    {
        internal SaeJ1939Link(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "SAE J1939 Link";
    }

    public class SaeJ1708Link : LinkStatusCount
    {
        internal SaeJ1708Link(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "SAE J1708 Link";
    }

    public class IsoCanLink : CanBasedLinkStatusCount
    {
        internal IsoCanLink(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "CAN Link";
    }

    public class SaeJ1850Link : LinkStatusCount
    {
        internal SaeJ1850Link(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "SAE J1850 Link";
    }

    public class Iso15765Link : CanBasedLinkStatusCount
    {
        internal Iso15765Link(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "ISO 15765 Link";
    }

    public class Iso9141Link : LinkStatusCount
    {
        internal Iso9141Link(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "Iso 9141 Link";
    }

    public class Kwp2000Link : LinkStatusCount
    {
        internal Kwp2000Link(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "KWP 2000 Link";
    }

    public class GmAldlLink : LinkStatusCount
    {
        internal GmAldlLink(byte status, byte clientCount) : base(status, clientCount)
        {
        }

        public override string Name => "GM ALDL Link";
    }
}
