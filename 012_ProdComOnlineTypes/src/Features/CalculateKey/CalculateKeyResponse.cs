/*
 * Carries the key computed for a calculate-key request. Under base equality, Key is compared
 * element by element.
 */
using ProdComOnline.Types.Infrastructure;

namespace ProdComOnline.Types.Features.CalculateKey;

public class CalculateKeyResponse :
	ValueObjectBase<CalculateKeyResponse, ICalculateKeyResponse, IResponse>, ICalculateKeyResponse
{
	public CalculateKeyResponse()
	{
	}

	public CalculateKeyResponse(byte[] key)
	{
		this.Key = key;
	}

	public RequestType Type => RequestType.CalculateKey;

	public byte[] Key { get; set; }
}
