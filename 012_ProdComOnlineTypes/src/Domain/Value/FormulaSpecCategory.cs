/*
 * Formula categories; Identical is 0, so it is the default value.
 */
namespace ProdComOnline.Types.Domain.Value
{
  [Serializable]
  public enum FormulaSpecCategory
  {
    Identical,
    Linear,
    Rational,
  }
}
