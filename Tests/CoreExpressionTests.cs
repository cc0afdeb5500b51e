/*
 * Checks the expression engine in two stages: Parser.Parse turns a string into a tree of Node
 * objects, and NodeEvaluator.Evaluate reduces that tree to a double. The cases pin precedence,
 * associativity, literals, truth values, functions and constants. They also pin which errors Parse
 * raises and which only Evaluate raises, all as DataException.
 */
using System;
using Keysight.STF.Core;
using Keysight.STF.Type;
using Xunit;

namespace Tests
{
    public class CoreExpressionTests
    {
        /// <summary>
        /// Parses and evaluates in one call, so a DataException from either stage reaches the
        /// caller.
        /// </summary>
        private static double Eval(string expression)
        {
            return new NodeEvaluator().Evaluate(new Parser().Parse(expression));
        }

        [Fact]
        public void ComputeStepExpressionEvaluates()
        {
            Assert.Equal(11.0, Eval("1 + 2 * (3 + 2)"));
        }

        /// <summary>
        /// Power groups right and binds tighter than unary minus: 2 ^ 3 ^ 2 is 2 ^ 9 = 512, and -2
        /// ^ 2 is -(2 ^ 2) = -4. Minus and divide group left, so 10 - 4 - 3 is 3.
        /// </summary>
        [Theory]
        [InlineData("2 + 3 * 4", 14.0)]
        [InlineData("10 - 4 - 3", 3.0)]
        [InlineData("12 / 3 / 2", 2.0)]
        [InlineData("2 * 3 ^ 2", 18.0)]
        [InlineData("2 ^ 3 ^ 2", 512.0)]
        [InlineData("-2 ^ 2", -4.0)]
        [InlineData("2 ^ -1", 0.5)]
        [InlineData("3 - -2", 5.0)]
        [InlineData("--3", 3.0)]
        [InlineData("-(1 + 2) * 2", -6.0)]
        public void ArithmeticFollowsPrecedenceAndAssociativity(string expression, double expected)
        {
            Assert.Equal(expected, Eval(expression));
        }

        /// <summary>
        /// Literals are read in the shapes double.ToString writes: exponent forms, a leading dot,
        /// and the words Infinity and NaN.
        /// </summary>
        [Theory]
        [InlineData("1E-05", 1e-05)]
        [InlineData("1.5E+15", 1.5e15)]
        [InlineData("-3.5", -3.5)]
        [InlineData(".5", 0.5)]
        [InlineData("-Infinity", double.NegativeInfinity)]
        [InlineData("NaN", double.NaN)]
        public void NumbersAsDoubleToStringWritesThem(string expression, double expected)
        {
            Assert.Equal(expected, Eval(expression));
        }

        /// <summary>
        /// True is exactly 1 and false 0, and any nonzero operand counts as true (2 &amp;&amp; -3
        /// is 1). &amp;&amp; binds tighter than ||, so 0 &amp;&amp; 1 || 1 is 1. ! binds looser
        /// than ==, so !1 == 2 is !(1 == 2) = 1.
        /// </summary>
        [Theory]
        [InlineData("1 < 2", 1.0)]
        [InlineData("2 <= 1", 0.0)]
        [InlineData("3 > 2", 1.0)]
        [InlineData("2 >= 2", 1.0)]
        [InlineData("0.5 == 0.5", 1.0)]
        [InlineData("1 != 1", 0.0)]
        [InlineData("NaN == NaN", 0.0)]
        [InlineData("1 + 1 == 2", 1.0)]
        [InlineData("(1.0) == 1.0 && (0.0) == 1.0", 0.0)]
        [InlineData("0 && 1 || 1", 1.0)]
        [InlineData("1 || 1 && 0", 1.0)]
        [InlineData("!(1.0)", 0.0)]
        [InlineData("!1 == 2", 1.0)]
        [InlineData("!0 && 5", 1.0)]
        [InlineData("2 && -3", 1.0)]
        public void RelationalAndLogicGiveExactlyOneOrZero(string expression, double expected)
        {
            Assert.Equal(expected, Eval(expression));
        }

