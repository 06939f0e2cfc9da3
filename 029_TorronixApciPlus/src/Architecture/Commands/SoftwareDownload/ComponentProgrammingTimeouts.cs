namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	/// <summary>
	/// Contains timeout values used when programming in but not selected limited to , but not limited to, programming of individual software components.
	/// </summary>
	public class ComponentProgrammingTimeouts
	{
		/// <summary>
		/// The defaults use uint.MaxValue as the offset, which GetMaximum treats as "no limit"
		/// whatever the gradient or software size.
		/// </summary>
		internal ComponentProgrammingTimeouts()
		{
			// Default values, used if not expicitly set.
			this.MaximumFlashEraseMs = new LinearTimeoutExpressionMs
			{
				Gradient = 0.0,
				Offset = uint.MaxValue
			};

			// Same "no limit" default as the flash erase timeout.
			this.MaximumSignatureCalculationMs = new LinearTimeoutExpressionMs
			{
				Gradient = 0.0,
				Offset = uint.MaxValue
			};
		}

		/// <summary>
		/// Gets the max Flash Erase timeout.
		/// </summary>
		/// <remarks>
		/// Unit: Milliseconds.
		/// </remarks>
		public LinearTimeoutExpressionMs MaximumFlashEraseMs { get; internal set; }

		/// <summary>
		/// Gets the max Signature calculation timeout.
		/// </summary>
		/// <remarks>
		/// Unit: milliseconds.
		/// </remarks>
		public LinearTimeoutExpressionMs MaximumSignatureCalculationMs { get; internal set; }
	}
}
