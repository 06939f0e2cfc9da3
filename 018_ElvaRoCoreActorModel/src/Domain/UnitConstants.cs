/*
 * Turns unit caption identifiers into display names for units. A static table lists each unit name
 * with one or more numeric ids. At type initialization that table is inverted into an id-to-name
 * lookup. GetCaptionById pulls the trailing number out of an identifier such as "Unit_3000" and
 * looks it up, returning an empty string whenever no name can be found.
 */
using System.Text.RegularExpressions;
// ReSharper disable CommentTypo
// ReSharper disable StringLiteralTypo
// ReSharper disable IdentifierTypo

namespace ElvaRo.Core.ActorModel.Domain;

public static class UnitConstants {
   /// <summary>
   /// Builds the lookup once. Each name carries one or two ids from separate numbering ranges, for
   /// example Celsius has 1 and 3000, and both resolve to the same name.
   /// </summary>
   private static IReadOnlyDictionary<int, string> UnitDictionary() {
      // Keyed by name so that each unit's ids sit on one line. Some names have only one id, such
      // as cm with 7 or l/s with 10002.
      Dictionary<string, int[]> unitDictionary = new() {
         { "None", [0] },
         { "Celsius", [1, 3000] },
         { "Fahrenheit", [2, 3001] },
         { "Kelvin", [3, 3002] },
         { "km/h", [4, 1000] },
         { "mph", [5, 1001] },
         { "mm", [6, 11005] },
         { "cm", [7] },
         { "dm", [8, 11004] },
         { "m", [9, 11002] },
         { "km", [10, 11000] },
         { "miles", [11, 11001] },
         { "g", [12, 21002] },
         { "hg", [13] },
         { "kg", [14, 21000] },
         { "t", [15, 21001] },
         { "mA", [16, 13001] },
         { "A", [17, 13000] },
         { "day", [18, 6005] },
         { "h", [19, 6002] },
         { "min", [20, 6001] },
         { "s", [21, 6000] },
         { "ms", [22, 6004] },
         { "µs", [23, 6003] },
         { "m/s", [24, 1002] },
         { "ft", [25, 11003] },
         { "inch", [26, 11006] },
         { "lb", [27, 21003] },
         { "mV", [28, 4001] },
         { "V", [29, 4000] },
         { "l", [30, 7000] },
         { "gal (US)", [31, 7001] },
         { "kW", [32, 9000] },
         { "hp", [33, 9001] },
         { "W", [34, 9002] },
         { "km/h/s", [35, 17000] },
         { "miles/h/s", [36, 17001] },
         { "m/s/s", [37, 17002] },
         { "lbf", [38, 20001] },
         { "N", [39, 20000] },
         { "kPa", [40, 5000] },
         { "bar", [41, 5001] },
         { "psi", [42, 5002] },
         { "mBar", [43, 5003] },
         { "MPa", [44, 5005] },
         { "in Hg", [45, 5004] },
         { "kWh", [46, 14001] },
         { "kJ", [47, 14000] },
         { "degrees", [48, 19000] },
         { "mRad", [49, 19002] },
         { "radian", [50, 19001] },
         { "%", [51, 8000] },
         { "ppm", [52, 26000] },
         { "Rad/s", [53, 2002] },
         { "r/s", [54, 2001] },
         { "r/min", [55, 2000] },
         { "Nm", [57, 12000] },
         { "l/min", [58, 24000] },
         { "rpm/s", [59, 18000] },
         { "mbar/s", [60, 29000] },
         { "l/100km", [61, 16000] },
         { "km/l", [62, 16001] },
         { "miles/l", [82, 16002] },
         { "mpg(US)", [83, 16003] },
         { "bar/s", [63, 29001] },
         { "Nm/bar", [64, 41000] },
         { "s²/m", [65, 44000] },
         { "bar/g", [66, 42000] },
         { "kgm²", [67, 40000] },
         { "m/s³", [68, 43000] },
         { "Hz", [69, 38000] },
         { "ohm", [70, 30000] },
         { "kohm", [71] },
         { "lux", [72] },
         { "kg/s", [73] },
         { "kg/min", [74, 22001] },
         { "kg/h", [75, 22000] },
         { "l/h", [76, 10000] },
         { "g/s", [77, 22002] },
         { "imp/m", [78, 15002] },
         { "imp/km", [79, 15000] },
         { "imp/mile", [80, 15001] },
         { "ft/lbs", [84, 12001] },
         { "ml", [91] },
         { "gph(US)", [95, 10001] },
         { "Pa/s", [99] },
         { "m^2", [100, 32000] },
         { "g/l", [101, 35000] },
         { "km/kg", [102, 37000] },
         { "G", [103] },
         { "deg/s", [104] },
         { "kPa/h", [105] },
         { "mg/stroke", [106] },
         { "mg/m³", [108] },
         { "oz", [110] },
         { "Mol%", [111] },
         { "F", [112] },
         { "pF", [113] },
         { "Pa", [114] },
         { "Knots", [118] },
         { "l/rpm", [119] },
         { "mm3/stroke", [120] },
         { "nF", [130] },
         { "N/s", [136] },
         { "Nm/s", [137] },
         { "l/km", [138, 27000] },
         { "Ah", [139, 45000] },
         { "Coulomb (As)", [140] },
         { "GWh", [141] },
         { "MWh", [142] },
         { "km²/h²", [143] },
         { "mA/s", [144] },
         { "dB", [145, 25000] },
         { "g/h", [146] },
         { "Wh", [147] },
         { "mT", [148] },
         { "Nm/rad", [150, 28000] },
         { "µA", [151] },
         { "g/min", [155] },
         { "N/m", [157, 23000] },
         { "daWh", [159] },
         { "mohm", [160] },
         { "rad/s²", [162] },
         { "l/s", [10002] },
         { "gps (US)", [10003] },
         { "dBm", [25000] },
         { "lbf-ft/r/min", [28001] },
         { "Nm/r/min", [28002] },
         { "cm^2/bar", [33000] },
         { "mm3/s/bar", [34000] },
         { "kWh/L", [36000] },
         { "m/lb", [37001] },
         { "mOhm/s", [39000] },
         { "%/s", [46000] }
      };
      
      // Inverted map: every id listed anywhere becomes a key whose value is its unit name.
      Dictionary<int, string> idToNameDictionary = new();

      foreach (KeyValuePair<string, int[]> entry in unitDictionary) {
         foreach (int id in entry.Value) {
            // The indexer overwrites instead of throwing on a repeated key. Id 25000 appears under
            // both dB and dBm, so it keeps whichever name is enumerated last.
            idToNameDictionary[id] = entry.Key;
         }
      }
      
      return idToNameDictionary;
   }

