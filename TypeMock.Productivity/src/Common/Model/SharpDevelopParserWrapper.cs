/*
 * Parses C# text with NRefactory to answer questions about the code around the caret.
 * GetExpressionForLocation parses a method body as a block and has FindCallExpressionVisitor pick
 * the call at the caret. It wraps that call with its source text and with the caret moved into
 * coordinates relative to the call. An empty or comment-only body, or finding no call, gives a
 * NullExpression. The other public methods build a SharpDevelop compilation unit, collect
 * namespaces, or ask a resolver whether a variable name is already declared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.NRefactory.Visitors;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.ExtensionMethods.SharpDevelop;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Model.Visitors;
using ParserSupportedLanguage = ICSharpCode.NRefactory.SupportedLanguage;
using IParser = ICSharpCode.NRefactory.IParser;

namespace TypeMock.Productivity.Common.Model
{
    /// <summary>
    /// Parses source code in order to retrieve code information from it.
    /// </summary>
    public class SharpDevelopParserWrapper : Interfaces.IParser
    {
        /// <summary>
        /// Shared extractor that cuts the text between two body-relative locations out of the
        /// method body.
        /// </summary>
        private readonly ExpressionCodeExtractor extractor;
        public SharpDevelopParserWrapper()
        {
            this.extractor = new ExpressionCodeExtractor();
        }
        public IExpression GetExpressionForLocation(string methodBody, CodeLocation caretLocationRelativeToMethodBody,
                                                    CodeLocation caretLocationInFile, CodeFile codeFile)
        {
            // Computed before parsing so the wrapper can later map body locations back to
            // positions in the file.
            var distanceOfMethodBodyFromBeginningOfFile = caretLocationRelativeToMethodBody.CalculateDifference(caretLocationInFile);

            // Null means the body was judged empty or made only of line comments, so no parse was
            // attempted.
            BlockStatement blockStatement = GetBlockStatement(methodBody);
            if(blockStatement == null)
            {
                return new NullExpression();
            }
            Expression expression = GetExpression(methodBody, caretLocationRelativeToMethodBody, blockStatement);

            if(expression != null)
            {
                return CreateCallExpressionWrapper(methodBody, caretLocationRelativeToMethodBody,
                    expression, distanceOfMethodBodyFromBeginningOfFile, codeFile);
            }

            return new NullExpression();
        }

        public ICompilationUnit GetNewCompilationUnit(string code, IProjectContent projectContent)
        {
            // Method bodies are skipped because only declarations feed the compilation unit; the
            // visitor then converts the NRefactory syntax tree into a SharpDevelop unit tied to
            // the given project content.
            using(IParser parser = ParserFactory.CreateParser(ParserSupportedLanguage.CSharp, new StringReader(code)))
            {
                parser.ParseMethodBodies = false;
                parser.Parse();
                CompilationUnit unit = parser.CompilationUnit;

                var visitor = new NRefactoryASTConvertVisitor(projectContent);
                unit.AcceptVisitor(visitor, null);
                return visitor.Cu;
            }
        }

        private IInvocationExpression CreateCallExpressionWrapper(string methodBody, CodeLocation caretLocationRelativeToMethodBody, Expression expression,
            LocationDistance distanceOfMethodBodyFromBeginningOfFile, CodeFile codeFile)
        {
            string expressionCode = GetExpressionCode(expression, methodBody, caretLocationRelativeToMethodBody);
            CodeLocation caretLocationRelativeToExpression = GetCaretLocationRelativeToExpression(expression, caretLocationRelativeToMethodBody);
            return CallExpressionsWrappersFactory.CreateCallExpressionWrapper(expression, expressionCode, caretLocationRelativeToExpression,
                distanceOfMethodBodyFromBeginningOfFile, codeFile);
        }

        private string GetExpressionCode(INode invocationExpression, string methodBody, CodeLocation caretLocationRelativeToBody)
        {
            var invocationExpressionBeginning = invocationExpression.StartLocation.ToCodeLocation();
            var invocationExpressionEnd = GetInvocationExpressionEndLocationRelativeToBody(invocationExpression, caretLocationRelativeToBody);
            return extractor.Extract(invocationExpressionBeginning, invocationExpressionEnd, methodBody);
        }

        /// <summary>
        /// When the parser reports the end as (0, 0), the parent node's end is used instead; the
        /// result is then combined with the caret through CodeLocation.Max before the text is
        /// extracted.
        /// </summary>
        private static CodeLocation GetInvocationExpressionEndLocationRelativeToBody(INode invocationExpression, CodeLocation caretLocationRelativeToBody)
        {
            CodeLocation invocationExpressionEnd;
            if(invocationExpression.EndLocation != new Location(0, 0))
            {
                invocationExpressionEnd = invocationExpression.EndLocation.ToCodeLocation();
            }
            else
            {
                invocationExpressionEnd = invocationExpression.Parent.EndLocation.ToCodeLocation();
            }
            return CodeLocation.Max(invocationExpressionEnd, caretLocationRelativeToBody);
        }

        private static CodeLocation GetCaretLocationRelativeToExpression(INode invocationExpression, CodeLocation caretLocationRelativeToMethodBody)
        {
            var lineDistance = 1 - invocationExpression.StartLocation.Line;

            int columnDistance = 0;
            bool isCaretOnExpressionStartLine = caretLocationRelativeToMethodBody.Line == invocationExpression.StartLocation.Line;
            if(isCaretOnExpressionStartLine)
            {
                columnDistance = 1 - invocationExpression.StartLocation.Column;
            }
            var distanceFromInvocationExpression = new LocationDistance(lineDistance, columnDistance);

            var locationCalculator = new LocationDistanceCalculator(caretLocationRelativeToMethodBody);
            return locationCalculator.AddDistance(distanceFromInvocationExpression);
        }

        /// <summary>
        /// Walks the parsed block with the caret location; InnerExpression is null when no call
        /// qualifies.
        /// </summary>
        private static Expression GetExpression(string code, CodeLocation location, INode blockStatement)
        {
            var visitor = new FindCallExpressionVisitor(location, code);
            blockStatement.AcceptVisitor(visitor, null);
            return visitor.InnerExpression;
        }

        private static BlockStatement GetBlockStatement(string code)
        {
            if(IsEmptyOrCommented(code))
            {
                return null;
            }
            BlockStatement blockStatement;
            using(
                IParser parser = ParserFactory.CreateParser(ParserSupportedLanguage.CSharp,
                                                            new StringReader(code)))
            {
                // Bodies must be parsed here because the text given is itself the statements of a
                // method body.
                parser.ParseMethodBodies = true;
                blockStatement = parser.ParseBlock();
            }
            return blockStatement;
        }

        private static bool IsEmptyOrCommented(string code)
        {
            // Empty lines are dropped, and All is true on an empty array, so an empty string
            // counts as empty. Only line comments count: a line starting with a block comment is
            // still parsed.
            string[] codeLines = code.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            return codeLines.All(line =>
                {
                    string trimmedLine = line.Trim();
                    if(string.IsNullOrEmpty(trimmedLine) || trimmedLine.StartsWith("//"))
                    {
                        return true;
                    }
                    return false;
                });
        }

        public IEnumerable<string> GetUsingStatements(string code)
        {
            var visitor = new UsingStatementVisitor();
            using(IParser parser = ParserFactory.CreateParser(ParserSupportedLanguage.CSharp, new StringReader(code)))
            {
                parser.ParseMethodBodies = false;
                var blockStatement = parser.ParseBlock();
                blockStatement.AcceptVisitor(visitor, null);
            }
            return visitor.GetNamespaces();
        }

        /// <summary>
        /// Builds a compilation unit from the code and places a resolver at the location. It
        /// reports true when no declaration of the name is found in the method there.
        /// </summary>
        public bool IsVariableFree(string variableName, string code, CodeLocation location,IProjectContent projectContent)
        {
            var resolver = GetInitializedResolver(code,projectContent, location);
            var variableDeclaration = CodeDomExplorer.GetVariableDeclarationInMethod(variableName, resolver, code);
            return variableDeclaration == null;
        }

        private NRefactoryResolver GetInitializedResolver(string code, IProjectContent projectContent, CodeLocation location)
        {
            var resolver = new NRefactoryResolver(LanguageProperties.CSharp);
            var compilationUnit = GetNewCompilationUnit(code, projectContent);

            // The resolver context is this line and column of the freshly built unit, so the
            // location must use the same coordinates as the code text.
            resolver.Initialize(new ParseInformation(compilationUnit), location.Line, location.Column);
            return resolver;
        }
    }
}
