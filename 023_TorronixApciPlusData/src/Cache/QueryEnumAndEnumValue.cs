namespace Torronix.ApciPlus.Data.Cache;

/// <summary>
/// An enum joined with one of its values (CacheContext.VerifyAllEnums).
/// </summary>
internal class QueryEnumAndEnumValue
{
	public string GlobalId { get; set; } = null!;
	public byte DataSize { get; set; }
	public uint EnumCaptionId { get; set; }
	public string EnumDefaultCaption { get; set; } = null!;
	public ulong Value { get; set; }
	public uint ValueCaptionId { get; set; }
	public string ValueDefaultCaption { get; set; } = null!;
	public string ValueIdentifier { get; set; } = null!;
}
