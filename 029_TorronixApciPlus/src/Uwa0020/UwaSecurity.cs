/*
 * Packed WLAN security block. It holds the method enums, a ByteArray2048 certificate field, four
 * inline WEP keys, two fixed-width pass-phrase strings and trailing flag bytes.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Torronix.ApciPlus.Uwa0020;

[StructLayout( LayoutKind.Sequential, Pack = 1 )]
public struct UwaSecurity
{
   public UwaWlanAuth authMethod;
   public UwaWlanEncr encrMethod;
   public ByteArray2048 certificate;
   /// <summary>
   /// Each WEP key is marshalled as exactly 16 inline bytes, so the struct size is fixed whatever
   /// keyLength holds.
   /// </summary>
   [MarshalAs( UnmanagedType.ByValArray, SizeConst = 16 )]
   public byte[]? wepKey1;
   [MarshalAs( UnmanagedType.ByValArray, SizeConst = 16 )]
   public byte[]? wepKey2;
   [MarshalAs( UnmanagedType.ByValArray, SizeConst = 16 )]
   public byte[]? wepKey3;
   [MarshalAs( UnmanagedType.ByValArray, SizeConst = 16 )]
   public byte[]? wepKey4;
   public ushort certLength;
   public byte useWEPKeyIndex;
   public byte keyLength;
   /// <summary>
   /// Both pass phrases are inline 64-character buffers; longer text is truncated when marshalled.
   /// </summary>
   [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
   public string? WPAPassPhrase;
   [MarshalAs( UnmanagedType.ByValTStr, SizeConst = 64 )]
   public string? CertificatePassPhrase;
   public byte UsePassPhraseForCert;
   public byte WlanFlagsMsb;
   public byte WlanFlagsLsb;
   public byte WlanFlagsChecksum;
}
