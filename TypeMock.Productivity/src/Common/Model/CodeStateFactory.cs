/*
 * Builds code-state objects for the current caret or for a given position. Each call creates a new
 * parser wrapper and a new DTECodeState bound to the location, and CodeStateAggregator combines
 * the two.
 */
using EnvDTE80;
using TypeMock.Productivity.Common.ExtensionMethods.DTE;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Model;


namespace TypeMock.Productivity.Common.Model
{
    public class CodeStateFactory : ICodeStateFactory
    {
        private readonly DTE2 applicationObject;


        public CodeStateFactory(DTE2 applicationObject)
        {
            this.applicationObject = applicationObject;
        }


        public ICodeState CreateForCaretLocation()
        {
            // The caret is read now, so the state keeps this position even if the caret moves
            // later.
            var location = applicationObject.GetCurrentCodeLocation();
            return CreateForSpecificLocation(location);
        }

        public ICodeState CreateForSpecificLocation(CodeLocation location)
        {
            return new CodeStateAggregator(new SharpDevelopParserWrapper(), new DTECodeState(applicationObject, location));
        }
    }
}
