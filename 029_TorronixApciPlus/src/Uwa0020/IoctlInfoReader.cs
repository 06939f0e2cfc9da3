/*
 * Reads adapter details through the IOCTL property interface and packs them into a UwaInfo struct.
 * ReadInfo opens the connection, asks for named properties one at a time, and converts each string
 * or number to the struct's field format through the private helpers. The helpers share only the
 * ioctl field and query it directly, so they need an open connection.
 */
using System;
using System.Globalization;
using System.Text;
using Torronix.ApciPlus.Communication;

namespace Torronix.ApciPlus.Uwa0020;

/// <summary>
/// Class to read info using IOCTL interface instead of the API 2 (ViDoc.api).
/// </summary>
internal class IoctlInfoReader
{
    private readonly VocomIoctl ioctl;

    public IoctlInfoReader(VocomIoctl ioctl)
    {
        this.ioctl = ioctl;
    }

    public UwaInfo ReadInfo()
    {
        UwaInfo uwaInfo = default;
        // The connection must be open before any property read; the finally block closes it even
        // when a read or a parse throws.
        ioctl.Connect();
        try
        {
            // The unchecked cast keeps only the low 32 bits of the 64-bit value, as the ushort
            // cast below keeps the low 16.
            uwaInfo.SdCardSize = (uint)ioctl.GetSigned64BitPropertyValue("SDCardSize");
            uwaInfo.serialNo.date = new UwaDate(ioctl.GetStringPropertyValue("ProdDate"));
            uwaInfo.serialNo.num = (ushort)ioctl.GetUnsigned64BitPropertyValue("SerialNumber");

            //In case of 2023 and 2024 the Plat adapter ID and 2gen is not available. So we just use the hardware revision from part number
            string partNumber = ioctl.GetStringPropertyValue("PartNumber");
            int indexOfColon = partNumber.IndexOf(':');
            if (indexOfColon >= 0)
            {
                // Only the text after the first colon is parsed, so "ABC:3" gives 3; with no colon
                // or a failed parse, hwVersion stays 0.
                uint.TryParse(partNumber.Substring(indexOfColon + 1), out uwaInfo.hwVersion);
            }

            uwaInfo.appVersion = ToUwaSwVersion(ioctl.GetStringPropertyValue("Device.Software.MainApplicationVersion"));
            uwaInfo.bootVersion = ToUwaSwVersion(ioctl.GetStringPropertyValue("Device.Software.BootVersion"));

            // productId is 0 for the Uwa88890020 adapter type and 0x020202 for any other type.
            uwaInfo.productId = (uint)(VocomIoctl.ParseAdapterType(ioctl.GetStringPropertyValue("PartNumber")) ==
                                       AdapterType.Uwa88890020 ? 0 : 0x020202);
            uwaInfo.usbConfigIntern = ParseUsbConfig(ioctl.GetStringPropertyValue("InternalUSB"));
            uwaInfo.usbConfigExtern = ParseUsbConfig(ioctl.GetStringPropertyValue("ExternalUSB"));
            uwaInfo.SdCardIdentification = GetSdCardId();
            uwaInfo.structVersion = 1;
        }
        finally
        {
            ioctl.Disconnect();
        }

        return uwaInfo;
    }

    private UwaHwSerialNo GetSerialNumber()
    {
        var uwaHwSerialNo = new UwaHwSerialNo
        {
            num = (ushort)ioctl.GetUnsigned64BitPropertyValue("Device.Hardware.SerialNumber"),
            date = new UwaDate(ioctl.GetStringPropertyValue("Device.Hardware.ProductionDate"))
        };
        return uwaHwSerialNo;
    }

    private ByteArray16 GetSdCardId()
    {
        string sdCard = ioctl.GetStringPropertyValue("SdCard.Identification");
        return ToAsciiByteArray(sdCard);
    }

    private UwaUsb ParseUsbConfig(string usbConfig)
    {
        UwaUsb res = default;
        if (!string.IsNullOrEmpty(usbConfig))
        {
            string[] parts = usbConfig.Split(':');
            // The string must have exactly four colon-separated parts: hex vendor ID, hex product
            // ID, manufacturer and friendly name. "10:20:a:b" gives vendorID 0x10. Any other
            // shape, or an empty string, yields the all-zero default.
            if (parts.Length == 4)
            {
                res.vendorID = ushort.Parse(parts[0], NumberStyles.HexNumber);
                res.productID = ushort.Parse(parts[1], NumberStyles.HexNumber);
                res.manufacturer = ToAsciiByteArray(parts[2]);
                res.devFriendlyName = ToAsciiByteArray(parts[3]);
            }
        }

        return res;
    }

    private ByteArray16 ToAsciiByteArray(string configPart)
    {
        ByteArray16 res = default;
        res.bytes = new byte[16];
        // Latin1 encodes one byte per character, so Length equals the byte count. Longer text is
        // cut to 16 bytes, and shorter text is zero-padded.
        Array.Copy(Encoding.Latin1.GetBytes(configPart), res.bytes,
            Math.Min(configPart.Length, 16));
        return res;
    }


    private UwaSwVersion ToUwaSwVersion(string version)
    {
        UwaSwVersion res = default;
        // "2,1,5" gives gen 2, major 1 and minor 5, with patchlvl and prerel left at 0. The first
        // part must be present and numeric, or byte.Parse throws.
        string[] parts = version.Split(',');
        res.gen = byte.Parse(parts[0]);
        if (parts.Length > 1)
        {
            res.major = byte.Parse(parts[1]);
        }

        if (parts.Length > 2)
        {
            res.minor = byte.Parse(parts[2]);
        }

        if (parts.Length > 3)
        {
            res.patchlvl = byte.Parse(parts[3]);
        }

        if (parts.Length > 4)
        {
            res.prerel = byte.Parse(parts[4]);
        }

        return res;
    }
}
