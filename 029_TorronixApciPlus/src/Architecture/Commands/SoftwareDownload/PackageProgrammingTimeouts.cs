namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	/// <summary>
	/// Package-level timeouts in milliseconds. Per the remarks, 0xFFFFFFFF means "no timeout" or
	/// "use the normal timeouts", and the default value is 0.
	/// </summary>
	public class PackageProgrammingTimeouts
	{
		/// <summary>
		/// Gets the optional, recommended hard reset timeout.
		/// </summary>
		/// <remarks>If defined by programming recipe, a hard reset shall be issued if the
		/// reprogramming process exceeds this timeout. If 0xFFFFFFFF, a timeout shall never
		/// be triggered based on this value.
		/// </remarks>
		public uint MaximumHardResetMs { get; set; }

		/// <summary>
		/// Gets the optional, recommended check programming dependencies timeout.
		/// </summary>
		/// <remarks>If defined by programming recipe, this value represents the recommended
		/// timeout for any operations performed during the "Check programming dependency"
		/// part of the reprogramming process. If 0xFFFFFFFF, the normal timeouts shall be used.
		/// </remarks>
		public uint MaximumCheckProgrammingDependenciesMs { get; set; }

	}
}
