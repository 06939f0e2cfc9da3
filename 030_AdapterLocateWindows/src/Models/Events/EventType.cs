/*
 * Labels an info event as an addition, update or removal.
 */
namespace AdapterLocate.Windows.Models.Events;

public enum EventType : byte
{
    Added = 0,
    Updated = 1,
    Removed = 2
}
