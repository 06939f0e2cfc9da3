/*
 * Asynchronous operations to persist and restore authorization keys.
 */
using System.Threading.Tasks;

namespace Torronix.ApciPlus.Tools;

public interface IApciPlusAuthorizationKeyPersister
{
    Task PersistAsync();
    Task RestoreAsync();
}
