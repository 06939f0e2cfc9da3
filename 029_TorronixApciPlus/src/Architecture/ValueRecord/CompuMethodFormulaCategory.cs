/*
 * Categories of computation method formula: identical, linear or rational.
 */
namespace Torronix.ApciPlus.Architecture.ValueRecord;

public enum CompuMethodFormulaCategory
{
    Identical,
    Linear,
    Rational
}
