/*
 * Expression tree nodes for conditions. Every node records whether it had parentheses. Binary and
 * unary nodes hold nullable operands and an operator, and primitives hold a nullable value with a
 * hex flag.
 */
namespace Torronix.ApciPlus.Architecture.Conditions;

public interface IBaseExpression
{
	bool HasParentheses { get; }
}

public interface IBinaryExpression : IBaseExpression
{
	IBaseExpression? Operand1 { get; }
	IBaseExpression? Operand2 { get; }
	BinaryOperator Op { get; }
}

public interface IPrimitiveExpression : IBaseExpression
{
	object? Value { get; }
	bool IsHex { get; }
}

public interface IUnaryExpression : IBaseExpression
{
	IBaseExpression? Operand { get; }
	UnaryOperator Op { get; }
}

/// <summary>
/// A variable node names one variable; this is the only interface here that is internal.
/// </summary>
interface IVariableExpression : IBaseExpression
{
	string Variable { get; }
}
