using System.Collections.Generic;

namespace Sovd.Types;

/// <summary>
/// An ordered list of SOVD data items.
/// </summary>
public class SovdArray : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.Array;

        [Newtonsoft.Json.JsonIgnore]
        public IReadOnlyList<SovdData> Value { get; }

        public SovdArray(IReadOnlyList<SovdData> value)
        {
            Value = value;
        }
}
