using System.Collections.Generic;
using TypeMock.Productivity.Common.Model;
using TypeMock.Productivity.Intellifake.Interfaces.CodeDom;

namespace TypeMock.Productivity.Common.Interfaces.CodeDom
{
    /// <summary>
    /// The method that contains the code location.
    /// </summary>
    public interface IMethod
    {
        IEnumerable<IAttribute> Attributes { get; }
        /// <summary>
        /// Returns the content of the method (doesn't include the surrounding declaration line nor the closing bracket)
        /// </summary>
        string Body { get; }
        /// <summary>
        /// Suggestions can use this to treat a method with no statements differently.
        /// </summary>
        bool IsEmpty { get; }
        string Namespace { get; }
        
        /// <summary>
        /// Converts a file location into one relative to Body.
        /// </summary>
        CodeLocation GetLocationRelativeToMethodBody(CodeLocation location);
    }
}
