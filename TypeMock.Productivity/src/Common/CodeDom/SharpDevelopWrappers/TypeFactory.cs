/*
 * Wraps a parameter's return type in an IExtendedType, choosing one of three wrapper classes by
 * what the type is.
 */
using ICSharpCode.SharpDevelop.Dom;
using TypeMock.Productivity.Common.Interfaces.CodeDom;
using TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers.TypeWrappers;
using IParameter = ICSharpCode.SharpDevelop.Dom.IParameter;

namespace TypeMock.Productivity.Common.CodeDom.SharpDevelopWrappers {
   internal class TypeFactory {
      /// <summary>
      /// The "?" namespace check comes first and returns UnknownType at once. A generic return type
      /// gets GenericArgumentType, and any other type falls through to SharpDevelopType, so the
      /// result is never null.
      /// </summary>
      internal static IExtendedType CreateType(IParameter parameter) {
         IExtendedType wrapper = null;
         if (parameter.ReturnType.Namespace == "?")
            return new UnknownType();

         if (parameter.ReturnType is GenericReturnType)
            wrapper = new GenericArgumentType(parameter.ReturnType);

         if (wrapper == null)
            wrapper = new SharpDevelopType(parameter.ReturnType);

         return wrapper;
      }
   }
}
