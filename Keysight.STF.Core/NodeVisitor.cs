/*
 * Declares a visitor with one Visit method for each expression node type listed, so one
 * implementing class can handle the nodes of an expression tree by type.
 */
namespace Keysight.STF.Core
{
    public interface NodeVisitor 
    {
	    /// <summary>
	    /// Takes the base Node type, so any node can be passed here, including kinds without a
	    /// method of their own.
	    /// </summary>
	    void VisitNode(Node n);
	    void VisitNil(NilNode n);
	    void VisitLiteral(LiteralNode n);
	    void VisitSymbol(SymbolNode n);
	    void VisitAddSub(AddSubNode n);
	    void VisitMulDiv(MulDivNode n);
	    void VisitPow(PowNode n);
	    void VisitNegate(NegateNode n);
	    void VisitFx(FxNode n);
	    void VisitRelational(RelationalNode n);
	    void VisitLogic(LogicNode n);
	    void VisitLogicNot(LogicNotNode n);
    }
}
