// Stands in for SharpDevelop's NRefactory 4 visitors (ICSharpCode.NRefactory.Visitors).
using ICSharpCode.NRefactory.Ast;

namespace ICSharpCode.NRefactory.Visitors
{
    /// <summary>
    /// Has a method for only these ten node kinds, whereas NRefactory's IAstVisitor has one for
    /// every AST node type, if-else statements and binary operators among them.
    /// </summary>
    public interface IAstVisitor
    {
        object VisitCompilationUnit(CompilationUnit compilationUnit, object data);
        object VisitBlockStatement(BlockStatement blockStatement, object data);
        object VisitExpressionStatement(ExpressionStatement expressionStatement, object data);
        object VisitUsingStatement(UsingStatement usingStatement, object data);
        object VisitVariableDeclaration(VariableDeclaration variableDeclaration, object data);
        object VisitIdentifierExpression(IdentifierExpression identifierExpression, object data);
        object VisitPrimitiveExpression(PrimitiveExpression primitiveExpression, object data);
        object VisitMemberReferenceExpression(MemberReferenceExpression memberReferenceExpression, object data);
        object VisitInvocationExpression(InvocationExpression invocationExpression, object data);
        object VisitObjectCreateExpression(ObjectCreateExpression objectCreateExpression, object data);
    }

    /// <summary>
    /// Visits every node of a tree; each Visit method walks into the node's children.
    /// </summary>
    public abstract class AbstractAstVisitor : IAstVisitor
    {
        public virtual object VisitCompilationUnit(CompilationUnit compilationUnit, object data) { return compilationUnit.AcceptChildren(this, data); }
        public virtual object VisitBlockStatement(BlockStatement blockStatement, object data) { return blockStatement.AcceptChildren(this, data); }
        public virtual object VisitExpressionStatement(ExpressionStatement expressionStatement, object data) { return expressionStatement.AcceptChildren(this, data); }
        public virtual object VisitUsingStatement(UsingStatement usingStatement, object data) { return usingStatement.AcceptChildren(this, data); }
        public virtual object VisitVariableDeclaration(VariableDeclaration variableDeclaration, object data) { return variableDeclaration.AcceptChildren(this, data); }
        public virtual object VisitIdentifierExpression(IdentifierExpression identifierExpression, object data) { return identifierExpression.AcceptChildren(this, data); }
        public virtual object VisitPrimitiveExpression(PrimitiveExpression primitiveExpression, object data) { return primitiveExpression.AcceptChildren(this, data); }
        public virtual object VisitMemberReferenceExpression(MemberReferenceExpression memberReferenceExpression, object data) { return memberReferenceExpression.AcceptChildren(this, data); }
        public virtual object VisitInvocationExpression(InvocationExpression invocationExpression, object data) { return invocationExpression.AcceptChildren(this, data); }
        public virtual object VisitObjectCreateExpression(ObjectCreateExpression objectCreateExpression, object data) { return objectCreateExpression.AcceptChildren(this, data); }
    }
}