        /// <summary>
        /// Function names match without regard to case (MAX), and results are compared to 12
        /// decimal places.
        /// </summary>
        [Theory]
        [InlineData("abs(-2)", 2.0)]
        [InlineData("sqrt(16) + 1", 5.0)]
        [InlineData("log(exp(2))", 2.0)]
        [InlineData("log10(1000)", 3.0)]
        [InlineData("cos(0) - sin(0) + tan(0)", 1.0)]
        [InlineData("round(2.5) + round(-2.5)", 0.0)]
        [InlineData("min(4, 2 + 1, 7)", 3.0)]
        [InlineData("MAX(1, -2)", 1.0)]
        [InlineData("margin(7, 2, 5)", 2.0)]
        [InlineData("margin(1, 2, 5) + margin(3, 2, 5)", 1.0)]
        [InlineData("2 * pi", 2 * Math.PI)]
        [InlineData("e", Math.E)]
        public void FunctionsAndConstants(string expression, double expected)
        {
            Assert.Equal(expected, Eval(expression), 12);
        }

        /// <summary>
        /// Null, empty and blank input all parse to a NilNode that evaluates to 0 instead of
        /// failing.
        /// </summary>
        [Theory]
        [InlineData("")]
        [InlineData("  \t ")]
        [InlineData(null)]
        public void EmptyExpressionIsNilAndZero(string expression)
        {
            Node node = new Parser().Parse(expression);
            Assert.IsType<NilNode>(node);
            Assert.Equal(0.0, new NodeEvaluator().Evaluate(node));
        }

        /// <summary>
        /// Each of these is a syntax error that Parse itself rejects, including a single = or
        /// &amp;, and ! used as an operand of +.
        /// </summary>
        [Theory]
        [InlineData("1 +")]
        [InlineData("(1 + 2")]
        [InlineData("1 2")]
        [InlineData("1 = 1")]
        [InlineData("1 & 1")]
        [InlineData("1 + !0")]
        [InlineData("()")]
        [InlineData("min(1,)")]
        [InlineData("3 $ 4")]
        public void MalformedExpressionThrowsDataException(string expression)
        {
            Assert.Throws<DataException>(() => new Parser().Parse(expression));
        }

        /// <summary>
        /// Parse accepts unknown symbols and functions and any argument count; only Evaluate
        /// rejects them.
        /// </summary>
        [Theory]
        [InlineData("Voltage + 1")]
        [InlineData("foo(1)")]
        [InlineData("sqrt(1, 2)")]
        [InlineData("min(1)")]
        [InlineData("margin(1, 2)")]
        public void UnknownNameOrWrongArgumentCountThrowsDataException(string expression)
        {
            Node node = new Parser().Parse(expression);
            Assert.Throws<DataException>(() => new NodeEvaluator().Evaluate(node));
        }

        /// <summary>
        /// Outermost first: ! wraps &amp;&amp;, whose left side is &lt;, then +, then *, then the
        /// negation holding the power node with symbol a as base. f(1) is the right side of +, and
        /// literal 1 the right side of &amp;&amp;.
        /// </summary>
        [Fact]
        public void ParserBuildsTheNamedNodeTypes()
        {
            Node node = new Parser().Parse("!(-a ^ 2 * 3 + f(1) < 4 && 1)");
            LogicNotNode not = Assert.IsType<LogicNotNode>(node);
            LogicNode and = Assert.IsType<LogicNode>(not.Operand);
            RelationalNode less = Assert.IsType<RelationalNode>(and.Left);
            AddSubNode add = Assert.IsType<AddSubNode>(less.Left);
            MulDivNode mul = Assert.IsType<MulDivNode>(add.Left);
            NegateNode negate = Assert.IsType<NegateNode>(mul.Left);
            PowNode pow = Assert.IsType<PowNode>(negate.Operand);
            Assert.IsType<SymbolNode>(pow.Base);
            Assert.IsType<FxNode>(add.Right);
            Assert.IsType<LiteralNode>(and.Right);
        }
    }
}
