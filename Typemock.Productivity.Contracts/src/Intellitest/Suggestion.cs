/*
 * Builds one suggestion: a title, an optional variable name and four lists that providers fill
 * through add-only interfaces and consumers read through ISuggestionInfo. Each list is a single
 * object serving both roles: the public properties hand out its add interface, while the explicit
 * ISuggestionInfo members hand out the same instance as an enumeration, so everything added is
 * seen on reading. The constructor seeds the using statements from a type's namespaces.
 */
using System.Collections.Generic;
using Typemock.Productivity.Contracts.Common;
using Typemock.Productivity.Contracts.Common.Extensions;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;
using Typemock.Productivity.Contracts.Intellitest.SuggestionInfoObjects;

namespace Typemock.Productivity.Contracts.Intellitest
{
    public class Suggestion : ISuggestionInfo
    {
        private readonly ArrangeStatements arrangeStatements;
        private readonly AssemblyReferences assemblyReferences;
        private readonly MethodAttributes methodAttributes;
        private readonly UsingStatements usingStatements;

        /// <summary>
        /// All four lists must exist before AddTypeRequiredNamespaces runs, because it adds through
        /// UsingStatements; a null type leaves all four lists empty.
        /// </summary>
        public Suggestion(string suggestionTitle, IType type)
        {
            SuggestionTitle = suggestionTitle;
            methodAttributes = new MethodAttributes();
            usingStatements = new UsingStatements();
            assemblyReferences = new AssemblyReferences();
            arrangeStatements = new ArrangeStatements();
            AddTypeRequiredNamespaces(type);
        }

        public virtual IMethodAttributes MethodAttributes
        {
            get { return methodAttributes; }
        }

        public virtual IUsingStatements UsingStatements
        {
            get { return usingStatements; }
        }

        public virtual IAssemblyReferences AssemblyReferences
        {
            get { return assemblyReferences; }
        }

        public virtual IArrangeStatements ArrangeStatements
        {
            get { return arrangeStatements; }
        }

        public virtual string SuggestionTitle { get; private set; }
        /// <summary>
        /// Unlike the title, it can be set after construction, and it starts as null.
        /// </summary>
        public virtual string VariableName { get; set; }

        IEnumerable<IMethodAttribute> ISuggestionInfo.MethodAttributes
        {
            get { return methodAttributes; }
        }

        IEnumerable<IUsingStatement> ISuggestionInfo.UsingStatements
        {
            get { return usingStatements; }
        }

        IEnumerable<IAssemblyReference> ISuggestionInfo.AssemblyReferences
        {
            get { return assemblyReferences; }
        }

        IEnumerable<IArrangeStatement> ISuggestionInfo.ArrangeStatements
        {
            get { return arrangeStatements; }
        }

        private void AddTypeRequiredNamespaces(IType type)
        {
            if (type == null)
                return;

            // Adds through the virtual UsingStatements property, so a subclass override of that
            // property receives these namespaces, and this happens before any subclass constructor
            // body runs.
            foreach (string namespaceName in type.GetRequiredNamespaces())
                UsingStatements.AddNamespace(namespaceName);
        }

        public override string ToString()
        {
            return SuggestionTitle;
        }
    }
}
