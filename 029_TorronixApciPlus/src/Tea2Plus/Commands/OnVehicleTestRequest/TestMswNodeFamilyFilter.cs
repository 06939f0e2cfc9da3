using System.Text;
using Torronix.ApciPlus.Architecture;
using Torronix.ApciPlus.Architecture.Entities;
using Torronix.ApciPlus.Tea2Plus.Entities;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Tea2Plus.Commands.OnVehicleTestRequest;

/// <summary>
/// For selection of tests based on MSW part number and node family.
/// Can be constructed from MSW part numbers and node families with <see cref="TestMswNodeFamilyFilter(IEnumerable{Pair{string, ushort}})"/>.
/// Or if you need tests for a fully identified vehicle, you can use both <see cref="TestMswNodeFamilyFilter(IEnumerable{Pair{string, ushort}})"/> and <see cref="SetMswAndNodeFamiliesFromVehicle(IVehicle)"/>.
/// </summary>
public class TestMswNodeFamilyFilter : ITestFilter
{
	/// <summary>
	/// A collection of MSW part numbers with node families.
	/// </summary>
	public List<Pair<string, ushort>> MswsAndFamilies { get; } = new List<Pair<string, ushort>>();

	/// <summary>
	/// Default constructor.
	/// </summary>
	public TestMswNodeFamilyFilter(){ }

	/// <summary>
	/// Create a filter with a list of MSW and node family pairs. Mainly used when testing vehicles. <see cref="SetMswAndNodeFamiliesFromVehicle(IVehicle)"/> will then create this list from an identified vehicle.
	/// </summary>
	/// <param name="mswsAndFamilies"></param>
	public TestMswNodeFamilyFilter(IEnumerable<Pair<string, ushort>> mswsAndFamilies)
	{
		MswsAndFamilies.AddRange(mswsAndFamilies);
	}

	/// <summary>
	/// Create a filter with single MSW and node family.
	/// </summary>
	/// <param name="mswsAndFamilies"></param>
    public TestMswNodeFamilyFilter(params Pair<string, ushort>[] mswsAndFamilies)
        : this((IEnumerable<Pair<string, ushort>>)mswsAndFamilies) { }

    /// <summary>
	/// Set MSW and node families from an already identified vehicle.
	/// </summary>
	/// <param name="vehicle">An identified vehicle.</param>
    public void SetMswAndNodeFamiliesFromVehicle(IVehicle vehicle)
    {
        // Replaces, not merges, any pairs given at construction, so the filter reflects only the
        // vehicle's nodes.
        MswsAndFamilies.Clear();
        // Every node is cast to Tea2PlusNode, so a vehicle holding another node type throws here.
        foreach (Tea2PlusNode node in vehicle.Nodes)
        {
            // One pair per node, duplicates kept, taken from the node's MSW part number and its
            // node family.
            MswsAndFamilies.Add(new Pair<string, ushort>(node.MswPartnumber, node.Identification.NodeName.NodeFamily));
        }
    }

    object System.ICloneable.Clone()
    {
        return Clone();
    }

    /// <summary>
    /// Copy the filter.
    /// </summary>
    /// <returns>Clone of filter.</returns>
    public TestMswNodeFamilyFilter Clone()
    {
        // The pairs are copied into a new list, but the Pair objects themselves are shared with
        // this filter.
        return new TestMswNodeFamilyFilter(MswsAndFamilies);
    }

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        // Pairs are bracketed only when there are several. Example: two pairs print as "[p1],[p2]"
        // inside the type name.
        bool addBrackets = MswsAndFamilies.Count > 1;

        foreach (var mnf in MswsAndFamilies)
        {
            // A comma goes in front of every entry except the first; an empty list prints
            // "TestMswNodeFamilyFilter()".
            if (sb.Length > 0) { sb.Append(','); }
            if (addBrackets) { sb.Append($"[{mnf}]"); }
            else { sb.Append(mnf.ToString()); }
        }

        return $"{GetType().Name}({sb})";
    }
}
