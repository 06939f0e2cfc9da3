using System;
using System.Collections.Generic;
using System.Globalization;
using Torronix.ApciPlus.Tools;

namespace Torronix.ApciPlus.Architecture.Conditions
{
	/// <summary>
	/// Used to parse expressions returning specialized DataExpression objects.
	/// </summary>
	public static class ExpressionParser
	{
        /// <summary>
        /// Holds expression tokens during parsing.
        /// </summary>
        public class ExpressionToken
        {
            /// <summary>
            /// The value of the expression, for example, + and the immediate
            /// NumberAsExpression expression objects created from literal values in the expression.
            /// </summary>
            public string value;

            /// <summary>
            /// To specify the type of the expression object, for example, Operator.
            /// </summary>
            public ExpressionParser.Token token;

            /// <summary>
            /// To keep track of which subexpressions to merge together first, inner parenthesess are merged first.
            /// </summary>
            public int parenthesisLevel;

            /// <summary>
            /// To store the result from merging subexpressions, for example,
            /// two NumberAsExpressionObjects with Operator expression between them.
            /// </summary>
            public IExpression expression;

            /// <summary>
            /// Just for debugging purposes.
            /// </summary>
            /// <returns></returns>
            public override string ToString()
            {
                return this.value + " " + this.token.ToString() + " (" + this.parenthesisLevel.ToString() + ") Precedence: " + this.precedence.ToString();
            }

            /// <summary>
            /// The operator precedence.
            /// </summary>
            public int precedence;
        }

		/// <summary>
		/// Defines which tokens must be merged first.
		/// </summary>
		public enum Token
		{
			/// <summary>
			/// Defines an operator token.
			/// </summary>
			Operator,

			/// <summary>
			/// Defines a literal token.
			/// </summary>
			Literal,

			/// <summary>
			/// Defines an expression token.
			/// </summary>
			Expression
		}

        /// <summary>
        /// Order matters. The tokenizer takes the first entry that prefixes the input, so "!="
        /// comes before "!", "&amp;&amp;" before "&amp;", "||" before "|", and "&lt;=" before
        /// "&lt;". The indexes also line up with primaryPrecedence and binaryOps.
        /// </summary>
        private static string[] operators = new string[] { 
            "+", 
            "-",
            "*",
            "/",
            "!=",
            "~",
            "&&",
            "&",
            "||",
            "|",
            "<=",
            ">=",
            "<",
            "=<",
            ">",
            "=>",
            "==",
            "!",
            "%",
            "=",
            "new"
        };

        /// <summary>
        /// One entry per operator, at the same index. Higher binds tighter: 12 marks unary ~ and !,
        /// 13 marks new, and 0 marks assignment.
        /// </summary>
        private static int[] primaryPrecedence = new int[]{
            10,
            10,
            11,
            11,
            7,
            12,
            3,
            6,
            2,
            4,
            8,
            8,
            8,
            8,
            8,
            8,
            7,
            12,
            11,
            0,
            13
        };

        /// <summary>
        /// This has one entry fewer than operators and is indexed the same way. It is only read for
        /// binary precedences, so the entries at the ~ and ! indexes are never used.
        /// </summary>
        private static BinaryOperator[] binaryOps = new BinaryOperator[]{
            BinaryOperator.Add,
            BinaryOperator.Subtract,
            BinaryOperator.Multiply,
            BinaryOperator.Divide,
            BinaryOperator.NotEquals,
            BinaryOperator.Add,
            BinaryOperator.BooleanAnd,
            BinaryOperator.BitwiseAnd,
            BinaryOperator.BooleanOr,
            BinaryOperator.BitwiseOr,
            BinaryOperator.LessThanOrEqual,
            BinaryOperator.GreaterThanOrEqual,
            BinaryOperator.LessThan,
            BinaryOperator.LessThanOrEqual,
            BinaryOperator.GreaterThan,
            BinaryOperator.GreaterThanOrEqual,
            BinaryOperator.Equals,
            BinaryOperator.Add,
            BinaryOperator.Modulus,
            BinaryOperator.Assignment
        };

