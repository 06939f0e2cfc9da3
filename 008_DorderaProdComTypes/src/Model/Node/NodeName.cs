/*
 * Turns a dot-separated string into family, type and position numbers through an implicit
 * conversion, throwing InvalidCastException when a part is missing or not a number.
 */
#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System;
    using Infrastructure;

    public class NodeName : ValueObjectBase<NodeName, INodeName>, INodeName
    {
        public int Family { get; set; }

        public int Type { get; set; }

        public int Position { get; set; }
        
        /// <summary>
        ///     It is not possible to convert the string to a <see cref="NodeName" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="nodeNameString">Value to be converted.</param>
        /// <returns>The converted node name.</returns>
        public static implicit operator NodeName(string? nodeNameString)
        {
            if (!nodeNameString!.Contains("."))
            {
                throw new InvalidCastException("NodeName string must be 3 numbers separated by dots (Family.Type.Position). i.e. '1.1.0'.");
            }

            // A dot was found, so Split gives at least two parts and indexes 0 and 1 below always
            // exist; "1." gives an empty second part, which fails the type parse.
            var dividedNodeName = nodeNameString.Split('.');
            if (!int.TryParse(dividedNodeName[0], out var family))
            {
                throw new InvalidCastException($"NodeName family must be a number. Invalid value: '{dividedNodeName[0]}'.");
            }

            if (!int.TryParse(dividedNodeName[1], out var type))
            {
                throw new InvalidCastException($"NodeName type must be a number. Invalid value: '{dividedNodeName[1]}'.");
            }

            // Two parts, such as "4.2", give Position 0, so only inputs with three or more parts
            // reach the position parse.
            if (dividedNodeName.Length == 2)
            {
                return new NodeName { Family = family, Type = type, Position = 0 };
            }

            if (!int.TryParse(dividedNodeName[2], out var position))
            {
                throw new InvalidCastException($"NodeName position must be a number. Invalid value: '{dividedNodeName[2]}'.");
            }

            // For example, "1.1.0" gives Family 1, Type 1, Position 0.
            return new NodeName { Family = family, Type = type, Position = position };
        }
    }
}
