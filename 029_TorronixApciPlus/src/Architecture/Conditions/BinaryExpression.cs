using System;
using Torronix.ApciPlus.Architecture.Commands;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Architecture.Conditions
{
	/// <summary>
	/// Represents a binary operation to be applied to two conditions.
	/// </summary>
	[Serializable]
	internal sealed class BinaryExpression : BaseExpression, IBinaryExpression
	{
		private IExpression operand1;
		private IExpression operand2;
		private BinaryOperator op;

		/// <summary>
		/// Gets the first operand in the binary operation.
		/// </summary>
		public IBaseExpression Operand1
		{
			// Returns null when the operand is not an IBaseExpression, since the field only needs
			// to be an IExpression.
			get { return operand1 as IBaseExpression; }
		}
		/// <summary>
		/// Gets the second operand in the binary operation.
		/// </summary>
		public IBaseExpression Operand2
		{
			get { return operand2 as IBaseExpression; }
		}

		/// <summary>
		/// Gets the binary operator to apply.
		/// </summary>
		public BinaryOperator Op
		{
			get { return op; }
		}

		/// <summary>
		/// Constructs a new BinaryExpression.
		/// </summary>
		/// <param name="operand1">First operand.</param>
		/// <param name="op">The binary operator to apply on the operands.</param>
		/// <param name="operand2">Second operand.</param>
		public BinaryExpression(IExpression operand1, BinaryOperator op, IExpression operand2)
		{
			this.operand1 = operand1;
			this.op = op;
			this.operand2 = operand2;
		}

		/// <summary>
		/// Returns the value of the expression in a given context.
		/// Values from the context are copied into the expression so calling
		/// this method again with a new context will not update the value if
		/// they have changed in the context.
		/// </summary>
		/// <param name="context">Context to evaluate in.</param>
		/// <returns>The value of the evaluated expression.</returns>
		public override object Evaluate(IEvaluationContext context)
		{
			object operandValue1, operandValue2;

			try
			{
				// Both operands are evaluated before the operator is checked, so side effects in
				// either one, such as a nested assignment, always happen, even for && and ||.
				operandValue1 = operand1.Evaluate(context, exportError);
				operandValue2 = operand2.Evaluate(context, exportError);

				object evaluatedValue = null;

				// == and != can be performed on null-values
				// so the equals operator cannot be included below with the rest of the
				// operators in this check since this check performs a comparison
				// between two objects to see if they contain the same data.
				if ((op == BinaryOperator.Equals && (operandValue1 == null || operandValue2 == null)) ||
					(op == BinaryOperator.NotEquals && (operandValue1 == null || operandValue2 == null)))
				{
					if (op == BinaryOperator.Equals)
						return operandValue1 == operandValue2;

					// Here at least one side is null, so reference equality holds only when both
					// are null.
					return !(operandValue1 == operandValue2);
				}

				// all other operators can't deal with null
				if (op != BinaryOperator.Assignment && (operandValue1 == null || operandValue2 == null))
					return null;

				switch (op)
				{
					#region Add

					case BinaryOperator.Add:
						// The type of the first operand picks the arithmetic, and the result is
						// converted back to that type. For example, a byte 200 plus 100 is summed
						// as a long 300, and ChangeType then throws an OverflowException, which
						// the outer catch handles.
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Decimal:
								// addition is undefined for the following
								// types.
								break;
							case TypeCode.Char:
								// Adding two chars gives their int code sum, not a string.
								evaluatedValue = (char)operandValue1 + (char)operandValue2;
								break;
							case TypeCode.DateTime:
								if (operandValue2 is TimeSpan)
								{
									TimeSpan timeOp = (TimeSpan)operandValue2;
									evaluatedValue = ((DateTime)operandValue1).Add(timeOp);
								}
								else if (operandValue2 is long)
								{
									long valueOp = (long)operandValue2;
									evaluatedValue = ((DateTime)operandValue1).AddTicks(valueOp);
								}
								break;
							case TypeCode.Single:
							case TypeCode.Double:
								// The sum is done in double and cast back, so a float operand
								// keeps float precision in the result.
								evaluatedValue = Convert.ChangeType(Convert.ToDouble(operandValue1) + Convert.ToDouble(operandValue2), operandValue1.GetType());
								break;
							case TypeCode.String:
								evaluatedValue = operandValue1.ToString() + operandValue2.ToString();
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								// A ulong operand above long.MaxValue throws in ToInt64, so the
								// expression gives null unless ExportError is set.
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) + Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion Add

					#region BitwiseAnd

					case BinaryOperator.BitwiseAnd:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
							case TypeCode.DateTime:
							case TypeCode.String:
								// bitwise operations are undefined for
								// non integral types.
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) & Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion BitwiseAnd

					#region BitwiseOr

					case BinaryOperator.BitwiseOr:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
							case TypeCode.DateTime:
							case TypeCode.String:
								// bitwise operations are undefined for
								// non integral types.
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) | Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion BitwiseOr

					#region BooleanAnd

					case BinaryOperator.BooleanAnd:
						// Only the first operand's type is checked. A non-boolean second operand
						// fails in ToBoolean and goes to the catch.
						if (Convert.GetTypeCode(operandValue1) == TypeCode.Boolean)
							evaluatedValue = Convert.ToBoolean(operandValue1) && Convert.ToBoolean(operandValue2);
						break;

					#endregion BooleanAnd

					#region BooleanOr

					case BinaryOperator.BooleanOr:
						if (Convert.GetTypeCode(operandValue1) == TypeCode.Boolean)
							evaluatedValue = Convert.ToBoolean(operandValue1) || Convert.ToBoolean(operandValue2);
						break;

					#endregion BooleanOr

					#region Divide

					case BinaryOperator.Divide:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Decimal:
							case TypeCode.DateTime:
							case TypeCode.String:
								// division is undefined for
								// these types.
								break;
							case TypeCode.Single:
							case TypeCode.Double:
								evaluatedValue = Convert.ChangeType(Convert.ToDouble(operandValue1) / Convert.ToDouble(operandValue2), operandValue1.GetType());
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								// Integer division truncates toward zero: 7 / 2 gives 3. A zero
								// divisor throws and goes to the catch.
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) / Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion Divide

					#region GreaterThan

					case BinaryOperator.GreaterThan:
						IComparable comp = operandValue1 as IComparable;
						if (comp != null)
							return comp.CompareTo(Convert.ChangeType(operandValue2, comp.GetType())) > 0;	// net standard 1.3 requires change type
						break;

					#endregion GreaterThan

					#region GreaterThanOrEqual

					case BinaryOperator.GreaterThanOrEqual:
						IComparable comp2 = operandValue1 as IComparable;
						if (comp2 != null)
							return comp2.CompareTo(Convert.ChangeType(operandValue2, comp2.GetType())) >= 0;	// net standard 1.3 requires change type
						break;

					#endregion GreaterThanOrEqual

					#region Equals

					case BinaryOperator.Equals:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
								// Comparing after conversion to the left's type lets a long 1
								// equal a double 1.0 when the double is on the left.
								evaluatedValue = ((IComparable)operandValue1).CompareTo(Convert.ChangeType(operandValue2, operandValue1.GetType())) == 0;	// net standard 1.3 requires change type
								break;
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.DateTime:
								// Object and DateTime use Equals without any conversion, so the
								// two runtime types must match.
								evaluatedValue = operandValue1.Equals(operandValue2);
								break;
							case TypeCode.String:
								// A string on the left compares with the ToString of the right,
								// which is case-sensitive and culture-free.
								evaluatedValue = (((string)operandValue1).Equals(operandValue2.ToString()));
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								evaluatedValue = ((IComparable)operandValue1).CompareTo(Convert.ChangeType(operandValue2, operandValue1.GetType())) == 0;	// net standard 1.3 requires change type
								break;
						}
						break;

					#endregion Equals

					#region NotEquals

					case BinaryOperator.NotEquals:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
								evaluatedValue = ((IComparable)operandValue1).CompareTo(Convert.ChangeType(operandValue2, operandValue1.GetType())) != 0;	// net standard 1.3 requires change type
								break;
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.DateTime:
								evaluatedValue = !operandValue1.Equals(operandValue2);
								break;
							case TypeCode.String:
								evaluatedValue = !(((string)operandValue1).Equals(operandValue2.ToString()));
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								evaluatedValue = ((IComparable)operandValue1).CompareTo(Convert.ChangeType(operandValue2, operandValue1.GetType())) != 0;	// net standard 1.3 requires change type
								break;
						}
						break;

					#endregion NotEquals

					#region LessThan

					case BinaryOperator.LessThan:
						IComparable comp3 = operandValue1 as IComparable;
						if (comp3 != null)
							return comp3.CompareTo(Convert.ChangeType(operandValue2, comp3.GetType())) < 0;	// net standard 1.3 requires change type
						break;

					#endregion LessThan

					#region LessThanOrEqual

					case BinaryOperator.LessThanOrEqual:
						IComparable comp4 = operandValue1 as IComparable;
						if (comp4 != null)
							return comp4.CompareTo(Convert.ChangeType(operandValue2, comp4.GetType())) <= 0;	// net standard 1.3 requires change type
						break;

					#endregion LessThanOrEqual

					#region Modulus

					case BinaryOperator.Modulus:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
							case TypeCode.DateTime:
							case TypeCode.String:
								// modulus is undefined for
								// these types.
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								// The result takes the sign of the dividend: -7 % 3 gives -1.
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) % Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion Modulus

					#region Multiply

					case BinaryOperator.Multiply:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Char:
							case TypeCode.Decimal:
							case TypeCode.DateTime:
							case TypeCode.String:
								// multiplication is undefined for
								// these types.
								break;
							case TypeCode.Single:
							case TypeCode.Double:
								evaluatedValue = Convert.ChangeType(Convert.ToDouble(operandValue1) * Convert.ToDouble(operandValue2), operandValue1.GetType());
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) * Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion Multiply

					#region Subtract

					case BinaryOperator.Subtract:
						switch (Convert.GetTypeCode(operandValue1))
						{
							case TypeCode.Empty:
							case TypeCode.Object:
							case TypeCode.DBNull:
							case TypeCode.Boolean:
							case TypeCode.Decimal:
							case TypeCode.String:
								// subtraction is undefined for
								// these types.
								break;
							case TypeCode.Char:
								// Subtracting chars gives an int difference, such as 'c' - 'a' =
								// 2.
								evaluatedValue = (char)operandValue1 - (char)operandValue2;
								break;
							case TypeCode.DateTime:
								if (operandValue2 is TimeSpan)
								{
									TimeSpan timeOp = (TimeSpan)operandValue2;
									evaluatedValue = ((DateTime)operandValue1).Subtract(timeOp);
								}
								else if (operandValue2 is long)
								{
									long valueOp = (long)operandValue2;
									evaluatedValue = ((DateTime)operandValue1).AddTicks(-valueOp);
								}
								break;
							case TypeCode.Single:
							case TypeCode.Double:
								evaluatedValue = Convert.ChangeType(Convert.ToDouble(operandValue1) - Convert.ToDouble(operandValue2), operandValue1.GetType());
								break;
							default: // TC_SByte, TC_Int16, TC_Int32, TC_Int64, TC_Byte, TC_UInt16, TC_UInt32, TC_UInt64
								evaluatedValue = Convert.ChangeType(Convert.ToInt64(operandValue1) - Convert.ToInt64(operandValue2), operandValue1.GetType());
								break;
						}
						break;

					#endregion Subtract

					#region Assignment

					case BinaryOperator.Assignment:
						// Only a variable on the left can be assigned. Any other target yields
						// null and stores nothing.
						if (operand1 is VariableExpression)
						{
							string variableName = operand1.ToString();

							try
							{
								// SetValue returning false, or throwing, means the variable does
								// not exist in the context, so a constant variable is added
								// instead.
								if (!context.SetValue(variableName, operandValue2))
								{
									context.Add(new ConstantContextVariable(variableName, operandValue2));
								}
							}
							catch (Exception)
							{
								context.Add(new ConstantContextVariable(variableName, operandValue2));
							}
							// The assigned value is also the value of the expression, so a = 5
							// evaluates to 5.
							evaluatedValue = operandValue2;
						}
						else
							return null;
						break;

					#endregion Assignment

					default:
						break;
				}

				return evaluatedValue;
			}
			catch (Exception)
			{
				// Any failure, such as an overflow, a bad cast or a division by zero, becomes null
				// unless ExportError asks for the exception.
				if (ExportError)
					throw;
				return null;
			}
		}

		/// <summary>
		/// Returns the string representation of this condition. The evaluation
		/// of the DataExpressions these conditions consist of will produce
		/// these return values in the Evaluate method.
		/// </summary>
		/// <returns>The string representation of this condition.</returns>
		public override string ToString()
		{
			string operatorStr = null;

			switch (op)
			{
				case BinaryOperator.Add:
					operatorStr = "+";
					break;
				case BinaryOperator.BitwiseAnd:
					operatorStr = "&";
					break;
				case BinaryOperator.BitwiseOr:
					operatorStr = "|";
					break;
				case BinaryOperator.BooleanAnd:
					operatorStr = "&&";
					break;
				case BinaryOperator.BooleanOr:
					operatorStr = "||";
					break;
				case BinaryOperator.Divide:
					operatorStr = "/";
					break;
				case BinaryOperator.GreaterThan:
					operatorStr = ">";
					break;
				case BinaryOperator.GreaterThanOrEqual:
					operatorStr = ">=";
					break;
				case BinaryOperator.Equals:
					operatorStr = "==";
					break;
				case BinaryOperator.NotEquals:
					operatorStr = "!=";
					break;
				case BinaryOperator.LessThan:
					operatorStr = "<";
					break;
				case BinaryOperator.LessThanOrEqual:
					operatorStr = "<=";
					break;
				case BinaryOperator.Modulus:
					operatorStr = "%";
					break;
				case BinaryOperator.Multiply:
					operatorStr = "*";
					break;
				case BinaryOperator.Subtract:
					operatorStr = "-";
					break;
				case BinaryOperator.Assignment:
					operatorStr = "=";
					break;
			}

			// The base ToString gets the "a op b" text, spaced by single blanks.
			return ToString(string.Format("{0} {1} {2}", operand1.ToString(), operatorStr, operand2.ToString()));
		}
	}
}
