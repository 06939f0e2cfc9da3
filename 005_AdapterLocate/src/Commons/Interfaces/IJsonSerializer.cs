namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// JSON文字列変換サービス
/// </summary>
public interface IJsonSerializer
{
    // シリアライズ
    string Serialize(object obj);

    // デシリアライズ
    T Deserialize<T>(string json);
}