   /// <summary>
   /// Initialized once when the class is first used, so each lookup is a dictionary read with no
   /// rebuilding.
   /// </summary>
   private static readonly IReadOnlyDictionary<int, string> Units = UnitDictionary();

   /// <summary>
   /// Never returns null; an empty string stands for both unusable input and an unknown id.
   /// </summary>
   public static string GetCaptionById(string captionId) {
      // Null, empty or whitespace-only ids return early, before the regex runs.
      if (string.IsNullOrWhiteSpace(captionId)) {
         return "";
      }

      // The pattern is anchored only at the end, and the "Unit_" prefix is optional and
      // case-insensitive. So "Unit_3000", "unit_3000" and plain "3000" all give 3000 (Celsius).
      // Any text ending in digits also matches: "abc21" yields 21, which is s.
      Match match = Regex.Match(captionId, @"(?:Unit_)?(\d+)$", RegexOptions.IgnoreCase);
      // TryParse fails on digit runs too large for an int, and such ids fall through to the empty
      // result. An id that parses but is not in the table, such as 56, also returns empty.
      if (match.Success && int.TryParse(match.Groups[1].Value, out int id)) {
         return Units.TryGetValue(id, out string? caption) ? caption : "";
      }

      // Reached when the id does not end in a digit, for example "Unit_".
      return "";
   }
}
