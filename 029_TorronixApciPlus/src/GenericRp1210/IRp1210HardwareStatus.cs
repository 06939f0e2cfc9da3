/*
 * Exposes an adapter's hardware status as indexed byte pairs, plus typed views for each link and
 * for vendor data.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.GenericRp1210
{
    public interface IRp1210HardwareStatus : IHardwareStatus, IEnumerable<BytePair>
    {
        /// <summary>
        /// These new members hide the indexer and Count of IHardwareStatus; which one runs depends
        /// on the reference type used.
        /// </summary>
        new BytePair this[int index] { get; }

        new int Count { get; }

        HardwareDevice HardwareDevice { get; }

        SaeJ1939Link SaeJ1939Link { get; }

        SaeJ1708Link SaeJ1708Link { get; }

        IsoCanLink IsoCanLink { get; }

        SaeJ1850Link SaeJ1850Link { get; }

        Iso15765Link Iso15765Link { get; }

        VendorSpecificBytePair Vendor1 { get; }

        VendorSpecificBytePair Vendor2 { get; }

        VendorSpecificBytePair Vendor3 { get; }
    }
}
