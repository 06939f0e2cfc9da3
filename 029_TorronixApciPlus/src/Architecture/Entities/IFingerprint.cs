/*
 * Raw fingerprint bytes plus a settable tester identity and date.
 */
using System;

namespace Torronix.ApciPlus.Architecture.Entities;

public interface IFingerprint
{
	byte[] Data { get; }
	string? TesterIdentity { get; set; }
	DateTime Date { get; set; }
}
