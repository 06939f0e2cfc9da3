using System.Collections.Concurrent;
using Torronix.ApciPlus.Shared;
using Torronix.ApciPlus.Tools;
using Torronix.ApciPlus.Utilities;

namespace Torronix.ApciPlus.Data;

/// <summary>
/// The open TeaCore database of one key (GlobalConstants.DefaultTEACoreContextKey unless a caller
/// names another): its cached contents, language, paths and the lock that orders readers and patches.
/// The files call it TEACoreContextClass as well (the project's global alias).
/// </summary>
public partial class TEACoreContext
{
	private static readonly ConcurrentDictionary<string, TEACoreContext> Instances = new();

	internal TEACoreContext(string keyName)
	{
		MyKeyName = keyName;
	}

	/// <summary>
	/// The context of the key, made on first use.
	/// </summary>
	internal static TEACoreContext GetInstance(string keyName = GlobalConstants.DefaultTEACoreContextKey)
	{
		return Instances.GetOrAdd(keyName, k => new TEACoreContext(k));
	}

	/// <summary>
	/// Drops the context of the key; the next GetInstance makes a new, empty one.
	/// </summary>
	internal static void ResetInstance(string keyName)
	{
		Instances.TryRemove(keyName, out _);
	}

	internal static Dictionary<string, TeaCoreFilter>? FilterUpdates { get; set; }

	/// <summary>
	/// The sign-in of the application, handed in at start (ServiceProviderExtensions.InitializeApciPlusDependencies).
	/// </summary>
	internal static IApciPlusAuthorizationInternal? AuthorizationOffice { get; set; }

	internal IApciPlusAuthorizationInternal? authorizationOffice => AuthorizationOffice;

	/// <summary>
	/// Whether a user is signed in to the application.
	/// </summary>
	internal bool IsLoggedIn() => authorizationOffice?.ApciPlusLogin != null;

	internal string MyKeyName { get; }
	internal string Language { get; set; } = "en-GB";
	internal string DefaultLanguage { get; set; } = "en-GB";
	internal string Db7Path { get; set; } = null!;
	internal DbOpenType DbOpenType { get; set; }
	internal DatabaseType DatabaseType { get; set; }
	internal string ReleaseId { get; set; } = "";
	internal IApciUpdateRelayer? Relayer { get; set; }
	internal bool IAmScriptBuilder { get; set; }
	internal TimeSpan UpdateFrequency { get; set; }
	internal DateTime _lastPatchTime;
	internal DatabaseAll CachedDatabaseAll { get; set; } = null!;
	internal Dictionary<string, byte[]>? CompressedMsws { get; set; }
	internal Tea2PlusData Tea2PlusData { get; set; } = null!;
	internal Tea2Data Tea2Data { get; set; } = null!;
	internal Tea2ApciDataContext Tea2ApciDataContext { get; set; } = null!;
	internal ParameterCTree? ParameterCTree { get; set; }
	internal PartnumberCTree? PartnumberCTree { get; set; }
	internal SymmetricCrypto _sc = null!;
	internal TeaCoreFilter? Filter { get; set; }

	internal TeaCoreFilter? GetFilter() => Filter;

	/// <summary>
	/// Same contexts, languages and nodes, in any order.
	/// </summary>
	internal static bool AreFiltersIdentical(TeaCoreFilter? a, TeaCoreFilter? b)
	{
		if (a == null || b == null)
		{
			return a == b;
		}

		return SameItems(a.Contexts, b.Contexts) && SameItems(a.Languages, b.Languages) && SameItems(a.Nodes, b.Nodes);
	}

	private static bool SameItems(List<string>? a, List<string>? b)
	{
		return (a ?? []).Order().SequenceEqual((b ?? []).Order());
	}

	/// <summary>
	/// The caption text of the current language, else of the default language, else defaultText.
	/// </summary>
	internal string GetCaption(long captionId, string defaultText)
	{
		return CachedDatabaseAll?.DatabaseCaption == null ? defaultText : CachedDatabaseAll.DatabaseCaption.GetCaption(captionId, defaultText);
	}

	/// <summary>
	/// The SOVD text of the current language for its English text (the key of DatabaseMetadata.SovdTextDict),
	/// or an empty string when the database does not hold the English text.
	/// </summary>
	internal string GetSovdTextTranslation(string englishText)
	{
		return CachedDatabaseAll.DatabaseMetadata.SovdTextDict.TryGetValue(englishText, out var text) ? GetCaption(text.CaptionId, englishText) : "";
	}

	/// <summary>
	/// Contexts, languages and nodes a database is built or patched with.
	/// </summary>
	public class TeaCoreFilter
	{
		public List<string> Contexts { get; set; } = [];
		public List<string> Languages { get; set; } = [];
		public List<string> Nodes { get; set; } = [];
	}

	/// <summary>
	/// One reader/writer lock per context key: any number of readers, or one patch that writes.
	/// A thread may take the lock again while it holds it (nested reads, reads inside a write).
	/// </summary>
	public static class PatchLocker
	{
		private static readonly ConcurrentDictionary<string, ReaderWriterLockSlim> Locks = new();

		private static ReaderWriterLockSlim For(string keyName) => Locks.GetOrAdd(keyName, _ => new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion));

		public static IDisposable WaitUntilOkayToRead(string keyName)
		{
			var keyLock = For(keyName);
			keyLock.EnterReadLock();
			return new Releaser(keyLock.ExitReadLock);
		}

		public static IDisposable WaitUntilOkayToWrite(string keyName)
		{
			var keyLock = For(keyName);
			keyLock.EnterWriteLock();
			return new Releaser(keyLock.ExitWriteLock);
		}

		private sealed class Releaser(Action release) : IDisposable
		{
			private Action? _release = release;

			public void Dispose()
			{
				Interlocked.Exchange(ref _release, null)?.Invoke();
			}
		}
	}
}
