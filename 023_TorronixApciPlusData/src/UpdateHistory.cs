using Torronix.ApciPlus.Data.Entities;
namespace Torronix.ApciPlus.Data;

/// <summary>
/// The updates applied to the database, in the order given.
/// </summary>
public class UpdateHistory
{
	public UpdateHistory(List<UpdateInfo> updates)
	{
		Updates = updates.Select(u => new UpdateInformation(u)).ToList();
	}

	public List<UpdateInformation> Updates { get; }
}
