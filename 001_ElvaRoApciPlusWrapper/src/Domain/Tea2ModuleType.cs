/*
 * TEA2 module kinds covering main, sub and boot variants, numbered 0 to 9.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
    public enum Tea2ModuleType
    {
        subHW = 0,
        subSW = 1,
        subDst = 2,
        bootSw = 3,
        CSW = 4,
        subCSW = 5,
        HW = 6,
        MSW = 7,
        DS1 = 8,
        DS2 = 9,
    }
}
