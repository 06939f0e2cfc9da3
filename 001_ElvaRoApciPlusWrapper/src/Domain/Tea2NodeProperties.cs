using System;

namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// TEA2 Node value types to cherry pick
	/// </summary>
	[Flags]
	public enum Tea2NodeProperties
	{
		/// <summary>
		/// AllCaptions is 3 (1|2), which does not include SubAssemblies (4).
		/// </summary>
		NoCaptions = 0,
		MidCaption = 1,
		PartCaptions = 2,
		AllCaptions = MidCaption | PartCaptions,
		SubAssemblies = 4,
	}
}
