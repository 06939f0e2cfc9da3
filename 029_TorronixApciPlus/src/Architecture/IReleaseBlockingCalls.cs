/*
 * Internal hook with a single Release call.
 */
namespace Torronix.ApciPlus.Architecture;

interface IReleaseBlockingCalls
{
	void Release();
}
