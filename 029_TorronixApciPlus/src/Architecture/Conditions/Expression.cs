using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

using Torronix.ApciPlus.Error;

namespace Torronix.ApciPlus.Architecture.Conditions
{
    #region Expression

    /// <summary>
    /// HasParentheses only affects ToString. ExportError decides whether Evaluate rethrows
    /// evaluation errors or returns null.
    /// </summary>
    [Serializable]
    internal abstract class BaseExpression : IExpression, IBaseExpression
    {
        protected bool hasParentheses;

        protected bool exportError;

        /// <summary>
        /// Creates a new instance of the Expression class.
        /// </summary>
        protected BaseExpression()
        {
            hasParentheses = false;
            exportError = false;
        }

        #region Implementation of IBaseExpression

        public bool HasParentheses
        {
            get { return hasParentheses; }
            set { hasParentheses = value; }
        }

        public bool ExportError
        {
            get { return exportError; }
            set { exportError = value; }
        }

        #endregion Implementation of IBaseExpression

        #region Implementation of IExpression

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="context">The context in which the expression
        /// will be evaluated, or null if no context should be
        /// used.</param>
        /// <returns>The result of the evaluation.</returns>
        public abstract object Evaluate(IEvaluationContext context);

        /// <summary>
        /// Evaluates the expression, optionally letting evaluation errors through.
        /// </summary>
        /// <param name="context">The context in which the expression will be evaluated.</param>
        /// <param name="exportError">True to rethrow evaluation errors, false to return null instead.</param>
        /// <returns>The result of the evaluation.</returns>
        public object Evaluate(IEvaluationContext context, bool exportError)
        {
            // The flag is kept on the instance, so it also applies to later single-argument
            // Evaluate calls.
            this.exportError = exportError;
            return this.Evaluate(context);
        }

        #endregion Implementation of IExpression
        #region Methods

        /// <summary>
        /// Wraps the expression text in parentheses when the expression has them.
        /// </summary>
        /// <param name="expression">The expression text.</param>
        /// <returns>The expression text, in parentheses if needed.</returns>
        protected string ToString(string expression)
        {
            // Parentheses come from the parsed text, not from precedence, so ToString reproduces
            // the grouping that was written.
            if (hasParentheses)
            {
                return "(" + expression + ")";
            }
            else
            {
                return expression;
            }
        }
        #endregion Methods
    }

    /// <summary>
    /// Represents primitive instances of objects in an expression.
    /// </summary>
    [Serializable]
    internal sealed class PrimitiveExpression : BaseExpression, IPrimitiveExpression
    {
        /// <summary>
        /// The value of this expression.
        /// </summary>
        private object value;

        private bool isHex;

        /// <summary>
        /// Creates a new instance of the PrimitiveExpression.
        /// </summary>
        /// <param name="value">The primitive value.</param>
        public PrimitiveExpression(object value)
        {
            this.value = value;
            this.isHex = false;
        }

        /// <summary>
        /// Creates a new instance of the PrimitiveExpression.
        /// </summary>
        /// <param name="value">The primitive value.</param>
        /// <param name="isHex">True if the value is hexadecimal, false otherwise.</param>
        public PrimitiveExpression(object value, bool isHex)
        {
            this.value = value;
            this.isHex = isHex;
        }

        #region Implementation of IPrimitiveExpression

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="context">The context in which the expression
        /// will be evaluated, or null if no context should be
        /// used.</param>
        /// <returns>The result of the evaluation.</returns>
        public override object Evaluate(IEvaluationContext context)
        {
            // Enum values are returned as Int64 so they compare like the enum values that context
            // variables return.
            if (this.value != null && this.value.GetType().IsEnum)
            {
                return Convert.ToInt64(this.value);
            }

            return this.value;
        }
        #endregion
        #region Overrides

        /// <summary>
        /// Converts the instance to its string representation.
        /// </summary>
        /// <returns>The string representation of the instance.</returns>
        public override string ToString()
        {
            string exp = "null";
            if (value != null)
            {
                // Strings are written in single quotes. Any other value is written as plain text,
                // or with the "0x" prefix when it was written in hex.
                if (value is string)
                {
                    exp = string.Format("'{0}'", value);
                }
                else
                {
                    if (isHex)
                    {
                        // Example: 26 with isHex prints as "0x1A".
                        exp = string.Format("0x{0:X}", value);
                    }
                    else
                    {
                        exp = string.Format("{0}", value);
                    }
                }
            }
            return ToString(exp);
        }

