/*
 * Flow control choice; none is zero and the default.
 */
namespace Torronix.ApciPlus.Uwa0020;

public enum UwaRs232FlowCtrl
{
    RS232_FLOWCTRL_NONE = 0,
    RS232_FLOWCTRL_XON_XOFF = 1,
    RS232_FLOWCTRL_HW = 2
}
