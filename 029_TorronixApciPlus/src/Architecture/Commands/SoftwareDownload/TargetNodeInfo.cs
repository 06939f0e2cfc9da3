using System.Linq;

namespace Torronix.ApciPlus.Architecture.Commands.SoftwareDownload
{
	/// <summary>
	/// Node identification fields. Every field is optional and stays null when not known.
	/// </summary>
	public struct TargetNodeInfo
	{
		// Note that these fileds also are present as sub fields in the HardwareTargetRecord that can be read from node. These fields I.d.e.s covers
		public int? NodeFamily { get; set; } // Used for reading complete node definitions
		/// <summary>
		/// Nullable so that an unknown value can be told apart from zero.
		/// </summary>
		public int? NodeType { get; set; }  // Used for reading complete node definitions
		public int? NodePosition { get; set; }  // Used for reading complete node definitions
		public string? HardwarePartNumber { get; set; } // Used for reading complete node definitions
	}
}
