/*
 * Answers questions about the code around the caret: whether the enclosing method carries a given
 * attribute or any test attribute, whether a using directive is present, and which parameter types
 * the argument being typed could take. The last is a pipeline: fetch the call's overloads, keep
 * those long enough to have a parameter at the caret's argument index, drop those whose parameters
 * conflict with the resolved argument types, then collect the distinct usable types at that index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Typemock.Productivity.Contracts.Common;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers;
using TypeMock.Productivity.Intellifake.Model;
using TypeMock.Productivity.Logging;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Model
{
    /// <summary>
    /// Given a code state, apply the rules on it
    /// </summary>
    public class CodeResolver : ICodeResolver
    {
        public bool MethodHasAttribute(ICodeState state, string attributeName)
        {
            // Outside any method no attribute can apply, so the answer is false rather than an
            // exception.
            if (state.CurrentMethod == null)
                return false;

            if (state.CurrentMethod.Attributes.Any(attribute => attribute.Name == attributeName))
            {
                return true;
            }

            return false;
        }

        public bool IsInTestMethod(ICodeState state)
        {
            // True if any attribute name in the test framework's supported list is on the current
            // method.
            return TestFrameworkInformation.SupportedTestAttributeNames.Any(
                attributeName => MethodHasAttribute(state, attributeName)
                                 );
        }

        public IEnumerable<IType> GetPossibleParameterTypesForCurrentArgument(IInvocationExpression invocationExpression,
                                         ICodeDomExplorer explorer)
        {
            TMTrace.WriteLine("* About to get overloads..");
            IEnumerable<IMethodReference> overloads = explorer.GetOverloadsForInvocation(invocationExpression);
            int currentArgumentIndex = invocationExpression.IndexOfCurrentArgument;

            // Filtering by length first keeps the later lookup at the caret's index within range.
            IEnumerable<IMethodReference> overloadsThatMatchCurrentPosition = FilterOverloadsByArgumentPosition(overloads,
                                                                                    currentArgumentIndex);

            IEnumerable<IArgument> arguments = invocationExpression.GetArguments();

            if (arguments.Any())
            {
                IEnumerable<IArgument> resolvedArguments = explorer.ResolveArgumentTypes(arguments);
                overloadsThatMatchCurrentPosition = FilterOverloadsBySuppliedArguments(overloadsThatMatchCurrentPosition, resolvedArguments);
            }
            TMTrace.WriteLine("* About to return overloads parmeters..");
            // Example: for Foo(int), Foo(int, string) and Foo(int, bool), with the caret on the
            // second argument and the first argument typed as an int, Foo(int) is dropped for its
            // length and the result is string and bool; unknown types and types with unresolved
            // type arguments are left out, and duplicates appear once.
            return (from overload in overloadsThatMatchCurrentPosition
                   select new { overload, parameterType = overload.Parameters[currentArgumentIndex].Type })
                        .Where(e => !(e.parameterType is UnknownType) && e.parameterType.AreTypeArgumentsResolved)
                    .Select(e => e.parameterType)
                    .Distinct();
        }

        private IEnumerable<IMethodReference> FilterOverloadsBySuppliedArguments(
            IEnumerable<IMethodReference> overloads, IEnumerable<IArgument> arguments)
        {
            return overloads.Where(overload => overload.CanMatchArgumentValues(arguments));
        }

        public bool HasUsingStatement(ICodeState state, string statement)
        {
            IEnumerable<string> usingStatements = state.GetUsingStatements();
            return usingStatements.Contains(statement);
        }

        private IEnumerable<IMethodReference> FilterOverloadsByArgumentPosition(IEnumerable<IMethodReference> overloads, int indexOfCurrentArgument)
        {
            return overloads.Where(overload => overload.Parameters.Count > indexOfCurrentArgument);
        }
    }
}
