/*
 * Walks a syntax tree and keeps in ArgumentText the name of each identifier expression it visits,
 * so the last one visited wins.
 */
using ICSharpCode.NRefactory.Visitors;
using ICSharpCode.NRefactory.Ast;

namespace TypeMock.Productivity.Common.Model
{
    public class ArgumentExpressionVisitor : AbstractAstVisitor
    {
        public string ArgumentText { get; set; }

        public ArgumentExpressionVisitor()
        {
        }

        public override object VisitIdentifierExpression(IdentifierExpression identifierExpression, object data)
        {
            // Overwrites any earlier identifier; stays null if none is visited.
            this.ArgumentText = identifierExpression.Identifier;

            return base.VisitIdentifierExpression(identifierExpression, data);
        }
    }
}
