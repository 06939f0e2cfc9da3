/*
 * Adapts the shared wrapper base to the RP1210C form of the v3puwa32.dll driver. RP1210 calls pass
 * through to native entry points, and connect, disconnect, command and Ioctl calls are logged.
 * Device info, status, setup, signal strength, serial number, adapter type and digital I/O go
 * through a single VocomIoctl built in the constructor, with reader classes turning its properties
 * into the admin structs. Version queries open a temporary client on the I/O protocol, read the
 * detailed version, then disconnect. Smartcable data is read only when the part number parses to
 * Vocom88890300 and the cable reports present; any property error becomes false or null.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

using Torronix.ApciPlus.Checking;
using Torronix.ApciPlus.Communication;
using static Torronix.ApciPlus.Communication.Io;
using Torronix.ApciPlus.Error;
using Torronix.ApciPlus.GenericRp1210;
using Torronix.ApciPlus.Logging;
using Torronix.ApciPlus.Rp1210;
using Torronix.ApciPlus.Rp1210.Api;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Uwa0020
{
   internal class UwaCImplementation : UwaImplementationBase, IIoConnectable
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="UwaCImplementation"/> class.
      /// </summary>
      /// <param name="parent"> The owner of this wrapper.</param>
      public UwaCImplementation(Uwa parent)
      : base(parent, new BothLogs(new DoubleLog(typeof(UwaCImplementation))))
      {
         // Created once per instance from the parent's device id. Every property query, the I/O
         // connection state and vehicle power reporting go through this object.
         VocomIoctl = new VocomIoctl(this.parent.DeviceId, parent);
      }

      /// <summary>
      /// Hardware info length
      /// </summary>
      public override int HardwareInfoSize
      {
         // Hardware-status buffer length for the C form, compared with 18 for the B form.
         get { return 24; }
      }

      public VocomIoctl VocomIoctl { get; }

      public override short ClientConnect(int Client, short DeviceID, string Protocol, int TxBufferSize, int RcvBufferSize, short IsAppPacketizingIncomingMsgs)
      {
         log.State("ClientConnect(Client={0}, DeviceId={1}, Protocol=\"{2}\")", Client, DeviceID, Protocol);

         return V3pUwa.ClientConnect(Client, DeviceID, Protocol, TxBufferSize, RcvBufferSize, IsAppPacketizingIncomingMsgs);
      }

      public override short ClientDisconnect(short ClientID)
      {
         log.State("ClientDisconnect(ClientID={0})", ClientID);

         return V3pUwa.ClientDisconnect(ClientID);
      }

      public override short SendMessage(short ClientID, byte[] ClientMessage, short MessageSize, short NotifyStatusOnTx, short BlockOnSend)
      {
         return V3pUwa.SendMessage(ClientID, ClientMessage, MessageSize, NotifyStatusOnTx, BlockOnSend);
      }

      public override short ReadMessage(short ClientID, byte[] APIMessage, short BufferSize, short BlockOnRead)
      {
         return V3pUwa.ReadMessage(ClientID, APIMessage, BufferSize, BlockOnRead);
      }

      public override short SendCommand(short CommandNumber, short ClientId, byte[] ClientCommand, short MessageSize)
      {
         // Logs the command bytes formatted as an array before forwarding them, which helps when
         // tracing command traffic.
         log.State("SendCommand(CommandNumber={0}, ClientId={1}, ClientCommand={2})", CommandNumber, ClientId, FormattedArray<byte>.Format(ClientCommand));

         return V3pUwa.SendCommand(CommandNumber, ClientId, ClientCommand, MessageSize);
      }

      public override void ReadVersion(StringBuilder DLLMajorVersion, StringBuilder DLLMinorVersion, StringBuilder APIMajorVersion, StringBuilder APIMinorVersion)
      {
         V3pUwa.ReadVersion(DLLMajorVersion, DLLMinorVersion, APIMajorVersion, APIMinorVersion);
      }

      public override short ReadDetailedVersion(short ClientID, StringBuilder APIVersionInfo, StringBuilder DLLVersionInfo, StringBuilder FWVersionInfo)
      {
         // Unlike the B form, the C-form native call takes the client id, so it is forwarded.
         return V3pUwa.ReadDetailedVersion(ClientID, APIVersionInfo, DLLVersionInfo, FWVersionInfo);
      }

      public override short GetErrorMsg(short ErrorCode, StringBuilder Description)
      {
         return V3pUwa.GetErrorMsg(ErrorCode, Description);
      }

      public override short GetLastErrorMsg(short ErrorCode, out int subErrorCode, StringBuilder Description, short ClientId)
      {
         // ClientId is forwarded as the fourth native argument, matching the C-form import.
         return V3pUwa.GetLastErrorMsg(ErrorCode, out subErrorCode, Description, ClientId);
      }

      public override short GetHardwareStatus(short ClientID, byte[] ClientInfo, short InfoSize, short BlockOnRequest)
      {
         return V3pUwa.GetHardwareStatus(ClientID, ClientInfo, InfoSize, BlockOnRequest);
      }

      public override short Ioctl(short ClientID, int nIoctlID, IntPtr Input, IntPtr Output)
      {
         log.State("Ioctl client={0}, ioctlId={1}", ClientID, nIoctlID);

         return V3pUwa.Ioctl(ClientID, nIoctlID, Input, Output);
      }

      public override string GetDllFileVersion()
      {
         StringBuilder versionInfo = new StringBuilder();
         StringBuilder dllVersionInfo = new StringBuilder();
         StringBuilder apiVersionInfo = new StringBuilder();

         // The C-form ReadDetailedVersion needs a client id, so a temporary client is connected
         // with default I/O adapter settings and 1000-byte transmit and receive buffers.
         short clientId = ClientConnect(0, parent.DeviceId
            , parent.GetConnectionString(new IoCommunicationSettings(), parent.GetDefaultAdapterSettings(Io.Protocol))
            , 1000, 1000, 0);
         // A value below 127 is treated as a client id. For example, a return of 2 reads the
         // versions and then disconnects client 2, while an error code of 127 or more is thrown as
         // an Rp1210Exception carrying that code.
         if (clientId < 127)
         {
            // The return code of the version read is not examined; the client is disconnected
            // afterwards either way unless the call throws.
            V3pUwa.ReadDetailedVersion(clientId, versionInfo, dllVersionInfo, apiVersionInfo);
            ClientDisconnect(clientId);
         }
         else
         {
            throw new Rp1210Exception(Rp1210Function.ClientConnect, clientId, parent, " Trying to conect to get file version");
         }

         // Returns the buffer filled from the DLLVersionInfo slot.
         return dllVersionInfo.ToString();
      }

      public override string GetFirmwareVersion()
      {
         StringBuilder versionInfo = new StringBuilder();
         StringBuilder dllVersionInfo = new StringBuilder();
         StringBuilder apiVersionInfo = new StringBuilder();

         // Repeats the temporary connect, read and disconnect sequence from GetDllFileVersion.
         short clientId = ClientConnect(0, parent.DeviceId
            , parent.GetConnectionString(new IoCommunicationSettings(), parent.GetDefaultAdapterSettings(Io.Protocol))
            , 1000, 1000, 0);
         if (clientId < 127)
         {
            V3pUwa.ReadDetailedVersion(clientId, versionInfo, dllVersionInfo, apiVersionInfo);
            ClientDisconnect(clientId);
         }
         else
         {
            throw new Rp1210Exception(Rp1210Function.ClientConnect, clientId, parent, " Trying to conect to get file version");
         }

         // Despite the local's name, this buffer sits in the FWVersionInfo slot, so the firmware
         // version text is returned.
         return apiVersionInfo.ToString();
      }

      public override UwaStatus GetStatus()
      {
         var statusReader = new IoctlStatusReader(VocomIoctl);
         // A new reader is built for each call, and it reads the status through VocomIoctl
         // properties.
         return statusReader.ReadStatus();
      }

      public override int GetSignalStrength()
      {
         // The 64-bit property value is narrowed to int by an explicit cast.
         return (int)VocomIoctl.GetSigned64BitPropertyValue("Wlan.Radio.SignalStrength");
      }

      public override UwaInfo GetInfo()
      {
         var infoReader = new IoctlInfoReader(VocomIoctl);
         return infoReader.ReadInfo();
      }

      public override UwaAdminSetup GetSetup()
      {
         var setupReader = new IoctlSetupReader(VocomIoctl);
         return setupReader.ReadSetup();
      }

      public override UwaIoData GetIo(IConnection connection)
      {
         // No I/O read is performed in this form; the connection is ignored and a default
         // UwaIoData is returned.
         return new UwaIoData();
      }

      public override ushort GetSerialNumber()
      {
         // The 64-bit property is narrowed to ushort to fit the base return type.
         var serialNumber = (ushort)VocomIoctl.GetUnsigned64BitPropertyValue("SerialNumber");
         return serialNumber;
      }

      public override AdapterType GetAdapterType()
      {
         // Reads the PartNumber property on every call and maps the string to an AdapterType.
         return VocomIoctl.ParseAdapterType(VocomIoctl.GetStringPropertyValue("PartNumber"));
      }

      public override IUwaHardwareStatus GetUwaHardwareStatus(IConnection connection)
      {
         IConnectionInfo info = connection.Info;
         Check.NotNull.Require(log, connection.Info, "connection.Info");

         // If the carrier is not an IRp1210Connection, the cast yields null; the check below tests
         // Carrier itself.
         IRp1210Connection rp1210Connection = info.Carrier as IRp1210Connection;
         Check.NotNull.Require(log, connection.Info.Carrier, "connection.Info");

         short errorCode;
         Byte[] hardwareInfo;

         // Bool blocking
         #region Invoke RP1210_GetHardwareStatus
         errorCode = rp1210Connection.GetHardwareStatus(out hardwareInfo, 0);
         if (errorCode != Rp1210Api.RP1210_API_ERR_NONE)
         {
            throw log.Error(new Rp1210Exception(Rp1210Function.GetHardwareStatus, errorCode, rp1210Connection, parent));
         }
         #endregion

         var ioStatus = new UwaIoStatus(GetIo(connection));
         // Unlike the B form, vehicle power from VocomIoctl is included, and the I/O status wraps
         // the default data from GetIo.
         return new UwaHardwareStatus(hardwareInfo, ioStatus, VocomIoctl.VehiclePower);
      }

      public override void ConnectIo()
      {
         VocomIoctl.Connect();
      }

      public override void DisconnectIo()
      {
         VocomIoctl.Disconnect();
      }

      public override bool IsIoConnected
      {
         // Reflects VocomIoctl's own state, which changes through ConnectIo and DisconnectIo.
         get { return VocomIoctl.IsConnected; }
      }

      public override StateOfIoPins GetDigitalIo()
      {
         return new StateOfIoPins(VocomIoctl.GetDigitalIo());
      }

      public override void SetDigitalIo(StateOfIoPins stateOfIoPins)
      {
         VocomIoctl.SetDigitalIo(stateOfIoPins.ToDigitalIo());
      }

      public override string GetNickname()
      {
         var setupReader = new IoctlSetupReader(VocomIoctl);
         // Reads the nickname directly through a setup reader instead of building the whole setup
         // struct.
         return setupReader.GetNickname();
      }

      /// <summary>
      /// Explicit interface member that opens a client with the same default I/O connection string
      /// the version methods use. The raw result, a client id or an error code, is returned
      /// unchecked.
      /// </summary>
      short IIoConnectable.ConnectOnIoProtocol()
      {
         var connectionString = parent.GetConnectionString(new IoCommunicationSettings(), parent.GetDefaultAdapterSettings(Io.Protocol));
         return ClientConnect(0, parent.DeviceId, connectionString, 1000, 1000, 0);
      }

      public override bool IsSmartcablePresent()
      {
         bool isPresent;
         // Triggers a PartNumber query; any other adapter type returns false without touching the
         // smartcable properties.
         if (AdapterType.Vocom88890300 == GetAdapterType())
         {
            try
            {
               isPresent = VocomIoctl.GetBoolPropertyValue("Smartcable.Present");
            }
            catch (Exception)
            {
               // A failed property read is treated as no cable rather than propagated.
               isPresent = false;
            }
         }
         else
         {
            return false;
         }
         return isPresent;
      }

      public override SmartcableInfo GetSmartcableInfo()
      {
         string softwareVersion, serialNumber, hardwareRevision, productionDate, partNumber;
         SmartcableInfo retVal;
         // The adapter type is queried twice here, once directly and once inside
         // IsSmartcablePresent.
         if (AdapterType.Vocom88890300 == GetAdapterType() && IsSmartcablePresent())
         {
            try
            {
               // The boot version is the first constructor argument, ahead of the software
               // version.
               string mcuBootVersion = VocomIoctl.GetStringPropertyValue("Smartcable.BootVersion");
               softwareVersion = VocomIoctl.GetStringPropertyValue("Smartcable.SoftwareVersion");
               hardwareRevision = VocomIoctl.GetStringPropertyValue("Smartcable.HardwareRevision");

               serialNumber = VocomIoctl.GetStringPropertyValue("Smartcable.SerialNumber");
               productionDate = VocomIoctl.GetStringPropertyValue("Smartcable.ProductionDate");
               partNumber = VocomIoctl.GetStringPropertyValue("Smartcable.PartNumber");
               retVal = new SmartcableInfo(mcuBootVersion, softwareVersion, serialNumber, hardwareRevision, productionDate, partNumber);
            }
            catch (Exception)
            {
               // If any of the six reads fails, the whole result is null and partial data is
               // dropped.
               retVal = null;
            }
         }
         else
         {
            return null;
         }

         return retVal;
      }

      /// <summary>
      /// The C-form imports add a ClientID parameter to ReadDetailedVersion and GetLastErrorMsg;
      /// otherwise they match the B form.
      /// </summary>
      private static class V3pUwa
      {
         #region Interoperability
         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_ClientConnect")]
         public static extern short ClientConnect(int Client, short DeviceID, string Protocol, int TxBufferSize, int RcvBufferSize, short IsAppPacketizingIncomingMsgs);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_ClientDisconnect")]
         public static extern short ClientDisconnect(short ClientID);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_SendMessage")]
         public static extern short SendMessage(short ClientID, byte[] ClientMessage, short MessageSize, short NotifyStatusOnTx, short BlockOnSend);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_ReadMessage")]
         public static extern short ReadMessage(short ClientID, byte[] APIMessage, short BufferSize, short BlockOnRead);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_SendCommand")]
         public static extern short SendCommand(short CommandNumber, short ClientId, byte[] ClientCommand, short MessageSize);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_ReadVersion")]
         public static extern void ReadVersion(
            StringBuilder DLLMajorVersion,
            StringBuilder DLLMinorVersion,
            StringBuilder APIMajorVersion,
            StringBuilder APIMinorVersion);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_ReadDetailedVersion")]
         public static extern short ReadDetailedVersion(
            short ClientID,
            StringBuilder APIVersionInfo,
            StringBuilder DLLVersionInfo,
            StringBuilder FWVersionInfo);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_GetErrorMsg")]
         public static extern short GetErrorMsg(short ErrorCode, StringBuilder Description);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_GetLastErrorMsg")]
         public static extern short GetLastErrorMsg(short ErrorCode, out int subErrorCode, StringBuilder Description, short ClientID);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_GetHardwareStatus")]
         public static extern short GetHardwareStatus(short ClientID, byte[] ClientInfo, short InfoSize, short BlockOnRequest);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_Ioctl")]
         public static extern short Ioctl(short ClientID, int nIoctlID, IntPtr Input, IntPtr Output);

         #endregion
      }
   }
}
