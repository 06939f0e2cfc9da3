using System.Collections.Generic;
using AdapterLocate.Commons.Interfaces;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace AdapterLocate.Commons.Services;

/// <summary>
/// JSON文字列変換サービス（Json.NET）
/// </summary>
public class JsonSerializer : IJsonSerializer
{
    // Json.NETの共通設定を設定
    private static JsonSerializerSettings JsonSerializerSettings = new JsonSerializerSettings()
    {
        Converters = new List<JsonConverter>
        {
            // 列挙型を文字列に変換する
            // 1. Deserialize：Empty空/それ以外 -> Empty空
            // 2. Serialize：Empty空/それ以外 -> Empty空
            // ※Empty以外の場合は、下記のエラー発生
            //     - Newtonsoft.Json.JsonSerializationException:
            //         Requested value 'A' was not found.
            //         Path 'Change_Flag', line 1, position 380.
            new StringEnumConverter(),
        },
        ContractResolver = new DefaultContractResolver
        {
            // 文字列のキャメルケースで入出力を行うよう規定
            NamingStrategy = new CamelCaseNamingStrategy(),
        },

        // JSON文字列のフォーマット設定
        // 1. Indented -> 改行とスペースでレイアウト
        // 2. None     -> 改行とスペースでレイアウトをしない
        Formatting = Formatting.Indented,

        // Null会成時の処理
        // 1. Include -> JSON文字列にnull 値の項目を残す
        // 2. Ignore  -> JSON文字列にnull 値の項目を残さない
        NullValueHandling = NullValueHandling.Ignore,

        // 参照ループの処理
        // 1. Error        -> JsonSerializationExceptionを発生させる
        // 2. Ignore       -> 参照ループのオブジェクトをスキップ
        // 3. Serialize    -> 参照ループのオブジェクトを参照しようとしている箇所にプロパティがある場合に出力する
        ReferenceLoopHandling = ReferenceLoopHandling.Serialize
    };

    /// <summary>
    /// Reading uses Json.NET defaults, not the settings above, so camel-case naming and string
    /// enums apply only when writing.
    /// </summary>
    public T Deserialize<T>(string json)
        => JsonConvert.DeserializeObject<T>(json);

    /// <summary>
    /// Writing uses the shared settings: camel-case names, enums as strings, indented output and
    /// null members left out.
    /// </summary>
    public string Serialize(object obj)
        => JsonConvert.SerializeObject(obj, JsonSerializerSettings);
}
