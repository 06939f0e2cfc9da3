using System;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	/// <summary>
	/// Calculates a estimate of how long the object given as parameter in GetEstimate takes to process
	/// using a linear formula: offset + dataSize*gradient (bytes)
	/// </summary>
	public class LinearSoftwareProcessingTime : ISoftwareProcessingTime
	{
		/// <summary>
		/// Estimate in milliseconds as offset + size * gradient. Example: offset 50, gradient 0.01,
		/// size 10000 give 150.
		/// </summary>
		public LinearSoftwareProcessingTime(double offset, double gradient)
		{
			this.Offset = offset;
			this.Gradient = gradient;
		}

		/// <summary>
		/// Gets the Offset (t=0) of the linear function.
		/// </summary>
		public double Offset { get; private set; }

		/// <summary>
		/// Gets the Gradient/Slope of the linear function.
		/// </summary>
		public double Gradient { get; private set; }

		/// <summary>
		/// Calculates the estimated time to process object implementing <see cref="ISoftware" />
		/// </summary>
		/// <param name="software">Software.</param>
		/// <returns>Estimated time in ms</returns>
		public int GetEstimate(ISoftware software)
		{
			// Unlike the timeout expression, a null software is rejected here instead of mapping
			// to a maximum.
			ArgumentNullException.ThrowIfNull(software, nameof(software));

			// Truncates toward zero. There is no clamp, so a value outside the int range gives an
			// unspecified result.
			return (int)(this.Offset + software.TotalUncompressedSize * this.Gradient);
		}
	}
}
