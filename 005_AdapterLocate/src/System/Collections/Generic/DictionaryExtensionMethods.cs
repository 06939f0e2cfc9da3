namespace System.Collections.Generic;

/// <summary>
/// IDictionaryへの汎用拡張メソッド定義クラス
/// </summary>
public static class DictionaryExtensionMethods
{
    /// <summary>
    /// Dictionaryより指定された値を取得します。
    ///   指定された値がキーに存在しない場合は、nullを返却します。
    /// </summary>
    /// <param name="self">Dictionary オブジェクト</param>
    /// <param name="key">指定キー</param>
    /// <typeparam name="T">戻り型</typeparam>
    /// <returns>指定された値、またはnull</returns>
    public static T? GetValueOrDefault<T>(this IDictionary<string, T>? self, string key)
    {
        // A null dictionary yields default(T) rather than throwing.
        if (self is null)
        {
            return default;
        }

        // The return value of TryGetValue is ignored because a missing key already leaves value at
        // default(T).
        self.TryGetValue(key, out var value);
        return value;
    }

    /// <summary>
    /// 指定された キーに該当する値から int 型に変換します。
    ///   値に変換できなかった場合は、0を返却します。
    /// </summary>
    /// <param name="self">Dictionary オブジェクト</param>
    /// <param name="key">指定キー</param>
    /// <typeparam name="T">戻り型</typeparam>
    /// <returns>指定された値を変換した値、または0</returns>
    public static int GetIntValue<T>(this IDictionary<string, T>? self, string key)
    {
        // A null dictionary or blank key gives 0, the same as an unparsable value, so callers
        // cannot tell a missing value from zero.
        if (self is null || string.IsNullOrWhiteSpace(key))
        {
            return 0;
        }

        var textValue = self.GetValueOrDefault(key);

        // Values equal to default(T) count as absent and give 0 without parsing.
        if (textValue == null || textValue.Equals(default(T)))
        {
            return 0;
        }

        // The value is parsed through ToString(), so any T works; for example "42" gives 42, while
        // "4.2" or "abc" gives 0.
        if (!int.TryParse(textValue.ToString(), out var result))
        {
            return 0;
        }

        return result;
    }

    /// <summary>
    /// 指定された キーに該当する値から bool 型に変換します。
    ///   値に変換できなかった場合は、 false を返却します。
    /// </summary>
    /// <param name="self">Dictionary オブジェクト</param>
    /// <param name="key">指定キー</param>
    /// <typeparam name="T">戻り型</typeparam>
    /// <returns>指定された値を変換した値、または false</returns>
    public static bool GetBoolValue<T>(this IDictionary<string, T>? self, string key)
    {
        // A null dictionary or blank key gives false.
        if (self is null || string.IsNullOrWhiteSpace(key))
        {
            return false;
        }

        var textValue = self.GetValueOrDefault(key);

        if (textValue == null || textValue.Equals(default(T)))
        {
            return false;
        }

        // Only text that bool.TryParse accepts as true gives true; for example "True" gives true,
        // but "1" or "yes" gives false.
        return bool.TryParse(textValue.ToString(), out var result) && result;
    }
}
