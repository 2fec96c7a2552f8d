using System.Collections.Generic;
using ICSharpCode.NRefactory.Visitors;
using ICSharpCode.NRefactory.Ast;

namespace TypeMock.Productivity.Common.Model.Visitors
{
    /// <summary>
    /// Collects one namespace string for each using statement met during the AST walk, in visit
    /// order.
    /// </summary>
    public class UsingStatementVisitor : AbstractAstVisitor
    {
        private readonly List<string> usingNamespaces = new List<string>();

        public IEnumerable<string> GetNamespaces()
        {
            return usingNamespaces;
        }
        
        public override object VisitUsingStatement(UsingStatement usingStatement, object data)
        {
            var parseVisitor = new UsingStatementParseVisitor();
            // The nested visitor parses the statement's target, not its body, and its Result is
            // appended even when it is null.
            usingStatement.ResourceAcquisition.AcceptVisitor(parseVisitor, data);
            usingNamespaces.Add(parseVisitor.Result);
            // Calling base keeps the walk going into child nodes, so nested using statements are
            // also collected.
            return base.VisitUsingStatement(usingStatement, data);
        }
    }
}
