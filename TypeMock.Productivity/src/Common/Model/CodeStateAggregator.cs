/*
 * Answers questions about the code at the current editor location by combining what dteCodeState
 * reports (project, method, file, location) with the parser and the solution-wide project mapper.
 * Every member reads that state fresh from dteCodeState on each call, so results follow whatever
 * it reports at that moment and nothing is cached here. Project-level data comes from looking up
 * the current project in the mapper, which is captured once when the object is built.
 */
using System.Collections.Generic;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Synchronization;

namespace TypeMock.Productivity.Common.Model
{
    public class CodeStateAggregator : ICodeState
    {
        private readonly IParser parser;
        private readonly DTECodeState dteCodeState;
        private readonly IProjectInfoMapper projectInfoMapper;

        public CodeStateAggregator(IParser parser, DTECodeState dteCodeState)
        {
            this.parser = parser;
            this.dteCodeState = dteCodeState;
            // The mapper is read from SolutionSynchronizer once, here, so this instance keeps
            // using that reference even if the static is later reassigned.
            this.projectInfoMapper = SolutionSynchronizer.Mapper;
        }

        public ICodeDomExplorer CodeDomExplorer
        {
            get
            {
                // A new explorer is built on every get, wrapping whatever project dteCodeState
                // reports as current at that moment.
                ProjectSynchronizer projectInfo = projectInfoMapper[dteCodeState.CurrentProject];
                return new CodeDomExplorer(projectInfo);
            }
        }

        public IMethod CurrentMethod
        {
            get { return dteCodeState.CurrentMethod; }
        }

        public IExpression ExtractCurrentExpression()
        {
            IMethod currentMethod = dteCodeState.CurrentMethod;

            // A NullExpression is returned instead of null, so callers can use the result without
            // a null check.
            if (currentMethod == null || currentMethod.IsEmpty)
                return new NullExpression();

            // The parser gets both the location relative to the method body (for parsing the body
            // text) and the absolute location plus file.
            CodeLocation locationInMethod = currentMethod.GetLocationRelativeToMethodBody(dteCodeState.Location);
            CodeFile currentFile = dteCodeState.CurrentCodeFile;

            return parser.GetExpressionForLocation(currentMethod.Body, 
                                                   locationInMethod, 
                                                   dteCodeState.Location, 
                                                   currentFile);
        }

        public ScreenLocation GetLocationInEditorWindow()
        {
            return new ScreenLocation(dteCodeState.GetLocationInEditorWindow());
        }

        public IEnumerable<string> GetUsingStatements()
        {
            string fileData = dteCodeState.CurrentCodeFile.Code;
            return parser.GetUsingStatements(fileData);
        }

        public bool IsVariableFree(string variableName)
        {
            string fileData = dteCodeState.CurrentCodeFile.Code;
            var projectContent = projectInfoMapper[dteCodeState.CurrentProject].ProjectContent;
            // The name is checked against the whole file text at the current location together
            // with the project's content.
            return parser.IsVariableFree(variableName, fileData, dteCodeState.Location, projectContent);
        }
    }
}