        /// <summary>
        /// Parses a string expression and creates an IDataExpression with the root of the expression tree.
        /// </summary>
        /// <param name="expression">The string expression to parse.</param>
        /// <returns>An IDataExpression containing the root expression in the parsed expression tree.</returns>
        public static IBaseExpression ParseExpression(string expression)
        { 
            ApiAuthorizer.Authorize(ClassAuthorization.ExpressionParser);
            // Returns null when the root is not an IBaseExpression.
            return Parse(expression) as IBaseExpression;
        }

        /// <summary>
        /// Parses a string expression and creates an IDataExpression with the root of the expression tree.
        /// </summary>
        /// <param name="expression">The string expression to parse.</param>
        /// <returns>An IDataExpression containing the root expression in the parsed expression tree.</returns>
        internal static IExpression Parse(string expression)
        {
            // tokenize the expression string...
            List<ExpressionToken> expressions = Tokenize(expression);

            // Literals become expressions first, so the merge loop only ever combines operators
            // with ready operand expressions.
            foreach (ExpressionToken te in expressions)
            {
                if (te.token == Token.Literal)
                {
                    BuildLiteralExpression(te);
                }
            }

            // merge subexpressions to one complete expression tree...
            while (!ExpressionParsed(expressions))
            {
                BuildSubExpression(expressions);
            }
            // the result of the merge is stored in the ExpressionToken
            // expression object so we only need to worry
            // about getting the root expression and export it.

            if (expressions.Count == 0)
                return new PrimitiveExpression(null);

            return expressions[0].expression;
        }

        private static void BuildLiteralExpression(ExpressionToken t)
        {
            t.token = Token.Expression;

            // is this a function or other non primitive value?
            if (char.IsLetter(t.value[0]) || t.value[0] == '$')
            {
                if (!t.value.ToLower().Equals("true") && !t.value.ToLower().Equals("false") &&
                    !t.value.Equals("new"))
                {
                    t.expression = new VariableExpression(t.value);
                    return;
                }
            }

            // The "new" token keeps a null expression here. The merge step builds the New unary
            // from it.
            if (t.value.Equals("new"))
                return;

            // is this a string?
            if ((t.value[0] == '"' || t.value[0] == '\'') &&
                (t.value[t.value.Length - 1] == t.value[0]))
            {
                t.expression = new PrimitiveExpression(t.value.Substring(1, t.value.Length - 2));
                return;
            }

            // is this the null value?
            if (t.value.Equals("null"))
            {
                t.expression = new PrimitiveExpression(null);
                return;
            }

            // ok, we do have a value here!

            // is this a boolean value?
            if (t.value.ToLower().Equals("true") || t.value.ToLower().Equals("false"))
            {
                t.expression = new PrimitiveExpression(bool.Parse(t.value));
                return;
            }

            bool hex = t.value.StartsWith("0x");
            // A "0x" prefix is cut off before parsing, because HexNumber does not accept it. The
            // PrimitiveExpression keeps the hex flag.
            NumberStyles style = hex ? NumberStyles.HexNumber : NumberStyles.Integer;

            // is it a number?
            long i;
            if (long.TryParse(hex ? t.value.Trim().Substring(2) : t.value, style, null, out i))
            {
                t.expression = new PrimitiveExpression(i, hex);
                return;
            }

            ulong ui;
            // Values too large for long but within ulong end up here, such as
            // 18446744073709551615.
            if (ulong.TryParse(hex ? t.value.Trim().Substring(2) : t.value, style, null, out ui))
            {
                t.expression = new PrimitiveExpression(ui, hex);
                return;
            }

            double d;
            // The decimal separator is always '.', whatever the current culture.
            if (double.TryParse(t.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out d))
            {
                t.expression = new PrimitiveExpression(d);
                return;
            }

            // the value is not a number nor a string.

            t.expression = new PrimitiveExpression(null);
        }

