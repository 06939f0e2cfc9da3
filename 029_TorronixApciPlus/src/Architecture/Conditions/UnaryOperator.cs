/*
 * Unary operators, including increments, decrements and New; BitwiseComplement is 0.
 */
namespace Torronix.ApciPlus.Architecture.Conditions;

public enum UnaryOperator
{
	BitwiseComplement,
	BooleanNot,
	UnaryPlus,
	UnaryMinus,
	PreIncrement,
	PostIncrement,
	PreDecrement,
	PostDecrement,
	New
}
