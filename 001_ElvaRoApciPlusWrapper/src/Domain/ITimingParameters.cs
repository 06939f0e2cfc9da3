namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// Defines UDS timeout and retry parameter values.
	/// </summary>
	public interface ITimingParameters
	{
		/// <summary>
		/// Default response timeout value.
		/// </summary>
		int P2Client { get; }

		/// <summary>
		/// Extended response timeout value.
		/// </summary>
		int P2ClientExt { get; }

		/// <summary>
		/// Enhanced response timeout value.
		/// </summary>
		/// <remarks>
		/// This value is the minimum amount of time in milliseconds that the client should wait
		/// after a positive response message has been received before it may send another request
		/// to the server.
		/// </remarks>
		int P2Server { get; }

		/// <summary>
		/// Enhanced extended timeout value.
		/// </summary>
		/// <remarks>
		/// This value is the maximum amount of time in milliseconds that the client should wait
		/// after a negative response message has been received with negative response code set
		/// to "Response pending" before it may send another request to the server.
		/// </remarks>
		int P2ServerExt { get; }

		/// <summary>
		/// Physical comms buffer.
		/// </summary>
		/// <remarks>
		/// The value specifies the maximum time the client shall wait for a response to a physically
		/// addressed request sent over the CAN bus. The P3Can_Physical timer is started at the end of
		/// sending a physical message.
		/// </remarks>
		int P3CanPhysical { get; }

		/// <summary>
		/// Functional comms buffer.
		/// </summary>
		/// <remarks>
		/// The value specifies the maximum time the client shall wait for the first response to a
		/// functionally addressed request sent over the CAN bus. The P3Can_Functional timer is started
		/// at the end of sending a functional message
		/// </remarks>
		int P3CanFunctional { get; }

		/// <summary>
		/// Supressed tester present timeout value.
		/// </summary>
		/// <remarks>
		/// The S3Client is a client (tester) timing parameter to resemble the the time elapsed since
		/// last transmission or reception of a diagnostic message.
		///
		/// The timer is started with the transmission confirmation of the last transmitted request
		/// message. It is stopped when the transmission of a new request message or the reception of
		/// an indication message has begun. If the timer elapses, the diagnostic tester shall start
		/// sending Test Present messages as defined in the Test Present section unless a request from
		/// the client was sent.
		///
		/// Functional diagnostics shall not cause the S3Client timer to cycle since there is no assurance
		/// that any ECU will be there to respond to the request. From the periodic Test Present functional
		/// services above, if an ECU responds with the <c>SubFunctionNotSupported</c> or
		/// <c>SubFunctionNotSupportedInActiveSession</c> NRC, then that ECU is active and has received
		/// the functional request. If the timing is modified from this default, such that the time value
		/// is longer, it cannot be allowed to expire. Therefore an intermediate Test Present message should
		/// be sent to those ECUs that are waiting for the expanded time to expire.
		/// </remarks>
		int S3Client { get; }

		/// <summary>
		/// Number of retries for responses with comm problems.
		/// </summary>
		ushort Retries { get; }

		/// <summary>
		/// Negative response 78 timeout value.
		/// </summary>
		/// <remarks>
		/// Internal parameter used by the ECU on receiving a "response pending" response 78 as defined
		/// in ISO 14229-1:2020 Table A.31. The default description is that the value is the sum of
		/// P2Server and 70.
		/// </remarks>
		uint Nrc78Timeout { get; }
	}
}
