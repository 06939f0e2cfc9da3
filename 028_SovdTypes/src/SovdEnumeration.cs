namespace Sovd.Types;

/// <summary>
/// An enumerated value: its name (text) and its numeric value.
/// </summary>
public class SovdEnumeration : ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.Enum;

        [Newtonsoft.Json.JsonIgnore]
        public string Name { get; }

        [Newtonsoft.Json.JsonIgnore]
        public int Value { get; }

        public SovdEnumeration(string name, int value)
        {
            Name = name;
            Value = value;
        }
}