        /// <summary>
        /// Returns the first contiguous run of tokens at the highest parenthesis level. For
        /// "a*(b+c)" that is the run b, +, c at level 1.
        /// </summary>
        private static List<ExpressionToken> GetDeepestSubExpression(List<ExpressionToken> expressions)
        {
            if (expressions.Count == 0)
            {
                return new List<ExpressionToken>();
            }

            int level = -1;
            int start = -1;

            // find the subexpression with the deepest parenthesis
            for (int i = 0; i < expressions.Count; i++)
            {
                if (expressions[i].parenthesisLevel > level)
                {
                    level = expressions[i].parenthesisLevel;
                    start = i;
                }
            }

            List<ExpressionToken> buff = new List<ExpressionToken>();

            // get the subexpression...
            int j = start;
            while (j < expressions.Count && expressions[j].parenthesisLevel == level)
            {
                buff.Add(expressions[j++]);
            }

            return buff;
        }

        private static void BuildSubExpression(List<ExpressionToken> expressions)
        {
            List<ExpressionToken> buff = GetDeepestSubExpression(expressions);
            List<ExpressionToken> usedTes = new List<ExpressionToken>();
            List<ExpressionToken> usedTes2;

            // sort the expression tokens by operator precedence...
            for (int i = 0; i < buff.Count; i++)
            {
                ExpressionToken te = buff[i];

                if (te.token == Token.Operator && !usedTes.Contains(te))
                {
                    if (te.value.Equals("+") || te.value.Equals("-"))
                    {
                        // A + or - at the start, or right after another operator, is unary and
                        // gets precedence 12.
                        if (i == 0 || buff[i - 1].token == Token.Operator)
                        {
                            te.precedence = 12;
                        }
                        else
                        {
                            te.precedence = ExpressionParser.primaryPrecedence[Array.IndexOf(ExpressionParser.operators, te.value)];
                        }
                    }
                    else
                    {
                        te.precedence = ExpressionParser.primaryPrecedence[Array.IndexOf(ExpressionParser.operators, te.value)];
                    }
                    int k = 0;
                    // This is a stable insertion in descending precedence, so equal binary operators
                    // keep their left-to-right order and become left-associative. Equal unary
                    // operators are ordered right to left, so the inner one is merged first.
                    while (k < usedTes.Count && (usedTes[k].precedence > te.precedence || (usedTes[k].precedence == te.precedence && te.precedence != 12)))
                    {
                        k++;
                    }
                    if (k >= usedTes.Count)
                    {
                        usedTes.Add(te);
                    }
                    else
                    {
                        usedTes.Insert(k, te);
                    }
                }
            }

            usedTes2 = new List<ExpressionToken>();

            // build expression trees from the sorted expression tokens...
            // and store the resulting expression objects...
            foreach (ExpressionToken te in usedTes)
            {
                int i = buff.IndexOf(te); // get the index of the operator expression...

                if (te.precedence == 12)
                {
                    UnaryOperator op = UnaryOperator.BitwiseComplement;
                    if (te.value.Equals("+"))
                        op = UnaryOperator.UnaryPlus;
                    else if (te.value.Equals("-"))
                        op = UnaryOperator.UnaryMinus;
                    else if (te.value.Equals("!"))
                        op = UnaryOperator.BooleanNot;

                    // A unary operator takes the token to its right as operand. That token must
                    // already hold an expression.
                    te.expression = new UnaryExpression(op, (buff[i + 1]).expression);

                    // convert the sorted operator token to expression token and
                    // store the resulting expression.
                    te.token = Token.Expression;

                    // we don't need the operand expression anymore!
                    // (it's stored inside the sorted operator expression)
                    usedTes2.Add(buff[i + 1]);
                }
                else if (te.precedence == 13)
                {
                    if (te.value.Equals("new"))
                    {
                        te.expression = new UnaryExpression(UnaryOperator.New, (buff[i + 1]).expression);

                        // convert the sorted operator token to expression token and
                        // store the resulting expression.
                        te.token = Token.Expression;

                        // we don't need the operand expression anymore!
                        // (it's stored inside the sorted operator expression)
                        usedTes2.Add(buff[i + 1]);
                    }
                }
                else
                {
                    // Binary operators need an operand to the left. With i == 0 there is none and
                    // parsing fails.
                    BinaryOperator bop = ExpressionParser.binaryOps[Array.IndexOf(ExpressionParser.operators, te.value)];

                    if (i > 0)
                    {
                        te.expression = new BinaryExpression((buff[i - 1]).expression, bop, (buff[i + 1]).expression);

                        // convert the sorted operator token to expression token and
                        // store the resulting expression.
                        te.token = Token.Expression;

                        // we don't need the operand expressions anymore!
                        // (they're stored inside the sorted operator expression)
                        usedTes2.Add(buff[i - 1]);
                        usedTes2.Add(buff[i + 1]);
                    }
                    else
                    {
                        throw new Exception("Parse Error! Missing left operand!");
                    }
                }

                // Get rid of the expression tokens used to build other expressions...
                expressions.RemoveAll(usedTes2.Contains);
                buff.RemoveAll(usedTes2.Contains);
                usedTes2.Clear();
            }

            // if theres only one expression token left, then we
            // should merge it (check it for: parentheses...)

            if (buff.Count == 1)
            {
                // A single remaining token is lowered one level, so the next pass merges it with
                // the enclosing group.
                if (buff[0].expression != null && buff[0].parenthesisLevel > 0)
                {
                    ((BaseExpression)buff[0].expression).HasParentheses = true;
                }

                buff[0].parenthesisLevel--;
            }
        }

