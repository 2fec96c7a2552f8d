/*
 * A provider turns a set of types into suggestions; InheritedExport makes each implementing class
 * a MEF export of this interface.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Typemock.Productivity.Contracts.Common;

namespace Typemock.Productivity.Contracts.Intellitest
{
    [InheritedExport]
    public interface ISuggestionProvider
    {
        IEnumerable<Suggestion> GetSuggestions(IEnumerable<IType> types, IIntelliTestService intelliTestService);
    }
}
