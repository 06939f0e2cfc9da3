/*
 * Keeps an ordered list of pairs, each an MSW part number string and a whole NodeName, and acts as
 * a Tea2Plus parameter filter over that list. The vehicle constructor fills the list at once from
 * the vehicle's Tea2Plus nodes, and the other constructors copy the given pairs. MswsAndNodeNames
 * exposes the list as is, Clone copies it into a new filter, and ToString renders it as text.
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

public class ParameterMswNodeNameFilter : ITea2PlusParameterFilter
{
    private readonly List<Pair<string, NodeName>> mswsAndNodeNames = new();

    public ParameterMswNodeNameFilter()
    {
    }

    public ParameterMswNodeNameFilter(IVehicle vehicle)
    {
        SetMswAndNodeNamesFromVehicle(vehicle);
    }

    public ParameterMswNodeNameFilter(IEnumerable<Pair<string, NodeName>> mswsAndNodeNames)
    {
        this.mswsAndNodeNames.AddRange(mswsAndNodeNames);
    }

    public ParameterMswNodeNameFilter(params Pair<string, NodeName>[] mswsAndNodeNames)
        : this((IEnumerable<Pair<string, NodeName>>)mswsAndNodeNames)
    {
    }

    public List<Pair<string, NodeName>> MswsAndNodeNames => mswsAndNodeNames;

    public void SetMswAndNodeNamesFromVehicle(IVehicle vehicle)
    {
        // Clearing first means a rebuild replaces any pairs a constructor set. Only Tea2PlusNode
        // nodes add a pair, one per node, with duplicates kept.
        mswsAndNodeNames.Clear();

        foreach (var node in vehicle.Nodes.OfType<Tea2PlusNode>())
            mswsAndNodeNames.Add(new Pair<string, NodeName>(node.MswPartnumber, node.Identification.NodeName));
    }

    object ICloneable.Clone()
    {
        return Clone();
    }

    public ParameterMswNodeNameFilter Clone()
    {
        // A new list holding the same pairs, so adding to or clearing one filter's list leaves the
        // other's untouched.
        return new ParameterMswNodeNameFilter(mswsAndNodeNames);
    }

    public override string ToString()
    {
        var stringBuilder = new StringBuilder();

        // With one pair the text is Name(p), with several each pair is bracketed as Name([p],[q]),
        // and with none it is Name().
        var addSquareBrackets = (MswsAndNodeNames.Count > 1);
        foreach (var pair in MswsAndNodeNames)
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
