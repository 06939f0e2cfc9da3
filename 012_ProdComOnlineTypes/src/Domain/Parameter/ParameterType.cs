/*
 * Kinds of parameter; AddressParameter is 0 and therefore the default.
 */
namespace ProdComOnline.Types.Domain.Parameter;

[Serializable]
public enum ParameterType
{
  AddressParameter,

  Pid,

  Ppid,
}
