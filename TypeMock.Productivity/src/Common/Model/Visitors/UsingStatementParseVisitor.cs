/*
 * Turns a dotted name in an expression statement into its text by walking member references down
 * to the leading identifier.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;

namespace TypeMock.Productivity.Common.Model.Visitors
{
    public class UsingStatementParseVisitor : AbstractAstVisitor
    {
        public string Result { get; private set; }

        public override object VisitExpressionStatement(ExpressionStatement expressionStatement, object data)
        {
            var expression = expressionStatement.Expression;
            // This is overwritten for each expression statement visited, so after a walk Result
            // holds the last one.
            Result = ParseUsingStatementExpression(expression);

            return base.VisitExpressionStatement(expressionStatement, data);
        }

        private static string ParseUsingStatementExpression(Expression expression)
        {
            var memberReferenceExpression = expression as MemberReferenceExpression;
            if (memberReferenceExpression != null)
            {
                // Example: A.B.C is member C of member B of identifier A, which gives "A" + ".B" +
                // ".C".
                return ParseUsingStatementExpression(memberReferenceExpression.TargetObject)
                       + "." + memberReferenceExpression.MemberName;
            }

            var identifierExpression = expression as IdentifierExpression;
            if (identifierExpression != null)
            {
                return identifierExpression.Identifier;
            }

            // Any other kind of expression gives an empty string.
            return string.Empty;
        }
    }
}
