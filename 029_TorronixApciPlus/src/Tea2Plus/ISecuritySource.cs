/*
 * Data source that maps MSW strings to per-level security data.
 */
using System.Collections.Generic;
using Torronix.ApciPlus.Architecture;

namespace Torronix.ApciPlus.Tea2Plus;

public interface ISecuritySource : IDataSource
{
    IDictionary<string, LevelSecurityData> GetSecurityData(IEnumerable<string> msws);
}
