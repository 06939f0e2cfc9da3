/*
 * TEA2PLUS module kinds; Invalid is 0, so an unset value reads Invalid.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
	public enum Tea2PlusModuleType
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
}
