using System;
using System.Runtime.InteropServices;
using System.Text;
using Torronix.ApciPlus.Communication;
using Torronix.ApciPlus.Logging;

namespace Torronix.ApciPlus.Uwa0020
{
   /// <summary>
   /// What one generation of the adapter's native driver offers to <see cref="Uwa"/>: the RP1210
   /// calls, the adapter's information, setup and status, and its I/O pins. The admin calls are
   /// the same for every generation and live in <see cref="V3pUwaAdmin"/>.
   /// </summary>
   internal abstract class UwaImplementationBase
   {
      /// <summary>
      /// The Uwa this driver generation belongs to; set once by the constructor and never replaced.
      /// </summary>
      protected readonly Uwa parent;
      protected readonly BothLogs log;

      protected UwaImplementationBase(Uwa parent, BothLogs log)
      {
         this.parent = parent;
         this.log = log;
      }

      /// <summary>
      /// Length in bytes of the hardware status block of this generation.
      /// </summary>
      public abstract int HardwareInfoSize { get; }

      /// <summary>
      /// Results follow RP1210: ClientConnect gives a client id from 0 to 127 on success and a code
      /// above 127 on failure, so test the value before passing it on as ClientID.
      /// </summary>
      public abstract short ClientConnect(int Client, short DeviceID, string Protocol, int TxBufferSize, int RcvBufferSize, short IsAppPacketizingIncomingMsgs);
      public abstract short ClientDisconnect(short ClientID);
      /// <summary>
      /// MessageSize is a short, so one message can be at most 32767 bytes; it says how many bytes
      /// of ClientMessage are sent.
      /// </summary>
      public abstract short SendMessage(short ClientID, byte[] ClientMessage, short MessageSize, short NotifyStatusOnTx, short BlockOnSend);
      /// <summary>
      /// As in RP1210, a positive result is the number of bytes written into APIMessage, 0 means no
      /// message was waiting, and a negative value is an error code.
      /// </summary>
      public abstract short ReadMessage(short ClientID, byte[] APIMessage, short BufferSize, short BlockOnRead);
      public abstract short SendCommand(short CommandNumber, short ClientId, byte[] ClientCommand, short MessageSize);
      /// <summary>
      /// The driver writes into these StringBuilders, here and in the calls below; the marshalled
      /// buffer is only as large as each builder's Capacity, so set enough before the call.
      /// </summary>
      public abstract void ReadVersion(StringBuilder DLLMajorVersion, StringBuilder DLLMinorVersion, StringBuilder APIMajorVersion, StringBuilder APIMinorVersion);
      public abstract short ReadDetailedVersion(short ClientID, StringBuilder APIVersionInfo, StringBuilder DLLVersionInfo, StringBuilder FWVersionInfo);
      public abstract short GetErrorMsg(short ErrorCode, StringBuilder Description);
      public abstract short GetLastErrorMsg(short ErrorCode, out int subErrorCode, StringBuilder Description, short ClientId);
      public abstract short GetHardwareStatus(short ClientID, byte[] ClientInfo, short InfoSize, short BlockOnRequest);
      /// <summary>
      /// Input and Output are raw pointers; the caller owns that memory and must keep it allocated
      /// and fixed in place until the call returns.
      /// </summary>
      public abstract short Ioctl(short ClientID, int nIoctlID, IntPtr Input, IntPtr Output);

      public abstract string GetDllFileVersion();
      public abstract string GetFirmwareVersion();
      public abstract UwaInfo GetInfo();
      public abstract UwaStatus GetStatus();
      public abstract UwaAdminSetup GetSetup();
      public abstract int GetSignalStrength();
      public abstract ushort GetSerialNumber();
      public abstract AdapterType GetAdapterType();
      public abstract string GetNickname();
      public abstract UwaIoData GetIo(IConnection connection);
      public abstract IUwaHardwareStatus GetUwaHardwareStatus(IConnection connection);

      public abstract bool IsSmartcablePresent();
      public abstract SmartcableInfo GetSmartcableInfo();

      public abstract void ConnectIo();
      public abstract void DisconnectIo();
      public abstract bool IsIoConnected { get; }
      public abstract StateOfIoPins GetDigitalIo();
      public abstract void SetDigitalIo(StateOfIoPins stateOfIoPins);

      /// <summary>
      /// P/Invoke bindings for the admin functions of v3puwa32.dll. Each returns the driver's
      /// result code: 0 on success, and for Open a port handle, which is above 127 on failure.
      /// </summary>
      internal static class V3pUwaAdmin
      {
         /// <summary>
         /// deviceParamString may be null, which reaches the driver as a null pointer; the returned
         /// handle is what every other admin call takes.
         /// </summary>
         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_Open")]
         public static extern short Open(short deviceId, string? deviceParamString);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_Close")]
         public static extern short Close(short portHandle);

         /// <summary>
         /// The structs passed by ref here are filled in place by the driver, so their managed
         /// layout must match the driver's exactly.
         /// </summary>
         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_ReadSetup")]
         public static extern short ReadSetup(short portHandle, ref UwaAdminSetup setup);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_WriteSetup")]
         public static extern short WriteSetup(short portHandle, ref UwaAdminSetup setup);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_GetInfo")]
         public static extern short GetInfo(short portHandle, ref UwaInfo info);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_GetStatus")]
         public static extern short GetStatus(short portHandle, ref UwaStatus status);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_ReadIO")]
         public static extern short ReadIo(short portHandle, ref UwaIoData ioData);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_GetNoOfDefinedFaults")]
         public static extern short GetNoOfDefinedFaults(short portHandle, ref short noOfFaults);

         /// <summary>
         /// [In, Out] makes the driver's writes to the faultData elements come back to the managed
         /// array; noOfFaults is by ref, so the driver may rewrite it.
         /// </summary>
         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_GetFaultData")]
         public static extern short GetFaultData(short portHandle, ref short noOfFaults, [In, Out] FaultData[] faultData);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_eraseFaults")]
         public static extern short EraseFaults(short portHandle);

         /// <summary>
         /// CharSet.Ansi marshals imageFile in the system's ANSI code page, so path characters
         /// outside it do not reach the driver as written.
         /// </summary>
         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_FWUpgrade")]
         public static extern short FWUpgradeEx(short portHandle, string imageFile, short resetAfterUpgrade);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_GetFWUpgradeInfo")]
         public static extern short GetFWUpgradeInfo(short portHandle, string imageFile, ref UwaSwVersion swVersion);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_GetFWUpgradeStatus")]
         public static extern short GetFWUpgradeStatus(short portHandle, short upgradeCommand, ref FirmwareUpgradeStatus status, ref byte percentDone);

         [DllImport("v3puwa32.dll", CharSet = CharSet.Ansi, EntryPoint = "Admin_ResetToDefaultConfiguration")]
         public static extern short ResetToDefaultConfiguration(short portHandle);
      }
   }
}
