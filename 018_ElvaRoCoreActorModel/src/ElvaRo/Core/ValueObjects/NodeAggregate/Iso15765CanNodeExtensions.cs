/*
 * Ranks nodes by a fixed table so callers can process leaves before the nodes above them. The
 * static constructor parses the embedded report once into a dictionary from node name (family,
 * type, position) to its Order value. OrderByLeafFirst then sorts any node sequence by looking up
 * each node through GetNodePriority. The dictionary is filled before any method of the class can
 * run and is only read afterwards. Nodes missing from the table, null nodes and nodes with no name
 * all sort after every listed node.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace ElvaRo.Core.ValueObjects.NodeAggregate;

internal static class Iso15765CanNodeExtensions
{
    /// <summary>
    /// Only the Order and Node ID columns are read; the other columns only describe the ranking.
    /// Rows run Leaf (1 to 87, mostly from depth 2 down to depth 0), then Intermediate (88 to 98),
    /// then Root (99 to 106), so a lower Order means a node that comes earlier. The header, the
    /// separator and row 2, whose ID is Unknown, do not fit the parser's pattern and are skipped.
    /// Editing a row changes the sort order directly, and Order values must stay within 0 to 255 to
    /// be kept.
    /// </summary>
    private const string orderReport = """

		Order | Node ID     | Name                                        | Type         | Freq | Depth | Children
		------------------------------------------------------------------------------------------------------------------------
		    1 | 12-1-0      | Telematics GateWay                          | Leaf         |  482 |     2 |        0
		    2 | Unknown     | Information display                         | Leaf         | 2406 |     0 |        0
		    3 | 22-1-0      | Climate Control Module                      | Leaf         |  220 |     2 |        0
		    4 | 23-2-0      | Driver Door Module                          | Leaf         |  216 |     2 |        0
		    5 | 23-1-0      | Passenger Door Module                       | Leaf         |  216 |     2 |        0
		    6 | 14-1-0      | Lane Position and Object Sensor             | Leaf         |  192 |     2 |        0
		    7 | 15-1-0      | Forward Looking Sensor                      | Leaf         |  191 |     2 |        0
		    8 | 16-1-0      | Supplementary Restraint System              | Leaf         |  141 |     2 |        0
		    9 | 21-2-0      | Services and Entertainment Module           | Leaf         |  136 |     2 |        0
		   10 | 18-2-0      | Instrument Cluster Graphics                 | Leaf         |  126 |     2 |        0
		   11 | 24-1-0      | Living Environment Control Module           | Leaf         |   85 |     2 |        0
		   12 | 65-3-0      | Side Radar, Right-hand side, Rearward-lo... | Leaf         |   83 |     2 |        0
		   13 | 65-2-0      | Side Radar, Right-hand side, Forward-loo... | Leaf         |   83 |     2 |        0
		   14 | 65-4-0      | Side Radar, Left-hand side, Forward-looking | Leaf         |   74 |     2 |        0
		   15 | 65-1-0      | Side Radar, Left-hand side, Rearward-loo... | Leaf         |   74 |     2 |        0
		   16 | 14-2-0      | Forward Looking Camera                      | Leaf         |   74 |     2 |        0
		   17 | 15-2-0      | Forward Looking Radar                       | Leaf         |   74 |     2 |        0
		   18 | 21-1-0      | Audio                                       | Leaf         |   64 |     2 |        0
		   19 | 28-1-0      | Wireless Remote Gateway                     | Leaf         |   59 |     2 |        0
		   20 | 25-1-0      | Alarm ECU                                   | Leaf         |   49 |     2 |        0
		   21 | 19-1-0      | Secondary Information Display               | Leaf         |   42 |     2 |        0
		   22 | 20-1-0      | VideoSwitch                                 | Leaf         |   38 |     2 |        0
		   23 | 42-1-0      | Glare Free Headlamp Control Module, Righ... | Leaf         |   25 |     2 |        0
		   24 | 42-2-0      | Glare Free Headlamp Control Module, Left... | Leaf         |   25 |     2 |        0
		   25 | 64-1-0      | Driver Environment Control Module           | Leaf         |   22 |     2 |        0
		   26 | 21-3-0      | Radio and Entertainment Module              | Leaf         |   14 |     2 |        0
		   27 | 4-4-0       | Body Builder I/O Module                     | Leaf         |   12 |     2 |        0
		   28 | 29-1-0      | Bending Light ECU                           | Leaf         |   11 |     2 |        0
		   29 | 73-1-0      | Camera Monitor System                       | Leaf         |   11 |     2 |        0
		   30 | 91-1-0      | Traction Voltage Power Distribution Center  | Leaf         |    1 |     2 |        0
		   31 | 2-1-0       | Aftertreatment Control Module               | Leaf         |  442 |     1 |        0
		   32 | 3-1-0       | Transmission ECU                            | Leaf         |  389 |     1 |        0
		   33 | 4-2-0       | Center Chassis I/O Module                   | Leaf         |  278 |     1 |        0
		   34 | 9-1-0       | Electronic Brake System                     | Leaf         |  265 |     1 |        0
		   35 | 4-1-0       | Rear Chassis I/O Module                     | Leaf         |  261 |     1 |        0
		   36 | 5-1-0       | Air Production Modulator                    | Leaf         |  214 |     1 |        0
		   37 | 27-1-0      | Digital Tachograph DTCO                     | Leaf         |  158 |     1 |        0
		   38 | 10-1-0      | Front Active Steering                       | Leaf         |  128 |     1 |        0
		   39 | 38-3-0      | Combined Charging System Control Module     | Leaf         |   61 |     1 |        0
		   40 | 66-2-0      | Tire Pressure Monitoring System             | Leaf         |   43 |     1 |        0
		   41 | 43-1-0      | Battery Power Management Unit               | Leaf         |   42 |     1 |        0
		   42 | 72-1-0      | Acoustic Vehicle Alerting System            | Leaf         |   33 |     1 |        0
		   43 | 7-1-0       | Tyre Pressure Monitoring System             | Leaf         |   26 |     1 |        0
		   44 | 74-1-0      | Electric Vehicle Air Compressor             | Leaf         |   24 |     1 |        0
		   45 | 61-1-0      | Trailer Body I/O Module                     | Leaf         |   24 |     1 |        0
		   46 | 38-2-0      | On-board Charger Control Unit               | Leaf         |   22 |     1 |        0
		   47 | 40-9-0      | MCU - Motor Control Unit                    | Leaf         |   21 |     1 |        0
		   48 | 66-1-0      | Wireless Sensor Gateway                     | Leaf         |   20 |     1 |        0
		   49 | 31-1-0      | EAS                                         | Leaf         |   17 |     1 |        0
		   50 | 40-2-0      | Motor Control Unit #2                       | Leaf         |   16 |     1 |        0
		   51 | 69-1-0      | Electro-Hydraulic Rear Axle Steering        | Leaf         |   16 |     1 |        0
		   52 | 38-4-0      | On-board Charger Control Unit 2             | Leaf         |   15 |     1 |        0
		   53 | 40-3-0      | Motor Control Unit #3                       | Leaf         |   11 |     1 |        0
		   54 | 75-1-0      | Instrument Cluster Graphics                 | Leaf         |    5 |     1 |        0
		   55 | 8-1-0       | Antilock Brake System                       | Leaf         |    4 |     1 |        0
		   56 | 35-1-0      | General Purpose Machine Electronic Contr... | Leaf         |    4 |     1 |        0
		   57 | 35-2-0      | General Purpose Machine Electronic Contr... | Leaf         |    4 |     1 |        0
		   58 | 77-1-0      | Main CAB I/O Module                         | Leaf         |    3 |     1 |        0
		   59 | 35-3-0      | General Purpose Machine Electronic Contr... | Leaf         |    3 |     1 |        0
		   60 | 12-2-0      | Telematics ECU                              | Leaf         |    3 |     1 |        0
		   61 | 78-1-0      | Main Cab Power Distribution Center          | Leaf         |    3 |     1 |        0
		   62 | 89-1-0      | Autonomous Vehicle IO module                | Leaf         |    3 |     1 |        0
		   63 | 82-1-6      | Traction Battery Control Module multipli... | Leaf         |    1 |     1 |        0
		   64 | 93-1-0      | Vehicle Ethernet Gateway, Little Endian     | Leaf         |    1 |     1 |        0
		   65 | 35-4-0      | General Purpose Machine Electronic Contr... | Leaf         |    1 |     1 |        0
		   66 | 82-1-5      | Traction Battery Control Module multipli... | Leaf         |    1 |     1 |        0
		   67 | 38-9-0      | Charging Switch Unit                        | Leaf         |    1 |     1 |        0
		   68 | 37-1-0      | Traction Battery Control Module             | Leaf         |    1 |     1 |        0
		   69 | 27-2-0      | Analog Tachograph MTCO                      | Leaf         |    1 |     1 |        0
		   70 | 56-2-0      | Small General Purpose Machine Electronic... | Leaf         |    1 |     1 |        0
		   71 | 82-1-4      | Traction Battery Control Module multipli... | Leaf         |    1 |     1 |        0
		   72 | 82-1-1      | Traction Battery Control Module multipli... | Leaf         |    1 |     1 |        0
		   73 | 82-1-2      | Traction Battery Control Module multipli... | Leaf         |    1 |     1 |        0
		   74 | 82-1-3      | Traction Battery Control Module multipli... | Leaf         |    1 |     1 |        0
		   75 | 39-1-0      | Powertrain Control Module #1                | Leaf         |   34 |     0 |        0
		   76 | 54-1-0      | Energy Storage Control Module               | Leaf         |   32 |     0 |        0
		   77 | 38-1-0      | Charging Interface Control Unit             | Leaf         |   13 |     0 |        0
		   78 | 11-2-0      | LIN Interface Module                        | Leaf         |   12 |     0 |        0
		   79 | 26-2-0      | Generic Gateway ECU                         | Leaf         |    8 |     0 |        0
		   80 | 26-4-0      | Bus Input Output                            | Leaf         |    4 |     0 |        0
		   81 | 38-8-0      | Combined Charging Control Module            | Leaf         |    4 |     0 |        0
		   82 | 26-3-0      | Body Interface Module                       | Leaf         |    3 |     0 |        0
		   83 | 40-10-0     | Motor Control Unit #6                       | Leaf         |    3 |     0 |        0
		   84 | 12-1-1      | Telematics GateWay                          | Leaf         |    2 |     0 |        0
		   85 | 69-2-0      | Electro-Hydraulic Extra Rear Axle Steering  | Leaf         |    1 |     0 |        0
		   86 | 38-7-0      | Combined Charging System Control Module     | Leaf         |    1 |     0 |        0
		   87 | 58-1-0      | Control Interface Module                    | Leaf         |    1 |     0 |        0
		   88 | 18-1-0      | Instrument Cluster                          | Intermediate |  309 |     2 |        5
		   89 | 1-1-0       | Engine Control Module                       | Intermediate |  473 |     1 |        1
		   90 | 26-1-0      | Body Builder Module                         | Intermediate |  249 |     1 |        1
		   91 | 4-3-0       | Front Chassis I/O Module                    | Intermediate |  257 |     1 |        3
		   92 | 30-1-0      | Hybrid Powertrain Control Unit              | Intermediate |   76 |     1 |        4
		   93 | 17-1-0      | Human-Machine Interface I/O Module          | Intermediate |  133 |     1 |        6
		   94 | 56-1-0      | Small General Purpose Machine Electronic... | Intermediate |    6 |     1 |        5
		   95 | 11-1-0      | Cab I/O Module                              | Intermediate |  186 |     1 |        7
		   96 | 13-1-0      | Driver Assistance Control Unit              | Intermediate |  274 |     1 |        8
		   97 | 11-3-0      | Security and Cab Interface Module           | Intermediate |   82 |     1 |        8
		   98 | 34-3-0      | Machine Master Control Unit                 | Intermediate |    2 |     1 |        8
		   99 | 10-2-0      | Front Active Steering Gateway               | Root         |   23 |     0 |        1
		  100 | 41-1-0      | Shut Down Module                            | Root         |   22 |     0 |        1
		  101 | 6-2-0       | IECU                                        | Root         |   59 |     0 |        2
		  102 | 6-4-0       | Vehicle Electronic Unit                     | Root         |  108 |     0 |        3
		  103 | 34-1-0      | Human Machine Interface Control Unit        | Root         |    3 |     0 |        8
		  104 | 92-1-0      | Vehicle CAN Gateway                         | Root         |    1 |     0 |       13
		  105 | 76-1-0      | Vehicle Control Module                      | Root         |    3 |     0 |       17
		  106 | 6-1-0       | Vehicle Master Control Unit                 | Root         |  252 |     0 |       38
		""";

    /// <summary>
    /// Maps a parsed node name to its Order. Lookups rely on the key type's equality, so a node's
    /// NodeName is found only if it compares equal to a NodeName built from the same three numbers.
    /// </summary>
    private static readonly IReadOnlyDictionary<INodeName, byte> nodeNamePriority;

    /// <summary>
    /// Runs once, before the first use of this class. Bad rows are skipped through TryParse instead
    /// of throwing, because an exception here would leave the whole type unusable for the rest of
    /// the process.
    /// </summary>
    static Iso15765CanNodeExtensions()
    {
        var lookup = new Dictionary<INodeName, byte>();
        // Multiline makes ^ match at the start of each row. A row matches only when its first
        // column is digits and its second is three dash-separated digit groups followed by a pipe.
        // Row 1, for example, yields group 1 = "1" and group 2 = "12-1-0".
        var lineRegex = new Regex(@"^\s*(\d+)\s*\|\s*(\d+-\d+-\d+)\s*\|", RegexOptions.Multiline | RegexOptions.Compiled);
        // Only the capture groups are kept: index 1 holds the Order text and index 2 holds the
        // Node ID text.
        var matches = lineRegex.Matches(orderReport).Select(m => m.Groups);

        foreach (var match in matches)
        {
            // Order is stored as a byte, so a row numbered above 255 fails to parse and is dropped
            // instead of wrapping around.
            if (!byte.TryParse(match[1].Value, out var order))
            {
                continue;
            }

            // For example, "40-10-0" splits into "40", "10" and "0", which become family, type and
            // position.
            var parts = match[2].Value.Split('-');

            if (parts.Length is not 3)
            {
                continue;
            }

            // Each part must fit a ushort (0 to 65535); a larger value drops the whole row instead
            // of truncating it.
            if (ushort.TryParse(parts[0], out var family) &&
                ushort.TryParse(parts[1], out var type) &&
                ushort.TryParse(parts[2], out var position))
            {
                INodeName nodeName = new NodeName { Family = family, Type = type, Position = position };
                // The indexer is used instead of Add, so if two rows carried the same node ID the
                // later row's Order would replace the earlier one rather than throw.
                lookup[nodeName] = order;
            }
        }

        // The dictionary is exposed through the read-only field only after the whole table has
        // been parsed.
        nodeNamePriority = lookup;
    }

    /// <summary>
    /// Returns a deferred query: nothing is ranked until the result is enumerated, and the source
    /// is read again on each enumeration. A null source yields null instead of throwing, as the
    /// nullability attributes tell callers.
    /// </summary>
    [return: NotNullIfNotNull(nameof(self))]
    public static IEnumerable<IIso15765CanNode> OrderByLeafFirst([NotNullIfNotNull(nameof(self))] this IEnumerable<IIso15765CanNode> self)
    {
        if (self is null)
        {
            return null;
        }
        else
        {
            // Each node's priority is computed once and paired with the node before sorting, and
            // the pairing is removed afterwards. OrderBy is stable, so nodes with equal priority,
            // including all unlisted nodes at 255, keep their input order. Example: inputs 6-1-0
            // (106), an unlisted node (255) and 12-1-0 (1) come out as 12-1-0, then 6-1-0, then
            // the unlisted node.
            return self
               .Select(n => new { n, priority = GetNodePriority(n) })
                   .OrderBy(a => a.priority)
                       .Select(a => a.n);
        }
    }

    /// <summary>
    /// Returns the node's Order from the table, or 255 as a fallback that sorts after every listed
    /// Order, the largest of which is 106.
    /// </summary>
    private static byte GetNodePriority(IIso15765CanNode node)
    {
        // Null nodes inside the sequence and nodes with no NodeName are handled here instead of
        // throwing, so they end up at the end of the order.
        if (node?.NodeName is null || !nodeNamePriority.TryGetValue(node.NodeName, out var order))
        {
            return byte.MaxValue;
        }

        return order;
    }
}
