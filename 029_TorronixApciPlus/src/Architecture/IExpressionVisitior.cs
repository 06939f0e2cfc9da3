/*
 * Visitor over filter expression trees, typed by the filter kind it works on.
 */
using Torronix.ApciPlus.Architecture.Conditions;

namespace Torronix.ApciPlus.Architecture;

public interface IExpressionVisitior<I> where I : IFilter
{
	/// <summary>
	/// Binary and unary nodes get both Visit and EndVisit, so a visitor gets one call on entering
	/// and one on leaving them; single expressions and constants get only Visit.
	/// </summary>
	void Visit(BinaryExpression<I> node);
	void EndVisit(BinaryExpression<I> node);

	void EndVisit(UnaryExpression<I> node);
	void Visit(SingleExpression<I> node);
	void Visit(TrueConstant<I> node);
	void Visit(FalseConstant<I> node);
	void Visit(UnaryExpression<I> node);
}
