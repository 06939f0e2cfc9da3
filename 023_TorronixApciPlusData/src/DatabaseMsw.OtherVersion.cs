using System.Collections.Concurrent;
using System.Data;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Architecture.Technical;
using Torronix.ApciPlus.Architecture.Telemetry;
using Torronix.ApciPlus.Architecture.ValueRecord;
using Torronix.ApciPlus.Data.Json;
using Torronix.ApciPlus.Data.Scripts;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Utilities.Data;
using Torronix.ApciPlus.Utilities.Threading;

// Disable the Warning CA1859 - change to return concrete types when possible for improved performance because in this case the method should be virtual 
#pragma warning disable CA1859

namespace Torronix.ApciPlus.Data;

/// <summary>
/// Class that wraps access to the diagnostic specifications database 
/// </summary>
public class DatabaseMsw : JsonDatabase
{
    /// <summary>
    /// The MainSoftware dictionary
    /// In json only, SqLite also loads MainSoftwareMsw but not the TranslationItem/StringItem (13.12.2022)
    /// </summary>
    public ConcurrentDictionary<string, MainSoftware> MainSoftwareDict { get; set; } = [];

    /// <summary>
    /// Return the current MainSoftware object. For Trion, iterate through the translatable items (parameters)
    /// and set the current translation. Update the "current" virtual dictionary of items where MainSoftware equals arg given.
    /// </summary>
    /// <param name="partNumber">The MainSoftware part number to get</param>
    /// <param name="diagDummy">True of this is a dummy populate just for UI part number lookup</param>
    /// <returns>The MainSoftware object or null if not loaded</returns>
    public virtual MainSoftware? GetMainSoftware(string partNumber, bool diagDummy = false)
    {
        // On a miss the out value is null, so the caller gets null and the translation and
        // populate steps are skipped.
        if (!MainSoftwareDict.TryGetValue(partNumber, out var value))
        {
            return value;
        }

        // Both steps run on every successful lookup, not only the first, so current settings are
        // applied each time an entry is fetched.
        value.Parameters.SetCurrentTranslation(Context, Settings);
        // The default description setting is cast to DescriptionType, so its stored value must be
        // a valid member of that enum.
        value.DiagnosticObjectDict.Populate(value, (DescriptionType)Settings.DefaultDescription, diagDummy);
        return value;
    }

    ///<inheritDoc/>
    public override int ReadDatabaseType(IDataReader reader, ZipArchiveAdapter archive)
    {
        int count = 0;
        int read = 0;
        // Cleared first so a reload replaces the previous entries instead of merging with them.
        MainSoftwareDict.Clear();
        // The entry count comes from the stream. Zero or a negative count reads no entries.
        reader.Read(out count);
        while (count-- > 0)
        {
            // Checked once per entry and may throw. A throw stops the load partway, leaving only
            // the entries read so far in the dictionary.
            Profiler.Default.LogMemoryStatusOrThrow(Profiler.Log, LogLevel.Info, 1500, this,
                "reading msw: DatabaseMsw.MainSoftwareDict.Count"); // after ~18000 MainSoftware items: 652MB
            var mainSoftware = reader.ReadPolymorphic<MainSoftware>("ctor://DataModel", () => new());
            mainSoftware.Database = this;
            // TryAdd keeps the first entry for a part number. A later duplicate is dropped from
            // the dictionary, even though its Database was already set.
            MainSoftwareDict.TryAdd(mainSoftware.PartNumber, mainSoftware);
            if (Serializing != null) mainSoftware.Serializing = true; // it is not serialized for sqlite database, gets set in MainSoftware.ReadDatabaseType
            // Cleared after reading because the read restores an owner even though none should be
            // kept.
            mainSoftware.Owner = null; // Even though this should not be serialized, it returns when read in db method
            read++;
        }
        return read;
    }

    ///<inheritDoc/>
    public override string? ReadSupportedLanguages(IDataReader reader, ZipArchiveAdapter archive, string languageKey, string languageValue)
    {
        reader.Read(out string? supported);
        return supported;
    }

    /// <summary>
    /// Updates provided progress with detach count.
    /// </summary>
    /// <remarks>
    /// Any object that must recompute itself needs to be detached from this. This is because a deliberate circular reference exists-
    /// and related instances without the ability to detach will remain in memory. Objects such as translation items
    /// must be detached as they are required to recompute themselves using the newly-assigned translation resolution.<br/>
    ///
    /// This method is highly recursive for essentially unrelated subtypes until reaching a parent type (usually of complex nature).
    /// </remarks>
    private protected override void PreClear()
    {
        base.PreClear();
        // Each entry detaches its contained objects after the base pre-clear step, so cross
        // references do not keep old instances alive when the data is cleared.
        MainSoftwareDict.Update(null, (key, value) =>
        {
            value.DetachContained();
            return value;
        });
    }
}
