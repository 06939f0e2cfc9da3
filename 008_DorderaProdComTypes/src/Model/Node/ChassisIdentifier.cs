#nullable enable
namespace Dordera.ProdCom.Types.Model.Node
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    ///     Object holding the Chassis information.
    /// </summary>
    public class ChassisIdentifier : Infrastructure.ValueObjectBase<ChassisIdentifier, IChassisIdentifier>, IChassisIdentifier
    {
        /// <summary>
        /// Group 1 takes the leading run of letters and digits; the lazy middle skips any
        /// separators, and group 2 takes the trailing digits. For "ABC12-345", backtracking gives
        /// series "ABC12" and number "345".
        /// </summary>
        private static readonly Regex chassisIdRegex = new Regex(@"^([a-z0-9]+).*?([0-9]+)$", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        ///     The chassis identifier series.
        /// </summary>
        public string? Series { get; set; }

        /// <summary>
        ///     The chassis identifier number
        /// </summary>
        public string? Number { get; set; }
        
        /// <summary>
        ///     It is not possible to convert the string to a <see cref="ChassisIdentifier" /> if content
        ///     is wrong.
        /// </summary>
        /// <param name="chassisIdString">Value to be converted.</param>
        /// <returns>The converted chassis id.</returns>
        public static implicit operator ChassisIdentifier?(string? chassisIdString)
        {
            // Null, empty or all-whitespace input yields null rather than throwing.
            if (string.IsNullOrWhiteSpace(chassisIdString))
            {
                return null;
            }

            // Any 11-character string is split by position and skips the regex: the first five
            // characters trimmed and upper-cased become the series, the remaining six trimmed
            // become the number.
            if (chassisIdString!.Length == 11)
            {
                return new ChassisIdentifier { Series = chassisIdString.Substring(0, 5).Trim().ToUpperInvariant(), Number = chassisIdString.Substring(5).Trim() };
            }

            // Input with no leading letter or digit, or no trailing digit, yields null.
            if (!chassisIdRegex.IsMatch(chassisIdString))
            {
                return null;
            }

            // The regex has exactly two groups, so the group count check always holds; the first
            // match gives the series upper-cased and the number as written.
            return (from Match match in chassisIdRegex.Matches(chassisIdString)
                    where match.Groups.Count == 3
                    select new { match, serie = match.Groups[1].Value.ToUpperInvariant() }
                    into tuple
                    select new { tuple, number = tuple.match.Groups[2].Value }
                    into tuple2
                    select new ChassisIdentifier { Series = tuple2.tuple.serie, Number = tuple2.number }).FirstOrDefault();
        }
    }
}
