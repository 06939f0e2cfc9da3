/*
 * Database open modes, numbered implicitly from zero in declaration order.
 */
namespace Torronix.ApciPlus.Data
{
	public enum DbOpenType
	{
		/// <summary>
		/// Value 0, so Db7, Online and Patch become 1, 2 and 3.
		/// </summary>
		DummyInTests = 0,
		Db7,
		Online,
		Patch
	}
}
