/*
 * Kinds of module; Invalid is 0, so an unset ModuleType reads as Invalid.
 */
namespace ProdComOnline.Types.Domain.Module;

public enum ModuleType
{
  Invalid = 0,

  MainHW = 1,

  SubHW = 2,

  PBL = 3,

  SBL = 4,

  MSW = 5,

  CSW = 6,

  Data = 7,

  DataPatch = 8,
}
