using AdapterLocate.Commons.Exceptions;
using Dordera.ProdCom.Types.Model.Device;

namespace AdapterLocate.Commons.Interfaces;

/// <summary>
/// SLP解析器のインターフェース定義
/// </summary>
public interface ISlpParser
{
  /// <summary>
  /// バイナリデータからアダプター情報へ変換。
  /// </summary>
  /// <param name="slpBytes">変換するバイナリデータ。</param>
  /// <returns>クライアントアダプター情報</returns>
  /// <exception cref="DeviceInformationParseException">パラメーターに誤りがある場合にスローされます。</exception>
  IVocom2Info Parse(byte[] slpBytes);

  /// <summary>
  /// `(Key=Value)`形式文字列からアダプター情報へ変換。
  /// </summary>
  /// <param name="vciDeviceString">変換する`(Key=Value)`形式文字列。</param>
  /// <returns>クライアントアダプター情報</returns>
  /// <exception cref="DeviceInformationParseException">パラメーターに誤りがある場合にスローされます。</exception>
  IVocom2Info Parse(string vciDeviceString);

  /// <summary>
  /// `ConnectionType`フィールドの変換処理
  /// </summary>
  /// <param name="connectionType">`ConnectionType`フィールドの値</param>
  /// <returns>変換結果の列挙値</returns>
  Vocom2ConnectionType ParseConnectionType(string connectionType);

  /// <summary>
  /// `DeviceStatus`フィールドの変換処理
  /// </summary>
  /// <param name="vocomStatus">`DeviceStatus`フィールドの値</param>
  /// <returns>変換結果の列挙値</returns>
  VocomStatus ParseStatus(string vocomStatus);

  /// <summary>
  /// `DeviceVariant`フィールド(文字列形式)の変換処理
  /// </summary>
  /// <param name="deviceVariant">`DeviceVariant`フィールド(文字列形式)の値</param>
  /// <returns>変換結果の列挙値</returns>
  Vocom2Type ParseDeviceVariant(string deviceVariant);

  /// <summary>
  /// `DeviceVariant`フィールド(バイナリ形式)の変換処理
  /// </summary>
  /// <param name="deviceVariant">`DeviceVariant`フィールド(バイナリ形式)の値</param>
  /// <returns>変換結果の列挙値</returns>
  Vocom2Type ParseDeviceVariant(byte deviceVariant);

  /// <summary>
  /// `WlanSignalStrength`フィールドの変換処理
  /// </summary>
  /// <param name="wlanSignalStrength">`WlanSignalStrength`フィールドの値</param>
  /// <returns>変換結果の信号強度値</returns>
  int ParseWlanSignalStrength(string wlanSignalStrength);

  /// <summary>
  /// `SF2 Version`フィールドの変換処理
  /// </summary>
  /// <param name="sf2Version">`SF2 Version`フィールドの値</param>
  /// <returns>変換結果の認証方法</returns>
  AuthenticationMethod? ParseAuthenticationMethod(string sf2Version);
}
