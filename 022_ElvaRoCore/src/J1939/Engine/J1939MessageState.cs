/*
 * Message processing state; NotExecuted is listed first and is the default value.
 */
namespace ElvaRo.Core.J1939.Engine;

internal enum J1939MessageState
{
  NotExecuted,
  Processed,
}
