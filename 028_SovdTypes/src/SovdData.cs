using Newtonsoft.Json;
using Sovd.Types.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Sovd.Types;

/// <summary>
/// Holds any of the supported SOVD component data types.
/// </summary>
[JsonConverter(typeof(SovdDataConverter))]
[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
public class SovdData
{
    private System.Collections.Generic.IDictionary<string, object>? _additionalProperties;

    public SovdData()
    {
    }

    public SovdData(ISovdValue value)
    {
        Value = value;
    }

    public SovdData(SovdArray value) : this((ISovdValue)value) { }
    public SovdData(SovdBitField value) : this((ISovdValue)value) { }
    public SovdData(SovdEnumeration value) : this((ISovdValue)value) { }
    public SovdData(SovdStruct value) : this((ISovdValue)value) { }
    public SovdData(SovdScalar value) : this((ISovdValue)value) { }
    public SovdData(SovdBlob value) : this((ISovdValue)value) { }
    public SovdData(SovdBoolean value) : this((ISovdValue)value) { }
    public SovdData(SovdDateTime value) : this((ISovdValue)value) { }
    public SovdData(SovdString value) : this((ISovdValue)value) { }

    public SovdData(double scalar) : this(new SovdScalar(scalar)) { }
    public SovdData(bool value) : this(new SovdBoolean(value)) { }
    public SovdData(string value) : this(new SovdString(value)) { }
    public SovdData(byte[] value) : this(new SovdBlob(value)) { }
    public SovdData(DateTimeOffset value) : this(new SovdDateTime(value)) { }
    public SovdData(IReadOnlyList<SovdData> value) : this(new SovdArray(value)) { }

    public SovdData(IReadOnlyDictionary<string,SovdData> value) : this(new SovdStruct(value)) { }

    [JsonExtensionData]
    public System.Collections.Generic.IDictionary<string, object> AdditionalProperties
    {
        get { return _additionalProperties ?? (_additionalProperties = new System.Collections.Generic.Dictionary<string, object>()); }
        set { _additionalProperties = value; }
    }

    [JsonIgnore]
    public SovdDataType Type => Value?.Type ?? SovdDataType.Unknown;

    [JsonIgnore]
    public ISovdValue? Value { get; }

    public static readonly SovdData Empty = new();
}
