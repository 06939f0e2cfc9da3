/*
 * Kinds of ISO 15765 receive events, numbered 0 to 3.
 */
namespace Torronix.ApciPlus.Rp1210
{
    public enum Iso15765IndicationStatus { ActualMessage, Confirm, FirstFrame, RxErrorIndication }
}
