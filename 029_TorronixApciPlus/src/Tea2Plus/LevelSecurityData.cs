/*
 * Holds ISecurityData items keyed by AccessLevel; inserting a duplicate level throws
 * ArgumentException.
 */
using System.Collections.ObjectModel;
namespace Torronix.ApciPlus.Tea2Plus
{
    public class LevelSecurityData : KeyedCollection<byte, ISecurityData>
    {
        protected override byte GetKeyForItem(ISecurityData item)
        {
            return item.AccessLevel;
        }
    }
}
