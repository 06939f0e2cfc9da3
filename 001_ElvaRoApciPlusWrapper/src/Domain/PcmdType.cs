namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2Plus Test types.
	/// </summary>
	public enum PcmdType : byte
	{
		/// <summary>
		/// Activates additional information of output data from route control. 0x80 is active.
		/// </summary>
		GetTestResult = 0x2C,

		/// <summary>
		/// Activates standard information of output data from route control. 0x80 is inactive.
		/// </summary>
		GetStatusInput = 0x2D,

		/// <summary>
		/// Control output
		/// </summary>
		ControlOutput = 0x2E,

		/// <summary>
		/// Test start triggered without any additional information for start control.
		/// </summary>
		ExecuteTest = 0x2F,

		/// <summary>
		/// Control input to control route without any status information of output data.
		/// </summary>
		ExchangeData = 0x30,

		/// <summary>
		/// Internal command for TEA2Plus test construction
		/// </summary>
		ResetData = 0x65,
	}
}
