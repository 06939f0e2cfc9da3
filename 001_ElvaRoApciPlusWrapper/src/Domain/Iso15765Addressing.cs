/*
 * ISO 15765 addressing schemes, named by standard part, addressing mode and identifier width (11
 * or 29 bits).
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
	public enum Iso15765Addressing
	{
		Iso157652NormalFixedAddressing29Bits = 0,
		Iso157652NormalAddressing29Bits = 1,
		Iso157652NormalAddressing11Bits = 2,
		Iso157652ExtendedAddressing29Bits = 3,
		Iso157652ExtendedAddressing11Bits = 4,
		Iso157652MixedAddressing29Bits = 5,
		Iso157652MixedAddressing11Bits = 6,
		Iso157653NormalAddressing29Bits = 7
	}
}
