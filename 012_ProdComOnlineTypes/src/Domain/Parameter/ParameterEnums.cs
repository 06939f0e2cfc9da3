/*
 * AccessModeType numbers WriteOnly 1 and ReadWrite 2, while EditLevelType numbers ReadWrite 1 and
 * WriteOnly 2, so converting one to the other by numeric value swaps them.
 */
namespace ProdComOnline.Types.Domain.Parameter
{
  [Serializable]
  public enum AccessModeType
  {
    ReadOnly,

    WriteOnly,

    ReadWrite,
  }

  public enum EditLevelType : byte
  {
    ReadOnly,

    ReadWrite,

    WriteOnly,
  }

  public enum FormatType : byte
  {
    Numeric,

    String,

    Table,

    Dim1,

    Dim2,

    XAxis,

    YAxis,
  }
}
