/*
 * Writes a chosen suggestion into the editor through the inserters that CodeGeneratorBase indexes
 * by InsertLocation, then adds the suggestion's assembly references through IIDEServices.
 * GenerateSuggestionCode runs the steps in a fixed order: method attributes, using directives at
 * the start of the file, arrange statements at the start of the method, the variable name at the
 * caret, and finally the references. Attributes and usings are skipped when CodeResolver finds
 * them already present in the given code state. A using is also skipped when it names the
 * namespace of the current method.
 */
using System.Linq;
using EnvDTE;
using TypeMock.Productivity.Common.Interfaces;
using TypeMock.Productivity.Common.Model;
using Typemock.Productivity.Contracts.Intellitest.Interfaces;
using TypeMock.Productivity.Intellifake.Model;


namespace TypeMock.Productivity.Intellifake.Controller
{
  public class CodeInsertionManager
  {
    readonly CodeGeneratorBase codeGenerator;
    readonly IIDEServices ideServices;
    readonly CodeResolver resolver;
    
    const string CS_USING_TEMPLATE = "using {0};";
    const string CS_ATTRIBUTE_TEMPLATE = "[{0}]";

    public CodeInsertionManager(CodeGeneratorBase codeGenerator, IIDEServices ideServices)
    {
      resolver = new CodeResolver();
      this.codeGenerator = codeGenerator;
      this.ideServices = ideServices;
    }

    public void GenerateSuggestionCode(ISuggestionInfo suggestion, ICodeState state)
    {
      GenerateAttributes(suggestion, state);
      GenerateUsingStatements(suggestion, state);
      GenerateCodeAtMethodBeginning(suggestion);
      GenerateCodeAtCaretPosition(suggestion);
      AddAssemblyReferences(suggestion);
    }

    void AddAssemblyReferences(ISuggestionInfo suggestion)
    {
      foreach (IAssemblyReference reference in suggestion.AssemblyReferences)
      {
        ideServices.AddReference(reference);
      }
    }

    void GenerateCodeAtCaretPosition(ISuggestionInfo suggestion)
    {
      ICodeInserter cursorInserter = codeGenerator[InsertLocation.CursorLocation];
      // Only the suggested variable name is inserted at the caret.
      cursorInserter.FormattedInsert(suggestion.VariableName);
    }

    void GenerateCodeAtMethodBeginning(ISuggestionInfo suggestion)
    {
      ICodeInserter methodInserter = codeGenerator[InsertLocation.MethodStart];
      // If each insert lands above the previous one at the start of the method, reversing restores
      // the original order: for statements A, B, C, inserting C, then B, then A leaves the body
      // reading A, B, C.
      foreach(IArrangeStatement statement in suggestion.ArrangeStatements.Reverse())
      {
        methodInserter.FormattedInsert(statement.ToString());
      }
    }

    void GenerateUsingStatements(ISuggestionInfo suggestion, ICodeState state)
    {
      ICodeInserter topOfFileInserter = codeGenerator[InsertLocation.FileStart];
      // Each using statement's ToString is taken as the bare namespace name and then wrapped by
      // CS_USING_TEMPLATE, so "System.Linq" becomes "using System.Linq;".
      var usingStatements = from statement in suggestion.UsingStatements select statement.ToString();
      foreach (string namespaceName in usingStatements)
      {
        if (NeedToAddUsing(namespaceName, state))
        {
          topOfFileInserter.FormattedInsert(string.Format(CS_USING_TEMPLATE, namespaceName));
        }
      }
    }

    void GenerateAttributes(ISuggestionInfo suggestion, ICodeState state)
    {
      ICodeInserter attrInserter = codeGenerator[InsertLocation.Attribute];
      // A null MethodAttributes list inserts nothing.
      if (suggestion.MethodAttributes == null)
      {
        return;
      }
      foreach (var attr in suggestion.MethodAttributes)
      {
        // The presence check uses the bare name, but the inserted text is bracketed, so
        // "TestMethod" is inserted as "[TestMethod]".
        if (NeedToAddAttribute(attr.ToString(), state))
        {
          attrInserter.FormattedInsert(string.Format(CS_ATTRIBUTE_TEMPLATE, attr));
        }
      }
    }

    bool NeedToAddUsing(string namespaceName, ICodeState state)
    {
       // The namespace comparison is an exact ordinal match. Example: suggesting "Foo.Bar" inside
       // a method whose Namespace is "Foo.Bar" adds nothing, because that namespace is already in
       // scope.
       return !resolver.HasUsingStatement(state, namespaceName) && !namespaceName.Equals(state.CurrentMethod.Namespace);
    }

    bool NeedToAddAttribute(string suggestedAttribute, ICodeState state)
    {
      return !resolver.MethodHasAttribute(state, suggestedAttribute);
    }
  }
}
