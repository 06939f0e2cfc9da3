/*
 * Adapts the shared wrapper base to the RP1210B form of the native v3puwa32.dll driver. RP1210
 * calls go straight through to the native entry points. Device info, status, setup and I/O
 * readings each run an admin session: take Uwa.AdminSync, open a session, check the session id, do
 * one read, and close the session in a finally block. Firmware version and serial number come from
 * GetInfo, and the nickname comes from GetSetup. Digital I/O operations throw
 * NotSupportedException, and smartcable queries report no cable.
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
   /// <summary>
   /// Implements the base contract for B-interface adaptors, using parent for the device id, the
   /// admin layer and connection strings.
   /// </summary>
   internal class UwaBImplementation : UwaImplementationBase
   {
      /// <summary>
      /// Initializes a new instance of the <see cref="UwaBImplementation"/> class.
      /// </summary>
      /// <param name="parent"> The owner of this wrapper.</param>
      public UwaBImplementation(Uwa parent)
      : base(parent, new BothLogs(new DoubleLog(typeof(UwaBImplementation))))
      {
      }

      /// <summary>
      /// Hardware info length
      /// </summary>
      public override int HardwareInfoSize
      {
         // Fixed length in bytes of the hardware-status buffer for this interface form; the C form
         // reports 24.
         get { return 18; }
      }

      public override short ClientConnect(int Client, short DeviceID, string Protocol, int TxBufferSize, int RcvBufferSize, short IsAppPacketizingIncomingMsgs)
      {
         // Passes every argument through unchanged and returns the native short, which is either a
         // client id or an error code.
         return V3pUwa.ClientConnect(Client, DeviceID, Protocol, TxBufferSize, RcvBufferSize, IsAppPacketizingIncomingMsgs);
      }

      public override short ClientDisconnect(short ClientID)
      {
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
         return V3pUwa.SendCommand(CommandNumber, ClientId, ClientCommand, MessageSize);
      }

      public override void ReadVersion(StringBuilder DLLMajorVersion, StringBuilder DLLMinorVersion, StringBuilder APIMajorVersion, StringBuilder APIMinorVersion)
      {
         V3pUwa.ReadVersion(DLLMajorVersion, DLLMinorVersion, APIMajorVersion, APIMinorVersion);
      }

      public override short ReadDetailedVersion(short ClientID, StringBuilder APIVersionInfo, StringBuilder DLLVersionInfo, StringBuilder FWVersionInfo)
      {
         // ClientID is accepted only to match the base signature; the B-form native
         // ReadDetailedVersion takes no client id, so it is dropped.
         return V3pUwa.ReadDetailedVersion(APIVersionInfo, DLLVersionInfo, FWVersionInfo);
      }

      public override short GetErrorMsg(short ErrorCode, StringBuilder Description)
      {
         return V3pUwa.GetErrorMsg(ErrorCode, Description);
      }

      public override short GetLastErrorMsg(short ErrorCode, out int subErrorCode, StringBuilder Description, short ClientId)
      {
         // ClientId is dropped for the same reason: the B-form native GetLastErrorMsg has only
         // three parameters.
         return V3pUwa.GetLastErrorMsg(ErrorCode, out subErrorCode, Description);
      }

      public override short GetHardwareStatus(short ClientID, byte[] ClientInfo, short InfoSize, short BlockOnRequest)
      {
         return V3pUwa.GetHardwareStatus(ClientID, ClientInfo, InfoSize, BlockOnRequest);
      }

      public override short Ioctl(short ClientID, int nIoctlID, IntPtr Input, IntPtr Output)
      {
         // Ioctl is the only pass-through in this class that logs, recording the client and ioctl
         // id before the native call.
         log.State("Ioctl client={0}, ioctlId={1}", ClientID, nIoctlID);
         return V3pUwa.Ioctl(ClientID, nIoctlID, Input, Output);
      }

      public override string GetDllFileVersion()
      {
         StringBuilder versionInfo = new StringBuilder();
         StringBuilder dllVersionInfo = new StringBuilder();
         StringBuilder apiVersionInfo = new StringBuilder();

         // The locals map by position onto the APIVersionInfo, DLLVersionInfo and FWVersionInfo
         // slots, so dllVersionInfo receives the DLL text. The returned status code is not
         // examined.
         V3pUwa.ReadDetailedVersion(versionInfo, dllVersionInfo, apiVersionInfo);

         // Only the DLL slot is returned; the other two buffers are discarded.
         return dllVersionInfo.ToString();
      }

      public override string GetFirmwareVersion()
      {
         var uwaInfo = GetInfo();

         return string.Format("{0}.{1}.{2}.{3}"
            , uwaInfo.appVersion.gen
            , uwaInfo.appVersion.major
            , uwaInfo.appVersion.minor
            , uwaInfo.appVersion.patchlvl);

      }

      public override UwaInfo GetInfo()
      {
         // The adaptor handles all UWA commands in serial since there is a possibility that they interact in some manner that we do not know of.
         using (Uwa.AdminSync.EnterScope())
         {
            // Holds either a valid session id or the error code returned by AdminOpen; the finally
            // block tells the two apart by range.
            short administratorSessionId = 0;

            try
            {
               // Open an administrative session.
               administratorSessionId = parent.Admin.AdminOpen(parent.DeviceId, null);

               // AdminOpen returns a session id in the range 0 to 127 on success. Any larger value
               // is an error code, and it is wrapped in the exception.
               if (administratorSessionId > 127)
               {
                  throw log.Error(new UwaAdminException("Admin_Open", administratorSessionId));
               }

               // Perform the actual operation
               short errorCode = 0;
               UwaInfo info;
               // The info struct is only meaningful when errorCode equals UWA_OK; otherwise the
               // exception below is thrown instead of returning it.
               errorCode = parent.Admin.AdminGetInfo(administratorSessionId, out info);

               if (errorCode != UwaConst.UWA_OK)
               {
                  throw log.Error(new UwaAdminException("Admin_GetInfo", errorCode));
               }

               return info;
            }
            finally
            {
               // Close the administrative session.
               if (administratorSessionId < 128)
               {
                  parent.Admin.AdminClose(administratorSessionId);
               }
            }
         }
      }

      /// <summary>
      /// Follows the same lock, open, read and close sequence as GetInfo, but reads the status
      /// struct through AdminReadStatus.
      /// </summary>
      public override UwaStatus GetStatus()
      {
         // The adaptor handles all UWA commands in serial since there is a possibility that they interact in some manner that we do not know of.
         using (Uwa.AdminSync.EnterScope())
         {
            short administratorSessionId = 0;

            try
            {
               // Open an administrative session.
               administratorSessionId = parent.Admin.AdminOpen(parent.DeviceId, null);

               if (administratorSessionId > 127)
               {
                  throw log.Error(new UwaAdminException("Admin_Open", administratorSessionId));
               }

               // Perform the actual operation
               short errorCode = 0;
               UwaStatus status;
               // On success, status is filled through the out parameter. A non-OK code throws
               // before the struct is returned.
               errorCode = parent.Admin.AdminReadStatus(administratorSessionId, out status);

               if (errorCode != UwaConst.UWA_OK)
               {
                  throw log.Error(new UwaAdminException("Admin_GetInfo", errorCode));
               }

               return status;
            }
            finally
            {
               // Close the administrative session.
               if (administratorSessionId < 128)
               {
                  parent.Admin.AdminClose(administratorSessionId);
               }
            }
         }
      }

      /// <summary>
      /// Unlike the other admin reads, this one calls V3pUwaAdmin directly rather than going
      /// through parent.Admin, and it still serializes on the same AdminSync lock.
      /// </summary>
      public override int GetSignalStrength()
      {
         // The adaptor handles all UWA commands in serial since there is a possibility that they interact in some manner that we do not know of.
         using (Uwa.AdminSync.EnterScope())
         {
            short administratorSessionId = 0;

            try
            {
               // Open an administrative session.
               administratorSessionId = V3pUwaAdmin.Open(parent.DeviceId, null);

               if (administratorSessionId > 127)
               {
                  throw log.Error(new UwaAdminException("Admin_Open", administratorSessionId));
               }

               // Perform the actual operation
               short errorCode = 0;
               // The struct is passed by ref, so structVersion is set to 1 before the call rather
               // than left for the callee to fill.
               UwaStatus status = new UwaStatus() { structVersion = 1 };
               errorCode = V3pUwaAdmin.GetStatus(administratorSessionId, ref status);

               if (errorCode != UwaConst.UWA_OK)
               {
                  throw log.Error(new UwaAdminException("Admin_GetStatus", errorCode));
               }

               // Only the WLAN signal strength field is returned; the rest of the status is
               // discarded.
               return status.wlanSignalStrength;
            }
            finally
            {
               // Close the administrative session.
               if (administratorSessionId < 128)
               {
                  // Closes through V3pUwaAdmin, the same layer that opened the session.
                  V3pUwaAdmin.Close(administratorSessionId);
               }
            }
         }
      }

      public override bool IsSmartcablePresent()
      {
         // The B form has no smartcable support, so callers always see no cable present.
         return false;
      }

      public override SmartcableInfo GetSmartcableInfo()
      {
         return null;
      }

      public override void ConnectIo()
      {
         // Ioctl-based I/O is unavailable here. ConnectIo, DisconnectIo, GetDigitalIo and
         // SetDigitalIo all throw, so callers should check IsIoConnected, which is always false,
         // first.
         throw new NotSupportedException("RP1210_Ioctl not supported by RP1210B.");
      }

      public override void DisconnectIo()
      {
         throw new NotSupportedException("RP1210_Ioctl not supported by RP1210B.");
      }

      public override bool IsIoConnected
      {
         get { return false; }
      }

      public override StateOfIoPins GetDigitalIo()
      {
         throw new NotSupportedException("RP1210_Ioctl not supported by RP1210B.");
      }

      public override void SetDigitalIo(StateOfIoPins stateOfIoPins)
      {
         throw new NotSupportedException("RP1210_Ioctl not supported by RP1210B.");
      }

      public override string GetNickname()
      {
         // Opens and closes a complete admin session through GetSetup just to read one field.
         return GetSetup().nickName;
      }

      public override UwaAdminSetup GetSetup()
      {
         // The adaptor handles all UWA commands in serial since there is a possibility that they interact in some manner that we do not know of.
         using (Uwa.AdminSync.EnterScope())
         {
            short administratorSessionId = 0;

            try
            {
               // Open an administrative session.
               administratorSessionId = parent.Admin.AdminOpen(parent.DeviceId, null);

               if (administratorSessionId > 127)
               {
                  throw log.Error(new UwaAdminException("Admin_Open", administratorSessionId));
               }

               // Perform the actual operation
               short errorCode = 0;
               UwaAdminSetup setup;
               // The setup struct arrives through the out parameter and is returned only when the
               // read reports UWA_OK.
               errorCode = parent.Admin.AdminReadSetup(administratorSessionId, out setup);

               if (errorCode != UwaConst.UWA_OK)
               {
                  throw log.Error(new UwaAdminException("Admin_ReadSetup", errorCode));
               }

               return setup;
            }
            finally
            {
               // Close the administrative session.
               if (administratorSessionId < 128)
               {
                  parent.Admin.AdminClose(administratorSessionId);
               }
            }
         }
      }

      /// <summary>
      /// The only admin read that passes device parameters to AdminOpen. They are built from the
      /// connection's adapter settings instead of null.
      /// </summary>
      public override UwaIoData GetIo(IConnection connection)
      {
         using (Uwa.AdminSync.EnterScope())
         {
            short administratorSessionId = 0;

            try
            {
               // Open an administrative session.
               administratorSessionId = parent.Admin.AdminOpen(parent.DeviceId, GetDeviceParams(connection));

               if (administratorSessionId > 127)
               {
                  throw log.Error(new UwaAdminException("Admin_Open", administratorSessionId));
               }

               // Perform the actual operation
               short errorCode = 0;
               UwaIoData io;
               errorCode = parent.Admin.AdminReadIo(administratorSessionId, out io);

               if (errorCode != UwaConst.UWA_OK)
               {
                  throw log.Error(new UwaAdminException("Admin_ReadIO", errorCode));
               }

               return io;
            }
            finally
            {
               // Close the administrative session.
               if (administratorSessionId < 128)
               {
                  parent.Admin.AdminClose(administratorSessionId);
               }
            }
         }
      }

      public override ushort GetSerialNumber()
      {
         var uwaInfo = GetInfo();

         // The serial number comes from the info struct, which costs one admin session per call.
         return uwaInfo.serialNo.num;
      }

      public override AdapterType GetAdapterType()
      {
         // The B form cannot query a part number, so the adapter type stays undetermined.
         return AdapterType.NotDetermined;
      }

      public override IUwaHardwareStatus GetUwaHardwareStatus(IConnection connection)
      {
         IConnectionInfo info = connection.Info;
         // Confirms the connection carries info before the carrier is used below.
         Check.NotNull.Require(log, connection.Info, "connection.Info");

         IRp1210Connection rp1210Connection;
         // A carrier that is not an IRp1210Connection becomes null here; the following check tests
         // Carrier itself, not this cast result.
         rp1210Connection = info.Carrier as IRp1210Connection;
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

         // Opens a second, admin-level session to read I/O with the same connection settings, then
         // combines its result with the RP1210 bytes.
         var ioStatus = new UwaIoStatus(GetIo(connection));
         return new UwaHardwareStatus(hardwareInfo, ioStatus);
      }

      private string GetDeviceParams(IConnection connection)
      {
         // Only B-form adapter settings can produce the admin connection string; the cast yields
         // null for any other settings type.
         Rp1210BAdapterSettings adapterSettings = connection.Settings.AdapterSettings as Rp1210BAdapterSettings;
         if (adapterSettings != null)
         {
            // The connection string is built by the parent from this connection's communication
            // settings and the B adapter settings.
            return parent.GetConnectionString(connection.Settings.CommunicationSettings, adapterSettings);
         }
         else
         {
            throw log.Error(new ArgumentException("Wrong kind of adapter settings."));
         }
      }

      /// <summary>
      /// P/Invoke declarations into v3puwa32.dll with ANSI string marshaling. The StringBuilder
      /// parameters are output buffers that the native code writes into.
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

         /// <summary>
         /// The B-form signature takes three buffers and no client id, unlike the C form's
         /// four-parameter version.
         /// </summary>
         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_ReadDetailedVersion")]
         public static extern short ReadDetailedVersion(
            StringBuilder APIVersionInfo,
            StringBuilder DLLVersionInfo,
            StringBuilder FWVersionInfo);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_GetErrorMsg")]
         public static extern short GetErrorMsg(short ErrorCode, StringBuilder Description);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_GetLastErrorMsg")]
         public static extern short GetLastErrorMsg(short ErrorCode, out int subErrorCode, StringBuilder Description);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_GetHardwareStatus")]
         public static extern short GetHardwareStatus(short ClientID, byte[] ClientInfo, short InfoSize, short BlockOnRequest);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, ExactSpelling = false, SetLastError = false, EntryPoint = "RP1210_Ioctl")]
         public static extern short Ioctl(short ClientID, int nIoctlID, IntPtr Input, IntPtr Output);
         #endregion
      }
   }
}
