/*
 * Holds, per security level, the handle objects of callers waiting for that level. Add hands out a
 * new handle, and GetAndRemove takes the whole list for one level at once.
 */
namespace Torronix.ApciPlus.Architecture.Security;

internal class SecurityEntry
{
    private readonly Dictionary<byte, Entry> securityEntries = new();

    /// <summary>
    /// Each call returns a distinct object, so one level can have several waiters, each on its own
    /// handle.
    /// </summary>
    public object Add(byte securityLevel)
    {
        var securityHandle =  new object();
        if (securityEntries.ContainsKey(securityLevel))
        {
            securityEntries.TryGetValue(securityLevel, out var levelEntry);
            levelEntry?.Add(securityHandle);
        }
        else
        {
            // Entry not existing 
            var levelEntry = new Entry(securityHandle);
            securityEntries.Add(securityLevel, levelEntry);
        }
        return securityHandle;
    }

    /// <summary>
    /// Returns an empty list if the level has no waiters; otherwise it returns the entry's own list
    /// after removing it from the map, so later Add calls for that level start a new list.
    /// </summary>
    public List<object> GetAndRemove(byte securityLevel)
    {
        var retList = new List<object>();
        securityEntries.TryGetValue(securityLevel, out var levelEntry);
        securityEntries.Remove(securityLevel);
        if (levelEntry == null)
        {
            return retList;
        }

        return levelEntry.GetEntryList();
    }
}

internal class Entry(object o)
{
    private readonly List<object> entryObject = [o];

    public void Add(object o)
    {
        entryObject.Add(o);
    }

    public List<object> GetEntryList()
    {
        return entryObject;
    }
}
