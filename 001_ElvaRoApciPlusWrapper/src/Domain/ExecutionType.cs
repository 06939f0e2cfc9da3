/*
 * Chooses synchronous or asynchronous execution; Synchronous is 0 and is therefore the default.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum ExecutionType
    {
        Synchronous,
        Asynchronous
    }
}
