/*
 * RP1210 API functions numbered 0 to 9; leading zeros such as 08 are plain decimal in C#.
 */
namespace ElvaRo.ApciPlusWrapper.Domain
{
	public enum Rp1210Function
	{
		ClientConnect = 00,
		ClientDisconnect = 01,
		ReadVersion = 02,
		ReadDetailedVersion = 03,
		GetHardwareStatus = 04,
		SendMessage = 05,
		ReadMessage = 06,
		SendCommand = 07,
		GetErrorMsg = 08,
		GetLastErrorMsg = 09,
	}
}
