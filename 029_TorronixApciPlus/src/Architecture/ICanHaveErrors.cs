/*
 * Exposes collected exceptions as read-only and offers a call to clear them.
 */
using System.Collections.ObjectModel;

namespace Torronix.ApciPlus.Architecture;

public interface ICanHaveErrors
{
	ReadOnlyCollection<Exception> Errors { get; }
	void ClearErrors();
}
