/*
 * Wraps the adapter's native RP1210_Ioctl call with typed readers for adapter properties, power
 * state and digital I/O, plus a writer for digital I/O. Each reader or writer that calls the DLL
 * takes ioctlLock, opens a client session on demand via CheckConnect, makes one native call,
 * releases via CheckDisconnect, then turns a return code above 127 into a logged IoctlException.
 * openCount counts nested holds so composite calls such as GetProperties keep one session across
 * their inner calls, which is closed once the count reaches zero. The nested structs mirror the
 * native argument layouts.
 */
namespace Torronix.ApciPlus.Uwa0020;

using System.Collections.Generic;
using System.Runtime.InteropServices;

using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Communication;

using StringSplitOptions = System.StringSplitOptions;

internal class VocomIoctl
{
    /// <summary>
    /// Used only by Connect, to build the connection string.
    /// </summary>
    private readonly Uwa parent;

    public VocomIoctl(short deviceId, Uwa parent)
    {
        this.parent = parent;
        DeviceId = deviceId;
    }

    public bool IsConnected => clientId > -1;

    #region Win32 functions

    /// <summary>
    /// Every declaration in this region binds the same export, RP1210_Ioctl; each gives it a
    /// different managed signature so the third and fourth arguments marshal as the type a given
    /// ioctl id expects. Callers treat a result above 127 as an error code.
    /// </summary>
    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterPropertyCount(
        short clientID,
        uint nIoctlID,
        nint input,
        out uint output);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterPropertyInfo(
        short clientID,
        uint nIoctlID,
        ref uint index,
        out AdapterPropertyInfo output);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterUnsigned64BitPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        out ulong value);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterSigned64BitPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        out long value);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterBooleanPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        out byte value);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterPowerState(
        short clientID,
        uint nIoctlID,
        nint input,
        out byte output);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    public static extern short IoctlGetAdapterTextPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        ref TextArray output);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    public static extern short IoctlGetAdapterByteArrayPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        ref ByteArray output);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    public static extern short IoctlGetAdapterIpV4AddressPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        out IpV4Address ipAddress);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    public static extern short IoctlGetAdapterEnumPropertyValue(
        short clientID,
        uint nIoctlID,
        string name,
        ref TextArray value);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    public static extern short IoctlGetAdapterEnumPropertyMemberCount(
        short clientID,
        uint nIoctlID,
        string name,
        out uint value);

    [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "RP1210_Ioctl")]
    public static extern short IoctlGetAdapterEnumPropertyMember(
        short clientID,
        uint nIoctlID,
        ref EnumPropertyMember enumIndex,
        ref TextArray enumMember);

    [DllImport("v3puwa32.dll", EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlGetAdapterDigitalIo(
        short clientID,
        uint nIoctlID,
        nint input,
        ref DigitalIo output);

    [DllImport("v3puwa32.dll", EntryPoint = "RP1210_Ioctl")]
    private static extern short IoctlSetAdapterDigitalIo(
        short clientID,
        uint nIoctlID,
        ref DigitalIo input,
        nint output);

    #endregion

    /// <summary>
    /// -1 means no session; Connect stores a ClientConnect result below 128 here and Disconnect
    /// puts -1 back.
    /// </summary>
    private short clientId = -1;
    /// <summary>
    /// Number of outstanding holds on the open session: raised by Connect and by CheckConnect when
    /// a session exists, lowered by CheckDisconnect, and reset to 0 by Disconnect.
    /// </summary>
    private int openCount;

    /// <summary>
    /// System.Threading.Lock lets the same thread enter again, which the nested locked calls here
    /// depend on, such as GetProperties calling GetNumberOfProperties or CheckConnect calling
    /// Connect.
    /// </summary>
    private readonly System.Threading.Lock ioctlLock = new();

    #region V3pUwaIoCTL.h definitons

    // ioCTL-ID's
    private const uint GetConfig = 1;
    private const uint SetConfig = 2;
    private const uint FiveBaudInit = 4;
    private const uint FastInit = 5;
    private const uint SetKLLineLowTimed = 0x00010000;
    private const uint GetAdapterPowerState = 0x00010003;
    private const uint GetAdapterPropertyCount = 0x00010004;
    private const uint GetAdapterPropertyInfo = 0x00010005;
    private const uint GetAdapterTextPropertyValue = 0x00010006;
    private const uint GetAdapterUnsigned64BitPropertyValue = 0x00010007;
    private const uint GetAdapterSigned64BitPropertyValue = 0x00010008;
    private const uint GetAdapterBooleanPropertyValue = 0x00010009;
    private const uint SetAdapterTextPropertyValue = 0x0001000A;
    private const uint SetAdapterUnsigned64BitPropertyValue = 0x0001000B;
    private const uint SetAdapterSigned64BitPropertyValue = 0x0001000C;
    private const uint SetAdapterBooleanPropertyValue = 0x0001000D;
    private const uint GetAdapterIpv4AddressPropertyValue = 0x0001000E;
    private const uint SetAdapterIpv4AddressPropertyValue = 0x0001000F;
    private const uint GetAdapterEnumPropertyValue = 0x00010010;
    private const uint SetAdapterEnumPropertyValue = 0x00010011;
    private const uint GetAdapterEnumPropertyMemberCount = 0x00010012;
    private const uint GetAdapterEnumPropertyMember = 0x00010013;
    private const uint GetAdapterDigitalIo = 0x00010014;
    private const uint SetAdapterDigitalIo = 0x00010015;

    /// <summary>
    /// Fixed character size of the inline name fields in EnumPropertyMember and
    /// AdapterPropertyInfo; also the length of the text buffers for string and enum values.
    /// </summary>
    private const int PROP_MAX_NAME_SIZE = 64;

    /// <summary>
    /// GetProperties casts the native ValueType byte straight to this enum, so member order sets
    /// the mapping: 0 is Uint64, 4 is Enum, 5 is IpAddress.
    /// </summary>
    public enum PropType
    {
        Uint64,
        String,
        Int64,
        Bool,
        Enum,
        IpAddress
    }

    /// <summary>
    /// Mapped the same way from the native AccessType byte: 0 is Read, 1 ReadWrite, 2 Write.
    /// </summary>
    public enum PropAccess
    {
        Read,
        ReadWrite,
        Write
    }

    #endregion

    /// <summary>
    /// One property as listed by GetProperties; EnumMembers holds the member names for Enum
    /// properties and is null for every other type.
    /// </summary>
    public class PropertyInfo
    {
        public PropertyInfo(string name, PropAccess propAccess, PropType propType, List<string> enumMembers)
        {
            Name = name;
            PropAccess = propAccess;
            PropType = propType;
            EnumMembers = enumMembers;
        }

        public string Name { get; set; }
        public PropAccess PropAccess { get; set; }
        public PropType PropType { get; set; }
        public List<string> EnumMembers { get; set; }
    }

    /// <summary>
    /// Passed by ref with NumOfBytes as the buffer size and text marshaled as a pointer to an ANSI
    /// string; the constructor pre-fills text with size spaces, 64 in every call here.
    /// </summary>
    public struct TextArray
    {
        public uint NumOfBytes;

        [MarshalAs(UnmanagedType.LPStr)]
        public string text;

        public TextArray(uint size)
        {
            NumOfBytes = size;
            text = new string(' ', (int)size);
        }
    }

    /// <summary>
    /// NumOfBytes records the requested size and bytes starts as that many zeros;
    /// GetByteArrayPropertyValue hands both back to its caller.
    /// </summary>
    public struct ByteArray
    {
        public uint NumOfBytes;
        public byte[] bytes;

        public ByteArray(uint size)
        {
            NumOfBytes = size;
            bytes = new byte[size];
        }
    }

    /// <summary>
    /// Four bytes inline, packed; ToString prints them in order as dotted decimal, e.g. bytes 10,
    /// 0, 0, 1 give 10.0.0.1.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IpV4Address
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Bytes;

        public override string ToString()
        {
            return $"{Bytes[0]}.{Bytes[1]}.{Bytes[2]}.{Bytes[3]}";
        }
    }

    /// <summary>
    /// Input for the enum-member ioctl: the property name in a 64-character inline field, then the
    /// member index right after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnumPropertyMember
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PROP_MAX_NAME_SIZE)]
        public string Name;

        public uint Index;

        public EnumPropertyMember(string name, uint index)
        {
            Name = name;
            Index = index;
        }
    }

    /// <summary>
    /// Three one-byte fields with no padding, filled by GetDigitalIo and sent unchanged by
    /// SetDigitalIo.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DigitalIo
    {
        public byte Mode;
        public byte State;
        public byte Mask;

        public DigitalIo(byte mode, byte state, byte mask)
        {
            Mode = mode;
            State = state;
            Mask = mask;
        }
    }

    /// <summary>
    /// Output of the property-info ioctl: a 64-character name, then the AccessType and ValueType
    /// bytes that GetProperties casts to PropAccess and PropType; as a struct it defaults to
    /// sequential layout.
    /// </summary>
    public struct AdapterPropertyInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = PROP_MAX_NAME_SIZE)]
        public string pName;

        public byte AccessType;
        public byte ValueType;
    }

    /// <summary>
    /// Read by Connect only, so a change takes effect with the next session, not one already open.
    /// </summary>
    public short DeviceId { get; set; }

    /// <summary>
    /// Builds the connection string from a fresh IoCommunicationSettings and the parent's default
    /// adapter settings for Io.Protocol, then opens a session; the raw code is returned whether it
    /// succeeded or not.
    /// </summary>
    public short Connect()
    {
        using (ioctlLock.EnterScope())
        {
            var connectionString = parent.GetConnectionString(new IoCommunicationSettings(), parent.GetDefaultAdapterSettings(Io.Protocol));
            log.State("ClientConnect(Client={0}, DeviceId={1}, Protocol=\"{2}\")", 0, DeviceId, connectionString);
            var rv = V3pUwa.ClientConnect(0, DeviceId, connectionString, 1000, 1000, 0);
            // A code below 128 is the new client id and counts as one hold; otherwise clientId
            // stays unchanged and the code is only logged.
            if (rv < 128)
            {
                clientId = rv;
                openCount++;
            }
            else
            {
                log.Warn($"ClientConnect IO, deviceId={DeviceId}, failed with code {(ErrorCodes)rv}");
            }

            return rv;
        }
    }

    /// <summary>
    /// Closes the session only when one is open, returning 0 otherwise; openCount goes to 0 either
    /// way, dropping every outstanding hold.
    /// </summary>
    public short Disconnect()
    {
        using (ioctlLock.EnterScope())
        {
            short rv = 0;
            if (clientId > -1)
            {
                log.State("ClientDisconnect(ClientID={0})", clientId);
                rv = V3pUwa.ClientDisconnect(clientId);
                clientId = -1;
            }

            openCount = 0;
            return rv;
        }
    }

    /// <summary>
    /// Lists every property with its access, type and, for enums, member names, all over one
    /// session. Trace from no session: CheckConnect opens it (openCount 1), each inner locked call
    /// raises it to 2 and lowers it back to 1, and the finally brings it to 0, which disconnects.
    /// </summary>
    public List<PropertyInfo> GetProperties()
    {
        using (ioctlLock.EnterScope())
        {
            // Outside the try: if connecting fails it throws before any hold exists, so the
            // finally must not release one.
            CheckConnect();
            try
            {
                var count = GetNumberOfProperties();
                var result = new List<PropertyInfo>();
                List<string> enumMembers = null;
                for (uint i = 0; i < count; i++)
                {
                    // The index goes by reference, matching the native signature, which takes a
                    // pointer to it.
                    var rvInfo = IoctlGetAdapterPropertyInfo(clientId, GetAdapterPropertyInfo, ref i, out var info);
                    if (rvInfo > 127)
                        throw log.Error(new IoctlException(GetAdapterPropertyInfo, rvInfo, $"GetAdapterPropertyInfo index:{i}"));

                    // Reset on each pass so a non-enum property never carries the previous
                    // property's members.
                    enumMembers = null;
                    if (info.ValueType == (byte) PropType.Enum)
                        enumMembers = GetEnumMembers(info.pName);

                    result.Add(new PropertyInfo(info.pName, (PropAccess)info.AccessType, (PropType)info.ValueType, enumMembers));
                }

                return result;
            }
            finally
            {
                // Releases this method's own hold on the session on every way out, also when a
                // call above throws, so that openCount stays balanced.
                CheckDisconnect();
            }
        }
    }

    public uint GetNumberOfProperties()
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            // A zero pointer, as this ioctl takes no input.
            nint input = new(0);
            var rv = IoctlGetAdapterPropertyCount(clientId, GetAdapterPropertyCount, input, out var count);
            // Released before the error check, so a failed ioctl still drops its hold; the
            // single-value readers below keep this order.
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterPropertyCount, rv, nameof(GetAdapterPropertyCount)));
            return count;
        }
    }

    /// <summary>
    /// Dispatches on the declared PropType and returns text: Bool gives True or False, an IP
    /// address dotted decimal, an enum its current member name. Each branch takes its own hold, so
    /// outside a session each call opens and closes one.
    /// </summary>
    public string GetValue(PropertyInfo propertyInfo)
    {
        return propertyInfo.PropType switch
        {
            PropType.Uint64 => GetUnsigned64BitPropertyValue(propertyInfo.Name).ToString(),
            PropType.String => GetStringPropertyValue(propertyInfo.Name).ToString(),
            PropType.Int64 => GetSigned64BitPropertyValue(propertyInfo.Name).ToString(),
            PropType.Bool => GetBoolPropertyValue(propertyInfo.Name).ToString(),
            PropType.IpAddress => GetIpV4AddressPropertyValue(propertyInfo.Name).ToString(),
            PropType.Enum => GetEnumPropertyValue(propertyInfo.Name),
            _ => throw log.Error(new System.ArgumentOutOfRangeException(nameof(propertyInfo), $"Unknown property info value: {propertyInfo}")),
        };
    }

    public string GetStringPropertyValue(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            // The text buffer is sized by PROP_MAX_NAME_SIZE, 64 characters, the same as for enum
            // values.
            var output = new TextArray(PROP_MAX_NAME_SIZE);
            var rv = IoctlGetAdapterTextPropertyValue(clientId, GetAdapterTextPropertyValue, name, ref output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterTextPropertyValue, rv, "GetTextPropertyValue"));
            return output.text;
        }
    }

    /// <summary>
    /// The caller chooses bufferSize; the returned struct carries that size in NumOfBytes along
    /// with the array.
    /// </summary>
    public ByteArray GetByteArrayPropertyValue(string name, uint bufferSize)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var output = new ByteArray(bufferSize);
            var rv = IoctlGetAdapterByteArrayPropertyValue(clientId, GetAdapterTextPropertyValue, name, ref output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterTextPropertyValue, rv, nameof(GetByteArrayPropertyValue)));
            return output;
        }
    }

    public ulong GetUnsigned64BitPropertyValue(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();

            var rv =
                IoctlGetAdapterUnsigned64BitPropertyValue(clientId, GetAdapterUnsigned64BitPropertyValue, name,
                    out var output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterUnsigned64BitPropertyValue, rv, nameof(GetUnsigned64BitPropertyValue)));

            return output;
        }
    }

    public long GetSigned64BitPropertyValue(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var rv = IoctlGetAdapterSigned64BitPropertyValue(clientId, GetAdapterSigned64BitPropertyValue, name,
                out var output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterSigned64BitPropertyValue, rv, nameof(GetAdapterSigned64BitPropertyValue)));

            return output;
        }
    }

    public bool GetBoolPropertyValue(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var rv = IoctlGetAdapterBooleanPropertyValue(clientId, GetAdapterBooleanPropertyValue, name, out var output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterBooleanPropertyValue, rv, nameof(GetAdapterBooleanPropertyValue)));

            // Only a byte of exactly 1 counts as true; 0 and any other value, e.g. 2, give false.
            return output == 1;
        }
    }

    public IpV4Address GetIpV4AddressPropertyValue(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var rv = IoctlGetAdapterIpV4AddressPropertyValue(clientId, GetAdapterIpv4AddressPropertyValue, name, out var ipAddress);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterIpv4AddressPropertyValue, rv, "GetAdapterIpV4AddressPropertyValue"));

            return ipAddress;
        }
    }

    public string GetEnumPropertyValue(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var output = new TextArray(PROP_MAX_NAME_SIZE);
            var rv = IoctlGetAdapterEnumPropertyValue(clientId, GetAdapterEnumPropertyValue, name, ref output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterEnumPropertyValue, rv, nameof(GetAdapterEnumPropertyValue)));

            return output.text;
        }
    }

    /// <summary>
    /// Takes no lock of its own: it reads the count, then requests indexes 0 to count-1 in order.
    /// Alone, each inner call opens and closes its own session, so 3 members mean 4 sessions;
    /// inside GetProperties they all share one.
    /// </summary>
    public List<string> GetEnumMembers(string name)
    {
        var members = new List<string>();

        uint enumMemberCount = GetEnumMemberCount(name);
        for (uint i = 0; i < enumMemberCount; i++)
        {
            members.Add(GetEnumMember(name, i));
        }

        return members;
    }

    public uint GetEnumMemberCount(string name)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var rv = IoctlGetAdapterEnumPropertyMemberCount(clientId, GetAdapterEnumPropertyMemberCount, name, out var res);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterEnumPropertyMemberCount, rv, nameof(GetAdapterEnumPropertyMemberCount)));

            return res;
        }
    }

    public string GetEnumMember(string name, uint index)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            var enumResult = new TextArray(PROP_MAX_NAME_SIZE);
            // Packs the property name and index into one struct, which goes to the DLL by
            // reference together with the text buffer for the member name.
            var param = new EnumPropertyMember(name, index);
            var rv = IoctlGetAdapterEnumPropertyMember(clientId, GetAdapterEnumPropertyMember, ref param, ref enumResult);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterEnumPropertyMember, rv, nameof(GetAdapterEnumPropertyMember)));

            return enumResult.text;
        }
    }

    public DigitalIo GetDigitalIo()
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            nint input = new(0);
            DigitalIo digitalIo = new();
            // Logged before the call, so the entry exists even when the ioctl then fails.
            log.State("Ioctl(Client={0}, IoctlId={1})", clientId, GetAdapterDigitalIo);
            var rv = IoctlGetAdapterDigitalIo(clientId, GetAdapterDigitalIo, input, ref digitalIo);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(GetAdapterDigitalIo, rv, nameof(GetAdapterDigitalIo)));

            return digitalIo;
        }
    }

    public void SetDigitalIo(DigitalIo digitalIo)
    {
        using (ioctlLock.EnterScope())
        {
            CheckConnect();
            // The output argument is a zero pointer; the struct goes in as input by reference.
            nint output = new(0);
            log.State("Ioctl(Client={0}, IoctlId={1})", clientId, SetAdapterDigitalIo);
            var rv = IoctlSetAdapterDigitalIo(clientId, SetAdapterDigitalIo, ref digitalIo, output);
            CheckDisconnect();
            if (rv > 127)
                throw log.Error(new IoctlException(SetAdapterDigitalIo, rv, nameof(SetAdapterDigitalIo)));
        }
    }

    /// <summary>
    /// An instance field initializer, so it is set before the constructor body runs despite
    /// standing at the end of the class.
    /// </summary>
    private readonly BothLogs log = new(new DoubleLog(nameof(VocomIoctl)));

    /// <summary>
    /// Releases one hold and disconnects at zero or below, e.g. 2 becomes 1 and the session stays,
    /// 1 becomes 0 and Disconnect runs.
    /// </summary>
    private void CheckDisconnect()
    {
        if (--openCount <= 0)
            Disconnect();
    }

    /// <summary>
    /// Adds one hold: with no session Connect opens one and its own increment is the hold,
    /// otherwise openCount rises directly.
    /// </summary>
    private void CheckConnect()
    {
        if (clientId < 0)
        {
            // On failure clientId stays -1 and openCount is unchanged, so there is nothing to
            // release before throwing.
            var rv = Connect();

            // Checked before the general test so code 196 gets its own firmware message.
            if (rv == 196)
            {
                throw new ConnectException($"The Firmware in the adapter is incompatible with your installation. Update Firmware and try again. (ClientConnect failed with code {rv})");
            }

            if (rv > 127)
            {
                throw new ConnectException($"ClientConnect failed with code {rv}");
            }
        }
        else
        {
            openCount++;
        }
    }

    public bool VehiclePower
    {
        // Like the other accessors, this getter takes ioctlLock.
        get {
            using (ioctlLock.EnterScope())
            {
                nint input = new(0);
                CheckConnect();
                var rv = IoctlGetAdapterPowerState(clientId, GetAdapterPowerState, input, out var powerState);
                CheckDisconnect();
                if (rv > 127)
                    throw log.Error(new IoctlException(GetAdapterPowerState, rv, nameof(GetAdapterPowerState)));
                // Any nonzero state byte counts as powered, unlike GetBoolPropertyValue, which
                // needs exactly 1.
                return powerState > 0 ;
            }
        }
    }

    /// <summary>
    /// Matches only the text before the first colon, e.g. "160-0036-002:x" gives Vci88890133; an
    /// unknown or empty prefix gives NotDetermined.
    /// </summary>
    public static AdapterType ParseAdapterType(string partnumber)
    {
        var index = partnumber.Split(':', StringSplitOptions.None);
        return index[0] switch
        {
            "160-0001-001" => AdapterType.Uwa88890020,
            "160-0036-002" => AdapterType.Vci88890133,
            "120-0201-011" => AdapterType.Vocom88890300,
            _ => AdapterType.NotDetermined
        };
    }
}
