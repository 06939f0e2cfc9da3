/*
 * Bits 0 to 2 mark a tool as editable and bits 4 to 6 as visible, with bit 3 unused; OtD editable
 * and visible together give 1 + 16 = 17.
 */
namespace ProdComOnline.Types.Domain.Parameter;

[Serializable]
[Flags]
public enum PresentationFlags
{
  NoFlags,

  OtDToolEditable = 1 << 0,

  DtRToolEditable = 1 << 1,

  PDToolEditable = 1 << 2,

  OtDToolVisible = 1 << 4,

  DtRToolVisible = 1 << 5,

  PDToolVisible = 1 << 6,
}
