/*
 * Walks a syntax tree looking for a variable declaration with a given name.
 */
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;

namespace TypeMock.Productivity.Common.Model.Visitors
{
    class FindVariableVisitor : AbstractAstVisitor
    {
        private readonly string variableName;

        public VariableDeclaration FoundVariable { get; set; }

        public FindVariableVisitor(string variableName)
        {
            this.variableName = variableName;
        }

        /// <summary>
        /// Each match overwrites FoundVariable, so after a full walk it holds the last match, or
        /// stays null if there is none. Calling the base keeps traversal going into nested nodes.
        /// </summary>
        public override object VisitVariableDeclaration(VariableDeclaration variableDeclaration, object data)
        {
            if (variableDeclaration.Name == variableName)
                this.FoundVariable = variableDeclaration;
            return base.VisitVariableDeclaration(variableDeclaration, data);
        }
    }
}