        #endregion Overrides
        public object Value
        {
            get { return value; }
        }

        public bool IsHex
        {
            get { return isHex; }
        }
    }

    /// <summary>
    /// Represents a variable in an expression.
    /// </summary>
    [Serializable]
    internal sealed class VariableExpression : BaseExpression, IVariableExpression
    {
        /// <summary>
        /// The variable this expression represents.
        /// </summary>
        private string variable;

        /// <summary>
        /// Creates a new instance of the VariableExpression class.
        /// </summary>
        /// <param name="variable">The name of the variable this expression represents.</param>
        public VariableExpression(string variable)
        {
            // A null name is stored as an empty string, so ToString never returns null here.
            this.variable = variable != null ? variable : "";
        }

        #region Implementation of IVariableExpression

        /// <summary>
        /// Gets the variable name of this expression.
        /// </summary>
        public string Variable
        {
            get { return variable; }
        }

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="context">The context in which the expression
        /// will be evaluated, or null if no context should be
        /// used.</param>
        /// <returns>The result of the evaluation.</returns>
        public override object Evaluate(IEvaluationContext context)
        {
            // Without a context every variable reads as null.
            if (context == null)
            {
                return null;
            }
            else
            {
                return context.GetValue(this.variable);
            }
        }

        #endregion Implementation of IVariableExpression

        #region Overrides

        /// <summary>
        /// Converts the instance to its string representation.
        /// </summary>
        /// <returns>The string representation of the instance.</returns>
        public override string ToString()
        {
            return ToString(variable);
        }

        #endregion Overrides
    }

    /// <summary>
    /// Represents a unary operation in an expression.
    /// </summary>
    [Serializable]
    internal sealed class UnaryExpression : BaseExpression, IUnaryExpression
    {
        /// <summary>
        /// The operand of the operator.
        /// </summary>
        private IExpression operand;

        /// <summary>
        /// The unary operator.
        /// </summary>
        private UnaryOperator op;

        /// <summary>
        /// Creates a new instance of the UnaryExpression class.
        /// </summary>
        /// <param name="op">The unary operator.</param>
        /// <param name="operand">The operand.</param>
        public UnaryExpression(UnaryOperator op, IExpression operand)
        {
            this.op = op;
            this.operand = operand;
        }

        #region Implementation of IUnaryExpression

        /// <summary>
        /// Gets the operand of the unary operation.
        /// </summary>
        public IBaseExpression Operand
        {
            get { return this.operand as IBaseExpression; }
        }

        /// <summary>
        /// Gets the operator of the expression.
        /// </summary>
        public UnaryOperator Op
        {
            get { return op; }
        }

