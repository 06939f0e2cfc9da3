namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Represents an RP1210 connection.
	/// </summary>
	public interface IRp1210Connection : ICarrier
	{
		/// <summary>
		/// RP1210 adapter.
		/// </summary>
		IRp1210Adapter Rp1210 { get; }

		/// <summary>
		/// RP1210 client ID.
		/// </summary>
		short ClientId { get; }

		/// <summary>
		/// Disconnects from an RP1210 compliant adapter.
		/// </summary>
		short ClientDisconnect();

		/// <summary>
		/// Sends a datalink message.
		/// </summary>
		short SendMessage(byte[] clientMessage, int messageSize, short blockOnSend);

		/// <summary>
		/// Reads a datalink message.
		/// </summary>
		int ReadMessage(byte[] apiMessage, int bufferSize, short blockOnRead);

		/// <summary>
		/// Variant of <see cref="ReadMessage"/> that only returns messages with the specified PGN.
		/// </summary>
		/// <remarks>
		/// This function is substantially slower than the variant that does not take a PGN as a parameter.
		/// </remarks>
		(int readResult, byte[] apiMessage) ReadMessageBytes(byte[] apiMessage, int bufferSize, short blockOnRead, int pgn);

		/// <summary>
		/// Obtains detailed version information about the RP1210 API, the interface between the API and the DLL,
		/// and the firmware/backup firmware.
		/// </summary>
		short ReadDetailedVersion(out string apiVersionInfo, out string dllVersionInfo, out string fwVersionInfo);

		/// <summary>
		/// Retrieves actual adapter status information.
		/// </summary>
		short GetHardwareStatus(out byte[] clientInfo, short blockOnRequest);

		/// <summary>
		/// Sends a command to the adapter.
		/// </summary>
		/// <seealso cref="Rp1210MessageTypeCommand"/>
		short SendCommand(short commandNumber, byte[] clientCommand, short messageSize);

		/// <summary>
		/// Retrieves information about the most recent error condition in the RP1210 DLL.
		/// </summary>
		short GetLastErrorMsg(short errorCode, out int subErrorCode, out string description);
	}
}
