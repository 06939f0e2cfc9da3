/*
 * Common contract for cache nodes, either a 256-way segment or a leaf data block, covering store,
 * clear, release and ranged read.
 */
namespace Torronix.ApciPlus.ApciPorted.Cache;

using System.Collections.Generic;

internal abstract class CacheMemory
{
    public abstract void Clear();
    public abstract void AddData(uint ulAddress, List<byte> data);
    public abstract bool GetData(uint ulAddress, ushort usDataLength, out List<byte> dataToFill);
    public abstract void Finialize();
}
