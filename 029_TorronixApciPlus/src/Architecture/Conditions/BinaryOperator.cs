/*
 * Binary operators for arithmetic, bitwise, boolean, comparison and assignment; Add is 0 and so
 * the default.
 */
namespace Torronix.ApciPlus.Architecture.Conditions;

public enum BinaryOperator
{
	Add,
	BitwiseAnd,
	BitwiseOr,
	BooleanAnd,
	BooleanOr,
	Divide,
	GreaterThan,
	GreaterThanOrEqual,
	Equals,
	NotEquals,
	LessThan,
	LessThanOrEqual,
	Modulus,
	Multiply,
	Subtract,
	Assignment
}
