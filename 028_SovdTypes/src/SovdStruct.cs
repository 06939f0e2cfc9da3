using System.Collections.Generic;

namespace Sovd.Types;

[System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
public class SovdStruct : Dictionary<string,SovdData>, ISovdValue
{
        [Newtonsoft.Json.JsonIgnore]
        public SovdDataType Type => SovdDataType.Struct;

        public SovdStruct(IReadOnlyDictionary<string,SovdData>? value)
        {
            if (value is null || value.Count == 0)
            {
                return;
            }
            foreach (var pair in value)
            {
                Add(pair.Key, pair.Value);
            }
        }
}
