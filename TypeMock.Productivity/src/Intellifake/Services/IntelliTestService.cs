/*
 * Gives suggestion providers a narrow view of the editor: whether a variable name is already taken
 * in the given code state, and the active solution folder.
 */
using Typemock.Productivity.Contracts.Intellitest;
using TypeMock.Productivity.Common.Interfaces;

namespace TypeMock.Productivity.Intellifake.Services {
   public class IntelliTestService : IIntelliTestService {
      private readonly ICodeState codeState;
      private readonly IIDEServices ideServices;

      public IntelliTestService(ICodeState codeState, IIDEServices ideServices) {
         this.codeState = codeState;
         this.ideServices = ideServices;
      }

      /// <summary>
      /// Inverts IsVariableFree: a name that is not free counts as existing.
      /// </summary>
      public bool DoesVariableNameExist(string variableName) {
         return !codeState.IsVariableFree(variableName);
      }

      public string ActiveSolutionFolder {
         get { return ideServices.ActiveSolutionFolder; }
      }
   }
}
