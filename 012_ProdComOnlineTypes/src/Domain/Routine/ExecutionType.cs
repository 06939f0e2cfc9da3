/*
 * Whether a routine runs synchronously or asynchronously; Synchronous is 0 and therefore the
 * default.
 */
namespace ProdComOnline.Types.Domain.Routine;

[Serializable]
public enum ExecutionType
{
  Synchronous,

  Asynchronous,
}
