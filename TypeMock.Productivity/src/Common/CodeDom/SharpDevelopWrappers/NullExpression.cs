/*
 * Null object for IExpression, returned when no call expression is found: it is not in method
 * arguments, has no argument text and has no code file.
 */
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.Model;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers
{
    public class NullExpression : IExpression
    {
        public bool IsInMethodArguments { get { return false; } }
        public CodeFile CodeFile { get { return null; } }

        public bool DoesCurrentArgumentHaveText()
        {
            return false;
        }
    }
}
