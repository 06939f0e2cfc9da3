/*
 * Declares P/Invoke bindings to the RP1210 adapter API exported by v3puwa32.dll, with strings
 * marshalled as ANSI. A session starts with ClientConnect, whose short result is the ClientID
 * passed to the messaging, status, error and Ioctl calls, and ends with ClientDisconnect.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Torronix.ApciPlus.Uwa0020 {
	internal static class V3pUwa {
		/// <summary>
		/// Under RP1210, a result above 127 is an error code rather than a ClientID.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_ClientConnect", CharSet = CharSet.Ansi)]
		public static extern short ClientConnect(int Client,
											short DeviceID,
											string Protocol,
											int TxBufferSize,
											int RcvBufferSize,
											short IsAppPacketizingIncomingMsgs);
		
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_ClientDisconnect", CharSet = CharSet.Ansi)]
		public static extern short ClientDisconnect(short ClientID);
		
		/// <summary>
		/// SizeParamIndex 2 makes MessageSize the element count of ClientMessage, and [In] copies
		/// the array only toward native code.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_SendMessage", CharSet = CharSet.Ansi)]
		public static extern short SendMessage(short ClientID,
										   [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] ClientMessage,
										   short MessageSize,
										   short NotifyStatusOnTx,
										   short BlockOnSend);
		
		/// <summary>
		/// [In, Out] copies bytes written by the DLL back into APIMessage, with BufferSize giving
		/// the array length.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_ReadMessage", CharSet = CharSet.Ansi)]
		public static extern short ReadMessage(short ClientID,
										   [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] APIMessage,
										   short BufferSize,
										   short BlockOnRead);
		
		/// <summary>
		/// SizeParamIndex is 3 here because CommandNumber and ClientId come first, so MessageSize
		/// gives the buffer length.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_SendCommand", CharSet = CharSet.Ansi)]
		public static extern short SendCommand(short CommandNumber,
										   short ClientId,
										   [In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 3)] byte[] ClientCommand,
										   short MessageSize);
		
		/// <summary>
		/// Each StringBuilder needs enough capacity before the call, since native code writes into
		/// it. No status is returned.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_ReadVersion", CharSet = CharSet.Ansi)]
		public static extern void ReadVersion(StringBuilder DLLMajorVersion,
										  StringBuilder DLLMinorVersion,
										  StringBuilder APIMajorVersion,
										  StringBuilder APIMinorVersion);
		
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_ReadDetailedVersion", CharSet = CharSet.Ansi)]
		public static extern short ReadDetailedVersion(short ClientID,
										 StringBuilder APIVersionInfo,
										 StringBuilder DLLVersionInfo,
										 StringBuilder FWVersionInfo);
		
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_GetErrorMsg", CharSet = CharSet.Ansi)]
		public static extern short GetErrorMsg(short ErrorCode,
										   StringBuilder Description);
		
		/// <summary>
		/// The sub-error code comes back through the out parameter alongside the text in
		/// Description.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_GetLastErrorMsg", CharSet = CharSet.Ansi)]
		public static extern short GetLastErrorMsg(short ErrorCode,
											   out int subErrorCode,
											   StringBuilder Description,
											   short ClientID);
		
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_GetHardwareStatus", CharSet = CharSet.Ansi)]
		public static extern short GetHardwareStatus(short ClientID,
												[In, Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] byte[] ClientInfo,
												short InfoSize,
												short BlockOnRequest);
		
		/// <summary>
		/// Input and Output are raw pointers, so the caller allocates, fills and frees that memory.
		/// </summary>
		[DllImport("v3puwa32.dll", EntryPoint = "RP1210_Ioctl", CharSet = CharSet.Ansi)]
		public static extern short Ioctl(short ClientID,
									  int nIoctlID,
									  IntPtr Input,
									  IntPtr Output);
	}
}
