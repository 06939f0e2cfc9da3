/*
 * Months are zero-based: January is 0 and December 11. Add one to get the calendar month, so
 * DATE_MONTH_MAR (2) becomes 3.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum UwaDateMonth
{
    DATE_MONTH_JAN = 0,
    DATE_MONTH_FEB = 1,
    DATE_MONTH_MAR = 2,
    DATE_MONTH_APR = 3,
    DATE_MONTH_MAY = 4,
    DATE_MONTH_JUN = 5,
    DATE_MONTH_JUL = 6,
    DATE_MONTH_AUG = 7,
    DATE_MONTH_SEP = 8,
    DATE_MONTH_OCT = 9,
    DATE_MONTH_NOV = 10,
    DATE_MONTH_DEC = 11
}
