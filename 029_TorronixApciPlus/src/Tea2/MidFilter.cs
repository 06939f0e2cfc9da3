/*
 * Node request filter holding an optional MID, where null means no MID was given. Clone keeps that
 * distinction. ToString prints the type name with the value, for example "MidFilter(12)", or empty
 * parentheses when Mid is null.
 */
using Torronix.ApciPlus.Architecture.Commands.NodeRequest;

namespace Torronix.ApciPlus.Tea2
{
    public class MidFilter : INodeRequestFilter
    {
        public MidFilter()
        {
        }

        public MidFilter(byte mid)
        {
            Mid = mid;
        }

        public byte? Mid { get; set; }

        object System.ICloneable.Clone() => Clone();

        /// <summary>
        /// Make a deep copy of the item
        /// </summary>
        /// <returns>A deep copy of the item</returns>
        public MidFilter Clone()
        {
            if (Mid.HasValue)
            {
                return new MidFilter(Mid.Value);
            }
            else
            {
                return new MidFilter();
            }
        }

        public override string ToString() => $"{GetType().Name}({Mid.ToString()})";
    }
}
