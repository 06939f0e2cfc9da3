/*
 * Names the DTC formats, whose members take implicit values 0 through 3.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public enum DtcFormat
{
    Iso150316,
    Iso142291,
    SaeJ193973,
    Iso119924
}