        /// <summary>
        /// Evaluates the expression.
        /// </summary>
        /// <param name="context">The context in which the expression
        /// will be evaluated, or null if no context should be
        /// used.</param>
        /// <returns>The result of the evaluation.</returns>
        public override object Evaluate(IEvaluationContext context)
        {
            try
            {
                // The operand inherits this node's ExportError setting, so the whole subtree uses
                // one error mode.
                object temp = this.operand.Evaluate(context, ExportError);

                // "new" is checked before the null test because it works from the operand's text.
                // The operand's evaluated value may well be null.
                if (this.op == UnaryOperator.New)
                {
                    return HandleUnaryOperatorNew(context, temp);
                }

                // For every other operator a null operand gives null.
                if (temp == null)
                {
                    return temp;
                }

                switch (this.op)
                {
                    // Only int, uint, long and ulong are complemented; other types are returned
                    // unchanged. For example, ~5 for an int gives -6.
                    case UnaryOperator.BitwiseComplement:
                        if (temp is uint)
                        {
                            uint val = (uint)temp;
                            temp = ~val;
                        }
                        else if (temp is int)
                        {
                            int val = (int)temp;
                            temp = ~val;
                        }
                        else if (temp is ulong)
                        {
                            ulong val = (ulong)temp;
                            temp = ~val;
                        }
                        else if (temp is long)
                        {
                            long val = (long)temp;
                            temp = ~val;
                        }
                        break;
                    // A non-bool operand is returned unchanged.
                    case UnaryOperator.BooleanNot:
                        if (temp is bool)
                        {
                            bool val = (bool)temp;
                            temp = !val;
                        }
                        break;
                    case UnaryOperator.UnaryMinus:
                        // Decimal, char, bool and non-numeric values pass through unchanged.
                        // UnaryPlus has no case and also returns the operand as is.
                        switch (Convert.GetTypeCode(temp))
                        {
                            case TypeCode.Empty:
                            case TypeCode.Object:
                            case TypeCode.DBNull:
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.Decimal:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                break;
                            case TypeCode.Single:
                            case TypeCode.Double:
                                // Float values go through double and back to their own type.
                                temp = Convert.ChangeType(-Convert.ToDouble(temp), temp.GetType());
                                break;
                            default:
                                // The result is converted back to the operand's type. Negating a
                                // nonzero unsigned value does not fit and ends in the catch.
                                temp = Convert.ChangeType(-Convert.ToInt64(temp), temp.GetType());
                                break;
                        }
                        break;
                    // Only the evaluated value changes. Nothing is written back to the variable
                    // the operand came from.
                    case UnaryOperator.PreIncrement:
                        switch (Convert.GetTypeCode(temp))
                        {
                            case TypeCode.Empty:
                            case TypeCode.Object:
                            case TypeCode.DBNull:
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.Decimal:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                break;
                            case TypeCode.Single:
                            case TypeCode.Double:
                                temp = Convert.ChangeType(Convert.ToDouble(temp) + 1d, temp.GetType());
                                break;
                            default:
                                temp = Convert.ChangeType(Convert.ToInt64(temp) + 1L, temp.GetType());
                                break;
                        }
                        break;
                    case UnaryOperator.PostIncrement:
                        switch (Convert.GetTypeCode(temp))
                        {
                            case TypeCode.Empty:
                            case TypeCode.Object:
                            case TypeCode.DBNull:
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.Decimal:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                break;
                            case TypeCode.Single:
                            case TypeCode.Double:
                                temp = Convert.ChangeType(Convert.ToDouble(temp) + 1d, temp.GetType());
                                return Convert.ChangeType(Convert.ToDouble(temp) - 1d, temp.GetType());
                            default:
                                // The incremented value is computed only to convert it back, so
                                // the original value is returned. At the type's maximum the
                                // conversion overflows, so a byte of 255 ends in the catch
                                // instead.
                                temp = Convert.ChangeType(Convert.ToInt64(temp) + 1L, temp.GetType());
                                return Convert.ChangeType(Convert.ToInt64(temp) - 1L, temp.GetType());
                        }
                        break;
                    case UnaryOperator.PreDecrement:
                        switch (Convert.GetTypeCode(temp))
                        {
                            case TypeCode.Empty:
                            case TypeCode.Object:
                            case TypeCode.DBNull:
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.Decimal:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                break;
                            case TypeCode.Single:
                            case TypeCode.Double:
                                temp = Convert.ChangeType(Convert.ToDouble(temp) - 1d, temp.GetType());
                                break;
                            default:
                                temp = Convert.ChangeType(Convert.ToInt64(temp) - 1L, temp.GetType());
                                break;
                        }
                        break;
                    case UnaryOperator.PostDecrement:
                        switch (Convert.GetTypeCode(temp))
                        {
                            case TypeCode.Empty:
                            case TypeCode.Object:
                            case TypeCode.DBNull:
                            case TypeCode.Boolean:
                            case TypeCode.Char:
                            case TypeCode.Decimal:
                            case TypeCode.DateTime:
                            case TypeCode.String:
                                break;
                            case TypeCode.Single:
                            case TypeCode.Double:
                                temp = Convert.ChangeType(Convert.ToDouble(temp) - 1d, temp.GetType());
                                return Convert.ChangeType(Convert.ToDouble(temp) + 1d, temp.GetType());
                            default:
                                // At the type's minimum the conversion overflows, so a uint of 0
                                // ends in the catch instead of returning 0.
                                temp = Convert.ChangeType(Convert.ToInt64(temp) - 1L, temp.GetType());
                                return Convert.ChangeType(Convert.ToInt64(temp) + 1L, temp.GetType());
                        }
                        break;
                }

                return temp;
            }
            catch (Exception)
            {
                // Returns null unless this expression was evaluated with exportError set.
                if (ExportError)
                {
                    throw;
                }
                return null;
            }
        }

        #endregion Implementation of IUnaryExpression

