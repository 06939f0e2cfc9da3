/*
 * Dictionary from byte keys to security data, also exposed through ILevelSecurityData.
 */
namespace ElvaRo.ApciPlusWrapper.Domain;

public class LevelSecurityData : Dictionary<byte, ISecurityData>, ILevelSecurityData
{
}
