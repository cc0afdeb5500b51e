using System;
using Keysight.STF.Type;

namespace Keysight.STF.Core
{
    /// <summary>
    /// Computes the value of a Parser tree. Each visit leaves its node's value on the stack.
    /// Relational and logic results are exactly 1.0 or 0.0, the values runif and
    /// ConditionalStep test for; logic operands count as true when they are not 0.
    /// </summary>
    public class NodeEvaluator : NodeVisitor
    {
        private FloatStack m_Stack;

        /// <exception cref="DataException">Unknown name or function, or a wrong argument count.</exception>
        public double Evaluate(Node n)
        {
            m_Stack = new FloatStack(n.Count);
            VisitNode(n);
            return m_Stack.Pop();
        }

        public void VisitNode(Node n)
        {
            n.Accept(this);
        }

        /// <summary>
        /// An empty expression counts as 0, i.e. false.
        /// </summary>
        public void VisitNil(NilNode n)
        {
            m_Stack.Push(0.0);
        }

        public void VisitLiteral(LiteralNode n)
        {
            m_Stack.Push(n.Value);
        }

        /// <summary>
        /// Only the constants pi and e are known; any other name is a string or a variable that
        /// was not substituted.
        /// </summary>
        public void VisitSymbol(SymbolNode n)
        {
            switch (n.Name.ToLowerInvariant())
            {
                case "pi":
                    m_Stack.Push(Math.PI);
                    break;
                case "e":
                    m_Stack.Push(Math.E);
                    break;
                default:
                    throw new DataException("Unknown name in expression: " + n.Name);
            }
        }

        public void VisitAddSub(AddSubNode n)
        {
            VisitNode(n.Left);
            VisitNode(n.Right);
            double right = m_Stack.Pop();
            m_Stack.Top = n.IsAdd ? m_Stack.Top + right : m_Stack.Top - right;
        }

        public void VisitMulDiv(MulDivNode n)
        {
            VisitNode(n.Left);
            VisitNode(n.Right);
            double right = m_Stack.Pop();
            m_Stack.Top = n.IsMul ? m_Stack.Top * right : m_Stack.Top / right;
        }

        public void VisitPow(PowNode n)
        {
            VisitNode(n.Base);
            VisitNode(n.Exponent);
            double exponent = m_Stack.Pop();
            m_Stack.Top = Math.Pow(m_Stack.Top, exponent);
        }

        public void VisitNegate(NegateNode n)
        {
            VisitNode(n.Operand);
            m_Stack.Top = -m_Stack.Top;
        }

        /// <summary>
        /// abs, sqrt, exp, log (natural), log10, sin, cos, tan (radians), round (halves away from
        /// zero), min and max of two or more values, and margin(val, min, max): the distance of
        /// val outside [min, max], 0 inside, as ComputeStep.Margin computes it.
        /// </summary>
        public void VisitFx(FxNode n)
        {
            foreach (Node argument in n.Arguments)
            {
                VisitNode(argument);
            }
            double[] args = new double[n.Arguments.Length];
            for (int i = args.Length - 1; i >= 0; i--)
            {
                args[i] = m_Stack.Pop();
            }

            double result;
            switch (n.Name.ToLowerInvariant())
            {
                case "abs": CheckArguments(n, 1, 1); result = Math.Abs(args[0]); break;
                case "sqrt": CheckArguments(n, 1, 1); result = Math.Sqrt(args[0]); break;
                case "exp": CheckArguments(n, 1, 1); result = Math.Exp(args[0]); break;
                case "log": CheckArguments(n, 1, 1); result = Math.Log(args[0]); break;
                case "log10": CheckArguments(n, 1, 1); result = Math.Log10(args[0]); break;
                case "sin": CheckArguments(n, 1, 1); result = Math.Sin(args[0]); break;
                case "cos": CheckArguments(n, 1, 1); result = Math.Cos(args[0]); break;
                case "tan": CheckArguments(n, 1, 1); result = Math.Tan(args[0]); break;
                case "round": CheckArguments(n, 1, 1); result = Math.Round(args[0], MidpointRounding.AwayFromZero); break;
                case "min":
                    CheckArguments(n, 2, int.MaxValue);
                    result = args[0];
                    for (int i = 1; i < args.Length; i++) result = Math.Min(result, args[i]);
                    break;
                case "max":
                    CheckArguments(n, 2, int.MaxValue);
                    result = args[0];
                    for (int i = 1; i < args.Length; i++) result = Math.Max(result, args[i]);
                    break;
                case "margin":
                    CheckArguments(n, 3, 3);
                    if (args[0] <= args[1]) result = args[1] - args[0];
                    else if (args[0] < args[2]) result = 0.0;
                    else result = args[0] - args[2];
                    break;
                default:
                    throw new DataException("Unknown function in expression: " + n.Name);
            }
            m_Stack.Push(result);
        }

        public void VisitRelational(RelationalNode n)
        {
            VisitNode(n.Left);
            VisitNode(n.Right);
            double right = m_Stack.Pop();
            double left = m_Stack.Top;
            bool result;
            switch (n.Operator)
            {
                case "<": result = left < right; break;
                case "<=": result = left <= right; break;
                case ">": result = left > right; break;
                case ">=": result = left >= right; break;
                case "==": result = left == right; break;
                default: result = left != right; break;
            }
            m_Stack.Top = result ? 1.0 : 0.0;
        }

        public void VisitLogic(LogicNode n)
        {
            VisitNode(n.Left);
            VisitNode(n.Right);
            bool right = m_Stack.Pop() != 0.0;
            bool left = m_Stack.Top != 0.0;
            m_Stack.Top = (n.IsAnd ? left && right : left || right) ? 1.0 : 0.0;
        }

        public void VisitLogicNot(LogicNotNode n)
        {
            VisitNode(n.Operand);
            m_Stack.Top = m_Stack.Top == 0.0 ? 1.0 : 0.0;
        }

        private static void CheckArguments(FxNode n, int min, int max)
        {
            int count = n.Arguments.Length;
            if (count < min || count > max)
            {
                throw new DataException("Wrong number of arguments for " + n.Name + ": " + count);
            }
        }
    }
}
