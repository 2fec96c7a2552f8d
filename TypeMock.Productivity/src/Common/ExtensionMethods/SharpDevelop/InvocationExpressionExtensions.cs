using ICSharpCode.NRefactory;
using ICSharpCode.NRefactory.Ast;

namespace TypeMock.Productivity.Common.ExtensionMethods.SharpDevelop
{
    public static class InvocationExpressionExtensions
    {
        /// <summary>
        /// Detemines whether the location is inside the invocation expression boundaries.
        /// </summary>
        /// <param name="location">The equivalent of the caret's location</param>
        public static bool Contains(this InvocationExpression invocationExpression, Location location)
        {
            Location startLocation = invocationExpression.StartLocation;
            // Both ends inclusive, so a caret right after the closing parenthesis still counts as
            // inside.
            if (startLocation.CompareTo(location) <= 0)
            {
                return invocationExpression.EndLocation.CompareTo(location) >= 0;
            }
            return false;
        }

    }
}
