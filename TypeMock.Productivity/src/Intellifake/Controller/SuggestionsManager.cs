/*
 * Gathers suggestions for the argument at the caret. Only an invocation expression qualifies. The
 * resolver names the parameter types that argument could take, and each provider loaded at
 * construction is asked for suggestions for those types. A non-invocation or an empty type list
 * ends the work early with an empty array.
 */
namespace TypeMock.Productivity.Intellifake.Controller
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TypeMock.Productivity.Common;
    using TypeMock.Productivity.Common.Interfaces;
    using Common.Model;
    using Typemock.Productivity.Contracts.Intellitest;
    using Typemock.Productivity.Contracts.Intellitest.Interfaces;
    using Logging;
    using Services;
    using Common.Interfaces.CodeDom;

    public class SuggestionsManager
    {
        private readonly CodeResolver codeResolver;
        private readonly IEnumerable<ISuggestionProvider> suggestionProviders;

        /// <summary>
        /// Providers are loaded once per manager, here, and reused for every request.
        /// </summary>
        public SuggestionsManager(CodeResolver codeResolver)
        {
            this.codeResolver = codeResolver;

            var extensibilityLoader = new ExtensibilityLoader();
            this.suggestionProviders = extensibilityLoader.GetSuggestionProviders();
        }

        public IEnumerable<ISuggestionInfo> GetSuggestions(ICodeState codeState, IIDEServices ideServices)
        {
            TMTrace.WriteLine("* About to get suggestions..");

            var expression = codeState.ExtractCurrentExpression();
            if (!(expression is IInvocationExpression))
                return new Suggestion[0];

            var invocationExpression = expression as IInvocationExpression;
            var possibleTypes = this.codeResolver.GetPossibleParameterTypesForCurrentArgument(invocationExpression, codeState.CodeDomExplorer);

            // possibleTypes is enumerated by Count here, again by Any below, and then by each
            // provider.
            TMTrace.WriteLine("* Received {0} possible types to suggest on", possibleTypes.Count());

            if (!possibleTypes.Any()) return new Suggestion[0];

            var intelliTestService = new IntelliTestService(codeState, ideServices);

            // The query is deferred: providers run only when the caller enumerates the result, and
            // each enumeration asks them again. Suggestions come out provider by provider, in the
            // order suggestionProviders yields them, flattened into one sequence.
            return
               this.suggestionProviders.Select(provider => new {provider, suggestions = provider.GetSuggestions(possibleTypes, intelliTestService)})
                  .SelectMany(e => e.suggestions,
                     (e, suggestion) => suggestion);
        }
    }
}
