/*
 * Flags for how a parameter is read or written; 0 means no access, and 3 means both address and
 * DID access.
 */
namespace ProdComOnline.Types.Domain.Parameter;

[Serializable]
[Flags]
public enum ParameterAccessType
{
  NoAccess = 0,

  AddressParameter = 1,

  DidParameter = 2,
}
