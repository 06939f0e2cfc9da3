/*
 * Evaluates to a nullable object; the overload adds an exportError switch.
 */
namespace Torronix.ApciPlus.Architecture.Conditions;

public interface IExpression
{
	object? Evaluate(IEvaluationContext context);

	object? Evaluate(IEvaluationContext context, bool exportError);
}
