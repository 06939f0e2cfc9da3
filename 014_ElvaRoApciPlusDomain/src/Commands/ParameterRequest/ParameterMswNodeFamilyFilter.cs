/*
 * Keeps an ordered list of pairs, each an MSW part number string and a node family number, and
 * acts as a Tea2Plus parameter filter over that list. A constructor fills it, or it is rebuilt
 * from a vehicle's Tea2Plus nodes. MswsAndFamilies exposes the list as is, Clone copies it into a
 * new filter, and ToString renders it as text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Commands.ParameterRequest;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace ElvaRo.ApciPlus.Domain.Commands.ParameterRequest;

public class ParameterMswNodeFamilyFilter : ITea2PlusParameterFilter
{
    private readonly List<Pair<string, ushort>> mswsAndFamilies = new();

    public ParameterMswNodeFamilyFilter()
    {
    }

    public ParameterMswNodeFamilyFilter(IEnumerable<Pair<string, ushort>> mswsAndFamilies)
    {
        this.mswsAndFamilies.AddRange(mswsAndFamilies);
    }

    public ParameterMswNodeFamilyFilter(params Pair<string, ushort>[] mswsAndFamilies)
        : this((IEnumerable<Pair<string, ushort>>)mswsAndFamilies)
    {
    }

    public List<Pair<string, ushort>> MswsAndFamilies => mswsAndFamilies;

    public void SetMswAndNodeFamiliesFromVehicle(IVehicle vehicle)
    {
        // Clearing first makes each call replace the pairs rather than add to them.
        mswsAndFamilies.Clear();

        // Only Tea2PlusNode nodes add a pair, one per node, and duplicates are kept.
        foreach (var node in vehicle.Nodes.OfType<Tea2PlusNode>())
            mswsAndFamilies.Add(new Pair<string, ushort>(node.MswPartnumber, node.Identification.NodeName.NodeFamily));
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    public ParameterMswNodeFamilyFilter Clone()
    {
        // The clone gets its own list holding the same pairs, so changing one filter's list leaves
        // the other's alone.
        return new ParameterMswNodeFamilyFilter(mswsAndFamilies);
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();

        // Brackets are added only for two or more pairs. One pair gives Name(p), two give
        // Name([p],[q]), and none gives Name().
        var addSquareBrackets = (MswsAndFamilies.Count > 1);
        foreach (var pair in MswsAndFamilies)
        {
            if (stringBuilder.Length > 0)
                stringBuilder.Append(',');

            if (addSquareBrackets)
                stringBuilder.Append(string.Format("[{0}]", pair));
            else
                stringBuilder.Append(pair.ToString());
        }

        return string.Format("{0}({1})", GetType().Name, stringBuilder);
    }
}
