/*
 * The values are implicit, so they are 0, 1 and 2 in declaration order; reordering the members
 * changes them.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum UwaRs232AckPhil
{
    RS232_ACK_ON_MSG_CNT,
    RS232_ACK_ON_TIME,
    RS232_ACK_ON_SIZE
}