        /// <summary>
        /// Creates a new instance of the type named by the operand, optionally
        /// followed by a property path that is read from the new instance.
        /// </summary>
        /// <param name="context">The context used to evaluate the constructor arguments.</param>
        /// <param name="value">The evaluated operand.</param>
        /// <returns>The created instance, or the value of the property path on it.</returns>
        [UnconditionalSuppressMessage("NativeAOT", "IL2026", Justification = "Condition expressions reach properties and types by name through reflection")]
        [UnconditionalSuppressMessage("NativeAOT", "IL2072", Justification = "Condition expressions reach properties and types by name through reflection")]
        [UnconditionalSuppressMessage("NativeAOT", "IL2075", Justification = "Condition expressions reach properties and types by name through reflection")]
        private object HandleUnaryOperatorNew(IEvaluationContext context, object value)
        {
            // Works from the operand's text: "Ns.Type(1,2).Prop" gives type "Ns.Type", arguments
            // "1" and "2", and member path "Prop". Text without '(' makes Substring throw, which
            // Evaluate handles.
            string operandText = this.operand.ToString();
            int open = operandText.IndexOf('(');
            int close = operandText.LastIndexOf(')');
            string typeName = operandText.Substring(0, open);
            string memberPath = close != -1 ? operandText.Substring(close + 1) : string.Empty;
            if (memberPath.StartsWith("."))
            {
                memberPath = memberPath.Substring(1);
            }

            // Evaluate the constructor arguments.
            object[] args = null;
            if (open + 1 < close)
            {
                // The argument text is split on every comma, so a single argument cannot contain a
                // comma.
                string[] argTexts = operandText.Substring(open + 1, close - open - 1).Split(',');
                args = new object[argTexts.Length];
                for (int i = 0; i < argTexts.Length; i++)
                {
                    IExpression argExpression = ExpressionParser.Parse(argTexts[i]);
                    args[i] = argExpression != null ? argExpression.Evaluate(context, exportError) : null;
                }
            }

            // Find the type in the loaded assemblies.
            Type type = null;
            // Assembly.GetType needs the namespace-qualified name and returns null when it is not
            // found. The first loaded assembly that resolves the name is used.
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(typeName);
                if (type != null)
                {
                    break;
                }
            }

            if (type != null)
            {
                if (args != null)
                {
                    ConstructorInfo constructor = null;
                    // Takes the first constructor whose parameter count matches and whose
                    // parameters all accept the arguments. Arguments are converted in place, so a
                    // rejected candidate can leave some already converted for the next one.
                    foreach (ConstructorInfo candidate in type.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static))
                    {
                        if (args.Length == candidate.GetParameters().Length)
                        {
                            int position = 0;
                            bool failed = false;
                            foreach (ParameterInfo parameter in candidate.GetParameters())
                            {
                                try
                                {
                                    args[position] = Convert.ChangeType(args[position], parameter.ParameterType);
                                }
                                catch (Exception)
                                {
                                    failed = true;
                                    break;
                                }
                                position++;
                            }
                            if (!failed)
                            {
                                constructor = candidate;
                                break;
                            }
                        }
                    }

                    if (constructor != null)
                    {
                        value = constructor.Invoke(args);
                    }
                }

                // Without arguments this needs an accessible parameterless constructor. When no
                // constructor matched, it is reached only if the operand evaluated to null, and
                // then binds against the arguments as converted so far.
                if (args == null || value == null)
                {
                    value = Activator.CreateInstance(type, args);
                }
            }

            // When no type was found, the member path is read from the operand's evaluated value
            // instead. Enums come back as Int64, and failures come back as null.
            if (value != null && memberPath != null && memberPath != string.Empty)
            {
                value = new BoundContextVariable("tmp", null, memberPath, value).Value;
            }

            return value;
        }

        #region Overrides

        /// <summary>
        /// Converts the instance to its string representation.
        /// </summary>
        /// <returns>The string representation of the instance.</returns>
        public override string ToString()
        {
            // Increment and decrement operators have no symbol here, so their text is the operand
            // alone.
            string symbol = null;
            switch (this.op)
            {
                case UnaryOperator.BitwiseComplement:
                    symbol = "~";
                    break;
                case UnaryOperator.BooleanNot:
                    symbol = "!";
                    break;
                case UnaryOperator.UnaryPlus:
                    symbol = "+";
                    break;
                case UnaryOperator.UnaryMinus:
                    symbol = "-";
                    break;
                case UnaryOperator.New:
                    symbol = "new ";
                    break;
            }
            return ToString(string.Format("{0}{1}", symbol, this.operand.ToString()));
        }

        #endregion Overrides
    }

    #endregion Expression
}
