using Torronix.ApciPlus.Data.Exceptions;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// The database engine operations of the context that the files call. The database key and the
/// seed-to-random calculation are hidden values of the product that are not part of this build: they
/// are refused, and so is every operation that reads or writes the encrypted database with them
/// (patching, language captions, parameter data definitions). Nothing is opened without the key.
/// </summary>
public partial class TEACoreContext
{
	/// <summary>
	/// Set by the loading program when it runs on the vehicle's own unit.
	/// </summary>
	internal static bool Onboard { get; set; }

	internal static bool IAmOnboard() => Onboard;

	private DatabaseException Refused(string operation) =>
		new DatabaseException(Db7Path ?? "", $"{operation}: the database key is a hidden value of the product and is not available; the database is not opened.");

	/// <summary>
	/// The key of the encrypted database files: a hidden value, refused.
	/// </summary>
	internal byte[] GetEncryptionKey(string? password = null) => throw Refused(nameof(GetEncryptionKey));

	/// <summary>
	/// The random string of the authorized-usage check for a seed: a hidden calculation, refused.
	/// </summary>
	internal string GetRandomString(byte[] seed) => throw Refused(nameof(GetRandomString));

	internal void SetupLanguages() => throw Refused(nameof(SetupLanguages));

	internal void SplitParameterDataDefinitions() => throw Refused(nameof(SplitParameterDataDefinitions));

	internal void PatchOnlineDatabase(List<string>? mswBuilds = null) => throw Refused(nameof(PatchOnlineDatabase));

	internal void PreloadDb7Msws(List<string> mswPartNumbers) => throw Refused(nameof(PreloadDb7Msws));

	internal void PatchEmptyDatabase() => throw Refused(nameof(PatchEmptyDatabase));

	internal void PatchEmptyDatabase(bool isPrv, bool isOtd, bool isDtr, bool isRmi, List<string> contexts, List<string> languages, List<string> nodes, bool isTorronix, bool isUd)
		=> throw Refused(nameof(PatchEmptyDatabase));

	internal void PatchDatabase(IApciUpdateRelayer? relayer, int progressStart, int progressEnd, byte[] update) => throw Refused(nameof(PatchDatabase));

	internal void RunFirstPatchAfterInstall() => throw Refused(nameof(RunFirstPatchAfterInstall));

	internal void RunPatchThread() => throw Refused(nameof(RunPatchThread));

	/// <summary>
	/// Puts the file written beside path with ".temp" appended in place of path.
	/// </summary>
	internal void SwapFiles(string path)
	{
		File.Move(path + ".temp", path, true);
	}

	/// <summary>
	/// Closes the open ctree files and drops the loaded main softwares, so a new connection starts clean.
	/// </summary>
	internal void DisposeStuffAndPrepareForNewConnection()
	{
		ParameterCTree?.Close();
		ParameterCTree = null;
		PartnumberCTree?.Close();
		PartnumberCTree = null;
		CompressedMsws?.Clear();
	}
}
