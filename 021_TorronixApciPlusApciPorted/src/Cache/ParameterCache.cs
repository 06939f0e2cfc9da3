/*
 * Keeps one MIDCache per module number, made on the first AddData, SetMode or SetProperties for
 * that number. Number 0 addresses all modules. Through it, SetMode and SetProperties store
 * defaults that new caches start with and push them to existing ones, while Clear and Free reach
 * every cache. Lookups for a module that has no cache fall back to the defaults: IsCacheOn reports
 * the default mode, and GetDataAndOrLength returns a miss with the default read length. Dispose
 * releases every cache.
 */
namespace Torronix.ApciPlus.ApciPorted.Cache;

using Torronix.ApciPlus.ApciWrapper;
using static Torronix.ApciPlus.ApciWrapper.Apci;
using System;

internal class ParameterCache : IDisposable
{
    private byte m_uchMode;
    /// <summary>
    /// Indexed by module number; null means no cache exists for that module yet.
    /// </summary>
    private readonly MIDCache[] m_pMIDCache = new MIDCache[256];
    private CacheProperties m_properties;

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Caches are freed only on explicit disposal; the finalizer path releases nothing.
        if (disposing)
        {
            this.DestroyAllMIDCaches();
        }
    }

    ~ParameterCache()
    {
        this.Dispose(false);
    }

    public bool IsCacheOn(byte mid)
    {
        if (this.m_pMIDCache[mid] != null)
        {
            return this.m_pMIDCache[mid].IsCacheOn();
        }
        // Uses the default set through module 0, which starts as 0 (off).
        return (this.m_uchMode == MIDCache.APCI_CACHEMODE_ON);
    }

    public void SetProperties(byte mid, CacheProperties cacheProperties)
    {
        if (mid == 0)
        {
            this.m_properties = cacheProperties;
            // The counter is a ushort so the loop can end after 255. Slot 0 is left out of this
            // broadcast.
            for (ushort i = 0x01; i < 0x100; i++)
            {
                if (this.m_pMIDCache[i] != null)
                {
                    this.m_pMIDCache[i].SetProperties(cacheProperties);
                }
            }
        }
        else
        { 
            this.CreateMIDCacheIfNotExists(mid);
            this.m_pMIDCache[mid].SetProperties(cacheProperties);
        }
    }

    public void SetMode(byte mid, byte mode)
    {
        if (mid == 0)
        { 
            this.m_uchMode = mode;
            for (ushort i = 0x01; i < 0x100; i++)
            {
                if (this.m_pMIDCache[i] != null)
                {
                    this.m_pMIDCache[i].SetMode(mode);
                }
            }
        }
        else
        { 
            this.CreateMIDCacheIfNotExists(mid);
            this.m_pMIDCache[mid].SetMode(mode);
        }
    }

    public void Clear(byte mid)
    {
        if (mid == 0)
        {
            for (ushort i = 0x01; i < 0x100; i++)
            {
                if (this.m_pMIDCache[i] != null)
                {
                    this.m_pMIDCache[i].Clear();
                }
            }
        }
        else if (this.m_pMIDCache[mid] != null)
        {
            this.m_pMIDCache[mid].Clear();
        }
    }

    public void Free(byte mid)
    {
        if (mid == 0)
        {
            this.DestroyAllMIDCaches();
        }
        else
        {
            this.DestroyMIDCache(mid);
        }
    }

    public void AddData(ApciDbPorted.DescrambledParameterStruct parStruct, ushort dataLength, byte[] data)
    {
        byte mid = parStruct.uchMIDNumber;
        // A parameter with module number 0 also gets a cache, stored in slot 0.
        this.CreateMIDCacheIfNotExists(mid);
        this.m_pMIDCache[mid].AddData(parStruct, dataLength, data);
    }

    private void CreateMIDCacheIfNotExists(byte mid)
    {
        if (this.m_pMIDCache[mid] == null)
        {
            this.CreateMIDCache(mid);
        }
    }

    private void CreateMIDCache(byte mid)
    {
        this.m_pMIDCache[mid] = new MIDCache();
        // A new cache copies the current defaults, and later per-module settings override them for
        // that module only.
        this.m_pMIDCache[mid].SetProperties(this.m_properties);
        this.m_pMIDCache[mid].SetMode(this.m_uchMode);
    }

    public bool GetDataAndOrLength(ApciDbPorted.DescrambledParameterStruct parStruct, out ushort dataLength, byte[] puchBuffer)
    {            
        byte mid = parStruct.uchMIDNumber;
        if (this.m_pMIDCache[mid] == null)
        {
            dataLength = MIDCache.GetLengthWithNoMap(this.m_properties, parStruct);
            return false;
        }
            
        // Whether this is a hit and the length returned both come from the module's own
        // properties.
        return this.m_pMIDCache[mid].GetDataAndOrLength(parStruct, out dataLength, puchBuffer);
    }

    private void DestroyMIDCache(byte mid)
    {
        this.m_pMIDCache[mid]?.Finialize();
        this.m_pMIDCache[mid] = null;
    }

    private void DestroyAllMIDCaches()
    {
        // Unlike the broadcast loops, this loop includes slot 0.
        for (ushort i = 0x00; i < 0x100; i++)
        {
            this.DestroyMIDCache((byte)i);
        }
    }
}
