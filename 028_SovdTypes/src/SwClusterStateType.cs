/*
 * Lists the states of a software cluster; serializers that honor EnumMember read and write each
 * state's lowercase string, such as "updating", instead of its member name.
 */
namespace Sovd.Types;

using System = global::System;

[global::System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "14.7.1.0 (NJsonSchema v11.6.1.0 (Newtonsoft.Json v13.0.0.0))")]
public enum SwClusterStateType
{

    [global::System.Runtime.Serialization.EnumMember(Value = @"present")]
    Present = 0,

    [global::System.Runtime.Serialization.EnumMember(Value = @"added")]
    Added = 1,

    [global::System.Runtime.Serialization.EnumMember(Value = @"updating")]
    Updating = 2,

    [global::System.Runtime.Serialization.EnumMember(Value = @"remove")]
    Remove = 3,
}
