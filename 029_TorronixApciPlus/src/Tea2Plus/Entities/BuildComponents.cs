/*
 * Reads a count byte at index, followed by that many consecutive 76-byte build records. Record i
 * starts at index + 1 + i * 76. Reading stops with a FormatException when a record start falls
 * past the buffer end, or when a record is too short; the short record is not added. Records that
 * only fail validation are still kept. Afterwards index is advanced past the whole block.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using Torronix.ApciPlus.Error;

#endregion

namespace Torronix.ApciPlus.Tea2Plus.Entities
{
    public class BuildComponents : IEnumerable<BuildComponent>
    {
        private const int BuildIdRecordSize = 76;
        private readonly List<BuildComponent> items = new List<BuildComponent>();

        #region Constructors

        internal BuildComponents(byte[] messageData, ref int index, ModuleType[] validTypes)
        {
            int folder = index;
            // The count is the single byte at index, so at most 255 records can be announced. An
            // index outside the buffer throws IndexOutOfRangeException.
            int noOfBuilds = messageData[folder];

            for (int i = 0; i < noOfBuilds; i++)
            {
                // The + 1 skips the count byte. For example, with index 5 the records start at 6,
                // 82, 158 and so on.
                int buildIndex = folder + (i*BuildIdRecordSize) + 1;

                if (buildIndex < messageData.Length)
                {
                    var buildComponent = new BuildComponent(messageData, buildIndex, validTypes);
                    // Only a length failure stops the loop, and the incomplete record is left out
                    // of items.
                    if (buildComponent.Exception is ComponentIdentificationDataException)
                    {
                        Exception = new FormatException(
                            "There was not enough data in the array when interpreting data from did. The last entry in collection is not complete.",
                            buildComponent.Exception);
                        break;
                    }

                    items.Add(buildComponent);
                }
                else
                {
                    Exception = new FormatException(
                        $"The number of modules specified in messageData, {noOfBuilds}, is to large." +
                        $" Number of found modules = {items.Count} ");
                    break;
                }
            }

            // Advances by the announced size even when fewer records were read. The result is
            // clamped to the buffer length. For example, index 5 with count 2 gives 5 + 153 = 158.
            int length = noOfBuilds*BuildIdRecordSize + 1;
            index = index + length;
            if (index > messageData.Length)
            {
                index = messageData.Length;
            }
        }

        internal BuildComponents(IEnumerable<BuildComponent> components)
        {
            items.AddRange(components);
        }

        #endregion

        #region Public Accessors

        public Exception Exception { get; }

        public BuildComponent this[int i]
        {
            get { return items[i]; }
        }

        #region IEnumerable<BuildComponent> Members

        public IEnumerator<BuildComponent> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return items.GetEnumerator();
        }

        #endregion

        #endregion
    }
}
