namespace Torronix.ApciPlus.Data;

/// <summary>
/// The RSA key that the database holds for one security level of a main software (modulus and exponent).
/// </summary>
internal class PrivateKey
{
	public PrivateKey(byte[] modulus, byte[] exponent)
	{
		Modulus = modulus;
		Exponent = exponent;
	}

	public byte[] Modulus { get; }
	public byte[] Exponent { get; }
}
