namespace Keysight.STF.Core
{
    /// <summary>
    /// A node of the expression tree built by Parser. Accept calls the visit method of the
    /// node's own type.
    /// </summary>
    public abstract class Node
    {
        private int m_Count;

        /// <summary>
        /// children are the node's operands; they are only counted here.
        /// </summary>
        protected Node(params Node[] children)
        {
            m_Count = 1;
            foreach (Node child in children)
            {
                m_Count += child.Count;
            }
        }

        /// <summary>
        /// Number of nodes in this subtree, this one included. No evaluation holds more values at
        /// once, so it sizes NodeEvaluator's stack.
        /// </summary>
        public int Count
        {
            get { return m_Count; }
        }

        public abstract void Accept(NodeVisitor visitor);
    }

    /// <summary>
    /// An empty expression.
    /// </summary>
    public class NilNode : Node
    {
        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitNil(this);
        }
    }

    /// <summary>
    /// A number, including NaN and Infinity as double.ToString writes them.
    /// </summary>
    public class LiteralNode : Node
    {
        private double m_Value;

        public LiteralNode(double value)
        {
            m_Value = value;
        }

        public double Value
        {
            get { return m_Value; }
        }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitLiteral(this);
        }
    }

    /// <summary>
    /// A bare name, such as pi.
    /// </summary>
    public class SymbolNode : Node
    {
        private string m_Name;

        public SymbolNode(string name)
        {
            m_Name = name;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitSymbol(this);
        }
    }

    /// <summary>
    /// Left + Right or Left - Right.
    /// </summary>
    public class AddSubNode : Node
    {
        private Node m_Left;
        private Node m_Right;
        private bool m_IsAdd;

        public AddSubNode(Node left, Node right, bool isAdd) : base(left, right)
        {
            m_Left = left;
            m_Right = right;
            m_IsAdd = isAdd;
        }

        public Node Left { get { return m_Left; } }
        public Node Right { get { return m_Right; } }
        public bool IsAdd { get { return m_IsAdd; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitAddSub(this);
        }
    }

    /// <summary>
    /// Left * Right or Left / Right.
    /// </summary>
    public class MulDivNode : Node
    {
        private Node m_Left;
        private Node m_Right;
        private bool m_IsMul;

        public MulDivNode(Node left, Node right, bool isMul) : base(left, right)
        {
            m_Left = left;
            m_Right = right;
            m_IsMul = isMul;
        }

        public Node Left { get { return m_Left; } }
        public Node Right { get { return m_Right; } }
        public bool IsMul { get { return m_IsMul; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitMulDiv(this);
        }
    }

    /// <summary>
    /// Base ^ Exponent.
    /// </summary>
    public class PowNode : Node
    {
        private Node m_Base;
        private Node m_Exponent;

        public PowNode(Node baseNode, Node exponent) : base(baseNode, exponent)
        {
            m_Base = baseNode;
            m_Exponent = exponent;
        }

        public Node Base { get { return m_Base; } }
        public Node Exponent { get { return m_Exponent; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitPow(this);
        }
    }

    /// <summary>
    /// Unary minus.
    /// </summary>
    public class NegateNode : Node
    {
        private Node m_Operand;

        public NegateNode(Node operand) : base(operand)
        {
            m_Operand = operand;
        }

        public Node Operand { get { return m_Operand; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitNegate(this);
        }
    }

    /// <summary>
    /// A function call, name(arguments).
    /// </summary>
    public class FxNode : Node
    {
        private string m_Name;
        private Node[] m_Arguments;

        public FxNode(string name, Node[] arguments) : base(arguments)
        {
            m_Name = name;
            m_Arguments = arguments;
        }

        public string Name { get { return m_Name; } }
        public Node[] Arguments { get { return m_Arguments; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitFx(this);
        }
    }

    /// <summary>
    /// A comparison; Operator is one of "&lt;", "&lt;=", "&gt;", "&gt;=", "==", "!=".
    /// </summary>
    public class RelationalNode : Node
    {
        private Node m_Left;
        private Node m_Right;
        private string m_Operator;

        public RelationalNode(Node left, Node right, string op) : base(left, right)
        {
            m_Left = left;
            m_Right = right;
            m_Operator = op;
        }

        public Node Left { get { return m_Left; } }
        public Node Right { get { return m_Right; } }
        public string Operator { get { return m_Operator; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitRelational(this);
        }
    }

    /// <summary>
    /// Left &amp;&amp; Right or Left || Right.
    /// </summary>
    public class LogicNode : Node
    {
        private Node m_Left;
        private Node m_Right;
        private bool m_IsAnd;

        public LogicNode(Node left, Node right, bool isAnd) : base(left, right)
        {
            m_Left = left;
            m_Right = right;
            m_IsAnd = isAnd;
        }

        public Node Left { get { return m_Left; } }
        public Node Right { get { return m_Right; } }
        public bool IsAnd { get { return m_IsAnd; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitLogic(this);
        }
    }

    /// <summary>
    /// Logical not, !Operand.
    /// </summary>
    public class LogicNotNode : Node
    {
        private Node m_Operand;

        public LogicNotNode(Node operand) : base(operand)
        {
            m_Operand = operand;
        }

        public Node Operand { get { return m_Operand; } }

        public override void Accept(NodeVisitor visitor)
        {
            visitor.VisitLogicNot(this);
        }
    }
}
