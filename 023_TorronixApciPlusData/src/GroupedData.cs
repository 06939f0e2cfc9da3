/*
 * Serializable pair of an unsigned group id and a raw byte payload, which is null until assigned.
 */
using System;

namespace Torronix.ApciPlus.Data;

[Serializable]
public class GroupedData
{
	public uint GroupId { get; set; }
	public byte[] Data { get; set; } = null!;
}