        /// <summary>
        /// Returns true if a list of ExpressionToken has been parsed and is
        /// represented as a tree structure. A non parsed list of ExpressionToken
        /// has all expression objects in the tokens == null.
        /// </summary>
        /// <param name="expressions">The expressions to check</param>
        /// <returns>True if the expressions have been parsed.</returns>
        private static bool ExpressionParsed(List<ExpressionToken> expressions)
        {
            // Fewer than two tokens always means the parse is done, even when that token holds no
            // expression.
            if (expressions.Count < 2)
            {
                return true;
            }

            // check that all expression objects are != null
            foreach (ExpressionToken te in expressions)
            {
                if (te.expression == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Tokenizes an expression and returns the tokens as a list.
        /// </summary>
        /// <param name="expression">The expression to tokenize.</param>
        /// <returns>List<ExpressionToken> representing the different tokens in the expression.</returns>
        public static List<ExpressionToken> TokenizeExpression(string expression)
		{ 
            ApiAuthorizer.Authorize(ClassAuthorization.ExpressionParser);
            return Tokenize(expression);
        }

        /// <summary>
        /// Splits an expression string into tokens.
        /// </summary>
        /// <param name="expression">The expression to tokenize.</param>
        /// <returns>Ordered list of expression tokens.</returns>
        private static List<ExpressionToken> Tokenize(string expression)
        {
            List<ExpressionToken> expressions = new List<ExpressionToken>();

            int start = -1;
            int i = 0;
            int level = 0;

            ExpressionToken expressionToken = new ExpressionToken();

            bool stringLiteralStarted = false;
            int functionLevel = 0;

            while (i < expression.Length)
            {
                int opIndex = -1;

                for (int j = 0; j < ExpressionParser.operators.Length; j++)
                {
                    // This checks operator prefixes at every position. The "new" keyword only
                    // counts when it stands as a whole word.
                    if (expression.Substring(i).StartsWith(ExpressionParser.operators[j]) &&
                        !(ExpressionParser.operators[j] == "new" && (start > -1 || (i + 3 < expression.Length && (char.IsLetterOrDigit(expression[i + 3]) || expression[i + 3] == '_' || expression[i + 3] == '$')))))
                    {
                        opIndex = j;
                        break;
                    }
                }

                // recognize operator expression...
                if (opIndex > -1 && !stringLiteralStarted && functionLevel == 0)
                {
                    if (start > -1)
                    {
                        // flush any literal expression token before we recognize an operator.
                        expressionToken.token = Token.Literal;
                        expressionToken.value = expression.Substring(start, i - start);
                        expressionToken.parenthesisLevel = level;
                        expressions.Add(expressionToken);

                        expressionToken = new ExpressionToken();
                        start = -1;
                        functionLevel = 0;
                        stringLiteralStarted = false;
                    }

                    expressionToken.token = Token.Operator;
                    expressionToken.value = operators[opIndex];
                    expressionToken.parenthesisLevel = level;

                    expressions.Add(expressionToken);

                    i += expressionToken.value.Length;

                    expressionToken = new ExpressionToken();
                }
                else
                {
                    int spaceCount = 0;
                    while (i < expression.Length && expression[i] == ' ' && !stringLiteralStarted && functionLevel == 0)
                    {
                        i++;
                        spaceCount++;
                    }

                    if (spaceCount > 0)
                    {
                        if (start > -1)
                        {
                            expressionToken.token = Token.Literal;
                            expressionToken.value = expression.Substring(start, i - spaceCount - start);
                            expressionToken.parenthesisLevel = level;

                            expressions.Add(expressionToken);

                            expressionToken = new ExpressionToken();
                            start = -1;
                            functionLevel = 0;
                            stringLiteralStarted = false;
                        }
                    }
                    else if (expression[i] == '(' && !stringLiteralStarted) // ignore parentheses inside string literals...
                    {
                        // A '(' right after literal text starts a function call. Its arguments
                        // stay inside the literal text.
                        if (start > -1) // function detected...
                        {
                            functionLevel++; // increase the function level...
                            i++; // just leave the parentheses in the expression string...
                        }
                        else
                        {

                            // increase the parenthesis count...
                            level++;

                            i++;
                        }
                    }
                    else if (expression[i] == ')' && !stringLiteralStarted) // ignore parentheses inside string literals...
                    {
                        if (start > -1 && functionLevel > 0) // function detected...
                        {
                            functionLevel--; // decrease the function level...
                            i++; // just leave the parentheses in the expression string...
                        }
                        else
                        {
                            if (start > -1) // flush any left over characters...
                            {
                                expressionToken.token = Token.Literal;
                                expressionToken.value = expression.Substring(start, i - start);
                                expressionToken.parenthesisLevel = level;

                                expressions.Add(expressionToken);

                                expressionToken = new ExpressionToken();
                                start = -1;
                                functionLevel = 0;
                                stringLiteralStarted = false;
                            }

                            level--;

                            if (level < 0)
                            {
                                // Unbalanced parentheses throw here instead of producing a partial
                                // tree.
                                throw new Exception("Parse Error! Too many right parenteses!");
                            }

                            i++;
                        }
                    }
                    else
                    {
                        if (expression[i] == '\'' || expression[i] == '"')
                        {
                            // Quotes toggle string mode only outside function calls. The text
                            // stays in the literal together with its quotes.
                            if (functionLevel == 0)
                                stringLiteralStarted = !stringLiteralStarted;
                        }

                        if (start == -1)
                        {
                            start = i;
                        }

                        i++;
                    }
                }
            }
            // flush any left over characters...
            if (start > -1)
            {
                expressionToken.token = Token.Literal;
                expressionToken.value = expression.Substring(start, i - start);
                expressionToken.parenthesisLevel = level;
                expressions.Add(expressionToken);
            }

            // Open parentheses left at the end, including an unclosed function call, are an error.
            if (level > 0 || functionLevel > 0)
            {
                throw new Exception("Parse Error! Too many left parenteses!");
            }

            return expressions;
        }
    }
}
