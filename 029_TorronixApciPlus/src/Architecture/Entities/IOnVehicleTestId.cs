/*
 * A test is identified by a string code.
 */
namespace Torronix.ApciPlus.Architecture.Entities;

public interface IOnVehicleTestId
{
	string Code { get; }
}
