/*
 * Splits the whole text into a token list that always ends with one End token, then builds the
 * tree by recursive descent with one method per precedence level, each calling the next tighter
 * level for its operands. Parse resets the shared state (text, tokens, read index) that every
 * grammar and token method reads, so it must run before any of them. One instance should therefore
 * parse one text at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Keysight.STF.Type;

namespace Keysight.STF.Core
{
    /// <summary>
    /// Builds the expression tree for FrameworkAPI.EvaluateExpression. Variables are already
    /// substituted by then, so the text holds numbers as double.ToString writes them (1E-05, NaN,
    /// Infinity, a leading minus), "(1.0)"/"(0.0)" from streq, operators, parentheses, function
    /// calls and names.
    /// Precedence, lowest first: || ; &amp;&amp; ; ! ; &lt; &lt;= &gt; &gt;= == != ; + - ; * / ;
    /// unary - ; ^ (right-associative, so -2^2 is -4 and 2^-1 is 0.5).
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// End is the last token of every list and has empty text.
        /// </summary>
        private enum TokenKind { Number, Name, Operator, End }

        private struct Token
        {
            public TokenKind Kind;
            public string Text;
            /// <summary>
            /// Zero-based offset into the text; Error turns it into a one-based position.
            /// </summary>
            public int Position;
        }

        /// <summary>
        /// Two-character operators are listed first so they are matched before their prefixes.
        /// </summary>
        private static readonly string[] m_Operators = { "<=", ">=", "==", "!=", "&&", "||", "<", ">", "!", "+", "-", "*", "/", "^", "(", ")", "," };

        /// <summary>
        /// Kept only to be quoted in error messages.
        /// </summary>
        private string m_Expression;
        private List<Token> m_Tokens;
        /// <summary>
        /// Index of the next unread token; it never moves past the End token.
        /// </summary>
        private int m_Index;

        /// <summary>
        /// Parses the whole text; empty or blank text gives a NilNode.
        /// </summary>
        /// <exception cref="DataException">The text is not a valid expression.</exception>
        public Node Parse(string expression)
        {
            // A null text is treated as empty, so it also yields a NilNode.
            m_Expression = expression == null ? string.Empty : expression;
            m_Tokens = Tokenize(m_Expression);
            m_Index = 0;

            // The tokenizer skips whitespace, so blank text leaves only the End token.
            if (Peek.Kind == TokenKind.End)
            {
                return new NilNode();
            }
            Node node = ParseOr();
            // Catches trailing input; for "1 2" ParseOr returns the literal 1, and the error reads
            // "unexpected '2' at position 3".
            if (Peek.Kind != TokenKind.End)
            {
                throw Error("unexpected '" + Peek.Text + "'", Peek.Position);
            }
            return node;
        }

        #region Grammar
        private Node ParseOr()
        {
            Node left = ParseAnd();
            // The loop makes || left-associative: a||b||c becomes (a||b)||c; false marks the node
            // as OR.
            while (Accept("||"))
            {
                left = new LogicNode(left, ParseAnd(), false);
            }
            return left;
        }

        private Node ParseAnd()
        {
            Node left = ParseNot();
            while (Accept("&&"))
            {
                left = new LogicNode(left, ParseNot(), true);
            }
            return left;
        }

        private Node ParseNot()
        {
            // Recursing lets !!x nest, and since relational binds tighter, !a<b means !(a<b).
            if (Accept("!"))
            {
                return new LogicNotNode(ParseNot());
            }
            return ParseRelational();
        }

        private Node ParseRelational()
        {
            Node left = ParseAddSub();
            // Comparisons chain left to right: 1<2<3 is (1<2)<3, i.e. 1<3, which gives 1.
            while (IsOperator("<", "<=", ">", ">=", "==", "!="))
            {
                string op = Next().Text;
                left = new RelationalNode(left, ParseAddSub(), op);
            }
            return left;
        }

        private Node ParseAddSub()
        {
            Node left = ParseMulDiv();
            while (IsOperator("+", "-"))
            {
                // Next consumes the operator that IsOperator has just seen.
                bool isAdd = Next().Text == "+";
                left = new AddSubNode(left, ParseMulDiv(), isAdd);
            }
            return left;
        }

        private Node ParseMulDiv()
        {
            Node left = ParseUnary();
            while (IsOperator("*", "/"))
            {
                bool isMul = Next().Text == "*";
                // Left-associative, so 8/2/2 is (8/2)/2 = 2.
                left = new MulDivNode(left, ParseUnary(), isMul);
            }
            return left;
        }

        private Node ParseUnary()
        {
            // The tokenizer never puts a sign into a number, so the leading minus of "-1E-05"
            // becomes a NegateNode over the literal; "--3" nests two of them.
            if (Accept("-"))
            {
                return new NegateNode(ParseUnary());
            }
            return ParsePow();
        }

        private Node ParsePow()
        {
            Node left = ParsePrimary();
            // A single if is enough: repeated ^ comes through the ParseUnary recursion, so 2^3^2
            // is 2^(3^2) = 512.
            if (Accept("^"))
            {
                // The exponent goes back through ParseUnary, which makes ^ right-associative and
                // lets it take a negative exponent.
                return new PowNode(left, ParseUnary());
            }
            return left;
        }

        private Node ParsePrimary()
        {
            Token token = Next();
            switch (token.Kind)
            {
                case TokenKind.Number:
                    // The token holds only digits, at most one dot and an optional exponent, so an
                    // invariant-culture parse reads it the same in any locale.
                    return new LiteralNode(double.Parse(token.Text, NumberStyles.Float, CultureInfo.InvariantCulture));
                case TokenKind.Name:
                    // The forms double.ToString gives for these values.
                    if (token.Text == "NaN")
                    {
                        // The match is case-sensitive, so "nan" stays a name. Negative infinity
                        // arrives as a leading minus over this literal.
                        return new LiteralNode(double.NaN);
                    }
                    if (token.Text == "Infinity")
                    {
                        return new LiteralNode(double.PositiveInfinity);
                    }
                    // A name directly followed by "(" is a call; whether the function exists and
                    // how many arguments it takes are checked only by NodeEvaluator.
                    if (Accept("("))
                    {
                        List<Node> arguments = new List<Node>();
                        // "f()" yields a call with zero arguments.
                        if (!Accept(")"))
                        {
                            do
                            {
                                // Each argument is a full expression, so nested calls work; a
                                // comma outside a call is left unread and fails as unexpected
                                // input.
                                arguments.Add(ParseOr());
                            } while (Accept(","));
                            Expect(")");
                        }
                        return new FxNode(token.Text, arguments.ToArray());
                    }
                    // Any other bare name stays a symbol for NodeEvaluator to resolve.
                    return new SymbolNode(token.Text);
                case TokenKind.Operator:
                    if (token.Text == "(")
                    {
                        Node inner = ParseOr();
                        Expect(")");
                        return inner;
                    }
                    // For example ")" or "*" where an operand is expected.
                    throw Error("unexpected '" + token.Text + "'", token.Position);
                default:
                    // Only End reaches here; for "1+" the message reads "unexpected end at
                    // position 3".
                    throw Error("unexpected end", token.Position);
            }
        }
        #endregion

        #region Tokens
        private Token Peek
        {
            get { return m_Tokens[m_Index]; }
        }

        private Token Next()
        {
            // At End the index stays put, so further reads keep returning End.
            Token token = m_Tokens[m_Index];
            if (token.Kind != TokenKind.End)
            {
                m_Index++;
            }
            return token;
        }

        private bool IsOperator(params string[] ops)
        {
            return Peek.Kind == TokenKind.Operator && Array.IndexOf(ops, Peek.Text) >= 0;
        }

        private bool Accept(string op)
        {
            if (IsOperator(op))
            {
                // Only an operator token can match, and operators are never last, so the index
                // stays inside the list.
                m_Index++;
                return true;
            }
            return false;
        }

        private void Expect(string op)
        {
            if (!Accept(op))
            {
                // Reports the position of the token found in place of the operator.
                throw Error("'" + op + "' expected", Peek.Position);
            }
        }

        private List<Token> Tokenize(string text)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                // A leading dot counts only with a digit after it, so ".5" is a number while a
                // lone "." reaches the operator lookup and raises an error.
                if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    while (i < text.Length && char.IsDigit(text[i])) i++;
                    if (i < text.Length && text[i] == '.')
                    {
                        i++;
                        while (i < text.Length && char.IsDigit(text[i])) i++;
                    }
                    // An exponent is taken only when digits follow, as in 1E-05 or 1E+15.
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        int j = i + 1;
                        if (j < text.Length && (text[j] == '+' || text[j] == '-')) j++;
                        // Without digits the 'e' is left out: "2e" gives Number "2" and then Name
                        // "e", which Parse rejects as unexpected.
                        if (j < text.Length && char.IsDigit(text[j]))
                        {
                            i = j;
                            while (i < text.Length && char.IsDigit(text[i])) i++;
                        }
                    }
                    tokens.Add(new Token { Kind = TokenKind.Number, Text = text.Substring(start, i - start), Position = start });
                    continue;
                }
                // Names start with a letter or underscore and may then hold digits, as in log10.
                if (char.IsLetter(c) || c == '_')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_')) i++;
                    tokens.Add(new Token { Kind = TokenKind.Name, Text = text.Substring(start, i - start), Position = start });
                    continue;
                }
                string op = null;
                foreach (string candidate in m_Operators)
                {
                    // Tries the candidates in m_Operators order; a candidate longer than the text
                    // left cannot match.
                    if (string.CompareOrdinal(text, i, candidate, 0, candidate.Length) == 0)
                    {
                        op = candidate;
                        break;
                    }
                }
                if (op == null)
                {
                    // A single '&' or '|' is not in the list and fails here.
                    throw Error("unexpected '" + c + "'", i);
                }
                tokens.Add(new Token { Kind = TokenKind.Operator, Text = op, Position = start });
                i += op.Length;
            }
            // The End sentinel lets Peek always read m_Tokens[m_Index] without a bounds check.
            tokens.Add(new Token { Kind = TokenKind.End, Text = string.Empty, Position = text.Length });
            return tokens;
        }

        private DataException Error(string reason, int position)
        {
            // Adds 1 so that an error at offset 0 reads "position 1".
            return new DataException("Invalid expression \"" + m_Expression + "\": " + reason + " at position " + (position + 1) + ".");
        }
        #endregion
    }
}
