/*
 * How a test binds to an ECU: MSW, test code, RID, byte order, access level and estimated time.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
	/// <summary>
	/// OVT Binding info.
	/// </summary>
	public interface ITestBinding
	{
		string Msw { get; }
		string TestCode { get; }
		ushort Rid { get; }
		bool IsBigEndian { get; }
		byte AccessLevel { get; }
		ulong EstimatedTime { get; }
	}
}
